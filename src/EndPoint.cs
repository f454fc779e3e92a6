/*
 * EndPoint stores an address's text, a display "point" and a domain label for one port, with
 * element names used for XML. With reverse lookup off, the point is the address as given and the
 * domain is empty. With it on, Domains.GetNodeEndPoint supplies the point and GetDomain picks one
 * label out of it. The parameterless constructor leaves every string empty for the serializer.
 */
using System;
using System.Net;
using System.Xml.Serialization;

namespace WinnyProtocolAnalyzer
{
    [Serializable]
    [XmlRoot("エンドポイント")]
    public class EndPoint
    {
        [XmlElement("IPアドレス")]
        public string IPAddress { get; set; }
        
        [XmlElement("ポイント")]
        public string Point { get; set; }
        
        //ドメイン
        [XmlElement("ドメイン")]
        public string Domain { get; set; }

        //ポート番号
        [XmlElement("ポート")]
        public int Port { get; set; }

        public EndPoint() 
        {
            this.IPAddress = "";
            this.Point = "";
            this.Domain = "";
            this.Port = 0;
        }
        
        public EndPoint(IPAddress IPAddress, int Port, bool ReverseLookup)
        {
            // A null IPAddress argument throws NullReferenceException here, before any lookup is
            // done.
            this.IPAddress = IPAddress.ToString();

            if (!ReverseLookup)
            {
                this.Point = IPAddress.ToString();
                this.Domain = "";
            }
            else
            {
                this.Point = Domains.GetNodeEndPoint(IPAddress, true);
                this.Domain = GetDomain(this.Point);
            }

            this.Port = Port;
        }
        
        public EndPoint(string IPAddressString, int Port, bool ReverseLookup)
        {
            // If parsing fails, the exception is swallowed and this.IPAddress is never assigned,
            // so it stays null. Point and Port are still set from the raw string below.
            IPAddress IPAddress = null;
            try
            {
                IPAddress = System.Net.IPAddress.Parse(IPAddressString);
                this.IPAddress = IPAddress.ToString();
            }
            catch (Exception)
            { }

            if (!ReverseLookup)
            {
                this.Point = IPAddressString;
                this.Domain = "";
            }
            else
            {
                // A host name that is not an address is kept as it is.
                this.Point = Domains.GetNodeEndPoint(IPAddressString, true);
                this.Domain = GetDomain(this.Point);
            }

            this.Port = Port;
        }

        /// <summary>
        /// Returns "" for a blank or space-only point and for any text that parses as an IP
        /// literal. Otherwise it splits on dots and returns one label counted from the right. When
        /// Domains.CalculateLinkPointThreshold gives 128, it takes the third label from the right,
        /// else the second. Example: "host.example.co.jp" splits into 4 labels; with 128 it returns
        /// index 1, "example"; otherwise it returns index 2, "co". Too few labels make the index
        /// negative. The exception is caught and "" is returned.
        /// </summary>
        private string GetDomain(string EndPoint)
        {
            // A null EndPoint throws here before the try block, so it is not turned into "".
            if (string.IsNullOrEmpty(EndPoint.Replace(" ", ""))) { return ""; }

            IPAddress ip;
            if (System.Net.IPAddress.TryParse(EndPoint, out ip)) { return ""; }
            
            try
            {
                int LinkPointThreshold = Domains.CalculateLinkPointThreshold(EndPoint);
                if (LinkPointThreshold == 128)
                {
                    string[] Words = EndPoint.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
                    return Words[Words.Length - 2 - 1];
                }
                else
                {
                    string[] Words = EndPoint.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
                    return Words[Words.Length - 1 - 1];
                }
            }
            catch (Exception)
            { }
            
            return "";
        }
    }
}
