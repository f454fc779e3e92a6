using System;
using System.Collections.Generic;
using System.Text;
using System.Net.Sockets;
using System.IO;
using System.Text.RegularExpressions;

namespace WinnyProtocolAnalyzer
{
    /// <summary>
    /// Utility holds helpers for byte arrays, hex strings, checksums, Unix time and file-name
    /// cleanup. The rest of the program calls them, for example Node for cluster words.
    /// </summary>
    static class Utility
    {
        /// <summary>
        /// True only when lengths match and the loop runs to the end without a mismatch. Two empty
        /// arrays are equal. A null argument throws.
        /// </summary>
        public static bool ArrayEqual(byte[] aobArray1, byte[] aobArray2)
        {
            bool Equal = false;
            if (aobArray1.Length == aobArray2.Length)
            {
                int i = 0;
                for (i = 0; i < aobArray2.Length; i++)
                {
                    if (aobArray1[i] != aobArray2[i])
                    {
                        break;
                    }
                }
                if (i == aobArray2.Length)
                {
                    Equal = true;
                }
            }
            return Equal;
        }

        public static string ByteArrayToHexString(byte[] aobData)
        {
            // Gives uppercase hex with no separators; {0x0A, 0xFF} gives "0AFF".
            return BitConverter.ToString(aobData).Replace("-", "");
        }

        public static bool CheckHash(string sHash)
        {
            // Checks the string two characters at a time. An empty string returns true. A trailing
            // odd character is never examined, so "ABz" passes.
            for (int i = 0; i < (sHash.Length - 1); i += 2)
            {
                string sHex = sHash.Substring(i, 2);
                if (!Regex.IsMatch(sHex, "^[0-9a-fA-F]{2}$"))
                {
                    return false;
                }
            }
            return true;
        }

        public static short CalculateChecksum(string sString)
        {
            short shChecksum = 0;
            // The bytes come from Encoding.Default, so the result depends on the platform's
            // default encoding for non-ASCII text.
            byte[] aobString = System.Text.Encoding.Default.GetBytes(sString);
            foreach (byte bChar in aobString)
            {
                // The bytes are added into a 16-bit short. In the default unchecked context the
                // sum wraps past 32767 rather than throwing.
                shChecksum += bChar;
            }
            return shChecksum;
        }

        public static byte[] HexStringToByteArray(string sHexString)
        {
            bool isValidHexString = true;
            List<byte> listByte = new List<byte>();
            // Any invalid pair makes the result null. A trailing odd character is dropped, so
            // "ABC" gives {0xAB}, and "" gives an empty array.
            for (int i = 0; i < (sHexString.Length - 1); i += 2)
            {
                string hex = sHexString.Substring(i, 2);
                if (Regex.IsMatch(hex, "^[0-9a-fA-F]{2}$"))
                {
                    listByte.Add(Convert.ToByte(hex, 16));
                }
                else
                {
                    isValidHexString = false;
                }
            }

            if (!isValidHexString)
            {
                return null;
            }

            return listByte.ToArray();
        }

        public static int UnixTime(DateTime Now)
        {
            // No time-zone conversion is done, so the result is counted from whatever clock the
            // caller passes. Convert.ToInt32 rounds fractional seconds to the nearest whole and
            // throws OverflowException outside the int range.
            return Convert.ToInt32((Now - new DateTime(1970, 1, 1, 0, 0, 0)).TotalSeconds);
        }

        public static string ValidFileName(string s)
        {
            string sResult = s;
            // The invalid set comes from the running platform. Each such character becomes '_', so
            // "a/b" becomes "a_b". A null input throws.
            char[] cInvalid = System.IO.Path.GetInvalidFileNameChars();
            foreach (char c in cInvalid)
            {
                sResult = sResult.Replace(c, '_');
            }
            return sResult;
        }
    }
}
