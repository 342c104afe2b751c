/// <summary>
/// Card rarity grades; as ints, COMMON is 0, UNCOMMON 1 and RARE 2.
/// </summary>
public enum CardRarity
{
	COMMON,
	UNCOMMON,
	RARE
}
