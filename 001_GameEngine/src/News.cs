/*
 * Holds one news entry: its date, url, image and per-language title and content. Title and Content
 * read only from the language dictionaries filled by AddTitle and AddContent. They return the
 * current language's text if present, and otherwise the en_US entry.
 */
using System;
using System.Collections.Generic;

public class News
{
	private DateTime _date;
	private string _title;
	private string _content;
	private string _url;
	private string _image;

	private Dictionary<Languages, string> _titleDictionary;
	private Dictionary<Languages, string> _contentDictionary;

	public News() {}

	public News(DateTime date, string title, string content, string url, string image)
	{
		_date = date;
		_title = title;
		_content = content;
		_url = url;
		_image = image;
	}

	public DateTime Date { set { _date = value; } get { return _date; } }
	public string Title 
	{
		set
		{ 
			_title = value;
		}
		get
		{
			string temp;
			if(_titleDictionary.ContainsKey(Translations.CurrentLanguage))
				_titleDictionary.TryGetValue(Translations.CurrentLanguage,out temp);
			else
				_titleDictionary.TryGetValue(Languages.en_US, out temp);
			return temp;
		} 
	}

	public string Content
	{
		set 
		{
			_content = value; 
		}
		get 
		{
			string temp = string.Empty;
			if(_contentDictionary.ContainsKey(Translations.CurrentLanguage))
				_contentDictionary.TryGetValue(Translations.CurrentLanguage,out temp);
			else
				_contentDictionary.TryGetValue(Languages.en_US, out temp);
			return temp;
		}
	}
	
	public string Url { set { _url = value; } get { return _url; } }
	public string Image { set { _image = value; } get { return _image; } }

	public void AddTitle(Languages language, string title)
	{
		// Dictionaries are created on the first add. Add throws on a duplicate language, so each
		// language can be set only once per entry.
		if(_titleDictionary == null)
			_titleDictionary = new Dictionary<Languages, string>();
		_titleDictionary.Add(language,title);
	}

	public void AddContent(Languages language, string content)
	{
		if(_contentDictionary == null)
			_contentDictionary = new Dictionary<Languages, string>();
		_contentDictionary.Add(language,content);
	}
}
