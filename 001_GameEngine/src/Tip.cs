using UnityEngine;

/// <summary>
/// A short explanation of a part of the match screen, shown where the player pressed.
/// </summary>
public class Tip : MonoBehaviour
{
	public enum TIP_ID
	{
		RESOURCES_PLAYER,
		RESOURCES_OPPONENT,
		DOMINATION_PLAYER,
		DOMINATION_OPPONENT,
		DECK_PLAYER,
		DECK_OPPONENT,
		DISCARD_PLAYER,
		DISCARD_OPPONENT
	}

	public TIP_ID id;

	public static Tip _CreateTip(TIP_ID id, Vector3 position)
	{
		GameObject go = Instantiate(Resources.Load("Support/Tip")) as GameObject;
		go.transform.position = position;
		Tip tip = go.GetComponent<Tip>();
		tip.id = id;
		Debug.Log("Tip: " + id);
		return tip;
	}
}
