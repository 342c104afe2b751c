/*
 * Holds the Card that a card GameObject shows, along with public fade time and transparency
 * settings.
 */
using GarbeRio.GameEngine;
using UnityEngine;

public class IfCard : MonoBehaviour
{  
	#region Variables							


	Card card;
	public Card Card {
		get { return this.card; }
		set { this.card = value; }
	}
	public float fadeTime = 0.2f;
	public float transparencyLevel = 0.3f;
    #endregion

	#region State

	#endregion

	
}
