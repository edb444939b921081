// Stand-in for the game's server: HTTP on 127.0.0.1 and the in-process start/stop that tests use.
// Every reply is HTTP 200 with a UTF-8 (no BOM) body {"success":..,"data":..}.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer;

public class Server {
	HttpListener _listener;
	Handlers _handlers;
	Thread _thread;

	public int Port { get; private set; }
	public State State { get; private set; }

	public string Url {
		get { return "http://127.0.0.1:" + Port; }
	}

	/// <summary>Starts listening on 127.0.0.1:port; port 0 picks a free one (see Port).</summary>
	public static Server Start(int port) {
		Server server = new Server();
		server.State = new State(QuestionBank.Load(Path.Combine(AppContext.BaseDirectory, "questions.json")));
		server._handlers = new Handlers(server.State);
		for (int attempt = 0; ; attempt++) {
			int chosen = port == 0 ? FreePort() : port;
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + chosen + "/");
			try {
				listener.Start();
			} catch (HttpListenerException) {
				listener.Close();
				if (port != 0 || attempt >= 5) {
					throw;
				}
				continue;
			}
			server._listener = listener;
			server.Port = chosen;
			break;
		}
		server._thread = new Thread(server.loop);
		server._thread.IsBackground = true;
		server._thread.Name = "GameServer";
		server._thread.Start();
		return server;
	}

	public static int FreePort() {
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	public void Stop() {
		HttpListener listener = _listener;
		_listener = null;
		if (listener != null) {
			listener.Close();
			_thread.Join(2000);
		}
	}

	void loop() {
		HttpListener listener = _listener;
		while (listener.IsListening) {
			HttpListenerContext context;
			try {
				context = listener.GetContext();
			} catch (Exception) {
				return;
			}
			ThreadPool.QueueUserWorkItem(delegate { serve(context); });
		}
	}

	void serve(HttpListenerContext context) {
		JsonObject reply;
		try {
			string body;
			using (StreamReader reader = new StreamReader(context.Request.InputStream, new UTF8Encoding(false))) {
				body = reader.ReadToEnd();
			}
			Reply result;
			lock (State) {
				result = _handlers.Handle(context.Request.Url.AbsolutePath, body);
			}
			reply = result.ToEnvelope();
		} catch (Exception e) {
			Console.Error.WriteLine("GameServer: " + context.Request.Url.AbsolutePath + ": " + e);
			reply = Reply.Fail().ToEnvelope();
		}
		try {
			byte[] bytes = Encoding.UTF8.GetBytes(reply.ToJsonString());
			context.Response.StatusCode = 200;
			context.Response.ContentType = "application/json; charset=utf-8";
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		} catch (Exception) {
			// the client went away
		}
	}
}

public class Reply {
	public bool Success;
	public JsonNode Data;

	public static Reply Ok(JsonNode data) {
		return new Reply { Success = true, Data = data };
	}

	public static Reply Fail() {
		return new Reply { Success = false };
	}

	public JsonObject ToEnvelope() {
		JsonObject o = new JsonObject();
		o["success"] = Success;
		o["data"] = Data ?? new JsonObject();
		return o;
	}
}
