/*
 * Slide-in panel that lists news entries in a scroll list. It rebuilds its items whenever
 * NewsManager reports a download that is not older than what it already shows, and keeps the
 * scroll bar in step every frame while visible. Show saves LastUpdated as the last-read time and
 * raises NewsRead, which hides the new-messages badge.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NewsView : MonoBehaviour 
{
	[SerializeField]
	private ScrollBar _scrollBar;
	[SerializeField]
	private UnityEngine.Object _newsItemPrefab;
	[SerializeField]
	private MenuBackgroundAnimation _backgroundAnimation;
	[SerializeField]
	private Transform _newsContainer;
	[SerializeField]
	private Transform _viewBottom;
	[SerializeField]
	private Vector3 _offPosition;
	[SerializeField]
	private Vector3 _visiblePosition;
	[SerializeField]
	private UIScrollList _scrollList;

	private IList<News> _news;
	private float _moveTime = 0.5f;
	private bool _visible;

	public static event Action NewsRead = delegate {};
	public bool Visible { get { return _visible; } }

	void Start()
	{
		transform.localPosition = _offPosition;
		_backgroundAnimation.Animate = false;
	}

	void OnEnable()
	{
		NewsManager.NewsDownloaded += UpdateNews;
	}

	void OnDisable()
	{
		NewsManager.NewsDownloaded -= UpdateNews;
	}
	
	void Update()
	{
		if(_visible) _scrollBar.UpdateBarPosition(_scrollList.ScrollPosition);
	}

	private void UpdateNews(List<News> news)
	{
		if(NewNewsAcquired(news))
		{
			// Existing items are cleared before new ones are created from the list. The scroll bar
			// is then sized from the viewable area against the viewable plus hidden area.
			_scrollList.ClearList(true);
			
			_news = news;
			for(int i = 0; i < _news.Count; i++)
			{
				GameObject newsItem = Instantiate(_newsItemPrefab) as GameObject;
				NewsItem item = newsItem.GetComponent<NewsItem>();
				item.SetNews(_news[i]);
				_scrollList.AddItem(newsItem);
			}
			_scrollBar.Initialize(_scrollList.viewableArea.y, _scrollList.viewableArea.y + _scrollList.UnviewableArea);
		}
	}
	
	private bool NewNewsAcquired(List<News> newList)
	{
		// Rebuilds unless the first shown entry is newer than the first incoming one. Both lists
		// are newest first, so comparing index 0 compares the latest dates.
		return !(_news != null && DateTime.Compare(_news[0].Date, newList[0].Date) > 0);
	}

	public void Show()
	{
		// iTween calls Shown by name on this object when the move ends, and that starts the
		// background animation.
		iTween.MoveTo(gameObject, iTween.Hash("position",_visiblePosition,"time",_moveTime,"islocal",true,"oncomplete","Shown"));
		SaveManager.SaveLastReadMessagesTime(NewsManager.LastUpdated);
		_visible = true;
		if(NewsRead != null)
			NewsRead();
	}

	public void Hide()
	{
		GlobalUIController.playSoundEffect();
		iTween.MoveTo(gameObject, iTween.Hash("position",_offPosition,"time",_moveTime,"islocal",true));
		_backgroundAnimation.Animate = false;
		_visible = false;
	}

	private void Shown()
	{
		_backgroundAnimation.Animate = true;
	}
}
