/*
 * Fixed table of 30 siren group drivers, 15 each for zones 1 and 2, with each zone using addresses
 * 112–126. The two-argument indexer maps a zone and address to a slot. ReadXml copies each driver
 * read from XML into the matching existing slot rather than replacing it. WriteXml, ForEach and
 * CountUsed all walk the slots in the same order.
 */
using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;


namespace PC_Config
{
    public delegate void SirenGroupDelegate(SirenGroupDriver sgd);

    public class SirenGroupList : IXmlSerializable
    {
        /// <summary>
        /// Slots 0–14 hold zone 1 and slots 15–29 hold zone 2, each in address order.
        /// </summary>
        private SirenGroupDriver[] list;

        public SirenGroupList()
        {
            list = new SirenGroupDriver[30];

            for (int n = 0; n < list.Length / 2; n++)
            {
                list[n] = new SirenGroupDriver(112 + n, 1);
            }

            // Example: slot 17 gets address 112 + 17 - 15 = 114 in zone 2.
            for (int n = list.Length / 2; n < list.Length; n++)
            {
                list[n] = new SirenGroupDriver(112 + n - list.Length / 2, 2);
            }
        }

        /// <summary>
        /// The address must be 112–126, or get returns null and set does nothing. The zone must be
        /// 1 or 2, since any other value leaves the index at -1 and the array access throws
        /// IndexOutOfRangeException. Example: zone 2, address 120 gives 120 - 112 + 15 = 23.
        /// </summary>
        public SirenGroupDriver this[int zone, int sirengroupnumber]
        {
            get
            {
                SirenGroupDriver sirengroup = null;

                if ((sirengroupnumber >= 112) && (sirengroupnumber <= 126))
                {
                    int sirengroupindex = -1;

                    if (zone == 1)
                    {
                        sirengroupindex = sirengroupnumber - 112;
                    }
                    else if (zone == 2)
                    {
                        sirengroupindex = sirengroupnumber - 112 + 15;
                    }

                    sirengroup = list[sirengroupindex];
                }

                return sirengroup;
            }

            set
            {
                if ((sirengroupnumber >= 112) && (sirengroupnumber <= 126))
                {
                    int sirengroupindex = -1;

                    if (zone == 1)
                    {
                        sirengroupindex = sirengroupnumber - 112;
                    }
                    else if (zone == 2)
                    {
                        sirengroupindex = sirengroupnumber - 112 + 15;
                    }

                    // Replaces the slot object itself, whereas ReadXml updates the existing
                    // object.
                    list[sirengroupindex] = value;
                }
            }
        }

        /// <summary>
        /// Raw slot access by index 0–29, with no address mapping.
        /// </summary>
        public SirenGroupDriver this[int index]
        {
            get { return list[index]; }
            set { list[index] = value; }
        }

        public void ForEach(SirenGroupDelegate sirengroup_function)
        {
            for (int n = 0; n < list.Length; n++)
            {
                sirengroup_function(list[n]);
            }
        }

        [XmlIgnore]
        public int CountUsed
        {
            // Every slot must be non-null, because Used is read on each one.
            get
            {
                int sirengroups_used = 0;

                for (int n = 0; n < list.Length; n++)
                {
                    if (list[n].Used)
                    {
                        sirengroups_used++;
                    }
                }

                return sirengroups_used;
            }
        }

        [XmlIgnore]
        public int Count
        {
            get { return list.Length; }
        }

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Each child is read as its own SirenGroupDriver, and its five fields are copied into the
        /// slot for its zone and address; EventData is then shared by reference with the object
        /// that was read. Slots missing from the file keep their current values.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            XmlSerializer SirenGroupDriverSerializer = new XmlSerializer(typeof(SirenGroupDriver));

            if (reader.IsEmptyElement)
            {
                return;
            }

            reader.Read();

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                bool deserialized = false;

                //This try..catch should above all make reading a 
                //malformed xml file possible, skipping malformed sirengroupdriver objects.
                try
                {
                    SirenGroupDriver sgd = (SirenGroupDriver)SirenGroupDriverSerializer.Deserialize(reader);
                    deserialized = true;

                    if (sgd != null)
                    {
                        // An address outside 112–126 makes the indexer return null, so this
                        // assignment throws; a zone other than 1 or 2 throws from the array.
                        // Either exception lands in the catch below.
                        this[sgd.Zone, sgd.Number].Number = sgd.Number;
                        this[sgd.Zone, sgd.Number].Used = sgd.Used;
                        this[sgd.Zone, sgd.Number].Zone = sgd.Zone;
                        this[sgd.Zone, sgd.Number].EventData = sgd.EventData;
                        this[sgd.Zone, sgd.Number].CoupledDriverNumber = sgd.CoupledDriverNumber;
                    }

                    reader.MoveToContent();
                }
                catch (Exception)
                {
                    // Only a failure inside Deserialize needs Skip to move past the bad element;
                    // after a successful read the reader is already past it.
                    if (!deserialized)
                    {
                        reader.Skip();
                    }

                    reader.MoveToContent();
                }
            }

            reader.ReadEndElement();
        }

        /// <summary>
        /// Drivers are written one after another, and ReadXml's loop reads them back until the
        /// list's end tag.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            XmlSerializer SirenGroupDriverSerializer = new XmlSerializer(typeof(SirenGroupDriver));

            for (int n = 0; n < list.Length; n++)
            {
                SirenGroupDriverSerializer.Serialize(writer, list[n]);
            }
        }

        #endregion
    }
}
