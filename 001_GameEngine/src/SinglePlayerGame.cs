/*
 * Holds single-player opponent setup and progression. EnemyScenario describes one selectable
 * opponent and maps each scenario type to its name, experience bonus and board layout. SPConfig
 * turns experience into levels and win rewards. SinglePlayerGame is a lazily created singleton
 * that builds the opponent list, stores the chosen enemy and awards experience after a match. Its
 * static layout and scenario queries read the chosen enemy only once a game has started.
 */
using GarbeRio.GameEngine;

/// <summary>
/// Describes one selectable opponent: its scenario, hero, level, star rating and slot.
/// </summary>
public class EnemyScenario 
{
    public EnemyScenario(ScenarioType scenarioType, Hero hero, int level, int starRating, int heroIndex)
    {
        this.scenarioType = scenarioType;
        this.hero = hero;
        this.level = level;
        this.starRating = starRating;
        this.heroIndex = heroIndex;
    }

	public ScenarioType scenarioType;
    public Hero hero;
    public int level;
    public int starRating;
    /// <summary>
    /// The slot index in currentScenarios, passed from CreateScenarios.
    /// </summary>
    public int heroIndex;

    public string GetScenarioName()
    {
        return _GetScenarioName(scenarioType);
    }

    /// <summary>
    /// Any value without a case falls back to string 1.
    /// </summary>
    public static string _GetScenarioName(ScenarioType type)
    {
        switch (type)
        {
            case ScenarioType.Bridge:
                return Translations.GetString(1691); //Bridge
            case ScenarioType.Hill:
                return Translations.GetString(1692); //Hill
            case ScenarioType.Forest:
                return Translations.GetString(1693); //Forest
            case ScenarioType.Mountain_Pass:
                return Translations.GetString(1234); //Mountain Pass
            case ScenarioType.Plantation:
                return Translations.GetString(1235); //Plantation
            case ScenarioType.Treasure_Hunt:
                return Translations.GetString(1236); //Treasure Hunt
            case ScenarioType.A_Long_Route:
                return Translations.GetString(1237); //A Long Route
            case ScenarioType.Crossroads:
                return Translations.GetString(1238); //Crossroads
            case ScenarioType.Territory:
                return Translations.GetString(1239); //Territory
            case ScenarioType.Scarce_Land:
                return Translations.GetString(1240); //Sparse Land
            case ScenarioType.Caverns:
                return Translations.GetString(1241); //Caverns
            case ScenarioType.Advantageous:
                return Translations.GetString(1242); //Advantageous
            case ScenarioType.Crater:
                return Translations.GetString(1243); //Crater
            case ScenarioType.Two_Paths:
                return Translations.GetString(1244); //Two paths
            case ScenarioType.Enemy_Camp:
                return Translations.GetString(1245); //Enemy Camp
            case ScenarioType.Suicide_Mission:
                return Translations.GetString(1246); //Suicide Mission
            case ScenarioType.Overkill:
                return Translations.GetString(1247); //Overkill
            default:
                return Translations.GetString(1);      //?
        }
    }

    /// <summary>
    /// Picks a random scenario index that the level unlocks, for example a level-12 enemy gets an
    /// index from 4 to 9.
    /// </summary>
    public static ScenarioType GetRandomScenario(int level)
    {
        int id = 0;
        // Before the loop, level 5 or more allows up to index 7, and lower levels allow up to
        // index 2.
        int maxIndex = level >= 5 ? 7 : 2;
        // Levels above 7 exclude indices 0 to 3.
        int minIndex = level > 7 ? 4 : 0;

        // Indices from 7 upward are treated as unlock levels. The range extends while the level
        // reaches each value: level 12 passes 8, 11 and 12, then stops at 13, giving maxIndex 9.
        for (int i = 7; i < scenarioXPBonuses.Length; ++i)
        {
            if (level >= scenarioXPBonuses[i])
            {
                maxIndex = i;
            }
            else
            { break; }
        }

        // maxIndex + 1 is passed as the upper argument to Range, and the result is cast straight
        // to the enum.
        id = JalririaRandom.Range(minIndex, maxIndex + 1);
        return (ScenarioType)id;
    }

    /// <summary>
    /// Each entry matches the ScenarioType with the same number, and there are 17 of each. The
    /// value serves as the XP bonus, and from index 7 on it is also the unlock level.
    /// </summary>
    private static int[] scenarioXPBonuses = { 0, 0, 0, 4, 5, 6, 7, 8, 11, 12, 13, 16, 19, 22, 23, 26, 35  };

