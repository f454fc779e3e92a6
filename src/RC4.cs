/*
 * RC4 wraps a keystream generator: SBOX runs the RC4 key schedule over the key repeated to 256
 * bytes, then yields one keystream byte per call. Cipher XORs data with that stream in place, so
 * the same call encrypts and decrypts. The state advances with every byte, so the two peers stay
 * in step only if they process the same bytes in the same order.
 */
namespace WinnyProtocolAnalyzer
{
    public class RC4
    {
        private SBOX sbox;
        public byte[] RC4Key { get; private set; }

        public RC4(byte[] aobKey)
        {
            this.RC4Key = aobKey;
            this.sbox = new SBOX(aobKey);
        }

        /// <summary>
        /// 復号化
        /// </summary>
        public void Cipher(byte[] aobData, int iLength)
        {
            // Processes at most iLength bytes and never more than the array holds. For example,
            // iLength 10 on a 4-byte array changes just those 4 bytes.
            for (int i = 0; i < aobData.Length && i < iLength; i++)
            {
                aobData[i] = cipher(aobData[i]);
            }
        }
        /// <summary>
        /// データ復号化
        /// </summary>
        private byte cipher(byte datum)
        {
            int temp = datum;

            if (temp < 0) { temp += 256; }
            temp = temp ^ this.sbox.getByte();

            return (byte)temp;
        }
    }
    /// <summary>
    /// SBOX
    /// </summary>
    class SBOX
    {
        /// <summary>
        /// A permutation of 0 to 255 after initialize; getByte keeps swapping entries, so it stays
        /// a permutation.
        /// </summary>
        private byte[] sbox;
        private int idx = 0;
        private int num = 0;

        private int SIZE = 256;

        public SBOX(byte[] key)
        {
            initialize(key);
        }

        private void initialize(byte[] key)
        {
            this.sbox = new byte[SIZE];

            for (int i = 0; i < sbox.Length; i++)
            {
                sbox[i] = (byte)i;
            }
            // The key is repeated cyclically to 256 entries; with a 4-byte key, keychars[5] is
            // key[1]. An empty key throws DivideByZeroException at the modulo.
            char[] keychars = new char[SIZE];
            for (int i = 0; i < keychars.Length; i++)
            {
                keychars[i] = (char)key[i % key.Length];
            }

            int j = 0;
            for (int i = 0; i < sbox.Length; i++)
            {
                int temp1 = sbox[i];
                if (temp1 < 0)
                {
                    temp1 += 256;
                }
                int temp2 = keychars[i];
                if (temp2 < 0)
                {
                    temp2 += 256;
                }
                // j mixes in the current table entry and key byte, wrapping modulo 256, and then
                // entries i and j are swapped.
                j = (j + temp1 + temp2) % SIZE;

                byte temp = sbox[i];
                sbox[i] = sbox[j];
                sbox[j] = temp;
            }
            j = 0;
            // The expanded key copy is zeroed once the table is built, since nothing reads it
            // afterwards.
            for (int i = 0; i < keychars.Length; i++)
            {
                keychars[i] = (char)0;
            }
        }

        public byte getByte()
        {
            byte value = 0;
            // idx is incremented before use, so the first output swaps using entry 1, not entry 0.
            idx = (idx + 1) % SIZE;
            num = (num + sbox[idx]) % SIZE;
            byte tmp = sbox[idx];
            sbox[idx] = sbox[num];
            sbox[num] = tmp;

            // The output byte is the table entry at the sum of the two swapped entries, taken
            // modulo 256.
            value = sbox[(sbox[idx] + sbox[num]) % SIZE];
            return value;
        }
    }
}
