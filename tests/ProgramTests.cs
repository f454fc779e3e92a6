/*
 * Covers the window's startup from Settings.xml and Noderef.txt, the settings dialog, saving and
 * reloading Data, key search, duplicate handling, the UPnP port mapping and the helper functions.
 * Window tests go through Analyzer, which writes both files into a new working folder and pumps
 * messages until the node grid fills. The other tests build Data or the dialog directly over
 * temporary folders. Test parallelization is disabled for the assembly, so the tests never overlap
 * while they change the current directory or the port mapping table.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using NATUPNPLib;
using WinnyProtocolAnalyzer.Data;
using Xunit;

namespace WinnyProtocolAnalyzer.Tests
{
	public class ProgramTests
	{
		/// <summary>
		/// Each row traces how the window reconciles the three flags. (true, true, false) keeps
		/// only the all-nodes flag. (false, true, true) has both "only for" flags set, and they
		/// become the all-nodes flag. (false, false, true) keeps the single key-only flag as given.
		/// </summary>
		[Theory]
		[InlineData(true, true, false, true, false, false)]
		[InlineData(false, true, true, true, false, false)]
		[InlineData(false, false, true, false, false, true)]
		public void WindowStartsWithSettingsXmlAndReconcilesReverseResolution(bool all, bool node, bool key, bool expectAll, bool expectNode, bool expectKey)
		{
			using(Analyzer analyzer = new Analyzer(s => {
				s.ReverseResolution = all;
				s.ReverseResolutionOnlyForNode = node;
				s.ReverseResolutionOnlyForKey = key;
				s.Connections = 7;
			})) {
				Settings settings = analyzer.Settings;
				Assert.Equal(analyzer.Port, settings.Port);
				Assert.Equal(7, settings.Connections);
				// The three flags are compared as one array, so a failure reports all of them
				// together.
				Assert.Equal(new[] { expectAll, expectNode, expectKey }, new[] { settings.ReverseResolution, settings.ReverseResolutionOnlyForNode, settings.ReverseResolutionOnlyForKey });
				Assert.Equal("Winny Protocol Analyzer", analyzer.Window.Text);
			}
		}

		[Fact]
		public void NodeListLineBecomesNodeInDataAndNodeView()
		{
			// Port 7123 reaches the window only through the encrypted line in Noderef.txt. The
			// node list and the "address|port" grid row therefore show that LoadNodes decodes it.
			using(Analyzer analyzer = new Analyzer(nodeRefPort: 7123)) {
				Assert.Equal("127.0.0.1:7123", analyzer.Data.NodeList[0].EndPoint.IPAddress + ":" + analyzer.Data.NodeList[0].EndPoint.Port);
				Assert.Equal(new List<string> { "127.0.0.1|7123" }, analyzer.Grid("NodeView"));
			}
		}

		[Fact]
		public void ThreadsStartedWhileTheWindowLoadsMustInvokeOnIt()
		{
			// Nullable, so Assert.True fails on null if the Load handler never ran.
			bool? invokeRequired = null;
			using(Analyzer analyzer = new Analyzer(load: (sender, e) => {
				// The handler runs inside Show, so the window handle already exists. A pool thread
				// reading InvokeRequired must then see true. Reading the property needs no message
				// loop, so the Wait here does not block it.
				Task.Run(() => invokeRequired = ((Control)sender).InvokeRequired).Wait();
			})) {
				Assert.True(invokeRequired);
			}
		}

		[Fact]
		public void ReverseResolutionNamesNodesThroughTheNslookupStandIn()
		{
			// Four directories up from the build output, where the nslookup executable that the
			// README describes is kept.
			string standIn = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/nslookup/nslookup"));
			using(Analyzer analyzer = new Analyzer(settings => {
				settings.ReverseResolution = true;
				// This runs in adjust because adjust comes after the default Noderef.txt is
				// written. It replaces that file with three entries: a host name, a private
				// address and loopback.
				File.WriteAllText("Noderef.txt", Analyzer.NodeRefLine("node.ex.ne.jp:6001") + "\n" + Analyzer.NodeRefLine("10.1.2.3:6000") + "\n" + Analyzer.NodeRefLine("127.0.0.1:7102") + "\n");
				// The README's steps for placing the stand-in in the working folder.
				Process.Start(new ProcessStartInfo("sh", "-c \"mkdir -p 'C:\\' C:/Windows/System32 && cp '" + standIn + "' C:/Windows/System32/nslookup.exe && ln -s C:/Windows/System32/nslookup.exe 'C:\\Windows\\System32\\nslookup.exe'\"") { UseShellExecute = false }).WaitForExit();
			})) {
				// The constructor only waits for at least one node, so the test waits again here
				// until all three are listed.
				Analyzer.Pump(() => analyzer.Data.NodeList.Count == 3);
				// The expected outcome: the host name stays as written, the private address stays
				// numeric, and loopback comes back as localhost.
				Assert.Equal(new[] { "node.ex.ne.jp", "10.1.2.3", "localhost" }, analyzer.Data.NodeList.Select(node => node.EndPoint.Point));
				// The domain of the host name is the label before its suffix, as
				// EndPointDomainIsTheLabelBeforeTheSuffix checks.
				Assert.Equal("ex", analyzer.Data.NodeList[0].EndPoint.Domain);
				Assert.Equal(new List<string> { "node.ex.ne.jp|6001", "10.1.2.3|6000", "localhost|7102" }, analyzer.Grid("NodeView"));
			}
		}

		[Fact]
		public void SettingsDialogWritesBackOnOKAndLeavesSettingsOnCancel()
		{
			// The same Settings object goes through both passes, Cancel first, then OK. The
			// asserts after the loop therefore show only OK's write-back.
			Settings settings = new Settings() { Port = 1000 };
			settings.Clusters.Add(new Cluster() { ClusterWord = "old" });

			foreach(string button in new[] { "CancelButton", "OKButton" }) {
				// A new dialog each pass, given settings by ref so that OK can write into it.
				SettingsControl dialog = new SettingsControl(ref settings);
				dialog.Show();
				Func<string, Control> find = name => dialog.Controls.Find(name, true)[0];
				((NumericUpDown)find("PortNumericUpDown")).Value = 2000;
				((NumericUpDown)find("LineSpeedNumericUpDown")).Value = 55.5m;
				((CheckBox)find("UPnPCheckBox")).Checked = true;
				((DataGridView)find("KeywordList")).Rows.Add(true, "kw1");
				((DataGridView)find("KeywordList")).Rows.Add(false, "kw2");
				((DataGridView)find("ClusterList")).Rows.Add("new");
				// Selects the new cluster word in the second combo box. This becomes the middle
				// slot of the three ClusterWords checked after OK.
				find("ClusterWord2ComboBox").Text = "new";
				find("DataFolderTextBox").Text = "folder";
				((CheckBox)find("ReverseResolutionOnlyForKeyCheckBox")).Checked = true;
				((Button)find(button)).PerformClick();
				// Both buttons hide the dialog.
				Assert.False(dialog.Visible);
				// After Cancel, none of the edits made above may show in settings.
				if(button == "CancelButton") {
					Assert.Equal(1000, settings.Port);
					Assert.Empty(settings.Keywords);
					Assert.Equal(new[] { "old" }, settings.Clusters.ConvertAll(c => c.ClusterWord));
					Assert.False(settings.UPnP);
				}
			}

			Assert.Equal(2000, settings.Port);
			// The dialog's decimal 55.5m is stored in the float LineSpeed.
			Assert.Equal(55.5f, settings.LineSpeed);
			Assert.True(settings.UPnP);
			Assert.Equal(new[] { "True kw1", "False kw2" }, settings.Keywords.ConvertAll(k => k.Enable + " " + k.Keywords));
			// The cluster added in the grid comes after the existing "old" one.
			Assert.Equal(new[] { "old", "new" }, settings.Clusters.ConvertAll(c => c.ClusterWord));
			// Three slots, with only the second combo box set, so the others stay empty strings.
			Assert.Equal(new[] { "", "new", "" }, settings.ClusterWords);
			Assert.Equal("folder", settings.DataFolder);
			Assert.True(settings.ReverseResolutionOnlyForKey);
		}

		[Fact]
		public void NodesAndKeysSavedByUpdateComeBack()
		{
			string folder = Path.Combine(Path.GetTempPath(), "wpa-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			// The true argument makes Data load Keys.xml as well as the nodes, as the comparison
			// with the false case below shows.
			Data.Data data = new Data.Data(true, folder);
			data.AddNode(new Node("127.0.0.5", 7005, false, false, 12.5f, new[] { "a", "b", "c" }));
			data.AddKey(Analyzer.NewKey("file name.txt", Analyzer.Hash1, "tripabcdef"));
			// Update writes the node and key lists as XML files in folder, which a new Data then
			// reads back.
			data.Update(folder);

			Data.Data loaded = new Data.Data(true, folder);
			// One string checks at once that the address, port, line speed and cluster words
			// survive the round trip.
			Assert.Equal("127.0.0.5:7005 12.5 a,b,c", string.Format("{0}:{1} {2} {3}", loaded.NodeList[0].EndPoint.IPAddress, loaded.NodeList[0].EndPoint.Port, loaded.NodeList[0].LineSpeed, string.Join(",", loaded.NodeList[0].ClusterWords)));
			Key key = Assert.Single(loaded.KeyList);
			Assert.Equal("127.0.0.7:7007 1234 " + Analyzer.Hash1 + " file name.txt tripabcdef", string.Format("{0}:{1} {2} {3} {4} {5}", key.EndPoint.IPAddress, key.EndPoint.Port, key.Length, key.Hash, key.Name, key.Trip));

			// With false, no keys are loaded even though the key file exists.
			Data.Data withoutKeys = new Data.Data(false, folder);
			Assert.Single(withoutKeys.NodeList);
			Assert.Empty(withoutKeys.KeyList);

			// 書き出せないキーがあれば失敗を返し, 以前のファイルは残る
			loaded.AddKey(Analyzer.NewKey("other", Analyzer.Hash2, "trip\uD800"));
			Assert.NotEqual(0, loaded.Update(folder));
			Assert.Single(new Data.Data(true, folder).KeyList);

			// 壊れた Nodes.xml があっても Keys.xml は読み込まれる
			File.WriteAllText(Path.Combine(folder, "Nodes.xml"), "<ArrayOfNode><Node>");
			Data.Data broken = new Data.Data(true, folder);
			Assert.Empty(broken.NodeList);
			Assert.Single(broken.KeyList);
		}

		[Fact]
		public void UPnPMapsThePortOnceAndRemovesIt()
		{
			// The test reads the NAT's live mapping table and expects it to hold no other mapping.
			// Count 1 after two adds shows that a repeated add returns 0 without creating a second
			// entry.
			IStaticPortMappingCollection table = new UPnPNAT().StaticPortMappingCollection;
			Assert.Equal(0, UPnP.AddPortMapping(40001));
			Assert.Equal(0, UPnP.AddPortMapping(40001));
			Assert.Equal(1, table.Count);
			// The mapping is keyed by port and protocol, and its description carries a " (TCP)"
			// suffix.
			Assert.Equal("TCP 40001 Winny Protocol Analyzer (TCP)", table[40001, "TCP"].Protocol + " " + table[40001, "TCP"].InternalPort + " " + table[40001, "TCP"].Description);
			Assert.Equal(0, UPnP.RemovePortMapping(40001));
			Assert.Equal(0, table.Count);
		}

		[Fact]
		public void GetKeyAppliesPhraseExclusionAndTripRules()
		{
			// The folder does not exist, so the data starts with no saved nodes or keys.
			Data.Data data = new Data.Data(false, Path.GetTempPath() + Guid.NewGuid());
			data.AddKey(new List<Key> {
				Analyzer.NewKey("alpha beta", Analyzer.Hash1),
				Analyzer.NewKey("alpha gamma beta", Analyzer.Hash2, "tripabcdef"),
				Analyzer.NewKey("delta", Analyzer.Hash3),
			});
			// Joins the matched names with ';' so that both the set and the order are checked.
			Func<string, string, string> names = (words, trip) => string.Join(";", data.GetKey(words, trip).ConvertAll(k => k.Name));

			// Plain words each have to occur in the name, not next to each other, so both
			// alpha/beta keys match.
			Assert.Equal("alpha beta;alpha gamma beta", names("alpha beta", ""));
			// A full-width space also splits words, and a leading '-' excludes a word. A null trip
			// behaves like an empty one.
			Assert.Equal("alpha beta", names("alpha　-gamma", null));
			// Quotes require the words to be contiguous, so "alpha gamma beta" no longer matches.
			Assert.Equal("alpha beta", names("\"alpha beta\"", ""));
			// A lone '-' between spaces gives no usable term, and all three keys are returned.
			Assert.Equal("alpha beta;alpha gamma beta;delta", names(" - ", ""));
			// "%alpha" matches none of the keys.
			Assert.Equal("", names("%alpha", ""));
			// A trip keeps only the keys carrying that trip.
			Assert.Equal("alpha gamma beta", names("alpha", "tripabcdef"));
			// GetKey(2) returns the last two keys added, newest first: delta, then alpha gamma
			// beta.
			Assert.Equal("delta;alpha gamma beta", string.Join(";", data.GetKey(2).ConvertAll(k => k.Name)));
		}

		[Fact]
		public void DuplicateKeysAndNodesAreNotListedTwice()
		{
			Data.Data data = new Data.Data(false, Path.GetTempPath() + Guid.NewGuid());
			// AddKey returns 0 on a new hash and -1 on a repeat. The name is not compared.
			Assert.Equal(0, data.AddKey(Analyzer.NewKey("first", Analyzer.Hash1)));
			Assert.Equal(-1, data.AddKey(Analyzer.NewKey("same hash", Analyzer.Hash1)));
			// The list overload drops "again" because its hash repeats, and keeps "other".
			data.AddKey(new List<Key> { Analyzer.NewKey("again", Analyzer.Hash1), Analyzer.NewKey("other", Analyzer.Hash2) });
			Assert.Equal(new[] { "first", "other" }, data.KeyList.ConvertAll(k => k.Name));

			// Two identical nodes give a single entry.
			data.AddNode(new Node(new EndPoint("127.0.0.5", 7005, false)));
			data.AddNode(new Node(new EndPoint("127.0.0.5", 7005, false)));
			Assert.Single(data.NodeList);
			// After the stored node's LineSpeed is changed to 100, an identical endpoint with the
			// default speed is no longer seen as a duplicate and is added. The comparison
			// therefore covers more than the endpoint.
			data.NodeList[0].LineSpeed = 100;
			data.AddNode(new Node(new EndPoint("127.0.0.5", 7005, false)));
			Assert.Equal(2, data.NodeList.Count);
		}

		[Fact]
		public void UtilityHexAndChecksumHelpers()
		{
			// Hex parsing ignores case, drops the odd last digit of "ABC" and returns null on a
			// non-hex character.
			Assert.Equal(new byte[] { 0x0A, 0xFF }, Utility.HexStringToByteArray("0aFF"));
			Assert.Equal(new byte[] { 0xAB }, Utility.HexStringToByteArray("ABC"));
			Assert.Null(Utility.HexStringToByteArray("00zz"));
			Assert.Equal("0AFF", Utility.ByteArrayToHexString(new byte[] { 0x0A, 0xFF }));
			// CheckHash accepts both upper- and lower-case hex digits.
			Assert.True(Utility.CheckHash("09afAF"));
			Assert.False(Utility.CheckHash("0g"));
			// The checksum sums the character codes and wraps at 16 bits: 300 × 122 = 36600, which
			// as a short is 36600 − 65536 = −28936.
			Assert.Equal(unchecked((short)(300 * 'z')), Utility.CalculateChecksum(new string('z', 300)));
			Assert.True(Utility.ArrayEqual(new byte[] { 1, 2 }, new byte[] { 1, 2 }));
			// Arrays of different lengths are unequal.
			Assert.False(Utility.ArrayEqual(new byte[] { 1, 2 }, new byte[] { 1 }));
		}

		[Fact]
		public void EndPointDomainIsTheLabelBeforeTheSuffix()
		{
			// GetDomain is private, so it is called by reflection on a default EndPoint.
			MethodInfo getDomain = typeof(EndPoint).GetMethod("GetDomain", BindingFlags.Instance | BindingFlags.NonPublic);
			Func<string, string> domain = name => (string)getDomain.Invoke(new EndPoint(), new object[] { name });
			// Both a two-label suffix (co.jp) and a one-label suffix (com) are skipped to reach
			// "ex". An IP address, a single label or a blank name gives "".
			Assert.Equal("ex", domain("a.b.ex.co.jp"));
			Assert.Equal("ex", domain("host.ex.com"));
			Assert.Equal("", domain("192.168.0.1"));
			Assert.Equal("", domain("localhost"));
			Assert.Equal("", domain(" "));
		}
	}
}
