// Stand-in for the game's promotion server (a game server, not rebuilt here).
// Serves Promotion/promotion.json and the pictures beside it over plain HTTP on 127.0.0.1.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class PromotionServer : IDisposable {
	readonly TcpListener listener;
	readonly Thread thread;
	readonly string dir = Path.Combine(AppContext.BaseDirectory, "Promotion");
	public int Port { get; }
	public string Host => "http://127.0.0.1:" + Port;

	public PromotionServer(int port = 0) {
		listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Port = ((IPEndPoint)listener.LocalEndpoint).Port;
		thread = new Thread(AcceptLoop) { IsBackground = true, Name = "PromotionServer" };
		thread.Start();
	}

	public void Dispose() { listener.Stop(); thread.Join(1000); }

	void AcceptLoop() {
		while (true) {
			TcpClient client;
			try { client = listener.AcceptTcpClient(); } catch (SocketException) { return; } catch (ObjectDisposedException) { return; } catch (InvalidOperationException) { return; }
			try { using (client) Serve(client.GetStream()); } catch (IOException) { } catch (SocketException) { }
		}
	}

	void Serve(NetworkStream stream) {
		var head = new StringBuilder();
		int b;
		while (head.Length < 16384 && (b = stream.ReadByte()) >= 0) {
			head.Append((char)b);
			if (b == '\n' && (head.ToString().EndsWith("\r\n\r\n") || head.ToString().EndsWith("\n\n"))) break;
		}
		string[] line = head.ToString().Split('\n')[0].Trim().Split(' ');
		string path = line.Length > 1 ? line[1].Split('?')[0] : "";
		int status = 404; string type = "text/plain"; byte[] body = Encoding.ASCII.GetBytes("Not Found");
		if (line[0] == "GET" && path.EndsWith("/promotion/pdoris.php")) {
			status = 200; type = "application/json"; body = File.ReadAllBytes(Path.Combine(dir, "promotion.json"));
		} else if (line[0] == "GET" && path.Contains("/promotion/")) {
			string name = Uri.UnescapeDataString(path.Substring(path.LastIndexOf('/') + 1));
			if (name != "" && !name.Contains('/') && !name.Contains('\\') && !name.Contains("..") && File.Exists(Path.Combine(dir, name))) {
				status = 200; type = name.EndsWith(".png") ? "image/png" : "application/octet-stream"; body = File.ReadAllBytes(Path.Combine(dir, name));
			}
		}
		string reply = "HTTP/1.1 " + status + (status == 200 ? " OK" : " Not Found") + "\r\nContent-Type: " + type + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
		stream.Write(Encoding.ASCII.GetBytes(reply));
		stream.Write(body);
	}
}
