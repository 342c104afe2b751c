/*
 * Drives the ability button: it stays in a hidden position until the UI enters a targeting,
 * selection or card-inspect mode, then jumps into view with one of four translated labels, enabled
 * or disabled. HandleUIModeChanged, subscribed once the game starts, chooses the label and flags
 * from the new mode and hides the button again when a mode that showed it ends. ChangeButtonActive
 * then narrows those flags, in inspect mode from the inspected card's ability state, its cost and
 * its owner.
 */
using UnityEngine; 
using GarbeRio.GameEngine;
using System;

public class IfAbilityButton : MonoBehaviour {
    
    public enum LocalOrOpponent
    {
        LOCAL,
        OPPONENT
    }
    public LocalOrOpponent localOrOpponent;
    
    IfTargeting targeting;
	SpriteText buttonText;
	MainGameUIController mainGameUIController;
    
    /// <summary>
    /// ShowButton moves the button between these two world positions.
    /// </summary>
    private Vector3 hiddenPosition = new Vector3(-46.624355f, -10.13728f, 5.0f);
    private Vector3 visiblePosition = new Vector3(-6.624355f, -10.13728f, 1.656f);
    
    void Start()
    {
        // Start requires children with exactly these names; the button then starts hidden.
        targeting = gameObject.transform.FindChild("Ability targeting").GetComponent<IfTargeting>();
        buttonText = gameObject.transform.FindChild("Ability-Button Text").GetComponent<SpriteText>();
		
		mainGameUIController = MainGameUIController.Instance;

        ShowButton(false);
        
        // Mode changes are only handled after GameStarting fires.
        Game.Instance.GameStarting += HandleGameStarting;
        
    }
        
    void OnDisable() 
	{
        if (Game.Instance != null) 
		{
            Game.Instance.GameStarting -= HandleGameStarting;
        }
        
        MainGameUIController.UIModeChanged-=HandleUIModeChanged;
    }
    
    void HandleGameStarting()
    {
        MainGameUIController.UIModeChanged+=HandleUIModeChanged;
    }
    
