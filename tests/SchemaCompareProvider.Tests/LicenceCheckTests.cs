using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using Licensing;
using LicenseStates;
using Microsoft.Win32;
using Xunit;

namespace SchemaCompareProvider.Tests
{
  public class LicenceCheckTests : IDisposable
  {
    private readonly ActivationLicenseProvider provider = new ActivationLicenseProvider();
    private readonly LicenseService.ProcessMonitor monitor = LicenseService.ProcessMonitor.CdmsTgALBe();

    public LicenceCheckTests()
    {
      TrialStores.Reset();
    }

    public void Dispose()
    {
      TrialStores.Reset();
    }

    [Fact]
    public void StoredRecordReadsBackWithItsFields()
    {
      ActivationLicenseProvider.ByteCipher record = new ActivationLicenseProvider.ByteCipher();
      record.TrialDays = 30;
      record.GraceDays = 5;
      record.Version = 3;
      record.FeatureMask = 7;
      record.ExpiresOn = new DateTime(2027, 2, 3, 4, 5, 0);
      record.IsValid = false;
      record.Company = "company";
      string text = record.Serialize(ActivationLicenseProvider.CipherKey, ActivationLicenseProvider.CipherIv);

      ActivationLicenseProvider.ByteCipher read = new ActivationLicenseProvider.ByteCipher();
      Assert.True(read.DecryptAndParse(text, ActivationLicenseProvider.CipherKey, ActivationLicenseProvider.CipherIv));
      Assert.Equal(new object[] { 30, 5, 3, 7UL, new DateTime(2027, 2, 3, 4, 5, 0), false, "company" },
        new object[] { read.TrialDays, read.GraceDays, read.Version, read.FeatureMask, read.ExpiresOn, read.IsValid, read.Company });
    }

    [Fact]
    public void TrialIsGrantedAndCountsEachRunInTheStoredRecord()
    {
      Assert.NotNull(provider.GetLicense(typeof(LicenceCheckTests), null, true, TrialStores.Quiet()));
      Assert.Equal(1, TrialStores.Read().GraceDays);

      Assert.NotNull(provider.GetLicense(typeof(LicenceCheckTests), null, true, TrialStores.Quiet()));
      Assert.Equal(2, TrialStores.Read().GraceDays);
      Assert.Equal(LicenseState.Valid, monitor.Bc678QEiAx());
    }

    [Fact]
    public void LicenceFileWithBadSignatureIsRefused()
    {
      string file = Path.Combine(Path.GetDirectoryName(typeof(LicenceCheckTests).Assembly.Location), typeof(LicenceCheckTests).FullName + ".lic");
      File.WriteAllBytes(file, new byte[] { 4, 0, 0, 0, 1, 2, 3, 4, 5, 6, 7, 8 });
      try
      {
        Assert.Throws<LicenseException>(() => provider.GetLicense(typeof(LicenceCheckTests), null, true, TrialStores.Quiet()));
        Assert.Equal(LicenseState.Invalid, monitor.Bc678QEiAx());
      }
      finally
      {
        File.Delete(file);
      }
    }

    [Theory]
    [InlineData("date", false, true)]
    [InlineData("days", false, true)]
    [InlineData("runs", false, true)]
    [InlineData("runs", true, false)]
    public void ReachedTrialLimitRefusesUnlessOtherLimitsMustBeReachedToo(string limit, bool anonymous, bool refused)
    {
      ActivationLicenseProvider.ConfigEntry settings = TrialStores.Quiet();
      settings.IsAnonymous = anonymous;
      ActivationLicenseProvider.ByteCipher record = new ActivationLicenseProvider.ByteCipher();
      if (limit == "date")
      {
        settings.ExpiryDate = DateTime.Now.AddDays(-1);
      }
      if (limit == "days")
      {
        record.Version = 5;
        settings.GraceDayLimit = 4;
      }
      if (limit == "runs")
      {
        settings.CheckIntervalMinutes = 1;
      }
      ActivationLicenseProvider.RegisterLicense(ref record, null, false, null);

      License license = provider.GetLicense(typeof(LicenceCheckTests), null, false, settings);

      Assert.Equal(refused, license == null);
      Assert.Equal(refused ? LicenseState.Expired : LicenseState.Valid, monitor.Bc678QEiAx());
    }

    [Theory]
    [InlineData(-3, 3)]
    [InlineData(3, 0)]
    public void DaysAreCountedOnlyWhenTheClockMovesForward(int lastCheckedDaysFromNow, int daysCounted)
    {
      ActivationLicenseProvider.ByteCipher record = new ActivationLicenseProvider.ByteCipher();
      record.LastCheckedOn = DateTime.Now.AddDays(lastCheckedDaysFromNow);
      ActivationLicenseProvider.RegisterLicense(ref record, null, false, null);

      Assert.NotNull(provider.GetLicense(typeof(LicenceCheckTests), null, false, TrialStores.Quiet()));

      ActivationLicenseProvider.ByteCipher stored = TrialStores.Read();
      Assert.Equal(record.Version + daysCounted, stored.Version);
      Assert.True(Math.Abs((stored.LastCheckedOn - DateTime.Now).TotalMinutes) < 2);
    }

    [Fact]
    public void RecordThatDoesNotDecryptIsSkipped()
    {
      using (RegistryKey key = Registry.CurrentUser.CreateSubKey(ActivationLicenseProvider.LicenseConstants.ConfigKey01 + ActivationLicenseProvider.DefaultFolder))
      {
        key.SetValue("", Convert.ToBase64String(new byte[32]));
      }

      Assert.NotNull(provider.GetLicense(typeof(LicenceCheckTests), null, false, TrialStores.Quiet()));
      Assert.Equal(1, TrialStores.Read().GraceDays);
    }

    [Fact]
    public void KeyBuilderUsesTheCachedKey()
    {
      FieldInfo field = typeof(ActivationLicenseProvider).GetField("cachedKeyThird", BindingFlags.NonPublic | BindingFlags.Static);
      object saved = field.GetValue(null);
      field.SetValue(null, "AAAA-BBBB-CCCC-DDDD-EEEE-FFFF");
      try
      {
        Assert.Equal(ActivationLicenseProvider.FormatCachedKey("AAAA-BBBB-CCCC-DDDD-EEEE-FFFF", true, true, true, true, true, true),
          ActivationLicenseProvider.BuildKeyThird(true, true, true, true, true, true, true));
      }
      finally
      {
        field.SetValue(null, saved);
      }
    }
  }
}
