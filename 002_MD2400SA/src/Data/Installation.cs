/*
 * Installation facts kept in the documentation. The date defaults to the current time and the
 * strings to empty rather than null, because Docu.Packet reads each string's Length; Battery
 * starts at 0.
 */
using System;
using MisaVia;

namespace MD2400SA.Data
{
    [Serializable]
    public class Installation
    {
        public int        Battery { get; set; }
        public string     CurrentAlarm { get; set; }
        public string     CurrentRest { get; set; }
        public string     ProductNumber { get; set; }
        public string     Technician { get; set; }
        public DateTime   Date { get; set; }

        public Installation()
        {
            Date = DateTime.Now;
            CurrentAlarm = string.Empty;
            CurrentRest = string.Empty;
            ProductNumber = string.Empty;
            Technician = string.Empty;
        }
    }
}
