/*
 * Node is an XML-serializable record of one peer: its endpoint, a port-0 flag, a NAT flag, its
 * line speed and its cluster words. The parameterless constructor serves XmlSerializer and fills
 * safe defaults. The other constructors build the EndPoint from an address, optionally
 * reverse-resolved. They clean each cluster word with Utility.ValidFileName before storing the
 * words.
 */
using System;
using System.Xml.Serialization;

namespace WinnyProtocolAnalyzer.Data
{
    [Serializable]
    [XmlRoot("ノード")]
    public class Node
    {
        [XmlElement("エンドポイント")]
        public EndPoint EndPoint { get; set; }
        [XmlElement("ポート0フラグ")]
        public bool Port0 { get; set; }
        [XmlElement("NAT")]
        public bool NAT { get; set; }
        [XmlElement("回線速度")]
        public float LineSpeed { get; set; }
        [XmlElement("クラスタワード")]
        public string[] ClusterWords { get; set; }

        public Node() 
        {
            // Non-null defaults let the serializer and callers use every member without null
            // checks: an empty endpoint, zero speed and three empty cluster-word slots.
            this.EndPoint = new EndPoint();
            this.Port0 = false;
            this.NAT = false;
            this.LineSpeed = 0f;
            this.ClusterWords = new string[] { "", "", "" };
        }
        public Node(EndPoint EndPoint)
        {
            // The given endpoint is stored by reference, not copied, so later changes to it show
            // through this node.
            this.EndPoint = EndPoint;
            this.Port0 = false;
            this.NAT = false;
            this.LineSpeed = 0f;
            this.ClusterWords = new string[] { "", "", "" };
        }
        public Node(string IPString, int Port, bool ReverseLookup, bool Port0, float LineSpeed, string[] ClusterWords)
        {
            this.EndPoint = new EndPoint(IPString, Port, ReverseLookup);
            this.Port0 = Port0;
            // No constructor sets NAT to true; only a later assignment or deserialized XML can
            // change it.
            this.NAT = false;
            this.LineSpeed = LineSpeed;
            // The words are replaced in place, so the caller's array is changed too and then
            // stored by reference. For example, a word "a/b" becomes "a_b" in both places. A null
            // array throws NullReferenceException here.
            for (int i = 0; i < ClusterWords.Length; i++)
            {
                ClusterWords[i] = Utility.ValidFileName(ClusterWords[i]);
            }
            this.ClusterWords = ClusterWords;
        }
        public Node(System.Net.IPAddress IPAddress, int Port, bool ReverseLookup, bool Port0, float LineSpeed, string[] ClusterWords)
        {
            this.EndPoint = new EndPoint(IPAddress, Port, ReverseLookup);
            this.Port0 = Port0;
            this.NAT = false;
            this.LineSpeed = LineSpeed;
            for (int i = 0; i < ClusterWords.Length; i++)
            {
                ClusterWords[i] = Utility.ValidFileName(ClusterWords[i]);
            }
            this.ClusterWords = ClusterWords;
        }
    }
}
