/*
 * Settings holds user configuration serialized to XML: listen port, UPnP, line speed, connection
 * limit, search candidates, cluster words, data folder and reverse-resolution switches. The
 * constructor sets every default. XmlSerializer also calls it before filling in stored values, so
 * it runs on every load.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;

namespace WinnyProtocolAnalyzer
{
    [Serializable]
    [XmlRoot("環境設定")]
    public class Settings
    {
        /* 接続 */
        [XmlElement("接続待ち受けポート")]
        public int Port { get; set; }
        [XmlElement("UPnPオプション")]
        public bool UPnP { get; set; }
        [XmlElement("回線速度")]
        public float LineSpeed { get; set; }
        [XmlElement("最大接続数")]
        public int Connections { get; set; }

        /* 検索 */
        [XmlElement("キーワード候補")]
        public List<Keyword> Keywords { get; set; }
        [XmlElement("クラスタワード候補")]
        public List<Cluster> Clusters { get; set; }
        [XmlElement("設定済みクラスタワード")]
        public string[] ClusterWords { get; set; }

        /* データ */
        [XmlElement("データフォルダ")]
        public string DataFolder { get; set; }

        /* IPアドレス->ドメイン解決 */
        [XmlElement("すべての要素のアドレス解決を行う")]
        public bool ReverseResolution { get; set; }
        [XmlElement("ノード要素のみアドレス解決を行う")]
        public bool ReverseResolutionOnlyForNode { get; set; }
        [XmlElement("キー要素のみアドレス解決を行う")]
        public bool ReverseResolutionOnlyForKey { get; set; }

        public Settings()
        {
            /* 接続 */
            this.Port = new Random().Next(1024, 65536);
            this.UPnP = false;
            this.LineSpeed = 10000;
            this.Connections = 2;

            /* 検索 */
            this.Keywords = new List<Keyword>();
            this.Clusters = new List<Cluster>();
            // Three empty slots, the same shape Node uses for its cluster words.
            this.ClusterWords = new string[] { "", "", "" };

            /* データ */
            this.DataFolder = Environment.CurrentDirectory + @"\Data";
            if (!Directory.Exists(this.DataFolder))
            {
                Directory.CreateDirectory(this.DataFolder);
            }

            /* IPアドレス->ドメイン解決 */
            this.ReverseResolution = false;
            this.ReverseResolutionOnlyForNode = false;
            this.ReverseResolutionOnlyForKey = false;
        }
    }
}
