/*
 * Builds card GameObjects from Resources prefabs for hand, list, zoomed, full-size and table
 * (mini) views. Overlay prefabs are loaded lazily into static fields on first use and reused by
 * later calls until ReleaseCaches nulls them and unloads unused assets; the next build then
 * reloads them. The hand and table builders instantiate the per-class card prefab named by the
 * normal version of the card class, give it a circular mesh from a shared template, and then
 * parent optional ring, stat, disabled and flash layers at fixed local z offsets. The wrapper
 * methods call these builders and then add or swap the UI components that carry the Card.
 */
using System;
using GarbeRio.GameEngine;
using UnityEngine;

public class CardToPrefab
{
	#region Variables

	/// <summary>
	/// Static prefab cache shared by all calls. A null value means the prefab is not loaded yet or
	/// was released by ReleaseCaches.
	/// </summary>
	private static GameObject circularCardTemplate;
	private static GameObject cardFlashPrefab;
	private static GameObject cardRingHandPrefab;
	private static GameObject cardRingHandElitePrefab;
	private static GameObject cardRingTablePrefab;
	private static GameObject cardRingTableElitePrefab;
	private static GameObject cardStatIndicatorTablePrefab;
	private static GameObject cardStatIndicatorHandPrefab;
	private static GameObject cardStatIndicatorSmallMenuPrefab;
	private static GameObject cardDisabledHandPrefab;
	private static GameObject cardDisabledTablePrefab;
	private static GameObject cardShadowHandPrefab;
	private static GameObject zoomedCardPrefab;

	#endregion

	#region States
	public CardToPrefab ()
	{
	}
	#endregion
	#region Hand card
	public static GameObject getPrefabFor (Card card)
	{
		return getPrefabFor (card, true, true, true, true);
	}

	/// <summary>
	/// Builds a hand card from HandCards/Card plus the normalised class number. For example, a
	/// class normalised to 12 loads HandCards/Card12. The result is a new scene instance with the
	/// requested layers stacked as children.
	/// </summary>
	public static GameObject getPrefabFor (Card card, bool ring, bool statIndicators, bool shadow, bool disabledLayer)
	{
		// A card class of 0 pauses the editor through Debug.Break, and building carries on
		// afterwards.
		if (card.CardClass == 0) {
			Debug.Break ();
		}
	
		// Each overlay prefab is loaded only once. These null checks also reload it after
		// ReleaseCaches has cleared it.
		if (circularCardTemplate == null) {
			circularCardTemplate = Resources.Load ("CardStuff/CircularCardTemplate", typeof(GameObject)) as GameObject;
		}

		if (cardRingHandPrefab == null) {
			cardRingHandPrefab = Resources.Load ("CardStuff/CardRingHand", typeof(GameObject)) as GameObject;
		}

		if (cardRingHandElitePrefab == null) {
			cardRingHandElitePrefab= Resources.Load ("CardStuff/CardRingHandElite", typeof(GameObject)) as GameObject;
		}

		if (cardStatIndicatorHandPrefab == null) {
			cardStatIndicatorHandPrefab = Resources.Load ("CardStuff/CardStatIndicatorHand", typeof(GameObject)) as GameObject;
		}

		if (cardDisabledHandPrefab == null) {
			cardDisabledHandPrefab = Resources.Load ("CardStuff/CardDisabledHand", typeof(GameObject)) as GameObject;
		}

		int cardClass = CardManager.NormalVersionOf (card.CardClass);
		GameObject go = UnityEngine.Object.Instantiate (Resources.Load ("HandCards/Card" + cardClass, typeof(GameObject))) as GameObject;

		// The circular mesh becomes a child at z -0.03, so it sits apart from the card's own quad.
		GameObject m = CircularMesh.CreateFromGO (go, circularCardTemplate);
		m.transform.parent = go.transform;
		m.transform.localPosition = new Vector3 (0, 0, -0.03f);

		//sadly even with the missing texture the object still has a look so we should make sure its not rendering
		UnityEngine.Object.Destroy (go.renderer);

		// Layer depths are ring -0.05, stats -0.1 and disabled -0.15, so each layer has its own
		// local z.
		if (ring) {
			
			GameObject ringGo;
			if (card.IsElite) {
				ringGo = UnityEngine.Object.Instantiate (cardRingHandElitePrefab) as GameObject;				
			} else {
				ringGo = UnityEngine.Object.Instantiate (cardRingHandPrefab) as GameObject;
			}
			
			ringGo.transform.parent = go.transform;
			ringGo.transform.localPosition = new Vector3 (0, 0, -0.05f);
			Creature c = card as Creature;
			// A creature deployed as a device shows frame 0 of the ring sprite's Device animation.
			// The cast yields null for non-creatures, so they keep the default ring.
			if (c != null && c.deployment == Creature.DEPLOYMENT_STYLE.DEVICE) {
				PackedSprite ps = ringGo.GetComponent<PackedSprite> ();
				Debug.Log ("About to create device card");
				UVAnimation anim = ps.GetAnim ("Device");
				ps.SetFrame (anim, 0);
			}

		}

		// The CHEATS flags suppress this layer even when the caller asks for it.
		if (statIndicators && !CHEATS.DisableCardStatIndicators) {
			GameObject stats = UnityEngine.Object.Instantiate (cardStatIndicatorHandPrefab) as GameObject;
		
			stats.transform.parent = go.transform;
			stats.transform.localPosition = new Vector3 (0, 0, -0.1f);

		}

		if (disabledLayer && !CHEATS.DisableHandCardDisabledOverlay) {
			GameObject disabled = UnityEngine.Object.Instantiate (cardDisabledHandPrefab) as GameObject;

			disabled.transform.parent = go.transform;
			disabled.transform.localPosition = new Vector3 (0, 0, -0.15f);
		
		}
		return go;
	}

