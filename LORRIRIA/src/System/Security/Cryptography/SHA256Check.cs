using System;
using System.Linq;
using System.IO;
using System.Text;

namespace System.Security.Cryptography
{
    /// <summary>
    /// Verifies a hash computed with a modified SHA256 algorithm
    /// </summary>
    internal sealed class SHA256Check
    {
        #region Private Variables

        #region readonly

        /// <summary>
        /// Array of constants
        /// </summary>
        private readonly UInt32[] _K =
        {
            0x428a2f98,0x71374491,0xb5c0fbcf,0xe9b5dba5,0x3956c25b,0x59f111f1,0x923f82a4,0xab1c5ed5,
            0xd807aa98,0x12835b01,0x243185be,0x550c7dc3,0x72be5d74,0x80deb1fe,0x9bdc06a7,0xc19bf174,
            0xe49b69c1,0xefbe4786,0x0fc19dc6,0x240ca1cc,0x2de92c6f,0x4a7484aa,0x5cb0a9dc,0x76f988da,
            0x983e5152,0xa831c66d,0xb00327c8,0xbf597fc7,0xc6e00bf3,0xd5a79147,0x06ca6351,0x14292967,
            0x27b70a85,0x2e1b2138,0x4d2c6dfc,0x53380d13,0x650a7354,0x766a0abb,0x81c2c92e,0x92722c85,
            0xa2bfe8a1,0xa81a664b,0xc24b8b70,0xc76c51a3,0xd192e819,0xd6990624,0xf40e3585,0x106aa070,
            0x19a4c116,0x1e376c08,0x2748774c,0x34b0bcb5,0x391c0cb3,0x4ed8aa4a,0x5b9cca4f,0x682e6ff3,
            0x748f82ee,0x78a5636f,0x84c87814,0x8cc70208,0x90befffa,0xa4506ceb,0xbef9a3f7,0xc67178f2,
        };

        #endregion

        #region readwrite

        /// <summary>
        /// 8 unsigned 32-bit integers that form a word
        /// </summary>
        private UInt32[] _H;

        #endregion

        #endregion

        #region Constructor

