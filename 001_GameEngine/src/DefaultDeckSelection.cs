using UnityEngine;

/// <summary>
/// The dialog in which a new player chooses a starting deck; while it is open, the register
/// form ignores the Enter key.
/// </summary>
public class DefaultDeckSelection : MonoBehaviour
{
}
