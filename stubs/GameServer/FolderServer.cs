// Stand-in for the game's server and its patch server/CDN: a loopback HTTP server (127.0.0.1, a free
// port) that answers a request for path P with the file P, or P.json, of a folder, and 404 when there
// is none, closing the connection after each answer. It computes nothing: the folder is the run's
// input. The requests it got are kept, so a test can see what the game sent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace GameServer
{
	public class FolderServer : IDisposable
	{
		public class Request
		{
			public string Method;
			public string Path;
			public string Body;
		}

		readonly HttpListener listener = new HttpListener();
		readonly List<Request> requests = new List<Request>();

		public string Folder { get; private set; }

		/// <summary>The base url, ending in "/".</summary>
		public string Url { get; private set; }

		public FolderServer(string folder)
		{
			Folder = Path.GetFullPath(folder);
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			Url = "http://127.0.0.1:" + port + "/";
			listener.Prefixes.Add(Url);
			listener.Start();
			Task.Run(Serve);
		}

		/// <summary>The requests so far, oldest first.</summary>
		public List<Request> Requests
		{
			get { lock (requests) return new List<Request>(requests); }
		}

		async Task Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = await listener.GetContextAsync(); }
				catch (Exception) { return; }
				Answer(context);
			}
		}

		void Answer(HttpListenerContext context)
		{
			string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/');
			using (StreamReader reader = new StreamReader(context.Request.InputStream))
				lock (requests) requests.Add(new Request { Method = context.Request.HttpMethod, Path = path, Body = reader.ReadToEnd() });
			string file = Path.GetFullPath(Path.Combine(Folder, path));
			if (!File.Exists(file)) file += ".json";
			using (HttpListenerResponse response = context.Response)
			{
				response.KeepAlive = false;
				if (!file.StartsWith(Folder + Path.DirectorySeparatorChar) || !File.Exists(file))
				{
					response.StatusCode = 404;
					return;
				}
				byte[] data = File.ReadAllBytes(file);
				response.ContentLength64 = data.Length;
				response.OutputStream.Write(data, 0, data.Length);
			}
		}

		public void Dispose()
		{
			listener.Stop();
			listener.Close();
		}
	}
}
