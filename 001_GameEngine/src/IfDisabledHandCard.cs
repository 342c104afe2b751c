/*
 * Tints a hand card grey when it cannot be played and restores full colour when it can, by
 * broadcasting SetColor to the parent card and its children. Start classifies the parent by its
 * name. A coroutine then re-evaluates the card at each physics step while the object is enabled.
 */
using GarbeRio.GameEngine;
using UnityEngine;
using System.Collections;

public class IfDisabledHandCard : MonoBehaviour
{
	#region Variables
	Card card;
	PackedSprite disableOverlay;
	TYPE type;
	bool started;
	GameObject parent;
	UIButton cardButton;

	enum TYPE
	{
		HandCard,
		CreatureInspector,
		DiscardCard
	}
	#endregion

	#region State

	void Start ()
	{
		card = transform.parent.GetComponent<IfCard> ().Card;
		if (transform.parent.GetComponent<IfMiniCard> () == null) {
			if (transform.parent.name.Equals ("CreatureInspector image")) {
				type = TYPE.CreatureInspector;
			} else if (transform.parent.name.Equals ("Discard Pile Card")) {
					type = TYPE.DiscardCard;
			} else {
				type = TYPE.HandCard;
			}
		}
		parent = transform.parent.gameObject;
		cardButton = parent.GetComponent<UIButton> ();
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

			// While a fight is ongoing or the card is being dragged, the tint stays frozen and is
			// checked again after a second.
			if (MainGameUIController.Instance.OngoingFight || cardButton.IsDragging) {
				yield return new WaitForSeconds (1f);
				continue;
			}

			if (type == TYPE.HandCard) {
				if (card is Creature) {
					// A creature counts as playable only if it can be deployed and it is the local
					// player's turn. Spells do not depend on whose turn it is.
					hide = Customization.PlayerDeploysCreature (Game.Instance, card.Owner, card as Creature, true) && Game.Instance.PlayerIDWithTurn == Game.Instance.LocalPlayerID;
				} else if (card is Spell) {
					hide = Customization.CanActivateSpell (Game.Instance, card.Owner, card as Spell);
				}
	
			} else if (type == TYPE.CreatureInspector) {
				// Inspector and discard-pile cards are never tinted. The loop only waits for the
				// next physics step.
				hide = true;
				if (hide) {
					yield return new WaitForFixedUpdate ();
					continue;
				}
			} else if (type == TYPE.DiscardCard) {
				// hax for hiding the overlays
				hide = true;
				if (hide) {
					yield return new WaitForFixedUpdate ();
					continue;
				}
			}

			HideDisableOverlay (hide);
			yield return new WaitForFixedUpdate ();
		}

	}

	public void HideDisableOverlay (bool hide)
	{
		// parent is fetched again when this method runs before Start has set it.
		if (parent == null) {
			parent = transform.parent.gameObject;
		}
		if (hide) {			
			parent.gameObject.BroadcastMessage ("SetColor", new Color (1f, 1f, 1f, 1f), SendMessageOptions.DontRequireReceiver);			
		} else {
			// An unplayable card is set to grey (0.3, 0.3, 0.3) with full alpha. A playable card
			// goes back to white.
			parent.gameObject.BroadcastMessage ("SetColor", new Color (0.3f, 0.3f, 0.3f, 1f), SendMessageOptions.DontRequireReceiver);

		}
	}

	#endregion


}
