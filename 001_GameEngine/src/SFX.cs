/// <summary>
/// Sound effect identifiers, one for each game or interface event.
/// </summary>
public enum SFX
{
	ButtonPressed,
	SelectCard,
	SelectUnit,
	DeselectUnit,
	PlayUnitCard,
	PlayActionCard,
	MoveUnit,
	DestroyUnit,
	UseAbility,
	ConquerEmpty,
	ConquerLocation,
	TurnStart,
	TurnEnd,
	Timer
}
