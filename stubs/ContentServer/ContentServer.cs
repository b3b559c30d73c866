// Stand-in for the game's content server (where tPackageDownloader fetches the manifest's packages by RelativeUrl): an HttpListener on 127.0.0.1 serving files from memory.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public static class ContentServer
{
	// The game's packages it serves (name, which is also the relative URL -> bytes), which the game server's manifest lists.
	public static readonly Dictionary<string, byte[]> Packages = new Dictionary<string, byte[]>();

	// Serves a blank placeholder package for each name (no art: only the name's bytes); returns the base URL (the content location).
	public static string Start(IEnumerable<string> names)
	{
		lock (Packages)
			foreach (string name in names)
				Packages[name] = Encoding.UTF8.GetBytes(name);
		return Start(Packages);
	}

	// Serves the dictionary's entries (relative path -> bytes), which may be added to later under lock(files); returns the base URL (the content location).
	public static string Start(Dictionary<string, byte[]> files)
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/content/");
		listener.Start();
		Task.Run(() => Serve(listener, files));
		return "http://127.0.0.1:" + port + "/content";
	}

	static async Task Serve(HttpListener listener, Dictionary<string, byte[]> files)
	{
		while (listener.IsListening)
		{
			HttpListenerContext ctx = await listener.GetContextAsync();
			string path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath.Substring("/content/".Length));
			byte[] body;
			lock (files) files.TryGetValue(path, out body);
			ctx.Response.StatusCode = body == null ? 404 : 200;
			ctx.Response.ContentType = "application/octet-stream";
			body = body ?? new byte[0];
			ctx.Response.ContentLength64 = body.Length;
			ctx.Response.OutputStream.Write(body, 0, body.Length);
			ctx.Response.Close();
		}
	}
}
