/*
 * Tests the main menu's news. NewsServer serves files from the repository's news folder over a
 * local HTTP listener and points the game's news host at it through the UNITY_WWW_HOSTS
 * environment variable, so the game fetches real news files during a test. NewsTests checks the
 * items shown, opening an item's link and the links menu. NewsParsingTests checks NewsXmlParser's
 * ordering and language choice, and the status the menu shows when no news can be reached.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using GameServer;
using UnityEngine;
using Xunit;

/// <summary>
/// Serves the news folder of the repository on a free port of this machine, where the news host
/// of the game is pointed.
/// </summary>
public sealed class NewsServer : IDisposable
{
	private readonly HttpListener listener = new HttpListener();

	public NewsServer()
	{
		// A TCP listener on port 0 is given a free port by the system, and it is stopped at once
		// so the HTTP listener can take that port.
		System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		// This mapping sends the game's requests for the news host to the chosen port; Dispose
		// clears it so later tests don't reach a stopped listener.
		Environment.SetEnvironmentVariable("UNITY_WWW_HOSTS", "news.example=" + port);
		string root = Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..", "news");
		// Requests are answered on a background thread so the test is not blocked. A file that
		// exists under the news root is returned with 200, and any other path gets 404.
		new Thread(() =>
		{
			try
			{
				while (true)
				{
					HttpListenerContext context = listener.GetContext();
					string file = Path.Combine(root, context.Request.Url.AbsolutePath.TrimStart('/'));
					context.Response.StatusCode = File.Exists(file) ? 200 : 404;
					if (File.Exists(file))
						context.Response.OutputStream.Write(File.ReadAllBytes(file));
					context.Response.Close();
				}
			}
			catch (Exception)
			{
				// Stopped.
			}
		}) { IsBackground = true }.Start();
	}

	public void Dispose()
	{
		// Stopping the listener makes the pending GetContext throw, and the catch then ends the
		// serving thread.
		listener.Stop();
		Environment.SetEnvironmentVariable("UNITY_WWW_HOSTS", null);
	}
}

public class NewsTests : IDisposable
{
	private readonly Server server = ServerHelper.Start();
	private readonly NewsServer news = new NewsServer();

	public void Dispose()
	{
		news.Dispose();
		server.Stop();
	}

	[Fact]
	public void TheMainMenuShowsTheNewsOpensAnItemsPageAndTheLinksMenuSetsItsButtons()
	{
		AccountHelper.ToLoginScreen();
		AccountHelper.LogIn("max", "secret1", true);
		HostHelper.Expect(STATES.MainMenu, "TutorialExit");
		Host.GameHost.Run(1f);
		NewsItem[] items = UnityEngine.Object.FindObjectsOfType<NewsItem>();
		// The repository's news file holds two items, and their titles are shown in this order.
		Assert.Equal(2, items.Length);
		Assert.Equal(new[] { "A new season begins", "Daily quests" }, UnityEngine.Object.FindObjectsOfType<SpriteText>().Where(t => t.name == "_title").Select(t => t.Text).ToArray());

		HostHelper.Do("send NewsManager ShowNews");
		MainMenuManager menu = UnityEngine.Object.FindObjectOfType<MainMenuManager>();
		// ShowNews opens the full news view; Back closes it and stays on the main menu.
		Assert.True(menu.NewsView.Visible);
		string opened = null;
		// The handler captures the link instead of it being opened, and it is removed right after
		// so it doesn't catch later opens.
		Action<string> onOpen = url => opened = url;
		Application.URLOpened += onOpen;
		HostHelper.Do("send _newsItemPrefab(Clone) GoToLink");
		Application.URLOpened -= onOpen;
		Assert.Equal("http://news.example/season.html", opened);
		HostHelper.Do("Back");
		Assert.False(menu.NewsView.Visible);
		Assert.Equal(STATES.MainMenu, StateMachine.currentState);

		HostHelper.Expect(STATES.LinksMenu, "LinksMenu");
		// The website button is enabled, and the links menu has no GameCircleButton child at all.
		Assert.Equal(UIButton.CONTROL_STATE.NORMAL, GameObject.Find("LinksMenuManager/Main/WebsiteButton").GetComponent<UIButton>().controlState);
		Assert.DoesNotContain(GameObject.Find("LinksMenuManager/Main").transform.Cast<Transform>(), child => child.name == "GameCircleButton");
	}
}

public class NewsParsingTests
{
	[Fact]
	public void ItemsComeNewestFirstInTheCurrentLanguageWithEnglishForTheRest()
	{
		TestSetup.LoadCards();
		HostHelper.NewInstall();
		NewsManager manager = new GameObject("NewsManager").AddComponent<NewsManager>();
		string xml = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..", "news", "xml", "news.xml"));
		// A one-item feed with an older timestamp is parsed before the real file, yet it ends up
		// last, so items are ordered by date and not by the order they were parsed.
		string older = "<news><item date=\"2026-11-01T00:00:00Z\" url=\"\" image=\"\"><title lang=\"en_US\">Older</title><content lang=\"en_US\">Text</content></item></news>";
		new NewsXmlParser(manager).Parse(older);
		new NewsXmlParser(manager).Parse(xml);
		Assert.Equal(new[] { "A new season begins", "Daily quests", "Older" }, manager.NewsList.Select(n => n.Title).ToArray());
		try
		{
			// In German, a title that has a German text changes while an item without one keeps
			// its English title; the finally block restores English for the tests that follow.
			Translations.ChangeLanguage("de_DE");
			Assert.Equal("Eine neue Saison beginnt", manager.NewsList[0].Title);
			Assert.Equal("Daily quests", manager.NewsList[1].Title);
		}
		finally
		{
			Translations.ChangeLanguage("en_US");
		}
		// Malformed XML makes the parser throw an XmlException.
		Assert.Throws<System.Xml.XmlException>(() => new NewsXmlParser(manager).Parse("<news><item>"));
	}

	[Fact]
	public void WithNoNewsReachableTheMenuOpensAndSaysSo()
	{
		// Mapping the news host to port 1, where nothing is served here, makes every news fetch
		// fail.
		Environment.SetEnvironmentVariable("UNITY_WWW_HOSTS", "news.example=1");
		try
		{
			HostHelper.NewInstall();
			HostHelper.Boot();
			HostHelper.Expect(STATES.Tutorial, "Default");
			HostHelper.Expect(STATES.MainMenu, "TutorialExit");
			SpriteText status = GameObject.Find("NewsManager/_newsStatus").GetComponent<SpriteText>();
			// Waits up to 50 seconds of host time while the status still shows string 1042. It
			// then expects no news items and a status that begins with string 1220 followed by a
			// colon.
			for (int i = 0; i < 50 && status.Text == Translations.GetString(1042); i++)
				Host.GameHost.Run(1f);
			Assert.Empty(UnityEngine.Object.FindObjectsOfType<NewsItem>());
			Assert.StartsWith(Translations.GetString(1220) + ": ", status.Text);
		}
		finally
		{
			Environment.SetEnvironmentVariable("UNITY_WWW_HOSTS", null);
		}
	}
}
