using System;
using System.IO;
using Licensing;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SchemaCompareProvider.Tests
{
  /// <summary>Empties the licence stores, and gives settings that show nothing and end nothing.</summary>
  internal static class TrialStores
  {
    internal static void Reset()
    {
      foreach (string name in new[] { ActivationLicenseProvider.DefaultFolder, ActivationLicenseProvider.SecondaryStoreName, App.Licensing.KeyLicenseProvider.BuildLicenseKey(false) })
      {
        Registry.CurrentUser.DeleteSubKeyTree(ActivationLicenseProvider.LicenseConstants.ConfigKey01 + name, false);
        File.Delete(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + ActivationLicenseProvider.LicenseConstants.ConfigKey04 + name);
      }
    }

    internal static ActivationLicenseProvider.ByteCipher Read()
    {
      ActivationLicenseProvider.ByteCipher record = null;
      ActivationLicenseProvider.ReadRegistryState(ref record, null, false);
      return record;
    }

    internal static ActivationLicenseProvider.ConfigEntry Quiet()
    {
      ActivationLicenseProvider.ConfigEntry settings = new ActivationLicenseProvider.ConfigEntry();
      settings.ShowStatus = false;
      settings.IsTerminated = false;
      settings.IsRemote = false;
      settings.IsActive = false;
      settings.IsUnlimited = false;
      settings.IsExportable = false;
      settings.IsBundled = false;
      settings.IsEnterprise = false;
      return settings;
    }
  }
}
