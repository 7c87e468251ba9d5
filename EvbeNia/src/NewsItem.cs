/*
 * Holds one news entry's text, date and link, showing a button only when the link is neither null
 * nor "None".
 */
using UnityEngine;
using Ionic.Zlib;

public class NewsItem
{
    public string newsContent;
	public string newsDate;
    public string newsLink;
	
	public bool displayButton;
	
	
	public NewsItem(string content, string date, string link)
	{
		newsContent = content;
		newsDate = date;
		newsLink = link;
		if (link == "None" || link == null)
		{
			displayButton = false;
		}
		else
		{
			displayButton = true;
		}
	}
}
