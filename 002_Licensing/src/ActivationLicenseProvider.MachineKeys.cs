/*
 * Builds six-group machine keys from hardware readings, and also reads assembly metadata and the
 * running executable's path. BuildKey compares GetKeyVariant with a table string and then calls
 * either BuildKeySecond or BuildKeyThird. BuildKeyFirst is built the same way. Each builder passes
 * a source string through StringTable.aum and formats two of the resulting bytes. A cleared flag
 * instead derives the group from the key text built so far. All three builders take the SyncRoot
 * lock and share the FormatCachedKey path when their cached key is long enough, while
 * GetExecutablePath keeps its own cachedLocation field.
 */
using App.Licensing;
using cd;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace Licensing
{
  internal partial class ActivationLicenseProvider : LicenseProvider
  {
    /// <summary>
    /// Returns one metadata string for the requested attribute type, or an empty string when the
    /// type matches no branch. Each branch casts to the attribute it reads, so the type being
    /// compared must be that same attribute.
    /// </summary>
    private string GetAssemblyInfo(Assembly assembly, Type attributeType)
    {
      // Indexing [0] throws when the assembly has no attribute of that type. The catch turns that
      // case, and any other failure, into an empty string.
      try
      {
        // Each check resolves a type from a fixed handle at call time and compares it by reference
        // with attributeType. The checks run in order and the first match wins.
        if (attributeType == Type.GetTypeFromHandle(at.TypeHandleResolver.e53w34m968awCm9P85taUZe(16777224)))
        {
          AssemblyCompanyAttribute customAttribute1 = (AssemblyCompanyAttribute) assembly.GetCustomAttributes(attributeType, false)[0];
          return customAttribute1.Company.ToString();
        }
        if (attributeType == Type.GetTypeFromHandle(at.TypeHandleResolver.e53w34m968awCm9P85taUZe(16777226)))
        {
          AssemblyCopyrightAttribute customAttribute2 = (AssemblyCopyrightAttribute) assembly.GetCustomAttributes(attributeType, false)[0];
          return customAttribute2.Copyright.ToString();
        }
        if (attributeType == Type.GetTypeFromHandle(at.TypeHandleResolver.e53w34m968awCm9P85taUZe(16777231)))
        {
          AssemblyDescriptionAttribute customAttribute3 = (AssemblyDescriptionAttribute) assembly.GetCustomAttributes(attributeType, false)[0];
          return customAttribute3.Description.ToString();
        }
        if (attributeType == Type.GetTypeFromHandle(at.TypeHandleResolver.e53w34m968awCm9P85taUZe(16777233)))
        {
          AssemblyProductAttribute customAttribute4 = (AssemblyProductAttribute) assembly.GetCustomAttributes(attributeType, false)[0];
          return customAttribute4.Product.ToString();
        }
        if (attributeType == Type.GetTypeFromHandle(at.TypeHandleResolver.e53w34m968awCm9P85taUZe(16777230)))
        {
          AssemblyTitleAttribute customAttribute5 = (AssemblyTitleAttribute) assembly.GetCustomAttributes(attributeType, false)[0];
          return customAttribute5.Title.ToString();
        }
        if (attributeType == Type.GetTypeFromHandle(at.TypeHandleResolver.e53w34m968awCm9P85taUZe(16777237)))
        {
          AssemblyTrademarkAttribute customAttribute6 = (AssemblyTrademarkAttribute) assembly.GetCustomAttributes(attributeType, false)[0];
          return customAttribute6.Trademark.ToString();
        }
        // This branch ignores custom attributes and reads the assembly name's Version instead.
        if (attributeType == Type.GetTypeFromHandle(at.TypeHandleResolver.e53w34m968awCm9P85taUZe(16777640)))
        {
          Version version = assembly.GetName().Version;
          // Version.ToString joins only the components that are defined, separated by dots. Each
          // Replace deletes every occurrence of a table string from that text, so the result can
          // be shorter than the raw version.
          return version.ToString().Replace(StringTable.auo(1552), "").Replace(StringTable.auo(1560), "");
        }
        // This branch returns the simple assembly name rather than an attribute value.
        if (attributeType == Type.GetTypeFromHandle(at.TypeHandleResolver.e53w34m968awCm9P85taUZe(16777283)))
          return assembly.GetName().Name;
      }
      catch
      {
        return "";
      }
      return "";
    }

    internal static void LogMessage(string message)
    {
    }

    /// <summary>
    /// Computes the executable location once, stores it in the static cachedLocation, and returns
    /// the stored value on later calls. Any exception escaping the lookup makes the method return
    /// an empty string, and in that case nothing is stored.
    /// </summary>
    private static string GetExecutablePath()
    {
      try
      {
        if (ActivationLicenseProvider.cachedLocation == null)
        {
          // GetEntryAssembly can be null, for example when managed code is hosted from unmanaged
          // code. That case falls back to the native module path.
          Assembly entryAssembly = Assembly.GetEntryAssembly();
          if (entryAssembly == null)
          {
            try
            {
              // The buffer is 260 characters, the classic Windows path limit. A longer path is
              // truncated by GetModuleFileName rather than grown into a larger buffer.
              StringBuilder stringBuilder = new StringBuilder(260);
              // With a null module handle, GetModuleFileName reports the file of the current
              // process's executable.
              ActivationLicenseProvider.GetModuleFileName(IntPtr.Zero, stringBuilder, stringBuilder.Capacity);
              ActivationLicenseProvider.cachedLocation = Path.GetFullPath(stringBuilder.ToString());
            }
            catch
            {
              string escapedCodeBase = entryAssembly.EscapedCodeBase;
              Uri uri = new Uri(escapedCodeBase);
              if (uri.Scheme == StringTable.auo(1566))
                ActivationLicenseProvider.cachedLocation = ActivationLicenseProvider.UriToLocalPath(escapedCodeBase);
              else
                ActivationLicenseProvider.cachedLocation = uri.ToString();
            }
          }
          else
          {
            // EscapedCodeBase is a URI. When its scheme matches the table string, it goes through
            // UriToLocalPath; otherwise the full URI text is stored as the location.
            string escapedCodeBase = entryAssembly.EscapedCodeBase;
            Uri uri = new Uri(escapedCodeBase);
            if (uri.Scheme == StringTable.auo(1566))
              ActivationLicenseProvider.cachedLocation = ActivationLicenseProvider.UriToLocalPath(escapedCodeBase);
            else
              ActivationLicenseProvider.cachedLocation = uri.ToString();
          }
        }
        return ActivationLicenseProvider.cachedLocation;
      }
      catch
      {
        return "";
      }
    }

    /// <summary>
    /// Uri.LocalPath stops at the first '#', because that character starts a fragment. Appending
    /// Fragment puts back the part of a path that contains '#'. For example, the path
    /// C:\a#b\app.exe gives LocalPath C:\a and Fragment #b\app.exe, which join back into the full
    /// path.
    /// </summary>
    internal static string UriToLocalPath(string uriString)
    {
      Uri uri = new Uri(uriString);
      return uri.LocalPath + uri.Fragment;
    }

    /// <summary>
    /// The key has six groups, but the parameter order does not match the group order: segment1 is
    /// the fifth argument yet fills the first group. Callers must pass flags positionally with that
    /// in mind.
    /// </summary>
    internal static string BuildKeyFirst(bool segment2, bool segment3, bool segment4, bool segment5, bool segment1, bool segment6, bool useCache)
    {
      // The SyncRoot lock is shared with the other builders, so their cache reads and key
      // construction do not interleave.
      lock (ActivationLicenseProvider.SyncRoot())
      {
        // A length of 29 covers six four-character groups plus five one-character separators (6×4
        // + 5). FormatCachedKey reads its last group with Substring(25, 4), which needs indices 25
        // to 28. A 28-character cache fails this check and forces a full rebuild rather than an
        // out-of-range exception.
        if (useCache && ActivationLicenseProvider.cachedKeyFirst != null && ActivationLicenseProvider.cachedKeyFirst.Length >= 29)
          return ActivationLicenseProvider.FormatCachedKey(ActivationLicenseProvider.cachedKeyFirst, segment2, segment3, segment4, segment5, segment1, segment6);
        string str1 = "";
        if (segment1)
        {
          // The source string is encoded as UTF-16, passed through StringTable.aum, and only bytes
          // 3 and 11 are kept. If aum returns fewer than 12 bytes, the indexing throws
          // IndexOutOfRangeException out of the method.
          byte[] bytes = StringTable.aum(Encoding.Unicode.GetBytes(KeyLicenseProvider.GetBoardId()));
          string str2 = bytes[3].ToString(StringTable.auo(1578));
          str1 = str2;
          string str3 = bytes[11].ToString(StringTable.auo(1578));
          str1 = str1 + str3 + StringTable.auo(60);
        }
        else
          str1 = StringTable.auo(1586);
        if (segment2)
        {
          byte[] bytes = StringTable.aum(Encoding.Unicode.GetBytes(KeyLicenseProvider.GetProcessorId()));
          string str2 = bytes[3].ToString(StringTable.auo(1578));
          str1 += str2;
          string str3 = bytes[11].ToString(StringTable.auo(1578));
          str1 = str1 + str3 + StringTable.auo(60);
        }
        else
        {
          // With the processor flag cleared, the group is computed from the key text built so far,
          // not from hardware. It is therefore fixed once the first group is fixed, and it changes
          // whenever an earlier group changes.
          byte[] bytes = StringTable.aum(Encoding.Unicode.GetBytes(str1));
          string str2 = bytes[6].ToString(StringTable.auo(1578));
          str1 = str1 + str2;
          string str3 = bytes[7].ToString(StringTable.auo(1578));
          str1 = str1 + str3 + StringTable.auo(60);
        }
        if (segment3)
        {
          byte[] bytes = StringTable.aum(Encoding.Unicode.GetBytes(KeyLicenseProvider.GetDiskSerial()));
          string str2 = bytes[3].ToString(StringTable.auo(1578));
          str1 = str1 + str2;
          string str3 = bytes[11].ToString(StringTable.auo(1578));
          str1 = str1 + str3 + StringTable.auo(60);
        }
        else
        {
          // This derived group reads bytes 15 and 7 of aum's output. Byte 15 needs at least 16
          // bytes, which is more than the hardware branches need.
          byte[] bytes = StringTable.aum(Encoding.Unicode.GetBytes(str1));
          string str2 = bytes[15].ToString(StringTable.auo(1578));
          str1 = str1 + str2;
          string str3 = bytes[7].ToString(StringTable.auo(1578));
          str1 = str1 + str3 + StringTable.auo(60);
        }
        if (segment4)
        {
          byte[] bytes = StringTable.aum(Encoding.Unicode.GetBytes(KeyLicenseProvider.GetBiosSerial()));
          string str2 = bytes[3].ToString(StringTable.auo(1578));
          str1 = str1 + str2;
          string str3 = bytes[11].ToString(StringTable.auo(1578));
          str1 = str1 + str3 + StringTable.auo(60);
        }
        else
        {
          byte[] bytes = StringTable.aum(Encoding.Unicode.GetBytes(str1));
          string str2 = bytes[2].ToString(StringTable.auo(1578));
          str1 = str1 + str2;
          string str3 = bytes[14].ToString(StringTable.auo(1578));
          str1 = str1 + str3 + StringTable.auo(60);
        }
        // The fifth group in this builder comes from ReadDeviceName. The other two builders use a
        // different source here, so the same machine can produce different keys from each builder.
        if (segment5)
        {
          byte[] bytes = StringTable.aum(Encoding.Unicode.GetBytes(ActivationLicenseProvider.ReadDeviceName()));
          string str2 = bytes[3].ToString(StringTable.auo(1578));
          str1 = str1 + str2;
          string str3 = bytes[11].ToString(StringTable.auo(1578));
          str1 = str1 + str3 + StringTable.auo(60);
        }
        else
        {
          byte[] bytes = StringTable.aum(Encoding.Unicode.GetBytes(str1));
          string str2 = bytes[1].ToString(StringTable.auo(1578));
          str1 = str1 + str2;
          string str3 = bytes[9].ToString(StringTable.auo(1578));
          str1 = str1 + str3 + StringTable.auo(60);
        }
        // The last group gets no trailing separator, so a fully built key ends with its sixth
        // group's text.
        if (segment6)
        {
          byte[] bytes = StringTable.aum(Encoding.Unicode.GetBytes(KeyLicenseProvider.GetProductUuid()));
          string str2 = bytes[3].ToString(StringTable.auo(1578));
          str1 = str1 + str2;
          string str3 = bytes[11].ToString(StringTable.auo(1578));
          str1 = str1 + str3;
        }
        else
        {
          byte[] bytes = StringTable.aum(Encoding.Unicode.GetBytes(str1));
          string str2 = bytes[6].ToString(StringTable.auo(1578));
          str1 = str1 + str2;
          string str3 = bytes[8].ToString(StringTable.auo(1578));
          str1 = str1 + str3;
        }
        // This method only reads cachedKeyFirst and never assigns it. The cache shortcut applies
        // only after a caller has filled that field.
        return str1;
      }
    }

    internal static string GetKeyPrefix()
    {
      // Returns fixed text from the string table, with no dependence on hardware.
      return StringTable.auo(230);
    }

    internal static string GetKeyVariant()
    {
      return StringTable.auo(1600);
    }

    /// <summary>
    /// Always passes useCache as true, so a cached key of at least 29 characters is reused. The
    /// selection is all-or-nothing: an equal variant string gives BuildKeySecond, and any other
    /// value gives BuildKeyThird. BuildKeyFirst is not reachable through this method.
    /// </summary>
    internal static string BuildKey(bool segment2, bool segment3, bool segment4, bool segment5, bool segment1, bool segment6)
    {
      return !(ActivationLicenseProvider.GetKeyVariant() == StringTable.auo(1608)) ? ActivationLicenseProvider.BuildKeyThird(segment2, segment3, segment4, segment5, segment1, segment6, true) : ActivationLicenseProvider.BuildKeySecond(segment2, segment3, segment4, segment5, segment1, segment6, true);
    }

    internal static string BuildKeySecond(bool segment2, bool segment3, bool segment4, bool segment5, bool segment1, bool segment6, bool useCache)
    {
      lock (ActivationLicenseProvider.SyncRoot())
      {
        // This builder checks its own cachedKeySecond field, so the three builders keep separate
        // caches.
        if (useCache && ActivationLicenseProvider.cachedKeySecond != null && ActivationLicenseProvider.cachedKeySecond.Length >= 29)
          return ActivationLicenseProvider.FormatCachedKey(ActivationLicenseProvider.cachedKeySecond, segment2, segment3, segment4, segment5, segment1, segment6);
        string str1 = "";
        // Same group-by-group scheme as BuildKeyFirst: hardware groups keep bytes 3 and 11 of
        // aum's output, and cleared groups derive bytes from the partial key.
        if (segment1)
        {
          byte[] bytes = StringTable.aum(Encoding.Unicode.GetBytes(KeyLicenseProvider.GetBoardId()));
          string str2 = bytes[3].ToString(StringTable.auo(1578));
          str1 = str2;
          string str3 = bytes[11].ToString(StringTable.auo(1578));
          str1 = str1 + str3 + StringTable.auo(60);
        }
        else
          str1 = StringTable.auo(1586);
        if (segment2)
        {
          byte[] bytes = StringTable.aum(Encoding.Unicode.GetBytes(KeyLicenseProvider.GetProcessorId()));
          string str2 = bytes[3].ToString(StringTable.auo(1578));
          str1 += str2;
          string str3 = bytes[11].ToString(StringTable.auo(1578));
          str1 = str1 + str3 + StringTable.auo(60);
        }
        else
        {
          byte[] bytes = StringTable.aum(Encoding.Unicode.GetBytes(str1));
          string str2 = bytes[6].ToString(StringTable.auo(1578));
          str1 = str1 + str2;
          string str3 = bytes[7].ToString(StringTable.auo(1578));
          str1 = str1 + str3 + StringTable.auo(60);
        }
        if (segment3)
        {
          byte[] bytes = StringTable.aum(Encoding.Unicode.GetBytes(KeyLicenseProvider.GetDiskSerial()));
          string str2 = bytes[3].ToString(StringTable.auo(1578));
          str1 = str1 + str2;
          string str3 = bytes[11].ToString(StringTable.auo(1578));
          str1 = str1 + str3 + StringTable.auo(60);
        }
        else
        {
          byte[] bytes = StringTable.aum(Encoding.Unicode.GetBytes(str1));
          string str2 = bytes[15].ToString(StringTable.auo(1578));
          str1 = str1 + str2;
          string str3 = bytes[7].ToString(StringTable.auo(1578));
          str1 = str1 + str3 + StringTable.auo(60);
        }
        if (segment4)
        {
          byte[] bytes = StringTable.aum(Encoding.Unicode.GetBytes(KeyLicenseProvider.GetBiosSerial()));
          string str2 = bytes[3].ToString(StringTable.auo(1578));
          str1 = str1 + str2;
          string str3 = bytes[11].ToString(StringTable.auo(1578));
          str1 = str1 + str3 + StringTable.auo(60);
        }
        else
        {
          byte[] bytes = StringTable.aum(Encoding.Unicode.GetBytes(str1));
          string str2 = bytes[2].ToString(StringTable.auo(1578));
          str1 = str1 + str2;
          string str3 = bytes[14].ToString(StringTable.auo(1578));
          str1 = str1 + str3 + StringTable.auo(60);
        }
        if (segment5)
        {
          // The only difference from BuildKeyFirst is here: the fifth group comes from
          // ReadAdapterSerial instead of ReadDeviceName.
          byte[] bytes = StringTable.aum(Encoding.Unicode.GetBytes(ActivationLicenseProvider.ReadAdapterSerial()));
          string str2 = bytes[3].ToString(StringTable.auo(1578));
          str1 = str1 + str2;
          string str3 = bytes[11].ToString(StringTable.auo(1578));
          str1 = str1 + str3 + StringTable.auo(60);
        }
        else
        {
          byte[] bytes = StringTable.aum(Encoding.Unicode.GetBytes(str1));
          string str2 = bytes[1].ToString(StringTable.auo(1578));
          str1 = str1 + str2;
          string str3 = bytes[9].ToString(StringTable.auo(1578));
          str1 = str1 + str3 + StringTable.auo(60);
        }
        if (segment6)
        {
          byte[] bytes = StringTable.aum(Encoding.Unicode.GetBytes(KeyLicenseProvider.GetProductUuid()));
          string str2 = bytes[3].ToString(StringTable.auo(1578));
          str1 += str2;
          string str3 = bytes[11].ToString(StringTable.auo(1578));
          str1 += str3;
        }
        else
        {
          byte[] bytes = StringTable.aum(Encoding.Unicode.GetBytes(str1));
          string str2 = bytes[6].ToString(StringTable.auo(1578));
          str1 += str2;
          string str3 = bytes[8].ToString(StringTable.auo(1578));
          str1 += str3;
        }
        // Like BuildKeyFirst, this method does not write back to cachedKeySecond.
        return str1;
      }
    }

    /// <summary>
    /// Rebuilds a key from a cached one without reading hardware again. A set flag copies that
    /// group's four characters from the cache at offsets 0, 5, 10, 15, 20 or 25. A cleared flag
    /// recomputes the group from the partial result, exactly as the builders do. The output
    /// therefore matches a fresh build whenever the cached hardware groups still match the machine.
    /// </summary>
    internal static string FormatCachedKey(string cachedKey, bool segment2, bool segment3, bool segment4, bool segment5, bool segment1, bool segment6)
    {
      string str1 = "";
      if (segment1)
        str1 = cachedKey.Substring(0, 4) + StringTable.auo(60);
      else
        str1 = StringTable.auo(1586);
      if (segment2)
      {
        str1 = str1 + cachedKey.Substring(5, 4) + StringTable.auo(60);
      }
      else
      {
        // The derived groups are hashed from this method's own partial output, not from the cached
        // text. A cleared earlier group therefore changes the derived groups that follow it, just
        // as in a fresh build.
        byte[] bytes = StringTable.aum(Encoding.Unicode.GetBytes(str1));
        string str2 = bytes[6].ToString(StringTable.auo(1578));
        str1 = str1 + str2;
        string str3 = bytes[7].ToString(StringTable.auo(1578));
        str1 = str1 + str3 + StringTable.auo(60);
      }
      if (segment3)
      {
        str1 = str1 + cachedKey.Substring(10, 4) + StringTable.auo(60);
      }
      else
      {
        byte[] bytes = StringTable.aum(Encoding.Unicode.GetBytes(str1));
        string str2 = bytes[15].ToString(StringTable.auo(1578));
        str1 = str1 + str2;
        string str3 = bytes[7].ToString(StringTable.auo(1578));
        str1 = str1 + str3 + StringTable.auo(60);
      }
      if (segment4)
      {
        str1 = str1 + cachedKey.Substring(15, 4) + StringTable.auo(60);
      }
      else
      {
        byte[] bytes = StringTable.aum(Encoding.Unicode.GetBytes(str1));
        string str2 = bytes[2].ToString(StringTable.auo(1578));
        str1 = str1 + str2;
        string str3 = bytes[14].ToString(StringTable.auo(1578));
        str1 = str1 + str3 + StringTable.auo(60);
      }
      if (segment5)
      {
        str1 = str1 + cachedKey.Substring(20, 4) + StringTable.auo(60);
      }
      else
      {
        byte[] bytes = StringTable.aum(Encoding.Unicode.GetBytes(str1));
        string str2 = bytes[1].ToString(StringTable.auo(1578));
        str1 = str1 + str2;
        string str3 = bytes[9].ToString(StringTable.auo(1578));
        str1 = str1 + str3 + StringTable.auo(60);
      }
      if (segment6)
      {
        // The sixth group takes the last four cached characters, and any characters beyond index
        // 28 are ignored.
        str1 += cachedKey.Substring(25, 4);
      }
      else
      {
        byte[] bytes = StringTable.aum(Encoding.Unicode.GetBytes(str1));
        string str2 = bytes[6].ToString(StringTable.auo(1578));
        str1 += str2;
        string str3 = bytes[8].ToString(StringTable.auo(1578));
        str1 += str3;
      }
      return str1;
    }

    /// <summary>
    /// Uses the same layout as BuildKeyFirst, but group 3 comes from GetMacAddress and group 5 from
    /// ReadHardwareId.
    /// </summary>
    internal static string BuildKeyThird(bool segment2, bool segment3, bool segment4, bool segment5, bool segment1, bool segment6, bool useCache)
    {
      // This builder follows the same locking and cache rules as the other two, but uses its own
      // cachedKeyThird field.
      lock (ActivationLicenseProvider.SyncRoot())
      {
        if (useCache && ActivationLicenseProvider.cachedKeyThird != null && ActivationLicenseProvider.cachedKeyThird.Length >= 29)
          return ActivationLicenseProvider.FormatCachedKey(ActivationLicenseProvider.cachedKeyThird, segment2, segment3, segment4, segment5, segment1, segment6);
        string str1 = "";
        if (segment1)
        {
          byte[] bytes = StringTable.aum(Encoding.Unicode.GetBytes(KeyLicenseProvider.GetBoardId()));
          string str2 = bytes[3].ToString(StringTable.auo(1578));
          str1 = str2;
          string str3 = bytes[11].ToString(StringTable.auo(1578));
          str1 = str1 + str3 + StringTable.auo(60);
        }
        else
          str1 = StringTable.auo(1586);
        if (segment2)
        {
          byte[] bytes = StringTable.aum(Encoding.Unicode.GetBytes(KeyLicenseProvider.GetProcessorId()));
          string str2 = bytes[3].ToString(StringTable.auo(1578));
          str1 += str2;
          string str3 = bytes[11].ToString(StringTable.auo(1578));
          str1 = str1 + str3 + StringTable.auo(60);
        }
        else
        {
          byte[] bytes = StringTable.aum(Encoding.Unicode.GetBytes(str1));
          string str2 = bytes[6].ToString(StringTable.auo(1578));
          str1 += str2;
          string str3 = bytes[7].ToString(StringTable.auo(1578));
          str1 = str1 + str3 + StringTable.auo(60);
        }
        if (segment3)
        {
          // The third group's source here is GetMacAddress. A cleared segment3 still falls back to
          // bytes 15 and 7 of the partial key.
          byte[] bytes = StringTable.aum(Encoding.Unicode.GetBytes(KeyLicenseProvider.GetMacAddress()));
          string str2 = bytes[3].ToString(StringTable.auo(1578));
          str1 = str1 + str2;
          string str3 = bytes[11].ToString(StringTable.auo(1578));
          str1 = str1 + str3 + StringTable.auo(60);
        }
        else
        {
          byte[] bytes = StringTable.aum(Encoding.Unicode.GetBytes(str1));
          string str2 = bytes[15].ToString(StringTable.auo(1578));
          str1 = str1 + str2;
          string str3 = bytes[7].ToString(StringTable.auo(1578));
          str1 = str1 + str3 + StringTable.auo(60);
        }
        if (segment4)
        {
          byte[] bytes = StringTable.aum(Encoding.Unicode.GetBytes(KeyLicenseProvider.GetBiosSerial()));
          string str2 = bytes[3].ToString(StringTable.auo(1578));
          str1 = str1 + str2;
          string str3 = bytes[11].ToString(StringTable.auo(1578));
          str1 = str1 + str3 + StringTable.auo(60);
        }
        else
        {
          byte[] bytes = StringTable.aum(Encoding.Unicode.GetBytes(str1));
          string str2 = bytes[2].ToString(StringTable.auo(1578));
          str1 = str1 + str2;
          string str3 = bytes[14].ToString(StringTable.auo(1578));
          str1 = str1 + str3 + StringTable.auo(60);
        }
        if (segment5)
        {
          // The fifth group's source here is ReadHardwareId. The same byte positions 3 and 11 are
          // kept from aum's output.
          byte[] bytes = StringTable.aum(Encoding.Unicode.GetBytes(ActivationLicenseProvider.ReadHardwareId()));
          string str2 = bytes[3].ToString(StringTable.auo(1578));
          str1 = str1 + str2;
          string str3 = bytes[11].ToString(StringTable.auo(1578));
          str1 = str1 + str3 + StringTable.auo(60);
        }
        else
        {
          byte[] bytes = StringTable.aum(Encoding.Unicode.GetBytes(str1));
          string str2 = bytes[1].ToString(StringTable.auo(1578));
          str1 = str1 + str2;
          string str3 = bytes[9].ToString(StringTable.auo(1578));
          str1 = str1 + str3 + StringTable.auo(60);
        }
        // The final group is appended without a separator. Callers comparing keys must match this
        // exact layout, including the fixed text used when segment1 is false.
        if (segment6)
        {
          byte[] bytes = StringTable.aum(Encoding.Unicode.GetBytes(KeyLicenseProvider.GetProductUuid()));
          string str2 = bytes[3].ToString(StringTable.auo(1578));
          str1 += str2;
          string str3 = bytes[11].ToString(StringTable.auo(1578));
          str1 += str3;
        }
        else
        {
          byte[] bytes = StringTable.aum(Encoding.Unicode.GetBytes(str1));
          string str2 = bytes[6].ToString(StringTable.auo(1578));
          str1 += str2;
          string str3 = bytes[8].ToString(StringTable.auo(1578));
          str1 += str3;
        }
        return str1;
      }
    }
  }
}
