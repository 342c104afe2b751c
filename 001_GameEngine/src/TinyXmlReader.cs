/*
 * Scans a string forward one tag at a time. Each Read moves past the next "<...>" pair and sets
 * tagName and isOpeningTag. For an opening tag, it also sets content to the trimmed text up to the
 * next "<".
 */
using System;

public class TinyXmlReader
{
	private string xmlString = string.Empty;
	private int idx;
	public bool isOpeningTag;
	public string tagName = string.Empty;
	public string content = string.Empty;

	public TinyXmlReader(string newXmlString) 
	{
		xmlString = newXmlString;		
	}

	public bool Read()
	{
		idx = xmlString.IndexOf("<", idx);
		if (idx == -1)
			return false;

		idx += 1;

		int endIdx = xmlString.IndexOf(">", idx);
		if (endIdx == -1)
			return false;

		tagName = xmlString.Substring(idx, endIdx - idx);
		idx = endIdx;
		
		if (tagName.StartsWith("/"))
		{
			isOpeningTag = false;
			tagName = tagName.Remove(0, 1);
		}
		else
		{
			isOpeningTag = true;
		}

		if (isOpeningTag)			
		{
			int tagEnd = xmlString.IndexOf("<", idx);
			if (tagEnd == -1)
				return false;

			content = xmlString.Substring(idx + 1, tagEnd- idx - 1);
			content = content.Trim();
		}

		return true;
	}
	
	public bool Read(string endingTag)
	{
		// Returns false at the closing tag named endingTag, so a loop can stop at the end of an
		// element.
		bool result = Read();
		
		if (tagName == endingTag && !isOpeningTag)
			result = false;
		
		return result;
	}
}
