// Stand-in for the game's server (the HTTP API that ApiDefine names and WZLZServer talks to).
// Not a rebuild of it: a small HTTP server on 127.0.0.1 that answers each of those paths in the JSON shape
// WZLZServer parses, keeping accounts, stage records, ranks, friends, mails, sign-in days and gift codes in
// memory, computed from the requests, and serves the stage layouts that the data folder holds. This file
// holds the transport (HttpListener on a free port), the path matching, the layout files and the JSON
// reading/writing; Routes.cs holds the state and the routing table.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
	public static partial class Server
	{
		static readonly object _lock = new object();
		static HttpListener _listener;
		static Thread _thread;
		static string _baseUrl;

		/// <summary>
		/// Starts listening on a free port of 127.0.0.1 and returns "http://127.0.0.1:PORT" (no trailing
		/// slash). Calling it again while running returns the same address.
		/// </summary>
		public static string Start()
		{
			lock (_lock)
			{
				if (_listener != null)
				{
					return _baseUrl;
				}

				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				int port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();

				_baseUrl = "http://127.0.0.1:" + port;
				HttpListener listener = new HttpListener();
				listener.Prefixes.Add(_baseUrl + "/");
				listener.Start();
				_listener = listener;

				_thread = new Thread(() => acceptLoop(listener));
				_thread.IsBackground = true;
				_thread.Name = "GameServer";
				_thread.Start();
				return _baseUrl;
			}
		}

		public static void Stop()
		{
			HttpListener listener;
			lock (_lock)
			{
				listener = _listener;
				_listener = null;
				_baseUrl = null;
			}
			if (listener != null)
			{
				listener.Close();
			}
		}

		/// <summary>
		/// Forgets every account, record, friend, mail and sign-in day (for tests).
		/// </summary>
		public static void Reset()
		{
			lock (_lock)
			{
				resetState();
			}
		}

		static void acceptLoop(HttpListener listener)
		{
			while (true)
			{
				HttpListenerContext ctx;
				try
				{
					ctx = listener.GetContext();
				}
				catch (Exception)
				{
					return; // closed by Stop
				}
				ThreadPool.QueueUserWorkItem(_ => serve(ctx));
			}
		}

		static void serve(HttpListenerContext ctx)
		{
			int status = 200;
			Dictionary<string, object> reply;
			string path = ctx.Request.Url.AbsolutePath;
			if (path.StartsWith(StageFiles, StringComparison.Ordinal))
			{
				serveStageFile(ctx, path.Substring(StageFiles.Length));
				return;
			}
			try
			{
				string body;
				using (StreamReader reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
				{
					body = reader.ReadToEnd();
				}
				Req req = new Req(ctx.Request.HttpMethod, ctx.Request.QueryString, body);
				Func<Req, Dictionary<string, object>> handler;
				string route = RouteOf(path);
				if (route != null && _routes.TryGetValue(route, out handler))
				{
					lock (_lock)
					{
						reply = handler(req);
					}
				}
				else
				{
					status = 404;
					reply = Fail(0, "no such api: " + path);
				}
			}
			catch (Exception e)
			{
				status = 500;
				reply = Fail(0, e.Message);
			}

			send(ctx, status, Encoding.UTF8.GetBytes(ToJson(reply)));
		}

		static void send(HttpListenerContext ctx, int status, byte[] bytes)
		{
			try
			{
				ctx.Response.StatusCode = status;
				ctx.Response.ContentType = "application/json; charset=utf-8";
				ctx.Response.ContentLength64 = bytes.Length;
				ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
				ctx.Response.OutputStream.Close();
			}
			catch (Exception)
			{
				// the client went away
			}
		}

		// The stage layouts that the game downloads (GetStageJsonContent): the files that the data folder
		// holds under StreamingAssets/StageConfig/, as "Stage/1.json".
		const string StageFiles = "/stageconfig/stageconfig/";

		static void serveStageFile(HttpListenerContext ctx, string name)
		{
			string file = Path.Combine(UnityEngine.Application.streamingAssetsPath, "StageConfig", name);
			bool found = File.Exists(file);
			send(ctx, found ? 200 : 404, found ? File.ReadAllBytes(file) : new byte[0]);
		}

		/// <summary>
		/// "/wzlzserver/wzlz/index.php/ApiV3/account/login" and "/api/account/login" both give
		/// "account/login": whatever precedes the /api/ or /apiV3/ part is ignored, case is not kept.
		/// </summary>
		public static string RouteOf(string path)
		{
			string p = path.ToLowerInvariant();
			int a = p.IndexOf("/api/", StringComparison.Ordinal);
			int b = p.IndexOf("/apiv3/", StringComparison.Ordinal);
			int start;
			if (a >= 0 && (b < 0 || a < b))
			{
				start = a + "/api/".Length;
			}
			else if (b >= 0)
			{
				start = b + "/apiv3/".Length;
			}
			else
			{
				return null;
			}
			return p.Substring(start).Trim('/');
		}

		#region replies

		static Dictionary<string, object> Ok(object data = null)
		{
			return Reply(1, string.Empty, data ?? new Dictionary<string, object>());
		}

		static Dictionary<string, object> Fail(int code, string err, object data = null)
		{
			return Reply(code, err, data ?? new Dictionary<string, object>());
		}

		// Most parsers read "err", SignDays and GiftCode read "error": both are written.
		static Dictionary<string, object> Reply(int code, string err, object data)
		{
			Dictionary<string, object> reply = new Dictionary<string, object>();
			reply["code"] = code;
			reply["err"] = err;
			reply["error"] = err;
			reply["data"] = data;
			return reply;
		}

		#endregion

		#region JSON

		static readonly JsonWriterOptions _writerOptions = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		/// <summary>
		/// Writes dictionaries, lists, strings, numbers, bools and null.
		/// </summary>
		public static string ToJson(object value)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, _writerOptions))
				{
					writeValue(writer, value);
				}
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		static void writeValue(Utf8JsonWriter w, object value)
		{
			if (value == null)
			{
				w.WriteNullValue();
			}
			else if (value is string)
			{
				w.WriteStringValue((string)value);
			}
			else if (value is bool)
			{
				w.WriteBooleanValue((bool)value);
			}
			else if (value is int || value is long)
			{
				w.WriteNumberValue(Convert.ToInt64(value));
			}
			else if (value is float || value is double)
			{
				w.WriteNumberValue(Convert.ToDouble(value));
			}
			else if (value is IDictionary<string, object>)
			{
				w.WriteStartObject();
				foreach (KeyValuePair<string, object> pair in (IDictionary<string, object>)value)
				{
					w.WritePropertyName(pair.Key);
					writeValue(w, pair.Value);
				}
				w.WriteEndObject();
			}
			else if (value is IEnumerable)
			{
				w.WriteStartArray();
				foreach (object item in (IEnumerable)value)
				{
					writeValue(w, item);
				}
				w.WriteEndArray();
			}
			else
			{
				w.WriteStringValue(value.ToString());
			}
		}

		/// <summary>
		/// One request's parameters: the JSON body of a POST (MiniJSON text sent as text/json) or the
		/// query of a GET. Numbers may come as JSON numbers, strings or bools.
		/// </summary>
		class Req
		{
			public readonly string Method;
			readonly NameValueCollection _query;
			readonly JsonElement _body;
			readonly bool _hasBody;

			public Req(string method, NameValueCollection query, string body)
			{
				Method = method;
				_query = query;
				if (!string.IsNullOrWhiteSpace(body))
				{
					try
					{
						using (JsonDocument doc = JsonDocument.Parse(body))
						{
							if (doc.RootElement.ValueKind == JsonValueKind.Object)
							{
								_body = doc.RootElement.Clone();
								_hasBody = true;
							}
						}
					}
					catch (JsonException)
					{
					}
				}
			}

			public static Req FromJson(string json)
			{
				return new Req("POST", new NameValueCollection(), json);
			}

			bool get(string key, out JsonElement value)
			{
				value = default(JsonElement);
				return _hasBody && _body.TryGetProperty(key, out value) && value.ValueKind != JsonValueKind.Null;
			}

			public bool Has(string key)
			{
				JsonElement v;
				return get(key, out v) || _query[key] != null;
			}

			public string Str(string key)
			{
				JsonElement v;
				if (get(key, out v))
				{
					return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
				}
				return _query[key] ?? string.Empty;
			}

			public long Long(string key)
			{
				JsonElement v;
				if (get(key, out v))
				{
					if (v.ValueKind == JsonValueKind.Number)
					{
						long l;
						return v.TryGetInt64(out l) ? l : (long)v.GetDouble();
					}
					if (v.ValueKind == JsonValueKind.True)
					{
						return 1;
					}
					if (v.ValueKind == JsonValueKind.False)
					{
						return 0;
					}
				}
				return ParseLong(Str(key));
			}

			public int Int(string key)
			{
				return (int)Long(key);
			}

			public bool Bool(string key)
			{
				JsonElement v;
				if (get(key, out v) && (v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False))
				{
					return v.GetBoolean();
				}
				string s = Str(key);
				return s.Equals("true", StringComparison.OrdinalIgnoreCase) || ParseLong(s) != 0;
			}

			public List<long> Longs(string key)
			{
				List<long> list = new List<long>();
				JsonElement v;
				if (get(key, out v) && v.ValueKind == JsonValueKind.Array)
				{
					foreach (JsonElement item in v.EnumerateArray())
					{
						list.Add(item.ValueKind == JsonValueKind.Number ? (long)item.GetDouble() : ParseLong(item.ToString()));
					}
				}
				return list;
			}

			/// <summary>
			/// "3;7;12" (the id lists the game joins with ';').
			/// </summary>
			public List<int> IdList(string key)
			{
				List<int> list = new List<int>();
				foreach (string part in Str(key).Split(';', StringSplitOptions.RemoveEmptyEntries))
				{
					list.Add((int)ParseLong(part));
				}
				return list;
			}
		}

		static long ParseLong(string s)
		{
			long l;
			if (long.TryParse(s.Trim(), out l))
			{
				return l;
			}
			double d;
			if (double.TryParse(s.Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d))
			{
				return (long)d;
			}
			return 0;
		}

		#endregion
	}
}