	public static GameObject GetUIButtonInstance (Card card)
	{
		GameObject go = getPrefabFor (card);
		go.AddComponent<IfMainGameCard> ().Card = card;
		return go;
	}

	/// <summary>
	/// Swaps the prefab's UIButton for a UIListButton that copies its appearance. Unity's Destroy
	/// takes effect at the end of the frame, so the copy is made while the button still exists. The
	/// prefab must carry a UIButton.
	/// </summary>
	public static GameObject GetUIListButtonInstance (Card card)
	{
		GameObject go = getPrefabFor (card);
		UIButton button = go.GetComponent<UIButton> ();
		UIListButton list = go.AddComponent<UIListButton> ();
		list.Copy ((SpriteRoot)button, ControlCopyFlags.Appearance);
		UnityEngine.Object.Destroy (button);
		go.AddComponent<IfCard> ().Card = card;
		return go;
	}

	public static GameObject GetSimpleUIButtonInstance (Card card)
	{
		GameObject go = getPrefabFor (card);
		go.AddComponent<IfCard> ().Card = card;
		return go;
	}

	/// <summary>
	/// Loads the full-size prefab on every call, without caching, and returns a fresh instance.
	/// </summary>
	public static GameObject GetFullCardSprite (Card card)
	{
		int cardClass = CardManager.NormalVersionOf (card.CardClass);
		var go = Resources.Load ("FullCards/FullSizeCard" + cardClass, typeof(GameObject)) as GameObject;
		return UnityEngine.Object.Instantiate (go) as GameObject;
	}

	/// <summary>
	/// The zoomed prefab must carry an IfZoomedCard, which receives the card.
	/// </summary>
	public static GameObject GetZoomedCard (Card card)
	{
		if (zoomedCardPrefab == null) {
			zoomedCardPrefab = Resources.Load ("CardStuff/zoomedCardPrefab", typeof(GameObject)) as GameObject;
		}

		GameObject go = UnityEngine.Object.Instantiate (zoomedCardPrefab) as GameObject;
		IfZoomedCard c = go.GetComponent<IfZoomedCard> ();
		c.Card = card;

		return go;
	}

