/*
 * Holds one siren group driver's settings and turns them into a driver record of bytes or into
 * XML. The settings are the address Number, Zone, a Used flag, a coupled driver number and relay
 * values per event. EventData maps each event key to four RelaisValue slots; InitEventData seeds
 * keys 0–4 with zero-filled arrays, and ToByteArrayDriver reads them as a bit mask and as raw
 * bytes. ReadXml accepts both the element form that WriteXml produces and a plain-text form.
 * Sorting is by Zone, then Number; equality compares field values.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;
using MainEventType = PC_Config.Parameters.MainEventType;
using RelaisValue = PC_Config.Parameters.RelaisValue;

namespace PC_Config
{
    public class SirenGroupDriver : IComparable<SirenGroupDriver>, IEquatable<SirenGroupDriver>, IXmlSerializable
    {
        private static string str_number = "Number";
        private static string str_used = "Used";
        private static string str_zone = "Zone";
        private static string str_eventdata = "EventData";
        private static string str_coupled_driver = "CoupledDriverNumber";
        /// <summary>
        /// Static and shared by every instance, unlike the serializers that ReadXml and WriteXml
        /// build on each call.
        /// </summary>
        private static readonly XmlSerializer IntReadSerializer = new XmlSerializer(typeof(int), new Type[] { typeof(string), typeof(object) });

        public int Number;
        public bool Used;

        public int Zone;
        /// <summary>
        /// Each value is a four-slot array indexed 0–3, one slot per bit of the mask that
        /// ToByteArrayDriver builds.
        /// </summary>
        public SerializableDictionary<MainEventType?, RelaisValue[]> EventData;
        /// <summary>
        /// ReadXml sets this to 0 when the element is absent from the XML.
        /// </summary>
        public int CoupledDriverNumber;

        /// <summary>
        /// Takes a plain dictionary rather than the EventData type. Returns true when every value
        /// casts to byte 0, including for an empty dictionary, and stops at the first nonzero
        /// value.
        /// </summary>
        public static bool EventDataEmpty(Dictionary<MainEventType, RelaisValue> data)
        {
            bool retval = true;

            foreach (KeyValuePair<MainEventType, RelaisValue> kvp in data)
            {
                if ((byte)kvp.Value != 0)
                {

                    retval = false;

                    break;
                }
            }

            return retval;
        }

        /// <summary>
        /// All three constructors leave Used false and CoupledDriverNumber 0, and all call
        /// InitEventData.
        /// </summary>
        public SirenGroupDriver()
        {
            Number = 0;
            Zone = 0;
            InitEventData();
        }

        public SirenGroupDriver(int groupnumber)
        {
            Number = groupnumber;
            Zone = 0;
            InitEventData();
        }

        public SirenGroupDriver(int groupnumber, int zone)
        {
            Number = groupnumber;
            Zone = zone;
            InitEventData();
        }

        /// <summary>
        /// Replaces EventData with a new dictionary and discards any earlier values. Each key 0–4
        /// gets a four-element array holding the zero value of RelaisValue.
        /// </summary>
        public void InitEventData()
        {
            EventData = new SerializableDictionary<MainEventType?, RelaisValue[]>();

            EventData.Add((MainEventType)0, new RelaisValue[4]);
            EventData.Add((MainEventType)1, new RelaisValue[4]);
            EventData.Add((MainEventType)2, new RelaisValue[4]);
            EventData.Add((MainEventType)3, new RelaisValue[4]);
            EventData.Add((MainEventType)4, new RelaisValue[4]);
        }

        #region IComparable<SirenGroupDriver> Members

        /// <summary>
        /// Orders by Zone, then by Number within a zone, so zone 1 address 126 sorts before zone 2
        /// address 112. A null other sorts first.
        /// </summary>
        public int CompareTo(SirenGroupDriver other)
        {
            int val;

            if (other == null)
            {
                val = 1;    //greater
            }
            else
            {
                if (Zone == other.Zone)
                {
                    val = Number.CompareTo(other.Number);
                }
                else
                {
                    val = Zone.CompareTo(other.Zone);
                }
            }

            return val;
        }

        #endregion

        /// <summary>
        /// Record layout: 0x03, driver_idx, coupled driver, an 8-byte pattern for the event, 0x0A,
        /// the address LSByte and MSByte, zone, mask, 0x00, then 16 value bytes. That is 33 bytes
        /// for the five events the switch handles, and 25 for any other event. driver_idx and Zone
        /// are cut to one byte.
        /// </summary>
        public byte[] ToByteArrayDriver(MainEventType eventtype, int driver_idx)
        {
            List<byte> data = new List<byte>();

            // Only the first four of these 16 bytes are filled below; the other twelve stay zero.
            byte[] zonedataarray = new byte[16];

            data.Add(0x03); //Type Sirene
            data.Add((byte)driver_idx);
            data.Add(CoupledDriverNumber < 2 ? (byte)0x01 : (byte)CoupledDriverNumber); //Unused Coupled Driver can default to 1.

            // Maak sirene type apparaat

            switch (eventtype)
            {
                // Each pattern is fixed for its event and does not depend on any field.
                case MainEventType.Warning:
                    data.AddRange(new byte[] { 0x00, 0x00, 0x00, 0x01, 0x00, 0x00, 0x00, 0x00 });
                    break;
                case MainEventType.Evac:
                    data.AddRange(new byte[] { 0x00, 0x00, 0x00, 0x08, 0x00, 0x00, 0x00, 0x00 });
                    break;
                case MainEventType.Alarm:
                    data.AddRange(new byte[] { 0x03, 0x08, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
                    break;
                case MainEventType.AlarmSilence:
                    data.AddRange(new byte[] { 0x00, 0x00, 0x00, 0x00, 0x02, 0x00, 0x00, 0x00 });
                    break;
                case MainEventType.Fault:
                    data.AddRange(new byte[] { 0x08, 0x01, 0x03, 0x00, 0x00, 0x00, 0x00, 0x00 });
                    break;
            }

            data.Add(0x0A);

            // The pair built from Number is appended LSByte first, then MSByte.
            AddressBytePair abp = new AddressBytePair(Number);

            data.Add(abp.LSByte);
            data.Add(abp.MSByte);
            data.Add((byte)Zone);

            // Bit n is set when slot n is nonzero, so slots 0, x, 0, y with x and y nonzero give
            // 0b1010 = 0x0A. EventData must contain eventtype, or indexing throws
            // KeyNotFoundException.
            byte mask = 0;

            for (int n = 0; n < 4; n++)
            {
                if ((byte)EventData[eventtype][n] != 0)
                    mask |= (byte)(1 << n);
            }

            data.Add(mask);
            data.Add(0x00);

            for (int n = 0; n < 4; n++)
            {
                zonedataarray[n] = (byte)EventData[eventtype][n];
            }

            data.AddRange(zonedataarray);

            return data.ToArray();
        }

        #region Object Overrides

        /// <summary>
        /// User-facing Dutch text meaning "siren group zone {0}, address {1}".
        /// </summary>
        public override string ToString()
        {
            return string.Format("Sirene groep zone {0}, adres {1}", Zone, Number);
        }

        #endregion

        #region IEquatable<SirenGroupDriver> Members

        /// <summary>
        /// Compares Number, Used, Zone and every EventData array element by element;
        /// CoupledDriverNumber is not compared. After a mismatch the checks go on, but the result
        /// stays false. other must not be null.
        /// </summary>
        public bool Equals(SirenGroupDriver other)
        {
            bool val = true;

            if (Number != other.Number) { val = false; }
            if (Used != other.Used) { val = false; }
            if (Zone != other.Zone) { val = false; }

            //Test EventData, which is a handful.

            if (EventData.Count != other.EventData.Count)
            {
                val = false;
            }
            else
            {
                foreach (KeyValuePair<MainEventType?, RelaisValue[]> kvp in EventData)
                {
                    // Once the counts match, finding every key of this instance in other shows the
                    // two key sets are the same.
                    if (!other.EventData.ContainsKey(kvp.Key))
                    {
                        val = false;
                    }
                    else
                        if (EventData[kvp.Key].Length != other.EventData[kvp.Key].Length)
                    {
                        val = false;
                    }
                    else
                    {
                        for (int n = 0; n < EventData[kvp.Key].Length; n++)
                        {
                            if (EventData[kvp.Key][n] != other.EventData[kvp.Key][n])
                            {
                                val = false;
                                break;
                            }
                        }
                    }
                }
            }

            return val;
        }

        #endregion

        #region IXmlSerializable Members

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Expects the children in the order WriteXml writes them: Number, Used, Zone, EventData,
        /// CoupledDriverNumber. An empty wrapper element returns without changing any field.
        /// </summary>
        public void ReadXml(System.Xml.XmlReader reader)
        {
            bool skipelements = false;

            XmlSerializer BoolSerializer = new XmlSerializer(typeof(bool));
            XmlSerializer SerDictionarySGDSerializer = new XmlSerializer(typeof(SerializableDictionary<MainEventType?, RelaisValue[]>));
            XmlSerializer StringSerializer = new XmlSerializer(typeof(string));

            if (reader.IsEmptyElement)
            {
                return;
            }

            // Steps off the wrapper start tag onto its first child.
            reader.Read();

            reader.ReadStartElement(str_number);

            // Element means a wrapped value such as <Number><int>5</int></Number>, as WriteXml
            // writes it. Text means <Number>5</Number> and switches EventData to the manual parse
            // below. Any other node leaves 0.
            switch (reader.NodeType)
            {
                case XmlNodeType.Element:
                    Number = (int)IntReadSerializer.Deserialize(reader);
                    break;
                case XmlNodeType.Text:
                    Number = int.Parse(reader.ReadContentAsString());
                    skipelements = true;
                    break;
                default:
                    Number = 0;
                    break;
            }

            reader.ReadEndElement();

            reader.ReadStartElement(str_used);

            switch (reader.NodeType)
            {
                case XmlNodeType.Element:
                    Used = (bool)BoolSerializer.Deserialize(reader);
                    break;
                case XmlNodeType.Text:
                    Used = bool.Parse(reader.ReadContentAsString());
                    skipelements = true;
                    break;
                default:
                    Used = false;
                    break;
            }

            reader.ReadEndElement();

            reader.ReadStartElement(str_zone);

            switch (reader.NodeType)
            {
                case XmlNodeType.Element:
                    Zone = (int)IntReadSerializer.Deserialize(reader);
                    break;
                case XmlNodeType.Text:
                    Zone = int.Parse(reader.ReadContentAsString());
                    skipelements = true;
                    break;
                default:
                    Zone = 0;
                    break;
            }

            reader.ReadEndElement();

            reader.ReadStartElement(str_eventdata);

            // The manual path assumes exactly five entries with four values each. Keys and values
            // are enum names read with Enum.Parse, so an unknown name throws, and a key outside
            // InitEventData's 0–4 throws KeyNotFoundException.
            if (skipelements)
            {
                InitEventData();

                for (int n = 0; n < 5; n++)
                {
                    reader.Read();
                    reader.Read();
                    MainEventType eventtype = (MainEventType)Enum.Parse(typeof(MainEventType), reader.ReadElementContentAsString());
                    reader.ReadEndElement();

                    reader.Read();
                    reader.Read();

                    for (int i = 0; i < 4; i++)
                    {
                        EventData[eventtype][i] = (RelaisValue)Enum.Parse(typeof(RelaisValue), reader.ReadElementContentAsString());
                    }

                    reader.ReadEndElement();
                    reader.ReadEndElement();
                    reader.ReadEndElement();

                }
            }
            else
            {
                // XmlSerializer builds a new dictionary that replaces the constructor's one, so
                // its keys come only from the file.
                EventData = (SerializableDictionary<MainEventType?, RelaisValue[]>)SerDictionarySGDSerializer.Deserialize(reader);
            }

            reader.ReadEndElement();

            //Files without a coupled driver number read as 0.
            try
            {
                // When the element is absent, the reader stands on the wrapper end tag.
                // ReadStartElement throws XmlException without consuming that tag, so the final
                // ReadEndElement still closes the wrapper.
                reader.ReadStartElement(str_coupled_driver);

                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        CoupledDriverNumber = (int)IntReadSerializer.Deserialize(reader);
                        break;
                    case XmlNodeType.Text:
                        CoupledDriverNumber = int.Parse(reader.ReadContentAsString());
                        break;
                    default:
                        CoupledDriverNumber = 0;
                        break;
                }

                reader.ReadEndElement();
            }
            catch (XmlException)
            {
                CoupledDriverNumber = 0;
            }

            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes each field as a named element that wraps the serializer's own element, the
        /// Element form ReadXml reads. The order must stay in step with ReadXml, and the caller
        /// writes the wrapper element.
        /// </summary>
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            XmlSerializer IntSerializer = new XmlSerializer(typeof(int));
            XmlSerializer BoolSerializer = new XmlSerializer(typeof(bool));
            XmlSerializer SerDictionarySGDSerializer = new XmlSerializer(typeof(SerializableDictionary<MainEventType?, RelaisValue[]>));


            writer.WriteStartElement(str_number);
            IntSerializer.Serialize(writer, Number);
            writer.WriteEndElement();

            writer.WriteStartElement(str_used);
            BoolSerializer.Serialize(writer, Used);
            writer.WriteEndElement();

            writer.WriteStartElement(str_zone);
            IntSerializer.Serialize(writer, Zone);
            writer.WriteEndElement();

            writer.WriteStartElement(str_eventdata);
            SerDictionarySGDSerializer.Serialize(writer, EventData);
            writer.WriteEndElement();

            writer.WriteStartElement(str_coupled_driver);
            IntSerializer.Serialize(writer, CoupledDriverNumber);
            writer.WriteEndElement();

        }

        #endregion
    }
}
