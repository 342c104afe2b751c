using GarbeRio.GameEngine;
using UnityEngine;

/// <summary>
/// The small card of a unit on the board, with its stat indicator; it shows damage, healing and
/// strength as they happen.
/// </summary>
public class IfMiniCard : IfMainGameCard
{
	public enum FLASH_COLOR
	{
		DAMAGE,
		HEAL,
		STRENGTH,
		WHITE
	}

	private CardStatIndicatorCommon statIndicator;
	public FLASH_COLOR? lastFlash;
	public int shownChange;
	private bool refreshPending;

	public CardStatIndicatorCommon StatIndicator
	{
		get { return statIndicator; }
		set
		{
			statIndicator = value;
			if (statIndicator != null)
				statIndicator.Card = Card;
		}
	}

	/// <summary>
	/// Whether the player may choose this unit in the current mode of the match screen.
	/// </summary>
	public bool IsValidAbilityTargetForMode(MainGameUIController.UI_MODE mode)
	{
		Card abilityCard = MainGameUIController.Instance.AbilityCard;
		if (mode == MainGameUIController.UI_MODE.SACRIFICE_SELECTION)
			return abilityCard != null && GarbeRio.GameEngine.Customization.ValidateSacrificeTarget(GarbeRio.GameEngine.Game.Instance, abilityCard, Card);
		return abilityCard != null && GarbeRio.GameEngine.Customization.ValidateAbilityTarget(GarbeRio.GameEngine.Game.Instance, GarbeRio.GameEngine.Game.Instance.LocalPlayerID, abilityCard, Card);
	}

	public void Flash(FLASH_COLOR color)
	{
		lastFlash = color;
	}

	/// <summary>
	/// Shows the change; the numbers follow on the next frame, once the engine has finished the
	/// play that changed them.
	/// </summary>
	public void ShowDamageEffect(int change)
	{
		shownChange = change;
		refreshPending = true;
	}

	private void Update()
	{
		if (!refreshPending)
			return;
		refreshPending = false;
		Refresh();
	}

	public void DisplayDamage(int points)
	{
		Flash(FLASH_COLOR.DAMAGE);
		ShowDamageEffect(-points);
	}

	public void DisplayHeal(int points)
	{
		Flash(FLASH_COLOR.HEAL);
		ShowDamageEffect(points);
	}

	public void DisplayStrength(int points)
	{
		Flash(FLASH_COLOR.STRENGTH);
		ShowDamageEffect(points);
	}

	private void Refresh()
	{
		if (statIndicator != null)
			statIndicator.Refresh();
	}
}
