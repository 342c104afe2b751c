/// <summary>
/// The languages a translation asset can hold; each asset is named after its member.
/// </summary>
public enum Languages
{
	en_US,
	de_DE,
	fr_FR,
	it_IT,
	es_ES,
	zh_CN
}
