// EZGUI stand-in: a scrolling list of items, each an object parented under the list.
using System.Collections.Generic;
using UnityEngine;

public class UIScrollList : MonoBehaviour, IUIObject
{
	public Vector2 viewableArea = new Vector2(10f, 10f);
	public float itemSpacing = 0.1f;
	private float scrollPosition;
	private readonly List<GameObject> items = new List<GameObject>();
	private object data;
	private bool controlIsEnabled_ = true;

	public object Data
	{
		get { return data; }
		set { data = value; }
	}

	public bool controlIsEnabled
	{
		get { return controlIsEnabled_; }
		set { controlIsEnabled_ = value; }
	}

	public int Count
	{
		get { return items.Count; }
	}

	public GameObject GetItem(int index)
	{
		return items[index];
	}

	public void AddItem(GameObject item)
	{
		item.transform.parent = transform;
		items.Add(item);
	}

	public void AddItem(Component item)
	{
		AddItem(item.gameObject);
	}

	public void RemoveItem(int index, bool destroy)
	{
		GameObject item = items[index];
		items.RemoveAt(index);
		if (destroy)
			Destroy(item);
	}

	public void ClearList(bool destroy)
	{
		foreach (GameObject item in items)
		{
			if (destroy)
				Destroy(item);
		}
		items.Clear();
		scrollPosition = 0f;
	}

	public float ScrollPosition
	{
		get { return scrollPosition; }
		set { scrollPosition = Mathf.Clamp01(value); }
	}

	/// <summary>
	/// How much of the list's height lies beyond the viewable area.
	/// </summary>
	public float UnviewableArea
	{
		// Each item counts as one unit tall, not its real extent: 10 items with spacing 0.1 in a
		// height of 10 give 1.
		get { return Mathf.Max(0f, items.Count * (1f + itemSpacing) - viewableArea.y); }
	}
}
