/*
 * Runs a crawler for a peer-to-peer network inside a Windows Forms window. A server thread accepts
 * inbound connections and a client thread dials nodes from the stored node list. Both paths do a
 * key exchange, then Protocol runs Initialize and, if that succeeds, Communication on the
 * connection's own callback thread. Communication decodes peer commands, records nodes and keys in
 * the shared Data store, answers queries, forwards diffusion queries through queryQueue, and sends
 * searches built from the configured cluster words and keywords. The analyzing flag gates every
 * worker loop, and connections, guarded by connectionsLock, keeps two links to one address from
 * being dialled. Grid updates from worker threads are passed to the UI thread through Invoke
 * wrappers; settings and data are loaded in MainWindow_Load and saved in MainWindow_FormClosing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;

using WinnyProtocolAnalyzer.Data;

namespace WinnyProtocolAnalyzer
{
	/// <summary>
	/// The form holds all crawler state, so every connection thread, the timer callback and the UI
	/// thread work on these same fields.
	/// </summary>
	public class MainWindow : System.Windows.Forms.Form
	{
		/// <summary>
		/// Start sets this and Stop clears it. Client, Server, Communication and the key loop in
		/// ProcessQuery all poll it, so clearing it ends those loops at their next check, not at
		/// once.
		/// </summary>
		bool analyzing;

		#region Data

		/// <summary>
		/// Created in MainWindow_Load and null until then; StartButton_Click and every worker
		/// thread depend on Load having run first.
		/// </summary>
		Data.Data Data;

		#endregion

		#region Event

		/// <summary>
		/// ClientCallback sets this once a connect succeeds, so Client stops waiting early; if a
		/// connect fails or is slow, Client's wait simply times out after one second.
		/// </summary>
		private AutoResetEvent clientEvent = new AutoResetEvent(false);

		#endregion

		#region 呼び出し時引数

		/// <summary>
		/// Cleared in MainWindow_FormClosing so that a running LoadNodes stops reading lines and
		/// leaves the UI alone while the form is torn down.
		/// </summary>
		bool enable = true;

		#endregion

		#region Globals

		/// <summary>
		/// CreateDiffusionQuery and CreateQuery post-increment this, so each locally built query
		/// carries a new ID; replies echo the requester's ID instead.
		/// </summary>
		int iQueryID;
		/// <summary>
		/// Round-robin index into Data.NodeList used only by Client; it wraps back to 0 once it
		/// reaches the list's count.
		/// </summary>
		int iClientNodeCount;
		/// <summary>
		/// Set by the first Initialize call to the first non-IPv6 address of this host and kept
		/// afterwards; the query builders append it as this node's route entry.
		/// </summary>
		IPAddress localIPAddress;

		#endregion

		#region Settings

		/// <summary>
		/// Loaded from Settings.xml in MainWindow_Load, passed by ref to the settings dialog, and
		/// written back when the form closes.
		/// </summary>
		Settings settings;

		#endregion

		#region Connection

		/// <summary>
		/// Server replaces this whenever there is no listener or the configured port differs from
		/// the bound port.
		/// </summary>
		TcpListener listener;

		/// <summary>
		/// End points with a live session, inbound or outbound. Client will not dial an address
		/// already listed here, and it stops dialling while the count is at settings.Connections.
		/// </summary>
		List<EndPoint> connections = new List<EndPoint>();

		/// <summary>
		/// Forwarded queries that wait for a connection to a matching destination. Communication
		/// sends and removes them, and QueryQueueControl drops any older than five minutes.
		/// </summary>
		List<Query> queryQueue = new List<Query>();

		/// <summary>
		/// Guards queryQueue across the connection threads and the timer callback.
		/// </summary>
		object queryQueueLock = new object();

		/// <summary>
		/// Created by the first Start only; it fires QueryQueueControl every 60 seconds and is not
		/// recreated on later starts.
		/// </summary>
		System.Threading.Timer queryQueueTimer;

		/// <summary>
		/// Client takes the reader side to test for an address; ClientCallback and ListenerCallback
		/// take the writer side to add and remove end points.
		/// </summary>
		ReaderWriterLock connectionsLock = new ReaderWriterLock();

		#endregion

		public MainWindow()
		{
			// コンポーネントの初期化
			InitializeComponent();
			// ハンドルの作成（Load で起動するスレッドが Invoke を経てコントロールを操作するように）
			CreateHandle();
		}

		#region クライアント

		/// <summary>
		/// クライアント動作
		/// 
		/// クライアントタスクのエントリポイント
		/// </summary>
		/// <param name="obj"></param>
		private void Client(object obj)
		{
			// Each pass sleeps 100 ms, then picks the next node in round-robin order and starts
			// one asynchronous connect. A pass is skipped when the connection cap is reached or
			// that IP is already connected.
			while(analyzing) {
				Thread.Sleep(100);
				try {
					EndPoint EndPoint = null;

					// コネクション数
					if(connections.Count >= this.settings.Connections) {
						// At the cap, wait a further second before checking again.
						Thread.Sleep(1000);
						continue;
					}

					// 同一IPアドレスへの同時接続回避のためのコネクションリスト参照
					EndPoint = this.Data.NodeList[iClientNodeCount++].EndPoint;
					// The wrap happens after the post-increment. With 3 nodes, indexes 0, 1 and 2
					// are used, then the counter resets so the next pass uses index 0 again.
					if(iClientNodeCount >= this.Data.NodeList.Count) {
						iClientNodeCount = 0;
					}
					// Nodes are compared by IPAddress string only, so a second node on the same
					// host but on another port is skipped as well.
					try {
						connectionsLock.AcquireReaderLock(Timeout.Infinite);
						if(connections.Exists(delegate(EndPoint End) {
							if(EndPoint.IPAddress == End.IPAddress) {
								return true;
							}
							return false;
						})) {
							// The continue still runs the finally below, so the reader lock is
							// released before the next pass.
							continue;
						}
					} finally {
						connectionsLock.ReleaseReaderLock();
					}

					// The end point and the TcpClient travel to ClientCallback in an object array.
					// The wait holds this loop for at most one second per dial, after which the
					// next node may be dialled while this connect is still pending.
					try {
						TcpClient client = new TcpClient();
						client.BeginConnect(EndPoint.Point, EndPoint.Port, new AsyncCallback(ClientCallback), new object[] { EndPoint, client });
						clientEvent.WaitOne(1000);
					} catch(Exception) {
					}
				} catch(Exception) {
				}
			}
		}

		/// <summary>
		/// Runs when the connect completes. The end point goes into connections only after
		/// EndConnect succeeds; Client is then woken, the whole session runs on this callback
		/// thread, and the end point is removed when the session ends.
		/// </summary>
		private void ClientCallback(IAsyncResult ar)
		{
			// 非同期通信終了処理
			try {
				EndPoint EndPoint = (EndPoint)((object[])ar.AsyncState)[0];
				TcpClient client = (TcpClient)((object[])ar.AsyncState)[1];
				// Throws when the connect failed; the outer catch then closes the client, and
				// nothing was added to connections.
				client.EndConnect(ar);
				try {
					connectionsLock.AcquireWriterLock(Timeout.Infinite);
					connections.Add(EndPoint);
				} finally {
					connectionsLock.ReleaseWriterLock();
				}
				// Signalled before the session starts, because Protocol blocks until the
				// connection ends.
				clientEvent.Set();
				try {
					using(NetworkStream nwStream = client.GetStream()) {
						RC4 readRC4, writeRC4;
						// Key exchange yields separate read and write cipher states; Initialize
						// may replace both through its ref parameters.
						Network.KeyExchange(nwStream, out readRC4, out writeRC4);
						this.Protocol(EndPoint, nwStream, readRC4, writeRC4);
					}
				} catch(Exception) {
				} finally {
					// Runs however the session ended, so Client may dial this address again.
					try {
						connectionsLock.AcquireWriterLock(Timeout.Infinite);
						connections.Remove(EndPoint);
					} finally {
						connectionsLock.ReleaseWriterLock();
					}
				}
			} catch {
				((TcpClient)((object[])ar.AsyncState)[1]).Close();
			}
		}

		/// <summary>
		/// コネクション切断
		/// </summary>
		/// <param name="stream">ストリーム</param>
		/// <param name="result">初期化結果</param>
		/// <param name="writeRC4">送信暗号化鍵</param>
		private void CloseConnection(NetworkStream stream, InitializeResult result, RC4 writeRC4)
		{
			// Normal sends nothing, because Protocol only calls this for other results. Reverse
			// and Transfer each send one command byte before the caller's using block disposes the
			// stream. Any other result, including Error, sends nothing.
			switch(result) {
				case InitializeResult.Normal:
					// 何もしない
					break;
				case InitializeResult.Reverse:
					Network.Write(new List<byte>() { 0x1F }.ToArray(), stream, writeRC4);
					break;
				case InitializeResult.Transfer:
					Network.Write(new List<byte>() { 0x20 }.ToArray(), stream, writeRC4);
					break;
			}
		}

		/// <summary>
		/// 通信
		/// </summary>
		/// <param name="remoteNode">接続先ノード</param>
		/// <param name="stream">ストリーム</param>
		/// <param name="readRC4">受信暗号化鍵</param>
		/// <param name="writeRC4">送信暗号化鍵</param>
		private void Communication(Node remoteNode, NetworkStream stream, RC4 readRC4, RC4 writeRC4)
		{
			// Track this connection's place in the configured searches; one search at most is sent
			// per pass of the loop below.
			int iKeywordCount = 0;
			int iClusterCount = 0;
			// Start of the 30-second timer that repeats the one-byte request sent just below.
			DateTime lastRequest = DateTime.Now;

			// 拡散クエリ送信要求
			Network.Write(new List<byte>() { 0x0A }.ToArray(), stream, writeRC4);

			try {
				// Each pass sleeps 500 ms and handles waiting messages. It then flushes queued
				// queries meant for this peer, repeats the opening request every 30 seconds, and
				// sends one search.
				while(analyzing) {
					Thread.Sleep(500);

					// Node-reference messages end with continue and so are drained back to back.
					// Every other command breaks out of the switch and then out of this loop, so
					// only one such message is handled per pass.
					while(stream.DataAvailable) {
						int iOffset = 0;
						byte[] buffer = Network.Read(stream, readRC4);
						// The first byte is the command; iOffset then points at the payload.
						Command command = (Command)System.Buffer.GetByte(buffer, iOffset++);
						switch(command) {
							// Payload layout: a 4-byte address, a 4-byte port, 4 bytes and then 1
							// byte that are skipped, a 4-byte float line speed, three length
							// bytes, then the three cluster words back to back. For example,
							// lengths 3, 0 and 5 read bytes 21 to 23, no bytes, and bytes 24 to
							// 28.
							case Command.NodeReference: {
								Node node = new Node();
								// On a little-endian machine, IPAddress built from the UInt32
								// keeps the wire byte order as the dotted order, so the bytes 7F
								// 00 00 01 give 127.0.0.1.
								node.EndPoint.IPAddress = new IPAddress(BitConverter.ToUInt32(buffer, iOffset)).ToString();
								// Point is the display name: a reverse-resolved name when either
								// reverse setting is on, otherwise the plain address.
								node.EndPoint.Point = ((this.settings.ReverseResolution == true) || (this.settings.ReverseResolutionOnlyForNode == true)) ? Domains.GetNodeEndPoint(node.EndPoint.IPAddress, true) : node.EndPoint.IPAddress;
								iOffset += 4;
								node.EndPoint.Port = BitConverter.ToInt32(buffer, iOffset);
								iOffset += 4;
								iOffset += 4;
								iOffset++;
								node.LineSpeed = BitConverter.ToSingle(buffer, iOffset);
								iOffset += 4;
								int[] Clusters = new int[3];
								for(int i = 0; i < Clusters.Length; i++) {
									Clusters[i] = System.Buffer.GetByte(buffer, iOffset++);
								}
								for(int i = 0; i < Clusters.Length; i++) {
									node.ClusterWords[i] = Encoding.Default.GetString(buffer, iOffset, Clusters[i]);
									iOffset += Clusters[i];
								}
								// The node is stored first and then shown; continue goes straight
								// on to the next waiting message.
								this.Data.AddNode(node);
								this.AddNodeList(node);
								AddMessageView(remoteNode.EndPoint.Point, "04: 他ノード情報の通知", string.Format("{0}:{1}, {2:N1}", node.EndPoint.Point, node.EndPoint.Port, node.LineSpeed));
								this.AddNodeView(node.EndPoint);
								continue;
							}
							case Command.DiffusionQueryRequest: {
								AddMessageView(remoteNode.EndPoint.Point, "10: 拡散クエリ送信要求", "");
								// The reply is sized by the peer's line speed, which Initialize
								// recorded; see CreateDiffusionQuery for the scaling.
								byte[] diffusionQuery = CreateDiffusionQuery(remoteNode.LineSpeed);
								Network.Write(diffusionQuery, stream, writeRC4);
								break;
							}
							case Command.QueryRequest: {
								// The keywords fill everything between the command byte and a
								// fixed 15-byte tail, which holds the 11-byte trip field and the
								// 4-byte query ID. For example, a 30-byte message gives 30 - (1 +
								// 15) = 14 keyword bytes, at offsets 1 to 14.
								string strKeywords = Encoding.Default.GetString(buffer, iOffset, buffer.Length - (iOffset + 11 + 4));
								iOffset += buffer.Length - (iOffset + 11 + 4);
								string strTrip;
								// A zero first byte means no trip; otherwise the first 10 bytes of
								// the 11-byte field are taken as the trip.
								if(buffer[iOffset] != 0) {
									strTrip = Encoding.Default.GetString(buffer, iOffset, 10);
								} else {
									strTrip = "";
								}
								iOffset += 11;
								// The requester's query ID is echoed in the reply built below.
								int iRequestQueryID = BitConverter.ToInt32(buffer, iOffset);
								iOffset += 4;
								AddMessageView(remoteNode.EndPoint.Point, "12: 拡散クエリ転送要求(検索条件付き)", string.Format("キーワード: \"{0}\"", strKeywords));
								AddQueryList(remoteNode.EndPoint.Point, strKeywords);
								byte[] queryReply = CreateQueryReply(strKeywords, strTrip, iRequestQueryID);
								Network.Write(queryReply, stream, writeRC4);
								break;
							}
							// Four flag bytes follow the command. Only a zero second flag is
							// parsed and forwarded here; any other value hands the whole message
							// to ProcessQuery on a new thread.
							case Command.QuerySend: {
								int iReply = buffer[iOffset++];
								int iDiffusion = buffer[iOffset++];
								int iFlag3 = buffer[iOffset++];
								int iFlag4 = buffer[iOffset++];
								if(iDiffusion == 0) {
									// forwardQuery is rebuilt field by field in the incoming
									// order, so the forwarded copy keeps the flags, ID, keywords
									// and trip while its route and key list are changed.
									List<byte> forwardQuery = new List<byte>();
									forwardQuery.Add(0x0D);
									forwardQuery.Add((byte)iReply);
									forwardQuery.Add((byte)iDiffusion);
									forwardQuery.Add((byte)iFlag3);
									forwardQuery.Add((byte)iFlag4);
									int iForwardQueryID = BitConverter.ToInt32(buffer, iOffset);
									forwardQuery.AddRange(BitConverter.GetBytes(iForwardQueryID));
									iOffset += 4;
									int iKeywordsLength = buffer[iOffset++];
									forwardQuery.Add((byte)iKeywordsLength);
									string strKeywords = Encoding.Default.GetString(buffer, iOffset, iKeywordsLength);
									forwardQuery.AddRange(Encoding.Default.GetBytes(strKeywords));
									iOffset += iKeywordsLength;
									string strTrip;
									// A present trip is copied as 10 bytes plus a zero and an
									// absent one as 11 zeros, so the output field is always 11
									// bytes.
									if(buffer[iOffset] != 0) {
										strTrip = Encoding.Default.GetString(buffer, iOffset, 10);
										forwardQuery.AddRange(Encoding.Default.GetBytes(strTrip));
										forwardQuery.Add(0x00);
									} else {
										strTrip = "";
										forwardQuery.AddRange(new byte[11]);
									}
									iOffset += 11;
									AddQueryList(remoteNode.EndPoint.Point, strKeywords);

									EndPoint destination = new EndPoint();
									// With a zero reply flag the route is extended with this
									// node's own entry. Otherwise the route is searched for the
									// hop just before this node, to use as the destination.
									if(iReply == 0) {
										// Each route entry is a 4-byte address and a 2-byte port;
										// the count written out is one higher than the count read.
										int iRouteCount = buffer[iOffset++];
										forwardQuery.Add((byte)(iRouteCount + 1));
										// All entries but the last are copied as received and
										// recorded as nodes. For example, a count of 3 copies two
										// entries here, and the third is handled just below.
										for(int i = 0; i < iRouteCount - 1; i++) {
											IPAddress routeAddress = new IPAddress(BitConverter.ToUInt32(buffer, iOffset));
											forwardQuery.AddRange(routeAddress.GetAddressBytes());
											iOffset += 4;
											int iRoutePort = BitConverter.ToUInt16(buffer, iOffset);
											forwardQuery.AddRange(BitConverter.GetBytes((ushort)iRoutePort));
											iOffset += 2;
											EndPoint routeEndPoint = new EndPoint(routeAddress, iRoutePort, ((this.settings.ReverseResolution == true) || (this.settings.ReverseResolutionOnlyForNode == true)));
											this.AddNodeView(routeEndPoint);
											this.Data.AddNode(new Node(routeEndPoint));
										}
										// 直前のノードは接続先のアドレスで置き換え
										forwardQuery.AddRange(IPAddress.Parse(remoteNode.EndPoint.IPAddress).GetAddressBytes());
										// The last entry's address bytes are skipped. Its port is
										// read only to record the node, and the connected peer's
										// own port is written in its place.
										iOffset += 4;
										int iLastPort = BitConverter.ToUInt16(buffer, iOffset);
										forwardQuery.AddRange(BitConverter.GetBytes((ushort)remoteNode.EndPoint.Port));
										iOffset += 2;
										EndPoint lastEndPoint = new EndPoint(remoteNode.EndPoint.IPAddress, iLastPort, ((this.settings.ReverseResolution == true) || (this.settings.ReverseResolutionOnlyForNode == true)));
										this.AddNodeView(lastEndPoint);
										this.Data.AddNode(new Node(lastEndPoint));
										// Below 7 entries this node is appended and the
										// destination stays the default-constructed EndPoint. At 7
										// or more, the flag byte at index 1 is set to 1 and the
										// query is addressed back to this peer.
										if(iRouteCount < 7) {
											forwardQuery.AddRange(this.localIPAddress.GetAddressBytes());
											forwardQuery.AddRange(BitConverter.GetBytes((ushort)this.settings.Port));
										} else {
											// 応答として返送
											forwardQuery[1] = 0x01;
											forwardQuery.AddRange(this.localIPAddress.GetAddressBytes());
											forwardQuery.AddRange(BitConverter.GetBytes((ushort)this.settings.Port));
											destination = remoteNode.EndPoint;
										}
									} else {
										// Here the received route entries are copied unchanged
										// after the incremented count.
										int iRouteCount = buffer[iOffset++];
										forwardQuery.Add((byte)(iRouteCount + 1));
										EndPoint previousEndPoint = null;
										for(int i = 0; i < iRouteCount; i++) {
											IPAddress routeAddress = new IPAddress(BitConverter.ToUInt32(buffer, iOffset));
											forwardQuery.AddRange(routeAddress.GetAddressBytes());
											iOffset += 4;
											int iRoutePort = BitConverter.ToUInt16(buffer, iOffset);
											forwardQuery.AddRange(BitConverter.GetBytes((ushort)iRoutePort));
											iOffset += 2;
											// The match is by port only. For a route A, B, self, B
											// is remembered and the self entry then makes B the
											// destination. If the first entry matches,
											// previousEndPoint is still null and nothing is
											// queued.
											if(iRoutePort == this.settings.Port) {
												destination = previousEndPoint;
											} else {
												previousEndPoint = new EndPoint(routeAddress, iRoutePort, ((this.settings.ReverseResolution == true) || (this.settings.ReverseResolutionOnlyForNode == true)));
												this.AddNodeView(previousEndPoint);
												this.Data.AddNode(new Node(previousEndPoint));
											}
										}
									}

									// Key count of the incoming query. Its key records, if there
									// are any, are parsed by ProcessQuery from a copy of the
									// remaining bytes.
									int iKeyCount = BitConverter.ToInt16(buffer, iOffset);
									iOffset += 2;
									if(iKeyCount != 0) {
										byte[] keyBuffer = new byte[buffer.Length - iOffset];
										System.Buffer.BlockCopy(buffer, iOffset, keyBuffer, 0, keyBuffer.Length);
										this.ProcessQuery(remoteNode.EndPoint, keyBuffer, iKeyCount);
									}

									// Local keys matching the keywords and trip are appended as
									// this node's contribution, in the same per-key layout that
									// CreateDiffusionQuery writes.
									List<Key> keyList = this.Data.GetKey(strKeywords, strTrip);
									forwardQuery.AddRange(BitConverter.GetBytes((short)keyList.Count));
									for(int i = 0; i < keyList.Count; i++) {
										forwardQuery.AddRange(IPAddress.Parse(keyList[i].EndPoint.IPAddress).GetAddressBytes());
										forwardQuery.AddRange(BitConverter.GetBytes((ushort)keyList[i].EndPoint.Port));
										forwardQuery.AddRange(new byte[4]);
										forwardQuery.AddRange(new byte[2]);
										forwardQuery.AddRange(BitConverter.GetBytes(keyList[i].Length));
										forwardQuery.AddRange(Utility.HexStringToByteArray(keyList[i].Hash));
										forwardQuery.Add((byte)Encoding.Default.GetByteCount(keyList[i].Name));
										byte[] checksumBytes = BitConverter.GetBytes(Utility.CalculateChecksum(keyList[i].Name));
										forwardQuery.AddRange(checksumBytes);
										byte[] nameBytes = Encoding.Default.GetBytes(keyList[i].Name);
										RC4 rc4 = new RC4(new byte[] { checksumBytes[0] });
										rc4.Cipher(nameBytes, nameBytes.Length);
										forwardQuery.AddRange(nameBytes);
										if(string.IsNullOrEmpty(keyList[i].Trip)) {
											forwardQuery.AddRange(new byte[11]);
										} else {
											forwardQuery.AddRange(Encoding.Default.GetBytes(keyList[i].Trip));
											forwardQuery.Add(0x00);
										}
										forwardQuery.Add(0x00);
										forwardQuery.AddRange(BitConverter.GetBytes((short)1500));
										forwardQuery.AddRange(BitConverter.GetBytes(0));
										forwardQuery.AddRange(BitConverter.GetBytes(Utility.UnixTime(DateTime.Now)));
										forwardQuery.Add(0x00);
										forwardQuery.Add(0x05);
									}

									// 経路の先頭が自ノードの応答は転送先がないため送らない
									if(destination != null) {
										// Queued instead of written here, so that the send loop
										// below can deliver it on the destination's connection.
										lock(queryQueueLock) {
											queryQueue.Add(new Query(remoteNode.EndPoint, destination, forwardQuery.ToArray()));
										}
									}
									// Logged for every QuerySend with a zero second flag, whether
									// or not anything was queued.
									AddMessageView(remoteNode.EndPoint.Point, "13: クエリ送信", string.Format("キーワード: {0}, トリップ: {1}, キー数: {2}", strKeywords, strTrip, iKeyCount));
									break;
								}
								// A non-zero second flag: ProcessQuery(object) parses the message
								// from its start on its own thread, so this loop is not held up.
								Thread processQueryThread = new Thread(new ParameterizedThreadStart(ProcessQuery));
								processQueryThread.Name = "Process Query Thread";
								processQueryThread.Start(new object[] { remoteNode.EndPoint, buffer });
								break;
							}
							default:
								// Any unhandled command is logged by its number and ends the
								// session; returning lets Protocol's finally reset this node's
								// row.
								AddMessageView(remoteNode.EndPoint.Point, ((byte)command).ToString(), "(コネクションを切断します)");
								return;
						}
						// Leaves the inner loop after one message that is not a node reference.
						break;
					}

					// キューに溜まったクエリの送信
					if(queryQueue.Count != 0) {
						List<Query> sentQueries = new List<Query>();
						lock(queryQueueLock) {
							foreach(Query Query in queryQueue) {
								if((Query.Destination.IPAddress == remoteNode.EndPoint.IPAddress) ||
									((Query.Destination.Point == "") && (Query.Destination.IPAddress == "") && (Query.Source.IPAddress != remoteNode.EndPoint.IPAddress))) {
									sentQueries.Add(Query);
									Network.Write(Query.Data, stream, writeRC4);
								}
							}
							queryQueue.RemoveAll(sentQueries.Contains);
						}
					}

					// Repeats the opening one-byte request every 30 seconds.
					if((DateTime.Now - lastRequest).TotalSeconds >= 30) {
						Network.Write(new List<byte>() { 0x0A }.ToArray(), stream, writeRC4);
						lastRequest = DateTime.Now;
					}

					// クラスタワード・キーワードによる検索
					if((iClusterCount < 3) && (string.IsNullOrEmpty(this.settings.ClusterWords[iClusterCount]) == false)) {
						// Searches are always sent with an empty trip.
						Network.Write(CreateQuery(this.settings.ClusterWords[iClusterCount++], ""), stream, writeRC4);
						if((iClusterCount >= 3) || (iClusterCount >= this.settings.ClusterWords.Length)) {
							iKeywordCount = 0;
						}
					} else if((this.settings.Keywords.Count != 0) && (iKeywordCount < this.settings.Keywords.Count)) {
						if(this.settings.Keywords[iKeywordCount].Enable) {
							Network.Write(CreateQuery(this.settings.Keywords[iKeywordCount].Keywords, ""), stream, writeRC4);
						}
						iKeywordCount++;
						if(iKeywordCount <= this.settings.Keywords.Count) {
							iClusterCount = 0;
						}
					}
				}
			} catch(Exception) {
			}
		}

		/// <summary>
		/// 拡散クエリ作成
		/// </summary>
		/// <param name="lineSpeed">接続先の回線速度</param>
		/// <returns>クエリ</returns>
		private byte[] CreateDiffusionQuery(float lineSpeed)
		{
			// Header: the command byte, four flag bytes with the second set to 1, a new query ID,
			// a zero keyword length and 11 zero trip bytes. A one-entry route follows, holding
			// this node's address and port.
			List<byte> query = new List<byte>();
			query.Add(0x0D);
			query.Add(0x00);
			query.Add(0x01);
			query.Add(0x00);
			query.Add(0x00);
			query.AddRange(BitConverter.GetBytes(iQueryID++));
			query.Add(0x00);
			query.AddRange(new byte[11]);
			query.Add(0x01);
			query.AddRange(this.localIPAddress.GetAddressBytes());
			query.AddRange(BitConverter.GetBytes((ushort)this.settings.Port));

			// The key budget scales with the peer's line speed: a speed of 100 gives 100 / 40 *
			// 120 = 300 keys. If the peer is faster than the local setting, a budget under 1200 is
			// raised to 1200. A budget of 3000 or more, such as speed 1000 giving 3000, is cut to
			// 2001.
			int iKeyCount = (int)(lineSpeed / 40f * 120f);
			if((iKeyCount < 1200) && (lineSpeed > this.settings.LineSpeed)) {
				iKeyCount = 1200;
			}
			if(iKeyCount >= 3000) {
				iKeyCount = 2001;
			}
			List<Key> keyList = this.Data.GetKey(iKeyCount);
			// The count field holds the number GetKey returned, which can be below the budget.
			query.AddRange(BitConverter.GetBytes((short)keyList.Count));
			for(int i = 0; i < keyList.Count; i++) {
				// Per key: a 4-byte address, a 2-byte port, 6 zero bytes, a 4-byte length, and the
				// hash bytes decoded from the hex string. Then come the name length, the checksum
				// bytes, the name and the 11-byte trip, followed by a zero, 1500 as a short, a
				// zero int, the current Unix time and two trailing bytes.
				query.AddRange(IPAddress.Parse(keyList[i].EndPoint.IPAddress).GetAddressBytes());
				query.AddRange(BitConverter.GetBytes((short)keyList[i].EndPoint.Port));
				query.AddRange(new byte[4]);
				query.AddRange(new byte[2]);
				query.AddRange(BitConverter.GetBytes(keyList[i].Length));
				query.AddRange(Utility.HexStringToByteArray(keyList[i].Hash));
				// The name length is the byte count in the default encoding, stored in one byte.
				query.Add((byte)Encoding.Default.GetByteCount(keyList[i].Name));
				byte[] checksumBytes = BitConverter.GetBytes(Utility.CalculateChecksum(keyList[i].Name));
				query.AddRange(checksumBytes);
				byte[] nameBytes = Encoding.Default.GetBytes(keyList[i].Name);
				// The name is ciphered with a one-byte key taken from the first checksum byte.
				// ProcessQuery reads that same byte back as its key.
				RC4 rc4 = new RC4(new byte[] { checksumBytes[0] });
				rc4.Cipher(nameBytes, nameBytes.Length);
				query.AddRange(nameBytes);
				// An empty trip becomes 11 zeros; otherwise the text is written with a terminating
				// zero, which fills 11 bytes when the trip is 10 bytes long.
				if(string.IsNullOrEmpty(keyList[i].Trip)) {
					query.AddRange(new byte[11]);
				} else {
					query.AddRange(Encoding.Default.GetBytes(keyList[i].Trip));
					query.Add(0x00);
				}
				query.Add(0x00);
				query.AddRange(BitConverter.GetBytes((short)1500));
				query.AddRange(BitConverter.GetBytes(0));
				query.AddRange(BitConverter.GetBytes(Utility.UnixTime(DateTime.Now)));
				query.Add(0x00);
				query.Add(0x05);
			}
			return query.ToArray();
		}

		/// <summary>
		/// 検索クエリ作成
		/// </summary>
		/// <param name="sKeywords">キーワード</param>
		/// <param name="sTrip">トリップ</param>
		/// <returns>クエリ</returns>
		private byte[] CreateQuery(string sKeywords, string sTrip)
		{
			// Search request: all flags zero, a new ID, the keyword length and bytes, and the trip
			// field. Then come a one-entry route with this node and a zero key count, so the
			// request carries no keys.
			List<byte> query = new List<byte>();
			query.Add(0x0D);
			query.Add(0x00);
			query.Add(0x00);
			query.Add(0x00);
			query.Add(0x00);
			query.AddRange(BitConverter.GetBytes(iQueryID++));
			// The keyword length is the encoded byte count, written before the bytes themselves.
			query.Add((byte)Encoding.Default.GetByteCount(sKeywords));
			query.AddRange(Encoding.Default.GetBytes(sKeywords));
			// The trip field is written only for an empty trip or one of exactly 11 encoded bytes;
			// the callers in this file pass an empty string.
			if(string.IsNullOrEmpty(sTrip)) {
				query.AddRange(new byte[11]);
			} else if(Encoding.Default.GetByteCount(sTrip) == 11) {
				query.AddRange(Encoding.Default.GetBytes(sTrip));
			}
			query.Add(0x01);
			query.AddRange(this.localIPAddress.GetAddressBytes());
			query.AddRange(BitConverter.GetBytes((ushort)this.settings.Port));
			// The zero key count closes the message.
			query.AddRange(BitConverter.GetBytes((ushort)0));
			return query.ToArray();
		}

		/// <summary>
		/// クエリ応答作成
		/// </summary>
		/// <param name="sKeywords">キーワード</param>
		/// <param name="sTrip">トリップ</param>
		/// <param name="iQueryID">クエリID</param>
		/// <returns>クエリ</returns>
		private byte[] CreateQueryReply(string sKeywords, string sTrip, int iQueryID)
		{
			// Answers a keyword request. The flag byte at index 1 is set, the requester's query ID
			// is echoed, and the keywords and trip are repeated. Then come a one-entry route with
			// this node and the matching local keys, in CreateDiffusionQuery's layout.
			List<byte> query = new List<byte>();
			query.Add(0x0D);
			query.Add(0x01);
			query.Add(0x00);
			query.Add(0x00);
			query.Add(0x00);
			query.AddRange(BitConverter.GetBytes(iQueryID));
			query.Add((byte)Encoding.Default.GetByteCount(sKeywords));
			query.AddRange(Encoding.Default.GetBytes(sKeywords));
			if(string.IsNullOrEmpty(sTrip)) {
				query.AddRange(new byte[11]);
			} else {
				query.AddRange(Encoding.Default.GetBytes(sTrip));
				query.Add(0x00);
			}
			query.Add(0x01);
			query.AddRange(this.localIPAddress.GetAddressBytes());
			query.AddRange(BitConverter.GetBytes((ushort)this.settings.Port));
			// GetKey with the keywords and trip selects the keys returned; an empty result still
			// sends a zero count.
			List<Key> keyList = this.Data.GetKey(sKeywords, sTrip);
			query.AddRange(BitConverter.GetBytes((short)keyList.Count));
			for(int i = 0; i < keyList.Count; i++) {
				query.AddRange(IPAddress.Parse(keyList[i].EndPoint.IPAddress).GetAddressBytes());
				query.AddRange(BitConverter.GetBytes((short)keyList[i].EndPoint.Port));
				query.AddRange(new byte[4]);
				query.AddRange(new byte[2]);
				query.AddRange(BitConverter.GetBytes(keyList[i].Length));
				query.AddRange(Utility.HexStringToByteArray(keyList[i].Hash));
				query.Add((byte)Encoding.Default.GetByteCount(keyList[i].Name));
				byte[] checksumBytes = BitConverter.GetBytes(Utility.CalculateChecksum(keyList[i].Name));
				query.AddRange(checksumBytes);
				byte[] nameBytes = Encoding.Default.GetBytes(keyList[i].Name);
				RC4 rc4 = new RC4(new byte[] { checksumBytes[0] });
				rc4.Cipher(nameBytes, nameBytes.Length);
				query.AddRange(nameBytes);
				if(string.IsNullOrEmpty(keyList[i].Trip)) {
					query.AddRange(new byte[11]);
				} else {
					query.AddRange(Encoding.Default.GetBytes(keyList[i].Trip));
					query.Add(0x00);
				}
				query.Add(0x00);
				query.AddRange(BitConverter.GetBytes((short)1500));
				query.AddRange(BitConverter.GetBytes(0));
				query.AddRange(BitConverter.GetBytes(Utility.UnixTime(DateTime.Now)));
				query.Add(0x00);
				query.Add(0x05);
			}
			return query.ToArray();
		}

		/// <summary>
		/// コネクション初期化
		/// </summary>
		/// <param name="Node">ノード</param>
		/// <param name="stream">ストリーム</param>
		/// <param name="readRC4">受信暗号化鍵</param>
		/// <param name="writeRC4">送信暗号化鍵</param>
		/// <returns>結果</returns>
		private InitializeResult Initialize(ref Node node, NetworkStream stream, ref RC4 readRC4, ref RC4 writeRC4)
		{
			// Fixed messages are sent in order. The write key is switched after the version
			// message and the read key after the peer's version message is read. Then the peer's
			// line speed, flags, and address, port and cluster block are read, and an unexpected
			// command byte or any exception returns Error.
			InitializeResult initializeResult = InitializeResult.Normal;

			try {

			// 0x61
			Network.Write(new List<byte>() { 0x61}.ToArray(), stream, writeRC4);

			// 0x00
			List<byte> SendMessage1 = new List<byte>();
			// Message 0x00 is the command byte followed by the version block, which is first
			// ciphered under its own fixed key and then under the stream key.
			SendMessage1.Add(0x00);

			List<byte> SendMessage2 = new List<byte>();
			SendMessage2.AddRange(BitConverter.GetBytes(12710)); // Protocol Version
			SendMessage2.AddRange(Encoding.Default.GetBytes("Winny Ver2.0b1  ")); // Client Version
			byte[] VersionBytes = SendMessage2.ToArray();

			// This separate fixed-key cipher is applied only to the version block; the same key
			// decodes the peer's version block below.
			RC4 VersionKey = new RC4(Encoding.Default.GetBytes(@"98789asj"));
			VersionKey.Cipher(VersionBytes, VersionBytes.Length);

			SendMessage1.AddRange(VersionBytes);
			Network.Write(SendMessage1.ToArray(), stream, writeRC4);

			// Key ready
			byte[] Key = writeRC4.RC4Key;
			// Every key byte after the first is XORed with a fixed value, and a new cipher
			// replaces writeRC4. The version message must already be out, because it used the old
			// state and all later writes use the new one.
			for(int i = 1; i < Key.Length; i++) {
				Key[i] = (byte)(Key[i] ^ 0x39);
			}
			writeRC4 = new RC4(Key);

			// 0x01
			List<byte> SendMessage3 = new List<byte>();
			SendMessage3.Add(0x01);
			// The local line speed from settings, as a 4-byte float.
			SendMessage3.AddRange(BitConverter.GetBytes(this.settings.LineSpeed));
			Network.Write(SendMessage3.ToArray(), stream, writeRC4);

			//	0x02
			Network.Write(new List<byte>() { 0x02, 0x00, 0x00, 0x00, 0x00 }.ToArray(), stream, writeRC4);

			// 0x03
			List<byte> SendMessage4 = new List<byte>();
			SendMessage4.Add(0x03);

			// Takes the first non-IPv6 address of this host. localIPAddress is set only on the
			// first connection and reused by later ones.
			IPAddress[] ipAdrList = Dns.GetHostEntry(Dns.GetHostName()).AddressList;
			foreach(IPAddress ipa in ipAdrList) {
				if(ipa.AddressFamily != AddressFamily.InterNetworkV6) {
					if(this.localIPAddress == null) {
						this.localIPAddress = ipa;
					}
					SendMessage4.AddRange(ipa.GetAddressBytes());
					// Only one address is written; when the host has no address that is not IPv6,
					// no address bytes are sent.
					break;
				}
			}
			
			// The port is written with BitConverter.GetBytes of the settings value, matching the
			// 4-byte port read from the peer's 0x03 message below.
			SendMessage4.AddRange(BitConverter.GetBytes(this.settings.Port));
			SendMessage4.Add(0x00);
			// A zero byte and three length bytes come before the words; the peer's 0x03 message is
			// parsed in the same shape below.
			SendMessage4.Add((byte)Encoding.Default.GetByteCount(this.settings.ClusterWords[0]));
			SendMessage4.Add((byte)Encoding.Default.GetByteCount(this.settings.ClusterWords[1]));
			SendMessage4.Add((byte)Encoding.Default.GetByteCount(this.settings.ClusterWords[2]));
			SendMessage4.AddRange(Encoding.Default.GetBytes(this.settings.ClusterWords[0]));
			SendMessage4.AddRange(Encoding.Default.GetBytes(this.settings.ClusterWords[1]));
			SendMessage4.AddRange(Encoding.Default.GetBytes(this.settings.ClusterWords[2]));

			Network.Write(SendMessage4.ToArray(), stream, writeRC4);

			// Ack(0x00 or 0x01)
			byte[] Ack1 = Network.Read(stream, readRC4);

			// 0x00 (0x97)
			int iOffset = 0;
			byte Ack1Command = System.Buffer.GetByte(Ack1, 0);

			// The next message must start with 0x00 and carry the peer's version block.
			byte[] Ack2 = Network.Read(stream, readRC4);

			iOffset = 0;
			if(System.Buffer.GetByte(Ack2, iOffset++) != 0x00) {
				return InitializeResult.Error;
			}

			// 0x01
			RC4 Ack2Key = new RC4(Encoding.Default.GetBytes(@"98789asj"));
			// The body is everything after the command byte, decoded with the fixed version key.
			byte[] Ack2Body = new byte[Ack2.Length - 1];
			System.Buffer.BlockCopy(Ack2, iOffset++, Ack2Body, 0, Ack2Body.Length);
			Ack2Key.Cipher(Ack2Body, Ack2Body.Length);

			// The first 4 bytes are read as the version number, and the rest as client text cut to
			// 16 characters.
			int Version = BitConverter.ToInt32(Ack2Body, 0);
			string ClientVersion = Encoding.Default.GetString(Ack2Body, 4, Ack2Body.Length - 4);
			if(ClientVersion.Length > 16) {
				ClientVersion = ClientVersion.Substring(0, 16);
			}

			// Key ready
			iOffset = 0;

			// The same XOR step as for the write key, applied to the read key after the peer's
			// version message, so later reads decode under the new state.
			Key = readRC4.RC4Key;
			for(int i = 1; i < Key.Length; i++) {
				Key[i] = (byte)(Key[i] ^ 0x39);
			}
			readRC4 = new RC4(Key);

			// 0x01
			byte[] Ack3 = Network.Read(stream, readRC4);

			iOffset = 0;
			// Message 0x01 carries the peer's line speed; a negative value is rejected.
			if(System.Buffer.GetByte(Ack3, iOffset++) != 0x01) {
				return InitializeResult.Error;
			}
			float lineSpeed = BitConverter.ToSingle(Ack3, iOffset);
			iOffset += 4;
			if(lineSpeed < 0) {
				return InitializeResult.Error;
			}
			// Stored on the node and counted in the line speed grid; Communication later sizes its
			// diffusion replies from it.
			node.LineSpeed = lineSpeed;
			AddNodeLineSpeedList(lineSpeed);

			// 0x02
			byte[] Ack4 = Network.Read(stream, readRC4);

			iOffset = 0;
			if(System.Buffer.GetByte(Ack4, iOffset++) != 0x02) {
				return InitializeResult.Error;
			}
			// The second byte picks the result: 0 gives Normal, 1 or 2 gives Transfer, and
			// anything else gives Error. The third byte sets Port0, a fourth byte of 1 forces
			// Reverse, and only without Reverse does a fifth byte of 1 force Transfer. For
			// example, the bytes 02 00 00 01 give Reverse.
			switch(System.Buffer.GetByte(Ack4, iOffset++)) {
				case 0x00:
					initializeResult = InitializeResult.Normal;
					break;
				case 0x01:
					initializeResult = InitializeResult.Transfer;
					break;
				case 0x02:
					initializeResult = InitializeResult.Transfer;
					break;
				default:
					return InitializeResult.Error;
			}
			node.Port0 = (System.Buffer.GetByte(Ack4, iOffset++) != 0x00);
			if(System.Buffer.GetByte(Ack4, iOffset++) == 0x01) {
				initializeResult = InitializeResult.Reverse;
			}
			if(initializeResult != InitializeResult.Reverse) {
				if(System.Buffer.GetByte(Ack4, iOffset++) == 0x01) {
					initializeResult = InitializeResult.Transfer;
				}
			}

			// 0x03
			int iOffset2 = 0;
			byte[] Ack5 = Network.Read(stream, readRC4);

			iOffset2 = 0;
			if(System.Buffer.GetByte(Ack5, iOffset2++) != 0x03) {
				return InitializeResult.Error;
			}
			// An address whose first two bytes are 192 and 168 marks the node as NAT; the address
			// itself is not stored.
			if((Ack5[iOffset2] == 192) && (Ack5[iOffset2 + 1] == 168)) {
				node.NAT = true;
			}
			iOffset2 += 4;

			// ポート 訂正
			if(node.EndPoint.Port != BitConverter.ToInt32(Ack5, iOffset2)) {
				node.EndPoint.Port = BitConverter.ToInt32(Ack5, iOffset2);
			}
			iOffset2 += 4;

			// クラスタ
			int ClusterWordsLen = System.Buffer.GetByte(Ack5, iOffset2++);
			int[] Clusters = new int[3];
			for(int i = 0; i < Clusters.Length; i++) {
				Clusters[i] = Buffer.GetByte(Ack5, iOffset2++);
			}
			string ClusterWord3 = Encoding.Default.GetString(Ack5, iOffset2, ClusterWordsLen);
			// The words are taken in order. For example, lengths 4, 0 and 3 read bytes +0 to +3,
			// none, then +4 to +6; each non-empty word raises its count in the cluster grid.
			for(int i = 0; i < Clusters.Length; i++) {
				node.ClusterWords[i] = Encoding.Default.GetString(Ack5, iOffset2, Clusters[i]);
				if(Clusters[i] != 0) {
					this.AddClusterList(node.ClusterWords[i]);
				}
				iOffset2 += Clusters[i];
			}
			// The node is stored and shown only when every earlier step succeeded.
			this.Data.AddNode(node);
			this.AddNodeList(node);

			} catch(Exception) {
				// Any parse or I/O exception becomes Error; Protocol passes it to CloseConnection,
				// which sends nothing for it.
				return InitializeResult.Error;
			}
			return initializeResult;
		}

		/// <summary>
		/// データ読み込み
		/// </summary>
		/// <param name="obj"></param>
		private void LoadData(object obj)
		{
			// Replays the stored nodes and keys into the grids on a worker thread, with the start
			// button disabled. The finally re-enables it even when a row fails.
			this.ActivateProgressBar("データロード中...");
			this.StartButtonState(false);
			try {
				foreach(Node Node in this.Data.NodeList) {
					this.AddNodeList(Node);
				}
				foreach(Key Key in this.Data.KeyList) {
					// AddFileList skips rows whose address, port and hash are already shown.
					this.AddFileList(Key.EndPoint.Point, Key.EndPoint.Port, Key.EndPoint.Domain, Key.Name, Key.Length, Key.Hash);
				}
			} finally {
				this.DeactivateProgressBar();
				this.StartButtonState(true);
			}
		}

		/// <summary>
		/// ノードリストロード
		/// </summary>
		/// <param name="obj"></param>
		private void LoadNodes(object obj)
		{
			// Path of the node list file, passed in as the thread argument.
			string strPath = (string)obj;

			this.ActivateProgressBar("ノードリスト読み込み中...");
			this.StartButtonState(false);
			
			try {
				using(FileStream FS_Noderef = new FileStream(strPath, FileMode.Open)) {
					using(StreamReader SR_Noderef = new StreamReader(FS_Noderef)) {
						// Stops early once enable is cleared on close.
						while((SR_Noderef.EndOfStream == false) && enable) {
							// The key buffer is rebuilt for every line, because its first byte is
							// overwritten per line.
							byte[] Key = Encoding.Default.GetBytes(@"opiewf6ascxlv");
							string ReadLine = SR_Noderef.ReadLine();
							// Only lines starting with '@' are parsed. The two hex digits after
							// the '@' become the first key byte, and the rest is hex-decoded and
							// deciphered into address:port text.
							if((string.IsNullOrEmpty(ReadLine) == false) && (ReadLine.StartsWith("@"))) {
								byte[] EndPointBytes = Utility.HexStringToByteArray(ReadLine.Substring(3));
								Key[0] = Convert.ToByte(ReadLine.Substring(1, 2), 16);
								RC4 rc4 = new RC4(Key);
								rc4.Cipher(EndPointBytes, EndPointBytes.Length);
								string strEndPoint = Encoding.Default.GetString(EndPointBytes);
								// The text is split at the first colon; a port that int.Parse
								// cannot read throws, and the outer catch ends the whole load.
								if(strEndPoint.Contains(":")) {
									string strIPAddress = strEndPoint.Substring(0, strEndPoint.IndexOf(":"));
									int iPort = int.Parse(strEndPoint.Substring(strEndPoint.IndexOf(":") + 1));
									EndPoint EndPoint = new EndPoint(strIPAddress, iPort, ((this.settings.ReverseResolution == true) || (this.settings.ReverseResolutionOnlyForNode == true)));
									this.AddNodeView(EndPoint);
									this.Data.AddNode(new Node(EndPoint));
								}
							}
						}
					}
				}
			} catch(Exception) {
			}
			// While closing, the form is being torn down, so the progress bar and button are left
			// alone.
			if(enable == true) {
				this.DeactivateProgressBar();
				this.StartButtonState(true);
			}
		}

		/// <summary>
		/// リスナーコールバック
		/// </summary>
		/// <param name="ar"></param>
		private void ListenerCallback(IAsyncResult ar)
		{
			// Inbound path: accept, re-arm the listener at once, register the peer, then run the
			// same Protocol session as outbound connections.
			EndPoint EndPoint = null;

			try {
				// 通信開始
				TcpListener listener = (TcpListener)ar.AsyncState;
				TcpClient client = listener.EndAcceptTcpClient(ar);
				// Re-armed before the session because Protocol blocks this callback until the
				// connection ends; otherwise no other client could be accepted in the meantime.
				listener.BeginAcceptTcpClient(new AsyncCallback(ListenerCallback), listener);

				IPAddress IPAddress = ((IPEndPoint)client.Client.RemoteEndPoint).Address;
				int iPort = ((IPEndPoint)client.Client.RemoteEndPoint).Port;
				// Built from the remote socket's address and port.
				EndPoint = new EndPoint(
					IPAddress,
					iPort,
					((this.settings.ReverseResolution == true) || (this.settings.ReverseResolutionOnlyForNode == true))
				);
				AddNodeView(EndPoint);

				// Added so that Client will not dial this address while the inbound session lasts.
				if(EndPoint != null) {
					try {
						connectionsLock.AcquireWriterLock(Timeout.Infinite);
						connections.Add(EndPoint);
					} finally {
						connectionsLock.ReleaseWriterLock();
					}
				}
					
				using(NetworkStream nwStream = client.GetStream()) {
					RC4 readRC4, writeRC4;
					Network.KeyExchange(nwStream, out readRC4, out writeRC4);
					this.Protocol(EndPoint, nwStream, readRC4, writeRC4);
				}
			} catch(Exception) {
				// Listnerが止まる為、エラー出力をしない
			} finally {
				// EndPoint stays null when the accept itself failed, so nothing is removed then.
				if(EndPoint != null) {
					try {
						connectionsLock.AcquireWriterLock(Timeout.Infinite);
						connections.Remove(EndPoint);
					} finally {
						connectionsLock.ReleaseWriterLock();
					}
				}
			}
		}

		/// <summary>
		/// クエリ処理
		/// </summary>
		/// <param name="obj">EndPointと受信データ</param>
		private void ProcessQuery(object obj)
		{
			// Thread entry: unpacks the end point and the raw message and passes a key count of 0,
			// so the overload parses the header first.
			EndPoint Node = (EndPoint)((object[])obj)[0];
			byte[] Data = (byte[])((object[])obj)[1];
			this.ProcessQuery(Node, Data, 0);
		}

		/// <summary>
		/// クエリ処理
		/// </summary>
		/// <param name="endPoint">エンドポイント</param>
		/// <param name="aobBuffer">データ</param>
		/// <param name="iKeyCount">キー数</param>
		private void ProcessQuery(EndPoint endPoint, byte[] aobBuffer, int iKeyCount)
		{
			// A key count of 0 means aobBuffer is a whole message. Its layout matches one with no
			// keywords, as CreateDiffusionQuery builds: 9 header bytes, a keyword length byte and
			// the 11-byte trip, with the route count at offset 21.
			int iOffset = 0;

			try {
				List<Key> keyList = new List<Key>();

				if(iKeyCount == 0) {
					iOffset = 9;
					iOffset++;
					iOffset += 11;
					int iLength = aobBuffer[iOffset++];
					// All route entries but the last are recorded as nodes. For the last entry,
					// only its port is kept, and it is paired with the connected peer's address.
					for(int i = 0; i < iLength - 1; i++) { // node ref
						IPAddress IPAddress = new IPAddress(BitConverter.ToUInt32(aobBuffer, iOffset));
						iOffset += 4;
						int iPort = BitConverter.ToUInt16(aobBuffer, iOffset);
						iOffset += 2;
						EndPoint EndPoint = new EndPoint(IPAddress, iPort, ((this.settings.ReverseResolution == true) || (this.settings.ReverseResolutionOnlyForNode == true)));
						this.AddNodeView(EndPoint);
						this.Data.AddNode(new Node(EndPoint));
					}
					IPAddress lastAddress = new IPAddress(BitConverter.ToUInt32(aobBuffer, iOffset));
					iOffset += 4;
					int iLastPort = BitConverter.ToUInt16(aobBuffer, iOffset);
					iOffset += 2;
					EndPoint lastEndPoint = new EndPoint(endPoint.IPAddress, iLastPort, ((this.settings.ReverseResolution == true) || (this.settings.ReverseResolutionOnlyForNode == true)));
					this.AddNodeView(lastEndPoint);
					this.Data.AddNode(new Node(lastEndPoint));
					// The key count follows the route. For example, a route count of 2 spans
					// offsets 21 to 33, so the key count is read at 34.
					iKeyCount = BitConverter.ToInt16(aobBuffer, iOffset);
					iOffset += 2;

					AddMessageView(endPoint.Point, "13: クエリ送信", "キー数: " + iKeyCount.ToString());
				}

				// With a non-zero count, aobBuffer already starts at the first key. Each record is
				// parsed in the layout the builders write, and the loop stops when analyzing is
				// cleared.
				for(int i = 0; i < iKeyCount && analyzing; i++) {
					IPAddress IPAddress = new IPAddress(BitConverter.ToUInt32(aobBuffer, iOffset));
					iOffset += 4;
					byte[] endPointBytes = IPAddress.GetAddressBytes();
					// An address starting 192.168 is replaced with the address of the peer that
					// sent the message.
					if((endPointBytes[0] == 192) && (endPointBytes[1] == 168)) {
						IPAddress = IPAddress.Parse(endPoint.IPAddress);
					}
					int iPort = BitConverter.ToUInt16(aobBuffer, iOffset);
					iOffset += 2;
					// The 6 bytes after the port are skipped, matching the zero bytes the builders
					// write there.
					iOffset += 2;
					iOffset += 2;
					iOffset += 2;
					int iLength = BitConverter.ToInt32(aobBuffer, iOffset);
					// A negative length ends parsing; keys parsed so far are still stored below.
					if(iLength < 0) {
						break;
					}
					iOffset += 4;
					byte[] hashBytes = new byte[16];
					System.Buffer.BlockCopy(aobBuffer, iOffset, hashBytes, 0, hashBytes.Length);
					string strHash = Utility.ByteArrayToHexString(hashBytes);
					iOffset += 16;
					int iNameLength = aobBuffer[iOffset++];
					// The byte after the name length is the one-byte name key. The byte after it
					// is skipped, and the two together make up the checksum field the builders
					// write.
					RC4 rc4 = new RC4(new byte[] { aobBuffer[iOffset++] });
					iOffset++;
					byte[] strBytes = new byte[iNameLength];
					System.Buffer.BlockCopy(aobBuffer, iOffset, strBytes, 0, strBytes.Length);
					rc4.Cipher(strBytes, strBytes.Length);
					// ValidFileName is applied to the decoded name before it is stored or shown.
					string strName = Utility.ValidFileName(Encoding.Default.GetString(strBytes));
					iOffset += strBytes.Length;
					string strTrip;
					if(aobBuffer[iOffset] != 0) {
						strTrip = Encoding.Default.GetString(aobBuffer, iOffset, 10);
					} else {
						strTrip = "";
					}
					iOffset += 11;
					// A length byte and that many bytes are skipped; the builders write a zero
					// here, so nothing more is skipped for their messages.
					int iLength3 = aobBuffer[iOffset++];
					iOffset += iLength3;
					// Then a 2-byte value, two 4-byte values and two single bytes are read,
					// matching the 1500, zero int, Unix time and two trailing bytes the builders
					// write.
					int iBitRate = BitConverter.ToInt16(aobBuffer, iOffset);
					iOffset += 2;
					int iReverse = BitConverter.ToInt32(aobBuffer, iOffset);
					iOffset += 4;
					int iRegisterDate = BitConverter.ToInt32(aobBuffer, iOffset);
					iOffset += 4;
					int iAttribute = aobBuffer[iOffset++];
					int iRanking = aobBuffer[iOffset++];

					// Key reverse lookup uses the key-specific setting rather than the node one.
					Key key = new Key(
						IPAddress,
						iPort,
						((this.settings.ReverseResolution == true) || (this.settings.ReverseResolutionOnlyForKey == true)),
						iLength,
						strHash,
						strName,
						strTrip,
						iBitRate,
						iReverse,
						iRegisterDate,
						iAttribute == 0,
						iRanking
					);
					keyList.Add(key);
					this.AddFileList(key.EndPoint.Point, key.EndPoint.Port, key.EndPoint.Domain, strName, iLength, strHash);
				}
				// Keys are stored only after the loop finishes. An exception part-way drops the
				// whole batch from Data, though the FileList rows already added stay.
				this.Data.AddKey(keyList);
			} catch(Exception) {
			}
		}

		/// <summary>
		/// プロトコル
		/// </summary>
		/// <param name="endPoint">エンドポイント</param>
		/// <param name="stream">ストリーム</param>
		/// <param name="readRC4">受信暗号化鍵</param>
		/// <param name="writeRC4">送信暗号化鍵</param>
		private void Protocol(EndPoint endPoint, NetworkStream stream, RC4 readRC4, RC4 writeRC4)
		{
			// Row highlighting brackets the session: SetNode runs before Initialize, and UnsetNode
			// runs in the finally whatever the outcome.
			this.SetNode(endPoint);
			try {
				Node node = new Node(endPoint);
				// Initialize may replace both cipher states through ref, so Communication and
				// CloseConnection use the switched keys.
				InitializeResult result = this.Initialize(ref node, stream, ref readRC4, ref writeRC4);
				// Only Normal goes on to Communication; other results send their closing byte, if
				// any, and return.
				if(result == InitializeResult.Normal) {
					this.Communication(node, stream, readRC4, writeRC4);
				} else {
					this.CloseConnection(stream, result, writeRC4);
				}
			} catch(Exception) {
			} finally {
				this.UnsetNode(endPoint);
			}
		}

		/// <summary>
		/// クエリキュー監視
		/// </summary>
		/// <param name="obj"></param>
		private void QueryQueueControl(object obj)
		{
			// Timer callback on a pool thread. An entry queued 6 minutes ago is removed, while one
			// queued 4 minutes ago stays.
			lock(queryQueueLock) {
				queryQueue.RemoveAll(delegate(Query Query) {
					return (DateTime.Now - Query.Time).TotalMinutes > 5;
				});
			}
		}

		/// <summary>
		/// サーバー実行
		/// </summary>
		/// <param name="obj"></param>
		private void Server(object obj)
		{
			// Polls every second while analyzing and rebinds when there is no listener or the
			// configured port changed.
			try {
				do {
					if((listener == null ) || ( ( (IPEndPoint)listener.Server.LocalEndPoint ).Port != this.settings.Port ) ) {
						TcpListener oldListener = listener;
						listener = new TcpListener(IPAddress.Any, this.settings.Port);
						// With UPnP on, the old port's mapping is removed and the new port is
						// mapped before the old listener stops.
						if(this.settings.UPnP == true) {
							if(oldListener != null) {
								UPnP.RemovePortMapping(((IPEndPoint)oldListener.Server.LocalEndPoint).Port);
							}
							UPnP.AddPortMapping(this.settings.Port);
						}
						if(oldListener != null) {
							oldListener.Stop();
						}
						listener.Start();
						// ListenerCallback re-arms itself, so this is the only BeginAccept issued
						// here for each new listener.
						listener.BeginAcceptTcpClient(new AsyncCallback(ListenerCallback), listener);
					}
					Thread.Sleep(1000);
				} while(analyzing);
			} catch(Exception) {
			}
		}

		// 解析開始
		public void Start()
		{
			// Set before the threads start so that their loops do not exit at once.
			analyzing = true;
			new Thread(new ParameterizedThreadStart(Server)) { Name = "Server Start Thread" }.Start(); // サーバー動作
			new Thread(new ParameterizedThreadStart(Client)) { Name = "Client Thread" }.Start(); // クライアント動作
			// The timer is created once and keeps running across later stops and starts.
			if(queryQueueTimer == null) {
				queryQueueTimer = new System.Threading.Timer(new TimerCallback(QueryQueueControl), null, 60000, 60000);
			}
		}

		// 解析停止
		public void Stop()
		{
			// Only clears the flag: sessions and threads stop at their next check, and NodeView's
			// default row colour is reset to white.
			analyzing = false;
			NodeView.DefaultCellStyle.BackColor = Color.White;
		}

		#endregion

		#region UI - スレッドセーフ

		delegate void ActivateProgressBarDelegate(string sStatus);

		/// <summary>
		/// This and the wrappers below call themselves again on the UI thread when called from a
		/// worker. They swallow exceptions, including those from Invoke once the form is gone.
		/// </summary>
		private void ActivateProgressBar(string sStatus)
		{
			if(this.InvokeRequired) {
				try {
					this.Invoke(new ActivateProgressBarDelegate(ActivateProgressBar), new object[] { sStatus });
				} catch {
				}
				return;
			}
			try {
				ProgressBar.Visible = true;
				ProgressBar.Style = ProgressBarStyle.Marquee;
				StatusLabel.Visible = true;
				StatusLabel.Text = sStatus;
			} catch {
			}
		}

		delegate void DeactivateProgressBarDelegate();

		private void DeactivateProgressBar()
		{
			if(this.InvokeRequired) {
				try {
					this.Invoke(new DeactivateProgressBarDelegate(DeactivateProgressBar));
				} catch {
				}
				return;
			}
			try {
				ProgressBar.Visible = false;
				StatusLabel.Visible = false;
			} catch {
			}
		}

		delegate void StartButtonStateDelegate(bool Enabled);

		private void StartButtonState(bool Enabled)
		{
			if(this.InvokeRequired) {
				try {
					this.Invoke(new StartButtonStateDelegate(StartButtonState), new object[] { Enabled });
				} catch {
				}
				return;
			}
			try {
				StartButton.Enabled = Enabled;
			} catch {
			}
		}

		delegate void SetNodeDelegate(int iRow);

		/// <summary>
		/// Colours the row green and scrolls it into view.
		/// </summary>
		private void _SetNode(int iRow)
		{
			if(this.InvokeRequired) {
				try {
					this.Invoke(new SetNodeDelegate(_SetNode), new object[] { iRow });
				} catch {
				}
				return;
			}
			try {
				NodeView.Rows[iRow].DefaultCellStyle.BackColor = Color.LawnGreen;
				NodeView.FirstDisplayedScrollingRowIndex = iRow;
			} catch {
			}
		}

		/// <summary>
		/// Scans NodeView on the calling thread, matching the first column against Point or
		/// IPAddress; only the first match is coloured.
		/// </summary>
		private void SetNode(EndPoint EndPoint)
		{
			for(int iRow = 0; iRow < NodeView.Rows.Count; iRow++) {
				if(((string)(NodeView.Rows[iRow].Cells[0].Value) == EndPoint.Point) || ((string)(NodeView.Rows[iRow].Cells[0].Value) == EndPoint.IPAddress)) {
					_SetNode(iRow);
					return;
				}
			}
		}

		delegate void UnsetNodeDelegate(int iRow);

		/// <summary>
		/// Resets the row to white without scrolling.
		/// </summary>
		private void _UnsetNode(int iRow)
		{
			if(this.InvokeRequired) {
				try {
					this.Invoke(new UnsetNodeDelegate(_UnsetNode), new object[] { iRow });
				} catch {
				}
				return;
			}
			try {
				NodeView.Rows[iRow].DefaultCellStyle.BackColor = Color.White;
			} catch {
			}
		}

		/// <summary>
		/// Uses the same match as SetNode, so the same row is reset that SetNode coloured.
		/// </summary>
		private void UnsetNode(EndPoint EndPoint)
		{
			for(int iRow = 0; iRow < NodeView.Rows.Count; iRow++) {
				if(((string)(NodeView.Rows[iRow].Cells[0].Value) == EndPoint.Point ) || ((string)(NodeView.Rows[iRow].Cells[0].Value) == EndPoint.IPAddress )) {
					_UnsetNode(iRow);
					return;
				}
			}
		}

		delegate void AddNodeListDelegate(Node Node);

		/// <summary>
		/// Adds one NodeList row per call, with no duplicate check, and also counts the node's
		/// domain and its three cluster words in the tally grids.
		/// </summary>
		private void AddNodeList(Node Node)
		{
			if(this.InvokeRequired) {
				try {
					this.Invoke(new AddNodeListDelegate(AddNodeList), new object[] { Node });
				} catch {
				}
				return;
			}
			try {
				int iAddRow = NodeList.Rows.Add(
					Node.EndPoint.Point,
					Node.EndPoint.Port,
					Node.Port0,
					Node.LineSpeed,
					Node.ClusterWords[0] + ", " + Node.ClusterWords[1] + ", " + Node.ClusterWords[2]
				);
				NodeList.FirstDisplayedScrollingRowIndex = iAddRow;
				this.AddNodeDomainList(Node.EndPoint.Domain);
				this.AddClusterList(Node.ClusterWords[0]);
				this.AddClusterList(Node.ClusterWords[1]);
				this.AddClusterList(Node.ClusterWords[2]);
			} catch {
			}
		}

		delegate void AddNodeViewDelegate(EndPoint EndPoint);

		/// <summary>
		/// Adds the end point row and counts its domain.
		/// </summary>
		private void _AddNodeView(EndPoint EndPoint)
		{
			if(this.InvokeRequired) {
				try {
					this.Invoke(new AddNodeViewDelegate(_AddNodeView), new object[] { EndPoint });
				} catch {
				}
				return;
			}
			try {
				NodeView.Rows.Add(EndPoint.Point, EndPoint.Port);
				this.AddNodeDomainList(EndPoint.Domain);
			} catch {
			}
		}

		/// <summary>
		/// Skips end points whose Point is already in the first column; the check runs before the
		/// call is moved to the UI thread.
		/// </summary>
		private void AddNodeView(EndPoint EndPoint)
		{
			for(int iRow = 0; iRow < NodeView.Rows.Count; iRow++) {
				if((string)(NodeView.Rows[iRow].Cells[0].Value) == EndPoint.Point) {
					return;
				}
			}
			try {
				_AddNodeView(EndPoint);
			} catch {
			}
		}

		delegate void AddMessageViewDelegate(string Point, string Message, string Value);

		/// <summary>
		/// Appends a timestamped message row and scrolls to it.
		/// </summary>
		private void AddMessageView(string Point, string Message, string Value)
		{
			if(this.InvokeRequired) {
				try {
					this.Invoke(new AddMessageViewDelegate(AddMessageView), new object[] { Point, Message, Value });
				} catch {
				}
				return;
			}
			try {
				int iAddRow = MessageView.Rows.Add(System.DateTime.Now, Point, Message, Value);
				MessageView.FirstDisplayedScrollingRowIndex = iAddRow;
			} catch {
			}
		}

		delegate void AddQueryListDelegate(string Point, string Keyword);

		private void _AddQueryList(string Point, string Keyword)
		{
			if(this.InvokeRequired) {
				try {
					this.Invoke(new AddQueryListDelegate(_AddQueryList), new object[] { Point, Keyword });
				} catch {
				}
				return;
			}
			try {
				QueryList.Rows.Add(Point, Keyword);
			} catch {
			}
		}

		/// <summary>
		/// Skips a point and keyword pair that is already listed.
		/// </summary>
		private void AddQueryList(string Point, string Keyword)
		{
			for(int iRow = 0; iRow < QueryList.Rows.Count; iRow++) {
				if((string)(QueryList.Rows[iRow].Cells[0].Value) == Point &&
					(string)(QueryList.Rows[iRow].Cells[1].Value) == Keyword) {
					return;
				}
			}
			_AddQueryList(Point, Keyword);
		}

		delegate void AddFileListDelegate(string Point, int Port, string Domain, string Name, int Length, string Hash);

		private void _AddFileList(string Point, int Port, string Domain, string Name, int Length, string Hash)
		{
			if(this.InvokeRequired) {
				try {
					this.Invoke(new AddFileListDelegate(_AddFileList), new object[] { Point, Port, Domain, Name, Length, Hash });
				} catch {
				}
				return;
			}
			try {
				int iAddRow = FileList.Rows.Add(Point, Port, Domain, Name, Length, Hash);
				FileList.FirstDisplayedScrollingRowIndex = iAddRow;
				this.AddFileDomainList(Domain);
			} catch {
			}
		}

		/// <summary>
		/// A duplicate means the same point, port and hash; the name does not matter.
		/// </summary>
		private void AddFileList(string Point, int Port, string Domain, string Name, int Length, string Hash)
		{
			for(int iRow = 0; iRow < FileList.Rows.Count; iRow++) {
				if(	(string)(FileList.Rows[iRow].Cells[0].Value) == Point &&
					(int)(FileList.Rows[iRow].Cells[1].Value) == Port &&
					(string)(FileList.Rows[iRow].Cells[5].Value) == Hash
				  ) {
					return;
				}
			}
			_AddFileList(Point, Port, Domain, Name, Length, Hash);
		}

		delegate void AddClusterListDelegate(string ClusterWord);

		/// <summary>
		/// Empty words are ignored; an existing word's count is raised by one, and a new word
		/// starts at 1.
		/// </summary>
		private void AddClusterList(string ClusterWord)
		{
			if(string.IsNullOrEmpty(ClusterWord)) {
				return;
			}
			if(this.InvokeRequired) {
				try {
					this.Invoke(new AddClusterListDelegate(AddClusterList), new object[] { ClusterWord });
				} catch {
				}
				return;
			}
			try {
				for(int i = 0; i < ClusterList.Rows.Count; i++) {
					if((string)(ClusterList.Rows[i].Cells[0].Value) == ClusterWord) {
						ClusterList.Rows[i].Cells[1].Value = (int)(ClusterList.Rows[i].Cells[1].Value) + 1;
						return;
					}
				}
				ClusterList.Rows.Add(ClusterWord, 1);
			} catch {
			}
		}

		delegate void AddNodeDomainListDelegate(string Domain);

		/// <summary>
		/// An empty domain is dropped only when reverse resolution is on for nodes; with it off,
		/// empty domains are counted in their own row.
		/// </summary>
		private void AddNodeDomainList(string Domain)
		{
			if(string.IsNullOrEmpty(Domain)) {
				if((this.settings.ReverseResolution == true) || (this.settings.ReverseResolutionOnlyForNode == true)) {
					return;
				}
			}
			if(this.InvokeRequired) {
				try {
					this.Invoke(new AddNodeDomainListDelegate(AddNodeDomainList), new object[] { Domain });
				} catch {
				}
				return;
			}
			try {
				for(int i = 0; i < NodeDomainList.Rows.Count; i++) {
					if((string)(NodeDomainList.Rows[i].Cells[0].Value) == Domain) {
						NodeDomainList.Rows[i].Cells[1].Value = (int)(NodeDomainList.Rows[i].Cells[1].Value) + 1;
						return;
					}
				}
				NodeDomainList.Rows.Add(Domain, 1);
			} catch {
			}
		}

		delegate void AddNodeLineSpeedListDelegate(float LineSpeed);

		/// <summary>
		/// Speeds are grouped by their N1 text, so 12.34 and 12.3 fall in the same "12.3" row.
		/// </summary>
		private void AddNodeLineSpeedList(float LineSpeed)
		{
			if(this.InvokeRequired) {
				try {
					this.Invoke(new AddNodeLineSpeedListDelegate(AddNodeLineSpeedList), new object[] { LineSpeed });
				} catch {
				}
				return;
			}
			try {
				for(int i = 0; i < NodeLineSpeedList.Rows.Count; i++) {
					if((string)(NodeLineSpeedList.Rows[i].Cells[0].Value) == LineSpeed.ToString("N1")) {
						NodeLineSpeedList.Rows[i].Cells[1].Value = (int)(NodeLineSpeedList.Rows[i].Cells[1].Value) + 1;
						return;
					}
				}
				NodeLineSpeedList.Rows.Add(LineSpeed.ToString("N1"), 1);
			} catch {
			}
		}


		delegate void AddFileDomainListDelegate(string Domain);

		/// <summary>
		/// Unlike AddNodeDomainList, an empty domain is always counted.
		/// </summary>
		private void AddFileDomainList(string Domain)
		{
			if(this.InvokeRequired) {
				try {
					this.Invoke(new AddFileDomainListDelegate(AddFileDomainList), new object[] { Domain });
				} catch {
				}
				return;
			}
			try {
				for(int i = 0; i < FileDomainList.Rows.Count; i++) {
					if((string)(FileDomainList.Rows[i].Cells[0].Value) == Domain) {
						FileDomainList.Rows[i].Cells[1].Value = (int)(FileDomainList.Rows[i].Cells[1].Value) + 1;
						return;
					}
				}
				FileDomainList.Rows.Add(Domain, 1);
			} catch {
			}
		}

		delegate void AddLogDelegate(string Log);

		/// <summary>
		/// Appends a timestamped line to the log grid.
		/// </summary>
		private void AddLog(string Log)
		{
			if(this.InvokeRequired) {
				try {
					this.Invoke(new AddLogDelegate(AddLog), new object[] { Log });
				} catch {
				}
				return;
			}
			try {
				LogList.Rows.Add(System.DateTime.Now, Log);
			} catch {
			}
		}

		#endregion

		#region UI - オリジナル

		/// <summary>
		/// ノードリスト読み込みメニュー
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ノードリストの読み込みRToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Loading runs on a worker thread; this menu item is disabled while analysing.
			if(this.openFileDialog.ShowDialog() == DialogResult.OK) {
				new Thread(new ParameterizedThreadStart(LoadNodes)) { Name = "Load Nodes Thread" }.Start(this.openFileDialog.FileName);
			}
		}

		/// <summary>
		/// 環境設定メニュー
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void 環境設定ToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			// settings goes by ref so the dialog can change the instance the workers read.
			SettingsControl settingsControl = new SettingsControl(ref settings);
			settingsControl.ShowDialog();
		}

		/// <summary>
		/// 終了メニュー(Analyzer)
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void 終了XToolStripMenuItem1_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// バージョン情報メニュー
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void バージョン情報VToolStripMenuItem1_Click(object sender, System.EventArgs e)
		{
			// Shown modally.
			Version VersionForm = new Version();
			VersionForm.ShowDialog();
		}

		/// <summary>
		/// フォームロード
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MainWindow_Load(object sender, System.EventArgs e)
		{
			this.AddLog("Winny Protocol Analyzer 起動");
			this.AddLog("設定ロード開始");

			// Setting: 設定ファイルから
			if(System.IO.File.Exists("Settings.xml") == true) {
				try {
					using(FileStream fSettings = new FileStream("Settings.xml", FileMode.Open)) {
						XmlSerializer xmlSettings = new XmlSerializer(typeof(Settings));
						this.settings = (Settings)xmlSettings.Deserialize(fSettings);
					}
				} catch(Exception) {
					this.settings = new Settings();
				}
			} else {
				this.settings = new Settings();
			}
			// The three reverse-resolution flags are normalised. The global flag clears both
			// narrow ones, and either narrow one clears the global flag. Both narrow ones together
			// become the global flag alone: node-only plus key-only ends as global true with both
			// narrow flags false.
			if(this.settings.ReverseResolution == true) {
				this.settings.ReverseResolutionOnlyForNode = false;
				this.settings.ReverseResolutionOnlyForKey = false;
			}
			if((this.settings.ReverseResolutionOnlyForKey == true) || (this.settings.ReverseResolutionOnlyForNode == true)) {
				this.settings.ReverseResolution = false;
			}
			if((this.settings.ReverseResolutionOnlyForKey == true) && (this.settings.ReverseResolutionOnlyForNode == true)) {
				this.settings.ReverseResolution = true;
				this.settings.ReverseResolutionOnlyForNode = false;
				this.settings.ReverseResolutionOnlyForKey = false;
			}
			this.AddLog("設定ロード完了");

			// Data: ファイルから
			if(System.IO.File.Exists(this.settings.DataFolder + "\\Nodes.xml") &&
				System.IO.File.Exists(this.settings.DataFolder + "\\Keys.xml")
			) {
				// The prompt appears only when both Nodes.xml and Keys.xml exist. Yes builds Data
				// with true and replays it into the grids on a thread; otherwise Data is built
				// with false.
				if(MessageBox.Show("以前取得したデータを読み込みますか？\r\n（読み込みに時間がかかる可能性があります）", "Winny Protocol Analyzer", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) {
					this.Data = new Data.Data(true, this.settings.DataFolder);
					new Thread(new ParameterizedThreadStart(LoadData)) { Name = "Load Data Thread" }.Start();
				} else {
					this.Data = new Data.Data(false, this.settings.DataFolder);
				}
			} else {
				this.Data = new Data.Data(false, this.settings.DataFolder);
			}

			// init Noderef
			this.AddLog("ノードリスト読み込み開始");
			// If Nodes.xml exists, the nodes in Data fill NodeView. Otherwise Noderef.txt is read,
			// and only when Data has no nodes.
			if(System.IO.File.Exists(this.settings.DataFolder + "\\Nodes.xml")) {
				foreach(Node Node in this.Data.NodeList) {
					this.AddNodeView(Node.EndPoint);
				}
			} else if(System.IO.File.Exists("Noderef.txt") && this.Data.NodeList.Count == 0) {
				new Thread(new ParameterizedThreadStart(LoadNodes)) { Name = "Load Nodes Thread" }.Start("Noderef.txt");
			} else {
				MessageBox.Show("ノードリストが読み込まれていません", "Winny Protocol Analyzer", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				this.AddLog("ノードリストファイルが見つかりませんでした");
			}
			// Logged right after the thread starts, so it can appear before LoadNodes has
			// finished.
			this.AddLog("ノードリスト読み込み完了");
		}

		/// <summary>
		/// フォーム終了(前処理)
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MainWindow_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Any answer but Yes cancels the close.
			if(MessageBox.Show("Winny Protocol Analyzer を終了しますか？", "Winny Protocol Analyzer", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) {
				e.Cancel = true;
				return;
			}
			ActivateProgressBar("終了処理中...");
			// Stop and clearing enable halt crawling and node loading before the data is saved.
			this.Stop();
			enable = false;
			UPnP.RemovePortMapping(this.settings.Port);

			// データファイル出力
			if(this.Data.Update(this.settings.DataFolder) != 0) {
				MessageBox.Show("データファイルの保存に失敗しました", "Winny Protocol Analyzer", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}

			// 設定
			try {
				using(FileStream FS_Settings = new FileStream("Settings.xml", FileMode.Create)) {
					XmlSerializer XS_Settings = new XmlSerializer(typeof(Settings));
					XS_Settings.Serialize(FS_Settings, this.settings);
				}
			} catch(Exception) {
			}

			// プログレスバーの破棄（終了時のファイナライザでの二重破棄を避けるため）
			this.ProgressBar.Dispose();
			// Exit ends the process, including any worker threads still running.
			System.Environment.Exit(0);
		}

		/// <summary>
		/// 開始/停止ボタン押下
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void StartButton_Click(object sender, System.EventArgs e)
		{
			// One button both starts and stops; an empty node list blocks both.
			if(this.Data.NodeList.Count == 0) {
				MessageBox.Show("ノードリストが読み込まれていません", "Winny Protocol Analyzer", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			// Start disables node list loading, and Stop enables it again.
			if(this.analyzing == false) {
				this.ActivateProgressBar("解析中");
				this.StartButton.Text = "停止(&S)";
				this.ノードリストの読み込みRToolStripMenuItem.Enabled = false;
				this.AddLog("解析開始");
				this.Start();
			} else {
				this.DeactivateProgressBar();
				this.StartButton.Text = "開始(&S)";
				this.ノードリストの読み込みRToolStripMenuItem.Enabled = true;
				this.AddLog("解析停止");
				this.Stop();
			}
		}

		/// <summary>
		/// Form表示
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MainWindow_Shown(object sender, EventArgs e)
		{
		}

		#endregion

		#region Designer - オリジナル

		/// <summary>
		/// リソースの後処理を実行します。
		/// </summary>
		/// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
		protected override void Dispose(bool disposing)
		{
			// Releases the designer container when disposing.
			if(disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainWindow));
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.analyzerAToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.ノードリストの読み込みRToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.環境設定ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.終了XToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.ヘルプHToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.バージョン情報VToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.analyzerAToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.ノードリスト読み込みToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.終了XToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.ヘルプHToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.バージョン情報VToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.statusStrip = new System.Windows.Forms.StatusStrip();
			this.ProgressBar = new System.Windows.Forms.ToolStripProgressBar();
			this.StatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
			this.toolStripStatusLabel2 = new System.Windows.Forms.ToolStripStatusLabel();
			this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
			this.NodeView = new System.Windows.Forms.DataGridView();
			this.NodeView_EndPoint = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.NodeView_Port = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.MessageView = new System.Windows.Forms.DataGridView();
			this.MessageView_DateTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.MessageView_Node = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.MessageView_Message = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.MessageView_Value = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Tabs = new System.Windows.Forms.TabControl();
			this.NodeTab = new System.Windows.Forms.TabPage();
			this.NodeList = new System.Windows.Forms.DataGridView();
			this.NodeList_EndPoint = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.NodeList_Port = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.NodeList_Port0 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.NodeList_LineSpeed = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.NodeList_Cluster = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.QueryTab = new System.Windows.Forms.TabPage();
			this.QueryList = new System.Windows.Forms.DataGridView();
			this.QueryList_EndPoint = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.QueryList_KeyWords = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.KeyTab = new System.Windows.Forms.TabPage();
			this.FileList = new System.Windows.Forms.DataGridView();
			this.FileList_EndPoint = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.FileList_Port = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.FileList_Domain = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.FileList_FileName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.FileList_FileSize = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.FileList_MD5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ClusterTab = new System.Windows.Forms.TabPage();
			this.ClusterList = new System.Windows.Forms.DataGridView();
			this.ClusterList_ClusterWord = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ClusterList_Count = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.NodeDomainTab = new System.Windows.Forms.TabPage();
			this.NodeDomainList = new System.Windows.Forms.DataGridView();
			this.DomainList_Domain = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.DomainList_Count = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.LineSpeedTab = new System.Windows.Forms.TabPage();
			this.NodeLineSpeedList = new System.Windows.Forms.DataGridView();
			this.LineSpeedList_LineSpeed = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.LineSpeedList_Count = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.KeyDomainTab = new System.Windows.Forms.TabPage();
			this.FileDomainList = new System.Windows.Forms.DataGridView();
			this.FileDomainList_Domain = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.FileDomain_Count = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.LogList = new System.Windows.Forms.DataGridView();
			this.Log_Time = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Log_Log = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.設定OToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.StartButton = new System.Windows.Forms.Button();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.splitContainer2 = new System.Windows.Forms.SplitContainer();
			this.panel1 = new System.Windows.Forms.Panel();
			this.menuStrip1.SuspendLayout();
			this.statusStrip.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.NodeView)).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.MessageView)).BeginInit();
			this.Tabs.SuspendLayout();
			this.NodeTab.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.NodeList)).BeginInit();
			this.QueryTab.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.QueryList)).BeginInit();
			this.KeyTab.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.FileList)).BeginInit();
			this.ClusterTab.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ClusterList)).BeginInit();
			this.NodeDomainTab.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.NodeDomainList)).BeginInit();
			this.LineSpeedTab.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.NodeLineSpeedList)).BeginInit();
			this.KeyDomainTab.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.FileDomainList)).BeginInit();
			this.tabPage1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.LogList)).BeginInit();
			this.splitContainer2.Panel1.SuspendLayout();
			this.splitContainer2.Panel2.SuspendLayout();
			this.splitContainer2.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// menuStrip1
			// 
			this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.analyzerAToolStripMenuItem1,
            this.ヘルプHToolStripMenuItem1});
			this.menuStrip1.Location = new System.Drawing.Point(0, 0);
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.Size = new System.Drawing.Size(1008, 26);
			this.menuStrip1.TabIndex = 1;
			this.menuStrip1.Text = "menuStrip1";
			// 
			// analyzerAToolStripMenuItem1
			// 
			this.analyzerAToolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ノードリストの読み込みRToolStripMenuItem,
            this.toolStripSeparator3,
            this.環境設定ToolStripMenuItem,
            this.toolStripSeparator4,
            this.終了XToolStripMenuItem1});
			this.analyzerAToolStripMenuItem1.Name = "analyzerAToolStripMenuItem1";
			this.analyzerAToolStripMenuItem1.Size = new System.Drawing.Size(88, 22);
			this.analyzerAToolStripMenuItem1.Text = "Analyzer(&A)";
			// 
			// ノードリストの読み込みRToolStripMenuItem
			// 
			this.ノードリストの読み込みRToolStripMenuItem.Name = "ノードリストの読み込みRToolStripMenuItem";
			this.ノードリストの読み込みRToolStripMenuItem.Size = new System.Drawing.Size(227, 22);
			this.ノードリストの読み込みRToolStripMenuItem.Text = "ノードリストの読み込み(&O)";
			this.ノードリストの読み込みRToolStripMenuItem.Click += new System.EventHandler(this.ノードリストの読み込みRToolStripMenuItem_Click);
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			this.toolStripSeparator3.Size = new System.Drawing.Size(224, 6);
			// 
			// 環境設定ToolStripMenuItem
			// 
			this.環境設定ToolStripMenuItem.Name = "環境設定ToolStripMenuItem";
			this.環境設定ToolStripMenuItem.Size = new System.Drawing.Size(227, 22);
			this.環境設定ToolStripMenuItem.Text = "環境設定(&S)";
			this.環境設定ToolStripMenuItem.Click += new System.EventHandler(this.環境設定ToolStripMenuItem_Click);
			// 
			// toolStripSeparator4
			// 
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			this.toolStripSeparator4.Size = new System.Drawing.Size(224, 6);
			// 
			// 終了XToolStripMenuItem1
			// 
			this.終了XToolStripMenuItem1.Name = "終了XToolStripMenuItem1";
			this.終了XToolStripMenuItem1.Size = new System.Drawing.Size(227, 22);
			this.終了XToolStripMenuItem1.Text = "終了(&X)";
			this.終了XToolStripMenuItem1.Click += new System.EventHandler(this.終了XToolStripMenuItem1_Click);
			// 
			// ヘルプHToolStripMenuItem1
			// 
			this.ヘルプHToolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.バージョン情報VToolStripMenuItem1});
			this.ヘルプHToolStripMenuItem1.Name = "ヘルプHToolStripMenuItem1";
			this.ヘルプHToolStripMenuItem1.Size = new System.Drawing.Size(75, 22);
			this.ヘルプHToolStripMenuItem1.Text = "ヘルプ(&H)";
			// 
			// バージョン情報VToolStripMenuItem1
			// 
			this.バージョン情報VToolStripMenuItem1.Name = "バージョン情報VToolStripMenuItem1";
			this.バージョン情報VToolStripMenuItem1.Size = new System.Drawing.Size(178, 22);
			this.バージョン情報VToolStripMenuItem1.Text = "バージョン情報(&V)";
			this.バージョン情報VToolStripMenuItem1.Click += new System.EventHandler(this.バージョン情報VToolStripMenuItem1_Click);
			// 
			// analyzerAToolStripMenuItem
			// 
			this.analyzerAToolStripMenuItem.Name = "analyzerAToolStripMenuItem";
			this.analyzerAToolStripMenuItem.Size = new System.Drawing.Size(88, 22);
			this.analyzerAToolStripMenuItem.Text = "Analyzer(&A)";
			// 
			// ノードリスト読み込みToolStripMenuItem
			// 
			this.ノードリスト読み込みToolStripMenuItem.Name = "ノードリスト読み込みToolStripMenuItem";
			this.ノードリスト読み込みToolStripMenuItem.Size = new System.Drawing.Size(214, 22);
			this.ノードリスト読み込みToolStripMenuItem.Text = "ノードリスト読み込み(&R)";
			// 
			// 終了XToolStripMenuItem
			// 
			this.終了XToolStripMenuItem.Name = "終了XToolStripMenuItem";
			this.終了XToolStripMenuItem.Size = new System.Drawing.Size(214, 22);
			this.終了XToolStripMenuItem.Text = "終了(&X)";
			// 
			// ヘルプHToolStripMenuItem
			// 
			this.ヘルプHToolStripMenuItem.Name = "ヘルプHToolStripMenuItem";
			this.ヘルプHToolStripMenuItem.Size = new System.Drawing.Size(75, 22);
			this.ヘルプHToolStripMenuItem.Text = "ヘルプ(&H)";
			// 
			// バージョン情報VToolStripMenuItem
			// 
			this.バージョン情報VToolStripMenuItem.Name = "バージョン情報VToolStripMenuItem";
			this.バージョン情報VToolStripMenuItem.Size = new System.Drawing.Size(178, 22);
			this.バージョン情報VToolStripMenuItem.Text = "バージョン情報(&V)";
			// 
			// statusStrip
			// 
			this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ProgressBar,
            this.StatusLabel,
            this.toolStripStatusLabel2});
			this.statusStrip.Location = new System.Drawing.Point(0, 579);
			this.statusStrip.Name = "statusStrip";
			this.statusStrip.Size = new System.Drawing.Size(1008, 23);
			this.statusStrip.TabIndex = 2;
			this.statusStrip.Text = "statusStrip1";
			// 
			// ProgressBar
			// 
			this.ProgressBar.Name = "ProgressBar";
			this.ProgressBar.Size = new System.Drawing.Size(100, 17);
			this.ProgressBar.Visible = false;
			// 
			// StatusLabel
			// 
			this.StatusLabel.Name = "StatusLabel";
			this.StatusLabel.Size = new System.Drawing.Size(46, 18);
			this.StatusLabel.Text = "Status";
			this.StatusLabel.Visible = false;
			// 
			// toolStripStatusLabel2
			// 
			this.toolStripStatusLabel2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.toolStripStatusLabel2.Name = "toolStripStatusLabel2";
			this.toolStripStatusLabel2.Size = new System.Drawing.Size(993, 18);
			this.toolStripStatusLabel2.Spring = true;
			this.toolStripStatusLabel2.Text = "Winny Protocol Analyzer Ver 1.0";
			this.toolStripStatusLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// toolStripStatusLabel1
			// 
			this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
			this.toolStripStatusLabel1.Size = new System.Drawing.Size(194, 18);
			this.toolStripStatusLabel1.Text = "Winny Protocol Analyzer Ver 1.0";
			// 
			// NodeView
			// 
			this.NodeView.AllowUserToAddRows = false;
			this.NodeView.AllowUserToDeleteRows = false;
			this.NodeView.AllowUserToOrderColumns = true;
			this.NodeView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.NodeView.BackgroundColor = System.Drawing.Color.White;
			this.NodeView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			this.NodeView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.NodeView_EndPoint,
            this.NodeView_Port});
			this.NodeView.Location = new System.Drawing.Point(7, 3);
			this.NodeView.Name = "NodeView";
			this.NodeView.ReadOnly = true;
			this.NodeView.RowHeadersVisible = false;
			this.NodeView.RowTemplate.Height = 21;
			this.NodeView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.NodeView.Size = new System.Drawing.Size(225, 518);
			this.NodeView.TabIndex = 3;
			// 
			// NodeView_EndPoint
			// 
			this.NodeView_EndPoint.DataPropertyName = "Point";
			this.NodeView_EndPoint.HeaderText = "エンドポイント";
			this.NodeView_EndPoint.Name = "NodeView_EndPoint";
			this.NodeView_EndPoint.ReadOnly = true;
			this.NodeView_EndPoint.Width = 122;
			// 
			// NodeView_Port
			// 
			this.NodeView_Port.DataPropertyName = "Port";
			this.NodeView_Port.HeaderText = "ポート";
			this.NodeView_Port.Name = "NodeView_Port";
			this.NodeView_Port.ReadOnly = true;
			// 
			// splitContainer1
			// 
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.Location = new System.Drawing.Point(0, 0);
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.MessageView);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.Tabs);
			this.splitContainer1.Size = new System.Drawing.Size(770, 553);
			this.splitContainer1.SplitterDistance = 251;
			this.splitContainer1.TabIndex = 4;
			// 
			// MessageView
			// 
			this.MessageView.AllowUserToAddRows = false;
			this.MessageView.AllowUserToDeleteRows = false;
			this.MessageView.AllowUserToOrderColumns = true;
			this.MessageView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.MessageView.BackgroundColor = System.Drawing.Color.White;
			this.MessageView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.MessageView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.MessageView_DateTime,
            this.MessageView_Node,
            this.MessageView_Message,
            this.MessageView_Value});
			this.MessageView.Location = new System.Drawing.Point(0, 3);
			this.MessageView.Name = "MessageView";
			this.MessageView.ReadOnly = true;
			this.MessageView.RowHeadersVisible = false;
			this.MessageView.RowTemplate.Height = 21;
			this.MessageView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.MessageView.Size = new System.Drawing.Size(763, 248);
			this.MessageView.TabIndex = 0;
			// 
			// MessageView_DateTime
			// 
			this.MessageView_DateTime.HeaderText = "時間";
			this.MessageView_DateTime.Name = "MessageView_DateTime";
			this.MessageView_DateTime.ReadOnly = true;
			// 
			// MessageView_Node
			// 
			this.MessageView_Node.HeaderText = "ノード";
			this.MessageView_Node.Name = "MessageView_Node";
			this.MessageView_Node.ReadOnly = true;
			// 
			// MessageView_Message
			// 
			this.MessageView_Message.HeaderText = "メッセージ";
			this.MessageView_Message.Name = "MessageView_Message";
			this.MessageView_Message.ReadOnly = true;
			// 
			// MessageView_Value
			// 
			this.MessageView_Value.HeaderText = "内容";
			this.MessageView_Value.Name = "MessageView_Value";
			this.MessageView_Value.ReadOnly = true;
			this.MessageView_Value.Width = 460;
			// 
			// Tabs
			// 
			this.Tabs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.Tabs.Controls.Add(this.NodeTab);
			this.Tabs.Controls.Add(this.QueryTab);
			this.Tabs.Controls.Add(this.KeyTab);
			this.Tabs.Controls.Add(this.ClusterTab);
			this.Tabs.Controls.Add(this.NodeDomainTab);
			this.Tabs.Controls.Add(this.LineSpeedTab);
			this.Tabs.Controls.Add(this.KeyDomainTab);
			this.Tabs.Controls.Add(this.tabPage1);
			this.Tabs.Location = new System.Drawing.Point(0, 3);
			this.Tabs.Name = "Tabs";
			this.Tabs.SelectedIndex = 0;
			this.Tabs.Size = new System.Drawing.Size(770, 292);
			this.Tabs.TabIndex = 0;
			// 
			// NodeTab
			// 
			this.NodeTab.Controls.Add(this.NodeList);
			this.NodeTab.Location = new System.Drawing.Point(4, 22);
			this.NodeTab.Name = "NodeTab";
			this.NodeTab.Padding = new System.Windows.Forms.Padding(3);
			this.NodeTab.Size = new System.Drawing.Size(762, 266);
			this.NodeTab.TabIndex = 0;
			this.NodeTab.Text = "ノード";
			this.NodeTab.UseVisualStyleBackColor = true;
			// 
			// NodeList
			// 
			this.NodeList.AllowUserToAddRows = false;
			this.NodeList.AllowUserToDeleteRows = false;
			this.NodeList.AllowUserToOrderColumns = true;
			this.NodeList.BackgroundColor = System.Drawing.Color.White;
			this.NodeList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			this.NodeList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.NodeList_EndPoint,
            this.NodeList_Port,
            this.NodeList_Port0,
            this.NodeList_LineSpeed,
            this.NodeList_Cluster});
			this.NodeList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.NodeList.Location = new System.Drawing.Point(3, 3);
			this.NodeList.Name = "NodeList";
			this.NodeList.ReadOnly = true;
			this.NodeList.RowHeadersVisible = false;
			this.NodeList.RowTemplate.Height = 21;
			this.NodeList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.NodeList.Size = new System.Drawing.Size(756, 260);
			this.NodeList.TabIndex = 0;
			// 
			// NodeList_EndPoint
			// 
			this.NodeList_EndPoint.DataPropertyName = "EndPoint.Point";
			this.NodeList_EndPoint.HeaderText = "エンドポイント";
			this.NodeList_EndPoint.Name = "NodeList_EndPoint";
			this.NodeList_EndPoint.ReadOnly = true;
			// 
			// NodeList_Port
			// 
			this.NodeList_Port.DataPropertyName = "EndPoint.Port";
			this.NodeList_Port.HeaderText = "ポート";
			this.NodeList_Port.Name = "NodeList_Port";
			this.NodeList_Port.ReadOnly = true;
			// 
			// NodeList_Port0
			// 
			this.NodeList_Port0.DataPropertyName = "Port0";
			this.NodeList_Port0.HeaderText = "Port 0";
			this.NodeList_Port0.Name = "NodeList_Port0";
			this.NodeList_Port0.ReadOnly = true;
			// 
			// NodeList_LineSpeed
			// 
			this.NodeList_LineSpeed.DataPropertyName = "LineSpeed";
			dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			dataGridViewCellStyle3.Format = "N0";
			this.NodeList_LineSpeed.DefaultCellStyle = dataGridViewCellStyle3;
			this.NodeList_LineSpeed.HeaderText = "回線速度";
			this.NodeList_LineSpeed.Name = "NodeList_LineSpeed";
			this.NodeList_LineSpeed.ReadOnly = true;
			// 
			// NodeList_Cluster
			// 
			this.NodeList_Cluster.DataPropertyName = "ClusterWords";
			this.NodeList_Cluster.HeaderText = "クラスタ";
			this.NodeList_Cluster.Name = "NodeList_Cluster";
			this.NodeList_Cluster.ReadOnly = true;
			this.NodeList_Cluster.Width = 353;
			// 
			// QueryTab
			// 
			this.QueryTab.Controls.Add(this.QueryList);
			this.QueryTab.Location = new System.Drawing.Point(4, 22);
			this.QueryTab.Name = "QueryTab";
			this.QueryTab.Padding = new System.Windows.Forms.Padding(3);
			this.QueryTab.Size = new System.Drawing.Size(762, 266);
			this.QueryTab.TabIndex = 1;
			this.QueryTab.Text = "クエリ";
			this.QueryTab.UseVisualStyleBackColor = true;
			// 
			// QueryList
			// 
			this.QueryList.AllowUserToAddRows = false;
			this.QueryList.AllowUserToDeleteRows = false;
			this.QueryList.AllowUserToOrderColumns = true;
			this.QueryList.BackgroundColor = System.Drawing.Color.White;
			this.QueryList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.QueryList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.QueryList_EndPoint,
            this.QueryList_KeyWords});
			this.QueryList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.QueryList.Location = new System.Drawing.Point(3, 3);
			this.QueryList.Name = "QueryList";
			this.QueryList.ReadOnly = true;
			this.QueryList.RowHeadersVisible = false;
			this.QueryList.RowTemplate.Height = 21;
			this.QueryList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.QueryList.Size = new System.Drawing.Size(756, 260);
			this.QueryList.TabIndex = 0;
			// 
			// QueryList_EndPoint
			// 
			this.QueryList_EndPoint.HeaderText = "エンドポイント";
			this.QueryList_EndPoint.Name = "QueryList_EndPoint";
			this.QueryList_EndPoint.ReadOnly = true;
			// 
			// QueryList_KeyWords
			// 
			this.QueryList_KeyWords.HeaderText = "キーワード";
			this.QueryList_KeyWords.Name = "QueryList_KeyWords";
			this.QueryList_KeyWords.ReadOnly = true;
			this.QueryList_KeyWords.Width = 653;
			// 
			// KeyTab
			// 
			this.KeyTab.Controls.Add(this.FileList);
			this.KeyTab.Location = new System.Drawing.Point(4, 22);
			this.KeyTab.Name = "KeyTab";
			this.KeyTab.Padding = new System.Windows.Forms.Padding(3);
			this.KeyTab.Size = new System.Drawing.Size(762, 266);
			this.KeyTab.TabIndex = 2;
			this.KeyTab.Text = "キー";
			this.KeyTab.UseVisualStyleBackColor = true;
			// 
			// FileList
			// 
			this.FileList.AllowUserToAddRows = false;
			this.FileList.AllowUserToDeleteRows = false;
			this.FileList.AllowUserToOrderColumns = true;
			this.FileList.BackgroundColor = System.Drawing.Color.White;
			this.FileList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.FileList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.FileList_EndPoint,
            this.FileList_Port,
            this.FileList_Domain,
            this.FileList_FileName,
            this.FileList_FileSize,
            this.FileList_MD5});
			this.FileList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.FileList.Location = new System.Drawing.Point(3, 3);
			this.FileList.Name = "FileList";
			this.FileList.ReadOnly = true;
			this.FileList.RowHeadersVisible = false;
			this.FileList.RowTemplate.Height = 21;
			this.FileList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.FileList.Size = new System.Drawing.Size(756, 260);
			this.FileList.TabIndex = 0;
			// 
			// FileList_EndPoint
			// 
			this.FileList_EndPoint.DataPropertyName = "EndPoint.Point";
			this.FileList_EndPoint.HeaderText = "エンドポイント";
			this.FileList_EndPoint.Name = "FileList_EndPoint";
			this.FileList_EndPoint.ReadOnly = true;
			// 
			// FileList_Port
			// 
			this.FileList_Port.DataPropertyName = "EndPoint.Port";
			this.FileList_Port.HeaderText = "ポート";
			this.FileList_Port.Name = "FileList_Port";
			this.FileList_Port.ReadOnly = true;
			// 
			// FileList_Domain
			// 
			this.FileList_Domain.HeaderText = "ドメイン";
			this.FileList_Domain.Name = "FileList_Domain";
			this.FileList_Domain.ReadOnly = true;
			// 
			// FileList_FileName
			// 
			this.FileList_FileName.HeaderText = "ファイル名";
			this.FileList_FileName.Name = "FileList_FileName";
			this.FileList_FileName.ReadOnly = true;
			this.FileList_FileName.Width = 253;
			// 
			// FileList_FileSize
			// 
			dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			dataGridViewCellStyle4.Format = "N0";
			dataGridViewCellStyle4.NullValue = null;
			this.FileList_FileSize.DefaultCellStyle = dataGridViewCellStyle4;
			this.FileList_FileSize.HeaderText = "ファイルサイズ";
			this.FileList_FileSize.Name = "FileList_FileSize";
			this.FileList_FileSize.ReadOnly = true;
			// 
			// FileList_MD5
			// 
			this.FileList_MD5.HeaderText = "ハッシュ";
			this.FileList_MD5.Name = "FileList_MD5";
			this.FileList_MD5.ReadOnly = true;
			// 
			// ClusterTab
			// 
			this.ClusterTab.Controls.Add(this.ClusterList);
			this.ClusterTab.Location = new System.Drawing.Point(4, 22);
			this.ClusterTab.Name = "ClusterTab";
			this.ClusterTab.Padding = new System.Windows.Forms.Padding(3);
			this.ClusterTab.Size = new System.Drawing.Size(762, 266);
			this.ClusterTab.TabIndex = 3;
			this.ClusterTab.Text = "クラスタ";
			this.ClusterTab.UseVisualStyleBackColor = true;
			// 
			// ClusterList
			// 
			this.ClusterList.AllowUserToAddRows = false;
			this.ClusterList.AllowUserToDeleteRows = false;
			this.ClusterList.AllowUserToOrderColumns = true;
			this.ClusterList.BackgroundColor = System.Drawing.Color.White;
			this.ClusterList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.ClusterList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ClusterList_ClusterWord,
            this.ClusterList_Count});
			this.ClusterList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ClusterList.Location = new System.Drawing.Point(3, 3);
			this.ClusterList.Name = "ClusterList";
			this.ClusterList.ReadOnly = true;
			this.ClusterList.RowHeadersVisible = false;
			this.ClusterList.RowTemplate.Height = 21;
			this.ClusterList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.ClusterList.Size = new System.Drawing.Size(756, 260);
			this.ClusterList.TabIndex = 0;
			// 
			// ClusterList_ClusterWord
			// 
			this.ClusterList_ClusterWord.HeaderText = "クラスタワード";
			this.ClusterList_ClusterWord.Name = "ClusterList_ClusterWord";
			this.ClusterList_ClusterWord.ReadOnly = true;
			this.ClusterList_ClusterWord.Width = 653;
			// 
			// ClusterList_Count
			// 
			dataGridViewCellStyle5.Format = "N0";
			this.ClusterList_Count.DefaultCellStyle = dataGridViewCellStyle5;
			this.ClusterList_Count.HeaderText = "カウント";
			this.ClusterList_Count.Name = "ClusterList_Count";
			this.ClusterList_Count.ReadOnly = true;
			// 
			// NodeDomainTab
			// 
			this.NodeDomainTab.Controls.Add(this.NodeDomainList);
			this.NodeDomainTab.Location = new System.Drawing.Point(4, 22);
			this.NodeDomainTab.Name = "NodeDomainTab";
			this.NodeDomainTab.Padding = new System.Windows.Forms.Padding(3);
			this.NodeDomainTab.Size = new System.Drawing.Size(762, 266);
			this.NodeDomainTab.TabIndex = 5;
			this.NodeDomainTab.Text = "ノードドメイン";
			this.NodeDomainTab.UseVisualStyleBackColor = true;
			// 
			// NodeDomainList
			// 
			this.NodeDomainList.AllowUserToAddRows = false;
			this.NodeDomainList.AllowUserToDeleteRows = false;
			this.NodeDomainList.AllowUserToOrderColumns = true;
			this.NodeDomainList.BackgroundColor = System.Drawing.Color.White;
			this.NodeDomainList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.NodeDomainList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.DomainList_Domain,
            this.DomainList_Count});
			this.NodeDomainList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.NodeDomainList.Location = new System.Drawing.Point(3, 3);
			this.NodeDomainList.Name = "NodeDomainList";
			this.NodeDomainList.ReadOnly = true;
			this.NodeDomainList.RowHeadersVisible = false;
			this.NodeDomainList.RowTemplate.Height = 21;
			this.NodeDomainList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.NodeDomainList.Size = new System.Drawing.Size(756, 260);
			this.NodeDomainList.TabIndex = 0;
			// 
			// DomainList_Domain
			// 
			this.DomainList_Domain.HeaderText = "ドメイン";
			this.DomainList_Domain.Name = "DomainList_Domain";
			this.DomainList_Domain.ReadOnly = true;
			this.DomainList_Domain.Width = 653;
			// 
			// DomainList_Count
			// 
			dataGridViewCellStyle6.Format = "N0";
			this.DomainList_Count.DefaultCellStyle = dataGridViewCellStyle6;
			this.DomainList_Count.HeaderText = "カウント";
			this.DomainList_Count.Name = "DomainList_Count";
			this.DomainList_Count.ReadOnly = true;
			// 
			// LineSpeedTab
			// 
			this.LineSpeedTab.Controls.Add(this.NodeLineSpeedList);
			this.LineSpeedTab.Location = new System.Drawing.Point(4, 22);
			this.LineSpeedTab.Name = "LineSpeedTab";
			this.LineSpeedTab.Padding = new System.Windows.Forms.Padding(3);
			this.LineSpeedTab.Size = new System.Drawing.Size(762, 266);
			this.LineSpeedTab.TabIndex = 6;
			this.LineSpeedTab.Text = "ノード回線速度";
			this.LineSpeedTab.UseVisualStyleBackColor = true;
			// 
			// NodeLineSpeedList
			// 
			this.NodeLineSpeedList.AllowUserToAddRows = false;
			this.NodeLineSpeedList.AllowUserToDeleteRows = false;
			this.NodeLineSpeedList.AllowUserToOrderColumns = true;
			this.NodeLineSpeedList.BackgroundColor = System.Drawing.Color.White;
			this.NodeLineSpeedList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.NodeLineSpeedList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.LineSpeedList_LineSpeed,
            this.LineSpeedList_Count});
			this.NodeLineSpeedList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.NodeLineSpeedList.Location = new System.Drawing.Point(3, 3);
			this.NodeLineSpeedList.Name = "NodeLineSpeedList";
			this.NodeLineSpeedList.ReadOnly = true;
			this.NodeLineSpeedList.RowHeadersVisible = false;
			this.NodeLineSpeedList.RowTemplate.Height = 21;
			this.NodeLineSpeedList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.NodeLineSpeedList.Size = new System.Drawing.Size(756, 260);
			this.NodeLineSpeedList.TabIndex = 0;
			// 
			// LineSpeedList_LineSpeed
			// 
			dataGridViewCellStyle7.Format = "N1";
			this.LineSpeedList_LineSpeed.DefaultCellStyle = dataGridViewCellStyle7;
			this.LineSpeedList_LineSpeed.HeaderText = "回線速度";
			this.LineSpeedList_LineSpeed.Name = "LineSpeedList_LineSpeed";
			this.LineSpeedList_LineSpeed.ReadOnly = true;
			this.LineSpeedList_LineSpeed.Width = 653;
			// 
			// LineSpeedList_Count
			// 
			this.LineSpeedList_Count.HeaderText = "カウント";
			this.LineSpeedList_Count.Name = "LineSpeedList_Count";
			this.LineSpeedList_Count.ReadOnly = true;
			// 
			// KeyDomainTab
			// 
			this.KeyDomainTab.Controls.Add(this.FileDomainList);
			this.KeyDomainTab.Location = new System.Drawing.Point(4, 22);
			this.KeyDomainTab.Name = "KeyDomainTab";
			this.KeyDomainTab.Padding = new System.Windows.Forms.Padding(3);
			this.KeyDomainTab.Size = new System.Drawing.Size(762, 266);
			this.KeyDomainTab.TabIndex = 7;
			this.KeyDomainTab.Text = "キードメイン";
			this.KeyDomainTab.UseVisualStyleBackColor = true;
			// 
			// FileDomainList
			// 
			this.FileDomainList.AllowUserToAddRows = false;
			this.FileDomainList.AllowUserToDeleteRows = false;
			this.FileDomainList.AllowUserToOrderColumns = true;
			this.FileDomainList.BackgroundColor = System.Drawing.Color.White;
			this.FileDomainList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.FileDomainList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.FileDomainList_Domain,
            this.FileDomain_Count});
			this.FileDomainList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.FileDomainList.Location = new System.Drawing.Point(3, 3);
			this.FileDomainList.Name = "FileDomainList";
			this.FileDomainList.ReadOnly = true;
			this.FileDomainList.RowHeadersVisible = false;
			this.FileDomainList.RowTemplate.Height = 21;
			this.FileDomainList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.FileDomainList.Size = new System.Drawing.Size(756, 260);
			this.FileDomainList.TabIndex = 0;
			// 
			// FileDomainList_Domain
			// 
			this.FileDomainList_Domain.HeaderText = "ドメイン";
			this.FileDomainList_Domain.Name = "FileDomainList_Domain";
			this.FileDomainList_Domain.ReadOnly = true;
			this.FileDomainList_Domain.Width = 653;
			// 
			// FileDomain_Count
			// 
			dataGridViewCellStyle8.Format = "N0";
			this.FileDomain_Count.DefaultCellStyle = dataGridViewCellStyle8;
			this.FileDomain_Count.HeaderText = "カウント";
			this.FileDomain_Count.Name = "FileDomain_Count";
			this.FileDomain_Count.ReadOnly = true;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.LogList);
			this.tabPage1.Location = new System.Drawing.Point(4, 22);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage1.Size = new System.Drawing.Size(762, 266);
			this.tabPage1.TabIndex = 8;
			this.tabPage1.Text = "ログ";
			this.tabPage1.UseVisualStyleBackColor = true;
			// 
			// LogList
			// 
			this.LogList.AllowUserToAddRows = false;
			this.LogList.AllowUserToDeleteRows = false;
			this.LogList.BackgroundColor = System.Drawing.Color.White;
			this.LogList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.LogList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Log_Time,
            this.Log_Log});
			this.LogList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.LogList.Location = new System.Drawing.Point(3, 3);
			this.LogList.Name = "LogList";
			this.LogList.ReadOnly = true;
			this.LogList.RowHeadersVisible = false;
			this.LogList.RowTemplate.Height = 21;
			this.LogList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.LogList.Size = new System.Drawing.Size(756, 260);
			this.LogList.TabIndex = 0;
			// 
			// Log_Time
			// 
			this.Log_Time.HeaderText = "日付時刻";
			this.Log_Time.Name = "Log_Time";
			this.Log_Time.ReadOnly = true;
			// 
			// Log_Log
			// 
			this.Log_Log.HeaderText = "ログ";
			this.Log_Log.Name = "Log_Log";
			this.Log_Log.ReadOnly = true;
			this.Log_Log.Width = 653;
			// 
			// 設定OToolStripMenuItem
			// 
			this.設定OToolStripMenuItem.Name = "設定OToolStripMenuItem";
			this.設定OToolStripMenuItem.Size = new System.Drawing.Size(214, 22);
			this.設定OToolStripMenuItem.Text = "オプション(&O)";
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(211, 6);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(211, 6);
			// 
			// StartButton
			// 
			this.StartButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.StartButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.StartButton.Location = new System.Drawing.Point(7, 527);
			this.StartButton.Name = "StartButton";
			this.StartButton.Size = new System.Drawing.Size(225, 23);
			this.StartButton.TabIndex = 5;
			this.StartButton.Text = "開始(&S)";
			this.StartButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.StartButton.UseVisualStyleBackColor = true;
			this.StartButton.Click += new System.EventHandler(this.StartButton_Click);
			// 
			// openFileDialog
			// 
			this.openFileDialog.FileName = "Noderef.txt";
			this.openFileDialog.Filter = "テキスト ファイル (*.txt)|*.txt|すべてのファイル (*.*)|*.*";
			// 
			// splitContainer2
			// 
			this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer2.Location = new System.Drawing.Point(0, 26);
			this.splitContainer2.Name = "splitContainer2";
			// 
			// splitContainer2.Panel1
			// 
			this.splitContainer2.Panel1.Controls.Add(this.panel1);
			// 
			// splitContainer2.Panel2
			// 
			this.splitContainer2.Panel2.Controls.Add(this.splitContainer1);
			this.splitContainer2.Size = new System.Drawing.Size(1008, 553);
			this.splitContainer2.SplitterDistance = 234;
			this.splitContainer2.TabIndex = 5;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.StartButton);
			this.panel1.Controls.Add(this.NodeView);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(234, 553);
			this.panel1.TabIndex = 0;
			// 
			// MainWindow
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1008, 602);
			this.Controls.Add(this.splitContainer2);
			this.Controls.Add(this.statusStrip);
			this.Controls.Add(this.menuStrip1);
			this.DoubleBuffered = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MainMenuStrip = this.menuStrip1;
			this.Name = "MainWindow";
			this.Text = "Winny Protocol Analyzer";
			this.Load += new System.EventHandler(this.MainWindow_Load);
			this.Shown += new System.EventHandler(this.MainWindow_Shown);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainWindow_FormClosing);
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this.statusStrip.ResumeLayout(false);
			this.statusStrip.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.NodeView)).EndInit();
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.MessageView)).EndInit();
			this.Tabs.ResumeLayout(false);
			this.NodeTab.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.NodeList)).EndInit();
			this.QueryTab.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.QueryList)).EndInit();
			this.KeyTab.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.FileList)).EndInit();
			this.ClusterTab.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.ClusterList)).EndInit();
			this.NodeDomainTab.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.NodeDomainList)).EndInit();
			this.LineSpeedTab.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.NodeLineSpeedList)).EndInit();
			this.KeyDomainTab.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.FileDomainList)).EndInit();
			this.tabPage1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.LogList)).EndInit();
			this.splitContainer2.Panel1.ResumeLayout(false);
			this.splitContainer2.Panel2.ResumeLayout(false);
			this.splitContainer2.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		/// <summary>
		/// Designer container; Dispose releases it when it is set.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.MenuStrip menuStrip1;
		private System.Windows.Forms.StatusStrip statusStrip;
		/// <summary>
		/// Left-hand grid of known end points; SetNode and UnsetNode colour its rows during
		/// sessions.
		/// </summary>
		private System.Windows.Forms.DataGridView NodeView;
		private System.Windows.Forms.SplitContainer splitContainer1;
		/// <summary>
		/// Protocol message log that AddMessageView writes.
		/// </summary>
		private System.Windows.Forms.DataGridView MessageView;
		private System.Windows.Forms.TabControl Tabs;
		private System.Windows.Forms.TabPage NodeTab;
		private System.Windows.Forms.TabPage QueryTab;
		private System.Windows.Forms.ToolStripMenuItem analyzerAToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem 終了XToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem ヘルプHToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem バージョン情報VToolStripMenuItem;
		private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
		private System.Windows.Forms.TabPage KeyTab;
		private System.Windows.Forms.TabPage ClusterTab;
		private System.Windows.Forms.ToolStripMenuItem ノードリスト読み込みToolStripMenuItem;
		/// <summary>
		/// Nodes from a completed handshake, a node-reference message or loaded data.
		/// </summary>
		private System.Windows.Forms.DataGridView NodeList;
		/// <summary>
		/// Point and keyword pairs seen in incoming queries, without duplicates.
		/// </summary>
		private System.Windows.Forms.DataGridView QueryList;
		/// <summary>
		/// Keys from ProcessQuery or loaded data, without duplicates by point, port and hash.
		/// </summary>
		private System.Windows.Forms.DataGridView FileList;
		/// <summary>
		/// Count of each cluster word, updated through AddClusterList.
		/// </summary>
		private System.Windows.Forms.DataGridView ClusterList;
		private System.Windows.Forms.TabPage NodeDomainTab;
		/// <summary>
		/// Count of each node domain, updated through AddNodeDomainList.
		/// </summary>
		private System.Windows.Forms.DataGridView NodeDomainList;
		private System.Windows.Forms.TabPage LineSpeedTab;
		/// <summary>
		/// Count of each peer line speed after a handshake, grouped by N1 text.
		/// </summary>
		private System.Windows.Forms.DataGridView NodeLineSpeedList;
		private System.Windows.Forms.TabPage KeyDomainTab;
		/// <summary>
		/// Count of each key domain, updated from _AddFileList.
		/// </summary>
		private System.Windows.Forms.DataGridView FileDomainList;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripMenuItem 設定OToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.Button StartButton;
		private System.Windows.Forms.ToolStripMenuItem analyzerAToolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem ノードリストの読み込みRToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripMenuItem 環境設定ToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
		private System.Windows.Forms.ToolStripMenuItem 終了XToolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem ヘルプHToolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem バージョン情報VToolStripMenuItem1;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel2;
		private System.Windows.Forms.SplitContainer splitContainer2;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.TabPage tabPage1;
		/// <summary>
		/// Application log that AddLog writes.
		/// </summary>
		private System.Windows.Forms.DataGridView LogList;
		/// <summary>
		/// Disposed explicitly in MainWindow_FormClosing before Environment.Exit.
		/// </summary>
		private System.Windows.Forms.ToolStripProgressBar ProgressBar;
		private System.Windows.Forms.ToolStripStatusLabel StatusLabel;
		private System.Windows.Forms.DataGridViewTextBoxColumn NodeView_EndPoint;
		private System.Windows.Forms.DataGridViewTextBoxColumn NodeView_Port;
		private System.Windows.Forms.DataGridViewTextBoxColumn MessageView_DateTime;
		private System.Windows.Forms.DataGridViewTextBoxColumn MessageView_Node;
		private System.Windows.Forms.DataGridViewTextBoxColumn MessageView_Message;
		private System.Windows.Forms.DataGridViewTextBoxColumn MessageView_Value;
		private System.Windows.Forms.DataGridViewTextBoxColumn FileList_EndPoint;
		private System.Windows.Forms.DataGridViewTextBoxColumn FileList_Port;
		private System.Windows.Forms.DataGridViewTextBoxColumn FileList_Domain;
		private System.Windows.Forms.DataGridViewTextBoxColumn FileList_FileName;
		private System.Windows.Forms.DataGridViewTextBoxColumn FileList_FileSize;
		private System.Windows.Forms.DataGridViewTextBoxColumn FileList_MD5;
		private System.Windows.Forms.DataGridViewTextBoxColumn Log_Time;
		private System.Windows.Forms.DataGridViewTextBoxColumn Log_Log;
		private System.Windows.Forms.DataGridViewTextBoxColumn NodeList_EndPoint;
		private System.Windows.Forms.DataGridViewTextBoxColumn NodeList_Port;
		private System.Windows.Forms.DataGridViewTextBoxColumn NodeList_Port0;
		private System.Windows.Forms.DataGridViewTextBoxColumn NodeList_LineSpeed;
		private System.Windows.Forms.DataGridViewTextBoxColumn NodeList_Cluster;
		private System.Windows.Forms.DataGridViewTextBoxColumn ClusterList_ClusterWord;
		private System.Windows.Forms.DataGridViewTextBoxColumn ClusterList_Count;
		private System.Windows.Forms.DataGridViewTextBoxColumn DomainList_Domain;
		private System.Windows.Forms.DataGridViewTextBoxColumn DomainList_Count;
		private System.Windows.Forms.DataGridViewTextBoxColumn LineSpeedList_LineSpeed;
		private System.Windows.Forms.DataGridViewTextBoxColumn LineSpeedList_Count;
		private System.Windows.Forms.DataGridViewTextBoxColumn FileDomainList_Domain;
		private System.Windows.Forms.DataGridViewTextBoxColumn FileDomain_Count;
		private System.Windows.Forms.DataGridViewTextBoxColumn QueryList_EndPoint;
		private System.Windows.Forms.DataGridViewTextBoxColumn QueryList_KeyWords;

		#endregion

	}
}
