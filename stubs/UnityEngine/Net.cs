// Stand-in for the Unity engine (not Unity's code): WWW, a download on another thread that a
// coroutine can wait for; its answer is handed back to the player loop.
using System;
using System.Net.Http;
using System.Web;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction
	{
		static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		public string url { get; private set; }
		public bool isDone { get; private set; }
		public string error { get; private set; }
		public byte[] bytes { get; private set; }
		public override bool keepWaiting { get { return !isDone; } }

		public WWW(string url)
		{
			this.url = url;
			Engine.Background(() =>
			{
				byte[] data = null;
				string failure = null;
				try
				{
					using (HttpResponseMessage res = s_Client.GetAsync(url).GetAwaiter().GetResult())
					{
						if (res.IsSuccessStatusCode) data = res.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
						else failure = (int)res.StatusCode + " " + res.ReasonPhrase;
					}
				}
				catch (Exception e) { failure = e.Message; }
				return () => { bytes = data; error = failure; isDone = true; };
			});
		}

		/// <summary>The downloaded image as a blank texture named after the url (there is no renderer).</summary>
		public Texture2D texture
		{
			get { return bytes == null ? null : new Texture2D(0, 0) { name = url }; }
		}

		public static string EscapeURL(string s) { return HttpUtility.UrlEncode(s); }

		public static string UnEscapeURL(string s) { return HttpUtility.UrlDecode(s); }
	}
}
