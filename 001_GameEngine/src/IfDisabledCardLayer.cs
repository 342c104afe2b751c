/*
 * Shows or hides a disabled overlay sprite to match whether its parent card can be used right now,
 * and drives a highlight on table mini-cards. Start works out the card's kind from the parent's
 * components and name. A coroutine then polls the game state for as long as the object stays
 * enabled.
 */
using GarbeRio.GameEngine;
using UnityEngine;
using System.Collections;

public class IfDisabledCardLayer : MonoBehaviour
{
	#region Variables
	Card card;
	PackedSprite disableOverlay;
	TYPE type;
	bool started;
	HighlightMiniCard highlight;
	public bool tutorialHax;

	enum TYPE
	{
		HandCard,
		CreatureInspector,
		TableCard
	}
	#endregion

	#region State

	private void Awake ()
	{
	
		disableOverlay = gameObject.GetComponent<PackedSprite> ();
	}

	void Start ()
	{
		highlight = GetComponentInChildren<HighlightMiniCard> ();
		card = transform.parent.GetComponent<IfCard> ().Card;
		// A parent with an IfMiniCard is a table card. Otherwise, the name "CreatureInspector
		// image" selects the inspector kind, and any other name counts as a hand card.
		if (transform.parent.GetComponent<IfMiniCard> () == null) {
			if (transform.parent.name.Equals ("CreatureInspector image")) {
				type = TYPE.CreatureInspector;
			} else {
				type = TYPE.HandCard;
			}
		} else {
			type = TYPE.TableCard;
		}
		// started stops OnEnable, which runs before Start, from launching the loop before card and
		// type are set. Later re-enables restart the loop, because deactivating a GameObject stops
		// its coroutines.
		started = true;
		if (Game.Instance != null) {
			StartCoroutine (UpdateVisibility ());
		}
	}

	void OnEnable ()
	{
		if (Game.Instance != null && started) {
			StartCoroutine (UpdateVisibility ());
		}
	}

	IEnumerator UpdateVisibility ()
	{
		while (true) {
			bool hide = true;

			// During a fight the overlay is left as it is, and the check is retried every second.
			if (MainGameUIController.Instance.OngoingFight) {
				yield return new WaitForSeconds (1f);
				continue;
			}

			// A hide value of true means the card is usable, so the overlay is hidden.
			if (type == TYPE.HandCard) {
				if (card is Creature) {
					hide = Customization.PlayerDeploysCreature (Game.Instance, card.Owner, card as Creature, true);
				} else if (card is Spell) {
					hide = Customization.CanActivateSpell (Game.Instance, card.Owner, card as Spell);
				}
	
			} else if (type == TYPE.CreatureInspector) {
				if (card is Hero) {
					hide = true;
				} else {
					hide = Customization.CanActivateAbility (Game.Instance, Game.Instance.LocalPlayerID, card, false);
					if (!hide) {
						hide = (card as Creature).GetActiveStats ().exhausted == false;
					}
				}
			} else if (type == TYPE.TableCard) {
				// Table cards are expected to be Creatures. The overlay shows once the creature is
				// exhausted.
				hide = ((card as Creature).GetActiveStats ().exhausted == false);
				
			}

			disableOverlay.Hide (hide);

			yield return new WaitForFixedUpdate ();
			if (TutorialManager.GameStarted && TutorialManager.Instance.IsOneOfTheFirstThreeTutorials) {
				if (TutorialUIController.Instance.limitedMiniCard == transform.parent.name) {
					highlight.SetVisible (true);
				} else {
					highlight.SetVisible (false);
				}
			} else {
				// Only a mini-card on the table gets the usable highlight.
				if (type == TYPE.TableCard && card.Owner == Game.Instance.LocalPlayerID && MainGameUIController.Instance.UIMode == MainGameUIController.UI_MODE.NORMAL && Game.Instance.PlayerIDWithTurn == Game.Instance.LocalPlayerID) {
					// Only card classes below 196 get their highlight updated here. Other classes
					// keep their last highlight state.
					if (card.CardClass < 196) {
						highlight.SetVisible (hide);
					}
				} else {
					highlight.SetVisible (false);
				}
			}
		}
	}

	public void HideDisableOverlay (bool hide)
	{
		disableOverlay.Hide (hide);
	}

	#endregion

}
