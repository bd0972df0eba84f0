/*
 * Reads a licence file and turns it into a LicenseData with a Status. ReadLicense decrypts the
 * file with the default Crypt key and splits it on '~'. When the first field matches product, it
 * takes name, company, expiry and code from the fixed fields and rights from the rest. It then
 * checks the stored PcConfig.LastUsed against the clock, overwrites it, and hands everything plus
 * Crypt.GetDriverCode to the LicenseData constructor, which picks the status.
 */
using MisaVia;
using System;
using System.Collections.Generic;
using System.IO;

namespace MD2400SA.Utilities
{
    public class LicenseData
    {
        public enum LicenseStatus
        {
            NONE,
            OK,
            EXPIRED,
            INVALID_CODE,
            // The clock was set back since the last start (LastUsed lies in the future).
            CHEATING,
        }
        public bool Admin { get; private set; }
        public bool Developer { get; private set; }
        public bool Production { get; private set; }
        /// <summary>
        /// The rights listed after the six fixed fields of the licence file (ADMIN, DEVELOPER, ...).
        /// </summary>
        public List<string> Rights { get; private set; }
        public string UserName { get; private set; }
        public string Company { get; private set; }
        public string Code { get; private set; }
        public string DriverCode { get; private set; }
        public DateTime UserDateTime { get; private set; }
        public LicenseStatus Status { get; private set; }
        /// <summary>
        /// Status precedence: CHEATING whenever error_date is set, then NONE if not found, then
        /// INVALID_CODE if code differs from driverCode, else OK or EXPIRED by the expiry date.
        /// </summary>
        public LicenseData(string name, string company, DateTime dateTime, string code, bool found, bool error_date, bool developer, bool admin, bool production, List<string> rights, string driverCode)
        {
            Rights = rights;
            UserName = name;
            Company = company;
            UserDateTime = dateTime;
            DriverCode = driverCode;
            Developer = developer;
            Admin = admin;
            Production = production;
            if (error_date)
            {
                Status = LicenseStatus.CHEATING;
                return;
            }
            if (found)
            {
                if (string.Equals(DriverCode, code))
                {
                    // TimeSpan.Days truncates toward zero, so at least one full day must remain;
                    // an expiry 23 hours away gives 0 and EXPIRED.
                    Status = (dateTime - DateTime.Now).Days > 0 ? LicenseStatus.OK : LicenseStatus.EXPIRED;
                }
                else
                {
                    Status = LicenseStatus.INVALID_CODE;
                }
            }
            else
            {
                Status = LicenseStatus.NONE;
            }
        }
    }
    public class License
    {
        public static LicenseData ReadLicense(string path, string product)
        {
            bool found = false;
            bool error_date = false;
            bool developer = false;
            bool admin = false;
            bool production = false;
            // These defaults, with dateTime set to now and an empty code, are what LicenseData
            // gets when the file is missing, cannot be decrypted, or names another product.
            string name = Singleton<PcConfig>.Instance.GetString("unknown");
            string company = Singleton<PcConfig>.Instance.GetString("unknown");
            string code = string.Empty;
            List<string> rights = new List<string>();
            DateTime dateTime = DateTime.Now;
            if (File.Exists(path))
            {
                try
                {
                    using (StreamReader reader = new StreamReader(path))
                    {
                        string[] data = Crypt.Decrypt(reader.ReadToEnd(), "").Split('~');
                        List<string> d = new List<string>(data);
                        // Drops the six fixed fields so d holds only the rights. A file with fewer
                        // than six fields throws here, and the catch then treats it as absent.
                        d.RemoveRange(0, 6);
                        if (data[0].Equals(product))
                        {
                            found = true;
                            name = data[1];
                            company = data[2];
                            // Expiry is the start date in field 4 plus the month count in field 3,
                            // for example 12 months after the start; DateTime.Parse uses the
                            // current culture.
                            dateTime = DateTime.Parse(data[4]).AddMonths(int.Parse(data[3]));
                            code = data[5];
                            developer = d.Contains("DEVELOPER");
                            admin = d.Contains("ADMIN");
                            production = d.Contains("PRODUCTION");
                            rights = d;
                        }
                    }
                }
                catch (Exception) { }
            }
            // This is checked before LastUsed is overwritten below, since comparing afterwards
            // would never flag anything. It runs even when no licence file exists.
            if (Singleton<PcConfig>.Instance.LastUsed > DateTime.Now)
            {
                error_date = true;
            }
            Singleton<PcConfig>.Instance.LastUsed = DateTime.Now;
            return new LicenseData(name,
                                   company,
                                   dateTime,
                                   code,
                                   found,
                                   error_date,
                                   developer,
                                   admin,
                                   production,
                                   rights,
                                   Crypt.GetDriverCode());
        }
    }
}
