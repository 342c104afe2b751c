using System;
using System.Collections.Generic;
using GarbeRio.GameEngine;
using UnityEngine;

/// <summary>
/// The scripted steps of the tutorial: what the bird says, what is pointed at, and when the
/// player may act. In the first three games each step of the player's turns is a text and what
/// it waits for: a tap on the text, a unit deployed, a unit moved or attacking, or the end of the
/// turn. A step left undone when its turn ends is passed over. The opponent's scripted turns end
/// with its own text; a tap on it ends that turn. Outside a match each call moves the shop's
/// tutorial one part on.
/// </summary>
public class TutorialUIController : MonoBehaviour
{
	private enum WAIT { TAP, DEPLOY, MOVE, END_TURN }

	private class Step
	{
		public int turn;
		public int text;
		public WAIT wait;

		public Step(int turn, int text, WAIT wait)
		{
			this.turn = turn;
			this.text = text;
			this.wait = wait;
		}
	}

	private static readonly Dictionary<TutorialManager.TutorialProgress, Step[]> steps = new Dictionary<TutorialManager.TutorialProgress, Step[]>
	{
		{ TutorialManager.TutorialProgress.RULES_1, new[] {
			new Step(1, 4200, WAIT.TAP), new Step(1, 4201, WAIT.DEPLOY), new Step(1, 4202, WAIT.END_TURN),
			new Step(3, 4203, WAIT.MOVE), new Step(3, 4204, WAIT.END_TURN), new Step(5, 4205, WAIT.TAP) } },
		{ TutorialManager.TutorialProgress.RULES_2, new[] {
			new Step(1, 4210, WAIT.TAP), new Step(1, 4211, WAIT.DEPLOY), new Step(1, 4202, WAIT.END_TURN),
			new Step(3, 4212, WAIT.MOVE), new Step(3, 4204, WAIT.END_TURN), new Step(5, 4213, WAIT.TAP) } },
		{ TutorialManager.TutorialProgress.RULES_3, new[] {
			new Step(1, 4220, WAIT.TAP), new Step(1, 4211, WAIT.DEPLOY), new Step(1, 4202, WAIT.END_TURN),
			new Step(3, 4221, WAIT.TAP), new Step(3, 4222, WAIT.MOVE), new Step(3, 4204, WAIT.END_TURN) } },
	};

	private const int WonText = 4230;
	private const int LostText = 4231;

	private static TutorialUIController instance;

	public static bool WaitForUserInput;
	public static event Action ShowResourcesEvent;
	public static event Action<GameObject> ShowTargetingHighlightEvent;
	public static event Action<TutorialParticles.PARTICLE> ShowTutorialParticlesEvent;
	public static event Action<TutorialParticles.PARTICLE> HideTutorialParticlesEvent;

	public int TurnPart;
	public bool abilityButtonAnimate;
	public string handCardHax = string.Empty;
	public string limitedMiniCard = string.Empty;
	public GarbeRio.GameEngine.Card freeEliteCard;
	private Game game;
	private int nextStep;
	private Step current;
	private bool ending;

	public static TutorialUIController Instance
	{
		get
		{
			if (!instance)
			{
				GameObject go = new GameObject("TutorialUIController");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<TutorialUIController>();
			}
			return instance;
		}
	}

	public static void Release()
	{
		if (instance)
			Destroy(instance.gameObject);
		instance = null;
		WaitForUserInput = false;
	}

	public void SetTutorialUI()
	{
		if (!TutorialManager.GameStarted || Game.Instance == null)
		{
			TurnPart++;
			return;
		}
		// The match screen calls once before the board is made; the steps begin with turn 1.
		if (Game.Instance.TurnNumber == 0)
			return;
		if (game != Game.Instance)
			Begin(Game.Instance);

		if (game.IsGameOver)
		{
			GameOverStep();
			return;
		}
		if (game.PlayerIDWithTurn != game.LocalPlayerID)
		{
			OpponentStep();
			return;
		}

		Step[] script;
		steps.TryGetValue(TutorialManager.Instance.CurrentTutorial, out script);
		script = script ?? new Step[0];
		while (nextStep < script.Length && script[nextStep].turn < game.TurnNumber)
			nextStep++;
		if (nextStep < script.Length && script[nextStep].turn == game.TurnNumber)
		{
			TurnPart++;
			Show(script[nextStep++]);
		}
		else
		{
			Show(null);
		}
	}

