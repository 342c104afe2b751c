/// <summary>
/// The player's single-player experience and level.
/// </summary>
public class XPManager
{
	private static XPManager instance;

	public int Experience;
	public int XPGained;

	public static XPManager Instance
	{
		get
		{
			if (instance == null)
				instance = new XPManager();
			return instance;
		}
	}

	public int currentLevel
	{
		get { return SPConfig.GetLevelWithXP(Experience); }
	}

	/// <summary>
	/// Adds the experience of a finished match.
	/// </summary>
	public static void _GainedXP(int xp)
	{
		Instance.XPGained = xp;
		Instance.Experience += xp;
	}
}
