/*
 * Holds one shared-file entry as a plain data object that XmlSerializer can read and write, with
 * each property stored under its own XML element name. XmlSerializer builds instances through the
 * parameterless constructor, which sets EndPoint to an empty EndPoint and the three string members
 * to empty text, so a freshly made Key has no null member. The full constructor builds the
 * EndPoint from an address, a port and a lookup flag, and copies every other argument unchanged.
 */
using System;
using System.Xml.Serialization;

namespace WinnyProtocolAnalyzer.Data
{
    /// <summary>
    /// Shared file key as announced by a peer; serialized to Keys.xml with Japanese element names.
    /// </summary>
    [Serializable]
    [XmlRoot("キー")]
    public class Key
    {
        [XmlElement("エンドポイント")]
        public EndPoint EndPoint { get; set; }
        [XmlElement("ファイルサイズ")]
        public int Length { get; set; }
        [XmlElement("ハッシュ")]
        public string Hash { get; set; }
        [XmlElement("ファイル名")]
        public string Name { get; set; }
        [XmlElement("トリップ")]
        public string Trip { get; set; }
        [XmlElement("ビットレート")]
        public int BitRate { get; set; }
        [XmlElement("リバース")]
        public int Reverse { get; set; }
        [XmlElement("登録日時")]
        public int RegisterDate { get; set; }
        [XmlElement("属性")]
        public bool Attribute { get; set; }
        [XmlElement("ランキング")]
        public int Ranking { get; set; }

        public Key()
        {
            this.EndPoint = new EndPoint();
            this.Hash = "";
            this.Name = "";
            this.Trip = "";
        }
        /// <summary>
        /// ReverseLookup is only handed to the EndPoint constructor and is not kept on the Key
        /// itself. The Reverse argument is a separate int that is stored as is.
        /// </summary>
        public Key(System.Net.IPAddress IPAddress, int Port, bool ReverseLookup, int Length, string Hash, string Name, string Trip, int BitRate, int Reverse, int RegisterDate, bool Attribute, int Ranking)
        {
            this.EndPoint = new EndPoint(IPAddress, Port, ReverseLookup);
            this.Length = Length;
            this.Hash = Hash;
            this.Name = Name;
            this.Trip = Trip;
            this.BitRate = BitRate;
            this.Reverse = Reverse;
            this.RegisterDate = RegisterDate;
            this.Attribute = Attribute;
            this.Ranking = Ranking;
        }
    }
}