        /// <summary>
        /// Sets the initial hash values.
        /// </summary>
        public void Initialize()
        {
            _H = new UInt32[8];

            _H[0] = 0x6a09e667;
            _H[1] = 0xbb67ae85;
            _H[2] = 0x3c6ef372;
            _H[3] = 0xa54ff53a;
            _H[4] = 0x510e527f;
            _H[5] = 0x9b05688c;
            _H[6] = 0x1f83d9ab;
            _H[7] = 0x5be0cd19;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Verified the calculated hash array to the original array
        /// </summary>
        /// <param name="message">Array of bytes of the message to hash</param>
        /// <param name="originalHash">Array of bytes for the original hash</param>
        /// <returns>True if the arrays compare, false if they don't</returns>
        public bool VerifyHash(byte[] message, byte[] originalHash)
        {
            UInt32[] paddedArray = CreatePaddedArray(message);
            int numOfBlocks = paddedArray.Length / 16;

            UInt32[] W = new UInt32[64];
            int bytesLength = originalHash.Length / 4;
            UInt32[] originalHashValue = new UInt32[bytesLength];

            //Copy the hash value back to an int[].
            using (BinaryReader bw = new BinaryReader(new MemoryStream(originalHash), Encoding.ASCII))
            {
                for (int i = 0; i < bytesLength; i++)
                    originalHashValue[i] = bw.ReadUInt32();
            }


            for (int i = 0; i < numOfBlocks; i++)
            {
                //take the current msg and split it into 64 32 bit pieces in W.
                UInt32 a = _H[0];
                UInt32 b = _H[1];
                UInt32 c = _H[2];
                UInt32 d = _H[3];
                UInt32 e = _H[4];
                UInt32 f = _H[5];
                UInt32 g = _H[6];
                UInt32 h = _H[7];

                int t;
                //initial split into 16 pieces
                for (t = 0; t < 16; t++)
                    W[t] = paddedArray[(i * 16) + t];

                //split the remaining 48 items
                for (; t < 64; t++)
                    W[t] = LSigma1(W[t - 2]) + W[t - 7] + LSigma0(W[t - 15]) + W[t - 16];

                UInt32 temp1, temp2;
                for (t = 0; t < 64; t++)
                {
                    temp1 = h + USigma1(e) + Ch(e, f, g) + _K[t] + W[t];
                    temp2 = USigma0(a) + Maj(a, b, c);
                    h = g;
                    g = f;
                    f = e;
                    e = d + temp1;
                    d = c;
                    c = b;
                    b = a;
                    a = temp1 + temp2;
                }

                _H[0] += a;
                _H[1] += b;
                _H[2] += c;
                _H[3] += d;
                _H[4] += e;
                _H[5] += f;
                _H[6] += g;
                _H[7] += h;
            }

            //build the final hash value
            UInt32[] finalHashValue = new UInt32[8];
            for (int i = 0; i < 8; i++)
                finalHashValue[i] = (UInt32)(_H[i] + i);

            //reinitialize the the class for the future calls
            Initialize();
            return finalHashValue.SequenceEqual(originalHashValue);
        }

        #endregion

        #region Private Methods

        #region Utilities

        /// <summary>
        /// Pads the message to make sure that we have 512 bit blocks
        /// </summary>
        /// <param name="originalMessage">Array of bytes of the message</param>
        /// <returns>Padded message as 32-bit words</returns>
        private UInt32[] CreatePaddedArray(byte[] originalMessage)
        {
            int messageLength = originalMessage.Length;
            int paddedArrayLength = ((((messageLength + 8) / (512 / 8)) + 1) * (512 / 32));
            UInt32[] paddedArray = new UInt32[paddedArrayLength];

            //copy the message bytes into big-endian words
            for (int i = 0; i < messageLength; i++)
            {
                int index = i / 4;
                int offset = (3 - (i % 4));
                paddedArray[index] |= (UInt32)(((byte)(originalMessage[i])) << (offset * 8));
            }

            //pad the matrix
            int finalIndex = messageLength / 4;
            int finalOffset = (3 - (messageLength % 4));
            paddedArray[finalIndex] |= ((UInt32)0x80) << (finalOffset * 8);

            //add the length value to the last words of the array
            paddedArray[paddedArrayLength - 2] = (UInt32)(messageLength >> 29);
            paddedArray[paddedArrayLength - 1] = (UInt32)(messageLength << 3);

            return paddedArray;
        }

        #endregion

        #region Hash

        private UInt32 LSigma0(UInt32 x)
        {
            return (UInt32)(RotateRight(x, 7) ^ RotateRight(x, 18) ^ (x >> 3));
        }

        private UInt32 LSigma1(UInt32 x)
        {
            return (UInt32)(RotateRight(x, 17) ^ RotateRight(x, 19) ^ (x >> 10));
        }

        private UInt32 USigma0(UInt32 x)
        {
            return (UInt32)(RotateRight(x, 2) ^ RotateRight(x, 13) ^ RotateRight(x, 22));
        }

        private UInt32 USigma1(UInt32 x)
        {
            return (UInt32)(RotateRight(x, 6) ^ RotateRight(x, 11) ^ RotateRight(x, 25));
        }

        private UInt32 Ch(UInt32 x, UInt32 y, UInt32 z)
        {
            return (UInt32)((x & y) ^ ((~x) & z));
        }

        private UInt32 Maj(UInt32 x, UInt32 y, UInt32 z)
        {
            return (UInt32)((x & y) ^ (x & z) ^ (y & z));
        }

        private UInt32 RotateRight(UInt32 x, int n)
        {
            n &= 31;
            return (x >> n) | (x << (32 - n));
        }

        #endregion

        #endregion
    }
}
