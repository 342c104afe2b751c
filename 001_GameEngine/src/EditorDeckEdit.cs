using System.Collections.Generic;
using GarbeRio.Extraordinaries.Server;
using GarbeRio.GameEngine;
using UnityEngine;

/// <summary>
/// A paged list of cards in the deck editor: the deck being edited, or the collection. It knows
/// whether its cards changed since they were set.
/// </summary>
public class EditorDeckEdit : MonoBehaviour
{
	public const int CardsPerPage = 8;

	private List<CardCountData> cards = new List<CardCountData>();
	private int page;
	private bool changed;

	/// <summary>
	/// Orders cards as Card.CompareTo does: by cost, units before actions, then class.
	/// </summary>
	public static int CardCountDataSorter(CardCountData a, CardCountData b)
	{
		return CardStorage.Instance.GetCard(a.cardClass).CompareTo(CardStorage.Instance.GetCard(b.cardClass));
	}

	public List<CardCountData> Cards
	{
		get { return cards; }
	}

	public void SetCards(List<CardCountData> list)
	{
		cards = list;
		cards.Sort(CardCountDataSorter);
		changed = false;
		page = Mathf.Min(page, PageCount - 1);
	}

	public void Changed()
	{
		cards.RemoveAll(c => c.count <= 0);
		cards.Sort(CardCountDataSorter);
		changed = true;
	}

	public int PageCount
	{
		get { return Mathf.Max(1, (cards.Count + CardsPerPage - 1) / CardsPerPage); }
	}

	public int GetCurrentPage()
	{
		return page;
	}

	public void NextPage()
	{
		page = Mathf.Min(page + 1, PageCount - 1);
	}

	public void PreviousPage()
	{
		page = Mathf.Max(page - 1, 0);
	}

	public bool IsDeckChanged()
	{
		return changed;
	}
}
