// Replacement for BestHTTP (not its code), written from the game's calls: a request handed on to
// System.Net.Http.HttpClient on another thread (UnityEngine.Engine.Background), so every callback
// runs on the player loop. Nothing is sent until Send().
// Streaming (UseStreaming, and a 2xx answer): the body comes in fragments of StreamFragmentSize
// bytes (the last one may be shorter) through OnStreaming, each followed by OnProgress; before the
// OnProgress of the last fragment Response.IsStreamingFinished turns true. Otherwise the whole body
// is read into the response and OnProgress comes once. Callback comes last, with the response, or
// with null after a network error or Abort(). OnProgress's length is the Content-Length, or -1.
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using UnityEngine;

namespace BestHTTP
{
	public enum HTTPMethods { Get, Post }

	public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

	public delegate void OnDownloadProgressDelegate(HTTPRequest originalRequest, int downloaded, int downloadLength);

	public delegate void OnStreamingDelegate(HTTPRequest request, byte[] buffer, int pos, int length);

	public class HTTPRequest
	{
		static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

		readonly Uri m_Uri;
		readonly bool m_KeepAlive;
		readonly HTTPMethods m_Method;
		readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		bool m_Sent, m_Aborted, m_Done;
		HttpResponseMessage m_Message;
		Stream m_Body;
		int m_Downloaded, m_Length = -1;

		public HTTPRequest(Uri uri) : this(uri, HTTPMethods.Get, true, false, null) { }

		public HTTPRequest(Uri uri, HTTPMethods methodType, bool isKeepAlive, bool disableCache, OnRequestFinishedDelegate callback)
		{
			m_Uri = uri;
			m_Method = methodType;
			m_KeepAlive = isKeepAlive;
			DisableCache = disableCache;
			Callback = callback;
		}

		public bool UseStreaming { get; set; }
		public int StreamFragmentSize { get; set; } = 4 * 1024;
		/// <summary>Kept as set; there is no local cache to skip.</summary>
		public bool DisableCache { get; set; }
		public OnDownloadProgressDelegate OnProgress { get; set; }
		public OnStreamingDelegate OnStreaming { get; set; }
		public OnRequestFinishedDelegate Callback { get; set; }
		public HTTPResponse Response { get; private set; }
		/// <summary>The body of a Post.</summary>
		public byte[] RawData { get; set; }

		public HTTPRequest Send()
		{
			if (m_Sent) return this;
			m_Sent = true;
			bool streaming = UseStreaming;
			Engine.Background(() =>
			{
				try
				{
					HttpRequestMessage msg = new HttpRequestMessage(m_Method == HTTPMethods.Post ? HttpMethod.Post : HttpMethod.Get, m_Uri);
					if (RawData != null) msg.Content = new ByteArrayContent(RawData);
					msg.Headers.ConnectionClose = !m_KeepAlive;
					m_Message = s_Client.SendAsync(msg, HttpCompletionOption.ResponseHeadersRead, m_Cancel.Token).GetAwaiter().GetResult();
					m_Length = m_Message.Content.Headers.ContentLength is long n ? (int)n : -1;
					HTTPResponse response = new HTTPResponse(m_Uri, (int)m_Message.StatusCode);
					if (streaming && m_Message.IsSuccessStatusCode)
					{
						m_Body = m_Message.Content.ReadAsStreamAsync(m_Cancel.Token).GetAwaiter().GetResult();
						return () =>
						{
							Response = response;
							if (m_Aborted) Finish(false);
							else Engine.Background(ReadFragment);
						};
					}
					response.m_Data = m_Message.Content.ReadAsByteArrayAsync(m_Cancel.Token).GetAwaiter().GetResult();
					m_Downloaded = response.m_Data.Length;
					return () =>
					{
						Response = response;
						if (!m_Aborted) OnProgress?.Invoke(this, m_Downloaded, m_Length);
						Finish(!m_Aborted);
					};
				}
				catch (Exception e) { return () => Fail(e); }
			});
			return this;
		}

		/// <summary>Stops the request; no further OnStreaming or OnProgress, and Callback gets null.</summary>
		public void Abort()
		{
			if (m_Done || m_Aborted) return;
			m_Aborted = true;
			m_Cancel.Cancel();
			if (!m_Sent) m_Done = true;
		}

		// On another thread: the next fragment, read until it is full or the body ends.
		Action ReadFragment()
		{
			try
			{
				byte[] fragment = new byte[Math.Max(1, StreamFragmentSize)];
				int count = 0, read = 1;
				while (count < fragment.Length && (read = m_Body.ReadAsync(fragment, count, fragment.Length - count, m_Cancel.Token).GetAwaiter().GetResult()) > 0)
					count += read;
				bool end = read == 0;
				return () => Deliver(fragment, count, end);
			}
			catch (Exception e) { return () => Fail(e); }
		}

		void Deliver(byte[] fragment, int count, bool end)
		{
			if (m_Done) return;
			m_Downloaded += count;
			if (!m_Aborted && count > 0) OnStreaming?.Invoke(this, fragment, 0, count);
			if (!m_Aborted && end) Response.IsStreamingFinished = true;
			if (!m_Aborted) OnProgress?.Invoke(this, m_Downloaded, m_Length);
			if (m_Aborted || end) Finish(!m_Aborted);
			else Engine.Background(ReadFragment);
		}

		void Fail(Exception e)
		{
			if (m_Done) return;
			if (!m_Aborted) Debug.LogWarning("HTTPRequest " + m_Uri + ": " + e.Message);
			Finish(false);
		}

		void Finish(bool ok)
		{
			m_Done = true;
			m_Body?.Dispose();
			m_Message?.Dispose();
			Callback?.Invoke(this, ok ? Response : null);
		}
	}
}
