// Unity stand-in: a web request. Hosts named in the UNITY_WWW_HOSTS setting, as comma-separated
// host=port entries, are pointed at that port on this machine.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		private readonly Task task;
		private byte[] data = new byte[0];

		public string url { get; private set; }
		public string error { get; private set; }

		public WWW(string url) : this(url, (WWWForm)null)
		{
		}

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			Uri target = Redirect(new Uri(url));
			task = Task.Run(async () =>
			{
				try
				{
					HttpResponseMessage response = form == null
						? await client.GetAsync(target)
						: await client.PostAsync(target, new FormUrlEncodedContent(form.fields));
					data = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode)
						error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
				catch (Exception e)
				{
					error = e.Message;
				}
			});
		}

		private static Uri Redirect(Uri uri)
		{
			string setting = Environment.GetEnvironmentVariable("UNITY_WWW_HOSTS") ?? string.Empty;
			foreach (string entry in setting.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] hostAndPort = entry.Trim().Split('=');
				if (hostAndPort.Length == 2 && string.Equals(hostAndPort[0], uri.Host, StringComparison.OrdinalIgnoreCase))
					return new UriBuilder(uri) { Scheme = "http", Host = "127.0.0.1", Port = int.Parse(hostAndPort[1]) }.Uri;
			}
			return uri;
		}

		public bool isDone { get { return task.IsCompleted; } }
		public byte[] bytes { get { return data; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString(data); } }

		/// <summary>
		/// This is always 2 by 2, because LoadImage here decodes nothing; Unity sizes the texture
		/// to the downloaded image.
		/// </summary>
		public Texture2D texture
		{
			get
			{
				Texture2D image = new Texture2D(2, 2);
				image.LoadImage(data);
				return image;
			}
		}
	}

	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}

		public void AddField(string fieldName, int value)
		{
			AddField(fieldName, value.ToString());
		}
	}
}