    /// <summary>
    /// A value outside 0 to 16 throws an index exception.
    /// </summary>
    public static int GetScenarioBonus(int scenarioIndex)
    {
        return scenarioXPBonuses[scenarioIndex];
    }

    private static bool isDoneScenario(int index)
    {
        return true;
    }

    /// <summary>
    /// Every enum member has a case, so the exception fires only for an int cast outside the enum.
    /// </summary>
    public static string GetLayout(ScenarioType scenario)
    {
        switch (scenario)
        {
            case ScenarioType.Bridge:
                return
                    "E0N0S2N0E0E0R1N0N0E0E0D0N0D0E0E0N0R2N0E0E0R1S1R1E0";
                
            case ScenarioType.Hill:
                return
                    "E0N0S2N0E0N0R1N0R1N0N0N0D0N0N0N0R2R1R2N0E0N0S1N0E0";
                
            case ScenarioType.Forest:
                return
                    "E0N0S2N0E0R1R1N0D0E0N0N0N0N0N0E0D0R1N0R1E0N0S1R2E0";
                
            case ScenarioType.Mountain_Pass:
                return
                    "E0R2S2R2E0E0R1N0R1E0E0D0N0D0E0E0N0R1N0E0R1R1S1R1R1";

            case ScenarioType.Plantation:
                return
                    "N0N0S2N0N0N0R1R1R1N0N0R1R1R1N0N0R1R1R1N0N0N0S1N0N0";

            case ScenarioType.Treasure_Hunt:
                return
                    "S2N0D0N0E0N0R1N0N0N0N0N0N0N0R2N0R1N0N0N0S1N0D0N0E0";
                
            case ScenarioType.Advantageous:
                return
                    "E0N0S2N0E0E0R2N0R2E0R1N0N0N0R1E0R1N0R1E0E0N0S1N0E0";
                
            case ScenarioType.Scarce_Land:
                return
                    "E0R1S2R1E0N0N0N0N0N0N0N0N0N0N0N0N0N0N0N0R1N0S1N0R1";
                
            case ScenarioType.Enemy_Camp:
                return
                    "E0R2S2R2E0N0D0D0D0N0N0N0N0N0N0N0R1N0R1N0E0N0S1N0E0";
                
            case ScenarioType.Crater:
                return
                    "E0N0R2E0E0E0S2D0N0E0R2N0R1N0R1E0D0N0S1E0E0E0R1N0E0";
                
            case ScenarioType.A_Long_Route:
                return
                    "E0E0S2R2N0E0R2N0R2N0R1D0R1D0R1N0R1N0R1E0N0R1S1E0E0";
                
            case ScenarioType.Two_Paths:
                return
                    "E0N0S2R2E0N0R1N0N0N0D0N0N0N0D0N0N0N0R2N0E0R1S1N0E0";
                
            case ScenarioType.Crossroads:
                return
                    "E0N0S2N0E0N0N0R1N0N0R1R1D0R1R1N0N0R1N0N0E0N0S1N0E0";
                
            case ScenarioType.Territory:
                return
                    "E0N0N0S2E0R1D0N0N0R1R1N0N0N0R1R1N0N0D0R1E0S1N0N0E0";
                
            case ScenarioType.Suicide_Mission:
                return
                    "E0N0S2N0E0R2R1R1R1R2D0N0N0N0D0R1N0N0N0R1E0R1S1R1E0";
                
            case ScenarioType.Overkill:
                return
                    "E0R2S2R2E0R1D0N0D0R1N0N0N0N0N0N0N0N0N0N0E0N0S1N0E0";

            case ScenarioType.Caverns:
                return
                    "E0N0S2R2E0R1N0N0N0R1E0N0N0N0E0R1N0N0N0R1E0R1S1N0E0";

            default:
                throw new System.Exception("Invalid level layout requested!");
        }
    }

    


    /// <summary>
    /// The numeric order matters: it indexes scenarioXPBonuses and sets which scenarios
    /// GetRandomScenario can pick, so reordering changes bonuses and availability.
    /// </summary>
    public enum ScenarioType : int
    {
        Bridge, 
        Hill,
        Forest,
        Plantation,
        Territory,
        Treasure_Hunt,
        Crossroads,
        Caverns,
        Scarce_Land,
        Two_Paths,
        Mountain_Pass,
        Advantageous,
        Crater,
        Suicide_Mission,
        A_Long_Route,
        Enemy_Camp,
        Overkill
    }
}

