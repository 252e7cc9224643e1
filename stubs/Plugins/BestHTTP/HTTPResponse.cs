// Replacement for BestHTTP (not its code): the answer to an HTTPRequest. DataAsTexture2D is a
// blank texture named after the url, sized from a PNG or JPEG header (there is no renderer).
using System;
using UnityEngine;

namespace BestHTTP
{
	public class HTTPResponse
	{
		readonly Uri m_Uri;
		internal byte[] m_Data;
		Texture2D m_Texture;

		internal HTTPResponse(Uri uri, int statusCode)
		{
			m_Uri = uri;
			StatusCode = statusCode;
		}

		public int StatusCode { get; private set; }

		/// <summary>True once the last streamed fragment has been handed over.</summary>
		public bool IsStreamingFinished { get; internal set; }

		/// <summary>The body as UTF-8 text; null when it was streamed.</summary>
		public string DataAsText { get { return m_Data == null ? null : System.Text.Encoding.UTF8.GetString(m_Data); } }

		/// <summary>Null when the body was streamed or is empty.</summary>
		public Texture2D DataAsTexture2D
		{
			get
			{
				if (m_Texture == null && m_Data != null && m_Data.Length > 0)
				{
					m_Texture = new Texture2D(0, 0) { name = m_Uri.ToString() };
					ReadSize(m_Data, m_Texture);
				}
				return m_Texture;
			}
		}

		static void ReadSize(byte[] d, Texture t)
		{
			if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
			{
				t.width = d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19];
				t.height = d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23];
				return;
			}
			if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8) return;
			// JPEG: segments FF marker, 2-byte length; a start-of-frame holds height then width.
			for (int i = 2; i + 8 < d.Length && d[i] == 0xFF;)
			{
				int marker = d[i + 1], length = d[i + 2] << 8 | d[i + 3];
				if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
				{
					t.height = d[i + 5] << 8 | d[i + 6];
					t.width = d[i + 7] << 8 | d[i + 8];
					return;
				}
				i += 2 + length;
			}
		}
	}
}
