/*
 * Encrypts and decrypts strings with DES through one shared static provider and returns Base64
 * text. Each call sets that provider's Key and IV before creating its transform. Encrypt reads the
 * input as ASCII, so each non-ASCII character becomes '?'. Decrypt decodes the result as UTF-8,
 * which gives ASCII text back unchanged.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace PC_Config
{
    public class Crypt
    {
        private static string cpuKey;
        private static DESCryptoServiceProvider _des = new DESCryptoServiceProvider();
        static Crypt()
        {
            // Each call uses the ASCII bytes of this value as the DES IV. It must therefore be
            // exactly 8 ASCII characters, or assigning the IV throws.
            cpuKey = "CHANGEME";
        }

        public static string Encrypt(string s, string key)
        {
            // An empty key selects a fixed default. A null key skips this branch, and the PadLeft
            // call then throws NullReferenceException.
            if (key == string.Empty)
                _des.Key = Encoding.ASCII.GetBytes("XXXXXXXX");
            else
                _des.Key = Encoding.ASCII.GetBytes(key.PadLeft(8, 'X').Substring(0, 8));

            _des.IV = Encoding.ASCII.GetBytes(cpuKey);
            byte[] m_Data = System.Text.Encoding.ASCII.GetBytes(s);
            ICryptoTransform desEncrypt = _des.CreateEncryptor();
            MemoryStream cipherMS = new MemoryStream();
            CryptoStream cipherCS = new CryptoStream(cipherMS, desEncrypt, CryptoStreamMode.Write);
            cipherCS.Write(m_Data, 0, m_Data.Length);
            // Writes the final padded block, without which the last partial block would be missing
            // from cipherMS.
            cipherCS.FlushFinalBlock();
            cipherCS.Close();


            return Convert.ToBase64String(cipherMS.ToArray());
        }

        public static string Encrypt(string s)
        {
            return Encrypt(s, string.Empty);
        }

        public static string Decrypt(string s, string key)
        {
            if (key == string.Empty)
                _des.Key = Encoding.ASCII.GetBytes("XXXXXXXX");
            else
                _des.Key = Encoding.ASCII.GetBytes(key.PadLeft(8, 'X').Substring(0, 8));

            _des.IV = Encoding.ASCII.GetBytes(cpuKey);
            // Input that is not valid Base64 throws FormatException here, before any decryption.
            byte[] m_Data = Convert.FromBase64String(s);
            MemoryStream cipherMS = new MemoryStream();
            ICryptoTransform desDecrypt = _des.CreateDecryptor();
            CryptoStream cipherCS = new CryptoStream(cipherMS, desDecrypt, CryptoStreamMode.Write);
            cipherCS.Write(m_Data, 0, m_Data.Length);
            cipherCS.FlushFinalBlock();
            cipherCS.Close();


            return Encoding.UTF8.GetString(cipherMS.ToArray());
        }

        public static string Decrypt(string s)
        {
            return Decrypt(s, string.Empty);
        }




    }

}
