// Stand-in for another node program of the network, which can't be had here. It is written from
// what MainWindow.Initialize and MainWindow.Communication read and send, and uses the analyzer's
// own Network (framing) and RC4 (ciphers): it connects to an analyzer, does the key exchange and
// the handshake, sends node references (0x04) and query requests (0x0C), and prints every message
// that it receives until the analyzer closes the connection or the time limit passes.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace WinnyProtocolAnalyzer.Peer
{
	public class Peer
	{
		const int TimeLimitSeconds = 30;
		const float LineSpeed = 1000f;

		NetworkStream stream;
		RC4 readRC4, writeRC4;

		/// <summary>
		/// 鍵交換まで
		/// </summary>
		public Peer(NetworkStream stream)
		{
			this.stream = stream;
			Network.KeyExchange(stream, out readRC4, out writeRC4);
		}

		public void Send(byte[] message)
		{
			Network.Write(message, stream, writeRC4);
		}

		public byte[] Receive()
		{
			return Network.Read(stream, readRC4);
		}

		/// <summary>
		/// Initialize が相手側に期待するハンドシェイク。mode は "", "reverse", "transfer"
		/// </summary>
		public void Handshake(string mode, IPEndPoint local)
		{
			Send(new byte[] { 0x61 });
			List<byte> version = new List<byte>(BitConverter.GetBytes(12710));
			version.AddRange(Encoding.Default.GetBytes("Winny Ver2.0b1  "));
			byte[] versionBytes = version.ToArray();
			new RC4(Encoding.Default.GetBytes("98789asj")).Cipher(versionBytes, versionBytes.Length);
			List<byte> message = new List<byte>() { 0x00 };
			message.AddRange(versionBytes);
			Send(message.ToArray());
			writeRC4 = ChangeKey(writeRC4);

			message = new List<byte>() { 0x01 };
			message.AddRange(BitConverter.GetBytes(LineSpeed));
			Send(message.ToArray());
			Send(new byte[] { 0x02, 0x00, 0x00, (byte)(mode == "reverse" ? 1 : 0), (byte)(mode == "transfer" ? 1 : 0) });
			message = new List<byte>() { 0x03 };
			message.AddRange(local.Address.GetAddressBytes());
			message.AddRange(BitConverter.GetBytes(local.Port));
			message.AddRange(new byte[4]); // クラスタワードなし
			Send(message.ToArray());

			// 解析側のハンドシェイク: 0x61, 0x00, (鍵変更) 0x01, 0x02, 0x03
			Receive();
			Receive();
			readRC4 = ChangeKey(readRC4);
			for(int i = 0; i < 3; i++) {
				Receive();
			}
		}

		static RC4 ChangeKey(RC4 rc4)
		{
			byte[] key = rc4.RC4Key;
			for(int i = 1; i < key.Length; i++) {
				key[i] = (byte)(key[i] ^ 0x39);
			}
			return new RC4(key);
		}

		/// <summary>
		/// 04: 他ノード情報の通知
		/// </summary>
		public static byte[] NodeReference(IPAddress address, int port)
		{
			List<byte> message = new List<byte>() { 0x04 };
			message.AddRange(address.GetAddressBytes());
			message.AddRange(BitConverter.GetBytes(port));
			message.AddRange(new byte[5]);
			message.AddRange(BitConverter.GetBytes(LineSpeed));
			message.AddRange(new byte[3]); // クラスタワードなし
			return message.ToArray();
		}

		/// <summary>
		/// 12: 拡散クエリ転送要求(検索条件付き)
		/// </summary>
		public static byte[] QueryRequest(string keywords, int queryID)
		{
			List<byte> message = new List<byte>() { 0x0C };
			message.AddRange(Encoding.Default.GetBytes(keywords));
			message.AddRange(new byte[11]); // トリップなし
			message.AddRange(BitConverter.GetBytes(queryID));
			return message.ToArray();
		}

		public static int Main(string[] args)
		{
			List<string> arguments = new List<string>(args);
			string mode = "";
			if(arguments.Count > 0 && (arguments[0] == "reverse" || arguments[0] == "transfer")) {
				mode = arguments[0];
				arguments.RemoveAt(0);
			}
			int port;
			if(arguments.Count < 2 || !int.TryParse(arguments[1], out port)) {
				Console.Error.WriteLine("usage: Peer.exe [reverse|transfer] HOST PORT [IP:PORT ...] [KEYWORDS ...]");
				return 2;
			}
			using(TcpClient client = new TcpClient(arguments[0], port)) {
				Peer peer = new Peer(client.GetStream());
				peer.Handshake(mode, (IPEndPoint)client.Client.LocalEndPoint);
				Console.WriteLine("handshake done");

				int queryID = 1;
				foreach(string argument in arguments.GetRange(2, arguments.Count - 2)) {
					IPAddress address;
					int nodePort;
					string[] parts = argument.Split(':');
					if(parts.Length == 2 && IPAddress.TryParse(parts[0], out address) && int.TryParse(parts[1], out nodePort)) {
						peer.Send(NodeReference(address, nodePort));
						Console.WriteLine("sent 0x04 {0}", argument);
					} else {
						peer.Send(QueryRequest(argument, queryID++));
						Console.WriteLine("sent 0x0C \"{0}\"", argument);
					}
				}

				DateTime deadline = DateTime.Now.AddSeconds(TimeLimitSeconds);
				while(DateTime.Now < deadline) {
					byte[] message;
					try {
						peer.stream.ReadTimeout = Math.Max(1, (int)(deadline - DateTime.Now).TotalMilliseconds);
						message = peer.Receive();
					} catch(Exception) {
						break;
					}
					if(message != null && message.Length > 0) {
						Console.WriteLine("0x{0:X2} {1} {2}", message[0], message.Length, Utility.ByteArrayToHexString(message));
					}
				}
				Console.WriteLine("closed");
			}
			return 0;
		}
	}
}
