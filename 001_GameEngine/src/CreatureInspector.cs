// Attach to a GameObject and assign the cardPicture Transform to its
// child transform that'll have its Texture set to display the flip
// card image. Also, assign the others to their respective components.

using UnityEngine;
using System.Collections.Generic;
using GarbeRio.GameEngine;

/// <summary>
/// Slides a panel between an on-screen and an off-screen position and rebuilds its contents for one
/// card at a time. Mode-change events can dismiss it, and BringIn is the entry point that shows it.
/// The panel's scene position at Start becomes its on-screen spot, so it must be placed where it
/// should appear when visible.
/// </summary>
public class CreatureInspector : MonoBehaviour {
    
    public Transform cardPicture;
    public GameObject cardStatIndicatorPrefab;
    public SpriteText abilityText;
    /// <summary>
    /// Duration in seconds of both the slide in (BringIn) and the slide out (Dismiss).
    /// </summary>
    public float timeToMoveIn;
    public GameObject abilityMarkerPrefab;
    /// <summary>
    /// Offset of the first status marker in the local space of the card image. Later markers are
    /// this vector rotated step by step, so all of them lie on a circle whose radius is this
    /// vector's length.
    /// </summary>
    public Vector3 permEffectOrigin;
    /// <summary>
    /// Degrees between consecutive markers. NextPosition turns by the negative of this, so markers
    /// step clockwise around the image.
    /// </summary>
    public float permEffectAngle = 38f;

    private Vector3 hiddenPosition;
    private Vector3 visiblePosition;
    /// <summary>
    /// Guards BringIn so a second call while already shown does not restart the slide-in tween.
    /// </summary>
    private bool visible;
    /// <summary>
    /// The card now built into the panel. BringIn compares against it to skip rebuilding, and
    /// Dismiss nulls it so the next BringIn always rebuilds.
    /// </summary>
    private Card selectedCard;

    void Start()
    {
        // Captures the editor-placed position before moving away; this must run before the first
        // BringIn, which tweens back to it.
        visiblePosition = gameObject.transform.position;
        // Hidden x is twice the orthographic half-height, with y and z unchanged. For example,
        // orthographicSize 5 puts the panel at x = 10. This is a multiple of height, not width, so
        // how far off screen it lands depends on the camera's aspect.
        hiddenPosition = new Vector3(Camera.main.orthographicSize * 2, gameObject.transform.position.y, gameObject.transform.position.z);
        gameObject.transform.position = hiddenPosition;
    }

    /// <summary>
    /// Subscribes in OnEnable and unsubscribes in OnDisable, so a panel made active again hears
    /// the mode changes again.
    /// </summary>
    private void OnEnable()
    {
        MainGameUIController.UIModeChanged += HandleUIModeChanged;
    }

    private void OnDisable()
    {
        // Without this removal, the static event would keep calling into a disabled or destroyed
        // panel.
        MainGameUIController.UIModeChanged -= HandleUIModeChanged;
    }

    void HandleUIModeChanged(MainGameUIController.UI_MODE newMode, MainGameUIController.UI_MODE oldMode)
    {
        // Events that report no actual change are ignored.
        if(newMode == oldMode) return;

        // Leaving card-inspect mode hides the panel unless the new mode is the zoomed view. This
        // way, opening the zoom from the inspector leaves it in place.
        if (oldMode == MainGameUIController.UI_MODE.CARD_INSPECT && newMode != MainGameUIController.UI_MODE.ZOOMED_CARD_VIEW)
        {
            Dismiss();
        }
    }

    // Moves the inspector into view with the displayed card being 'card'
    public void BringIn(Card card)
    {
        // If discard pile, close the discard pile first..
        if (
            MainGameUIController.Instance.UIMode == MainGameUIController.UI_MODE.DISCARD_PILE ||
            MainGameUIController.Instance.UIMode == MainGameUIController.UI_MODE.ENEMY_DISCARD_PILE)

        {
            // A discard-pile mode is closed before the panel slides in, so the two views do not
            // overlap.
            MainGameUIController.Instance.ReturnToPreviousMode();
        }

        // The same card shown twice skips Setup, so markers and text stay as they were built on
        // the first call until Dismiss clears selectedCard.
        if (card != selectedCard)
            Setup(card);
        if(!visible)
        {
            // Stops any running tween, such as an unfinished Dismiss, so the two moves do not
            // fight over the position.
            iTween.Stop(this.gameObject);
            iTween.MoveTo(this.gameObject, visiblePosition, timeToMoveIn);
            visible = true;
        }
    }

