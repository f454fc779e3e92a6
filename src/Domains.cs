/*
 * Static helpers that pick a link-point threshold from the text of the local end point and turn an
 * IP address into a host name. Name resolution tries Dns.GetHostEntry first. When that throws, or
 * gives an empty name or a bare address, and useLookUp is true, it runs nslookup.exe and parses
 * its output. Every other failure ends in the address text itself, or an empty string for a
 * byte-array address that cannot be built.
 */
using System;
using System.Net;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace WinnyProtocolAnalyzer
{
    /// <summary>
    /// 各種依存関係と決まりきった初期値の定義
    /// </summary>
    internal static class Domains
    {
        // --------------------------------------------------------------------
        // constants

        private const int iDomainWeight = 64;							// default
        private const int iDomainPriorityWeight = 100;
        private const int iLineSpeedPriorityWeight = 1;
        private const int iClusterPriorityWeight = 1000;

        // --------------------------------------------------------------------
        // public methods

        /// <summary>
        /// ドメインによるリンクポイントの加算重み付けの基準値を設定する
        /// </summary>
        public static int CalculateLinkPointThreshold(String sLocalEndPoint)
        {
            int iLinkPointThreshold = 0;

            // The pattern matches anywhere in the string. Example: "host.example.ne.jp" contains
            // ".ne." and gives 128. "host.example.com" has no dot after "com" and gives 64.
            if (Regex.IsMatch(sLocalEndPoint, @"\w*(\.or\.|\.ne\.|\.ad\.|\.co\.|\.ac\.|\.com\.|\.org\.|\.net\.|\.info\.|\.biz\.)\w*") == true)
            {
                iLinkPointThreshold = 128;
            }
            else
            {
                iLinkPointThreshold = Domains.iDomainWeight;
            }

            return iLinkPointThreshold;
        }

        /// <summary>
        /// ホストのドメイン名を返す
        /// </summary>
        public static String GetNodeEndPoint(String sIPAddress, bool useLookUp)
        {
            try
            {
                // Text that does not parse as an address makes Parse throw, and the text is then
                // returned unchanged.
                IPAddress ipAddress = IPAddress.Parse(sIPAddress);
                return Domains.GetNodeEndPoint(ipAddress, useLookUp);
            }
            catch (Exception)
            {
            }

            return sIPAddress;
        }
        
        /// <summary>
        /// ホストのドメイン名を返す
        /// </summary>
        public static String GetNodeEndPoint(Byte[] aobIPAddress, bool useLookUp)
        {
            try
            {
                // The IPAddress constructor accepts 4-byte or 16-byte arrays. Any other length, or
                // null, throws and gives an empty string.
                IPAddress ipAddress = new IPAddress(aobIPAddress);
                return Domains.GetNodeEndPoint(ipAddress, useLookUp);
            }
            catch (Exception)
            {
            }

            return "";
        }

        /// <summary>
        /// ホスト名を返す
        /// </summary>
        public static String GetNodeEndPoint(IPAddress ipAddress, bool useLookUp)
        {
            try
            {
                String host = Dns.GetHostEntry(ipAddress).HostName;

                // LookUp
                {
                    IPAddress iptest;
                    // A host name that is empty or parses as an address counts as no name. Without
                    // useLookUp, that text is returned as it stands.
                    if ((host == "") || (IPAddress.TryParse(host, out iptest) == true))
                    {
                        if (useLookUp == true)
                        {
                            return Domains.NameServerLookup(ipAddress);
                        }
                    }
                }

                return host;
            }
            catch
            {
                // Any DNS failure falls back to nslookup when allowed, and to the address text
                // otherwise.
                if (useLookUp == true)
                {
                    return Domains.NameServerLookup(ipAddress);
                }
            }
            return ipAddress.ToString();
        }

        private static String NameServerLookup(IPAddress ipAddress)
        {
            // Runs nslookup from a fixed System32 path with the address as its only argument. Only
            // standard output is captured, and it is read after the process has exited.
            Process p = new Process();
            p.StartInfo.FileName = @"C:\Windows\System32\nslookup.exe";
            p.StartInfo.CreateNoWindow = true;
            p.StartInfo.UseShellExecute = false;
            p.StartInfo.WindowStyle = ProcessWindowStyle.Minimized;
            p.StartInfo.RedirectStandardInput = false;
            p.StartInfo.RedirectStandardOutput = true;
            p.StartInfo.WorkingDirectory = @"C:\";
            p.StartInfo.Arguments = String.Format("{0}", ipAddress);
            p.Start();
            p.WaitForExit();

            String result = p.StandardOutput.ReadToEnd();
            p.Close();

            return Domains.ParseResult(result, ipAddress);
        }

        private static String ParseResult(String sResult, IPAddress ipAddress)
        {
            try
            {
                // Splitting on newline leaves trailing carriage returns, which Trim removes. The
                // first line that starts with "Name" or "名前" wins. Example: "Name:
                // host.example.jp" drops five characters, then its spaces, and gives
                // "host.example.jp". With no such line, or if parsing throws, the address text is
                // returned.
                String[] asLine = sResult.Split(new char[] { '\n' });
                for (int i = 0; i < asLine.Length; i++)
                {
                    if (asLine[i].StartsWith("Name"))
                    {
                        return asLine[i].Substring("Name".Length + 1, asLine[i].Length - ("Name".Length + 1)).Replace(" ", "").Trim();
                    }
                    else if (asLine[i].StartsWith("名前"))
                    {
                        // For this label the first four characters are skipped before the spaces
                        // are removed.
                        return asLine[i].Substring(4, asLine[i].Length - 4).Replace(" ", "").Trim();
                    }
                }
            }
            catch (Exception)
            {
            }

            return ipAddress.ToString();
        }
    }
}
