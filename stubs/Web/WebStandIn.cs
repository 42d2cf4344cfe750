// Stand-in for the studio's web servers (stats, analytics and level store), one small HttpListener
// program on 127.0.0.1. GET / (the internet check) answers 200; every form post is stored, one line
// a post ("path field=value&..."), in posts.txt under its folder and answered 200. The level store
// keeps uploaded levels (in memory) and answers them by share code.
// Point the games at it with WEB_STAND_IN=127.0.0.1:PORT.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Stubs
{
	public class WebStandIn : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		readonly object gate = new object();
		Thread thread;

		/// <summary>host:port, the value for WEB_STAND_IN.</summary>
		public string Address { get; }
		/// <summary>The folder the posts are kept in (WEB_STAND_IN_STORE, else ./save/web).</summary>
		public string StorePath { get; }
		string PostsFile { get { return Path.Combine(StorePath, "posts.txt"); } }

		/// <summary>Listens on 127.0.0.1:port; port 0 takes a free one.</summary>
		public WebStandIn(int port, string storePath = null)
		{
			if (port == 0)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			Address = "127.0.0.1:" + port;
			StorePath = storePath ?? Environment.GetEnvironmentVariable("WEB_STAND_IN_STORE") ?? Path.Combine("save", "web");
			Directory.CreateDirectory(StorePath);
			listener.Prefixes.Add("http://" + Address + "/");
			listener.Start();
		}

		/// <summary>Answers requests on a background thread until disposed.</summary>
		public WebStandIn Start()
		{
			thread = new Thread(Serve) { IsBackground = true };
			thread.Start();
			return this;
		}

		/// <summary>Answers requests until the listener is stopped.</summary>
		public void Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = listener.GetContext(); }
				catch (Exception) { return; }
				try { Answer(context); }
				catch (Exception e) { Console.Error.WriteLine("web stand-in: " + e.Message); context.Response.StatusCode = 500; context.Response.Close(); }
			}
		}

		/// <summary>The stored posts, one line each.</summary>
		public string[] Posts()
		{
			lock (gate) return File.Exists(PostsFile) ? File.ReadAllLines(PostsFile) : new string[0];
		}

		void Answer(HttpListenerContext context)
		{
			HttpListenerRequest request = context.Request;
			string path = request.Url.AbsolutePath;
			string body = "";
			if (request.HttpMethod == "POST")
			{
				List<KeyValuePair<string, string>> fields = ReadForm(request);
				lock (gate) File.AppendAllText(PostsFile, path + " " + string.Join("&", fields.Select(f => f.Key + "=" + Uri.EscapeDataString(f.Value))) + "\n");
				body = Post(path, fields);
			}
			else if (path != "/")
			{
				context.Response.StatusCode = 404;
			}
			byte[] bytes = Encoding.UTF8.GetBytes(body);
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}

		/// <summary>The level store's shared levels by share code (the first one is 1000).</summary>
		readonly Dictionary<int, string> levels = new Dictionary<int, string>();

		/// <summary>
		/// The answer's body for a post to this path: the level store answers an upload with
		/// "LevelIndex;share code" and a share code with its level (empty when unknown); the analytics
		/// posts get an empty body.
		/// </summary>
		protected virtual string Post(string path, List<KeyValuePair<string, string>> fields)
		{
			string Field(string name) { return fields.FirstOrDefault(f => f.Key == name).Value ?? ""; }
			if (path.EndsWith("/buildanddestroy_addlevel.php"))
				lock (gate)
				{
					int code = 1000 + levels.Count;
					levels[code] = Field("LevelData");
					return Field("LevelIndex") + ";" + code;
				}
			if (path.EndsWith("/buildanddestroy_loadlevel.php"))
				lock (gate) return int.TryParse(Field("LevelIndex"), out int code) && levels.TryGetValue(code, out string level) ? level : "";
			return "";
		}

		/// <summary>The fields of a multipart/form-data or urlencoded post, in order.</summary>
		static List<KeyValuePair<string, string>> ReadForm(HttpListenerRequest request)
		{
			string text;
			using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8)) text = reader.ReadToEnd();
			List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
			string type = request.ContentType ?? "";
			int b = type.IndexOf("boundary=", StringComparison.Ordinal);
			if (b < 0)
			{
				foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
				{
					string[] kv = pair.Split('=', 2);
					fields.Add(new KeyValuePair<string, string>(WebUtility.UrlDecode(kv[0]), kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : ""));
				}
				return fields;
			}
			string boundary = "--" + type.Substring(b + 9).Trim('"');
			foreach (string part in text.Split(boundary))
			{
				int headerEnd = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
				if (headerEnd < 0) continue;
				string headers = part.Substring(0, headerEnd);
				int n = headers.IndexOf("name=", StringComparison.Ordinal);
				if (n < 0) continue;
				string name = headers.Substring(n + 5).Split(';', '\r', '\n')[0].Trim('"');
				string value = part.Substring(headerEnd + 4);
				if (value.EndsWith("\r\n")) value = value.Substring(0, value.Length - 2);
				fields.Add(new KeyValuePair<string, string>(name, value));
			}
			return fields;
		}

		public void Dispose()
		{
			listener.Stop();
			listener.Close();
		}
	}
}
