/*
 * Holds an outgoing query waiting to be sent, with its two endpoints, its payload and the local
 * time it was created. The file also defines the first-byte codes of messages and the outcomes a
 * connection setup can report.
 */
using System;

namespace WinnyProtocolAnalyzer
{
	/// <summary>
	/// 送信待ちクエリ
	/// </summary>
	internal class Query
	{
		public EndPoint Source { get; private set; }
		public EndPoint Destination { get; private set; }
		public byte[] Data { get; private set; }
		public DateTime Time { get; private set; }

		public Query(EndPoint source, EndPoint destination, byte[] data)
		{
			this.Source = source;
			this.Destination = destination;
			this.Data = data;
			this.Time = DateTime.Now;
		}
	}

	/// <summary>
	/// メッセージの先頭バイト
	/// </summary>
	internal enum Command : byte
	{
		NodeReference = 0x04,
		DiffusionQueryRequest = 0x0A,
		QueryRequest = 0x0C,
		QuerySend = 0x0D,
	}

	/// <summary>
	/// コネクション初期化結果
	/// </summary>
	internal enum InitializeResult
	{
		Normal,
		Reverse,
		Transfer,
		Error,
	}
}