    private void HandleUIModeChanged(MainGameUIController.UI_MODE newMode, MainGameUIController.UI_MODE oldMode)
    {
        // The targeting animation is stopped on every mode event, even a repeat of the same mode;
        // ChangeButtonActive may start it again.
        targeting.StopAnimation();
        if(newMode == oldMode) return;
        // Most selection modes set label 1 or 2 and return at once; HERO_SELECTION and
        // ENEMY_HERO_SELECTION break instead, so the old-mode switch below also runs for them.
        switch(newMode)
        {
            case MainGameUIController.UI_MODE.ABILITY_ACTIVATION:
                ChangeButtonActive(2, true, true,false, true);
                return;
            case MainGameUIController.UI_MODE.SACRIFICE_SELECTION:
                ChangeButtonActive(1, true, true,false, true);
                return;
            case MainGameUIController.UI_MODE.HERO_SELECTION:
                ChangeButtonActive(2, true, true,false, true);
                break;
            case MainGameUIController.UI_MODE.ANY_CREATURE_SELECTION:
                ChangeButtonActive(1, true, true,false, true);
                return;
            case MainGameUIController.UI_MODE.FRIENDLY_CREATURE_SELECTION:
                ChangeButtonActive(1, true, true,false, true);
                return;
            case MainGameUIController.UI_MODE.ENEMY_CREATURE_SELECTION:
                ChangeButtonActive(1, true, true,false, true);
                return;
            case MainGameUIController.UI_MODE.ENEMY_HERO_SELECTION:
                ChangeButtonActive(2, true, true,false, true);
                break;
            case MainGameUIController.UI_MODE.ANY_NODE_SELECTION:
                ChangeButtonActive(1, true, true, false, true);
                return;
            case MainGameUIController.UI_MODE.NEUTRAL_NODE_SELECTION:
                ChangeButtonActive(1, true, true, false, true);
                return;
            case MainGameUIController.UI_MODE.SACRIFICE_ADJ_EMPTY_NODE_SELECTION:
                ChangeButtonActive(1, true, true, false, true);
                return;
            case MainGameUIController.UI_MODE.ADJACENT_ENEMY_SELECTION:
                ChangeButtonActive(1, true, true, false, true);
                return;
            case MainGameUIController.UI_MODE.ADJACENT_FRIENDLY_SELECTION:
                ChangeButtonActive(1, true, true, false, true);
                return;
            case MainGameUIController.UI_MODE.ANY_ADJACENT_SELECTION:
                ChangeButtonActive(1, true, true, false, true);
                return;
            // CARD_INSPECT is the only mode that passes isModeInspect, so the label and enabled
            // state there come from the inspected card.
            case MainGameUIController.UI_MODE.CARD_INSPECT:
                ChangeButtonActive(2, true, true, true, true);
                return;
            // Entering zoomed view changes nothing, and ZOOMED_CARD_VIEW has no old-mode case, so
            // leaving it changes nothing either.
            case MainGameUIController.UI_MODE.ZOOMED_CARD_VIEW:
                return;
        }
        // Reached only for new modes that did not return above; hides the button when leaving a
        // mode that showed it.
        switch(oldMode)
        {
            case MainGameUIController.UI_MODE.ABILITY_ACTIVATION:
                switch (newMode)
                {
                    case MainGameUIController.UI_MODE.CARD_INSPECT:
                        break;
                    // Going from ability activation to inspect or a hero selection keeps the
                    // button up, since the new mode already set it.
                    case MainGameUIController.UI_MODE.HERO_SELECTION:
                    case MainGameUIController.UI_MODE.ENEMY_HERO_SELECTION:
                        break;
                    default:
                        ChangeButtonActive(2, false, false, false, false);
                        break;
                }
                break;
            case MainGameUIController.UI_MODE.SACRIFICE_SELECTION:
                ChangeButtonActive(1, false, false, false, false);
                break;
            case MainGameUIController.UI_MODE.HERO_SELECTION:
                ChangeButtonActive(2, false, false, false, false);
                break;
            case MainGameUIController.UI_MODE.ANY_CREATURE_SELECTION:
                ChangeButtonActive(1, false, false, false, false);
                break;
            case MainGameUIController.UI_MODE.FRIENDLY_CREATURE_SELECTION:
                ChangeButtonActive(1, false, false, false, false);
                break;
            case MainGameUIController.UI_MODE.ENEMY_CREATURE_SELECTION:
                ChangeButtonActive(1, false, false, false, false);
                break;
            case MainGameUIController.UI_MODE.ENEMY_HERO_SELECTION:
                ChangeButtonActive(2, false, false, false, false);
                break;
            case MainGameUIController.UI_MODE.ANY_NODE_SELECTION:
                ChangeButtonActive(1, false, false, false, false);
                break;
            case MainGameUIController.UI_MODE.NEUTRAL_NODE_SELECTION:
                ChangeButtonActive(1, false, false, false, false);
                break;
            case MainGameUIController.UI_MODE.SACRIFICE_ADJ_EMPTY_NODE_SELECTION:
                ChangeButtonActive(1, false, false, false, false);
                break;
            case MainGameUIController.UI_MODE.ADJACENT_ENEMY_SELECTION:
                ChangeButtonActive(1, false, false, false, false);
                break;
            case MainGameUIController.UI_MODE.ADJACENT_FRIENDLY_SELECTION:
                ChangeButtonActive(1, false, false, false, false);
                break;
            case MainGameUIController.UI_MODE.ANY_ADJACENT_SELECTION:
                ChangeButtonActive(1, false, false, false, false);
                break;
            case MainGameUIController.UI_MODE.CARD_INSPECT:
                // Leaving inspect hides the button and sets label 4.
                ChangeButtonActive(4, false, false, false, false);
                break;
        }
    }

