/*
 * Decides whether the byte array it is given carries a valid license, returning true only when
 * KeyLicenseProvider.VerifySignature accepts it. On first use it reads an embedded resource,
 * decrypts it with the algorithm from CryptoHelper in CBC mode, and parses it into the static
 * CachedLicense, which later calls reuse. The caller's bytes are then split into a length-prefixed
 * first part (bid) and the remaining payload (data), and both are checked against the cached data.
 * Any exception in either stage yields false.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using System.Security.Cryptography;
using System.Management;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace App.Licensing
{
#pragma warning disable
    internal partial class KeyLicenseProvider : LicenseProvider
    {
    internal partial class LicenseVerifier
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool VerifyLicense(byte[] c)
            {
                bool result;
                try
                {
                    try
                    {
                        // Loading runs only while CachedLicense is null, so once it has been
                        // assigned, later calls skip the resource read and decryption.
                        if (CachedLicense == null)
                        {
                            // The resource is taken from the assembly that defines the type
                            // resolved by the handle, not from the calling assembly.
                            BinaryReader binaryReader = new BinaryReader(Type.GetTypeFromHandle(at.TypeHandleResolver.e53w34m968awCm9P85taUZe(33554599)).Assembly.GetManifestResourceStream(bx.CryptoHelper.ayf(6606)));
                            binaryReader.BaseStream.Position = 0L;
                            byte[] buf = binaryReader.ReadBytes((int)binaryReader.BaseStream.Length);
                            // Placeholder key (32 bytes).
                            byte[] array = new byte[32];
                            // Placeholder initialization vector (16 bytes).
                            byte[] array2 = new byte[16];
                            SymmetricAlgorithm symmetricAlgorithm = bx.CryptoHelper.ayc();
                            symmetricAlgorithm.Mode = CipherMode.CBC;
                            ICryptoTransform transform = symmetricAlgorithm.CreateDecryptor(array, array2);
                            MemoryStream memoryStream = new MemoryStream();
                            CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
                            cryptoStream.Write(buf, 0, buf.Length);
                            // FlushFinalBlock decrypts the last block and strips padding according
                            // to the algorithm's Padding setting, so array3 holds only plaintext.
                            cryptoStream.FlushFinalBlock();
                            byte[] array3 = memoryStream.ToArray();
                            memoryStream.Close();
                            cryptoStream.Close();
                            binaryReader.Close();
                            // CachedLicense is assigned here, before any blob is parsed.
                            CachedLicense = new KeyLicenseProvider.LicenseData(1024);
                            // num is the read cursor that ReadPrefixedBytes advances through array3, so the
                            // reads must stay in this order.
                            int num = 0;
                            CachedLicense.F6fs2bPERM = new KeyLicenseProvider.LicenseBlob(ReadPrefixedBytes(ref num, array3));
                            CachedLicense.Wp7sl3yHt9 = new KeyLicenseProvider.LicenseBlob(ReadPrefixedBytes(ref num, array3));
                            // The first two blobs are always read; the other six only when more
                            // than one byte follows them. For example, with a 100-byte array3, num
                            // 98 reads them and num 99 skips them.
                            if (num < array3.Length - 1)
                            {
                                CachedLicense.T4Cs6C5mSJ = new KeyLicenseProvider.LicenseBlob(ReadPrefixedBytes(ref num, array3));
                                CachedLicense.n4lsXkSEOQ = new KeyLicenseProvider.LicenseBlob(ReadPrefixedBytes(ref num, array3));
                                CachedLicense.JWLs5VVWiW = new KeyLicenseProvider.LicenseBlob(ReadPrefixedBytes(ref num, array3));
                                CachedLicense.twusG5nDwU = new KeyLicenseProvider.LicenseBlob(ReadPrefixedBytes(ref num, array3));
                                CachedLicense.bqfsTBp2oW = new KeyLicenseProvider.LicenseBlob(ReadPrefixedBytes(ref num, array3));
                                CachedLicense.LIvsHFMDMb = new KeyLicenseProvider.LicenseBlob(ReadPrefixedBytes(ref num, array3));
                            }
                        }
                    }
                    catch
                    {
                    }
                    // This point is reached even when loading failed, so VerifySignature can
                    // receive a CachedLicense that is null.
                    if (c == null)
                    {
                        result = false;
                    }
                    else
                    {
                        MemoryStream memoryStream2 = new MemoryStream(c);
                        BinaryReader binaryReader2 = new BinaryReader(memoryStream2);
                        memoryStream2.Position = 0L;
                        // Expected layout of c is a 4-byte little-endian Int32 length n, then n
                        // bytes of bid, then the payload. For example, 110 bytes with n = 6 give a
                        // 6-byte bid and 110 - 4 - 6 = 100 bytes of data.
                        byte[] bid = binaryReader2.ReadBytes(binaryReader2.ReadInt32());
                        byte[] data = binaryReader2.ReadBytes((int)(memoryStream2.Length - 4L - (long)bid.Length));
                        binaryReader2.Close();
                        result = KeyLicenseProvider.VerifySignature(CachedLicense, data, bid);
                    }
                }
                catch
                {
                    // Malformed input, such as a negative length prefix that makes ReadBytes
                    // throw, ends here as false.
                    result = false;
                }
                return result;
            }
        }
}
#pragma warning restore
}
