// Stand-in for the IDE that talks to the robot runtime (BootstrapCS): it asks for discovery
// over UDP and downloads files over TCP the way receiveFiles/handleNetworkConnection expect.
//   mono Sender.exe discover <host> <port>...
//   mono Sender.exe download <host> <port> <file>[=<name>]...
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

public static class Sender
{
	// One datagram to each port; returns the replies ("rrT/Name:<title>") that came within a second.
	public static List<string> Discover (string host, params int[] ports)
	{
		var replies = new List<string> ();
		using (var udp = new UdpClient ()) {
			udp.Client.ReceiveTimeout = 1000;
			foreach (int port in ports) {
				byte[] ask = Encoding.ASCII.GetBytes ("rrT/Discover");
				udp.Send (ask, ask.Length, host, port);
			}
			try {
				for (int i = 0; i < ports.Length; i++) {
					IPEndPoint from = null;
					replies.Add (Encoding.ASCII.GetString (udp.Receive (ref from)));
				}
			} catch (SocketException) {
			}
		}
		return replies;
	}

	// One connection: "New download", then per file its header, "transmit", the bytes and the runtime's
	// reply, then "End download". Returns the runtime's replies in order.
	public static List<string> Download (string host, int port, IEnumerable<KeyValuePair<string, byte[]>> files)
	{
		var replies = new List<string> ();
		using (var tcp = new TcpClient (host, port))
		using (NetworkStream stream = tcp.GetStream ()) {
			stream.ReadTimeout = 30000;
			Func<string> read = () => {
				byte[] buf = new byte[256];
				int n = stream.Read (buf, 0, buf.Length);
				string reply = Encoding.ASCII.GetString (buf, 0, n);
				replies.Add (reply);
				return reply;
			};
			Action<string> write = s => stream.Write (Encoding.ASCII.GetBytes (s), 0, s.Length);
			write ("New download");
			if (read () != "Start download")
				return replies;
			foreach (var file in files) {
				bool ascii = file.Value.All (b => b != 0 && b < 0x80);
				write ((ascii ? "ASCII:" : "BINARY:") + file.Value.Length + ";" + file.Key);
				if (read () == "transmit") {
					stream.Write (file.Value, 0, file.Value.Length);
					read ();
				}
			}
			write ("End download");
		}
		return replies;
	}

	static int Main (string[] args)
	{
		if (args.Length >= 3 && args[0] == "discover") {
			foreach (string reply in Discover (args[1], args.Skip (2).Select (int.Parse).ToArray ()))
				Console.WriteLine (reply);
			return 0;
		}
		if (args.Length >= 4 && args[0] == "download") {
			var files = args.Skip (3).Select (a => a.Split ('=')).Select (a =>
				new KeyValuePair<string, byte[]> (a.Length > 1 ? a[1] : Path.GetFileName (a[0]), File.ReadAllBytes (a[0])));
			foreach (string reply in Download (args[1], int.Parse (args[2]), files))
				Console.WriteLine (reply);
			return 0;
		}
		Console.WriteLine ("usage: Sender.exe discover <host> <port>... | download <host> <port> <file>[=<name>]...");
		return 1;
	}
}
