/*
 * Two list entries that the settings dialog edits and XmlSerializer stores: a keyword line with an
 * on/off flag, and a cluster word. Both start with empty text, and a new Keyword starts enabled.
 */
using System;
using System.Xml.Serialization;

namespace WinnyProtocolAnalyzer
{
    /// <summary>
    /// 検索キーワード候補
    /// </summary>
    [Serializable]
    [XmlRoot("キーワード候補")]
    public class Keyword
    {
        [XmlElement("有効")]
        public bool Enable { get; set; }
        [XmlElement("キーワード")]
        public string Keywords { get; set; }

        public Keyword()
        {
            this.Enable = true;
            this.Keywords = "";
        }
    }

    /// <summary>
    /// クラスタワード候補
    /// </summary>
    [Serializable]
    [XmlRoot("クラスタワード候補")]
    public class Cluster
    {
        [XmlElement("クラスタワード")]
        public string ClusterWord { get; set; }

        public Cluster()
        {
            this.ClusterWord = "";
        }
    }
}
