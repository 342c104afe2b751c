using System;
using System.Globalization;
using System.Xml;

/// <summary>
/// Reads the news file into News items for the news manager. The file holds one item element a
/// news, with its date, web page and image as attributes and a title and content element for each
/// language it is written in:
/// &lt;news&gt;&lt;item date="2026-12-01" url="..." image="..."&gt;&lt;title lang="en_US"&gt;...&lt;/title&gt;&lt;content lang="en_US"&gt;...&lt;/content&gt;&lt;/item&gt;&lt;/news&gt;
/// </summary>
public class NewsXmlParser
{
	private readonly NewsManager manager;

	public NewsXmlParser(NewsManager manager)
	{
		this.manager = manager;
	}

	public void Parse(string xml)
	{
		XmlDocument document = new XmlDocument();
		document.LoadXml(xml);
		foreach (XmlElement item in document.DocumentElement.GetElementsByTagName("item"))
		{
			News news = new News();
			news.Date = DateTime.Parse(item.GetAttribute("date"), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
			news.Url = item.GetAttribute("url");
			news.Image = item.GetAttribute("image");
			foreach (XmlElement title in item.GetElementsByTagName("title"))
				news.AddTitle(Language(title), title.InnerText.Trim());
			foreach (XmlElement content in item.GetElementsByTagName("content"))
				news.AddContent(Language(content), content.InnerText.Trim());
			manager.AddNews(news);
			UnityEngine.Debug.Log("News " + news.Date.ToString("u") + ": " + news.Title);
		}
	}

	private static Languages Language(XmlElement element)
	{
		return (Languages)Enum.Parse(typeof(Languages), element.GetAttribute("lang"));
	}
}
