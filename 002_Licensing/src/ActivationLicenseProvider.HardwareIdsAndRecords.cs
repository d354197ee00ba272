using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using App.Licensing;
using cd;

namespace Licensing
{
    [DesignTimeVisible(false)]
    internal partial class ActivationLicenseProvider : LicenseProvider
    {
        internal static bool IsAlwaysEnabled()
        {
            return true;
        }
        internal static bool IsNeverEnabled()
        {
            return false;
        }
        internal static bool IsAlwaysAllowed()
        {
            return true;
        }
        internal static bool IsNeverAllowed()
        {
            return false;
        }
        internal static bool IsAlwaysPermitted()
        {
            return true;
        }
        internal static bool IsNeverPermitted()
        {
            return false;
        }
        /// <summary>
        /// The result is cached on first call, including failure, so WMI is queried at most once
        /// per process and an empty result is never retried.
        /// </summary>
        private static string ReadAdapterSerial()
        {
            if (adapterKeyResolved == true)
                return cachedAdapterKey;
            adapterKeyResolved = true;
            cachedAdapterKey = "";
            try
            {
                ArrayList adapterNames = new ArrayList();
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_NetworkAdapter");
                foreach (ManagementObject item in searcher.Get())
                {
                    // Adapters with no name, an empty PNPDeviceId or this one listed PNPDeviceId
                    // are skipped.
                    if (item["Name"] != null && item["PNPDeviceId"] != null && item["PNPDeviceId"].ToString() != "" && item["PNPDeviceId"].ToString() != "ROOT\\PROD_INSIGNIA\\0000")
                    {
                        adapterNames.Add(item["Name"].ToString());
                    }
                }
                // Only adapters whose Name equals some disk's DeviceID take part; the disk's
                // serial is then used.
                searcher = new ManagementObjectSearcher("SELECT SerialNumber,DeviceID FROM Win32_DiskDrive");
                ManagementObjectCollection drives = searcher.Get();
                foreach (string adapterName in adapterNames)
                {
                    foreach (ManagementObject item in drives)
                    {
                        if (item["DeviceID"] != null)
                        {
                            string c = item["DeviceID"].ToString();
                            if (c == adapterName && item["SerialNumber"] != null)
                            {
                                object o = item["SerialNumber"];
                                // break only leaves the inner drive loop, so a blank serial or one
                                // starting with char 31 moves on to the next adapter name.
                                if (o == null || o.ToString() == string.Empty || o.ToString()[0] == Convert.ToChar(31)) break;
                                // The first match wins; later adapters are not examined.
                                cachedAdapterKey = o.ToString().Trim();
                                return cachedAdapterKey;
                            }
                        }
                    }
                }
            }
            catch
            {
                cachedAdapterKey = "";
            }
            // Returns "" when nothing matched or WMI failed; cachedAdapterKey is also "" then.
            return "";
        }
        /// <summary>
        /// knownKeys is filled by ReadHardwareId, so this only sees its keys after that method has
        /// run.
        /// </summary>
        internal static bool IsKnownKey(string id)
        {
            if (knownKeys.Contains(id)) return true;
            return false;
        }
        private static string ReadHardwareId()
        {
            // Cached like ReadAdapterSerial: the flag is set before querying, so a failed or empty
            // scan is also final.
            if (productIdResolved == true)
                return cachedProductId;
            productIdResolved = true;
            cachedProductId = "";
            bool mac_found = false;
            try
            {
                ArrayList adapterNames = new ArrayList();
                Dictionary<string, string> mac_to_name = new Dictionary<string, string>();
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_NetworkAdapter");
                Hashtable ht_networks = new Hashtable();
                foreach (ManagementObject item in searcher.Get())
                {
                    if (item["Name"] != null && item["PNPDeviceId"] != null && item["PNPDeviceId"].ToString() != "" && item["PNPDeviceId"].ToString() != "ROOT\\PROD_INSIGNIA\\0000")
                    {
                        // Starts true and is cleared for "Tunnel" adapters and for the adapter
                        // types matched below; cleared ones go into ht_networks.
                        bool usb_device = true;
                        if (item["AdapterType"] != null && item["AdapterType"].ToString() == "Tunnel")
                        {
                            usb_device = false;
                        }
                        if (usb_device && item["AdapterType"] != null)
                        {
                            string name = item["AdapterType"].ToString().ToUpper();
                            // The type is upper-cased first, so the match ignores case.
                            if (name.IndexOf("WINDSCRIBE") >= 0 || name.IndexOf("TAP-NORDVPN") >= 0)
                            {
                                usb_device = false;
                            }
                        }
                        // Every adapter that passes the PNP filter is listed, even without a
                        // serial.
                        adapterNames.Add(item["Name"].ToString());
                        if (item["SerialNumber"] != null && item["SerialNumber"].ToString().Trim().Length > 0)
                        {
                            // A later adapter with the same Name overwrites the earlier serial
                            // here.
                            mac_to_name[item["Name"].ToString()] = item["SerialNumber"].ToString().Trim();
                            if (!usb_device)
                            {
                                // Hashtable.Add throws on a repeated name; the outer catch then
                                // ends the whole scan with whatever was found so far.
                                ht_networks.Add(item["Name"].ToString(), item["Name"].ToString());
                            }
                        }
                    }
                }
                searcher = new ManagementObjectSearcher("SELECT SerialNumber,DeviceID FROM Win32_DiskDrive");
                ManagementObjectCollection drives = searcher.Get();
                foreach (string adapterName in adapterNames)
                {
                    foreach (ManagementObject item in drives)
                    {
                        if (item["DeviceID"] != null)
                        {
                            string id = item["DeviceID"].ToString();
                            if (id == adapterName)
                            {
                                if (mac_to_name.ContainsKey(id))
                                {
                                    // Indexes 3 and 11 need at least 12 bytes from Transform; a
                                    // shorter result throws into the outer catch.
                                    byte[] name_bytes = StringTable.Transform(Encoding.Unicode.GetBytes(mac_to_name[id]));
                                    // Two bytes make a 4-hex-digit key, e.g. 0x1A and 0x2B give
                                    // "1A2B".
                                    string part_id = name_bytes[3].ToString("X2");
                                    part_id += name_bytes[11].ToString("X2");
                                    // Every matching adapter adds a key, including excluded ones;
                                    // a repeated key throws and stops the scan through the outer
                                    // catch.
                                    knownKeys.Add(part_id, part_id);
                                    // The product id is the first matching adapter's serial that
                                    // is not in ht_networks.
                                    if (!mac_found && !ht_networks.ContainsKey(id))
                                    {
                                        mac_found = true;
                                        cachedProductId = mac_to_name[id];
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            // With no qualifying adapter the result is "" even though knownKeys may have been
            // filled.
            if (mac_found)
                return cachedProductId;
            return "";
        }
        private static string ReadDeviceName()
        {
            // Runs once; any exception leaves cachedDeviceName as "" for the rest of the process.
            if (!deviceNameResolved)
            {
                deviceNameResolved = true;
                try
                {
                    string uniqueId = string.Empty;
                    ManagementClass searcher = new ManagementClass("Win32_Processor");
                    ManagementObjectCollection processors = searcher.GetInstances();
                    foreach (ManagementObject processor in processors)
                    {
                        try
                        {
                            // Only the first processor with a usable UniqueId is taken.
                            if (uniqueId == string.Empty)
                            {
                                if (processor.Properties["UniqueId"] != null && processor.Properties["UniqueId"].Value != null)
                                {
                                    uniqueId = processor.Properties["UniqueId"].Value.ToString();
                                    // A UniqueId containing "Intel" is discarded and the next
                                    // processor is tried.
                                    if (uniqueId.Length > 0 && uniqueId.IndexOf("Intel") >= 0)
                                    {
                                        uniqueId = "";
                                    }
                                    if (processor.Properties["PNPDeviceId"] != null && processor.Properties["PNPDeviceId"].Value != null)
                                    {
                                        // An empty or the listed PNPDeviceId also discards the id;
                                        // a missing PNPDeviceId leaves it as read.
                                        if (processor.Properties["PNPDeviceId"].Value.ToString() == "")
                                        {
                                            uniqueId = "";
                                        }
                                        if (processor.Properties["PNPDeviceId"].Value.ToString() == "ROOT\\PROD_INSIGNIA\\0000")
                                        {
                                            uniqueId = "";
                                        }
                                    }
                                    if (uniqueId.Length == 0)
                                    {
                                        uniqueId = string.Empty;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        catch { }
                    }
                    if (uniqueId == string.Empty)
                    {
                        uniqueId = "";
                    }
                    cachedDeviceName = uniqueId;
                    if (cachedDeviceName.Length > 0)
                    {
                        // Keeps the text after the last backslash, e.g. "A\\B\\C" gives "C"; an id
                        // without a backslash is kept whole.
                        string[] parts = cachedDeviceName.Split(new char[] { '\\' });
                        cachedDeviceName = parts[parts.Length - 1];
                    }
                }
                catch
                {
                    cachedDeviceName = "";
                }
            }
            return cachedDeviceName;
        }
        internal static string ReadMacAddress()
        {
            string mac = string.Empty;
            try
            {
                // Starts with room for one entry; GetAdaptersInfo writes the needed size back into
                // pLen.
                long pLen = Marshal.SizeOf(typeof (AdapterInfoBuffer));
                IntPtr p = Marshal.AllocHGlobal(new IntPtr(pLen));
                int q = GetAdaptersInfo(p, ref pLen);
                // 111 is the Win32 ERROR_BUFFER_OVERFLOW code: grow the buffer to the reported
                // size and call again.
                if (q == 111)
                {
                    p = Marshal.ReAllocHGlobal(p, new IntPtr(pLen));
                    q = GetAdaptersInfo(p, ref pLen);
                }
                if (q == 0)
                {
                    IntPtr ptr = p;
                    // Only the first adapter in the returned list is read.
                    AdapterInfoBuffer v = (AdapterInfoBuffer)Marshal.PtrToStructure(ptr, typeof (AdapterInfoBuffer));
                    // Each address byte becomes two hex digits, so a 6-byte address gives 12
                    // characters.
                    for (int i = 0; i < v.AddressLength; i++)
                    {
                        mac += v.Address[i].ToString("X2");
                    }
                    Marshal.FreeHGlobal(p);
                }
                else
                {
                    Marshal.FreeHGlobal(p);
                }
            }
            catch { }
            // Any failure or a zero-length address yields "".
            if (mac == string.Empty)
            {
                mac = "";
            }
            return mac;
        }
        private uint stateVersion = 1;
        public ActivationLicenseProvider()
        {
        }
        /// <summary>
        /// The static constructor runs before any field is first read, so ConfigEntry field
        /// initializers never see null here.
        /// </summary>
        internal class LicenseConstants
        {
            static internal string ConfigKey01 = null;
            static internal string ConfigKey02 = null;
            static internal string ConfigKey03 = null;
            static internal string ConfigKey04 = null;
            static internal string ConfigKey05 = null;
            static internal string ConfigKey06 = null;
            static internal string ConfigKey07 = null;
            static internal string ConfigKey08 = null;
            static internal string ConfigKey09 = null;
            static internal string ConfigKey10 = null;
            static internal string ConfigKey11 = null;
            static internal string ConfigKey12 = null;
            static internal string ConfigKey13 = null;
            static internal string ConfigKey14 = null;
            static internal string ConfigKey15 = null;
            static internal string ConfigKey16 = null;
            static internal string ConfigKey17 = null;
            static internal string ConfigKey18 = null;
            static internal string ConfigKey19 = null;
            static internal string ConfigKey20 = null;
            static internal string ConfigKey21 = null;
            static internal string ConfigKey22 = null;
            static internal string ConfigKey23 = null;
            static internal string ConfigKey24 = null;
            static internal string ConfigKey25 = null;
            static internal string ConfigKey26 = null;
            static internal string TrialDaysKey = null;
            static internal string GraceDaysKey = null;
            static internal string VersionKey = null;
            static internal string LevelKey = null;
            static internal string FeatureMaskKey = null;
            static internal string IssuedOnKey = null;
            static internal string LastCheckedOnKey = null;
            static internal string LicenseeNameKey = null;
            static internal string ExpiresOnKey = null;
            static internal string IsValidKey = null;
            static internal string CompanyKey = null;
            static internal string EmailKey = null;
            static internal string ConfigKey27 = null;
            static internal string ConfigKey28 = null;
            static LicenseConstants()
            {
                ConfigKey01 = "ENTERPRISE";
                ConfigKey02 = "Trial period has expired.";
                ConfigKey03 = "This component is not registered.";
                ConfigKey04 = "Please contact sales@vendor.example for more information.";
                // {0} and {1} are filled by String.Format; ConfigKey06 and ConfigKey07 also need
                // {2}.
                ConfigKey05 = "The {0} {1} trial version has expired.";
                ConfigKey06 = "{0} {1} trial version will expire on {2}";
                ConfigKey07 = "{0} {1} trial version. {2} day(s) remaining.";
                ConfigKey08 = "The trial license does not allow the component to be used in ";
                ConfigKey09 = "design-time. Go to the Help/Register ";
                ConfigKey10 = "menu item to purchase a product license.";
                ConfigKey11 = "The trial license requires you to wait at least 10 minutes ";
                ConfigKey12 = "before an application with this component can be used ";
                ConfigKey13 = "in a location accessible to third parties.";
                ConfigKey14 = "XUHGGES0102";
                ConfigKey15 = "LICENSE-KEY-PLACEHOLDER-1";
                ConfigKey16 = "LICENSE-KEY-PLACEHOLDER-2";
                ConfigKey17 = "The license key is invalid.";
                // Uses placeholders {1} to {3}, so String.Format must be given at least four
                // arguments.
                ConfigKey18 = "\r\n\r\nThis {1} key is intended for {2}, but not for {3}.\r\n\r\nUpgrade/feature mismatch.";
                ConfigKey19 = "for [MySQL Schema Compare Command]";
                ConfigKey20 = "The [MySQL Schema Compare Command] {0} version is incompatible with this license key.";
                ConfigKey21 = " Update license key to use [MySQL Schema Compare Command] {0}.";
                ConfigKey22 = "The [MySQL Schema Compare Command]";
                ConfigKey23 = "Full license for [MySQL Schema Compare Command]";
                ConfigKey24 = "Trial license for [MySQL Schema Compare Command]";
                ConfigKey25 = "The license key has expired. Please update or extend it.";
                ConfigKey26 = "You have run an untrusted component version.";
                // Field tags used by ByteCipher; they must stay distinct from each other, and
                // changing one makes existing data parse without that field.
                TrialDaysKey = ".C";
                GraceDaysKey = ".D";
                VersionKey = ".SP";
                LevelKey = ".H";
                FeatureMaskKey = ".USN";
                IssuedOnKey = ".ED";
                LastCheckedOnKey = ".UD";
                LicenseeNameKey = ".TP";
                ExpiresOnKey = ".TED";
                IsValidKey = ".FR";
                CompanyKey = ".UP";
                EmailKey = ".CM";
                ConfigKey27 = ".UM";
                ConfigKey28 = ".SSP";
            }
            public LicenseConstants()
            {
            }
        }
        /// <summary>
        /// Holds license fields and converts them to and from an encrypted, Base64 text form.
        /// </summary>
        internal class ByteCipher
        {
            internal DateTime IssuedOn = DateTime.Now;
            internal DateTime LastCheckedOn = DateTime.Now;
            /// <summary>
            /// Stays at year 1700 unless the parsed data sets ExpiresOn.
            /// </summary>
            internal DateTime ExpiresOn = new DateTime(1700, 1, 1);
            internal int TrialDays = 0;
            internal int GraceDays = 0;
            internal int Version = 1;
            internal ulong FeatureMask = 0;
            internal int Level = 0;
            internal string LicenseeName = "";
            internal bool IsValid = true;
            internal string Company = "";
            internal string Email = "";
            private string serializedBuffer = "";
            public ByteCipher()
            {
                LicenseeName = "";
                IsValid = true;
                Company = "";
                Email = "";
            }
            /// <summary>
            /// b1 is the key and b2 the IV; their lengths must suit the algorithm from
            /// StringTable.CreateCipher.
            /// </summary>
            internal bool DecryptAndParse(string r, byte[] b1, byte[] b2)
            {
                // Bad Base64 or a failed decryption throws to the caller; only parse errors below
                // return false.
                byte[] buffer = Convert.FromBase64String(r);
                SymmetricAlgorithm s = StringTable.CreateCipher();
                s.Mode = CipherMode.CBC;
                ICryptoTransform ct = s.CreateDecryptor(b1, b2);
                MemoryStream ms = new MemoryStream();
                CryptoStream cs = new CryptoStream(ms, ct, CryptoStreamMode.Write);
                cs.Write(buffer, 0, buffer.Length);
                cs.FlushFinalBlock();
                byte[] array = ms.ToArray();
                ms.Close();
                cs.Close();
                // Bytes are read as UTF-16LE, the same encoding Serialize writes.
                r = Encoding.Unicode.GetString(array, 0, array.Length);
                try
                {
                    string[] ss = r.Split('|');
                    // Text is read as tag|value pairs; an odd trailing item is ignored.
                    for (int i = 0; i < ss.Length / 2; i++)
                    {
                        // Unknown tags are skipped, fields absent from the data keep their
                        // defaults, and a repeated tag keeps the last value.
                        if (ss[i * 2] == ActivationLicenseProvider.LicenseConstants.TrialDaysKey)
                        {
                            // A non-numeric value throws FormatException and the method returns
                            // false, keeping fields parsed so far.
                            TrialDays = ParseInt(ss[i * 2 + 1]);
                        }
                        else if (ss[i * 2] == ActivationLicenseProvider.LicenseConstants.GraceDaysKey)
                        {
                            GraceDays = ParseInt(ss[i * 2 + 1]);
                        }
                        else if (ss[i * 2] == ActivationLicenseProvider.LicenseConstants.VersionKey)
                        {
                            Version = ParseInt(ss[i * 2 + 1]);
                        }
                        else if (ss[i * 2] == ActivationLicenseProvider.LicenseConstants.LevelKey)
                        {
                            Level = ParseInt(ss[i * 2 + 1]);
                        }
                        else if (ss[i * 2] == ActivationLicenseProvider.LicenseConstants.FeatureMaskKey)
                        {
                            FeatureMask = ParseULong(ss[i * 2 + 1]);
                        }
                        else if (ss[i * 2] == ActivationLicenseProvider.LicenseConstants.IssuedOnKey)
                        {
                            IssuedOn = ParseDateTime(ss[i * 2 + 1]);
                        }
                        else if (ss[i * 2] == ActivationLicenseProvider.LicenseConstants.LastCheckedOnKey)
                        {
                            LastCheckedOn = ParseDateTime(ss[i * 2 + 1]);
                        }
                        else if (ss[i * 2] == ActivationLicenseProvider.LicenseConstants.ExpiresOnKey)
                        {
                            ExpiresOn = ParseDateTime(ss[i * 2 + 1]);
                        }
                        else if (ss[i * 2] == ActivationLicenseProvider.LicenseConstants.IsValidKey)
                        {
                            IsValid = ParseBool(ss[i * 2 + 1]);
                        }
                        else if (ss[i * 2] == ActivationLicenseProvider.LicenseConstants.LicenseeNameKey)
                        {
                            LicenseeName = ss[i * 2 + 1];
                        }
                        else if (ss[i * 2] == ActivationLicenseProvider.LicenseConstants.CompanyKey)
                        {
                            Company = ss[i * 2 + 1];
                        }
                        else if (ss[i * 2] == ActivationLicenseProvider.LicenseConstants.EmailKey)
                        {
                            Email = ss[i * 2 + 1];
                        }
                    }
                }
                catch
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Only "1" is true; anything else, including "true", is false.
            /// </summary>
            internal bool ParseBool(string bool_str)
            {
                if (bool_str == "1") return true;
                return false;
            }
            internal int ParseInt(string int_str)
            {
                return Convert.ToInt32(int_str);
            }
            internal ulong ParseULong(string ulong_str)
            {
                return Convert.ToUInt64(ulong_str);
            }
            /// <summary>
            /// Expects yyyyMMdd, optionally followed by HHmm and a trailing "U"; fewer than 8
            /// characters throws.
            /// </summary>
            internal DateTime ParseDateTime(string date_str)
            {
                string year = date_str.Substring(0, 4);
                string month = date_str.Substring(4, 2);
                string day = date_str.Substring(6, 2);
                string hour = "00";
                // A date-only value gets 00:01 local time.
                string min = "1";
                if (date_str.Length > 8)
                {
                    // A value of 9 to 11 characters throws here, since minutes need characters 10
                    // and 11.
                    hour = date_str.Substring(8, 2);
                    min = date_str.Substring(10, 2);
                }
                // A trailing "U" means the stored time is UTC and is converted to local time.
                bool utc_data = date_str.EndsWith("U");
                if (utc_data)
                {
                    return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(min), 0, DateTimeKind.Utc).ToLocalTime();
                }
                return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(min), 0);
            }
            /// <summary>
            /// Writes every field in a fixed order, then encrypts and Base64-encodes with the same
            /// cipher setup DecryptAndParse uses.
            /// </summary>
            internal string Serialize(byte[] b1, byte[] b2)
            {
                serializedBuffer = "";
                AppendKey(ActivationLicenseProvider.LicenseConstants.TrialDaysKey);
                AppendValue(TrialDays);
                AppendKey(ActivationLicenseProvider.LicenseConstants.GraceDaysKey);
                AppendValue(GraceDays);
                AppendKey(ActivationLicenseProvider.LicenseConstants.VersionKey);
                AppendValue(Version);
                AppendKey(ActivationLicenseProvider.LicenseConstants.LevelKey);
                AppendValue(Level);
                AppendKey(ActivationLicenseProvider.LicenseConstants.FeatureMaskKey);
                AppendValue(FeatureMask);
                AppendKey(ActivationLicenseProvider.LicenseConstants.IssuedOnKey);
                AppendValue(IssuedOn);
                AppendKey(ActivationLicenseProvider.LicenseConstants.LastCheckedOnKey);
                AppendValue(LastCheckedOn);
                AppendKey(ActivationLicenseProvider.LicenseConstants.ExpiresOnKey);
                // Dates are written as 12 local-time digits with no "U", so reading them back
                // gives the same local clock time.
                AppendValue(ExpiresOn);
                AppendKey(ActivationLicenseProvider.LicenseConstants.IsValidKey);
                AppendValue(IsValid);
                AppendKey(ActivationLicenseProvider.LicenseConstants.LicenseeNameKey);
                AppendValue(LicenseeName);
                AppendKey(ActivationLicenseProvider.LicenseConstants.CompanyKey);
                AppendValue(Company);
                AppendKey(ActivationLicenseProvider.LicenseConstants.EmailKey);
                AppendValue(Email);
                byte[] buffer = Encoding.Unicode.GetBytes(serializedBuffer);
                SymmetricAlgorithm s = StringTable.CreateCipher();
                s.Mode = CipherMode.CBC;
                ICryptoTransform ct = s.CreateEncryptor(b1, b2);
                MemoryStream ms = new MemoryStream();
                CryptoStream cs = new CryptoStream(ms, ct, CryptoStreamMode.Write);
                cs.Write(buffer, 0, buffer.Length);
                cs.FlushFinalBlock();
                byte[] array = ms.ToArray();
                ms.Close();
                cs.Close();
                serializedBuffer = Convert.ToBase64String(array);
                return serializedBuffer;
            }
            /// <summary>
            /// Adds a "|" before every key but the first, the separator DecryptAndParse splits on;
            /// TrialDays 30 then GraceDays 5 gives ".C|30|.D|5".
            /// </summary>
            internal void AppendKey(string str)
            {
                if (serializedBuffer.Length > 0)
                {
                    serializedBuffer += "|";
                }
                serializedBuffer += str;
            }
            /// <summary>
            /// Only int, DateTime, ulong, string and bool are accepted; a null string field matches
            /// no test and throws.
            /// </summary>
            internal void AppendValue(object obj)
            {
                serializedBuffer += "|";
                if (obj is int)
                {
                    serializedBuffer += ((int)obj).ToString();
                }
                else if (obj is DateTime)
                {
                    // Seconds are dropped, so a round trip truncates times to the minute.
                    serializedBuffer += ((DateTime)obj).Year.ToString("0000") + ((DateTime)obj).Month.ToString("00") + ((DateTime)obj).Day.ToString("00") + ((DateTime)obj).Hour.ToString("00") + ((DateTime)obj).Minute.ToString("00");
                }
                else if (obj is ulong)
                {
                    serializedBuffer += ((ulong)obj).ToString();
                }
                else if (obj is string)
                {
                    serializedBuffer += obj.ToString();
                }
                else if (obj is bool)
                {
                    if ((bool)obj)
                        serializedBuffer += "1";
                    else
                        serializedBuffer += "0";
                }
                else
                {
                    throw new System.Exception(StringTable.GetString(4086));
                }
            }
        }
        internal partial class ConfigEntry
        {
            internal string Message = "";
            internal System.Collections.ArrayList Entries = null;
            internal bool IsPerpetual = true;
            internal bool IsEvaluation = true;
            internal bool IsExpired = false;
            internal bool AllowOffline = false;
            internal bool AllowDemo = false;
            internal string PrimaryContact = "";
            internal string SecondaryContact = "";
            internal bool AllowOffline2 = false;
            internal bool AllowUpgrade = false;
            internal bool EnableNag = true;
            internal bool IsLocked = false;
            internal bool IsExpiring = false;
            internal bool CanContinue = true;
            internal bool AllowExport = false;
            internal bool AllowPrint = false;
            internal bool AllowSave = false;
            internal string LastError = "";
            internal bool AllowRun = true;
            internal bool IsDemo = true;
            internal bool IsLocked2 = false;
            internal string ProductCode = ActivationLicenseProvider.LicenseConstants.ConfigKey15;
            internal bool IsTransferable = true;
            internal int MaxUsers = 28;
            internal string ProductName = ActivationLicenseProvider.LicenseConstants.ConfigKey14;
            internal int MaxSessions = 5;
            internal int MaxDevices = 0;
            internal bool IsMetered = false;
            internal bool IsAuditEnabled = false;
            internal int GraceDayLimit = 31;
            internal bool IsReportingEnabled = true;
            internal System.DateTime ExpiryDate;
            internal bool IsBetaAllowed = false;
            internal int MaxUsers2;
            internal bool IsLogged = true;
            internal int RetryCount;
            internal bool AutoRenew = true;
            internal int CheckIntervalMinutes;
            internal bool IsOverridable = true;
            internal int Priority;
            internal bool IsDebug = false;
            internal bool IsAnonymous = true;
            internal bool IsCommercial = true;
            internal bool IsPremium = true;
            internal bool ShowStatus = true;
            internal bool IsRevocable = true;
            internal bool IsBundled = true;
            internal bool IsExportable = true;
            internal bool IsFloating = true;
            internal bool IsUnlimited = true;
            internal bool IsVerified = true;
            internal bool IsDeveloper = true;
            internal bool IsEnterprise = true;
            internal bool IsLoggingEnabled = false;
            internal bool IsTerminated = true;
            internal bool IsActive = true;
            internal bool IsRemote = true;
            internal string CompanyName = ActivationLicenseProvider.LicenseConstants.ConfigKey19;
            internal string LicenseeName = ActivationLicenseProvider.LicenseConstants.ConfigKey20;
            internal string ButtonText = ActivationLicenseProvider.LicenseConstants.ConfigKey21;
            internal string Comment = ActivationLicenseProvider.LicenseConstants.ConfigKey22;
            internal string ContactUrl = ActivationLicenseProvider.LicenseConstants.ConfigKey23;
            internal string ActivationUrl = ActivationLicenseProvider.LicenseConstants.ConfigKey24;
            internal string Hostname = ActivationLicenseProvider.LicenseConstants.ConfigKey12;
            internal string ExpiredText = ActivationLicenseProvider.LicenseConstants.ConfigKey13;
            internal string Platform = ActivationLicenseProvider.LicenseConstants.ConfigKey17;
            internal string DemoText = ActivationLicenseProvider.LicenseConstants.ConfigKey18;
            internal string LockedText = ActivationLicenseProvider.LicenseConstants.ConfigKey25;
            internal bool HasSupport = true;
            internal int CacheDays = 90;
            internal string CustomNote = "";
            internal string Footer = ActivationLicenseProvider.LicenseConstants.ConfigKey26;
            internal Hashtable Aliases = new Hashtable();
            internal static KeyLicenseProvider.LicenseData DefaultCipherKey;
            public ConfigEntry()
            {
                // ExpiryDate defaults to one day after construction, in local time.
                ExpiryDate = DateTime.Now.AddDays(1);
                MaxUsers2 = 20;
                RetryCount = 10;
                CheckIntervalMinutes = 60;
                Priority = 1;
            }
            /// <summary>
            /// Layout: a 4-byte little-endian signature length, the signature, then the signed
            /// data; e.g. 276 bytes with prefix 256 leaves 16 bytes of data.
            /// </summary>
            internal bool TryVerifySignature(byte[] b1)
            {
                try
                {
                    MemoryStream ms = new MemoryStream(b1);
                    BinaryReader br = new BinaryReader(ms);
                    ms.Position = 0;
                    // A negative or too large length prefix throws and the method returns false.
                    byte[] signature = br.ReadBytes(br.ReadInt32());
                    byte[] md5_hash = br.ReadBytes((int)ms.Length - 4 - signature.Length);
                    br.Close();
                    // The public key is built from StringTable entry 334 with a 2048-bit size; any
                    // exception returns false.
                    if (KeyLicenseProvider.VerifySignature(KeyLicenseProvider.CreateVerifier(StringTable.GetString(334), 2048), md5_hash, signature))
                    {
                        return true;
                    }
                    return false;
                }
                catch
                {
                    return false;
                }
            }
            /// <summary>
            /// Reads a one-byte length (0 to 255) and that many bytes after it; e.g. pos 0 with
            /// length 3 copies bytes 1 to 3 and sets pos to 4.
            /// </summary>
            private static byte[] ReadLengthPrefixed(ref int pos, byte[] md5_hash)
            {
                byte[] by = new byte[(int)md5_hash[pos]];
                // A length past the end of the array makes Array.Copy throw.
                Array.Copy(md5_hash, pos + 1, by, 0, by.Length);
                pos = pos + by.Length + 1;
                return by;
            }
        }
    }
}
