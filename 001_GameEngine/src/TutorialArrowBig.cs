using UnityEngine;

/// <summary>
/// The big arrow of the tutorial, for the parts of the board.
/// </summary>
public class TutorialArrowBig : TutorialArrow
{
}
