using System.Collections.Generic;
using System.ServiceModel;
using LicenseLocation;
using LicenseStates;

namespace LicenseStates
{
	internal enum LicenseState
	{
		/// <summary>What GetLicense records when the licence is granted.</summary>
		Valid,
		Invalid,
		Revoked,
		Expired,
		ExpiredWithSave,
		ServerUnavailable,
		/// <summary>The activation server's heartbeat lapsed.</summary>
		ApJpkBikVga2BOhodRgS
	}
}

namespace LicenseLocation
{
	internal enum LicenseSource
	{
		HDD,
		ExternalAssembly
	}
}

namespace LicenseService
{
	/// <summary>
	/// The licence runtime's status holder: the current state, where the licence came from, the
	/// state reported for a disk or an assembly licence, and the days and runs used.
	/// </summary>
	internal class ProcessMonitor
	{
		internal delegate void ProcessEventHandler();

		internal static event ProcessEventHandler StateChanged;

		private static readonly ProcessMonitor current = new ProcessMonitor();

		internal bool JvisCnwvr4;

		internal LicenseState wWQswZY1BT;

		internal LicenseState DiskState;

		internal LicenseState AssemblyState;

		internal int DaysUsed;

		internal int Runs;

		internal bool LicenseLost;

		internal static ProcessMonitor CdmsTgALBe()
		{
			return current;
		}

		/// <summary>Licences here come from the disk: a licence file or the stored trial record.</summary>
		internal LicenseSource q0P7lA2b1t()
		{
			return LicenseSource.HDD;
		}

		internal void fim7wHIyJW(LicenseState state)
		{
			DiskState = state;
		}

		internal void B757KO2h7L(LicenseState state)
		{
			AssemblyState = state;
		}

		internal void o547WM8dZv(LicenseState state)
		{
			wWQswZY1BT = state;
		}

		internal LicenseState Bc678QEiAx()
		{
			return wWQswZY1BT;
		}

		internal void yUQ71hUIqy(int days)
		{
			DaysUsed = days;
		}

		internal void Pg29adIjoO(int runs)
		{
			Runs = runs;
		}

		internal static void NotifyExit()
		{
			ProcessEventHandler handler = StateChanged;
			if (handler != null)
			{
				handler();
			}
		}

		internal static void RJ6skwdIum()
		{
			current.LicenseLost = true;
		}

		internal static void rkLsgwaBI5(string name)
		{
			Licensing.ActivationLicenseProvider.CachedChannel.CloseById(name);
		}
	}
}

/// <summary>The activation operation of the floating licence server (WCF net.tcp).</summary>
[ServiceContract]
public interface IActivationService
{
	[OperationContract]
	byte[] Activate(byte[] request);
}

/// <summary>The licence-file key index, built once and shared by both licence readers.</summary>
internal static class LicenseCache
{
	internal static Dictionary<string, int> bhz;
}
