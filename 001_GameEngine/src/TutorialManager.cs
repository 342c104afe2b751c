using System.Collections.Generic;
using GarbeRio.GameEngine;
using UnityEngine;

/// <summary>
/// The player's way through the tutorial: three rules games against a scripted opponent, two
/// games against the AI, and the shop's collection tutorial. Progress is kept on the device and
/// reported to the server.
/// </summary>
public class TutorialManager
{
	public enum TutorialProgress
	{
		UNDONE,
		FIRST_SCREEN,
		RULES_1,
		RULES_2,
		RULES_3,
		AI_STARTER,
		AI_CUSTOM,
		MY_COLLECTION,
		DONE
	}

	/// <summary>
	/// The games of the tutorial, in the order they are played.
	/// </summary>
	private static readonly TutorialProgress[] games = { TutorialProgress.RULES_1, TutorialProgress.RULES_2, TutorialProgress.RULES_3, TutorialProgress.AI_STARTER, TutorialProgress.AI_CUSTOM };

	private static TutorialManager instance;

	public static bool GameStarted;
	public static bool startedFromMenu;
	public static bool shopTutorialStarted;
	public static bool playerWon;

	public List<TutorialProgress> TutorialsDone = new List<TutorialProgress>();
	public TutorialScenario chosenEnemy;
	private TutorialProgress currentTutorial = TutorialProgress.UNDONE;

	public static TutorialManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new TutorialManager();
				instance.TutorialsDone = SaveManager.GetTutorialsDone();
			}
			return instance;
		}
	}

	public static void Release()
	{
		instance = null;
	}

	public TutorialProgress CurrentTutorial
	{
		get { return currentTutorial; }
		set { currentTutorial = value; }
	}

	public bool IsOneOfTheFirstThreeTutorials
	{
		get
		{
			return currentTutorial == TutorialProgress.RULES_1 || currentTutorial == TutorialProgress.RULES_2 || currentTutorial == TutorialProgress.RULES_3;
		}
	}

	/// <summary>
	/// Takes the tutorials the server says are done, by their numbers.
	/// </summary>
	public void InitTutorialsDone(List<int> done)
	{
		foreach (int tutorial in done ?? new List<int>())
			AddTutorialDone((TutorialProgress)tutorial, false);
	}

	public void AddTutorialDone(TutorialProgress tutorial)
	{
		AddTutorialDone(tutorial, true);
	}

	private void AddTutorialDone(TutorialProgress tutorial, bool report)
	{
		if (TutorialsDone.Contains(tutorial))
			return;
		TutorialsDone.Add(tutorial);
		SaveManager.SetTutorialsDone(TutorialsDone);
		if (report && MainSupport.IsLoggedIn())
			MessageCreator._SetUserCompletedTutorial((int)tutorial);
	}

	public bool IsTutorialDone(TutorialProgress tutorial)
	{
		return TutorialsDone.Contains(tutorial);
	}

	/// <summary>
	/// The first tutorial game not yet done, or DONE when all are.
	/// </summary>
	public TutorialProgress GetNextIncompleteTutorial()
	{
		foreach (TutorialProgress game in games)
		{
			if (!IsTutorialDone(game))
				return game;
		}
		return TutorialProgress.DONE;
	}

	/// <summary>
	/// The player leaves the tutorial for good; every game counts as done.
	/// </summary>
	public void UserSkippedTutorial()
	{
		foreach (TutorialProgress game in games)
			AddTutorialDone(game, false);
		MainSupport.userSkippedTutorial = true;
		currentTutorial = TutorialProgress.DONE;
		if (MainSupport.IsLoggedIn())
			MessageCreator._SetUserSkippedTutorial();
		Debug.Log("Tutorial skipped");
	}
}