/// <summary>
/// Constants and formulas for single-player levels and experience.
/// </summary>
public static class SPConfig
{
	public const int SP_MAX_LEVEL = 150;
	public const int SP_MAX_SELECTABLE_ENEMIES = 5;
    /// <summary>
    /// Multiplies the scenario's entry in scenarioXPBonuses; Caverns, with entry 8, adds 120 XP.
    /// </summary>
    public const int SP_SCENARIO_BONUS_EXPERIENCE_GAIN_MULTIPLIER = 15;
	public const int SP_XP_POINTS_FOR_DEFEAT = 50; //50
	public const int SP_XP_POINTS_FOR_FORFEIT = 0; //0

	/// <summary>
	/// Level 1 needs 1000, level 2 needs 3000 and level 3 needs 6000 total experience.
	/// </summary>
	public static int XPRequirement(int level)
	{
		return (level + 1) * 500 * level; //Plus one because at lvl 0 they have 0xp and would level up immediatlely.
	}

	/// <summary>
	/// Returns the first level whose requirement exceeds xp, capped at SP_MAX_LEVEL. For example 0
	/// gives 1, 1500 gives 2 and 3000 gives 3.
	/// </summary>
	public static int GetLevelWithXP(int xp) 
	{
		int theLevel = SP_MAX_LEVEL; 
		for (int i = 1; i <= SP_MAX_LEVEL; ++i)
		{
			if (xp < XPRequirement(i))
			{
				theLevel = i;
                break;
			}
		}
		return theLevel;
	}

	/// <summary>
	/// Only newXP and level decide the result.
	/// </summary>
	public static bool GotLevelUp(int oldXP, int newXP, int level)
	{
		if (newXP >= XPRequirement(level))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Derives the level from oldXP, writes it back through the ref, then checks newXP against it;
	/// oldXP 1500 gives level 2, so newXP 3200 counts as a level-up.
	/// </summary>
	public static bool GotLevelUp(int oldXP, int newXP, ref int level)
	{
		level = GetLevelWithXP(oldXP);  
		return GotLevelUp(oldXP, newXP, level);
    }


	/// <summary>
	/// For example level 10 gives 100 + 36 = 136, times 7 is 952, and with the advanced AI setting
	/// times 1.25 is 1190.
	/// </summary>
	public static int XpFromWinning(int enemyLevel)
	{
        bool advanced = enemyLevel >= 10 && SaveManager.GetUseAdvancedAI();
        int baseHonor = 100 + ((enemyLevel - 1) * 4);
        // Enemies below level 10 never get the 1.25 factor, and the cast truncates any fraction.
        baseHonor = (int) (baseHonor * 7f * (advanced ? 1.25f : 1f));
        return baseHonor;
	}
}

/// <summary>
/// Singleton holding the single-player opponent list, the chosen enemy and the last match result.
/// </summary>
public class SinglePlayerGame 
{
    /// <summary>
    /// Set from login state when the instance is created; when true, results record no experience.
    /// </summary>
    public static bool offlineGame = true;

    public static void Init()
    {
        // Forces lazy creation so offlineGame is set.
        instance = Instance;
    }

    public static bool gameStarted = false;
    public bool? gameWon;
	/// <summary>
	/// Sized to SP_MAX_SELECTABLE_ENEMIES, and filled by CreateScenarios.
	/// </summary>
	public EnemyScenario[]	currentScenarios 	= new EnemyScenario[5];
    public EnemyScenario chosenEnemy;

	// Singleton
	private static SinglePlayerGame instance;

    private SinglePlayerGame()
    {       
    }

