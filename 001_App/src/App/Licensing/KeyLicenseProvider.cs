/*
 * Derives machine fingerprint keys from hardware identifiers, passes licence retrieval and record
 * storage to ActivationLicenseProvider, and checks RSA signatures on licence data. Each of the
 * three key builders hashes six identifiers in turn with CryptoHelper.ayd. It keeps two bytes of
 * each hash as one segment of the key, working under the shared SyncRoot lock. With useCache set
 * and a cached key of at least 29 characters, FormatKeySegments rebuilds the result from that
 * cached key instead of reading the hardware again. LicenseData must import a public key from XML
 * before it can verify a signature.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using bx;
using Licensing;

namespace App.Licensing;

internal partial class KeyLicenseProvider : LicenseProvider
{
	/// <summary>
	/// Returns the chosen metadata value from the first attribute of the given type, looking only
	/// at attributes declared on the assembly itself (inherit false). Any exception yields an empty
	/// string, such as an index error when the assembly has no such attribute. A type not handled
	/// below also yields an empty string.
	/// </summary>
	private string GetAssemblyAttribute(Assembly assembly, Type attributeType)
	{
		try
		{
			if (attributeType == typeof(AssemblyCompanyAttribute))
			{
				object[] customAttributes = assembly.GetCustomAttributes(attributeType, inherit: false);
				return ((AssemblyCompanyAttribute)customAttributes[0]).Company.ToString();
			}
			if (attributeType == typeof(AssemblyCopyrightAttribute))
			{
				object[] customAttributes2 = assembly.GetCustomAttributes(attributeType, inherit: false);
				return ((AssemblyCopyrightAttribute)customAttributes2[0]).Copyright.ToString();
			}
			if (attributeType == typeof(AssemblyDescriptionAttribute))
			{
				object[] customAttributes3 = assembly.GetCustomAttributes(attributeType, inherit: false);
				return ((AssemblyDescriptionAttribute)customAttributes3[0]).Description.ToString();
			}
			if (attributeType == typeof(AssemblyProductAttribute))
			{
				object[] customAttributes4 = assembly.GetCustomAttributes(attributeType, inherit: false);
				return ((AssemblyProductAttribute)customAttributes4[0]).Product.ToString();
			}
			if (attributeType == typeof(AssemblyTitleAttribute))
			{
				object[] customAttributes5 = assembly.GetCustomAttributes(attributeType, inherit: false);
				return ((AssemblyTitleAttribute)customAttributes5[0]).Title.ToString();
			}
			if (attributeType == typeof(AssemblyTrademarkAttribute))
			{
				object[] customAttributes6 = assembly.GetCustomAttributes(attributeType, inherit: false);
				return ((AssemblyTrademarkAttribute)customAttributes6[0]).Trademark.ToString();
			}
			// Version and AssemblyName are not attributes but act as keys for values from GetName;
			// the version string has two CryptoHelper.ayf substrings removed before it is
			// returned.
			if (attributeType == typeof(Version))
			{
				Version value = assembly.GetName().Version;
				return value.ToString().Replace(CryptoHelper.ayf(1552), "").Replace(CryptoHelper.ayf(1560), "");
			}
			if (attributeType == typeof(AssemblyName))
			{
				return assembly.GetName().Name;
			}
		}
		catch
		{
			return "";
		}
		return "";
	}

	internal static void ShowMessage(string message)
	{
		ActivationLicenseProvider.ShowMessage(message);
	}

	internal static void LogMessage(string message)
	{
	}

	/// <summary>
	/// Resolves the entry program's path once and keeps it in cachedAssemblyPath for later calls.
	/// With no managed entry assembly, the module file name for a zero handle is read into a
	/// 260-character buffer and made absolute. Otherwise the escaped code base is parsed as a URI.
	/// When its scheme matches the ayf(1566) entry it becomes a local path; other schemes keep the
	/// URI text. An exception returns an empty string and leaves the cache unset, so the next call
	/// tries again.
	/// </summary>
	private static string GetAssemblyLocation()
	{
		try
		{
			if (cachedAssemblyPath == null)
			{
				Assembly entryAssembly = Assembly.GetEntryAssembly();
				if (entryAssembly == null)
				{
					try
					{
						StringBuilder stringBuilder = new StringBuilder(260);
						ActivationLicenseProvider.GetModuleFileName(IntPtr.Zero, stringBuilder, stringBuilder.Capacity);
						cachedAssemblyPath = Path.GetFullPath(stringBuilder.ToString());
					}
					catch
					{
						string escapedCodeBase = entryAssembly.EscapedCodeBase;
						Uri uri = new Uri(escapedCodeBase);
						if (uri.Scheme == CryptoHelper.ayf(1566))
						{
							cachedAssemblyPath = UriToLocalPath(escapedCodeBase);
						}
						else
						{
							cachedAssemblyPath = uri.ToString();
						}
					}
				}
				else
				{
					string escapedCodeBase2 = entryAssembly.EscapedCodeBase;
					Uri uri2 = new Uri(escapedCodeBase2);
					if (uri2.Scheme == CryptoHelper.ayf(1566))
					{
						cachedAssemblyPath = UriToLocalPath(escapedCodeBase2);
					}
					else
					{
						cachedAssemblyPath = uri2.ToString();
					}
				}
			}
			return cachedAssemblyPath;
		}
		catch
		{
			return "";
		}
	}

	/// <summary>
	/// Joins LocalPath and Fragment, so any part that Uri parses as a fragment stays in the
	/// returned path instead of being dropped; a URI without a fragment returns just its local
	/// path.
	/// </summary>
	internal static string UriToLocalPath(string uriString)
	{
		Uri uri = new Uri(uriString);
		return uri.LocalPath + uri.Fragment;
	}

	/// <summary>
	/// Builds a key from six hardware values in a fixed slot order: board, processor, device id,
	/// BIOS, BIOS serial number, product UUID. It holds SyncRoot throughout. Each included value is
	/// encoded as UTF-16 bytes and hashed by CryptoHelper.ayd, and hash bytes 3 and 11 are
	/// formatted and appended. An excluded value is replaced by two bytes from a hash of the key
	/// text built so far, so its filler depends on every earlier segment.
	/// </summary>
	internal static string BuildCachedKey(bool includeProcessor, bool includeDeviceId, bool includeBios, bool includeSerial, bool includeBoard, bool includeUuid, bool useCache)
	{
		string result;
		lock (SyncRoot)
		{
			// The cache path needs at least 29 characters because FormatKeySegments reads six
			// four-character fields at offsets 0, 5, 10, 15, 20 and 25; the last field ends at
			// index 28.
			if (useCache && cachedKeyFirst != null && cachedKeyFirst.Length >= 29)
			{
				result = FormatKeySegments(cachedKeyFirst, includeProcessor, includeDeviceId, includeBios, includeSerial, includeBoard, includeUuid);
			}
			else
			{
				string text = "";
				if (includeBoard)
				{
					byte[] bytes = CryptoHelper.ayd(Encoding.Unicode.GetBytes(GetBoardId()));
					text = bytes[3].ToString(CryptoHelper.ayf(1578));
					text = text + bytes[11].ToString(CryptoHelper.ayf(1578)) + CryptoHelper.ayf(60);
				}
				else
				{
					// The board slot comes first, so there is no earlier text to hash; an excluded
					// board gets a fixed ayf entry instead of a hash filler.
					text = CryptoHelper.ayf(1586);
				}
				if (includeProcessor)
				{
					byte[] bytes2 = CryptoHelper.ayd(Encoding.Unicode.GetBytes(GetProcessorId()));
					text += bytes2[3].ToString(CryptoHelper.ayf(1578));
					text = text + bytes2[11].ToString(CryptoHelper.ayf(1578)) + CryptoHelper.ayf(60);
				}
				else
				{
					// Filler byte positions differ per slot: 6 and 7 here, then 15 and 7, 2 and
					// 14, 1 and 9, and 6 and 8. Index 15 means ayd must return at least 16 bytes.
					// FormatKeySegments uses the same positions, so a cached rebuild produces the
					// same fillers as a fresh build.
					byte[] bytes3 = CryptoHelper.ayd(Encoding.Unicode.GetBytes(text));
					text += bytes3[6].ToString(CryptoHelper.ayf(1578));
					text = text + bytes3[7].ToString(CryptoHelper.ayf(1578)) + CryptoHelper.ayf(60);
				}
				if (includeDeviceId)
				{
					byte[] bytes4 = CryptoHelper.ayd(Encoding.Unicode.GetBytes(GetDiskSerial()));
					text += bytes4[3].ToString(CryptoHelper.ayf(1578));
					text = text + bytes4[11].ToString(CryptoHelper.ayf(1578)) + CryptoHelper.ayf(60);
				}
				else
				{
					byte[] bytes5 = CryptoHelper.ayd(Encoding.Unicode.GetBytes(text));
					text += bytes5[15].ToString(CryptoHelper.ayf(1578));
					text = text + bytes5[7].ToString(CryptoHelper.ayf(1578)) + CryptoHelper.ayf(60);
				}
				if (includeBios)
				{
					byte[] bytes6 = CryptoHelper.ayd(Encoding.Unicode.GetBytes(GetBiosSerial()));
					text += bytes6[3].ToString(CryptoHelper.ayf(1578));
					text = text + bytes6[11].ToString(CryptoHelper.ayf(1578)) + CryptoHelper.ayf(60);
				}
				else
				{
					byte[] bytes7 = CryptoHelper.ayd(Encoding.Unicode.GetBytes(text));
					text += bytes7[2].ToString(CryptoHelper.ayf(1578));
					text = text + bytes7[14].ToString(CryptoHelper.ayf(1578)) + CryptoHelper.ayf(60);
				}
				if (includeSerial)
				{
					byte[] bytes8 = CryptoHelper.ayd(Encoding.Unicode.GetBytes(GetBiosSerialNumber()));
					text += bytes8[3].ToString(CryptoHelper.ayf(1578));
					text = text + bytes8[11].ToString(CryptoHelper.ayf(1578)) + CryptoHelper.ayf(60);
				}
				else
				{
					byte[] bytes9 = CryptoHelper.ayd(Encoding.Unicode.GetBytes(text));
					text += bytes9[1].ToString(CryptoHelper.ayf(1578));
					text = text + bytes9[9].ToString(CryptoHelper.ayf(1578)) + CryptoHelper.ayf(60);
				}
				// The UUID segment ends the key, so unlike the other slots no ayf(60) separator is
				// appended after it.
				if (includeUuid)
				{
					byte[] bytes10 = CryptoHelper.ayd(Encoding.Unicode.GetBytes(GetProductUuid()));
					text += bytes10[3].ToString(CryptoHelper.ayf(1578));
					text += bytes10[11].ToString(CryptoHelper.ayf(1578));
				}
				else
				{
					byte[] bytes11 = CryptoHelper.ayd(Encoding.Unicode.GetBytes(text));
					text += bytes11[6].ToString(CryptoHelper.ayf(1578));
					text += bytes11[8].ToString(CryptoHelper.ayf(1578));
				}
				result = text;
			}
		}
		return result;
	}

	internal static string GetPrimaryKeyPrefix()
	{
		return CryptoHelper.ayf(230);
	}

	internal static string GetEditionName()
	{
		return CryptoHelper.ayf(1600);
	}

	/// <summary>
	/// Chooses the builder by comparing the edition name with the ayf(1608) entry. A match uses
	/// BuildSecondaryKey and anything else uses BuildTertiaryKey, and both are allowed to use their
	/// caches.
	/// </summary>
	internal static string BuildEditionKey(bool includeProcessor, bool includeDeviceId, bool includeBios, bool includeSerial, bool includeBoard, bool includeUuid)
	{
		if (GetEditionName() == CryptoHelper.ayf(1608))
		{
			return BuildSecondaryKey(includeProcessor, includeDeviceId, includeBios, includeSerial, includeBoard, includeUuid, useCache: true);
		}
		return BuildTertiaryKey(includeProcessor, includeDeviceId, includeBios, includeSerial, includeBoard, includeUuid, useCache: true);
	}

	/// <summary>
	/// Same layout and filler rules as BuildCachedKey, but it has its own cache in cachedKeySecond.
	/// Its fifth slot hashes the disk serial number instead of the BIOS serial number.
	/// </summary>
	internal static string BuildSecondaryKey(bool includeProcessor, bool includeDeviceId, bool includeBios, bool includeSerial, bool includeBoard, bool includeUuid, bool useCache)
	{
		string result;
		lock (SyncRoot)
		{
			if (useCache && cachedKeySecond != null && cachedKeySecond.Length >= 29)
			{
				result = FormatKeySegments(cachedKeySecond, includeProcessor, includeDeviceId, includeBios, includeSerial, includeBoard, includeUuid);
			}
			else
			{
				string text = "";
				if (includeBoard)
				{
					byte[] bytes = CryptoHelper.ayd(Encoding.Unicode.GetBytes(GetBoardId()));
					text = bytes[3].ToString(CryptoHelper.ayf(1578));
					text = text + bytes[11].ToString(CryptoHelper.ayf(1578)) + CryptoHelper.ayf(60);
				}
				else
				{
					text = CryptoHelper.ayf(1586);
				}
				if (includeProcessor)
				{
					byte[] bytes2 = CryptoHelper.ayd(Encoding.Unicode.GetBytes(GetProcessorId()));
					text += bytes2[3].ToString(CryptoHelper.ayf(1578));
					text = text + bytes2[11].ToString(CryptoHelper.ayf(1578)) + CryptoHelper.ayf(60);
				}
				else
				{
					byte[] bytes3 = CryptoHelper.ayd(Encoding.Unicode.GetBytes(text));
					text += bytes3[6].ToString(CryptoHelper.ayf(1578));
					text = text + bytes3[7].ToString(CryptoHelper.ayf(1578)) + CryptoHelper.ayf(60);
				}
				if (includeDeviceId)
				{
					byte[] bytes4 = CryptoHelper.ayd(Encoding.Unicode.GetBytes(GetDiskSerial()));
					text += bytes4[3].ToString(CryptoHelper.ayf(1578));
					text = text + bytes4[11].ToString(CryptoHelper.ayf(1578)) + CryptoHelper.ayf(60);
				}
				else
				{
					byte[] bytes5 = CryptoHelper.ayd(Encoding.Unicode.GetBytes(text));
					text += bytes5[15].ToString(CryptoHelper.ayf(1578));
					text = text + bytes5[7].ToString(CryptoHelper.ayf(1578)) + CryptoHelper.ayf(60);
				}
				if (includeBios)
				{
					byte[] bytes6 = CryptoHelper.ayd(Encoding.Unicode.GetBytes(GetBiosSerial()));
					text += bytes6[3].ToString(CryptoHelper.ayf(1578));
					text = text + bytes6[11].ToString(CryptoHelper.ayf(1578)) + CryptoHelper.ayf(60);
				}
				else
				{
					byte[] bytes7 = CryptoHelper.ayd(Encoding.Unicode.GetBytes(text));
					text += bytes7[2].ToString(CryptoHelper.ayf(1578));
					text = text + bytes7[14].ToString(CryptoHelper.ayf(1578)) + CryptoHelper.ayf(60);
				}
				if (includeSerial)
				{
					byte[] bytes8 = CryptoHelper.ayd(Encoding.Unicode.GetBytes(GetDiskSerialNumber()));
					text += bytes8[3].ToString(CryptoHelper.ayf(1578));
					text = text + bytes8[11].ToString(CryptoHelper.ayf(1578)) + CryptoHelper.ayf(60);
				}
				else
				{
					byte[] bytes9 = CryptoHelper.ayd(Encoding.Unicode.GetBytes(text));
					text += bytes9[1].ToString(CryptoHelper.ayf(1578));
					text = text + bytes9[9].ToString(CryptoHelper.ayf(1578)) + CryptoHelper.ayf(60);
				}
				if (includeUuid)
				{
					byte[] bytes10 = CryptoHelper.ayd(Encoding.Unicode.GetBytes(GetProductUuid()));
					text += bytes10[3].ToString(CryptoHelper.ayf(1578));
					text += bytes10[11].ToString(CryptoHelper.ayf(1578));
				}
				else
				{
					byte[] bytes11 = CryptoHelper.ayd(Encoding.Unicode.GetBytes(text));
					text += bytes11[6].ToString(CryptoHelper.ayf(1578));
					text += bytes11[8].ToString(CryptoHelper.ayf(1578));
				}
				result = text;
			}
		}
		return result;
	}

	/// <summary>
	/// Rebuilds a key from a cached one. Included slots copy their four-character field straight
	/// from key. Excluded slots are recomputed from a hash of the text assembled so far, using the
	/// same byte positions as the builders. key must be at least 29 characters long or Substring
	/// throws; each caller checks this before calling.
	/// </summary>
	internal static string FormatKeySegments(string key, bool includeProcessor, bool includeDeviceId, bool includeBios, bool includeSerial, bool includeBoard, bool includeUuid)
	{
		string text = "";
		if (includeBoard)
		{
			// Index 4 holds the character after the first field and is skipped; a fresh ayf(60)
			// separator is appended in its place, and the same happens after each later field
			// except the last.
			text = key.Substring(0, 4) + CryptoHelper.ayf(60);
		}
		else
		{
			text = CryptoHelper.ayf(1586);
		}
		if (includeProcessor)
		{
			text = text + key.Substring(5, 4) + CryptoHelper.ayf(60);
		}
		else
		{
			byte[] bytes = CryptoHelper.ayd(Encoding.Unicode.GetBytes(text));
			text += bytes[6].ToString(CryptoHelper.ayf(1578));
			text = text + bytes[7].ToString(CryptoHelper.ayf(1578)) + CryptoHelper.ayf(60);
		}
		if (includeDeviceId)
		{
			text = text + key.Substring(10, 4) + CryptoHelper.ayf(60);
		}
		else
		{
			byte[] bytes2 = CryptoHelper.ayd(Encoding.Unicode.GetBytes(text));
			text += bytes2[15].ToString(CryptoHelper.ayf(1578));
			text = text + bytes2[7].ToString(CryptoHelper.ayf(1578)) + CryptoHelper.ayf(60);
		}
		if (includeBios)
		{
			text = text + key.Substring(15, 4) + CryptoHelper.ayf(60);
		}
		else
		{
			byte[] bytes3 = CryptoHelper.ayd(Encoding.Unicode.GetBytes(text));
			text += bytes3[2].ToString(CryptoHelper.ayf(1578));
			text = text + bytes3[14].ToString(CryptoHelper.ayf(1578)) + CryptoHelper.ayf(60);
		}
		if (includeSerial)
		{
			text = text + key.Substring(20, 4) + CryptoHelper.ayf(60);
		}
		else
		{
			byte[] bytes4 = CryptoHelper.ayd(Encoding.Unicode.GetBytes(text));
			text += bytes4[1].ToString(CryptoHelper.ayf(1578));
			text = text + bytes4[9].ToString(CryptoHelper.ayf(1578)) + CryptoHelper.ayf(60);
		}
		if (includeUuid)
		{
			text += key.Substring(25, 4);
		}
		else
		{
			byte[] bytes5 = CryptoHelper.ayd(Encoding.Unicode.GetBytes(text));
			text += bytes5[6].ToString(CryptoHelper.ayf(1578));
			text += bytes5[8].ToString(CryptoHelper.ayf(1578));
		}
		return text;
	}

	/// <summary>
	/// Follows BuildCachedKey, but uses the cache cachedKeyThird, hashes the MAC address in the
	/// device-id slot and hashes the MAC-based id in the fifth slot. A cache hit returns from
	/// inside the lock; leaving the lock block by return still releases SyncRoot.
	/// </summary>
	internal static string BuildTertiaryKey(bool includeProcessor, bool includeDeviceId, bool includeBios, bool includeSerial, bool includeBoard, bool includeUuid, bool useCache)
	{
		string result;
		lock (SyncRoot)
		{
			if (useCache && cachedKeyThird != null && cachedKeyThird.Length >= 29)
			{
				return FormatKeySegments(cachedKeyThird, includeProcessor, includeDeviceId, includeBios, includeSerial, includeBoard, includeUuid);
			}
			string text = "";
			if (includeBoard)
			{
				byte[] bytes = CryptoHelper.ayd(Encoding.Unicode.GetBytes(GetBoardId()));
				text = bytes[3].ToString(CryptoHelper.ayf(1578));
				text = text + bytes[11].ToString(CryptoHelper.ayf(1578)) + CryptoHelper.ayf(60);
			}
			else
			{
				text = CryptoHelper.ayf(1586);
			}
			if (includeProcessor)
			{
				byte[] bytes2 = CryptoHelper.ayd(Encoding.Unicode.GetBytes(GetProcessorId()));
				text += bytes2[3].ToString(CryptoHelper.ayf(1578));
				text = text + bytes2[11].ToString(CryptoHelper.ayf(1578)) + CryptoHelper.ayf(60);
			}
			else
			{
				byte[] bytes3 = CryptoHelper.ayd(Encoding.Unicode.GetBytes(text));
				text += bytes3[6].ToString(CryptoHelper.ayf(1578));
				text = text + bytes3[7].ToString(CryptoHelper.ayf(1578)) + CryptoHelper.ayf(60);
			}
			if (includeDeviceId)
			{
				byte[] bytes4 = CryptoHelper.ayd(Encoding.Unicode.GetBytes(GetMacAddress()));
				text += bytes4[3].ToString(CryptoHelper.ayf(1578));
				text = text + bytes4[11].ToString(CryptoHelper.ayf(1578)) + CryptoHelper.ayf(60);
			}
			else
			{
				byte[] bytes5 = CryptoHelper.ayd(Encoding.Unicode.GetBytes(text));
				text += bytes5[15].ToString(CryptoHelper.ayf(1578));
				text = text + bytes5[7].ToString(CryptoHelper.ayf(1578)) + CryptoHelper.ayf(60);
			}
			if (includeBios)
			{
				byte[] bytes6 = CryptoHelper.ayd(Encoding.Unicode.GetBytes(GetBiosSerial()));
				text += bytes6[3].ToString(CryptoHelper.ayf(1578));
				text = text + bytes6[11].ToString(CryptoHelper.ayf(1578)) + CryptoHelper.ayf(60);
			}
			else
			{
				byte[] bytes7 = CryptoHelper.ayd(Encoding.Unicode.GetBytes(text));
				text += bytes7[2].ToString(CryptoHelper.ayf(1578));
				text = text + bytes7[14].ToString(CryptoHelper.ayf(1578)) + CryptoHelper.ayf(60);
			}
			if (includeSerial)
			{
				byte[] bytes8 = CryptoHelper.ayd(Encoding.Unicode.GetBytes(GetMacBasedId()));
				text += bytes8[3].ToString(CryptoHelper.ayf(1578));
				text = text + bytes8[11].ToString(CryptoHelper.ayf(1578)) + CryptoHelper.ayf(60);
			}
			else
			{
				byte[] bytes9 = CryptoHelper.ayd(Encoding.Unicode.GetBytes(text));
				text += bytes9[1].ToString(CryptoHelper.ayf(1578));
				text = text + bytes9[9].ToString(CryptoHelper.ayf(1578)) + CryptoHelper.ayf(60);
			}
			if (includeUuid)
			{
				byte[] bytes10 = CryptoHelper.ayd(Encoding.Unicode.GetBytes(GetProductUuid()));
				text += bytes10[3].ToString(CryptoHelper.ayf(1578));
				text += bytes10[11].ToString(CryptoHelper.ayf(1578));
			}
			else
			{
				byte[] bytes11 = CryptoHelper.ayd(Encoding.Unicode.GetBytes(text));
				text += bytes11[6].ToString(CryptoHelper.ayf(1578));
				text += bytes11[8].ToString(CryptoHelper.ayf(1578));
			}
			result = text;
		}
		return result;
	}

	/// <summary>
	/// The twin of ActivationLicenseProvider, which holds the licence check.
	/// </summary>
	public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
	{
		// A new ActivationLicenseProvider is made for every request, so this instance keeps no
		// licence state of its own between calls.
		return new ActivationLicenseProvider().GetLicense(context, type, instance, allowExceptions);
	}

	/// <summary>
	/// Writes a record of this half's type to the same stores as RegisterLicense.
	/// </summary>
	internal static void bdp(ref LicenseData2 state, Type type, bool isProExt, string name)
	{
		ActivationLicenseProvider.StoreRecord(state.EncryptLicenseData(ActivationLicenseProvider.CipherKey, ActivationLicenseProvider.CipherIv), type, isProExt, name);
	}

	/// <summary>
	/// Handler shape for an activation-completed notification, taking the sender and an
	/// ActivateCompletedEventArgs.
	/// </summary>
	internal delegate void h0r6sE1kIifAkJaIpB(object sender, ActivateCompletedEventArgs e);

	/// <summary>
	/// An RSA public key that checks licence signatures. The first two parts are the modulus and
	/// the exponent; the other six are the private parts, which a check does not need.
	/// </summary>
	internal class LicenseData
	{
		/// <summary>
		/// Passed to each RSACryptoServiceProvider this class creates; the key imported afterwards
		/// replaces the provider's own key.
		/// </summary>
		private readonly int keySize;

		/// <summary>
		/// Modulus as stored by FromXmlString and read by X5ss0qD6ra; it stays null until
		/// FromXmlString has run, so verifying before that fails.
		/// </summary>
		internal LicenseBlob F6fs2bPERM;
		/// <summary>
		/// Public exponent, set and read together with F6fs2bPERM.
		/// </summary>
		internal LicenseBlob Wp7sl3yHt9;
		internal LicenseBlob T4Cs6C5mSJ;
		internal LicenseBlob n4lsXkSEOQ;
		internal LicenseBlob JWLs5VVWiW;
		internal LicenseBlob twusG5nDwU;
		internal LicenseBlob bqfsTBp2oW;
		internal LicenseBlob LIvsHFMDMb;

		internal LicenseData(int keySize)
		{
			this.keySize = keySize;
		}

		/// <summary>
		/// Parses the XML key but keeps only its public parameters, because ExportParameters(false)
		/// leaves out any private parts the XML carries. Malformed XML throws from
		/// rsa.FromXmlString before either field is assigned.
		/// </summary>
		internal void FromXmlString(string xml)
		{
			using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(keySize))
			{
				rsa.FromXmlString(xml);
				RSAParameters key = rsa.ExportParameters(false);
				F6fs2bPERM = new LicenseBlob(key.Modulus);
				Wp7sl3yHt9 = new LicenseBlob(key.Exponent);
			}
		}

		/// <summary>
		/// True when signature is the key's RSA signature of the MD5 hash of data.
		/// </summary>
		internal bool X5ss0qD6ra(byte[] data, byte[] signature)
		{
			using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(keySize))
			{
				// Only modulus and exponent are imported, giving a public-only key, which is all
				// VerifyData needs. A signature that does not match returns false rather than
				// throwing.
				RSAParameters key = new RSAParameters();
				key.Modulus = F6fs2bPERM.Bytes;
				key.Exponent = Wp7sl3yHt9.Bytes;
				rsa.ImportParameters(key);
				return rsa.VerifyData(data, "MD5", signature);
			}
		}
	}

	/// <summary>
	/// One part of an RSA key, as big-endian bytes.
	/// </summary>
	internal class LicenseBlob
	{
		/// <summary>
		/// Holds the array passed to the constructor, not a copy, so later changes to the caller's
		/// array show through here.
		/// </summary>
		internal readonly byte[] Bytes;

		internal LicenseBlob(byte[] bytes)
		{
			Bytes = bytes;
		}
	}
}
