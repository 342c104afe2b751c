using UnityEngine;

/// <summary>
/// The tutorial's explanation of a card's numbers.
/// </summary>
public class TutorialCardStats : MonoBehaviour
{
}