    public static SinglePlayerGame Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SinglePlayerGame();
                // Login state is read only at creation, so a later login takes effect only after
                // ResetState.
                offlineGame = !MainSupport.IsLoggedIn();
            }
            return instance;
        }
    }

    /// <summary>
    /// Clearing the instance makes the next Instance access build a new one and recheck login.
    /// </summary>
    public static void ResetState()
	{
        instance = null;
        gameStarted = false;
	}

    /// <summary>
    /// gameWon is stored even offline, but experience is granted only online.
    /// </summary>
    public void SetResult(bool won, bool forfeit)
    {
        gameWon = won;

        if (offlineGame)
            return;

        if (won)
            XPManager._GainedXP(GetXPGainFromScenario());
        else
        {
            if (!forfeit)
                XPManager._GainedXP(SPConfig.SP_XP_POINTS_FOR_DEFEAT);
            else
                XPManager._GainedXP(SPConfig.SP_XP_POINTS_FOR_FORFEIT);
        }
    }

    public void ClearResults()
    {
        gameWon = null;
    }

    /// <summary>
    /// Requires chosenEnemy.
    /// </summary>
    public int GetXPGainFromScenario()
    {
        var baseXP = SPConfig.XpFromWinning(chosenEnemy.level);
        // Three stars is neutral: one star gives -50 and five give +50.
        var starBonus = 25 * (chosenEnemy.starRating - 3);
        // The scenario's enum number indexes the bonus table.
        var scenarioBonus = EnemyScenario.GetScenarioBonus((int)chosenEnemy.scenarioType) * SPConfig.SP_SCENARIO_BONUS_EXPERIENCE_GAIN_MULTIPLIER;
        var totalXP = baseXP + starBonus + scenarioBonus;
        return totalXP;
	}

    /// <summary>
    /// Fills the selectable opponents around the player's level, each with a random hero of an
    /// alliance that has single-player decks and a random scenario unlocked at its level.
    /// </summary>
    public void CreateScenarios(int playerLevel)
    {
        // Five offsets, one per slot; a level-1 player gets enemies at levels 1, 1, 2, 3 and 5
        // after clamping.
        int[] levelOffsets = { -1, 0, 1, 2, 4 };
        System.Collections.Generic.List<Card> heroes = CardManager.GetCardsMatching(c => c is Hero &&
            (c.Faction == GameConstants.Faction.PRIMAL || c.Faction == GameConstants.Faction.DOMINION || c.Faction == GameConstants.Faction.NETHER));
        for (int i = 0; i < SPConfig.SP_MAX_SELECTABLE_ENEMIES; ++i)
        {
            // The clamp keeps levels in the range GetStarRatingForLevel accepts, so it never
            // throws here.
            int level = UnityEngine.Mathf.Clamp(playerLevel + levelOffsets[i], 1, SPConfig.SP_MAX_LEVEL);
            // Only heroes of the three listed factions are candidates, and several slots may get
            // the same hero.
            Hero hero = heroes[JalririaRandom.Range(0, heroes.Count)] as Hero;
            currentScenarios[i] = new EnemyScenario(EnemyScenario.GetRandomScenario(level), hero, level, GetStarRatingForLevel(level), i);
        }
    }

    public void ClearScenarios()
    {
		// Slots become null, and the array keeps its size.
		for (int i = 0; i < currentScenarios.Length; ++i)
			currentScenarios [i] = null;
    }

	public static void PlayDeckSelected(int saveSlot)
    {
        // The deck's hero card is looked up in each call and its DebugName is reported to both
        // event sinks.
        EventReporter.ReportEvent("SINGLE_PLAYER_CHOSE_DECK", true, false, new string[] { "Deck Name", CardManager.GetCopyOfCard(CardStorage.Instance.GetDeck(saveSlot).heroId).DebugName });
        EventReporter.LogGoogleAnalyticsEventCustomParam("GamePlay", "LogEvent", "SinglePlayerDeck", 0, "DeckName", CardManager.GetCopyOfCard(CardStorage.Instance.GetDeck(saveSlot).heroId).DebugName);
    }

    public static bool IsScenario(EnemyScenario.ScenarioType scenarioType)
    {
        // Reads the field rather than Instance, so no singleton is created.
        if(instance == null || !gameStarted)
        {
            return false;
        }

        if(instance.chosenEnemy.scenarioType == scenarioType)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns null unless an instance exists and a game has started; chosenEnemy must be set by
    /// then.
    /// </summary>
    public static string GetLayout()
    {
        if(instance != null && gameStarted)
        {
            EnemyScenario.ScenarioType s = instance.chosenEnemy.scenarioType;
            return EnemyScenario.GetLayout(s);
        }

        return null;
    }

    /// <summary>
    /// Maps enemy level to 1 to 5 stars, and anything below 1 or above SP_MAX_LEVEL throws.
    /// </summary>
    public static int GetStarRatingForLevel(int enemyLevel)
    {
        if(enemyLevel >= 1 && enemyLevel <= 4)
        {
            return 1;
        }
        else if(enemyLevel >= 5 && enemyLevel <= 10)
        {
            return 2;
        }
        else if(enemyLevel >= 11 && enemyLevel <= 18)
        {
            return 3;
        }
        else if(enemyLevel >= 19 && enemyLevel <= 28)
        {
            return 4;
        }
        else if(enemyLevel >= 29 && enemyLevel <= 40)
        {
            return 5;
        }
        else if(enemyLevel >= 41 && enemyLevel <= SPConfig.SP_MAX_LEVEL)
        {
            return 5;
        }
        else
        {
            throw new System.Exception("Invalid enemy level " + enemyLevel);
        }
    }

    
}
