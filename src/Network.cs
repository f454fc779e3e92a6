using System;
using System.Net.Sockets;
using System.Security.Cryptography;

using System.Text;

namespace WinnyProtocolAnalyzer
{
    /// <summary>
    /// Network frames messages over a NetworkStream, with each direction carrying its own RC4
    /// keystream. KeyExchange must run first; it sends a random key and reads the peer's key,
    /// giving the read and write ciphers. Write then sends a 4-byte length and the payload, both
    /// encrypted. Read reverses this. Each call advances the cipher's shared state, so both peers
    /// must process frames in the same order.
    /// </summary>
    static class Network
    {
        /// <summary>
        /// Read
        /// </summary>
        public static byte[] Read(NetworkStream stream, RC4 readRC4)
        {
            byte[] aobBuffer = new byte[4];
            int iTotalReceive = 0;
            int iReceive = 0;
            // Stream.Read may return fewer bytes than asked, so it loops until all four prefix
            // bytes arrive. A zero-byte read means the peer closed the connection.
            while (iTotalReceive < aobBuffer.Length)
            {
                iReceive = stream.Read(aobBuffer, iTotalReceive, aobBuffer.Length - iTotalReceive);

                if (iReceive == 0) { throw new Exception("転送接続からデータを読み取れません: 既存の接続はリモート ホストに強制的に切断されました。"); }

                iTotalReceive += iReceive;
            }
            // The length prefix is decrypted with the same keystream as the body and must be
            // consumed before it. Decrypting the body first would leave the two sides out of step.
            readRC4.Cipher(aobBuffer, aobBuffer.Length);

            int iLength = BitConverter.ToInt32(aobBuffer, 0);

            //サイズチェック
            if (iLength < 0 || iLength > (10 * 1024 * 1024))
            {
                return null;
            }
            byte[] aobReadBuffer = new byte[iLength];

            iTotalReceive = 0;
            while (iTotalReceive < iLength)
            {
                iReceive = stream.Read(aobReadBuffer, iTotalReceive, iLength - iTotalReceive);

                if (iReceive == 0) { throw new Exception("転送接続からデータを読み取れません: 既存の接続はリモート ホストに強制的に切断されました。"); }

                iTotalReceive += iReceive;
            }

            readRC4.Cipher(aobReadBuffer, aobReadBuffer.Length);

            return aobReadBuffer;
        }

        /// <summary>
        /// Write
        /// </summary>
        public static void Write(byte[] aobWriteBuffer, NetworkStream stream, RC4 writeRC4)
        {
            // BitConverter uses the machine's byte order for the prefix, matching
            // BitConverter.ToInt32 in Read.
            byte[] aobLength = BitConverter.GetBytes(aobWriteBuffer.Length);
            writeRC4.Cipher(aobLength, aobLength.Length);
            stream.Write(aobLength, 0, aobLength.Length);

            // Encryption is done in place, so the caller's buffer holds ciphertext after this call
            // and cannot be resent as plaintext.
            writeRC4.Cipher(aobWriteBuffer, aobWriteBuffer.Length);
            stream.Write(aobWriteBuffer, 0, aobWriteBuffer.Length);
        }

        /// <summary>
        /// 鍵交換
        /// </summary>
        public static void KeyExchange(NetworkStream stream, out RC4 readRC4, out RC4 writeRC4)
        {
            // Both timeouts are 30000 ms, and they stay set on the stream after the exchange.
            stream.ReadTimeout = 30000;
            stream.WriteTimeout = 30000;

            //sender & client -> receiver & client
            byte[] aobWriteKey = new byte[4];
            RandomNumberGenerator random = RandomNumberGenerator.Create();
            random.GetBytes(aobWriteKey);
            writeRC4 = new RC4(aobWriteKey);

            // The outgoing packet is 6 bytes: two random bytes, then the 4-byte write key at
            // offset 2, which overwrites the random bytes there.
            byte[] aobPacket = new byte[2 + 4];
            random.GetBytes(aobPacket);
            System.Buffer.BlockCopy(aobWriteKey, 0, aobPacket, 2, aobWriteKey.Length);

            stream.Write(aobPacket, 0, aobPacket.Length);

            //receiver & server -> sender & server
            byte[] aobReadPacket = new byte[6];

            int iTotalReceive = 0;
            int iReceive = 0;
            while (iTotalReceive < aobReadPacket.Length)
            {
                iReceive = stream.Read(aobReadPacket, iTotalReceive, aobReadPacket.Length - iTotalReceive);

                if (iReceive == 0) { throw new Exception("転送接続からデータを読み取れません: 既存の接続はリモート ホストに強制的に切断されました。"); }

                iTotalReceive += iReceive;
            }

            byte[] aobReadKey = new byte[4];
            // The peer's packet has the same layout, so bytes 2 to 5 become the key for decrypting
            // incoming data.
            System.Buffer.BlockCopy(aobReadPacket, 2, aobReadKey, 0, aobReadKey.Length);

            readRC4 = new RC4(aobReadKey);
        }
    }
}
