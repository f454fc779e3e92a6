/*
 * Runs a live analyzer against Peer objects that connect over loopback as remote nodes. The tests
 * check how it answers the handshake, diffusion requests, queries, node references and unknown
 * commands, how it forwards searches, and what its grids show. Each test builds a new Analyzer,
 * presses Start and connects one or two peers, from distinct 127.0.0.x addresses when the analyzer
 * has to tell them apart. Every blocking Receive goes through Analyzer.Run so the window keeps
 * pumping messages. Replies are read at fixed offsets of the 0x0D layout that QuerySend builds:
 * command, reply flag, diffusion flag, two bytes, a 4-byte id at 5, the keyword length at 9,
 * keywords, an 11-byte trip, the route count, 6-byte hops and a 16-bit key count.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using WinnyProtocolAnalyzer.Data;
using Xunit;

namespace WinnyProtocolAnalyzer.Tests
{
	public class SessionTests
	{
		/// <summary>
		/// Reads messages until one starts with command and satisfies match.
		/// </summary>
		static byte[] ReceiveUntil(Peer.Peer peer, byte command, Func<byte[], bool> match = null)
		{
			// Messages that don't match are discarded. The loop ends only on a match, or when
			// Run's 60-second limit fails the test.
			return Analyzer.Run(() => {
				while(true) {
					byte[] message = peer.Receive();
					// Empty messages are skipped before byte 0 is read.
					if(message.Length > 0 && message[0] == command && (match == null || match(message))) {
						return message;
					}
				}
			});
		}

		static string Hex(byte[] message)
		{
			return Utility.ByteArrayToHexString(message);
		}

		[Fact]
		public void PeerFinishesHandshakeAndDiffusionQueryRequestIsAnsweredWithKeys()
		{
			using(Analyzer analyzer = new Analyzer()) {
				analyzer.Data.AddKey(Analyzer.NewKey("shared.txt", Analyzer.Hash1));
				analyzer.Start();
				Peer.Peer peer = analyzer.Connect();
				// Waits for the analyzer's own 0x0A before sending one back.
				ReceiveUntil(peer, 0x0A);
				peer.Send(new byte[] { 0x0A });
				byte[] reply = ReceiveUntil(peer, 0x0D);

				// With no keywords, the trip fills bytes 10–20, the route count is at 21 and one
				// hop takes 22–27. The key count is therefore at 28 and must be the single shared
				// key.
				Assert.Equal(1, BitConverter.ToInt16(reply, 28));
				Assert.Contains(Analyzer.Hash1, Hex(reply));
				// The peer shows in the NodeList grid with a line speed of 1000.
				Assert.Contains(analyzer.Grid("NodeList"), row => row.StartsWith("127.0.0.1|") && row.Contains("|1000|"));
				// The message view logs the command in decimal, 10, with its name.
				Assert.Contains(analyzer.Grid("MessageView"), row => row.Contains("10: 拡散クエリ送信要求"));
			}
		}

		[Fact]
		public void NodeReferenceAddsTheNode()
		{
			using(Analyzer analyzer = new Analyzer()) {
				analyzer.Start();
				Peer.Peer peer = analyzer.Connect();
				peer.Send(Peer.Peer.NodeReference(IPAddress.Parse("127.0.0.9"), 7009));
				// Waits until the referenced node shows in the node grid, because the message is
				// handled on the session's thread.
				Analyzer.Pump(() => analyzer.Grid("NodeView").Contains("127.0.0.9|7009"));
				Assert.Contains(analyzer.Grid("NodeList"), row => row.StartsWith("127.0.0.9|7009|False|1000|"));
				Assert.Contains(analyzer.Data.NodeList, node => node.EndPoint.IPAddress == "127.0.0.9" && node.EndPoint.Port == 7009 && node.LineSpeed == 1000f);
			}
		}

		[Fact]
		public void QueryRequestIsAnsweredWithTheMatchingKeys()
		{
			using(Analyzer analyzer = new Analyzer()) {
				analyzer.Data.AddKey(Analyzer.NewKey("alpha movie", Analyzer.Hash1));
				analyzer.Data.AddKey(Analyzer.NewKey("beta music", Analyzer.Hash2));
				analyzer.Start();
				Peer.Peer peer = analyzer.Connect();
				// Query id 77, which the reply has to echo.
				peer.Send(Peer.Peer.QueryRequest("alpha", 77));
				// Filters on byte 1 set, the reply flag, to skip the analyzer's other 0x0D
				// messages.
				byte[] reply = ReceiveUntil(peer, 0x0D, m => m[1] == 0x01);

				Assert.Equal(77, BitConverter.ToInt32(reply, 5));
				// キーワード 5 バイトの後にトリップ 11 バイト, 経路 1 ノード, キー数
				Assert.Equal(new byte[11], new ArraySegment<byte>(reply, 15, 11));
				Assert.Equal(1, reply[26]);
				Assert.Equal(1, BitConverter.ToInt16(reply, 33));
				Assert.Contains(Analyzer.Hash1, Hex(reply));
				Assert.DoesNotContain(Analyzer.Hash2, Hex(reply));
				// QueryList rows pair the source address with the keywords.
				Assert.Contains("127.0.0.1|alpha", analyzer.Grid("QueryList"));
			}
		}

		/// <summary>
		/// One key record as the 0x0D messages carry it.
		/// </summary>
		static byte[] KeyRecord(string name, string hash)
		{
			// Record layout: 4-byte IPv4 address, 2-byte port, six zero bytes, 4-byte length,
			// 16-byte hash, name length, 2-byte checksum, encrypted name, then 12 and 12 zero
			// bytes.
			List<byte> record = new List<byte>(IPAddress.Parse("127.0.0.8").GetAddressBytes());
			record.AddRange(BitConverter.GetBytes((ushort)7008));
			record.AddRange(new byte[6]);
			record.AddRange(BitConverter.GetBytes(4321));
			record.AddRange(Utility.HexStringToByteArray(hash));
			byte[] nameBytes = Encoding.Default.GetBytes(name);
			// The checksum is taken over the plain name before it is encrypted.
			byte[] checksum = BitConverter.GetBytes(Utility.CalculateChecksum(name));
			record.Add((byte)nameBytes.Length);
			record.AddRange(checksum);
			// The name is encrypted in place with RC4, keyed by the checksum's first byte. Its
			// length was already recorded and does not change.
			new RC4(new byte[] { checksum[0] }).Cipher(nameBytes, nameBytes.Length);
			record.AddRange(nameBytes);
			record.AddRange(new byte[11 + 1]);
			record.AddRange(new byte[2 + 4 + 4 + 2]);
			return record.ToArray();
		}

		/// <summary>
		/// A 0x0D query: flags, id, keywords, no trip, the route, then keys.
		/// </summary>
		static byte[] QuerySend(byte reply, byte diffusion, string keywords, IPEndPoint[] route, params byte[][] keys)
		{
			// Command 0x0D, the reply and diffusion flags, then two zero bytes.
			List<byte> message = new List<byte>() { 0x0D, reply, diffusion, 0x00, 0x00 };
			// Every query built here carries id 99.
			message.AddRange(BitConverter.GetBytes(99));
			// One byte of length, so the keywords must encode to at most 255 bytes.
			message.Add((byte)Encoding.Default.GetByteCount(keywords));
			message.AddRange(Encoding.Default.GetBytes(keywords));
			message.AddRange(new byte[11]);
			// Each hop is a 4-byte address and a 2-byte port, preceded by a one-byte count.
			message.Add((byte)route.Length);
			foreach(IPEndPoint hop in route) {
				message.AddRange(hop.Address.GetAddressBytes());
				message.AddRange(BitConverter.GetBytes((ushort)hop.Port));
			}
			// The key count is a 16-bit value, followed by the raw records.
			message.AddRange(BitConverter.GetBytes((short)keys.Length));
			foreach(byte[] key in keys) {
				message.AddRange(key);
			}
			return message.ToArray();
		}

		[Fact]
		public void DiffusionQueryKeysLandInTheData()
		{
			using(Analyzer analyzer = new Analyzer()) {
				analyzer.Start();
				Peer.Peer peer = analyzer.Connect();
				peer.Send(QuerySend(0, 1, "", new[] { new IPEndPoint(IPAddress.Parse("127.0.0.1"), 7100) }, KeyRecord("received file", Analyzer.Hash1)));
				Analyzer.Pump(() => analyzer.Data.KeyList.Count == 1);
				Key key = analyzer.Data.KeyList[0];
				Assert.Equal("127.0.0.8:7008 4321 " + Analyzer.Hash1 + " received file", string.Format("{0}:{1} {2} {3} {4}", key.EndPoint.IPAddress, key.EndPoint.Port, key.Length, key.Hash, key.Name));
				// The file grid is polled separately because it can lag behind the data. Its third
				// column, the trip, is empty.
				Analyzer.Pump(() => analyzer.Grid("FileList").Count == 1);
				Assert.Equal("127.0.0.8|7008||received file|4321|" + Analyzer.Hash1, analyzer.Grid("FileList")[0]);
				// The route's hop is also added as a node.
				Assert.Contains(analyzer.Data.NodeList, node => node.EndPoint.IPAddress == "127.0.0.1" && node.EndPoint.Port == 7100);
			}
		}

		[Fact]
		public void SearchIsForwardedToTheOtherPeerWithTheRouteExtended()
		{
			using(Analyzer analyzer = new Analyzer()) {
				analyzer.Data.AddKey(Analyzer.NewKey("gamma video", Analyzer.Hash1));
				analyzer.Start();
				// Different local addresses keep the two connections apart, so the search has
				// somewhere to go other than back to its source.
				Peer.Peer source = analyzer.Connect("127.0.0.2");
				Peer.Peer other = analyzer.Connect("127.0.0.3");
				source.Send(QuerySend(0, 0, "gamma", new[] { new IPEndPoint(IPAddress.Parse("192.0.2.50"), 7200) }));
				// Matches on keyword length 5 at byte 9 followed by "gamma", to skip other 0x0D
				// traffic.
				byte[] forwarded = ReceiveUntil(other, 0x0D, m => m[9] == 5 && Encoding.Default.GetString(m, 10, 5) == "gamma");

				// 転送: 応答フラグなし, 経路は2ノード (直前のノードは接続元のアドレス), キーは一致したもの
				Assert.Equal(0, forwarded[1]);
				// With five keyword bytes the route count is at 26. It is now two: the one hop
				// sent plus one added.
				Assert.Equal(2, forwarded[26]);
				Assert.Equal("7F000002", Hex(forwarded).Substring(27 * 2, 8));
				// 27 + 6 + 4 = 37 is the port of the second hop, which is expected to be the
				// analyzer's listening port.
				Assert.Equal(analyzer.Port, BitConverter.ToUInt16(forwarded, 27 + 6 + 4));
				// After two 6-byte hops the key count sits at 27 + 12 = 39, and it counts the one
				// local key that matches.
				Assert.Equal(1, BitConverter.ToInt16(forwarded, 27 + 12));
				Assert.Contains(Analyzer.Hash1, Hex(forwarded));
				Assert.Contains("127.0.0.2|gamma", analyzer.Grid("QueryList"));
			}
		}

		[Fact]
		public void SearchAtTheRouteLimitIsAnsweredAndAReplyToThisNodeIsNotForwarded()
		{
			using(Analyzer analyzer = new Analyzer()) {
				analyzer.Data.AddKey(Analyzer.NewKey("gamma video", Analyzer.Hash1));
				analyzer.Start();
				Peer.Peer source = analyzer.Connect("127.0.0.2");
				// Seven hops, so the analyzer answers the search itself instead of forwarding it.
				List<IPEndPoint> route = new List<IPEndPoint>();
				for(int i = 1; i <= 7; i++) {
					route.Add(new IPEndPoint(IPAddress.Parse("192.0.2." + i), 7200));
				}
				source.Send(QuerySend(0, 0, "gamma", route.ToArray()));
				byte[] reply = ReceiveUntil(source, 0x0D, m => m[1] == 0x01);
				// The reply's route holds the seven hops plus one added: 8.
				Assert.Equal(8, reply[26]);
				Assert.Contains(Analyzer.Hash1, Hex(reply));

				// 経路の先頭が自ノードの応答: 転送先はなく, 接続は続く
				source.Send(QuerySend(1, 0, "gamma", new[] { new IPEndPoint(IPAddress.Loopback, analyzer.Port), route[0] }));
				// A diffusion reply (byte 2 = 1) to this 0x0A proves the connection outlived the
				// reply above.
				source.Send(new byte[] { 0x0A });
				ReceiveUntil(source, 0x0D, m => m[2] == 0x01);
			}
		}

		[Fact]
		public void QueuedSearchesAreSentOnceEach()
		{
			using(Analyzer analyzer = new Analyzer()) {
				analyzer.Start();
				Peer.Peer source = analyzer.Connect("127.0.0.2");
				IPEndPoint[] route = { new IPEndPoint(IPAddress.Parse("192.0.2.50"), 7200) };
				// Both searches arrive while no other peer is connected, so they are held.
				source.Send(QuerySend(0, 0, "gamma", route));
				source.Send(QuerySend(0, 0, "delta", route));
				// Waits until the second search has been logged before the other peer connects.
				Analyzer.Pump(() => analyzer.Grid("QueryList").Contains("127.0.0.2|delta"));
				Peer.Peer other = analyzer.Connect("127.0.0.3");
				// Sleeps 1.5 seconds on a worker thread while the window pumps, giving the
				// analyzer time to send to the new peer.
				Analyzer.Run(() => { Thread.Sleep(1500); return 0; });
				other.Send(new byte[] { 0x0A });
				// 拡散クエリ(応答)までに届いたもの: 送信要求と, 検索が一度ずつ
				List<string> received = Analyzer.Run(() => {
					List<string> messages = new List<string>();
					// Collects messages until the diffusion reply. A 0x0D is recorded by its
					// keywords, anything else by its command in hex.
					for(byte[] m = other.Receive(); !(m[0] == 0x0D && m[2] == 0x01); m = other.Receive()) {
						messages.Add(m[0] == 0x0D ? Encoding.Default.GetString(m, 10, m[9]) : m[0].ToString("X2"));
					}
					return messages;
				});
				// Each held search arrives once, in order, after the analyzer's 0x0A.
				Assert.Equal(new[] { "0A", "gamma", "delta" }, received);
			}
		}

		[Theory]
		[InlineData("reverse", 0x1F)]
		[InlineData("transfer", 0x20)]
		public void ReverseOrTransferRequestIsAnsweredAndClosed(string mode, byte answer)
		{
			using(Analyzer analyzer = new Analyzer()) {
				analyzer.Start();
				// The mode passed to Handshake picks the kind of connection requested.
				Peer.Peer peer = analyzer.Connect(mode: mode);
				// A single-byte answer, after which the next Receive must fail because the
				// analyzer has closed the connection.
				Assert.Equal(new byte[] { answer }, Analyzer.Run(() => peer.Receive()));
				Assert.ThrowsAny<Exception>(() => Analyzer.Run(() => peer.Receive()));
			}
		}

		[Fact]
		public void UnknownCommandClosesTheConnection()
		{
			using(Analyzer analyzer = new Analyzer()) {
				analyzer.Start();
				Peer.Peer peer = analyzer.Connect();
				ReceiveUntil(peer, 0x0A);
				// 0x7F is a command the analyzer does not handle.
				peer.Send(new byte[] { 0x7F });
				Assert.ThrowsAny<Exception>(() => Analyzer.Run(() => peer.Receive()));
				// The message view logs the command in decimal, 127, with the disconnection note.
				Assert.Contains(analyzer.Grid("MessageView"), row => row.EndsWith("|127|(コネクションを切断します)"));
			}
		}

		[Fact]
		public void KeywordSearchSkipsADisabledKeyword()
		{
			// The disabled keyword comes first, so a search sent for it would arrive before the
			// enabled one.
			using(Analyzer analyzer = new Analyzer(s => {
				s.Keywords.Add(new Keyword() { Enable = false, Keywords = "aaa" });
				s.Keywords.Add(new Keyword() { Enable = true, Keywords = "bbb" });
			})) {
				analyzer.Start();
				Peer.Peer peer = analyzer.Connect();
				// The analyzer's own search on connect has byte 2 = 0, not a diffusion message.
				byte[] search = ReceiveUntil(peer, 0x0D, m => m[2] == 0x00);
				// The keywords start at byte 10, their length at byte 9, and only the enabled
				// "bbb" is sent.
				Assert.Equal("bbb", Encoding.Default.GetString(search, 10, search[9]));
			}
		}
	}
}
