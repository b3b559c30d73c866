// Stand-in for the ElvoTia dev cloud-save server that tElvoTia talks to: an HttpListener on 127.0.0.1 answering its testdb calls from memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

public class ElvoTiaServer
{
	readonly Dictionary<string, Dictionary<string, object>> users = new Dictionary<string, Dictionary<string, object>>();
	readonly Dictionary<string, Dictionary<string, object>> data = new Dictionary<string, Dictionary<string, object>>();

	public static string Start()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/ElvoTia/");
		listener.Start();
		ElvoTiaServer server = new ElvoTiaServer();
		Task.Run(() => server.Serve(listener));
		return "127.0.0.1:" + port + "/ElvoTia";
	}

	async Task Serve(HttpListener listener)
	{
		while (listener.IsListening)
		{
			HttpListenerContext ctx = await listener.GetContextAsync();
			int status = 200;
			object reply;
			lock (this) reply = Answer(ctx.Request, ref status);
			byte[] body = Encoding.UTF8.GetBytes(reply == null ? "" : JsonSerializer.Serialize(reply));
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = "application/json";
			ctx.Response.ContentLength64 = body.Length;
			ctx.Response.OutputStream.Write(body, 0, body.Length);
			ctx.Response.Close();
		}
	}

	object Answer(HttpListenerRequest req, ref int status)
	{
		string path = req.Url.AbsolutePath;
		string call = path.Substring(path.LastIndexOf('/') + 1);
		Dictionary<string, JsonElement> posted = null;
		if (req.HttpMethod == "POST")
			using (StreamReader reader = new StreamReader(req.InputStream))
				posted = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(reader.ReadToEnd());
		Dictionary<string, object> found;
		if (call == "userinfo" && req.HttpMethod == "GET")
		{
			if (users.TryGetValue(req.QueryString["userid"] ?? "", out found))
				return found;
		}
		else if (call == "createuser" && posted != null)
		{
			string userid = posted["userid"].GetString();
			if (!users.TryGetValue(userid, out found))
			{
				found = new Dictionary<string, object>();
				found["guid"] = Guid.NewGuid().ToString();
				found["userid"] = userid;
				found["duid"] = posted["duid"].GetString();
				found["name"] = posted["name"].GetString();
				users[userid] = found;
			}
			found["lastseen"] = DateTime.UtcNow.ToString("o");
			return found;
		}
		else if ((call == "gamedata" || call == "leveldata") && posted != null)
		{
			string guid = posted["guid"].GetString();
			Dictionary<string, object> saved = new Dictionary<string, object>();
			saved["guid"] = guid;
			saved["data"] = posted["data"].GetString();
			saved["datasize"] = posted["datasize"].GetInt64();
			data[call + "/" + guid] = saved;
			return new Dictionary<string, object> { { "guid", guid } };
		}
		else if (call == "gamedata" || call == "leveldata")
		{
			if (data.TryGetValue(call + "/" + req.QueryString["guid"], out found))
				return found;
		}
		status = 404;
		return null;
	}
}
