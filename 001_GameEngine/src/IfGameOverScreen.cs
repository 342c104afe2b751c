/*
 * Shows the end-of-match result screen and reports the match outcome. HandleGameOverEvent must run
 * first: it stores the winner and victory type, reports a won or lost event and sets the numeric
 * result codes. When the UI enters GAME_OVER mode, the Show coroutine waits for fights and
 * animations to finish and locks input. For online, non-tutorial games it runs UpdateXP and polls
 * the XPGainedUpdated flag until UpdateXP finishes. It then brings in the result screen with a
 * different argument set for each game kind, and click leaves the screen through a state machine
 * event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GarbeRio.Extraordinaries.Server;
using GarbeRio.GameEngine;
using static GarbeRio.GameEngine.Player;
using Messages;
using MessagesInGame;
using MessagesAdditional;

#pragma warning disable CS0114
public class IfGameOverScreen : MonoBehaviour
{
    /// <summary>
    /// Set only by HandleGameOverEvent; Show reads it to send wins by Lost_Connection down the
    /// lost-rating path.
    /// </summary>
    Game.VictoryType victoryType;
    /// <summary>
    /// Lets Show bring in the result screen once per component; nothing resets it to false.
    /// </summary>
    bool showing = false;
    PLAYER_ID winner;

    /// <summary>
    /// Both codes stay 1 until HandleGameOverEvent overwrites them, and every BringIn call receives
    /// them as its first two arguments.
    /// </summary>
    int result = 1;
    int result_reason = 1;
    InitPlayerData myData;
	InitPlayerData opponentData;
	/// <summary>
	/// Show resets it and UpdateXP replaces it with the multiplied value; XPGainedUpdated is the
	/// flag Show polls to learn that UpdateXP is done.
	/// </summary>
	int XPGained=0;
	bool XPGainedUpdated = false;
    bool LeveledUp = false;

	void Start()
	{
        MainGameUIController.UIModeChanged += HandleUIModeChanged;
		
		Game.Instance.GameOverEvent += HandleGameOverEvent;
        // Starting player data, which UpdateDataSources or the OpponentData setter can replace
        // before Show reads it.
        myData = MainSupport.MyData;
    }

	void OnDisable ()
	{
		MainGameUIController.UIModeChanged -= HandleUIModeChanged;
		// Game.Instance may already be null when this component is disabled, so the handler is
		// removed only if the game object exists.
		if (Game.Instance != null)
		{
			Game.Instance.GameOverEvent -= HandleGameOverEvent;
		}
	}

	void HandleUIModeChanged(MainGameUIController.UI_MODE newMode, MainGameUIController.UI_MODE oldMode)
	{
		if(newMode == MainGameUIController.UI_MODE.GAME_OVER) 
        {
			StartCoroutine(Show());
		}
	}

    /// <summary>
    /// The reported event and result_reason depend on the victory type and on whether the winner is
    /// the local player; result depends only on the winner.
    /// </summary>
    void HandleGameOverEvent(PLAYER_ID aWinner, Game.VictoryType vt, Game.GameType gt)
    {
        winner = aWinner;
        victoryType = vt;

        Dictionary<string, string> parameters = new Dictionary<string, string>();

        string opponents = "Human";
        if (Game.Instance.Type == Game.GameType.LOCAL_AI)
            opponents = "AI";

        // Victory types without a case here leave result_reason at its previous value.
        switch (victoryType)
        {
            case Game.VictoryType.Conquer:
                if (winner == Game.Instance.LocalPlayerID)
                {
                    EventReporter.ReportEvent("MATCH_WON", true, false, "Reason", "Conquest");
                    result_reason = 1186;  // 1186 = CONQUEST VICTORY
                }
                else
                {
                    EventReporter.ReportEvent("MATCH_LOST", true, false, "Reason", "Conquest");
                    result_reason = 1293;  // 1293 = THE ENEMY HAS CONQUERED YOU
                }
                break;
            case Game.VictoryType.Domination:
                if (winner == Game.Instance.LocalPlayerID)
                {
                    EventReporter.ReportEvent("MATCH_WON", true, false, "Reason", "Domination");
                    result_reason = 1184;  // 1184 = DOMINATION VICTORY		
                }
                else
                {
                    EventReporter.ReportEvent("MATCH_LOST", true, false, "Reason", "Domination");
                    result_reason = 1292;  // 1292 = THE ENEMY HAS DOMINATED YOU
                }
                break;
            case Game.VictoryType.Forfeit:
                if (winner == Game.Instance.LocalPlayerID)
                {
                    EventReporter.ReportEvent("MATCH_WON", true, false, "Reason", "Forfeit");
                    result_reason = 1304;  // 1304 = OPPONENT FORFEITED
                }
                else
                {
                    EventReporter.ReportEvent("MATCH_LOST", true, false, "Reason", "Forfeit");
                    result_reason = 1187;  // 1187 = YOU FORFEITED
                }
                break;
            case Game.VictoryType.Time_Out:
                if (winner == Game.Instance.LocalPlayerID)
                {
                    EventReporter.ReportEvent("MATCH_TIMED_OUT", true);
                    result_reason = 1183;  // 1183 = TIME OUT - VICTORY!
                }
                else
                {
                    EventReporter.ReportEvent("MATCH_TIMED_OUT", true);
                    result_reason = 1188;  // 1188 = YOU ARE OUT OF TIME
                }
                break;
        }

        // Lost_Connection has no switch case, so its code is set here whoever won.
        if(vt == Game.VictoryType.Lost_Connection)
            result_reason = 1197;

        if (aWinner == Game.Instance.LocalPlayerID)
        {
            // 1294 = NICELY PLAYED... YOU WIN!
            result = 1294;
        }
        else 
        {
            // 1295 = SORRY, YOU LOST THIS MATCH
            result = 1295;
        }
    }

	IEnumerator Show()
	{
		// The fight wait comes before the showing check, so a second Show started during a fight
		// also waits but then stops at the guard.
		while (MainGameUIController.Instance.OngoingFight) 
        {
            yield return new WaitForEndOfFrame();
		}
		if (showing)
        {
			yield break;
		}

		showing = true;

		UIManager.instance.LockInput();


		bool localPlayerWon = winner == Game.Instance.LocalPlayerID;
		
		// Depends on an instantiated result screen object with this exact name being present in
		// the scene at this moment.
		GameObject rs = GameObject.Find("ResultScreen(Clone)");
		ResultScreen resultScreen = rs.transform.GetComponentInChildren<ResultScreen>();

        // Empty instances stand in for missing data so the field reads in the ranked branch below
        // have an object to read.
        if (myData == null) myData = new InitPlayerData();
        if (opponentData == null) opponentData = new InitPlayerData();

        XPGained = 0;
        // A null XP gain leaves XPGained at 0.
        int? xpGain = XPManager.Instance.XPGained;
		if(xpGain.HasValue){
			XPGained=((int)XPManager.Instance.XPGained);
		}

        // Polls every half second while an animation runs; tutorials skip this wait.
        while (MainGameUIController.Instance.OngoingAnimation && (Game.Instance.Type != Game.GameType.TUTORIAL)) 
        {
            yield return new WaitForSeconds(0.5f);
		}

        LeveledUp = false;

        XPGainedUpdated = false;
		// The loader shows text for translation key 1182 while UpdateXP runs, and is disabled with
		// a 2 second argument after the flag is set.
		if (!SinglePlayerGame.offlineGame && (Game.Instance.Type != Game.GameType.TUTORIAL)) {
			LoaderIcon loader = LoaderIcon.Get ();
			loader.SetFeedbackText (Translations.GetString (1182), false);

			StartCoroutine (UpdateXP ());
			while (!XPGainedUpdated) {
				yield return new WaitForEndOfFrame();
			}

			loader.Disable (2f);
		}

		// Branches are checked in this order: started single-player, tutorial, any non-friend game
		// type, and friend match last.
		if (SinglePlayerGame.gameStarted) 
		{
			// Zeroed for every started single-player game, so the online branch below also passes
			// 0 XP.
			XPGained = 0;
			if (SinglePlayerGame.offlineGame) 
			{
				
				resultScreen.BringIn (result,result_reason, localPlayerWon, 
				                      true /*llplayersbi.HeroScore from clientReportsAIResult*/ ,
				                      true /*llplayersbi.PlayerScore from clientReportsAIResult*/ ,
				                      0, 
				                      LeveledUp);// no score, No XP and no LevelUP
			} 
			else 
			{
				resultScreen.BringIn (result,result_reason, localPlayerWon, 
				                      true /*llplayersbi.HeroScore from clientReportsAIResult*/ ,
				                      false /*llplayersbi.PlayerScore from clientReportsAIResult*/ , 
				                      XPGained, 
				                      LeveledUp);// no score, but there is XP and LevelUP
				if (localPlayerWon)
					MessageCreator._WonSinglePlayerGame();
			}
		} 
		else if (Game.Instance.Type == Game.GameType.TUTORIAL) 
		{
			TutorialManager.playerWon = localPlayerWon;
			// The AI_STARTER tutorial gets an ending or a failure screen, and other tutorials only
			// reset the tutorial UI.
			if (TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.AI_STARTER)
			{
				if(localPlayerWon)
					TutorialUIController.Instance.Tutorial5Ending();
				else
					TutorialUIController.Instance.Tutorial5Failed();
			}
			else
			{
				// No Score will be shown in Tutorial
				TutorialUIController.Instance.SetTutorialUI();
			}

		} 
		else if(Game.Instance.Type != Game.GameType.FRIEND_MATCH)
		{
            // A real win pairs my if-won rating and rank changes with the opponent's if-lost
            // values; losses and wins by Lost_Connection use the reverse pairing.
            if (localPlayerWon && victoryType != Game.VictoryType.Lost_Connection)
                resultScreen.BringIn(result,result_reason, localPlayerWon, myData.ratingChangeIfWon,
                                    myData.rankChangeIfWon, opponentData.rank,
                                    opponentData.ratingChangeIfLost, opponentData.rankChangeIfLost, XPGained, LeveledUp);
            else
                resultScreen.BringIn(result, result_reason,localPlayerWon, myData.ratingChangeIfLost,
                                    myData.rankChangeIfLost, opponentData.rank,
                                    opponentData.ratingChangeIfWon, opponentData.rankChangeIfWon, XPGained, LeveledUp);

            // Only REMOTE games fire the result-screen quest trigger.
            if (Game.Instance.Type == Game.GameType.REMOTE)
            {
                QuestManager.Instance.Trigger(QuestManager.Triggers.RESULT_SCREEN, myData, opponentData, localPlayerWon);
            }
        } 
		else 
		{
			// Friend matches pass fixed true and false flags with no rating data.
			resultScreen.BringIn (result,result_reason, localPlayerWon, true, false, XPGained, LeveledUp);
		}
	}

	/// <summary>
	/// Records the level before refreshing, waits for reward results, then scales XP by the server
	/// multiplier; for example, 40 XP with a multiplier of 1.5 gives 60, and int truncation drops
	/// any fraction.
	/// </summary>
	IEnumerator UpdateXP(){

		int oldCurrentLevel = SPConfig.GetLevelWithXP (XPManager.Instance.Experience);


		StartCoroutine (XPManager.Instance.Refresh ());

		// Coming from the SinglePlayerLobby state sets the gain to 0 before the multiplier is
		// applied.
		if(StateMachine.PreviousState == STATES.SinglePlayerLobby)
		{
			Debug.Log("Previous state was SinglePlayerLobby");
			XPGained = 0;
		}

		Debug.Log("XP gain sent to server: " + XPGained);
		while (XPManager.Instance.waitingForRewardResults) {
			yield return null;
		}

		int trueXPGain = (int)(XPGained * XPManager.Instance.multiplier);
		Debug.Log ("XP gain after server: " + trueXPGain);

		// Level-up means the level computed from the refreshed Experience is higher than the level
		// before the refresh.
		if (oldCurrentLevel < SPConfig.GetLevelWithXP (XPManager.Instance.Experience)) {
			LeveledUp = true;
		}

		XPGained = trueXPGain;
		// Set last so that Show resumes only after XPGained and LeveledUp hold their final values.
		XPGainedUpdated = true;
	}

	void click(bool response)
	{
		// Stops Show and UpdateXP if they are still running, so no result screen appears after
		// leaving.
		StopAllCoroutines();
		
		Game.GameType type = Game.Instance.Type;
		
		switch(type)
		{
		case Game.GameType.LOCAL_AI:
			
			// LOCAL_AI games with a started single-player session return through OfflineGame;
			// every other case triggers GameOver.
			if(SinglePlayerGame.gameStarted)
			{
				StateMachine.Trigger( SM_EVENTS.OfflineGame );
			}
			else
			{
				StateMachine.Trigger( SM_EVENTS.GameOver );
			}
			break;
			
		default:	
			StateMachine.Trigger( SM_EVENTS.GameOver );
			break;
		}
	}

    #region DATA_MODIFICATION

    public InitPlayerData OpponentData
    {
        get { return opponentData; }
        set { opponentData = value; }
    }

    /// <summary>
    /// Replaces both data sources; to take effect it must be called before Show reaches its BringIn
    /// calls.
    /// </summary>
    public void UpdateDataSources(InitPlayerData newMyData, InitPlayerData newOpponentData)
    {
        myData = newMyData;
        opponentData = newOpponentData;
    }
    #endregion
}
