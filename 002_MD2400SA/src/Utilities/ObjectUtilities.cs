/*
 * Copies an object graph by serializing it with BinaryFormatter to a MemoryStream and
 * deserializing it back. Any failure, such as a type not marked serializable, returns default(T)
 * and is traced only in Developer mode.
 */
using MisaVia;
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace MD2400SA.Utilities
{
    public static class ObjectUtilities
    {
        public static T CloneObject<T>(T o)
        {
            T r = default(T);
            try
            {
                MemoryStream ms = new MemoryStream();
                BinaryFormatter bf = new BinaryFormatter();
                bf.Serialize(ms, o);
                // Rewinds so Deserialize reads from the start of what was just written.
                ms.Position = 0;
                r = (T)bf.Deserialize(ms);
                ms.Close();
            }
            catch(Exception ex)
            {
                if (Singleton<PcConfig>.Instance.Developer)
                {
                    Trace.WriteLine(ex.Message);
                    Trace.WriteLine(ex.StackTrace);
                }
            }
            return r;
        }
    }
}