    /// <summary>
    /// Zero-duration MoveTo, so the button jumps to the target at once.
    /// </summary>
    void ShowButton(bool show)
    {
        if(!show)
		{
            iTween.MoveTo(this.gameObject, hiddenPosition, 0.0f);
        }
        else
		{
            iTween.MoveTo(this.gameObject, visiblePosition, 0.0f);
        }
    }
    /// <summary>
    /// The flags passed in are the mode's defaults and can only be switched off here, never on.
    /// Outside inspect mode card stays null, so the cost and owner checks are skipped. An index
    /// outside 1 to 4 leaves the current text.
    /// </summary>
    void ChangeButtonActive(int textIndex, bool buttonEnabled, bool allowTargeting, bool isModeInspect, bool show)
    {
        Card card = null;
        
        
        // Prefers the selected card and falls back to the controller's hero card.
        if(isModeInspect)
        {
            if(mainGameUIController != null)
            {
                if(mainGameUIController.SelectedCard() != null)
                {
                    card = mainGameUIController.SelectedCard();
                }
                else
                {
                    card = mainGameUIController.HeroCard;
                }
            }
            
            // Heroes are checked only by the hero rule (label 3 if refused). Other cards are
            // disabled with label 3 when a once-per-game ability has been used, or with label 2
            // when the creature rule refuses. No card, or a card without an ability, gives label
            // 4.
            if(card!=null && card.Ability!=null)
            {
                
                if(card is Hero)
                {
                    if(!Customization.HeroCanActivateAbility((card as Hero)))
                    {
                        buttonEnabled = false;
                        allowTargeting = false;
                        textIndex = 3;
                    }
                }
                else if(card.Ability.oncePerGame== true
                        && card.Ability.usedThisGame == true)
                {
                    buttonEnabled = false;
                    allowTargeting = false;
                    textIndex = 3;
                }	
                else if(!Customization.CreatureCanActivateAbility((card as Creature)))
                {
                        buttonEnabled = false;
                        allowTargeting = false;
                        textIndex = 2;
                }
            }
            else
            {
                buttonEnabled = false;
                allowTargeting = false;
                textIndex = 4;
            }
        }
        
        if(card != null && card.Ability != null)
        {
            // The ability cost is applied to the local player as a negative additive effect, e.g.
            // 3 resources and 1 domination become stats (-3, -1); if the result is false the
            // button and targeting are switched off.
            PlayerEffect pe = new PlayerEffect();
            pe.type = PlayerEffect.TYPE.ADDITIVE;
            pe.pEffect = new PlayerStats(-card.Ability.resourceCost,-card.Ability.dominationCost);
            bool canPayForAbility = Game.Instance.LocalPlayer.ApplyPlayerEffect(pe, null, true);
            
            if(!canPayForAbility)
            {
                buttonEnabled = false;
                allowTargeting = false;
            }
        }  
		
		// Abilities of opponent cards can be inspected but not activated from this button.
		if (card != null && card.Owner != Game.Instance.LocalPlayerID) 
		{
			allowTargeting = false;
			buttonEnabled = false;
		}
		
        if (textIndex == 1) { buttonText.Text = Translations.GetString(1397).ToUpper(); }
        else if (textIndex == 2) { buttonText.Text = Translations.GetString(1199).ToUpper(); }
        else if (textIndex == 3) { buttonText.Text = Translations.GetString(1200).ToUpper(); }
        else if (textIndex == 4) { buttonText.Text = Translations.GetString(1).ToUpper(); }
		
        // The targeting animation runs only for label 2 with targeting allowed, and in the
        // tutorial only while the tutorial controller's flag allows it.
        if (allowTargeting && textIndex == 2)
        {
            if ((!TutorialManager.GameStarted) ||
                (TutorialManager.GameStarted && TutorialUIController.Instance.abilityButtonAnimate))
            {
                targeting.StartAnimation();
            } else
            {
                targeting.StopAnimation();
            }
        }
        else
        {
            targeting.StopAnimation();
        }
        // show is passed through unchanged, so an inspected card whose ability is spent still
        // shows the button, just not enabled.
        this.gameObject.GetComponent<UIButton>().controlIsEnabled = buttonEnabled;
        ShowButton(show);

    }
    
}
