/*
 * Holds the commissioning and power data of an installation: name, date, production number,
 * version string, central address, quiescent and alarm consumption, and battery capacity. Equals
 * compares these field by field, and ToString builds a short summary from the name, date and
 * production number.
 */
namespace PC_Config
{
   using System;
	using System.Text;
	using System.Windows.Forms;

   /// <summary>
   /// Installation Parameter
   /// </summary>
	public class InstallationParameters:IEquatable<InstallationParameters>
	{
	    public String CommissioningName = String.Empty;
		 public DateTime CommissioningDate;
		 public String ProductionNumber = String.Empty;
		 public String CentralVersion = String.Empty;
		 public Int32 CentralAddress;
		 public Double ConsumptionQuiescent;
		 public Double ConsumptionAlarm;
		 public Int32 BatteryCapacity;

        public InstallationParameters()
        {
		     // Keeps only today's calendar date with the time at 00:00:00, so two instances
		     // created on the same day start with equal dates.
		     this.CommissioningDate = new DateTime(DateTime.Now.Year,
                                                DateTime.Now.Month,
                                                DateTime.Now.Day,
                                                0,0,0);
        }
        
        /// <summary>
        /// CentralVersion is the one field left out, so instances that differ only in it are equal.
        /// The doubles are compared exactly, and other must not be null.
        /// </summary>
        public bool Equals(InstallationParameters other)
        {
            bool retVal = true;
            if (this.CommissioningName != other.CommissioningName)
            {
                retVal = false;
            }
            if (this.CommissioningDate != other.CommissioningDate)
            {
                retVal = false;
            }
            if (this.ProductionNumber != other.ProductionNumber)
            {
                retVal = false;
            }
            if (this.CentralAddress != other.CentralAddress)
            {
                retVal = false;
            }
            if (this.ConsumptionQuiescent != other.ConsumptionQuiescent)
            {
                retVal = false;
            }
            if (this.ConsumptionAlarm != other.ConsumptionAlarm)
            {
                retVal = false;
            }
            if (this.BatteryCapacity != other.BatteryCapacity)
            {
                retVal = false;
            }

            return retVal;
        }

		public override string ToString()
		{
			StringBuilder s = new StringBuilder();
			 
			s.Append(CommissioningName);
			s.Append(", ");
			// The short date uses the current culture's format, so the summary text changes with
			// the machine's regional settings.
			s.Append(this.CommissioningDate.ToShortDateString());
			s.Append(", ");
			s.Append(this.ProductionNumber);
			return s.ToString();
		}
	}
}
