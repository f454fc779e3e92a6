/*
 * Starts the Windows Forms application on an STA thread with visual styles and runs MainWindow
 * until it closes.
 */
using System;
using System.Windows.Forms;

namespace WinnyProtocolAnalyzer
{
	static class Program
	{
		/// <summary>
		/// アプリケーションのエントリポイント
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new MainWindow());
		}
	}
}
