namespace VelleNix.Utilities
{
    /// <summary>
    /// Common Crypto for the License Utilities.
    /// </summary>
    static class LicenseCommonCrypto
    {
        #region Public

        /// <summary>
        /// Encrypts the specified license data in place.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        public static byte[] Encrypt(byte[] key, byte[] data)
        {
            // key needs at least three bytes; they are read even when data is empty.
            byte kc = key[1];
            int n = data.Length;
            // + binds tighter than ^, so this is (n + 11) ^ (kc + 7). With n 5 and kc 0 that gives
            // 16 ^ 7 = 23.
            byte p = (byte)(n + 11 ^ kc + 7);
            uint r0 = (uint)key[0] | ((uint)key[2] << 8);
            uint rn = (uint)(r0 + (p << 3));
            ushort rh = 0;

            for (int i = 0; i < n; ++i)
            {
                // One 16-bit value serves two bytes, low byte first, then high byte.
                if ((i & 1) == 0)
                {
                    rn = rn * 214013u + 2531011u;
                    rh = (ushort)(rn >> 16);
                }
                byte rb = (byte)rh;
                rh >>= 8;

                byte d = data[i];
                data[i] = (byte)(d ^ kc ^ (p + 3) ^ rb);
                // Must follow the write: the next byte is mixed with this plaintext byte.
                p = d;
            }

            // data is changed in place, and the same array is returned.
            return data;
        }

        #endregion
    }
}
