/*
 * Drives a card's on-board stat display. When the object wakes it finds optional child sprites by
 * name. It writes the strength text with a coloured figure for stamina minus damage and attack
 * bonus, toggles the attack-order and toughness icons, and keeps small mini-card icons for lasting
 * effects arranged in a ring around the card. Refresh runs the base refresh, then UpdateIcons,
 * then UpdateConstantEffects; UpdateIcons reads whether the health sprite is hidden, which
 * UpdateStrength decides. Effect icons live in fields and are reused across refreshes: each is
 * created on first need and destroyed once its condition stops holding.
 */
using System.Collections.Generic;
using UnityEngine;
using GarbeRio.GameEngine;

public class CardStatIndicatorTable : CardStatIndicatorCommon
{
	/// <summary>
	/// Stays null when there is no child named Health; UpdateStrength and UpdateIcons check for
	/// that before use.
	/// </summary>
	protected PackedSprite healthSprite;
	/// <summary>
	/// When false, the health sprite stays hidden and the strength text keeps its original
	/// position, even when the stamina difference is not zero.
	/// </summary>
	public bool showHealth = true;

	// Colour tags of the sprite text, as GameConstants' colours are written.
	private string staminaColor = "[#8eff20]";
	private string damageColor = "[#ff2020]";
	
	/// <summary>
	/// Each stays null when its named child is missing, and every use checks for null.
	/// </summary>
	protected PackedSprite fastAttackSprite,
	slowAttackSprite,
	toughnessSprite;
    
    /// <summary>
    /// The toughness origin recorded here is the base that UpdateIcons offsets from, so this must
    /// run before UpdateIcons; otherwise the origin is the zero vector.
    /// </summary>
    private void Awake()
    {
		fastAttackSprite = null;
		slowAttackSprite = null;
		toughnessSprite = null;
        
		Transform health = transform.FindChild( "Health" );
		if( health != null )
			healthSprite = health.gameObject.GetComponent<PackedSprite>();
		
		Transform fastAttack = transform.FindChild( "FastAttack" );
		if( fastAttack != null )
			fastAttackSprite = fastAttack.gameObject.GetComponent<PackedSprite>();
		
		Transform slowAttack = transform.FindChild( "SlowAttack" );
		if( slowAttack != null )
			slowAttackSprite = slowAttack.gameObject.GetComponent<PackedSprite>();
		
		Transform toughness = transform.FindChild( "Toughness" );
		if( toughness != null )
			toughnessSprite = toughness.gameObject.GetComponent<PackedSprite>();
		
		// Icons start hidden; UpdateIcons shows them from the creature's stats.
		if( fastAttackSprite != null )
			fastAttackSprite.Hide( true );
		if( slowAttackSprite != null )
			slowAttackSprite.Hide( true );
		if( toughnessSprite != null )
		{
			toughnessSprite.Hide( true );
			toughnessOrigPos = toughnessSprite.transform.localPosition;
		}
    }
	
	// Use this for initialization
	protected override void Init()
	{
		// strengthText is read before base.Init runs, so it must already be assigned. The
		// compensated position is 0.45 to the right and is used while the health sprite is
		// visible.
		strengthOrigPos = strengthText.transform.localPosition;
		strengthCompensatedPos = strengthOrigPos + new Vector3( 0.45f, 0f, 0f );
		base.Init();
	}
	
	protected override void UpdateStrength()
	{
		// For a missing or non-creature card the method returns early, so the strength text keeps
		// whatever it showed before.
		if( Card == null  || !(Card is Creature) )
			return;
		
		CreatureStats cs = (Card as Creature).GetActiveStats();
		
		// A null Power is shown as 0.
		txtStrength = (cs.Power ?? 0).ToString();
		if( !(Card is Creature) )
		{
            if( healthSprite != null )
                healthSprite.Hide( true );
            return;
		}
		else
		{
            // stamina, damageTaken and attackBonus must all have values, because .Value is read.
            // Example: stamina 5, damage 2, bonus 1 gives 2, so with Power 3 the text becomes
            // "3[#8eff20]+2"; stamina 3, damage 4, bonus 0 gives -1 and "3[#ff2020]-1".
            int strengthToShow = cs.stamina.Value - cs.damageTaken.Value - cs.attackBonus.Value;
			
			if( strengthToShow == 0 || !showHealth )
			{
				if( healthSprite != null )
					healthSprite.Hide( true );
				strengthText.transform.localPosition = strengthOrigPos;
			}
			else
			{
				if( strengthToShow > 0 )
				{
					// The colour tag colours the rest of the text shown in strengthText.
					txtStrength += staminaColor;
					txtStrength += "+";
				}
				else
				{
					// No sign is added here, because the negative number prints its own minus
					// sign.
					txtStrength += damageColor;
				}
				txtStrength += strengthToShow;
				if( healthSprite != null )
					healthSprite.Hide( false );
				// Moves the text right to make room for the now visible health sprite.
				strengthText.transform.localPosition = strengthCompensatedPos;
			}
		}
		
		strengthText.Text = txtStrength;
	}
	
