// Stand-in for the game's push-token server (absent here): plain HTTP on loopback, a random free port; answers success unless the host makes it fail.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public sealed class PushTokenServer : IDisposable
{
	public struct Request
	{
		public string command;
		public Dictionary<string, string> data;
	}

	readonly TcpListener m_Listener = new TcpListener(IPAddress.Loopback, 0);
	readonly List<Request> m_Requests = new List<Request>();

	// While set, every request is answered 500.
	public volatile bool fail;

	public PushTokenServer()
	{
		m_Listener.Start();
		Task.Run(Serve);
	}

	// Host[:port], as the game's server setting takes it.
	public string address
	{
		get { return "127.0.0.1:" + ((IPEndPoint)m_Listener.LocalEndpoint).Port; }
	}

	// The requests received so far, in order: the command (the URL's path) and the form data.
	public Request[] requests
	{
		get { lock (m_Requests) { return m_Requests.ToArray(); } }
	}

	public void Dispose()
	{
		m_Listener.Stop();
	}

	async Task Serve()
	{
		while (true)
		{
			TcpClient client;
			try
			{
				client = await m_Listener.AcceptTcpClientAsync();
			}
			catch (Exception)
			{
				return;
			}
			using (client)
			using (NetworkStream stream = client.GetStream())
			{
				try
				{
					Answer(stream);
				}
				catch (IOException)
				{
				}
			}
		}
	}

	// One request a connection: request line, headers, a form body of Content-Length bytes.
	void Answer(NetworkStream stream)
	{
		string[] head = ReadLine(stream).Split(' ');
		int length = 0;
		for (string line = ReadLine(stream); line.Length > 0; line = ReadLine(stream))
		{
			if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
			{
				length = int.Parse(line.Substring(15).Trim());
			}
		}
		byte[] body = new byte[length];
		for (int read = 0; read < length; )
		{
			int n = stream.Read(body, read, length - read);
			if (n <= 0)
			{
				return;
			}
			read += n;
		}
		string[] target = head[1].Split('?');
		Dictionary<string, string> data = new Dictionary<string, string>();
		string form = length > 0 ? Encoding.UTF8.GetString(body) : (target.Length > 1 ? target[1] : string.Empty);
		foreach (string pair in form.Split('&', StringSplitOptions.RemoveEmptyEntries))
		{
			string[] kv = pair.Split('=');
			data[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : string.Empty;
		}
		lock (m_Requests)
		{
			m_Requests.Add(new Request { command = target[0].TrimStart('/'), data = data });
		}
		string status = fail ? "500 Internal Server Error" : "200 OK";
		byte[] reply = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
		stream.Write(reply, 0, reply.Length);
	}

	static string ReadLine(NetworkStream stream)
	{
		StringBuilder sb = new StringBuilder();
		for (int c = stream.ReadByte(); c >= 0 && c != '\n'; c = stream.ReadByte())
		{
			if (c != '\r')
			{
				sb.Append((char)c);
			}
		}
		return sb.ToString();
	}
}