	#endregion

	#region Table card

	/// <summary>
	/// Builds a table mini-card from TableCards/miniCard plus the normalised class. forMenus picks
	/// the small menu stat indicator and skips the click collider. The prefab's IfMiniCard receives
	/// both the card and a link to the stats layer.
	/// </summary>
	public static GameObject GetMiniCardInstance (Card card, bool ring, bool stats, bool disabledOverlay, bool forMenus)
	{
		if (cardFlashPrefab == null) {
			cardFlashPrefab = Resources.Load ("CardStuff/CardFlashPrefab", typeof(GameObject)) as GameObject;
		}

		if (circularCardTemplate == null) {
			circularCardTemplate = Resources.Load ("CardStuff/CircularCardTemplate", typeof(GameObject)) as GameObject;
		}

		if (cardRingTablePrefab == null) {
			cardRingTablePrefab = Resources.Load ("CardStuff/CardRingTable", typeof(GameObject)) as GameObject;
		}

		if (cardRingTableElitePrefab == null) {
			cardRingTableElitePrefab = Resources.Load ("CardStuff/CardRingTableElite", typeof(GameObject)) as GameObject;
		}

		if (cardStatIndicatorTablePrefab == null) {
			cardStatIndicatorTablePrefab = Resources.Load ("CardStuff/CardStatIndicatorTable", typeof(GameObject)) as GameObject;
		}

		if (cardDisabledTablePrefab == null) {
			cardDisabledTablePrefab = Resources.Load ("CardStuff/CardDisabledTable", typeof(GameObject)) as GameObject;
		}

		if (cardStatIndicatorSmallMenuPrefab == null) {
			cardStatIndicatorSmallMenuPrefab = Resources.Load ("CardStuff/cardStatIndicatorSmallMenu", typeof(GameObject)) as GameObject;
		}

		int cardClass = CardManager.NormalVersionOf (card.CardClass);
		var go = Resources.Load ("TableCards/miniCard" + cardClass, typeof(GameObject)) as GameObject;					
		var cards = UnityEngine.Object.Instantiate (go) as GameObject;

		// The circular mesh object is built only so its shared mesh can be borrowed for the card's
		// own MeshFilter. It is then destroyed, so no extra child remains.
		GameObject m = CircularMesh.CreateFromGO (cards, circularCardTemplate);
		cards.GetComponent<MeshFilter> ().sharedMesh = m.GetComponent<MeshFilter> ().sharedMesh;
		UnityEngine.Object.Destroy (m);

		IfMiniCard ifCard = cards.GetComponent<IfMiniCard> ();
		ifCard.Card = card;
	
		if (ring) {
			GameObject ringCards;

			if (card.IsElite) {
				ringCards = UnityEngine.Object.Instantiate (cardRingTableElitePrefab) as GameObject;
			} else {
				ringCards = UnityEngine.Object.Instantiate (cardRingTablePrefab) as GameObject;
			}
			// Outside menus, the click area is a square BoxCollider matching the ring sprite's
			// height with zero depth. For example, a ring height of 2 gives size (2, 2, 0).
			// customCollider makes UIButton use this collider. No collider is added when there is
			// no ring.
			if (!forMenus) {
				BoxCollider coll = cards.AddComponent<BoxCollider> ();
				float size = ringCards.GetComponent<PackedSprite> ().height;
				coll.size = new Vector3 (size, size, 0);
				cards.GetComponent<UIButton> ().customCollider = true;
			}
						
			ringCards.transform.parent = cards.transform;
			ringCards.transform.localPosition = new Vector3 (0, 0, -0.2f);

			Creature c = card as Creature;
			if (c != null && c.deployment == Creature.DEPLOYMENT_STYLE.DEVICE) {
				PackedSprite ps = ringCards.GetComponent<PackedSprite> ();
				Debug.Log ("About to create device card");
				UVAnimation anim = ps.GetAnim ("Device");
				ps.SetFrame (anim, 0);
			}
		}

		if (stats && !CHEATS.DisableCardStatIndicators) {
			GameObject statsIndicators;
			if (forMenus) {
				statsIndicators = UnityEngine.Object.Instantiate (cardStatIndicatorSmallMenuPrefab) as GameObject;
			} else {
				statsIndicators = UnityEngine.Object.Instantiate (cardStatIndicatorTablePrefab) as GameObject;
			}
			// The stat layer sits at -0.5 in local z, compared with -0.2 for the ring and -0.1 for
			// the disabled layer.
			ifCard.StatIndicator = statsIndicators.GetComponent<CardStatIndicatorCommon> ();
			statsIndicators.transform.parent = cards.transform;
			statsIndicators.transform.localPosition = new Vector3 (0, 0, -0.5f);
		}

		// The disabled layer comes with a flash layer just beyond it, at -0.11.
		if (disabledOverlay) {
			GameObject disabled = UnityEngine.Object.Instantiate (cardDisabledTablePrefab) as GameObject;
		
			disabled.transform.parent = cards.transform;
			disabled.transform.localPosition = new Vector3 (0, 0, -0.1f);

			GameObject flash = UnityEngine.Object.Instantiate (cardFlashPrefab) as GameObject;				
			flash.transform.parent = cards.transform;
			flash.transform.localPosition = new Vector3 (0, 0, -0.11f);
		}

		return cards;
	
	}