	public void UpdateIcons()
	{
		// Card must be a Creature here, since the cast result is used without a check.
		CreatureStats cs = (Card as Creature).GetActiveStats();
		
		if( fastAttackSprite != null )
		{
			// A null flag compares unequal to true, so null counts as off.
			if( cs.actsFirstWhenAttacking == true || cs.actsFirstWhenDefending == true )
				fastAttackSprite.Hide( false );
			else
				fastAttackSprite.Hide( true );
		}
		
		if( slowAttackSprite != null )
		{
			if( cs.actsLastWhenAttacking == true || cs.actsLastWhenDefending == true )
				slowAttackSprite.Hide( false );
			else
				slowAttackSprite.Hide( true );
		}
		
		if( toughnessSprite != null )
		{
			// A null or non-positive toughness hides the icon.
			if( cs.toughness != null && cs.toughness > 0 )
				toughnessSprite.Hide( false );
			else
				toughnessSprite.Hide( true );
		}
		
		// With the health sprite visible, the toughness icon moves right by half its width, e.g.
		// width 0.4 gives 0.2. It is placed from the stored origin each call, so the offsets never
		// add up.
		float offsetNeeded = 0;
		if( healthSprite != null && !healthSprite.IsHidden() )
			offsetNeeded = healthSprite.width/2;
		if( toughnessSprite != null )
		{
			toughnessSprite.transform.localPosition = toughnessOrigPos + new Vector3( offsetNeeded, 0f, 0f  );
		}
	}
	
	public override void Refresh()
	{
		base.Refresh();
		// The order matters: icons follow the stats and health visibility that the base refresh
		// has set, and effect icons come last.
		UpdateIcons();
		UpdateConstantEffects();
	}
	
	public void RefreshResources()
	{
		UpdateRes();
	}
	
	protected void UpdateRes()
	{
		// A child named Resource must exist; the lookup result is used with no null check.
		resourceSprite = transform.FindChild("Resource").gameObject.GetComponent<PackedSprite>();
		resourceSprite.Hide( false );
	}
	
	private bool dontUpdateLoyalty = false;
	protected override void UpdateLoyalty()
	{
		// Skips only when indicators already exist and the flag is set; otherwise the indicators
		// are rebuilt on each call.
		if( indicatorsExist && dontUpdateLoyalty)
			return;
		
		CreateLoyaltyIndicators();
		
		// loyaltyIndicators must hold at least LoyaltyCost entries. Each one shows the faction's
		// frame of the enabled animation and is paused so it holds that frame.
		for( int i=0; i < Card.LoyaltyCost; i++ )
		{
			loyaltyIndicators[i].PlayAnim( "enabled", GetFactionAnimationFrame( Card.Faction ) );
			loyaltyIndicators[i].PauseAnim();
		}
	}
    /// <summary>
    /// Each field holds a mini-card icon parented to this card, or null while that effect is not
    /// shown.
    /// </summary>
    private GameObject strokeEffect = null;
	private GameObject infestEffect = null;
	private GameObject bogEffect = null;
	private GameObject inertiaWellEffect = null;
	private GameObject cloneEffect = null;
	private GameObject mimicEffect = null;
	private GameObject rakshasaEffect = null;
	private GameObject doppelgangerEffect = null;
	/// <summary>
	/// A full-size copy of the card's current class at local z 0.45. It is not scaled and takes no
	/// ring slot.
	/// </summary>
	private GameObject doppelgangerEffect2 = null;
	private GameObject diyuEffect = null;
	private GameObject oasisEffect = null;
	private GameObject clingEffect = null;
	private GameObject bladesEffect = null;
	private GameObject cloudsEffect = null;
	private GameObject kingEffect = null;
	private GameObject embalmerEffect = null;
	private GameObject lunarEffect = null;
	private GameObject underworldsClaimEffect = null;
	
