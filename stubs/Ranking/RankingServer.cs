// Stand-in for the ranking server: an in-process HTTP server on 127.0.0.1 that keeps the best (lowest) score per name
// and answers a registration (POST form name=..., score=...) with that name's place.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Web;

public sealed class RankingServer : IDisposable
{
	readonly HttpListener m_Listener = new HttpListener();
	readonly Dictionary<string, int> m_Best = new Dictionary<string, int>();

	public string Url { get; private set; }

	public RankingServer()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Url = "http://127.0.0.1:" + port + "/";
		m_Listener.Prefixes.Add(Url);
		m_Listener.Start();
		Task.Run(Serve);
	}

	async Task Serve()
	{
		while (m_Listener.IsListening)
		{
			HttpListenerContext ctx;
			try { ctx = await m_Listener.GetContextAsync(); }
			catch (Exception) { return; }
			try { Answer(ctx); }
			catch (Exception) { ctx.Response.Abort(); }
		}
	}

	void Answer(HttpListenerContext ctx)
	{
		int status = 200;
		string body;
		if (ctx.Request.HttpMethod != "POST") { status = 405; body = "POST name and score"; }
		else
		{
			string form;
			using (StreamReader reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) form = reader.ReadToEnd();
			var fields = HttpUtility.ParseQueryString(form);
			string name = fields["name"];
			int score;
			if (string.IsNullOrEmpty(name) || !int.TryParse(fields["score"], out score)) { status = 400; body = "bad form"; }
			else body = Register(name, score).ToString();
		}
		byte[] bytes = Encoding.UTF8.GetBytes(body);
		ctx.Response.StatusCode = status;
		ctx.Response.ContentType = "text/plain; charset=utf-8";
		ctx.Response.ContentLength64 = bytes.Length;
		ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
		ctx.Response.Close();
	}

	// Place = 1 + the number of names whose best score is strictly lower.
	int Register(string name, int score)
	{
		lock (m_Best)
		{
			int best;
			if (!m_Best.TryGetValue(name, out best) || score < best) m_Best[name] = best = score;
			int place = 1;
			foreach (int other in m_Best.Values) if (other < best) place++;
			return place;
		}
	}

	public void Dispose()
	{
		if (m_Listener.IsListening) m_Listener.Stop();
		m_Listener.Close();
	}
}
