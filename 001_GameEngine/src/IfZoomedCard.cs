/// <summary>
/// The big view of a card.
/// </summary>
public class IfZoomedCard : IfCard
{
}