	/// <summary>
	/// Icons come in groups: the movement group, the inertia well, the class-change group, and a
	/// final else-if chain where only the first matching entry is shown. Each shown icon takes the
	/// current ring slot and advances it.
	/// </summary>
	protected void UpdateConstantEffects()
	{
        CreatureStats cs = (Card as Creature).GetActiveStats();
		CreatureStats cp = (Card as Creature).GetPersistentStats();
		CreatureStats cr = (CardManager.GetReferenceCard( Card.OriginalCardClass ) as Creature).GetActiveStats();
		Creature crea = Card as Creature;
		bool hasInertiaWell = false;
		// Marks the inertia well when any dynamic effect on the host node carries its ID.
		if( (Card as Creature).HostNode != null )
		{
			foreach( NodeEffect neff in (Card as Creature).HostNode.DynNodeEffects )
			{
				if( neff.nodeEffectID == NodeEffect.inertiaWellEffect )
				{
					hasInertiaWell = true;
				}
			}
		}
		
		// First ring slot. Example: NextPosition turns (0.6, 1.7) by -36 degrees to about (1.49,
		// 1.02), keeping z at -0.1 and the radius near 1.80, so ten icons would close the circle.
		Vector3 startPos = new Vector3( 0.6f, 1.7f, -0.1f );
		// Both stats must be non-null and show no ability use and zero movement; the stroke icon
		// then replaces any bog icon.
		if( cs.canUseAbility != null && !cs.canUseAbility.Value && cs.movementPoints != null && cs.movementPoints.Value == 0 )
		{
			if( strokeEffect == null )
			{
				strokeEffect = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(74), true );
				strokeEffect.transform.localScale = new Vector3( 0.25f, 0.25f, 1.0f );
				strokeEffect.transform.parent = transform;
			}
			strokeEffect.transform.localPosition = startPos;
			NextPosition( ref startPos );
			if( bogEffect != null )
			{
				GameObject.Destroy( bogEffect );
				bogEffect = null;
			}
		}
		else
		{
			// When a stroke icon is removed, the rest of this group is not checked in the same
			// refresh; infest or bog can appear on the next one.
			if( strokeEffect != null )
			{
				GameObject.Destroy( strokeEffect );
				strokeEffect = null;
			}
			else if( cs.movementPoints != null && cs.movementPoints.Value == 0 && cp.movementPoints != null && cp.movementPoints > 0 )
			{
				List<Node> adjacent = Card.Game.Grid.AdjacentNodesTo( GetCreature.HostNode );
				// Holds when every adjacent node is empty, holds a card not of the same class as
				// 4, or holds a card with the same owner; an empty neighbour list also passes.
				if( adjacent.TrueForAll( delegate(Node N) { return N.Card == null || !Card.AreSameClass( N.Card.CardClass, 4 ) || N.Card.Owner == Card.Owner; } ) )
				{
					if( infestEffect == null )
					{
						infestEffect = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(90), true );
						infestEffect.transform.localScale = new Vector3( 0.25f, 0.25f, 1.0f );
						infestEffect.transform.parent = transform;
					}
					infestEffect.transform.localPosition = startPos;
					NextPosition( ref startPos );
					if( bogEffect != null )
					{
						GameObject.Destroy( bogEffect );
						bogEffect = null;
					}
					
				}
				else if( infestEffect != null )
				{
					GameObject.Destroy( infestEffect );
					infestEffect = null;
				}
				else
				{
					if( bogEffect == null )
					{
						bogEffect = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(4), true );
						bogEffect.transform.localScale = new Vector3( 0.25f, 0.25f, 1.0f );
						bogEffect.transform.parent = transform;
					}
					bogEffect.transform.localPosition = startPos;
					NextPosition( ref startPos );
				}
			}
			else if( bogEffect != null || infestEffect != null )
			{
				GameObject.Destroy( bogEffect );
				bogEffect = null;
				GameObject.Destroy( infestEffect );
				infestEffect = null;
			}
		}
		if( hasInertiaWell )
		{
			if( inertiaWellEffect == null )
			{
				inertiaWellEffect = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(198), true );
				inertiaWellEffect.transform.localScale = new Vector3( 0.25f, 0.25f, 1.0f );
				inertiaWellEffect.transform.parent = transform;
			}
			inertiaWellEffect.transform.localPosition = startPos;
			NextPosition( ref startPos );
		}
		else
		{
            if (inertiaWellEffect != null)
            {
                GameObject.Destroy(inertiaWellEffect);
                inertiaWellEffect = null;
            }
		}
		// The class-change icons are considered only while the current class differs from the
		// original class.
		if( Card.OriginalCardClass != Card.CardClass )
		{
			// The overlay is created once and not moved on later refreshes.
			if( Card.reasonForClassChange == Card.ClassChangeReason.DOPPELGANGER && !Card.AreSameClass( Card.OriginalCardClass, 178 ) )
			{
				if( doppelgangerEffect2 == null )
				{
					doppelgangerEffect2 = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard( Card.CardClass ), false );
					doppelgangerEffect2.transform.parent = transform;
					doppelgangerEffect2.transform.localPosition = new Vector3( 0f, 0f, 0.45f );
				}				
			}
			// In this else-if chain, removing a stale icon ends the chain for this refresh, so
			// another icon can only appear on the next one.
			if( Card.AreSameClass( Card.OriginalCardClass, 91 ) )
			{
				if( cloneEffect == null )
				{
					cloneEffect = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(91), true );
					cloneEffect.transform.localScale = new Vector3( 0.25f, 0.25f, 1.0f );
					cloneEffect.transform.parent = transform;
				}
				cloneEffect.transform.localPosition = startPos;
				NextPosition( ref startPos );
			}
			else if( cloneEffect != null )
			{
				GameObject.Destroy( cloneEffect );
				cloneEffect = null;
			}
			else if( Card.AreSameClass( Card.OriginalCardClass, 24 ) )
			{
				if( mimicEffect == null )
				{
					mimicEffect = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(24), true );
					mimicEffect.transform.localScale = new Vector3( 0.25f, 0.25f, 1.0f );
					mimicEffect.transform.parent = transform;
				}
				mimicEffect.transform.localPosition = startPos;
				NextPosition( ref startPos );
			}
			else if( mimicEffect != null )
			{
				GameObject.Destroy( mimicEffect );
				mimicEffect = null;
			}
			else if( Card.AreSameClass( Card.OriginalCardClass, 138 ) )
			{
				if( rakshasaEffect == null )
				{
					rakshasaEffect = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(138), true );
					rakshasaEffect.transform.localScale = new Vector3( 0.25f, 0.25f, 1.0f );
					rakshasaEffect.transform.parent = transform;
				}
				rakshasaEffect.transform.localPosition = startPos;
				NextPosition( ref startPos );
			}
			else if( rakshasaEffect != null )
			{
				GameObject.Destroy( rakshasaEffect );
				rakshasaEffect = null;
			}
			else if( Card.AreSameClass( Card.OriginalCardClass, 178 ) )
			{
				if( doppelgangerEffect == null )
				{
					doppelgangerEffect = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(178), true );
					doppelgangerEffect.transform.localScale = new Vector3( 0.25f, 0.25f, 1.0f );
					doppelgangerEffect.transform.parent = transform;
					// A doppelganger icon always brings a fresh full-size overlay of the current
					// class with it.
					doppelgangerEffect2 = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard( Card.CardClass ), false );
					doppelgangerEffect2.transform.parent = transform;
					doppelgangerEffect2.transform.localPosition = new Vector3( 0f, 0f, 0.45f );
				}
				doppelgangerEffect.transform.localPosition = startPos;
				NextPosition( ref startPos );
			}
			else if( doppelgangerEffect != null )
			{
				GameObject.Destroy( doppelgangerEffect );
				GameObject.Destroy( doppelgangerEffect2 );
				doppelgangerEffect = null;
			}
		}
		else if( cloneEffect != null || mimicEffect != null || rakshasaEffect != null || doppelgangerEffect != null || doppelgangerEffect2 != null )
		{
			GameObject.Destroy( cloneEffect );
			cloneEffect = null;
			GameObject.Destroy( mimicEffect );
			mimicEffect = null;
			GameObject.Destroy( rakshasaEffect );
			rakshasaEffect = null;
			GameObject.Destroy( doppelgangerEffect );
			doppelgangerEffect = null;
			// The full-size overlay of a card that a doppelganger changed goes when it reverts.
			GameObject.Destroy( doppelgangerEffect2 );
			doppelgangerEffect2 = null;
		}
		// Order decides which effect wins. Lunar and oasis are checked before the diyu entry,
		// which also matches a creature that cannot conquer. Switching to a new entry calls
		// DestroyChainEffects first, so only one icon from the chain exists at a time.
		if( cs.drawCardsWhenDestroyed != null && cs.drawCardsWhenDestroyed.Value == 3 )
		{
			if( clingEffect == null )
			{
				DestroyChainEffects();
				clingEffect = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(149), true );
				clingEffect.transform.localScale = new Vector3( 0.25f, 0.25f, 1.0f );
				clingEffect.transform.parent = transform;
			}
			clingEffect.transform.localPosition = startPos;
			NextPosition( ref startPos );
		}
		else if( cs.canConquer != null && !cs.canConquer.Value && cs.pStatus == CreatureStats.PERSISTENT_STATUS.LUNAR_ECLIPSE )
		{
			if( lunarEffect == null )
			{
				DestroyChainEffects();
				lunarEffect = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(169), true );
				lunarEffect.transform.localScale = new Vector3( 0.25f, 0.25f, 1.0f );
				lunarEffect.transform.parent = transform;
			}
			lunarEffect.transform.localPosition = startPos;
			NextPosition( ref startPos );
		}
		else if( cs.canConquer != null && !cs.canConquer.Value && cs.pStatus == CreatureStats.PERSISTENT_STATUS.FOUL_OASIS )
		{
			if( oasisEffect == null )
			{
				DestroyChainEffects();
				oasisEffect = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(154), true );
				oasisEffect.transform.localScale = new Vector3( 0.25f, 0.25f, 1.0f );
				oasisEffect.transform.parent = transform;
			}
			oasisEffect.transform.localPosition = startPos;
			NextPosition( ref startPos );
		}
		else if( cs.destroyedEndOfTurn != null && !Card.AreSameClass( Card.CardClass, 162 ) && !Card.AreSameClass( Card.CardClass, 164 ) )
		{
			if( kingEffect == null )
			{
				DestroyChainEffects();
				kingEffect = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(144), true );
				kingEffect.transform.localScale = new Vector3( 0.25f, 0.25f, 1.0f );
				kingEffect.transform.parent = transform;
			}
			kingEffect.transform.localPosition = startPos;
			NextPosition( ref startPos );
		}
		else if( cs.removeWhenDestroyed == true && !Card.AreSameClass( Card.CardClass, 173 ) && !Card.AreSameClass( Card.CardClass, 174 ) )
		{
			if( embalmerEffect == null )
			{
				DestroyChainEffects();
				embalmerEffect = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(131), true );
				embalmerEffect.transform.localScale = new Vector3( 0.25f, 0.25f, 1.0f );
				embalmerEffect.transform.parent = transform;
			}
			embalmerEffect.transform.localPosition = startPos;
			NextPosition( ref startPos );
		}
		else if( cs.canConquer != null && !cs.canConquer.Value && !Card.AreSameClass( Card.CardClass, 38 ) && !Card.AreSameClass( Card.CardClass, 162 ) && !Card.AreSameClass( Card.CardClass, 14 ) && !Card.AreSameClass( Card.CardClass, 24 ) && !Card.AreSameClass( Card.CardClass, 91 ) && !Card.AreSameClass( Card.CardClass, 164 ) )
		{
			if( diyuEffect == null )
			{
				DestroyChainEffects();
				diyuEffect = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(147), true );
				diyuEffect.transform.localScale = new Vector3( 0.25f, 0.25f, 1.0f );
				diyuEffect.transform.parent = transform;
			}
			diyuEffect.transform.localPosition = startPos;
			NextPosition( ref startPos );
		}
		else if( Card.Ability != null && CardManager.GetCopyOfCard( Card.CardClass ).Ability != null && cs.canUseAbility == true && Card.Ability.TotalResourceCost() - CardManager.GetCopyOfCard( Card.CardClass ).Ability.resourceCost >= 2 )
		{
			if( bladesEffect == null )
			{
				DestroyChainEffects();
				bladesEffect = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(146), true );
				bladesEffect.transform.localScale = new Vector3( 0.25f, 0.25f, 1.0f );
				bladesEffect.transform.parent = transform;
			}
			bladesEffect.transform.localPosition = startPos;
			NextPosition( ref startPos );
		}
		else if( cs.cannotDealDamageForTurns != null && cs.cannotDealDamageForTurns > 0 )
		{
			if( cloudsEffect == null )
			{
				DestroyChainEffects();
				cloudsEffect = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(148), true );
				cloudsEffect.transform.localScale = new Vector3( 0.25f, 0.25f, 1.0f );
				cloudsEffect.transform.parent = transform;
			}
			cloudsEffect.transform.localPosition = startPos;
			NextPosition( ref startPos );
		}
		else if( crea.GetTriggeredAbilities.Exists( delegate( Ability ability ) { return ability.GetType() == typeof( Ability_UnderworldsClaimTriggered ); } ) )
		{
			if( underworldsClaimEffect == null )
			{
				DestroyChainEffects();
				underworldsClaimEffect = CardToPrefab.GetMiniCardInstanceForMenus( CardManager.GetCopyOfCard( 213 ), true );
				underworldsClaimEffect.transform.localScale = new Vector3( 0.25f, 0.25f, 1.0f );
				underworldsClaimEffect.transform.parent = transform;
			}
			underworldsClaimEffect.transform.localPosition = startPos;
			NextPosition( ref startPos );
		}
		else
		{
			// With no entry matching, any icon left in the chain is removed.
			DestroyChainEffects();
		}
	}
	
	/// <summary>
	/// Only one effect in the else-if chain of UpdateIcons can be shown per refresh, so any icon
	/// left over from an earlier refresh is cleared here, also when another entry of the chain
	/// takes its place. GameObject.Destroy accepts null, which is why every field is destroyed
	/// without a check.
	/// </summary>
	private void DestroyChainEffects()
	{
		if (clingEffect != null || oasisEffect != null || kingEffect != null || embalmerEffect != null || diyuEffect != null || bladesEffect != null || cloudsEffect != null || lunarEffect != null || underworldsClaimEffect != null)
		{
			GameObject.Destroy( clingEffect );
			clingEffect = null;
			GameObject.Destroy( oasisEffect );
			oasisEffect = null;
			GameObject.Destroy( kingEffect );
			kingEffect = null;
			GameObject.Destroy( embalmerEffect );
			embalmerEffect = null;
			GameObject.Destroy( diyuEffect );
			diyuEffect = null;
			GameObject.Destroy( bladesEffect );
			bladesEffect = null;
			GameObject.Destroy( cloudsEffect );
			cloudsEffect = null;
			GameObject.Destroy( lunarEffect );
			lunarEffect = null;
			GameObject.Destroy( underworldsClaimEffect );
			underworldsClaimEffect = null;
		}
	}
	
	/// <summary>
	/// A pure rotation about the z axis with no translation and unit scale, so the slot keeps its
	/// distance from the card's local origin and its z.
	/// </summary>
	private void NextPosition( ref Vector3 oldPosition )
	{
		Matrix4x4 matrix = Matrix4x4.TRS( Vector3.zero,
		                                 Quaternion.AngleAxis( -36, Vector3.forward ),
		                                 Vector3.one );
		oldPosition = matrix.MultiplyVector( oldPosition );
	}
	
	/// <summary>
	/// Null when Card is not a Creature.
	/// </summary>
	private Creature GetCreature
	{
		get
		{
			return Card as Creature;	
		}
	}
	/// <summary>
	/// Set in Awake and Init, and read when placing the toughness icon and strength text.
	/// </summary>
	private Vector3 toughnessOrigPos,
		strengthOrigPos,
		strengthCompensatedPos;
}
