/*
 * Derives a machine identifier and license key strings from hardware values, and provides file and
 * signature helpers for the licensing code. Each hardware getter (processor, BIOS, board, product
 * UUID, network adapter, fallback adapter lookup) queries WMI or the network stack once, then
 * returns the value cached in its static field and loaded flag on later calls. BuildMachineId and
 * BuildLicenseKey share one pipeline: optionally prefix with KeyPrefix, encrypt with
 * EncryptToBase64, keep the first 16 bytes of the UTF-16 form of the Base64 text, format them,
 * wrap them and insert separators. GetMacAddress also fills knownHashes, which IsKnownHash later
 * checks, so it must run before IsKnownHash can return true.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace App.Licensing
{
    internal partial class KeyLicenseProvider : LicenseProvider
    {
        /// <summary>
        /// The input is encoded as UTF-16 (Encoding.Unicode) before encryption, so the ciphertext
        /// depends on that encoding. The 32-byte key and 16-byte IV buffers are passed as created.
        /// </summary>
        internal static string EncryptToBase64(string c)
        {
            byte[] key = new byte[32];
            byte[] iv = new byte[16];

            SymmetricAlgorithm algorithm = bx.CryptoHelper.ayc();
            algorithm.Mode = CipherMode.CBC;
            ICryptoTransform encryptor = algorithm.CreateEncryptor(key, iv);

            MemoryStream memory = new MemoryStream();
            CryptoStream crypto = new CryptoStream(memory, encryptor, CryptoStreamMode.Write);

            byte[] data = Encoding.Unicode.GetBytes(c);
            crypto.Write(data, 0, data.Length);
            // FlushFinalBlock must run before ToArray; without it the final padded block is still
            // held by the CryptoStream and would be missing from the result.
            crypto.FlushFinalBlock();

            byte[] result = memory.ToArray();
            memory.Close();
            crypto.Close();

            return Convert.ToBase64String(result);
        }

        /// <summary>
        /// When c is true this also rebuilds encodedMachineId, applies KeyPrefix and stores the
        /// result in LicenseKey; when c is false it only returns the unprefixed key and changes no
        /// state.
        /// </summary>
        internal static string BuildLicenseKey(bool c)
        {
            if (c)
                BuildMachineId();

            string str1 = bx.CryptoHelper.ayf(1616);

            if (c && KeyPrefix.Length > 0)
                str1 = KeyPrefix + str1;

            string str2 = EncryptToBase64(str1);

            // Base64 text is ASCII, so in UTF-16 every character becomes its code byte followed by
            // 0x00. For example "QUJD" gives 0x51,0x00,0x55,0x00,… so the 16 bytes taken below
            // come from only the first 8 Base64 characters, with every odd byte zero. The Base64
            // text must have at least 8 characters or buffer[i] throws.
            byte[] buffer = Encoding.Unicode.GetBytes(str2);
            str2 = "";

            for (int i = 0; i < 16; ++i)
                str2 += buffer[i].ToString(bx.CryptoHelper.ayf(1578));

            str2 = bx.CryptoHelper.ayf(1700) + str2 + bx.CryptoHelper.ayf(1706);
            // Each Insert position is counted in the string already lengthened by the earlier
            // inserts, so every later offset includes the separators added before it.
            str2 = str2.Insert(9, bx.CryptoHelper.ayf(60));
            str2 = str2.Insert(14, bx.CryptoHelper.ayf(60));
            str2 = str2.Insert(19, bx.CryptoHelper.ayf(60));
            str2 = str2.Insert(24, bx.CryptoHelper.ayf(60));

            // The key is published only after all formatting is done, so LicenseKey never holds a
            // partially built value.
            if (c)
                LicenseKey = str2;

            return str2;
        }

        /// <summary>
        /// The hardware string comes from cachedMachineId when that holds at least 29 characters;
        /// otherwise each later source is tried only if the earlier call throws, ending with an
        /// empty string. The result is then suffixed, prefixed, encrypted and formatted exactly
        /// like BuildLicenseKey, and stored in encodedMachineId as well as returned.
        /// </summary>
        internal static string BuildMachineId()
        {
            // encodedMachineId is reset on every call, so repeated calls do not append to an
            // earlier result.
            encodedMachineId = "";

            if (cachedMachineId != null && cachedMachineId.Length >= 29)
                encodedMachineId = cachedMachineId;
            else
            {
                try
                {
                    encodedMachineId = GetBiosSerial();
                }
                catch
                {
                    try
                    {
                        encodedMachineId = GetAdapterMacAddress();
                    }
                    catch
                    {
                        try
                        {
                            encodedMachineId = GetProcessorId();
                        }
                        catch
                        {
                            encodedMachineId = "";
                        }
                    }
                }
            }

            encodedMachineId += bx.CryptoHelper.ayf(1712);

            if (KeyPrefix.Length > 0)
                encodedMachineId = KeyPrefix + encodedMachineId;

            encodedMachineId = EncryptToBase64(encodedMachineId);

            // This is the same 16-byte selection as in BuildLicenseKey: only the first 8 Base64
            // characters contribute, interleaved with zero bytes.
            byte[] buffer = Encoding.Unicode.GetBytes(encodedMachineId);
            encodedMachineId = "";

            for (int i = 0; i < 16; ++i)
                encodedMachineId += buffer[i].ToString(bx.CryptoHelper.ayf(1578));

            encodedMachineId = bx.CryptoHelper.ayf(1700) + encodedMachineId + bx.CryptoHelper.ayf(1706);
            encodedMachineId = encodedMachineId.Insert(9, bx.CryptoHelper.ayf(60));
            encodedMachineId = encodedMachineId.Insert(14, bx.CryptoHelper.ayf(60));
            encodedMachineId = encodedMachineId.Insert(19, bx.CryptoHelper.ayf(60));
            encodedMachineId = encodedMachineId.Insert(24, bx.CryptoHelper.ayf(60));

            return encodedMachineId;
        }

        /// <summary>
        /// Arguments are reordered: o is the text written, c and e form the path. Any exception is
        /// turned into 0, which is also what a successful write of zero bytes returns.
        /// </summary>
        internal static uint TryWriteAsciiFile(string c, string e, string o)
        {
            try
            {
                uint c1 = WriteAsciiFile(o, c, e);
                return c1;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Any failure, including the exception ReadAsciiFile raises when the file cannot be
        /// opened, becomes an empty string, so callers cannot tell a missing file from an empty
        /// one.
        /// </summary>
        internal static string TryReadAsciiFile(string c, string e)
        {
            try
            {
                string c1 = ReadAsciiFile(c, e);
                return c1;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// The returned LicenseData is built with e and then loaded from the XML string c;
        /// malformed XML throws to the caller.
        /// </summary>
        internal static LicenseData CreateVerifier(string c, int e)
        {
            LicenseData o = new LicenseData(e);
            o.FromXmlString(c);
            return o;
        }

        /// <summary>
        /// Delegates to LicenseData.X5ss0qD6ra with the two byte arrays in the order given.
        /// </summary>
        internal static bool VerifySignature(LicenseData c, byte[] e, byte[] o)
        {
            return c.X5ss0qD6ra(e, o);
        }

        /// <summary>
        /// Stream.Read may return fewer bytes than asked, so the loop keeps reading at offset count
        /// until the remaining size reaches zero.
        /// </summary>
        internal static byte[] ReadAllBytes(string c)
        {
            byte[] c1;
            using (FileStream stream = new FileStream(c, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                int count = 0;
                long length = stream.Length;
                int size = (int) length;
                c1 = new byte[size];
                while (size > 0)
                {
                    int n = stream.Read(c1, count, size);
                    count += n;
                    size -= n;
                }
            }
            return c1;
        }

        /// <summary>
        /// FileMode.Create truncates an existing file, and FileShare.Read lets other readers open
        /// it while it is being written.
        /// </summary>
        public static void WriteAllBytes(string c, byte[] e)
        {
            using (FileStream stream = new FileStream(c, FileMode.Create, FileAccess.Write, FileShare.Read))
            {
                stream.Write(e, 0, e.Length);
            }
        }

        /// <summary>
        /// The path is c and e joined by a separator string. CreateFile reports failure as
        /// INVALID_HANDLE_VALUE, which is uint.MaxValue in this unsigned signature; in that case an
        /// exception carrying c as its message is thrown. Share mode 1 is FILE_SHARE_READ.
        /// </summary>
        private static string ReadAsciiFile(string c, string e)
        {
            uint file = CreateFile((c + bx.CryptoHelper.ayf(1796) + e), GENERIC_READ, 1, IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero);

            if (file != uint.MaxValue)
            {
                uint size = GetFileSize(file, IntPtr.Zero);
                byte[] bytes = new byte[size];
                uint n = 0;
                // The whole file is read in one ReadFile call sized by GetFileSize, with the high
                // size word ignored, and the bytes are decoded as ASCII.
                ReadFile(file, bytes, size, ref n, IntPtr.Zero);
                CloseHandle(file);
                return Encoding.ASCII.GetString(bytes, 0, bytes.Length);
            }

            throw new Exception(c);
        }

        /// <summary>
        /// Share mode 2 is FILE_SHARE_WRITE and CREATE_ALWAYS replaces any existing file. A failed
        /// WriteFile returns 33 instead of a byte count; otherwise the number of bytes written is
        /// returned.
        /// </summary>
        private static uint WriteAsciiFile(string c, string e, string o)
        {
            uint n = 0;
            byte[] bytes = Encoding.ASCII.GetBytes(c);
            uint file = CreateFile((e + bx.CryptoHelper.ayf(1796) + o), GENERIC_WRITE, 2, IntPtr.Zero, CREATE_ALWAYS, 0, IntPtr.Zero);
            
            bool f = WriteFile(file, bytes, Convert.ToUInt32(bytes.Length), ref n, IntPtr.Zero);
            
            CloseHandle(file);

            if (!f)
                return 33;

            return n;
        }

        /// <summary>
        /// First tries a WMI query and takes the first instance whose property is non-empty. If the
        /// query itself throws, it retries through ManagementClass.GetInstances. The loaded flag is
        /// set after either path, so a failed lookup is cached as an empty string and never
        /// retried.
        /// </summary>
        internal static string GetProcessorId()
        {
            if (!processorIdLoaded)
            {
                try
                {
                    string str = string.Empty;
                    ManagementObjectCollection objectCollection = new ManagementObjectSearcher(bx.CryptoHelper.ayf(1802)).Get();
                    foreach (ManagementObject managementObject in objectCollection.OfType<ManagementObject>())
                    {
                        if (str == string.Empty)
                        {
                            try
                            {
                                str = managementObject[bx.CryptoHelper.ayf(1884)].ToString();
                                if (str.Length == 0)
                                {
                                    str = string.Empty;
                                    continue;
                                }
                                break;
                            }
                            catch { }
                        }
                    }
                    processorId = str;
                }
                catch
                {
                    try
                    {
                        string str = string.Empty;
                        ManagementObjectCollection objectCollection = new ManagementClass(bx.CryptoHelper.ayf(1910)).GetInstances();
                        foreach (ManagementObject managementObject in objectCollection)
                        {
                            if (str == string.Empty)
                            {
                                try
                                {
                                    str = managementObject.Properties[bx.CryptoHelper.ayf(1884)].Value.ToString();

                                    if (str.Length == 0)
                                    {
                                        str = string.Empty;
                                        continue;
                                    }
                                    break;
                                }
                                catch { }
                            }
                        }
                        processorId = str;
                    }
                    catch { }
                }

                processorIdLoaded = true;
            }

            if (processorId == string.Empty)
                processorId = "";

            return processorId;
        }

        /// <summary>
        /// The loaded flag is set before querying, so if the query throws, the empty value is kept
        /// and the query is not repeated. The result concatenates three property values, each taken
        /// from the first instance that yields it.
        /// </summary>
        internal static string GetBiosSerial()
        {
            if (!biosSerialLoaded)
            {
                biosSerialLoaded = true;

                try
                {
                    ManagementObjectCollection objectCollection = QueryInstances(bx.CryptoHelper.ayf(1944));
                    biosSerial = GetPropertyValue(objectCollection, bx.CryptoHelper.ayf(1978)) + GetPropertyValue(objectCollection, bx.CryptoHelper.ayf(1996)) + GetPropertyValue(objectCollection, bx.CryptoHelper.ayf(2024));
                }
                catch
                {
                }

                if (biosSerial == string.Empty)
                    biosSerial = "";
            }

            return biosSerial;
        }

        /// <summary>
        /// It first uses GetAdapterMacAddress. Only if that returns empty does it scan WMI
        /// instances for the first one whose boolean property is true and whose string property is
        /// non-empty; that value is uppercased and stripped of the separator.
        /// </summary>
        internal static string GetDiskSerial()
        {
            if (!diskSerialLoaded)
            {
                try
                {
                    string defaultMACAddress2 = GetAdapterMacAddress();

                    if (defaultMACAddress2.Length == 0)
                    {
                        defaultMACAddress2 = string.Empty;
                        ManagementObjectCollection objectCollection = new ManagementClass(bx.CryptoHelper.ayf(2052)).GetInstances();
                        foreach (ManagementObject managementObject in objectCollection)
                        {
                            if (defaultMACAddress2 != string.Empty)
                                break;

                            try
                            {
                                // The null checks come before the cast and ToString, so instances
                                // without these properties are skipped rather than throwing; any
                                // other per-instance error is swallowed by the catch.
                                if (managementObject[bx.CryptoHelper.ayf(2122)] != null && (bool) managementObject[bx.CryptoHelper.ayf(2122)] && managementObject[bx.CryptoHelper.ayf(2144)] != null && managementObject[bx.CryptoHelper.ayf(2144)].ToString().Length > 0)
                                {
                                    defaultMACAddress2 = managementObject[bx.CryptoHelper.ayf(2144)].ToString().ToUpper();
                                    defaultMACAddress2 = defaultMACAddress2.Replace(bx.CryptoHelper.ayf(1796), "");
                                }
                            }
                            catch { }
                        }
                    }

                    diskSerial = defaultMACAddress2;
                }
                catch
                {
                }
                diskSerialLoaded = true;
            }

            if (diskSerial == string.Empty)
                diskSerial = "";

            return diskSerial;
        }

        /// <summary>
        /// Hashtable.Contains tests keys. The table is filled only by GetMacAddress, so this
        /// returns false until that has run.
        /// </summary>
        internal static bool IsKnownHash(string c)
        {
            if (knownHashes.Contains(c))
                return true;

            return false;
        }

        /// <summary>
        /// It collects addresses from WMI instances whose property contains a marker, with the
        /// separator removed to match PhysicalAddress.ToString. Then, among IPv4-capable Ethernet
        /// interfaces whose address is in that list, it picks the one with the lowest IPv4 index.
        /// It falls back to GetDiskSerial if none matches or anything throws.
        /// </summary>
        internal static string GetMacAddress()
        {
            if (!macAddressLoaded)
            {
                try
                {
                    List<string> gatewayArray = new List<string>();
                    ManagementObjectSearcher busOfTransposition = new ManagementObjectSearcher(bx.CryptoHelper.ayf(2168));
                    foreach (ManagementObject managementObject in busOfTransposition.Get())
                    {
                        if (managementObject[bx.CryptoHelper.ayf(2396)].ToString().Contains(bx.CryptoHelper.ayf(2422)))
                        {
                            string mac5 = managementObject[bx.CryptoHelper.ayf(2434)].ToString().Replace(bx.CryptoHelper.ayf(1796), "");
                            gatewayArray.Add(mac5);
                        }
                    }
                    string mac = "";
                    int ind = Int32.MaxValue;
                    string macTmp = "";
                    // ind starts at Int32.MaxValue so the first matching interface always wins,
                    // and later ones replace it only with a strictly smaller index.
                    foreach (NetworkInterface busOfTransposition2 in NetworkInterface.GetAllNetworkInterfaces())
                    {
                        if (busOfTransposition2.NetworkInterfaceType == NetworkInterfaceType.Ethernet || busOfTransposition2.NetworkInterfaceType == NetworkInterfaceType.FastEthernetFx || busOfTransposition2.NetworkInterfaceType == NetworkInterfaceType.FastEthernetT)
                        {
                            if (busOfTransposition2.Supports(NetworkInterfaceComponent.IPv4))
                            {
                                string rawMacAddress = busOfTransposition2.GetPhysicalAddress().ToString();

                                try
                                {
                                    if (!String.IsNullOrEmpty(rawMacAddress))
                                    {
                                        macTmp = "";
                                        if (rawMacAddress.Length > 0)
                                        {
                                            // Pairs of hex digits are joined with the separator;
                                            // for example "001A2B3C4D5E" becomes "00", "1A", "2B",
                                            // … with the separator between them.
                                            for (int j = 0; j < rawMacAddress.Length / 2; ++j)
                                            {
                                                if (j > 0)
                                                    macTmp += bx.CryptoHelper.ayf(60);

                                                macTmp += rawMacAddress.Substring(j * 2, 2);
                                            }

                                            // The hash must have at least 12 bytes because bytes 3
                                            // and 11 are read; if it is shorter, the exception is
                                            // swallowed and no entry is added.
                                            byte[] crypt = bx.CryptoHelper.ayd(Encoding.Unicode.GetBytes(macTmp));

                                            string mac4 = crypt[3].ToString(bx.CryptoHelper.ayf(1578));
                                            mac4 += crypt[11].ToString(bx.CryptoHelper.ayf(1578));

                                            // Hashtable.Add throws on a duplicate key, for example
                                            // when two interfaces give the same two bytes. The
                                            // catch swallows it, and the gateway check below still
                                            // runs because it sits outside this try.
                                            knownHashes.Add(mac4, mac4);
                                        }
                                    }
                                }
                                catch
                                {
                                }

                                if (gatewayArray.Contains(rawMacAddress))
                                {
                                    IPv4InterfaceProperties ip4Properties = busOfTransposition2.GetIPProperties().GetIPv4Properties();

                                    if (ip4Properties != null && ip4Properties.Index < ind)
                                    {
                                        ind = ip4Properties.Index;
                                        mac = rawMacAddress;
                                    }
                                }
                            }
                        }
                    }

                    // The chosen address is formatted with the same pairwise separator loop used
                    // for the hash input above.
                    macTmp = "";
                    if (mac.Length > 0)
                    {
                        for (int j = 0; j < mac.Length / 2; ++j)
                        {
                            if (j > 0)
                                macTmp += bx.CryptoHelper.ayf(60);

                            macTmp += mac.Substring(j * 2, 2);
                        }

                        macAddress = macTmp;
                    }
                    else
                    {
                        macAddress = GetDiskSerial();
                    }
                }
                catch
                {
                    macAddress = GetDiskSerial();
                }

                // The loaded flag is set after both the success and the fallback paths, so the
                // network scan and the knownHashes filling happen at most once.
                macAddressLoaded = true;
                if (macAddress == string.Empty)
                    macAddress = "";
            }

            return macAddress;
        }

        /// <summary>
        /// Returns the property e from the first instance of WMI class c whose value converts to a
        /// string. A null or missing property throws inside the loop and the next instance is
        /// tried; any class-level failure yields an empty string.
        /// </summary>
        internal static string GetWmiValue(string c, string e)
        {
            string str = "";
            try
            {
                ManagementObjectCollection objectCollection = new ManagementClass(c).GetInstances();
                foreach (ManagementObject managementObject in objectCollection)
                {
                    if (str == "")
                    {
                        try
                        {
                            str = managementObject[e].ToString();
                            // The loop stops at the first successful ToString even if that value
                            // is empty.
                            break;
                        }
                        catch
                        {
                            str = "";
                        }
                    }
                }
            }
            catch
            {
                str = "";
            }
            return str;
        }

        /// <summary>
        /// Same first-successful-instance rule as GetWmiValue, but over a collection already
        /// fetched, so several properties can be read from one query.
        /// </summary>
        internal static string GetPropertyValue(ManagementObjectCollection c, string e)
        {
            string str = "";
            try
            {
                foreach (ManagementObject managementObject in c)
                {
                    if (str == "")
                    {
                        try
                        {
                            str = managementObject[e].ToString();
                            break;
                        }
                        catch
                        {
                            str = "";
                        }
                    }
                }
            }
            catch
            {
                str = "";
            }
            return str;
        }

        /// <summary>
        /// Unlike the getters, this does not catch anything; errors from an invalid class name
        /// reach the caller.
        /// </summary>
        internal static ManagementObjectCollection QueryInstances(string c)
        {
            ManagementObjectCollection instances = new ManagementClass(c).GetInstances();
            return instances;
        }

        /// <summary>
        /// Concatenates four properties from one WMI class query. The loaded flag is set before the
        /// query, so a failure leaves boardId empty for all later calls.
        /// </summary>
        internal static string GetBoardId()
        {
            if (!boardIdLoaded)
            {
                try
                {
                    boardIdLoaded = true;
                    ManagementObjectCollection objectCollection = QueryInstances(bx.CryptoHelper.ayf(2458));
                    boardId = GetPropertyValue(objectCollection, bx.CryptoHelper.ayf(1996)) + GetPropertyValue(objectCollection, bx.CryptoHelper.ayf(2482)) + GetPropertyValue(objectCollection, bx.CryptoHelper.ayf(2520)) + GetPropertyValue(objectCollection, bx.CryptoHelper.ayf(2546));
                }
                catch
                {
                    boardId = "";
                }
            }

            return boardId;
        }

        /// <summary>
        /// The loaded flag is set first, so the single WMI read is cached even when it yields an
        /// empty string.
        /// </summary>
        internal static string GetProductUuid()
        {
            if (!productUuidLoaded)
            {
                try
                {
                    productUuidLoaded = true;
                    productUuid = GetWmiValue(bx.CryptoHelper.ayf(2564), bx.CryptoHelper.ayf(2024));
                }
                catch
                {
                    productUuid = "";
                }
            }

            return productUuid;
        }

        /// <summary>
        /// These are the standard Win32 access-right and creation-disposition values passed to
        /// CreateFile.
        /// </summary>
        private static uint 
            GENERIC_READ = 0x80000000,
            GENERIC_WRITE = 0x40000000,
            OPEN_EXISTING = 3,
            CREATE_ALWAYS = 2;

        /// <summary>
        /// Handles are declared as uint, so they only compare correctly with uint.MaxValue when
        /// checking for an invalid handle.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private static extern uint CreateFile(string fileName, uint access, uint share, IntPtr security, uint creation, uint flags, IntPtr template);

        [DllImport("kernel32.dll")]
        private static extern bool ReadFile(uint file, byte[] buffer, uint count, ref uint read, IntPtr overlapped);

        [DllImport("kernel32.dll")]
        private static extern bool WriteFile(uint file, byte[] buffer, uint count, ref uint written, IntPtr overlapped);

        [DllImport("kernel32.dll")]
        private static extern uint GetFileSize(uint file, IntPtr high);

        [DllImport("kernel32.dll")]
        private static extern bool CloseHandle(uint handle);

        internal static readonly object SyncRoot = new object();
        /// <summary>
        /// When non-empty, this is prepended to the plain text before encryption, so changing it
        /// changes every key and machine ID built afterwards.
        /// </summary>
        internal static string KeyPrefix = "";
        internal static string LicenseKey;
        private static string encodedMachineId;
        /// <summary>
        /// When this holds at least 29 characters, BuildMachineId uses it instead of querying
        /// hardware.
        /// </summary>
        private static string cachedMachineId;
        private static string cachedAssemblyPath;
        private static string cachedKeyFirst;
        private static string cachedKeySecond;
        private static string cachedKeyThird;
        /// <summary>
        /// Keys are two-byte hash strings added by GetMacAddress and checked by IsKnownHash.
        /// </summary>
        private static Hashtable knownHashes = new Hashtable();
        private static Hashtable hardwareIds = new Hashtable();
        /// <summary>
        /// Each loaded flag guards the string stored after it; once a flag is true, the matching
        /// getter returns the stored string without querying again.
        /// </summary>
        private static bool processorIdLoaded;
        private static string processorId = "";
        private static bool biosSerialLoaded;
        private static string biosSerial = "";
        private static bool diskSerialLoaded;
        private static string diskSerial = "";
        private static bool macAddressLoaded;
        private static string macAddress = "";
        private static bool boardIdLoaded;
        private static string boardId = "";
        private static bool productUuidLoaded;
        private static string productUuid = "";
        private static bool diskSerialLoaded2;
        private static string cachedDiskSerial = "";
        private static bool macIdLoaded;
        private static string cachedMacId = "";
        private static bool boardSerialLoaded;
        private static string cachedBoardSerial = "";
    }
}
