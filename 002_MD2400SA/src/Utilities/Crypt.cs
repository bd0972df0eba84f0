/*
 * Reads a machine identifier and encrypts or decrypts strings with DES. GetDriverCode returns the
 * serial of the first ready non-network volume as hex, or an empty string if none is read. Encrypt
 * and Decrypt both reconfigure one shared static DES instance, setting Key and IV before creating
 * each transform. They pass the data through a CryptoStream into a MemoryStream; Encrypt outputs
 * Base64 and Decrypt takes Base64.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace MD2400SA.Utilities
{
    public class Crypt
    {
        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "GetVolumeInformation", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        private static extern bool GetVolumeInformation(
            string Volume, StringBuilder VolumeName,
            uint VolumeNameSize, ref uint SerialNumber,
            ref uint SerialNumberLength, ref uint flags,
            StringBuilder fs, uint fs_size);

        public static string GetDriverCode()
        {
            string SerialNum = string.Empty;
            uint serialNumber = 0;
            uint maxComponentLen = 0;
            uint flags = 0;
            DriveInfo[] drives = DriveInfo.GetDrives();
            // Drives are tried in the order GetDrives lists them, and the first successful read
            // wins.
            foreach (DriveInfo drive in drives)
                if (drive.DriveType != DriveType.Network &&
                    drive.IsReady &&
                    GetVolumeInformation(drive.Name, null, 0,
                        ref serialNumber, ref maxComponentLen,
                        ref flags, null, 0))
                {
                    // No zero padding: serial 0x00AB12CD gives "ab12cd".
                    SerialNum = string.Format("{0:x}", serialNumber);
                    break;
                }

            return SerialNum;
        }

        private static string cpu = "WELDENIX0";
        private static DESCryptoServiceProvider des = new DESCryptoServiceProvider();

        public static string Encrypt(string s, string key)
        {
            // The key keeps at most 8 characters and is left-padded with 'X' to the 8 bytes DES
            // needs, so "abc" gives "XXXXXabc" and "abcdefghij" gives "abcdefgh"; a null or empty
            // key uses a fixed default.
            if (string.IsNullOrEmpty(key))
                des.Key = Encoding.ASCII.GetBytes("XXXXXXXX");
            else
                des.Key = Encoding.ASCII.GetBytes(key.Truncate(8).PadLeft(8, 'X'));
            des.IV = Encoding.ASCII.GetBytes(cpu);
            byte[] Data = Encoding.ASCII.GetBytes(s);
            ICryptoTransform desEncrypt = des.CreateEncryptor();
            MemoryStream memout = new MemoryStream();
            CryptoStream encStream = new CryptoStream(memout, desEncrypt, CryptoStreamMode.Write);
            encStream.Write(Data, 0, Data.Length);
            // Writes the final padded block; without it the last block would be missing from
            // memout.
            encStream.FlushFinalBlock();
            encStream.Close();
            return Convert.ToBase64String(memout.ToArray());
        }

        public static string Encrypt(string s)
        {
            // Uses the same default key as the one-argument Decrypt, so output of this overload
            // decrypts there.
            return Crypt.Encrypt(s, string.Empty);
        }

        public static string Decrypt(string s, string key)
        {
            if (string.IsNullOrEmpty(key))
                des.Key = Encoding.ASCII.GetBytes("XXXXXXXX");
            else
                des.Key = Encoding.ASCII.GetBytes(key.Truncate(8).PadLeft(8, 'X'));
            des.IV = Encoding.ASCII.GetBytes(cpu);
            // Input that is not Base64 throws FormatException here.
            byte[] data = Convert.FromBase64String(s);
            MemoryStream memout = new MemoryStream();
            ICryptoTransform desenc = des.CreateDecryptor();
            CryptoStream encstream = new CryptoStream(memout, desenc, CryptoStreamMode.Write);
            encstream.Write(data, 0, data.Length);
            encstream.FlushFinalBlock();
            encstream.Close();
            return Encoding.UTF8.GetString(memout.ToArray());
        }

        public static string Decrypt(string s)
        {
            return Crypt.Decrypt(s, string.Empty);
        }
    }
}
