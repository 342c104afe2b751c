/// <summary>
/// Holds debug and test switches as static fields. The const flags are all false or zero here and
/// are fixed when the code is built. The non-const statics, such as cheatGUI and the shadow and
/// overlay toggles, can be changed while the game runs.
/// </summary>
public class CHEATS
{
    public static bool cheatGUI = false; //CHEAT
    public const bool Extra_Starting_Resources = false; //CHEAT
    public const bool Win_Immediately = false; //CHEAT
    public const bool Play_Locally = false; //CHEAT
    public const bool Disable_Timeout = false; //CHEAT
    public const bool Show_Debug_Text_Button = false; //CHEAT
    public const bool UseTestDecks = false; //CHEAT
	public const bool DontShuffle = false; //CHEAT
	public const bool FillDeckInfoWithStaticData = false; //CHEAT
    public const int SPExperienceFromWin = 0; //CHEAT
    public const bool ForceOfflineMode = false; //CHEAT
    /// <summary>
    /// This is a plain static int, so any code can reassign it at runtime. It starts at 100000,
    /// unlike the zeroed cheatCard below.
    /// </summary>
    public static int cheatCardId = 100000; //CHEAT
    public static bool DisableHandCardShadows = false; //CHEAT
    public static bool DisableNodeGridShadows = false; //CHEAT
    public static bool DisableHandCardDisabledOverlay = false; //CHEAT
    public static bool DisableOpponentsCards = false; //CHEAT
    public static bool DisableCardStatIndicators = false; //CHEAT
    public static int cheatCard = 0; //CHEAT
}
