/*
 * Collects machine identifiers through WMI queries and an adapter-info call, and defines the key
 * names, the encrypted name/value record and the verifier defaults used for licensing. Each of the
 * three WMI lookups runs once per process: its loaded flag is set before any query, so the first
 * result is what every later call returns, even an empty one left by an error. GetMacBasedId also
 * fills the shared hardwareIds set that ContainsHardwareId consults. LicenseData2 joins its fields
 * into a separator-delimited Unicode string, encrypts it in CBC mode and Base64-encodes it;
 * DecryptLicenseData reverses those steps with the same key and IV. LicenseVerifier holds default
 * settings and checks a length-prefixed signed blob.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using bx;
using Licensing;

namespace App.Licensing
{
	internal partial class KeyLicenseProvider : LicenseProvider
	{
		public KeyLicenseProvider()
		{
		}

		/// <summary>
		/// Finds the first qualifying device from the ayf(2610) query whose match in the ayf(2744)
		/// collection has a usable ayf(2024) value, and returns that value trimmed. Returns "" when
		/// nothing qualifies or any WMI call throws.
		/// </summary>
		private static string GetDiskSerialNumber()
		{
			if (KeyLicenseProvider.diskSerialLoaded2)
			{
				return KeyLicenseProvider.cachedDiskSerial;
			}
			// The flag is set before the query runs, so a failed or empty lookup is cached too and
			// is never retried.
			KeyLicenseProvider.diskSerialLoaded2 = true;
			KeyLicenseProvider.cachedDiskSerial = "";
			try
			{
				ArrayList arrayList = new ArrayList();
				ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher(CryptoHelper.ayf(2610));
				foreach (ManagementBaseObject managementBaseObject in managementObjectSearcher.Get())
				{
					ManagementObject managementObject = (ManagementObject)managementBaseObject;
					// A device qualifies only if its ayf(2672) id is present and its ayf(2692)
					// value is present and equals neither of the two excluded values.
					if (managementObject[CryptoHelper.ayf(2672)] != null && managementObject[CryptoHelper.ayf(2692)] != null && managementObject[CryptoHelper.ayf(2692)].ToString() != CryptoHelper.ayf(2722) && managementObject[CryptoHelper.ayf(2692)].ToString() != CryptoHelper.ayf(2732))
					{
						arrayList.Add(managementObject[CryptoHelper.ayf(2672)].ToString());
					}
				}
				// The second collection is fetched once and then enumerated again for every
				// qualifying device id.
				managementObjectSearcher = new ManagementObjectSearcher(CryptoHelper.ayf(2744));
				ManagementObjectCollection managementObjectCollection = managementObjectSearcher.Get();
				foreach (object obj in arrayList)
				{
					string deviceId = (string)obj;
					// The enumerator is disposed at the end of each device id's pass, so every id
					// starts a fresh enumeration of the same collection.
					using (ManagementObjectCollection.ManagementObjectEnumerator enumerator = managementObjectCollection.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							object obj2 = enumerator.Current;
							ManagementObject managementObject2 = (ManagementObject)obj2;
							if (managementObject2[CryptoHelper.ayf(2814)] != null)
							{
								string text = managementObject2[CryptoHelper.ayf(2814)].ToString();
								if (text == deviceId && managementObject2[CryptoHelper.ayf(2024)] != null)
								{
									object obj3 = managementObject2[CryptoHelper.ayf(2024)];
									// The value is rejected when it is empty or starts with the
									// control character 31. In that case the break below moves on
									// to the next device id rather than scanning further rows for
									// this one.
									if (obj3 != null && obj3.ToString() != string.Empty && obj3.ToString()[0] != Convert.ToChar(31))
									{
										KeyLicenseProvider.cachedDiskSerial = obj3.ToString().Trim();
										return KeyLicenseProvider.cachedDiskSerial;
									}
									break;
								}
							}
						}
					}
				}
			}
			catch
			{
				KeyLicenseProvider.cachedDiskSerial = "";
			}
			return "";
		}

		/// <summary>
		/// Entries are added to hardwareIds by GetMacBasedId, so the answer depends on whether that
		/// method has already run.
		/// </summary>
		internal static bool ContainsHardwareId(string hardwareId)
		{
			return KeyLicenseProvider.hardwareIds.Contains(hardwareId);
		}

		/// <summary>
		/// Builds two-byte hardware ids for every matched device and returns the raw ayf(2024)
		/// value of the first matched device that is not excluded. Returns "" when no device passes
		/// or when the scan throws before one is found. Like the other lookups, it caches after the
		/// first call.
		/// </summary>
		private static string GetMacBasedId()
		{
			if (KeyLicenseProvider.macIdLoaded)
			{
				return KeyLicenseProvider.cachedMacId;
			}
			KeyLicenseProvider.macIdLoaded = true;
			KeyLicenseProvider.cachedMacId = "";
			// Becomes true only when a non-excluded device has been matched. It alone decides
			// whether the cached value or "" is returned.
			bool flag = false;
			try
			{
				ArrayList arrayList = new ArrayList();
				Dictionary<string, string> dictionary = new Dictionary<string, string>();
				ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher(CryptoHelper.ayf(2610));
				Hashtable hashtable = new Hashtable();
				foreach (ManagementBaseObject managementBaseObject in managementObjectSearcher.Get())
				{
					ManagementObject managementObject = (ManagementObject)managementBaseObject;
					if (managementObject[CryptoHelper.ayf(2672)] != null && managementObject[CryptoHelper.ayf(2692)] != null && managementObject[CryptoHelper.ayf(2692)].ToString() != CryptoHelper.ayf(2722) && managementObject[CryptoHelper.ayf(2692)].ToString() != CryptoHelper.ayf(2732))
					{
						// Starts as "not excluded". A device is excluded when its ayf(2824) value
						// equals ayf(2846), or when its upper-cased form contains either ayf(2880)
						// or ayf(2904).
						bool flag2 = true;
						if (managementObject[CryptoHelper.ayf(2824)] != null && managementObject[CryptoHelper.ayf(2824)].ToString() == CryptoHelper.ayf(2846))
						{
							flag2 = false;
						}
						if (flag2 && managementObject[CryptoHelper.ayf(2824)] != null)
						{
							string text = managementObject[CryptoHelper.ayf(2824)].ToString().ToUpper();
							if (text.IndexOf(CryptoHelper.ayf(2880)) >= 0 || text.IndexOf(CryptoHelper.ayf(2904)) >= 0)
							{
								flag2 = false;
							}
						}
						// Every qualifying id is listed, excluded or not, so excluded devices
						// still add hardware ids below. They just cannot become the returned
						// value.
						arrayList.Add(managementObject[CryptoHelper.ayf(2672)].ToString());
						if (managementObject[CryptoHelper.ayf(2024)] != null && managementObject[CryptoHelper.ayf(2024)].ToString().Trim().Length > 0)
						{
							// The indexer overwrites on a repeated id, while Hashtable.Add below
							// throws on one. Such a throw lands in the empty catch and stops the
							// whole scan.
							dictionary[managementObject[CryptoHelper.ayf(2672)].ToString()] = managementObject[CryptoHelper.ayf(2024)].ToString().Trim();
							if (!flag2)
							{
								hashtable.Add(managementObject[CryptoHelper.ayf(2672)].ToString(), managementObject[CryptoHelper.ayf(2672)].ToString());
							}
						}
					}
				}
				managementObjectSearcher = new ManagementObjectSearcher(CryptoHelper.ayf(2744));
				ManagementObjectCollection managementObjectCollection = managementObjectSearcher.Get();
				foreach (string deviceId in arrayList)
				{
					using (ManagementObjectCollection.ManagementObjectEnumerator enumerator3 = managementObjectCollection.GetEnumerator())
					{
						while (enumerator3.MoveNext())
						{
							object obj2 = enumerator3.Current;
							ManagementObject managementObject2 = (ManagementObject)obj2;
							if (managementObject2[CryptoHelper.ayf(2814)] != null)
							{
								string text2 = managementObject2[CryptoHelper.ayf(2814)].ToString();
								// Only ids that have a non-blank stored value produce an entry, so
								// a device listed without one is skipped here.
								if (text2 == deviceId && dictionary.ContainsKey(text2))
								{
									// The id is bytes 3 and 11 of the ayd digest of the value's
									// UTF-16 bytes, each formatted with ayf(1578). A digest
									// shorter than 12 bytes throws and ends the scan through the
									// empty catch.
									byte[] array = CryptoHelper.ayd(Encoding.Unicode.GetBytes(dictionary[text2]));
									string item = array[3].ToString(CryptoHelper.ayf(1578)) + array[11].ToString(CryptoHelper.ayf(1578));
									KeyLicenseProvider.hardwareIds.Add(item, item);
									// Only the first non-excluded match in list order is kept,
									// because the flag blocks every later device.
									if (!flag && !hashtable.ContainsKey(text2))
									{
										flag = true;
										KeyLicenseProvider.cachedMacId = dictionary[text2];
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
			if (flag)
			{
				return KeyLicenseProvider.cachedMacId;
			}
			return "";
		}

		/// <summary>
		/// Returns the first non-empty ayf(2960) value among the instances of class ayf(2926),
		/// reduced to the text after its last backslash. The result is cached after the first call,
		/// and is "" when nothing qualifies or the query throws.
		/// </summary>
		private static string GetBiosSerialNumber()
		{
			if (!KeyLicenseProvider.boardSerialLoaded)
			{
				KeyLicenseProvider.boardSerialLoaded = true;
				try
				{
					string text = string.Empty;
					_ = string.Empty;
					ManagementClass managementClass = new ManagementClass(CryptoHelper.ayf(2926));
					ManagementObjectCollection instances = managementClass.GetInstances();
					foreach (ManagementBaseObject managementBaseObject in instances)
					{
						ManagementObject managementObject = (ManagementObject)managementBaseObject;
						// Errors are caught per instance, so one unreadable instance does not stop
						// the scan of the rest.
						try
						{
							// Once a value has been kept, the loop breaks, so the text ==
							// string.Empty test only passes while nothing usable has been found.
							if (text == string.Empty && managementObject.Properties[CryptoHelper.ayf(2960)] != null && managementObject.Properties[CryptoHelper.ayf(2960)].Value != null)
							{
								text = managementObject.Properties[CryptoHelper.ayf(2960)].Value.ToString();
								// A value containing ayf(2986) is discarded, as is one whose
								// ayf(2692) equals either excluded value. In each case the scan
								// continues with the next instance.
								if (text.Length > 0 && text.IndexOf(CryptoHelper.ayf(2986)) >= 0)
								{
									text = "";
								}
								if (managementObject.Properties[CryptoHelper.ayf(2692)] != null && managementObject.Properties[CryptoHelper.ayf(2692)].Value != null)
								{
									if (managementObject.Properties[CryptoHelper.ayf(2692)].Value.ToString() == CryptoHelper.ayf(2722))
									{
										text = "";
									}
									if (managementObject.Properties[CryptoHelper.ayf(2692)].Value.ToString() == CryptoHelper.ayf(2732))
									{
										text = "";
									}
								}
								if (text.Length == 0)
								{
									text = string.Empty;
								}
								else
								{
									break;
								}
							}
						}
						catch
						{
						}
					}
					if (text == string.Empty)
					{
						text = "";
					}
					KeyLicenseProvider.cachedBoardSerial = text;
					if (KeyLicenseProvider.cachedBoardSerial.Length > 0)
					{
						// Keeps the last backslash-separated segment: "A\B\C" becomes "C", and a
						// value without a backslash is unchanged.
						string[] array = KeyLicenseProvider.cachedBoardSerial.Split(new char[]
						{
							'\\'
						});
						KeyLicenseProvider.cachedBoardSerial = array[array.Length - 1];
					}
				}
				catch
				{
					KeyLicenseProvider.cachedBoardSerial = "";
				}
			}
			return KeyLicenseProvider.cachedBoardSerial;
		}

		/// <summary>
		/// Reads only the first adapter record from the ActivationLicenseProvider.GetAdaptersInfo
		/// buffer and returns its address bytes as formatted text. Returns "" when the call fails
		/// or throws. Unlike the WMI lookups, nothing here is cached.
		/// </summary>
		internal static string GetAdapterMacAddress()
		{
			string text = string.Empty;
			try
			{
				// The starting buffer holds one AdapterInfoBuffer. num is passed by reference so
				// the call can report a different required size.
				long num = (long)Marshal.SizeOf(typeof(ActivationLicenseProvider.AdapterInfoBuffer));
				IntPtr intPtr = Marshal.AllocHGlobal(new IntPtr(num));
				int num2 = ActivationLicenseProvider.GetAdaptersInfo(intPtr, ref num);
				// On result 111, the buffer is grown to the size now held in num and the call is
				// retried once. Any result other than 0 after that leaves the text empty.
				if (num2 == 111)
				{
					intPtr = Marshal.ReAllocHGlobal(intPtr, new IntPtr(num));
					num2 = ActivationLicenseProvider.GetAdaptersInfo(intPtr, ref num);
				}
				if (num2 == 0)
				{
					ActivationLicenseProvider.AdapterInfoBuffer adapterInfo = (ActivationLicenseProvider.AdapterInfoBuffer)Marshal.PtrToStructure(intPtr, typeof(ActivationLicenseProvider.AdapterInfoBuffer));
					// Only the first AddressLength bytes of Address are formatted and
					// concatenated, in order.
					for (int i = 0; i < adapterInfo.AddressLength; i++)
					{
						text += adapterInfo.Address[i].ToString(CryptoHelper.ayf(1578));
					}
					Marshal.FreeHGlobal(intPtr);
				}
				else
				{
					Marshal.FreeHGlobal(intPtr);
				}
			}
			catch
			{
			}
			if (text == string.Empty)
			{
				text = "";
			}
			return text;
		}

		/// <summary>
		/// The six IsAllowed/IsDenied methods ignore all state and return constants: every
		/// IsAllowed method returns true, and every IsDenied method returns false.
		/// </summary>
		internal static bool IsAllowedPrimary()
		{
			return true;
		}

		internal static bool IsDeniedPrimary()
		{
			return false;
		}

		internal static bool IsAllowedSecondary()
		{
			return true;
		}

		internal static bool IsDeniedSecondary()
		{
			return false;
		}

		internal static bool IsAllowedTertiary()
		{
			return true;
		}

		internal static bool IsDeniedTertiary()
		{
			return false;
		}

		private uint formatVersion = 1U;

		/// <summary>
		/// Holds the record key names, resolved once from ayf lookups by the static constructor
		/// before first use. DecryptLicenseData compares the keys with ==, and EncryptLicenseData
		/// writes them, so both sides see identical strings.
		/// </summary>
		internal class LicenseFieldNames
		{
			static LicenseFieldNames()
			{
				// Each constructor of the nested types makes this call before doing any other
				// work.
				dd.RuntimeGuard.SLV0fFIsptsZtjvFft17();
				KeyLicenseProvider.LicenseFieldNames.ComputerNameKey = CryptoHelper.ayf(3004);
				KeyLicenseProvider.LicenseFieldNames.OsVersionKey = CryptoHelper.ayf(3050);
				KeyLicenseProvider.LicenseFieldNames.ProcessorIdKey = CryptoHelper.ayf(3066);
				KeyLicenseProvider.LicenseFieldNames.BiosSerialKey = CryptoHelper.ayf(3116);
				KeyLicenseProvider.LicenseFieldNames.BoardSerialKey = CryptoHelper.ayf(3156);
				KeyLicenseProvider.LicenseFieldNames.DiskSerialKey = CryptoHelper.ayf(3194);
				KeyLicenseProvider.LicenseFieldNames.MacAddressKey = CryptoHelper.ayf(3226);
				KeyLicenseProvider.LicenseFieldNames.HostNameKey = CryptoHelper.ayf(3264);
				KeyLicenseProvider.LicenseFieldNames.UserNameKey = CryptoHelper.ayf(3306);
				KeyLicenseProvider.LicenseFieldNames.DomainKey = CryptoHelper.ayf(3348);
				KeyLicenseProvider.LicenseFieldNames.RegistrationKey = CryptoHelper.ayf(3386);
				KeyLicenseProvider.LicenseFieldNames.TrialKey = CryptoHelper.ayf(3424);
				KeyLicenseProvider.LicenseFieldNames.ServerUrlKey = CryptoHelper.ayf(3470);
				KeyLicenseProvider.LicenseFieldNames.SignatureKey = CryptoHelper.ayf(3504);
				KeyLicenseProvider.LicenseFieldNames.CreatedKey = CryptoHelper.ayf(3566);
				KeyLicenseProvider.LicenseFieldNames.SeparatorKey = CryptoHelper.ayf(3598);
				KeyLicenseProvider.LicenseFieldNames.EncodingKey = CryptoHelper.ayf(3624);
				KeyLicenseProvider.LicenseFieldNames.ModeKey = CryptoHelper.ayf(3654);
				KeyLicenseProvider.LicenseFieldNames.HashKey = CryptoHelper.ayf(3678);
				KeyLicenseProvider.LicenseFieldNames.SaltKey = CryptoHelper.ayf(3716);
				KeyLicenseProvider.LicenseFieldNames.IvKey = CryptoHelper.ayf(3748);
				KeyLicenseProvider.LicenseFieldNames.VersionKey = CryptoHelper.ayf(3790);
				KeyLicenseProvider.LicenseFieldNames.ChecksumKey = CryptoHelper.ayf(3826);
				KeyLicenseProvider.LicenseFieldNames.ProductIdKey = CryptoHelper.ayf(3864);
				KeyLicenseProvider.LicenseFieldNames.EditionKey = CryptoHelper.ayf(3898);
				KeyLicenseProvider.LicenseFieldNames.LanguageKey = CryptoHelper.ayf(3934);
				KeyLicenseProvider.LicenseFieldNames.SeatCountKey = CryptoHelper.ayf(3962);
				KeyLicenseProvider.LicenseFieldNames.MaxUsersKey = CryptoHelper.ayf(3968);
				KeyLicenseProvider.LicenseFieldNames.GraceDaysKey = CryptoHelper.ayf(3974);
				KeyLicenseProvider.LicenseFieldNames.PriorityKey = CryptoHelper.ayf(3980);
				KeyLicenseProvider.LicenseFieldNames.FeatureMaskKey = CryptoHelper.ayf(3986);
				KeyLicenseProvider.LicenseFieldNames.IssuedDateKey = CryptoHelper.ayf(3992);
				KeyLicenseProvider.LicenseFieldNames.ExpiryDateKey = CryptoHelper.ayf(3998);
				KeyLicenseProvider.LicenseFieldNames.CustomerNameKey = CryptoHelper.ayf(4004);
				KeyLicenseProvider.LicenseFieldNames.LastCheckKey = CryptoHelper.ayf(4010);
				KeyLicenseProvider.LicenseFieldNames.IsActiveKey = CryptoHelper.ayf(4016);
				KeyLicenseProvider.LicenseFieldNames.ProductNameKey = CryptoHelper.ayf(4022);
				KeyLicenseProvider.LicenseFieldNames.NoteKey = CryptoHelper.ayf(4028);
				KeyLicenseProvider.LicenseFieldNames.ExtraKey = CryptoHelper.ayf(4034);
				KeyLicenseProvider.LicenseFieldNames.TerminatorKey = CryptoHelper.ayf(4042);
			}

			public LicenseFieldNames()
			{
				dd.RuntimeGuard.SLV0fFIsptsZtjvFft17();
			}

			internal static string ComputerNameKey;

			internal static string OsVersionKey;

			internal static string ProcessorIdKey;

			internal static string BiosSerialKey;

			internal static string BoardSerialKey;

			internal static string DiskSerialKey;

			internal static string MacAddressKey;

			internal static string HostNameKey;

			internal static string UserNameKey;

			internal static string DomainKey;

			internal static string RegistrationKey;

			internal static string TrialKey;

			internal static string ServerUrlKey;

			internal static string SignatureKey;

			internal static string CreatedKey;

			internal static string SeparatorKey;

			internal static string EncodingKey;

			internal static string ModeKey;

			internal static string HashKey;

			internal static string SaltKey;

			internal static string IvKey;

			internal static string VersionKey;

			internal static string ChecksumKey;

			internal static string ProductIdKey;

			internal static string EditionKey;

			internal static string LanguageKey;

			internal static string SeatCountKey;

			internal static string MaxUsersKey;

			internal static string GraceDaysKey;

			internal static string PriorityKey;

			internal static string FeatureMaskKey;

			internal static string IssuedDateKey;

			internal static string ExpiryDateKey;

			internal static string CustomerNameKey;

			internal static string LastCheckKey;

			internal static string IsActiveKey;

			internal static string ProductNameKey;

			internal static string NoteKey;

			internal static string ExtraKey;

			internal static string TerminatorKey;
		}

		/// <summary>
		/// Holds one license record's values and converts them to and from encrypted Base64 text.
		/// EncryptLicenseData writes the same key-to-field pairing that DecryptLicenseData reads,
		/// so encrypting and then decrypting with the same key and IV restores each field.
		/// </summary>
		internal class LicenseData2
		{
			/// <summary>
			/// These defaults stay in place for any field that a decrypted record does not name.
			/// </summary>
			public LicenseData2()
			{
				dd.RuntimeGuard.SLV0fFIsptsZtjvFft17();
				this.IssuedAt = DateTime.Now;
				this.LastCheckAt = DateTime.Now;
				this.ExpiresAt = new DateTime(1700, 1, 1);
				this.GraceDays = 1;
				this.CustomerName = "";
				this.IsActive = true;
				this.ProductName = "";
				this.Note = "";
				this.serializedBuffer = "";
			}

			/// <summary>
			/// Base64-decodes text, decrypts it in CBC mode with the ayc algorithm and the given
			/// key and IV, and reads the plaintext as UTF-16 name/value pairs. Base64 and
			/// decryption errors are thrown to the caller. Parse errors return false, but fields
			/// set earlier in the loop keep their new values.
			/// </summary>
			internal bool DecryptLicenseData(string text, byte[] bytes, byte[] iv)
			{
				byte[] array = Convert.FromBase64String(text);
				SymmetricAlgorithm symmetricAlgorithm = CryptoHelper.ayc();
				symmetricAlgorithm.Mode = CipherMode.CBC;
				ICryptoTransform transform = symmetricAlgorithm.CreateDecryptor(bytes, iv);
				MemoryStream memoryStream = new MemoryStream();
				CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
				cryptoStream.Write(array, 0, array.Length);
				cryptoStream.FlushFinalBlock();
				byte[] array2 = memoryStream.ToArray();
				memoryStream.Close();
				cryptoStream.Close();
				text = Encoding.Unicode.GetString(array2, 0, array2.Length);
				try
				{
					// The tokens alternate name, value. "A|1|B|2" gives two pairs, and an odd
					// trailing token is ignored because of the length/2 bound. A value containing
					// '|' shifts every later pair out of step.
					string[] array3 = text.Split(new char[]
					{
						'|'
					});
					// Unknown names are skipped silently, so a record may carry extra pairs.
					for (int i = 0; i < array3.Length / 2; i++)
					{
						if (array3[i * 2] == KeyLicenseProvider.LicenseFieldNames.SeatCountKey)
						{
							this.SeatCount = this.ParseInt(array3[i * 2 + 1]);
						}
						else if (array3[i * 2] == KeyLicenseProvider.LicenseFieldNames.MaxUsersKey)
						{
							this.MaxUsers = this.ParseInt(array3[i * 2 + 1]);
						}
						else if (array3[i * 2] == KeyLicenseProvider.LicenseFieldNames.GraceDaysKey)
						{
							this.GraceDays = this.ParseInt(array3[i * 2 + 1]);
						}
						else if (array3[i * 2] == KeyLicenseProvider.LicenseFieldNames.PriorityKey)
						{
							this.Priority = this.ParseInt(array3[i * 2 + 1]);
						}
						else if (array3[i * 2] == KeyLicenseProvider.LicenseFieldNames.FeatureMaskKey)
						{
							this.FeatureMask = this.ParseULong(array3[i * 2 + 1]);
						}
						else if (array3[i * 2] == KeyLicenseProvider.LicenseFieldNames.IssuedDateKey)
						{
							this.IssuedAt = this.ParseDateTime(array3[i * 2 + 1]);
						}
						else if (array3[i * 2] == KeyLicenseProvider.LicenseFieldNames.ExpiryDateKey)
						{
							this.LastCheckAt = this.ParseDateTime(array3[i * 2 + 1]);
						}
						else if (array3[i * 2] == KeyLicenseProvider.LicenseFieldNames.LastCheckKey)
						{
							this.ExpiresAt = this.ParseDateTime(array3[i * 2 + 1]);
						}
						else if (array3[i * 2] == KeyLicenseProvider.LicenseFieldNames.IsActiveKey)
						{
							this.IsActive = this.ParseBoolean(array3[i * 2 + 1]);
						}
						else if (array3[i * 2] == KeyLicenseProvider.LicenseFieldNames.CustomerNameKey)
						{
							this.CustomerName = array3[i * 2 + 1];
						}
						else if (array3[i * 2] == KeyLicenseProvider.LicenseFieldNames.ProductNameKey)
						{
							this.ProductName = array3[i * 2 + 1];
						}
						else if (array3[i * 2] == KeyLicenseProvider.LicenseFieldNames.NoteKey)
						{
							this.Note = array3[i * 2 + 1];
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
			/// True only for an exact match of ayf(296), which is the text AppendValue writes for
			/// true. Anything else, including a different case, reads as false.
			/// </summary>
			internal bool ParseBoolean(string value)
			{
				return value == CryptoHelper.ayf(296);
			}

			internal int ParseInt(string text)
			{
				return Convert.ToInt32(text);
			}

			internal ulong ParseULong(string text)
			{
				return Convert.ToUInt64(text);
			}

			/// <summary>
			/// Expects four year digits followed by two each of month and day, and optionally two
			/// each of hour and minute at offsets 8 and 10. Without them, the hour and minute come
			/// from ayf(4048) and ayf(296). A length of 9 to 11 makes Substring throw. A value
			/// ending in ayf(4054) is read as UTC and converted to local time; otherwise the kind
			/// stays unspecified.
			/// </summary>
			internal DateTime ParseDateTime(string text)
			{
				string text2 = text.Substring(0, 4);
				string text3 = text.Substring(4, 2);
				string text4 = text.Substring(6, 2);
				string text5 = CryptoHelper.ayf(4048);
				string text6 = CryptoHelper.ayf(296);
				if (text.Length > 8)
				{
					text5 = text.Substring(8, 2);
					text6 = text.Substring(10, 2);
				}
				if (text.EndsWith(CryptoHelper.ayf(4054)))
				{
					return new DateTime(Convert.ToInt32(text2), Convert.ToInt32(text3), Convert.ToInt32(text4), Convert.ToInt32(text5), Convert.ToInt32(text6), 0, DateTimeKind.Utc).ToLocalTime();
				}
				return new DateTime(Convert.ToInt32(text2), Convert.ToInt32(text3), Convert.ToInt32(text4), Convert.ToInt32(text5), Convert.ToInt32(text6), 0);
			}

			/// <summary>
			/// Rebuilds the plaintext from scratch in a fixed order of twelve name/value pairs,
			/// then encrypts it in CBC mode and Base64-encodes it. The result is both returned and
			/// left in serializedBuffer.
			/// </summary>
			internal string EncryptLicenseData(byte[] bytes, byte[] iv)
			{
				this.serializedBuffer = "";
				this.AppendField(KeyLicenseProvider.LicenseFieldNames.SeatCountKey);
				this.AppendValue(this.SeatCount);
				this.AppendField(KeyLicenseProvider.LicenseFieldNames.MaxUsersKey);
				this.AppendValue(this.MaxUsers);
				this.AppendField(KeyLicenseProvider.LicenseFieldNames.GraceDaysKey);
				this.AppendValue(this.GraceDays);
				this.AppendField(KeyLicenseProvider.LicenseFieldNames.PriorityKey);
				this.AppendValue(this.Priority);
				this.AppendField(KeyLicenseProvider.LicenseFieldNames.FeatureMaskKey);
				this.AppendValue(this.FeatureMask);
				this.AppendField(KeyLicenseProvider.LicenseFieldNames.IssuedDateKey);
				this.AppendValue(this.IssuedAt);
				this.AppendField(KeyLicenseProvider.LicenseFieldNames.ExpiryDateKey);
				this.AppendValue(this.LastCheckAt);
				this.AppendField(KeyLicenseProvider.LicenseFieldNames.LastCheckKey);
				this.AppendValue(this.ExpiresAt);
				this.AppendField(KeyLicenseProvider.LicenseFieldNames.IsActiveKey);
				this.AppendValue(this.IsActive);
				this.AppendField(KeyLicenseProvider.LicenseFieldNames.CustomerNameKey);
				this.AppendValue(this.CustomerName);
				this.AppendField(KeyLicenseProvider.LicenseFieldNames.ProductNameKey);
				this.AppendValue(this.ProductName);
				this.AppendField(KeyLicenseProvider.LicenseFieldNames.NoteKey);
				this.AppendValue(this.Note);
				byte[] bytes2 = Encoding.Unicode.GetBytes(this.serializedBuffer);
				SymmetricAlgorithm symmetricAlgorithm = CryptoHelper.ayc();
				symmetricAlgorithm.Mode = CipherMode.CBC;
				ICryptoTransform transform = symmetricAlgorithm.CreateEncryptor(bytes, iv);
				MemoryStream memoryStream = new MemoryStream();
				CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
				cryptoStream.Write(bytes2, 0, bytes2.Length);
				cryptoStream.FlushFinalBlock();
				byte[] array = memoryStream.ToArray();
				memoryStream.Close();
				cryptoStream.Close();
				this.serializedBuffer = Convert.ToBase64String(array);
				return this.serializedBuffer;
			}

			/// <summary>
			/// Adds the separator only when the buffer already has text, so the first name has
			/// none. Decoding depends on this, since a leading separator would shift every pair by
			/// one.
			/// </summary>
			internal void AppendField(string name)
			{
				if (this.serializedBuffer.Length > 0)
				{
					this.serializedBuffer += CryptoHelper.ayf(4064);
				}
				this.serializedBuffer += name;
			}

			/// <summary>
			/// Always prefixes the separator, so each value follows its name. Only int, DateTime,
			/// ulong, string and bool are supported; any other type throws.
			/// </summary>
			internal void AppendValue(object value)
			{
				this.serializedBuffer += CryptoHelper.ayf(4064);
				if (value is int)
				{
					this.serializedBuffer += ((int)value).ToString();
					return;
				}
				if (value is DateTime)
				{
					// Writes the year, month, day, hour and minute with no separators and no
					// seconds. ParseDateTime can read the result back only if the ayf(4070) and
					// ayf(4078) formats give widths of four and two digits. Seconds are lost in
					// the round trip.
					KeyLicenseProvider.LicenseData2 data = this;
					string text = data.serializedBuffer;
					string[] array = new string[6];
					array[0] = text;
					array[1] = ((DateTime)value).Year.ToString(CryptoHelper.ayf(4070));
					array[2] = ((DateTime)value).Month.ToString(CryptoHelper.ayf(4078));
					array[3] = ((DateTime)value).Day.ToString(CryptoHelper.ayf(4078));
					array[4] = ((DateTime)value).Hour.ToString(CryptoHelper.ayf(4078));
					array[5] = ((DateTime)value).Minute.ToString(CryptoHelper.ayf(4078));
					data.serializedBuffer = string.Concat(array);
					return;
				}
				if (value is ulong)
				{
					this.serializedBuffer += ((ulong)value).ToString();
					return;
				}
				if (value is string)
				{
					this.serializedBuffer += value.ToString();
					return;
				}
				if (!(value is bool))
				{
					throw new Exception(CryptoHelper.ayf(4086));
				}
				if ((bool)value)
				{
					this.serializedBuffer += CryptoHelper.ayf(296);
					return;
				}
				this.serializedBuffer += CryptoHelper.ayf(4048);
			}

			internal DateTime IssuedAt;

			internal DateTime LastCheckAt;

			internal DateTime ExpiresAt;

			internal int SeatCount;

			internal int MaxUsers;

			internal int GraceDays;

			internal ulong FeatureMask;

			internal int Priority;

			internal string CustomerName;

			internal bool IsActive;

			internal string ProductName;

			internal string Note;

			private string serializedBuffer;
		}

		internal partial class LicenseVerifier
		{
			/// <summary>
			/// Sets the defaults every verifier starts with. Most of the flags start true, and the
			/// URLs and messages come from ayf lookups.
			/// </summary>
			public LicenseVerifier()
			{
				dd.RuntimeGuard.SLV0fFIsptsZtjvFft17();
				this.Identifier = "";
				this.Entries = new ArrayList();
				this.AllowOffline = true;
				this.AllowTrial = true;
				this.Edition = "";
				this.EditionAlias = "";
				this.CanPrint = true;
				this.CanEdit = true;
				this.Owner = "";
				this.HasSupport = true;
				this.Banner = CryptoHelper.ayf(4122);
				this.MaxUsers = 28;
				this.DefaultVersionTag = KeyLicenseProvider.LicenseFieldNames.SignatureKey;
				this.MaxInstances = 5;
				this.CacheMinutes = 31;
				this.ExpiresAt = DateTime.Now.AddDays(1.0);
				this.Quota = 20;
				this.ReconnectAttempts = 10;
				this.PollIntervalSeconds = 60;
				this.Revision = 1;
				this.AllowSecondaryServer = true;
				this.CheckSystemTime = true;
				this.HasAddOn = true;
				this.NotifyOnFailure = true;
				this.IsReadOnly = true;
				this.AllowMultiSeat = true;
				this.AllowRemote = true;
				this.AllowOfflineActivation = true;
				this.AllowRemoteDisable = true;
				this.CheckProcessList = true;
				this.IsAudited = true;
				this.HasLogging = true;
				this.AllowsSync = true;
				this.EnableWatermark = true;
				this.EnableBackup = true;
				this.ApiUrl = CryptoHelper.ayf(4140);
				this.ApiPath = CryptoHelper.ayf(4452);
				this.ActivationUrl = CryptoHelper.ayf(4674);
				this.DeactivationUrl = CryptoHelper.ayf(5102);
				this.HelpUrl = CryptoHelper.ayf(5372);
				this.ContactEmail = CryptoHelper.ayf(5546);
				this.ErrorMessage = CryptoHelper.ayf(5880);
				this.TrialMessage = CryptoHelper.ayf(5934);
				this.ExpiredMessage = CryptoHelper.ayf(6096);
				this.MessageText = CryptoHelper.ayf(6288);
				this.LicenseeName = CryptoHelper.ayf(6474);
				this.AllowRenewal = true;
				this.RenewalDays = 90;
				this.Endpoint = "";
				this.Checksum = CryptoHelper.ayf(6584);
				this.ActivationCache = new Hashtable();
			}

			/// <summary>
			/// Reads a 32-bit length n, then n signature bytes, and treats everything after them as
			/// the signed data. With a 100-byte blob and n = 64, 32 data bytes remain. Any
			/// exception, including a negative n, returns false.
			/// </summary>
			internal bool VerifyLicenseBlob(byte[] blob)
			{
				try
				{
					MemoryStream memoryStream = new MemoryStream(blob);
					BinaryReader binaryReader = new BinaryReader(memoryStream);
					memoryStream.Position = 0L;
					int count = binaryReader.ReadInt32();
					byte[] bytes = binaryReader.ReadBytes(count);
					// The count uses the bytes actually read. A prefix larger than the blob
					// therefore leaves the data empty rather than reading past the end.
					int count2 = (int)(memoryStream.Length - 4L - (long)bytes.Length);
					byte[] data = binaryReader.ReadBytes(count2);
					binaryReader.Close();
					// A verifier is created for each call from ayf(718) with size 2048, and the
					// result comes straight from VerifySignature.
					KeyLicenseProvider.LicenseData verifier = KeyLicenseProvider.CreateVerifier(CryptoHelper.ayf(718), 2048);
					return KeyLicenseProvider.VerifySignature(verifier, data, bytes);
				}
				catch
				{
					return false;
				}
			}

			/// <summary>
			/// Reads a one-byte length at offset, copies that many following bytes, and moves
			/// offset past both. For {3,a,b,c,...} at offset 0, it returns {a,b,c} and offset
			/// becomes 4. Lengths are limited to 255, and a length past the end of src makes
			/// Array.Copy throw.
			/// </summary>
			private static byte[] ReadPrefixedBytes(ref int offset, byte[] src)
			{
				byte[] array = new byte[(int)src[offset]];
				Array.Copy(src, offset + 1, array, 0, array.Length);
				offset = 1 + offset + array.Length;
				return array;
			}

			internal string Identifier;

			internal ArrayList Entries;

			internal bool AllowOffline;

			internal bool AllowTrial;

			internal bool AllowNetworkCheck;

			internal bool AllowClockRollback;

			internal bool AllowVirtualMachines;

			internal string Edition;

			internal string EditionAlias;

			internal bool ShowReminder;

			internal bool AllowExport;

			internal bool CanPrint;

			internal bool CanExport;

			internal bool IsDemo;

			internal bool CanEdit;

			internal bool CanShare;

			internal bool AllowOverride;

			internal bool AllowDebugger;

			internal string Owner;

			internal bool HasSupport;

			internal bool IsHidden;

			internal bool IsSigned;

			internal string Banner;

			internal bool IsTimeLimited;

			internal int MaxUsers;

			internal string DefaultVersionTag;

			internal int MaxInstances;

			internal int MaxDays;

			internal bool AllowRetry;

			internal bool AllowFallbackKey;

			internal int CacheMinutes;

			internal bool UseFallbackServer;

			internal DateTime ExpiresAt;

			internal bool AllowPreviewFeatures;

			internal int Quota;

			internal bool AllowProxy;

			internal int ReconnectAttempts;

			internal bool AllowCustomHeaders;

			internal int PollIntervalSeconds;

			internal bool AllowBetaChannel;

			internal int Revision;

			internal bool AllowLegacyKeys;

			internal bool AllowSecondaryServer;

			internal bool CheckSystemTime;

			internal bool HasAddOn;

			internal bool NotifyOnFailure;

			internal bool IsReadOnly;

			internal bool AllowMultiSeat;

			internal bool AllowRemote;

			internal bool AllowOfflineActivation;

			internal bool AllowRemoteDisable;

			internal bool CheckProcessList;

			internal bool IsAudited;

			internal bool HasLogging;

			internal bool AllowPortableUse;

			internal bool AllowsSync;

			internal bool EnableWatermark;

			internal bool EnableBackup;

			internal string ApiUrl;

			internal string ApiPath;

			internal string ActivationUrl;

			internal string DeactivationUrl;

			internal string HelpUrl;

			internal string ContactEmail;

			internal string ErrorMessage;

			internal string TrialMessage;

			internal string ExpiredMessage;

			internal string MessageText;

			internal string LicenseeName;

			internal bool AllowRenewal;

			internal int RenewalDays;

			internal string Endpoint;

			internal string Checksum;

			internal Hashtable ActivationCache;

			/// <summary>
			/// Static, so a single value is shared by every LicenseVerifier instance.
			/// </summary>
			internal static KeyLicenseProvider.LicenseData CachedLicense;
		}
	}
}
