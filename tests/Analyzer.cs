using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Serialization;
using WinnyProtocolAnalyzer.Data;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WinnyProtocolAnalyzer.Tests
{
	/// <summary>
	/// The program's main window in a working folder of its own, driven from the test thread,
	/// which pumps the window's messages while peers work on other threads.
	/// </summary>
	internal sealed class Analyzer : IDisposable
	{
		public const string Hash1 = "00112233445566778899AABBCCDDEEFF";
		public const string Hash2 = "FFEEDDCCBBAA99887766554433221100";
		public const string Hash3 = "0123456789ABCDEF0123456789ABCDEF";

		public readonly string Folder = Path.Combine(Path.GetTempPath(), "wpa-" + Guid.NewGuid().ToString("N"));
		public readonly int Port = FreePort();
		public readonly MainWindow Window;

		/// <summary>
		/// Writes a Noderef.txt naming nodeRefPort and Settings.xml (after adjust, which runs in the
		/// working folder), then opens the window, with load handled after the window's own Load.
		/// </summary>
		public Analyzer(Action<Settings> adjust = null, int nodeRefPort = 1, EventHandler load = null)
		{
			Directory.CreateDirectory(Folder);
			Environment.CurrentDirectory = Folder;
			File.WriteAllText("Noderef.txt", NodeRefLine("127.0.0.1:" + nodeRefPort) + "\n");
			Settings settings = new Settings() { Port = this.Port };
			if(adjust != null) {
				adjust(settings);
			}
			using(FileStream stream = new FileStream("Settings.xml", FileMode.Create)) {
				new XmlSerializer(typeof(Settings)).Serialize(stream, settings);
			}
			Window = new MainWindow();
			Window.Load += load;
			Window.Show();
			Pump(() => Data.NodeList.Count > 0 && Grid("NodeView").Count > 0 && Find<Button>("StartButton").Enabled);
		}

		public Data.Data Data { get { return Field<Data.Data>(Window, "Data"); } }
		public Settings Settings { get { return Field<Settings>(Window, "settings"); } }

		public static T Field<T>(object target, string name)
		{
			return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
		}

		public T Find<T>(string name) where T : Control
		{
			return (T)Window.Controls.Find(name, true)[0];
		}

		/// <summary>
		/// The rows of a grid, each as its cells' text joined by '|'.
		/// </summary>
		public List<string> Grid(string name)
		{
			List<string> rows = new List<string>();
			foreach(DataGridViewRow row in Find<DataGridView>(name).Rows) {
				List<string> cells = new List<string>();
				foreach(DataGridViewCell cell in row.Cells) {
					cells.Add(Convert.ToString(cell.Value));
				}
				rows.Add(string.Join("|", cells));
			}
			return rows;
		}

		/// <summary>
		/// Presses 開始 and waits until the analyzer listens.
		/// </summary>
		public void Start()
		{
			Find<Button>("StartButton").PerformClick();
			Run(() => {
				for(int i = 0; ; i++) {
					try {
						using(TcpClient client = new TcpClient()) {
							client.Connect(IPAddress.Loopback, Port);
						}
						return 0;
					} catch(SocketException) {
						if(i > 100) throw;
						Thread.Sleep(100);
					}
				}
			});
		}

		/// <summary>
		/// A stand-in node that connects from localAddress and finishes the handshake.
		/// </summary>
		public Peer.Peer Connect(string localAddress = "127.0.0.1", string mode = "")
		{
			return Run(() => {
				TcpClient client = new TcpClient(new IPEndPoint(IPAddress.Parse(localAddress), 0));
				client.Connect(IPAddress.Loopback, Port);
				Peer.Peer peer = new Peer.Peer(client.GetStream());
				peer.Handshake(mode, (IPEndPoint)client.Client.LocalEndPoint);
				return peer;
			});
		}

		/// <summary>
		/// Runs work on another thread while this one pumps the window's messages.
		/// </summary>
		public static T Run<T>(Func<T> work)
		{
			Task<T> task = Task.Run(work);
			Pump(() => task.IsCompleted, 60);
			return task.Result;
		}

		public static void Pump(Func<bool> done, int seconds = 20)
		{
			DateTime until = DateTime.Now.AddSeconds(seconds);
			while(!done()) {
				Assert.True(DateTime.Now < until, "timed out");
				Application.DoEvents();
				Thread.Sleep(20);
			}
		}

		/// <summary>
		/// A node list line in the format that MainWindow.LoadNodes reads.
		/// </summary>
		public static string NodeRefLine(string endPoint)
		{
			byte[] key = System.Text.Encoding.Default.GetBytes("opiewf6ascxlv");
			key[0] = 0x41;
			byte[] data = System.Text.Encoding.Default.GetBytes(endPoint);
			new RC4(key).Cipher(data, data.Length);
			return "@41" + Utility.ByteArrayToHexString(data);
		}

		public static Key NewKey(string name, string hash, string trip = "")
		{
			return new Key(IPAddress.Parse("127.0.0.7"), 7007, false, 1234, hash, name, trip, 0, 0, 0, true, 0);
		}

		static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		public void Dispose()
		{
			Window.Stop();
			Window.Hide();
		}
	}
}
