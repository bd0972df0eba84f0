/*
 * Loads and saves objects from files, returning true on success and false on any exception.
 * GetXMLObjectFromFile reads the whole file as text, decrypts it with PC_Config.Crypt.Decrypt and
 * XML-deserializes the result. The other two read or write BinaryFormatter data directly. On
 * failure the out value is default(T), and the exception goes to Trace only when the PcConfig
 * singleton's Developer flag is on.
 */
using MisaVia;
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;

namespace MD2400SA.Utilities
{
    public static class FileUtilities
    {
        public static bool GetXMLObjectFromFile<T>(string path, out T o)
        {
            bool ret = true;
            StreamReader reader = null;
            StringReader sReader = null;
            try
            {
                // Encoding.Unicode is UTF-16 little-endian; a byte order mark in the file can
                // still override it.
                reader = new StreamReader(path, System.Text.Encoding.Unicode);
                // The whole file must be one ciphertext, and a decryption failure lands in the
                // catch like any deserialization error.
                sReader = new StringReader(PC_Config.Crypt.Decrypt(reader.ReadToEnd()));
                var deserializer = new XmlSerializer(typeof(T));
                o = (T)deserializer.Deserialize(sReader);
            }
            catch (Exception e)
            {
                if (Singleton<PcConfig>.Instance.Developer)
                {
                    Trace.WriteLine(e.Message);
                    Trace.WriteLine(e.StackTrace);
                }

                o = default(T);
                ret = false;
            }
            finally
            {
                // Both readers are closed in finally, so an exception partway through still
                // releases the file.
                if (sReader != null)
                    sReader.Close();
                if (reader != null)
                    reader.Close();
            }
            return ret;
        }

        public static bool GetObjectFromFile<T>(string path, out T o)
        {
            bool ret = true;
            try
            {
                Stream stream = File.Open(path, FileMode.Open);
                var bformatter = new BinaryFormatter();
                o = (T)bformatter.Deserialize(stream);
                stream.Close();
            }
            catch (Exception e)
            {
                if (Singleton<PcConfig>.Instance.Developer)
                {
                    Trace.WriteLine(e.Message);
                    Trace.WriteLine(e.StackTrace);
                }

                o = default(T);
                return false;
            }
            return ret;
        }

        public static bool SaveObjectToFile<T>(string path, T o)
        {
            try
            {
                // FileMode.Create truncates an existing file, so a failed Serialize can leave it
                // partly written.
                Stream stream = File.Open(path, FileMode.Create);
                var bformatter = new BinaryFormatter();
                bformatter.Serialize(stream, o);
                stream.Close();
            }
            catch (Exception e)
            {
                if (Singleton<PcConfig>.Instance.Developer)
                {
                    Trace.WriteLine(e.Message);
                    Trace.WriteLine(e.StackTrace);
                }
                return false;
            }
            return true;
        }
    }
}
