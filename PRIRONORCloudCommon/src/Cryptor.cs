/*
 * Reversible string encryption with one built-in key: the key is hashed with MD5 into a 16-byte
 * TripleDES key, text is UTF-8 encoded, encrypted in ECB mode and returned as base64 through
 * HttpRequestArgs.Base64, and Decrypt runs the same steps backwards. The Multi pair joins several
 * strings with a tab before encrypting and splits on it after decrypting. Decrypt returns an empty
 * string on any failure instead of throwing. Randstr is separate and draws from the shared
 * RandomNumberGenerator.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace PRIRONOR.Cloud.Common
{
    public class Cryptor
    {
        private static string _KEY = "<encryption-key>";
        /// <summary>
        /// An argument to EncryptMulti that itself contains a tab comes back from DecryptMulti as
        /// extra elements, e.g. "a\tb" and "c" return three strings.
        /// </summary>
        public static string _SEP = "\t";
        private static RandomNumberGenerator _rand = RandomNumberGenerator.Create();

        /// <summary>
        /// Recomputed on every call; the 16-byte MD5 digest is a valid two-key TripleDES key
        /// length.
        /// </summary>
        private static byte[] _getKeyHash() // cryptogaphically generate a hash from pw
        {
            using (var md5 = new MD5CryptoServiceProvider())
            {
                return md5.ComputeHash(Encoding.ASCII.GetBytes(_KEY));
            }
        }

        /// <summary>
        /// Returns a cryptographically random string of 12 characters that can remain in code (ie hardcoded) so can be 
        /// revealed in open source materials without compromising its obfuscated value.
        /// </summary>
        /// <returns></returns>
        public static string Randstr()
        {
            // Pool of 78 characters: 26 lowercase, 26 uppercase and 26 symbols.
            string letters = "abcdefghijklmnopqrstuvwxyz";
            letters += letters.ToUpper();
            letters += "!@#$%^&*()_-+=[{]};:<>|./?";
            string s = "";
            byte[] rnd = new byte[4];
            while (s.Length < 12)
            {
                _rand.GetBytes(rnd);
                // Maps four random bytes onto the pool: a value of 100 gives 100 % 78 = 22, and
                // letters[22] is 'w'.
                int i = (int)(BitConverter.ToUInt32(rnd, 0) % (uint)letters.Length);
                s += letters[i];
            }
            return s;
        }

        // _SEP separates strings
        public static string EncryptMulti(params String[] args)
        {
            return Encrypt(String.Join(_SEP, args));
        }

        public static string Encrypt(string strToEncrypt)
        {
            using (var tdes = new TripleDESCryptoServiceProvider())
            {
                tdes.Key = _getKeyHash();
                tdes.Mode = CipherMode.ECB;

                byte[] utf8bytes = Encoding.UTF8.GetBytes(strToEncrypt);
                byte[] bytes = tdes.CreateEncryptor().TransformFinalBlock(utf8bytes, 0, utf8bytes.Length);
                return HttpRequestArgs.Base64.Encode(bytes);
            }
        }

        // use _SEP to separate
        public static string[] DecryptMulti(string strEncrypted)
        {
            string[] retval = new string[] { };
            // Null or empty input returns an empty array; a failed decrypt gives "", which Split
            // turns into one empty element.
            if (!strEncrypted.IsNullOrEmpty())
            {
                retval = Decrypt(strEncrypted).Split(_SEP[0]);
            }
            return retval;
        }

        public static string Decrypt(string strEncrypted)
        {
            // Because every failure also yields "", a caller cannot tell a failed decrypt from an
            // encrypted empty string.
            string retval = "";
            try
            {
                byte[] bytes = HttpRequestArgs.Base64.Decode(strEncrypted);
                using (var tdes = new TripleDESCryptoServiceProvider())
                {
                    tdes.Key = _getKeyHash();
                    tdes.Mode = CipherMode.ECB;

                    var decryptor = tdes.CreateDecryptor();
                    // A wrong key or bad padding throws CryptographicException here, and bad
                    // base64 throws earlier; the catch below turns both into "".
                    byte[] utf8Bytes = decryptor.TransformFinalBlock(bytes, 0, bytes.Length);
                    retval = Encoding.UTF8.GetString(utf8Bytes);
                }
            }
            catch (Exception)
            {
                // usually because previously encrypted with different pwd that was changed
                retval = "";
            }
            return retval;
        }
    }
}
