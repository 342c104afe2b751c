/*
 * Downloads the news XML at start, lets NewsXmlParser feed entries back through AddNews, and
 * raises NewsDownloaded with the resulting list. A static LastUpdated time is first loaded from
 * the saved last-read time. It is then set to the current UTC time after each successful download,
 * and NewMessagesIndicator compares entry dates against it. A status text shows the download
 * progress, the last update time or the download error.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class NewsManager : MonoBehaviour 
{
	[SerializeField]
	private NewsView _newsView;
	[SerializeField]
	private SpriteText _newsStatus;

	public static readonly string urlNewsXml = "http://news.example/xml/news.xml";

	private bool _downloading;
	private List<News> _newsList = new List<News>();
	private static DateTime _lastUpdated;

	public static event Action<List<News>> NewsDownloaded = delegate {};
	public static DateTime LastUpdated { get { return _lastUpdated; } }
	public List<News> NewsList { get { return _newsList; } }

	void Start()
	{
		_lastUpdated = Convert.ToDateTime(SaveManager.LoadLastReadMessages());
		UpdateLastUpdatedText();
		StartCoroutine(DownloadNewsCoroutine());
	}

	public void AddNews(News news)
	{
		bool inserted = false;
		for(int i = 0; i < _newsList.Count; i++)
		{
			// Inserts before the first entry that is not newer than the new one, which keeps the
			// list newest first. An equal date goes before the existing entry, and adding 4 to
			// dates 5, 3 gives 5, 4, 3.
			if(DateTime.Compare(_newsList[i].Date, news.Date) <= 0)
			{
				_newsList.Insert(i, news);
				inserted = true;
				break;
			}
		}
		if(!inserted) _newsList.Add(news);
	}

	private void DownloadNews()
	{
		// _downloading blocks a second concurrent download. It is set in the coroutine and cleared
		// only in DownloadCompleteHandler.
		if(!_downloading)
		{
			GlobalUIController.playSoundEffect();
			StartCoroutine(DownloadNewsCoroutine());
		}
	}

	private void ShowNews()
	{
		GlobalUIController.playSoundEffect();
		_newsView.Show();
	}

	IEnumerator DownloadNewsCoroutine() 
	{
		WWW download = null;
		try
		{
			_downloading = true;
			_newsStatus.Text = Translations.GetString(1042);
			download = new WWW(urlNewsXml);
		} 
		catch(Exception e) 
		{ 
			Debug.LogError("DownloadNewsCoroutine failed"); 
			do 
			{
				Debug.LogError(e.ToString()); 
				e = e.InnerException;
			} while(e != null);
			throw;
		}

		while(!download.isDone) 
		{
			yield return 0;
		}
		
		DownloadCompleteHandler(download);
	}
	
	void DownloadCompleteHandler(WWW result)
	{
		try
		{
			if(string.IsNullOrEmpty(result.error))
			{
				// The list is cleared before parsing, so a refresh replaces entries instead of
				// appending to them. The event fires only when at least one entry was parsed.
				_newsList.Clear();
				NewsXmlParser parser = new NewsXmlParser(this);
				parser.Parse(result.text);
				if(_newsList.Count > 0 && NewsDownloaded != null)
					NewsDownloaded(_newsList);
				_lastUpdated = DateTime.UtcNow;
				UpdateLastUpdatedText();
			}
			else
				_newsStatus.Text = Translations.GetString(1220) + ": " + result.error;
			_downloading = false;
		} 
		catch(Exception e) 
		{ 
			Debug.LogError("DownloadCompleteHandler failed"); 
			do 
			{
				Debug.LogError(e.ToString()); 
				e = e.InnerException;
			} while(e != null);
			throw;
		}
	}

	private void UpdateLastUpdatedText()
	{
		CultureInfo culture = new CultureInfo(Translations.CurrentLanguage.ToString().Replace("_","-"));
		// MinValue is left unshifted, because adding a negative local offset to it would fall
		// below the DateTime range and throw.
		DateTime displayTime = _lastUpdated == DateTime.MinValue ? _lastUpdated : _lastUpdated + (DateTime.Now - DateTime.UtcNow);
		string date = displayTime.ToString("d",culture) + " " + displayTime.ToShortTimeString();
		_newsStatus.Text = string.Format(Translations.GetString(1732), date);
	}
}