    public void MainButtonHandler(IUIObject obj)
    {
        AudioManager.Instance.PlaySfx(SFX.ButtonPressed);
        // Opens the zoomed view of whichever card Setup last stored. Setup wires this as the
        // handler of the main image button.
        MainGameUIController.Instance.ShowZoomedViewOf(selectedCard);
    }

    void Setup(Card card)
    {
        selectedCard = card;

        // Unity's Destroy is deferred to the end of the frame, so childCount stays the same during
        // this loop and every old child, with its markers, is removed by index.
        for(int i=0;i<cardPicture.childCount;i++)
            Destroy(cardPicture.transform.GetChild(i).gameObject);
    
        // Builds a fresh button for the card. Status markers below are parented to it, so they
        // share its lifetime and are cleared with it on the next Setup.
        GameObject main = CardToPrefab.GetSimpleUIButtonInstance(card);
        main.name = "CreatureInspector image";

        main.transform.parent = cardPicture;
        // Centres the card image on the cardPicture anchor.
        main.transform.localPosition = Vector3.zero;

        // Cleared for every card, so a card without an ability or description keys shows empty
        // text rather than the previous card's.
        abilityText.Text = string.Empty;
        
        if (card.Ability != null)
        {
            abilityText.Text = string.Empty;
            bool resourceCostAdded = false;
            if (card.Ability.TotalResourceCost() > 0)
            {
                // The cost prefix shows resource cost, then domination cost, then a colon. For
                // example, total resource cost 3 and domination cost 1 produce "3# 1@ : ". A cost
                // of zero is left out, and with both at zero no colon is written.
                abilityText.Text += card.Ability.TotalResourceCost() + "# ";
                resourceCostAdded = true;
            }
            if (card.Ability.dominationCost > 0)
            {
                // Appended, so when both costs are above zero both are shown.
                abilityText.Text += card.Ability.dominationCost + "@ ";
                resourceCostAdded = true;
            }
            if (resourceCostAdded)
            {
                abilityText.Text += ": ";
            }
        }

        // Description keys are appended in list order after any cost prefix, each followed by a
        // space. A key of 0 is skipped.
        List<int> abilityDescriptionKeys = card.GetAbilityDescriptionTranslationKeys();
        foreach (int key in abilityDescriptionKeys)
        {
            if (key != 0)
            {
                abilityText.Text += Translations.GetString(key) + " ";
            }
        }

        GameObject thisCard;
        if (card is Creature)
        {
            // Active stats reflect current modifiers, and persistent stats give the baseline.
            // Comparing the two below tells a temporary loss of movement apart from a creature
            // that never had any.
            CreatureStats stats = (card as Creature).GetActiveStats();
            CreatureStats pStats = (card as Creature).GetPersistentStats();
            Creature thisCreature = card as Creature;

            // check for inertia well effect on host node
            bool hostInNode = false;
            // Every effect on the host node is checked, and the flag is set if any one of them
            // matches the inertia well id.
            foreach (NodeEffect ne in (card as Creature).HostNode.DynNodeEffects)
            {
                if (ne.nodeEffectID == NodeEffect.inertiaWellEffect)
                {
                    hostInNode = true;
                }
            }


            // Each marker block places a half-size mini card at thisPos, parents it to the image,
            // then calls NextPosition. Clicking the marker opens a zoomed view of a new copy of
            // the same card class.
            Vector3 thisPos = permEffectOrigin;

            // Movement markers: this branch and the next are exclusive, so at most one of the two
            // cases shows.
            if (stats.canUseAbility == false && stats.movementPoints == 0)
            {
                // corrupted ritual - can't move
                thisCard = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(74));
                thisCard.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
                thisCard.transform.parent = main.transform;
                thisCard.transform.localPosition = thisPos;
                NextPosition(ref thisPos);

                UIButton thisButton = thisCard.GetComponent<UIButton>();
                thisButton.AddValueChangedDelegate(delegate(IUIObject obj)
                {
                    MainGameUIController.Instance.ShowZoomedViewOf(CardManager.GetCopyOfCard(74));
                });
            }
            else if (stats.movementPoints == 0 && pStats.movementPoints > 0)
            {
                // ensnared
                List<Node> hostNodeNeighbors = card.Game.Grid.AdjacentNodesTo(thisCreature.HostNode,false);

                // TrueForAll is true when no adjacent node holds a card of class 4 owned by
                // another player. In that case the card-90 marker shows; with such a neighbour
                // present, the card-4 marker shows instead. An empty neighbour list also counts as
                // true.
                if (hostNodeNeighbors.TrueForAll(delegate(Node N) 
                { 
                    return N.Card == null || !(N.Card.CardClass == 4 && N.Card.Owner != card.Owner);
                } ))
                {
                    thisCard = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(90));
                    thisCard.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
                    thisCard.transform.parent = main.transform;
                    thisCard.transform.localPosition = thisPos;
                    NextPosition(ref thisPos);

                    UIButton thisButton = thisCard.GetComponent<UIButton>();
                    thisButton.AddValueChangedDelegate(delegate(IUIObject obj)
                    {
                        MainGameUIController.Instance.ShowZoomedViewOf(CardManager.GetCopyOfCard(90));
                    });
                }

                else
                {
                    thisCard = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(4));
                    thisCard.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
                    thisCard.transform.parent = main.transform;
                    thisCard.transform.localPosition = thisPos;
                    NextPosition(ref thisPos);

                    UIButton thisButton = thisCard.GetComponent<UIButton>();
                    thisButton.AddValueChangedDelegate(delegate(IUIObject obj)
                    {
                        MainGameUIController.Instance.ShowZoomedViewOf(CardManager.GetCopyOfCard(4));
                    });
                }
            }

            // Checked on its own, so this marker can appear alongside a movement marker.
            if (hostInNode)
            {
                // inertia well
                thisCard = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(198));
                thisCard.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
                thisCard.transform.parent = main.transform;
                thisCard.transform.localPosition = thisPos;
                NextPosition(ref thisPos);

                UIButton thisButton = thisCard.GetComponent<UIButton>();
                thisButton.AddValueChangedDelegate(delegate(IUIObject obj)
                {
                    MainGameUIController.Instance.ShowZoomedViewOf(CardManager.GetCopyOfCard(198));
                });
            }

            // Only shown when the creature's class has changed. The original class picks one of
            // four markers, and any other original class shows none.
            if (card.OriginalCardClass != card.CardClass)
            {
                if (card.OriginalCardClass == 91)
                {
                    // blighted
                    thisCard = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(91));
                    thisCard.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
                    thisCard.transform.parent = main.transform;
                    thisCard.transform.localPosition = thisPos;
                    NextPosition(ref thisPos);

                    UIButton thisButton = thisCard.GetComponent<UIButton>();
                    thisButton.AddValueChangedDelegate(delegate(IUIObject obj)
                    {
                        MainGameUIController.Instance.ShowZoomedViewOf(CardManager.GetCopyOfCard(91));
                    });
                }
                else if (card.OriginalCardClass == 24)
                {
                    // afflicted
                    thisCard = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(24));
                    thisCard.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
                    thisCard.transform.parent = main.transform;
                    thisCard.transform.localPosition = thisPos;
                    NextPosition(ref thisPos);

                    UIButton thisButton = thisCard.GetComponent<UIButton>();
                    thisButton.AddValueChangedDelegate(delegate(IUIObject obj)
                    {
                        MainGameUIController.Instance.ShowZoomedViewOf(CardManager.GetCopyOfCard(24));
                    });
                }
                else if (card.OriginalCardClass == 138)
                {
                    // contaminated
                    thisCard = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(138));
                    thisCard.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
                    thisCard.transform.parent = main.transform;
                    thisCard.transform.localPosition = thisPos;
                    NextPosition(ref thisPos);

                    UIButton thisButton = thisCard.GetComponent<UIButton>();
                    thisButton.AddValueChangedDelegate(delegate(IUIObject obj)
                    {
                        MainGameUIController.Instance.ShowZoomedViewOf(CardManager.GetCopyOfCard(138));
                    });

                }
                else if (card.OriginalCardClass == 178)
                {
                    // corrupted
                    thisCard = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(178));
                    thisCard.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
                    thisCard.transform.parent = main.transform;
                    thisCard.transform.localPosition = thisPos;
                    NextPosition(ref thisPos);

                    UIButton thisButton = thisCard.GetComponent<UIButton>();
                    thisButton.AddValueChangedDelegate(delegate(IUIObject obj)
                    {
                        MainGameUIController.Instance.ShowZoomedViewOf(CardManager.GetCopyOfCard(178));
                    });
                }
            }

            // The blocks from here to the end of the creature branch form one else-if chain, so at
            // most one of them shows, and the first true test wins. For example, a creature with
            // drawCardsWhenDestroyed 3 and canConquer false shows only the card-149 marker.
            if (stats.drawCardsWhenDestroyed == 3)
            {
                // growing hatred
                thisCard = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(149));
                thisCard.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
                thisCard.transform.parent = main.transform;
                thisCard.transform.localPosition = thisPos;
                NextPosition(ref thisPos);

                UIButton thisButton = thisCard.GetComponent<UIButton>();
                thisButton.AddValueChangedDelegate(delegate(IUIObject obj)
                {
                    MainGameUIController.Instance.ShowZoomedViewOf(CardManager.GetCopyOfCard(149));
                });
            }


            else if (stats.canConquer == false && stats.pStatus == CreatureStats.PERSISTENT_STATUS.LUNAR_ECLIPSE)
            {
                // lunar eclipse
                thisCard = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(169));
                thisCard.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
                thisCard.transform.parent = main.transform;
                thisCard.transform.localPosition = thisPos;
                NextPosition(ref thisPos);

                UIButton thisButton = thisCard.GetComponent<UIButton>();
                thisButton.AddValueChangedDelegate(delegate(IUIObject obj)
                {
                    MainGameUIController.Instance.ShowZoomedViewOf(CardManager.GetCopyOfCard(169));
                });
            }

            else if (stats.canConquer == false && stats.pStatus == CreatureStats.PERSISTENT_STATUS.FOUL_OASIS)
            {
                // foul oasis
                thisCard = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(154));
                thisCard.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
                thisCard.transform.parent = main.transform;
                thisCard.transform.localPosition = thisPos;
                NextPosition(ref thisPos);

                UIButton thisButton = thisCard.GetComponent<UIButton>();
                thisButton.AddValueChangedDelegate(delegate(IUIObject obj)
                {
                    MainGameUIController.Instance.ShowZoomedViewOf(CardManager.GetCopyOfCard(154));
                });
            }

            else if (stats.destroyedEndOfTurn != null && !Card.AreSameClass(card.CardClass, 162) && !Card.AreSameClass(card.CardClass, 164))
            {
                // deterioration
                thisCard = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(144));
                thisCard.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
                thisCard.transform.parent = main.transform;
                thisCard.transform.localPosition = thisPos;
                NextPosition(ref thisPos);

                UIButton thisButton = thisCard.GetComponent<UIButton>();
                thisButton.AddValueChangedDelegate(delegate(IUIObject obj)
                {
                    MainGameUIController.Instance.ShowZoomedViewOf(CardManager.GetCopyOfCard(144));
                });
            }

            else if (stats.removeWhenDestroyed == true && !Card.AreSameClass(card.CardClass, 173) && !Card.AreSameClass(card.CardClass, 174))
            {
                // feeding frenzy 11 effect
                thisCard = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(131));
                thisCard.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
                thisCard.transform.parent = main.transform;
                thisCard.transform.localPosition = thisPos;
                NextPosition(ref thisPos);

                UIButton thisButton = thisCard.GetComponent<UIButton>();
                thisButton.AddValueChangedDelegate(delegate(IUIObject obj)
                {
                    MainGameUIController.Instance.ShowZoomedViewOf(CardManager.GetCopyOfCard(131));
                });

            }
            else if (stats.canConquer == false && card.CardClass != 38 &&
                                                  card.CardClass != 14 &&
                                                  !Card.AreSameClass(card.CardClass, 162) &&
                                                  !Card.AreSameClass(card.CardClass, 164))
            {
                // lament
                thisCard = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(147));
                thisCard.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
                thisCard.transform.parent = main.transform;
                thisCard.transform.localPosition = thisPos;
                NextPosition(ref thisPos);

                UIButton thisButton = thisCard.GetComponent<UIButton>();
                thisButton.AddValueChangedDelegate(delegate(IUIObject obj)
                {
                    MainGameUIController.Instance.ShowZoomedViewOf(CardManager.GetCopyOfCard(147));
                });

            }
            else if (card.Ability != null &&
                     stats.canUseAbility == true &&
                     card.Ability.TotalResourceCost() - CardManager.GetCopyOfCard(card.CardClass).Ability.resourceCost >= 2)
            {
                // awakening
                thisCard = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(146));
                thisCard.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
                thisCard.transform.parent = main.transform;
                thisCard.transform.localPosition = thisPos;
                NextPosition(ref thisPos);

                UIButton thisButton = thisCard.GetComponent<UIButton>();
                thisButton.AddValueChangedDelegate(delegate(IUIObject obj)
                {
                    MainGameUIController.Instance.ShowZoomedViewOf(CardManager.GetCopyOfCard(146));
                });
            }
            else if (stats.cannotDealDamageForTurns != null && stats.cannotDealDamageForTurns > 0)
            { 
                // jester's laugh
                thisCard = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(148));
                thisCard.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
                thisCard.transform.parent = main.transform;
                thisCard.transform.localPosition = thisPos;
                NextPosition(ref thisPos);

                UIButton thisButton = thisCard.GetComponent<UIButton>();
                thisButton.AddValueChangedDelegate(delegate(IUIObject obj)
                {
                    MainGameUIController.Instance.ShowZoomedViewOf(CardManager.GetCopyOfCard(148));
                });
            }

            else if (thisCreature.GetTriggeredAbilities.Exists(delegate(Ability ability) {
                return ability.GetType() == typeof(Ability_UnderworldsClaimTriggered);}))
            {
                // underworld's blessing
                thisCard = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(213));
                thisCard.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
                thisCard.transform.parent = main.transform;
                thisCard.transform.localPosition = thisPos;
                NextPosition(ref thisPos);

                UIButton thisButton = thisCard.GetComponent<UIButton>();
                thisButton.AddValueChangedDelegate(delegate(IUIObject obj)
                {
                    MainGameUIController.Instance.ShowZoomedViewOf(CardManager.GetCopyOfCard(213));
                });
            }



        }
        
        else if (card is Hero)
        {
            // Heroes get no status markers, only an appended ability description, and only for
            // these three factions.
            if (card.Faction == GameConstants.Faction.PRIMAL || card.Faction == GameConstants.Faction.DOMINION || card.Faction == GameConstants.Faction.NETHER)
            {
                // only show hero abilities for default heroes!
                foreach (Hero thisHero in CardManager.GetAllHeroes())
                {
                    // Takes the first hero in the list with the same class and appends its ability
                    // description after any text already built.
                    if ((card as Hero).CardClass == thisHero.CardClass)
                    {
                        abilityText.Text += Translations.GetString(thisHero.HeroAbilityDescriptionKey);
                        break;
                    }
                }
            }
        }

        // Wires the click handler last, after all text and markers exist. SetValueChangedDelegate
        // sets the handler rather than adding to a list.
        UIButton button = main.GetComponent<UIButton>();
        button.SetValueChangedDelegate(MainButtonHandler);
    }

    void NextPosition(ref Vector3 oldPosition)
    {
        // Zero translation and unit scale make this a pure rotation about the z axis by
        // -permEffectAngle. For example, with angle 38, (1,0,0) becomes about (0.788,-0.616,0),
        // and the length is unchanged.
        Matrix4x4 tm = Matrix4x4.TRS(Vector3.zero,Quaternion.AngleAxis(-permEffectAngle,Vector3.forward),Vector3.one);
        oldPosition = tm.MultiplyVector(oldPosition);
    }

    public void Dismiss()
    {
        // Stops a running slide-in first, so the panel does not reverse midway only to be pulled
        // back.
        iTween.Stop(this.gameObject);
        iTween.MoveTo(this.gameObject, hiddenPosition, timeToMoveIn);
        visible = false;
        // Clearing the card makes the next BringIn call Setup again, even for the same card, so
        // its markers reflect the current state.
        selectedCard = null;
    }
}
