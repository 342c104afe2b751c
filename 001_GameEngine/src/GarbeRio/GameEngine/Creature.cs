/*
 * Creature is a board unit built on Card that keeps two stat blocks: persistentData holds lasting
 * changes, and currentData is the view used in play. currentData is rebuilt from persistentData
 * plus time-limited effects by RefreshActiveStats, and node effects are refreshed lazily through
 * GetActiveStats when the host node is flagged. HostNode moves the creature between nodes and
 * applies or removes its node effects. Turn and destruction triggers count down timed stats and
 * tear the unit down. Static events notify listeners of damage, healing, class changes and buffs
 * only when AIExtensions.OkToFireEvents allows it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GarbeRio.GameEngine
{
	/// <summary>
	/// Creature.
	/// A creature instance. Stats are available in the
	///     persistentData instance variable.
	/// </summary>
	public class Creature : Card
	{
		#region AI
		/// <summary>
		/// Weights for GetCurrentScore; the total multiplier scales the whole weighted sum, not
		/// each term.
		/// </summary>
		public const int AI_CREATURE_TOTAL_MULTIPLIER = 3;
		public const int AI_CREATURE_HP_LEFT_MULTIPLIER = 2;
		public const int AI_CREATURE_AI_ESTIMATE_MULTIPLIER = 1;
		public const int AI_CREATURE_STRENGTH_MULTIPLIER = 1;
		public const int AI_CREATURE_STAMINA_MULTIPLIER = 1;
		public const int AI_CREATURE_TOUGHNESS_MULTIPLIER = 2;
		#endregion

		public enum DEPLOYMENT_STYLE{ NORMAL, NEXT_TO_FRIENDLIES, ADJACENT_TO_DEPLOYMENT, OWNED_TILE, DEVICE, BLAZING_DRAGON};
		/// <summary>
		/// Lasting stats that ability effects write into; RefreshActiveStats copies it to build
		/// currentData.
		/// </summary>
		private CreatureStats persistentData;
		/// <summary>
		/// Working stats read during play; direct writes here last only until the next
		/// RefreshActiveStats rebuild.
		/// </summary>
		private CreatureStats currentData;
		public DEPLOYMENT_STYLE deployment;
		public Creature previousAttackedUnit;

		public static event System.Action<Creature, int> CreatureTookDamage = delegate { };
		public static event System.Action<Creature, int> CreatureWasHealed = delegate { };
		public static event System.Action<Creature, int> CreatureGotStrength = delegate { };
		public static event System.Action<Creature, int> CreatureGotPower = delegate { };
		public static event System.Action<Creature> CreatureWasRemovedFromBoard = delegate { };
		public static event System.Action<Creature, int> CreatureChangedClass = delegate { };
		public static event System.Action<Creature, CreatureStats> CreatureEffectApplied = delegate { };
		public static event System.Action<Creature> UpdateBuffStatus = delegate { };
		public static event System.Action<Creature, int> CreatureAbilityResourceCostChanged = delegate { };
		public static event System.Action<Creature> CreatureAllAbilitiesCleared = delegate { };
		public static event System.Action<Creature> CreatureChained = delegate { };

		private bool wasDeployed;
		private Node hostNode;		// only accessible through getter & setter - *DO NOT SET THIS DIRECTLY* (since is "properly" moved to a new node, etc)
		private string specialFeatureDescription;
		private int specialFeatureDescriptionKey;
		private int creatureID;
		public List<CardManager.JsonCard> persistentEffectList = new List<CardManager.JsonCard>();

		/// <summary>
		/// Effects this creature projects onto its host node; each one's EffectParent is set to
		/// this creature.
		/// </summary>
		private List<NodeEffect> origNodeEffects = new List<NodeEffect> ();
		/// <summary>
		/// Kept sorted after each insert so absorption and rebuild walk them in CreatureEffect's
		/// own order.
		/// </summary>
		private List<CreatureEffect> timeLimitedEffects = new List<CreatureEffect> ();

		public Creature() : base() {}

		public Creature(CreatureStats iVars, List<NodeEffect> nodeEffects) : base()
		{
			// Copied so the creature never shares the caller's stat block; the current block is
			// then copied from the persistent one.
			persistentData = iVars.MakeCopy ();
			persistentData.SetCreature (this);
			currentData = persistentData.MakeCopy ();

			// add own effects
			if (nodeEffects != null) {
				// EffectParent is set on the passed-in effect before it is copied into the list.
				foreach (NodeEffect nodeEffect in nodeEffects) {
					nodeEffect.EffectParent = this;
					origNodeEffects.Add (new NodeEffect (nodeEffect));
				}
			}
		}

		/// <summary>
		/// Plain copy with no node, game or AI flag, so the copy starts off the board and without
		/// time-limited effects.
		/// </summary>
		public Creature(Creature c) : this(c,null,null,false)
		{
			
		}

		public Creature(Creature c,Node node,Game game,bool AI_copy) : base(c,AI_copy)
		{
			persistentData = c.persistentData.MakeCopy ();
			persistentData.SetCreature (this);
			creatureID = c.creatureID;
			currentData = c.currentData.MakeCopy ();
			deployment = c.deployment;
			specialFeatureDescription = c.specialFeatureDescription;
			specialFeatureDescriptionKey = c.specialFeatureDescriptionKey;
			previousAttackedUnit = c.previousAttackedUnit;

			//copy nodeeffects
			origNodeEffects.Clear ();
			foreach (NodeEffect nodeEffect in c.origNodeEffects) {
				NodeEffect nodeEffectCopy = new NodeEffect (nodeEffect);
				nodeEffectCopy.EffectParent = this;
				origNodeEffects.Add (nodeEffectCopy);
			}

			// Only AI copies are placed on a node, through the setter so node effects apply, and
			// only they carry time-limited effects.
			if (AI_copy) {
				this.game = game;
				HostNode = node;

				//copy time limited effects
				foreach (CreatureEffect effect in c.timeLimitedEffects) {
					timeLimitedEffects.Add (new CreatureEffect (effect));
				}
			}

		}

		public List<NodeEffect> NodeEffects {
			get{ 
				return origNodeEffects;
			}
		}

		/// <summary>
		/// No event fires for a destroyed creature.
		/// </summary>
		public void UpdateChains() {
			if (AIExtensions.OkToFireEvents () && CreatureChained != null && !destroyed) {
				CreatureChained (this);
			}
		}

		/// <summary>
		/// Appends the source's node effects to the existing ones rather than replacing them; a
		/// non-Creature source only gets the base copy.
		/// </summary>
		public override void CopyAbilitiesFrom (Card card)
		{
			base.CopyAbilitiesFrom (card);

			Creature copy = card as Creature;

			if (copy == null) {
				return;
			}

			foreach (NodeEffect nodeEffect in copy.origNodeEffects) {
				NodeEffect nodeEffectCopy = new NodeEffect (nodeEffect);
				nodeEffectCopy.EffectParent = this;
				origNodeEffects.Add (nodeEffectCopy);
			}

			specialFeatureDescription = copy.specialFeatureDescription;
			specialFeatureDescriptionKey = copy.specialFeatureDescriptionKey;
		}

		/// <summary>
		/// Also drops time-limited effects; currentData keeps their influence until the next
		/// RefreshActiveStats.
		/// </summary>
		public override void ClearAllAbilitiesAndEffects ()
		{
			base.ClearAllAbilitiesAndEffects ();
			timeLimitedEffects.Clear ();
		}

		public void ClearNodeEffects() {
			NodeEffects.Clear ();
		}

		/// <summary>
		/// Removes the node effect list and special-feature text and clears special abilities in
		/// the persistent stats.
		/// </summary>
		public override void ClearAllAbilities() {
			base.ClearAllAbilities ();
			origNodeEffects.Clear ();
			specialFeatureDescription = string.Empty;
			specialFeatureDescriptionKey = 0;
			persistentData.ClearSpecialAbilities ();
		}

		public void fireAllAbilitiesCleared() {
			if (AIExtensions.OkToFireEvents () && CreatureAllAbilitiesCleared != null) {
				CreatureAllAbilitiesCleared (this);
			}
		}

		public bool IsDevice {
			get {
				return deployment == DEPLOYMENT_STYLE.DEVICE;
			}
		}

		public bool WasDeployed {
			get {
				return wasDeployed;
			}
			set {
				wasDeployed = value;
			}
		}

		/// <summary>
		/// Read and write go through GetActiveStats, so pending node effects are refreshed first; a
		/// later RefreshActiveStats rebuild replaces this value with the persistent one.
		/// </summary>
		public bool Exhausted {
			get {
				return GetActiveStats().exhausted == true;
			}
			set {
				GetActiveStats().exhausted = value;
			}
		}

		/// <summary>
		/// Strength plus stamina minus damage from currentData, without forcing a node refresh.
		/// Example: strength 3, stamina 4, damage 2 gives 5.
		/// </summary>
		public int HPLeft {
			get {
				return currentData.strength.Value + currentData.stamina.Value - currentData.damageTaken.Value;
			}
		}

		public int DamageTaken {
			get {
				return currentData.damageTaken.Value;
			}
		}

		/// <summary>
		/// Zero counts as destroyed: with 5 HP left, 5 damage gives 0 and returns true.
		/// </summary>
		public bool IsDestroyedIfTookDamage (int damage) {
			if (HPLeft - damage <= 0) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Only reports and triggers; it does not change damageTaken. Fires one TOOK_1PT_OF_DAMAGE
		/// per point, so 3 damage means 3 triggers; a negative value fires the event but no
		/// triggers.
		/// </summary>
		public void TookDamage(int points)
		{
			if (points == 0) {
				return;
			}
			
			if ( AIExtensions.OkToFireEvents() && CreatureTookDamage != null) {
				CreatureTookDamage(this,points);
			}
			for (int i = 0; i < points; i++) {
				Trigger (GameConstants.Trigger.TOOK_1PT_OF_DAMAGE);
			}
		}

		public string SpecialFeatureDescription {
			get {
				return specialFeatureDescription;
			}
			set {
				specialFeatureDescription = value;
			}
		}

		public int SpecialFeatureDescriptionKey {
			get {
				return specialFeatureDescriptionKey;
			}
			set {
				specialFeatureDescriptionKey = value;
			}
		}

		public int CreatureID {
			get {
				return creatureID;
			}
			set {
				creatureID = value;
			}
		}

		public void WasHealed(int points)
		{
			if (points == 0) {
				return;
			}
			
			if ( AIExtensions.OkToFireEvents() && CreatureWasHealed != null) {
				CreatureWasHealed(this,points);
			}
		}

		public void GotStrength(int points)
		{
			if (points == 0) {
				return;
			}

			if (AIExtensions.OkToFireEvents() && CreatureGotStrength != null)
			{
				CreatureGotStrength.Invoke(this, points);
			}
		}

		public void GotPower(int points)
		{
			if (points == 0) {
				return;
			}

			if (AIExtensions.OkToFireEvents() && CreatureGotPower != null)
			{
				CreatureGotPower.Invoke(this, points);
			}
		}

		/// <summary>
		/// The customization check and the destroyed flag must pass before the base card's own
		/// preparation runs.
		/// </summary>
		public override bool PrepareForAbilityActivation()
		{
			if (Customization.CreatureCanActivateAbility (this) && !destroyed) {
				if (base.PrepareForAbilityActivation ()) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Setting removes node effects from the old node, frees it, and then re-attaches and
		/// re-applies effects on the new node.
		/// </summary>
		public Node HostNode {
			get {
				return hostNode;
			}
			set {
				RemoveNodeEffects ();

				if (hostNode != null) {
					hostNode.Card = null;
				}  

				// A destroyed creature is detached from its old node but never placed on the new
				// one.
				if (IsDestroyed) {
					return;
				}
				
				hostNode = value;

				if (hostNode != null) {
					hostNode.Card = this;
					// Flags the node so the next GetActiveStats refreshes effects onto
					// currentData.
					hostNode.NeedsUpdate = true;
				}

				ApplyNodeEffects ();
			}
		}

		public override void Trigger (GameConstants.Trigger trigger)
		{
			// WasDeployed is true only until the next trigger of any other kind.
			if (trigger == GameConstants.Trigger.DEPLOYED) {
				WasDeployed = true;
			} else {
				WasDeployed = false;
			}

			// End of turn counts down timed stat counters in the persistent block and mirrors the
			// remaining turns into the active block.
			if (trigger == GameConstants.Trigger.END_TURN) {
				if (Card.AreSameClass(CardClass, 182)) { 
					FindAndRemovePersistentEffect(182);
				}
				CreatureStats tempData = persistentData;
				if (tempData.cannotDealDamageForTurns != null)
				{
					CreatureStats tempActiveData = GetActiveStats();
					// Example: 1 turn left becomes 0, so the counter is cleared and its persistent
					// effect entry removed.
					tempData.cannotDealDamageForTurns -= 1;
					if (tempData.cannotDealDamageForTurns != null && tempData.cannotDealDamageForTurns <= 0)
					{
						tempData.cannotDealDamageForTurns = null;
						FindAndRemovePersistentEffect(148);
					}
					tempActiveData.cannotDealDamageForTurns = tempData.cannotDealDamageForTurns;
				}
				if (tempData.destroyedEndOfTurn != null)
				{
					// When this reaches zero the creature is destroyed and the method returns
					// without passing END_TURN to the base card.
					tempData.destroyedEndOfTurn -= 1;
					if (tempData.destroyedEndOfTurn != null && tempData.destroyedEndOfTurn <= 0)
					{
						tempData.destroyedEndOfTurn = null;
						Destroyed();
						return;
					}
				}
			}

			base.Trigger (trigger);
		}

		public override void NewOwner (Player.PLAYER_ID newOwner)
		{
			// Skips an unchanged owner so SwapOwner is not called on the node effects when nothing
			// changed.
			if (owner == newOwner) {
				return;
			}

			base.NewOwner (newOwner);

			foreach (NodeEffect nodeEffect in origNodeEffects) {
				nodeEffect.SwapOwner ();
			}
				
		}
		/// <summary>
		/// returns current stat block and makes sure that origNodeEffects and currentStat block are up to date.
		/// </summary>
		/// <returns>The active stats.</returns>
		public CreatureStats GetActiveStats() {

			// ensure that nodeEffects are applied to the active stats
			if(hostNode != null && hostNode.NeedsUpdate) {
				// Lazy refresh: mutators only set NeedsUpdate, and this is where node effects
				// actually reach currentData.
				hostNode.RefreshEffects ();
			}

			return currentData;
		}

		public void AddTimeLimitedEffect(CreatureEffect ce) {

			// Rejected silently if customization forbids effects or the creature is destroyed.
			if (!Customization.CanCreatureReceiveEffect (currentData) || destroyed) {
				return;
			}
			// Stamps the turn so RefreshActiveStats can tell when lengthInTurns has passed.
			ce.turnWhenApplied = this.Game.TurnNumber;
			timeLimitedEffects.Add (ce);
			timeLimitedEffects.Sort ();
			RefreshActiveStats ();
		}

		/// <summary>
		/// Effects soak damage in list order, each up to its strength. Example: 5 damage with
		/// strengths 3 then 4 absorbs 3 and 2, total 5. Effects after the damage runs out keep
		/// their earlier absorbedDamage value.
		/// </summary>
		public void HaveEffectsAbsorbDamage(int damagePoints, out int absorbed) {

			absorbed = 0;

			foreach(CreatureEffect ce in timeLimitedEffects) {
				if (damagePoints <= 0) {
					break;
				}
				// A missing strength absorbs nothing.
				int strength = ce.effect.strength ?? 0;
				int absorb = damagePoints >= strength ? strength : damagePoints;
				damagePoints -= absorb;
				absorbed += absorb;

				ce.absorbedDamage = absorb;
			}
		}

		/// <summary>
		/// Walks backwards so RemoveAt does not skip the next element.
		/// </summary>
		public void RefreshActiveStats()
		{
			for(int i = timeLimitedEffects.Count - 1;i >= 0;i--)
			{
				CreatureEffect effect = timeLimitedEffects [i];


				// check to see if the effect should run out, and if so, remove it
				if ((effect.turnWhenApplied + effect.lengthInTurns) <= this.Game.TurnNumber) {
					// need to remove damage if the ability absorbed damage.
					persistentData.damageTaken -= timeLimitedEffects[i].absorbedDamage;

					// Only outside AI copies does this effect id fire a chain update and drop
					// matching persistent effect entries.
					if (!AI_COPY &&  timeLimitedEffects[i].creatureEffectID == 47) {
						UpdateChains();
						for (int j=0; j< persistentEffectList.Count;j++) {
							if ( persistentEffectList[j].card == 90 ) {
								persistentEffectList.RemoveAt(j);
								FireUpdateBuffStatus();
								// Steps back so the entry shifted into slot j is checked too.
								j--;
							}
						}
					}

					timeLimitedEffects.RemoveAt(i);
				}
			}

			// Rebuilt from scratch, so earlier direct writes to currentData are discarded;
			// remaining effects are then layered on in sorted order.
			currentData = persistentData.MakeCopy ();

			foreach (CreatureEffect effect in timeLimitedEffects) {
				if (effect.type == CreatureEffect.TYPE.ADDITIVE) { 
					currentData.ApplyAdditive (effect.effect, false);
				} else { 
					currentData.ApplyReplacing (effect.effect, false);
					// The event fires only for replacing effects and passes the rebuilt block.
					if (AIExtensions.OkToFireEvents() && CreatureEffectApplied != null)
					{
						CreatureEffectApplied.Invoke(this, currentData);
					}
				}
			}
		}

		public CreatureStats GetPersistentStats() {
			return persistentData;
		}

		/// <summary>
		/// Replaces persistent stats with a fresh copy from the reference card of the original
		/// class; currentData stays unchanged until refreshed.
		/// </summary>
		public void ResetStats() {
			Creature baseCard = CardManager.GetReferenceCard (OriginalCardClass) as Creature;
			persistentData = baseCard.GetPersistentStats().MakeCopy();
		}

		public override void Destroyed ()
		{	
			// Guards against running destruction twice for the same creature.
			if (destroyed) {
				return;
			}

			base.Destroyed ();

			CreatureStats tempPersistentStats = GetPersistentStats();
			if ( tempPersistentStats.drawCardsWhenDestroyed != null) {
				this.Game.PlayController.DrawCards ( Owner, tempPersistentStats.drawCardsWhenDestroyed.Value, true, true);
			}

			if (game.PreviousUnitDeployed == this) {
				game.PreviousUnitDeployed = null;
			}

			GameConstants.Trigger destroyedTrigger = GameConstants.Trigger.P1_LOST_UNIT;
			if (Owner == Player.PLAYER_ID.P2) {
				destroyedTrigger = GameConstants.Trigger.P2_LOST_UNIT;
			}

			// The owner's lost-unit trigger reaches every card on the grid before this creature
			// gets its own DESTROYED trigger.
			this.Game.Grid.RelayTriggerToAllCards (destroyedTrigger);
			Trigger (GameConstants.Trigger.DESTROYED);

			// Leaves the node only if it still holds this card, so a node already taken by another
			// card is not cleared.
			if (HostNode != null && HostNode.Card != null && HostNode.Card.CardID == this.CardID && destroyed) {
				HostNode = null;	
			}

			// Stats reset last, after triggers have read the stats the creature died with.
			ResetStats ();

			// Handle Quest stuffs
			if (!game.AI_COPY) {
				QuestManager.Instance.Trigger(QuestManager.Triggers.CREATURE_DESTROYED, this);
			}

		}

		public override void AddToGraveyard ()
		{
			CreatureStats tempPersistentStats = GetPersistentStats ();
			// Creatures marked to be removed on destruction skip the graveyard.
			if ( (tempPersistentStats.removeWhenDestroyed != null && tempPersistentStats.removeWhenDestroyed == true))
				return;

			base.AddToGraveyard ();

		}

		public override void Revived ()
		{
			base.Revived ();

			persistentData.damageTaken = 0;
			persistentData.movementPointsUsed = 0;

			Exhausted = false;
			// Assigned directly, so no node effects are removed and no node is freed.
			hostNode = null;
		}


		public void Removed() {

			HostNode = null;
			// Reverting to the original class fires no class-change event, since the setter
			// ignores that value.
			CardClass = this.OriginalCardClass;
			if (AIExtensions.OkToFireEvents () && CreatureWasRemovedFromBoard != null) {
				CreatureWasRemovedFromBoard (this);
			}
		}

		#region Class
		/// <summary>
		/// Mutates the creature into another creature
		/// </summary>
		/// <value>The class of the card.</value>
		public override int CardClass {
			get {
				return base.CardClass;
			}
			set {
				base.CardClass = value;
				// The event fires only for a real mutation: nonzero and different from the
				// original class.
				if (value != 0 && value != this.OriginalCardClass && AIExtensions.OkToFireEvents ()) {
					if (CreatureChangedClass != null) {
						CreatureChangedClass (this, value);
					}
				}
			}
		}

		/// <summary>
		/// Changes class with no notification, for callers that must stay silent.
		/// </summary>
		public void SetCardClassWithoutEvents(int newCardClass) {
			base.CardClass = newCardClass;
		}
		#endregion

		private void ApplyNodeEffects() {
			if (hostNode == null || destroyed) {
				return;
			}

			foreach (NodeEffect nodeEffect in origNodeEffects) {
				nodeEffect.ApplyNodeEffect (hostNode);
			}
		}

		private void RemoveNodeEffects() {
			if (hostNode == null) {
				return;
			}

			foreach(NodeEffect nodeEffect in origNodeEffects) {
				nodeEffect.RemoveNodeEffect ();
			}
		}

		/// <summary>
		/// Writes only currentData, so the change is lost on the next RefreshActiveStats. Quests
		/// are notified before the receive check, even if the effect is then rejected.
		/// </summary>
		public void ApplyEffectReplacing(CreatureStats effect) {			
			if (!game.AI_COPY) {
				QuestManager.Instance.Trigger(QuestManager.Triggers.APPLY_CREATURE_EFFECT, this, effect);
			}
			if (!Customization.CanCreatureReceiveEffect (currentData) || destroyed) {
				return;
			}

			currentData.ApplyReplacing (effect, false);
		}

		public void ApplyEffectAdditive(CreatureStats effect) {
			if (!game.AI_COPY) {
				QuestManager.Instance.Trigger(QuestManager.Triggers.APPLY_CREATURE_EFFECT, this, effect);
			}
			if (!Customization.CanCreatureReceiveEffect (currentData) || destroyed) {
				return;
			}

			currentData.ApplyAdditive (effect, false);
		}

		/// <summary>
		/// Writes into persistent stats so the change survives rebuilds; applyDestroyed lets it
		/// reach a destroyed creature.
		/// </summary>
		public void ApplyAbilityEffectReplacing(CreatureStats effect,bool applyDestroyed=false) {

			if (!game.AI_COPY) {
				QuestManager.Instance.Trigger(QuestManager.Triggers.APPLY_CREATURE_EFFECT, this, effect);
			}
			if (!Customization.CanCreatureReceiveEffect (currentData) || (destroyed && !applyDestroyed) ) {
				return;
			}

			this.persistentData.ApplyReplacing(effect, true);

			// Without a host node, no refresh is flagged and no event fires.
			if (hostNode != null) {
				hostNode.NeedsUpdate = true;
				if (AIExtensions.OkToFireEvents () && CreatureEffectApplied != null) {
					CreatureEffectApplied (this, effect);
				}

			}
		}

		/// <summary>
		/// Unlike the replacing form, persistent stats change even when destroyed; only the node
		/// refresh and event are skipped.
		/// </summary>
		public void ApplyAbilityEffectAdditive(CreatureStats effect) {

			if (!game.AI_COPY) {
				QuestManager.Instance.Trigger(QuestManager.Triggers.APPLY_CREATURE_EFFECT, this, effect);
			}
			if (!Customization.CanCreatureReceiveEffect (currentData)) {
				return;
			}

			this.persistentData.ApplyAdditive(effect, true);

			if (!destroyed && hostNode != null) {
				hostNode.NeedsUpdate = true;
				if (AIExtensions.OkToFireEvents () && CreatureEffectApplied != null) {
					CreatureEffectApplied (this, effect);
				}
			}
		}

		/// <summary>
		/// Adds the given instance itself, not a copy, and makes this creature its parent.
		/// </summary>
		public void AddOrigNodeEffect(NodeEffect nodeEffect) {
			nodeEffect.EffectParent = this;
			this.origNodeEffects.Add (nodeEffect);
		}

		public void ChangeAbilityResourceCost(int amount) {
			this.Ability.increaseResourceCost += amount;
		}

		public void CheckData() {
			Customization.CheckCreatureStats (this);
		}

		public override string GetAbilityDescriptions ()
		{
			string abilityStr = string.Empty;
			abilityStr = base.GetAbilityDescriptions ();

			// Appends the translated special-feature text to the base descriptions.
			abilityStr += Translations.GetString (specialFeatureDescriptionKey);
			return abilityStr;
		}

		public override List<int> GetAbilityDescriptionTranslationKeys ()
		{
			List<int> requiredTranslationKeys = base.GetAbilityDescriptionTranslationKeys ();

			// The key is requested only when the special-feature text is non-empty.
			if (!String.IsNullOrEmpty (specialFeatureDescription)) {
				requiredTranslationKeys.Add (SpecialFeatureDescriptionKey);
			}
			return requiredTranslationKeys;
		}

		public bool CanConquerStrongholdNode(Node node) { 
			// Only a stronghold not owned by this creature's owner can be conquered; a null
			// canConquer counts as allowed, and only an explicit false blocks.
			if (node is Stronghold && Customization.NodeOwner (node) != (Node.NodeOwner)Owner) {
				bool? canConquer = GetActiveStats ().canConquer;
				if (canConquer == true || canConquer == null) {
					return true;
				} else {
					return false;
				}
			} else {
				return false;
			}
		}

		public override int Rating
		{
			get 
			{
				// Ability estimate plus persistent power, divided by total cost, times 100, capped
				// at 99. Example: (2+4)/(3+1)=1.5, giving 150 and then 99; with a cost of 10 it
				// gives 60. A zero cost with a positive numerator gives infinity, which the cap
				// turns into 99.
				float combinedRating = (float)(this.AI_AbilityEstimate + persistentData.Power.Value) /
					(float)(this.ResourceCost + this.LoyaltyCost);
				combinedRating *= 100.0f;
				return (int) Math.Min (combinedRating, 99.0f);
			}
		}

		public int GetCurrentScore() {
			// Reads currentData directly without a node refresh. Example: estimate 2, power 3,
			// stamina 4, toughness 1, HP left 5 gives (2+3+4+2+10)×3 = 63.
			return (int)((AI_AbilityEstimate * AI_CREATURE_AI_ESTIMATE_MULTIPLIER
				+ currentData.Power.Value * AI_CREATURE_STRENGTH_MULTIPLIER
				+ currentData.stamina.Value * AI_CREATURE_STAMINA_MULTIPLIER 
				+ currentData.toughness.Value * AI_CREATURE_TOUGHNESS_MULTIPLIER
				+ HPLeft * AI_CREATURE_HP_LEFT_MULTIPLIER)
				* AI_CREATURE_TOTAL_MULTIPLIER);
		}

		public override string ToString()
		{
			string creatureStr = base.ToString () + "\n";
			creatureStr += "Deploys: " + this.deployment;
			creatureStr += "\n\n";
			creatureStr += "Persistent info: \n" + persistentData.ToString ();
			creatureStr += "\n";
			creatureStr += "Active info: \n" + this.GetActiveStats().ToString ();
			creatureStr += "\n\n";
			return creatureStr;
		}

		public override object Clone()
		{
			return new Creature (this);
		}

		/// <summary>
		/// Every entry of the same class is removed, with one buff-status event per removal.
		/// </summary>
		public void FindAndRemovePersistentEffect(int value) {
			for(int i=0; i < persistentEffectList.Count; i++){
				if (Card.AreSameClass (persistentEffectList [i].card, value)) {
					persistentEffectList.RemoveAt (i);
					FireUpdateBuffStatus ();
					i--;
				}
			}
		}

		public void FireUpdateBuffStatus() {
			if (AIExtensions.OkToFireEvents() && UpdateBuffStatus != null) {
				UpdateBuffStatus (this);
			}
		}

		/// <summary>
		/// Returns false at the first matching immunity: attacking, defending, being exhausted, or
		/// an exhausted enemy. Null flags count as not immune.
		/// </summary>
		public bool TakesDamage(Creature enemy, bool attacking)
		{
			CreatureStats myData = this.GetActiveStats();
			CreatureStats enemyData = enemy.GetActiveStats();

			//Check if creature receives damage, per any abilities
			if (attacking && myData.takesNoDamageWhenAttacking == true)
			{
				// If attacking, Skip
				return false;
			} 
			else if (!attacking && myData.takesNoDamageWhenDefending == true)
			{
				// If defending, Skip
				return false;
			}
			//Exhausted nodamage rules
			else if (this.Exhausted && myData.takesNoDamageWhenExhausted == true)
			{
				// If exhausted, skip
				return false;
			} 
			else if (enemy.Exhausted && myData.takesNoDamageFromExhausted == true)
			{
				// If an exhausted enemy is the attacker, then skip
				return false;
			}

			return true;
		}
	}
}
