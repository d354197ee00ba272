// Stand-in for the protection tool's helpers that the licence code calls (namespaces bx, cd, at,
// dd). The tool's string table and type-token table are not part of this source: every string id
// gives "" and every token an empty handle. The hash and the cipher factory are real, because the
// stored record format needs them.
using System;
using System.Reflection;
using System.Security.Cryptography;

namespace cd
{
  public static class StringTable
  {
    /// <summary>The hidden-string table is not shipped, so no id is decoded.</summary>
    public static string auo(int id)
    {
      return "";
    }

    /// <summary>MD5 of the given bytes (16 bytes).</summary>
    public static byte[] aum(byte[] data)
    {
      using (MD5 md5 = MD5.Create())
      {
        return md5.ComputeHash(data);
      }
    }

    /// <summary>Rijndael with a 256-bit key and a 128-bit block.</summary>
    public static SymmetricAlgorithm CreateCipher()
    {
      RijndaelManaged cipher = new RijndaelManaged();
      cipher.KeySize = 256;
      cipher.BlockSize = 128;
      return cipher;
    }

    public static string GetString(int id) { return auo(id); }

    public static byte[] Transform(byte[] data) { return aum(data); }

    public static SymmetricAlgorithm aul() { return CreateCipher(); }

    public static string GetAssemblyLocation(Assembly assembly)
    {
      return assembly.Location;
    }
  }
}

namespace bx
{
  public static class CryptoHelper
  {
    public static string ayf(int id) { return cd.StringTable.auo(id); }

    public static byte[] ayd(byte[] data) { return cd.StringTable.aum(data); }

    public static SymmetricAlgorithm ayc() { return cd.StringTable.CreateCipher(); }
  }
}

namespace at
{
  public static class TypeHandleResolver
  {
    /// <summary>The type-token table is not shipped, so every token gives an empty handle.</summary>
    public static RuntimeTypeHandle e53w34m968awCm9P85taUZe(int token)
    {
      return default(RuntimeTypeHandle);
    }
  }
}

namespace dd
{
  public static class RuntimeGuard
  {
    /// <summary>The tool's runtime guard hook; it does nothing here.</summary>
    public static void SLV0fFIsptsZtjvFft17()
    {
    }
  }
}
