using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using Licensing;
using LicenseServers;
using LicenseStates;
using Xunit;

namespace SchemaCompareProvider.Tests
{
  public class ServerTests
  {
    private readonly LicenseService.ProcessMonitor monitor = LicenseService.ProcessMonitor.CdmsTgALBe();

    private static int FreePort()
    {
      TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
      listener.Start();
      int port = ((IPEndPoint)listener.LocalEndpoint).Port;
      listener.Stop();
      return port;
    }

    [Fact]
    public void ActivationServerThatDoesNotAnswerLeavesTheLicenceInvalid()
    {
      ActivationLicenseProvider.ConfigEntry li = TrialStores.Quiet();
      li.PrimaryContact = "http://127.0.0.1:" + FreePort() + "/";
      LicenseState state = LicenseState.Valid;

      Assert.False(ActivationLicenseProvider.TryValidateLicense(ActivationLicenseProvider.CipherKey, ActivationLicenseProvider.CipherIv, new byte[0], li, li, ref state, true));
      Assert.Equal(LicenseState.Invalid, state);
    }

    [Fact]
    public void FloatingLicenceServerRefusalRevokesTheLicence()
    {
      int port = FreePort();
      ServiceHost host = FloatingLicenseService.Start(port);
      try
      {
        ActivationLicenseProvider.ConfigEntry li = TrialStores.Quiet();
        li.SecondaryContact = "net.tcp://127.0.0.1:" + port + "/Activation";
        LicenseState state = LicenseState.Valid;
        string instance;

        Assert.False(ActivationLicenseProvider.TryValidateRemote(ActivationLicenseProvider.CipherKey, ActivationLicenseProvider.CipherIv, li, li, ref state, true, false, out instance, SecurityMode.None, null));
        Assert.Equal(LicenseState.Revoked, state);
      }
      finally
      {
        host.Close();
      }
    }

    [Fact]
    public void LapsedActivationSessionStopsAndRecordsTheLapse()
    {
      monitor.DiskState = LicenseState.Valid;
      monitor.LicenseLost = false;
      ActivationLicenseProvider.ActiveSession session = new ActivationLicenseProvider.ActiveSession(1, new byte[0], Guid.NewGuid(), 0, "http://127.0.0.1:" + FreePort() + "/", 60, TrialStores.Quiet());
      ActivationLicenseProvider.ActiveSession.Current = session;
      session.timer = new Timer(session.CheckHeartbeat, null, Timeout.Infinite, Timeout.Infinite);
      Thread.Sleep(20);

      session.CheckHeartbeat(null);

      Assert.Null(session.timer);
      Assert.Null(ActivationLicenseProvider.ActiveSession.Current);
      Assert.Equal(LicenseState.ApJpkBikVga2BOhodRgS, monitor.DiskState);
      Assert.True(monitor.LicenseLost);
    }

    [Fact]
    public void LapsedFloatingSessionStopsAndIsDropped()
    {
      monitor.DiskState = LicenseState.Valid;
      ActivationLicenseProvider.CachedChannel channel = new ActivationLicenseProvider.CachedChannel(1, new byte[0], Guid.NewGuid(), 0, "net.tcp://127.0.0.1:" + FreePort() + "/Activation", 60, TrialStores.Quiet(), null, null);
      ActivationLicenseProvider.CachedChannel.Register(channel.ServerName, channel);
      channel.ExpiryTimer = new Timer(channel.Validate, null, Timeout.Infinite, Timeout.Infinite);
      Thread.Sleep(20);

      channel.Validate(null);

      Assert.Null(channel.ExpiryTimer);
      Assert.Equal(0, ActivationLicenseProvider.CachedChannel.GetCachedCount());
      Assert.Equal(LicenseState.ServerUnavailable, monitor.DiskState);
    }
  }
}