	private void Begin(Game newGame)
	{
		game = newGame;
		nextStep = 0;
		ending = false;
		game.TurnChangedEvent += TurnChanged;
		game.PlayController.CreatureDeployed += (playerID, card) => Done(WAIT.DEPLOY, playerID);
		Customization.UnitMovedToNode += UnitMoved;
		Customization.FightEvent += Fight;
	}

	private void OnDestroy()
	{
		Customization.UnitMovedToNode -= UnitMoved;
		Customization.FightEvent -= Fight;
	}

	private void UnitMoved(Creature creature, Node node, Node.NodeOwner oldOwner)
	{
		Done(WAIT.MOVE, creature.Owner);
	}

	private void Fight(Creature attacker, Customization.FightEventHelper attackerDamage, Creature defender, Customization.FightEventHelper defenderDamage)
	{
		Done(WAIT.MOVE, attacker.Owner);
	}

	/// <summary>
	/// The player did what the step asks: the next step follows.
	/// </summary>
	private void Done(WAIT wait, Player.PLAYER_ID playerID)
	{
		if (current != null && current.wait == wait && playerID == game.LocalPlayerID && !game.IsGameOver)
			SetTutorialUI();
	}

	private void TurnChanged(Player.PLAYER_ID playerID)
	{
		// A game won or lost while the turn changes keeps its last step, which waits for the tap.
		if (game.IsGameOver)
			return;
		TurnPart = 0;
		Show(null);
		if (playerID == game.LocalPlayerID)
			SetTutorialUI();
	}

	/// <summary>
	/// The opponent's text is shown when it has played; the tap on it ends its turn.
	/// </summary>
	private void OpponentStep()
	{
		TutorialOpponent opponent = TutorialOpponent.Instance;
		if (opponent != null && opponent.showTutorialText)
		{
			Say(opponent.Text);
			WaitForUserInput = true;
			MainGameUIController.Instance.AllowNextTutorial = true;
			return;
		}
		Show(null);
		PlayController.Instance.EndTurn(game.OpposingPlayer.PlayerID, false);
	}

	/// <summary>
	/// A game won is done and the next one waits; a tap on the last text goes back to the
	/// tutorial screen.
	/// </summary>
	private void GameOverStep()
	{
		if (ending)
		{
			WaitForUserInput = false;
			StateMachine.Trigger(SM_EVENTS.TutorialGame);
			return;
		}
		ending = true;
		TutorialManager manager = TutorialManager.Instance;
		if (TutorialManager.playerWon)
		{
			manager.AddTutorialDone(manager.CurrentTutorial);
			manager.CurrentTutorial = manager.GetNextIncompleteTutorial();
		}
		Show(new Step(game.TurnNumber, TutorialManager.playerWon ? WonText : LostText, WAIT.TAP));
	}

	private void Show(Step step)
	{
		current = step;
		WaitForUserInput = step != null && step.wait == WAIT.TAP;
		if (MainGameUIController.Instance != null)
			MainGameUIController.Instance.AllowNextTutorial = WaitForUserInput;
		if (step == null)
		{
			DelayedAllowInput();
			return;
		}
		Say(step.text);
		if (step.wait == WAIT.END_TURN && ShowTutorialParticlesEvent != null)
			ShowTutorialParticlesEvent(TutorialParticles.PARTICLE.END_TURN);
		if (step.wait != WAIT.TAP)
			DelayedAllowInput();
	}

	private void Say(int text)
	{
		MainGameUIController.Instance.TutorialBird.Say(Translations.GetString(text));
	}

	public void GoForward()
	{
		SetTutorialUI();
	}

	public void DelayedAllowInput()
	{
		Invoke("AllowInput", 0.5f);
	}

	private void AllowInput()
	{
		UIManager.instance.UnlockInput();
	}

	public ShopListItem GetSomethingToDo()
	{
		return FindObjectOfType<ShopListItem>();
	}

	public void SetFreeEliteCard(GarbeRio.GameEngine.Card card)
	{
		freeEliteCard = card;
	}

	public void TriggerShowUpgradeHighlight()
	{
	}

	public void Tutorial5Ending()
	{
		SetTutorialUI();
	}

	public void Tutorial5Failed()
	{
		SetTutorialUI();
	}
}