	/// <summary>
	/// Menu variant: it always has a ring and never a disabled overlay. The IfMiniCard is replaced
	/// by a plain IfCard holding the same card, and dragging is turned off.
	/// </summary>
	public static GameObject GetMiniCardInstanceForMenus (Card card, bool asButton = true, bool withStats = false)
	{

		GameObject instance = GetMiniCardInstance (card, true, withStats, false, true);
		IfMiniCard ifCard = instance.GetComponent<IfMiniCard> ();
		instance.AddComponent<IfCard> ().Card = ifCard.Card;
		UnityEngine.Object.Destroy (ifCard);
		UIButton button = instance.GetComponent<UIButton> ();
		button.IsDraggable = false;
		// A zero-size custom collider leaves no usable hit area, so the card is shown but does not
		// act as a button.
		if (!asButton) {
			BoxCollider collider = instance.AddComponent<BoxCollider> ();
			collider.size = Vector3.zero;
			button.customCollider = true;
			
		}
		return instance;
	}
	#endregion

	#region Release cache for memory warnings
	/// <summary>
	/// Drops every cached prefab reference so that Resources.UnloadUnusedAssets can free the
	/// assets. Later builds reload them lazily.
	/// </summary>
	public static void ReleaseCaches ()
	{
		CardToPrefab.cardRingHandPrefab = null;
		CardToPrefab.cardRingTablePrefab = null;
		CardToPrefab.cardStatIndicatorTablePrefab = null;
		CardToPrefab.cardStatIndicatorHandPrefab = null;
		CardToPrefab.cardStatIndicatorSmallMenuPrefab = null;
		CardToPrefab.cardDisabledHandPrefab = null;
		CardToPrefab.cardDisabledTablePrefab = null;
		CardToPrefab.cardShadowHandPrefab = null;
		CardToPrefab.zoomedCardPrefab = null;
		CardToPrefab.circularCardTemplate = null;
		CardToPrefab.cardFlashPrefab = null;
		CardToPrefab.cardRingHandElitePrefab = null;
		CardToPrefab.cardRingTableElitePrefab = null;
		Resources.UnloadUnusedAssets ();
	}
	#endregion
}
