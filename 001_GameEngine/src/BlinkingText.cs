using UnityEngine;

/// <summary>
/// A text that blinks to draw the eye.
/// </summary>
public class BlinkingText : MonoBehaviour
{
}
