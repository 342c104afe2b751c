/*
 * Shows a badge with the number of news items newer than the last read time, and hides it once
 * news is read. It listens to NewsManager and NewsView events only while enabled.
 */
using System;
using UnityEngine;

public class NewMessagesIndicator : MonoBehaviour
{
	[SerializeField]
	private GameObject _newMessagesIndicator;

	[SerializeField]
	private SpriteText _newMessagesAmount;

	void Start()
	{
		_newMessagesIndicator.SetActiveRecursively(false);
	}
	
	void OnEnable()
	{
		NewsManager.NewsDownloaded += ShowIndicator;
		NewsView.NewsRead += HideIndicator;
	}

	void OnDisable()
	{
		NewsManager.NewsDownloaded -= ShowIndicator;
		NewsView.NewsRead -= HideIndicator;
	}

	private void HideIndicator()
	{
		_newMessagesIndicator.SetActiveRecursively(false);
	}

	private void ShowIndicator(System.Collections.Generic.List<News> news)
	{
		int amountOfNewMessages = GetNewMessagesCount(news);
		if(amountOfNewMessages > 0)
		{
			_newMessagesAmount.Text = amountOfNewMessages.ToString();
			_newMessagesIndicator.SetActiveRecursively(true);
		}
		else
			HideIndicator();
	}

	private int GetNewMessagesCount(System.Collections.Generic.List<News> news)
	{
		int newMsgCount = 0;
		for(int i = 0; i < news.Count; i++)
		{
			// Counting stops at the first item that is not newer than LastUpdated. This relies on
			// the list being sorted newest first, as NewsManager.AddNews keeps it.
			if(DateTime.Compare(NewsManager.LastUpdated, news[i].Date) < 0)
				newMsgCount++;
			else
				break;
		}
		return newMsgCount;
	}
}
