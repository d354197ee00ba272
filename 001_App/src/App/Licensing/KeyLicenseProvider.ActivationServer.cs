using bx;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using Licensing;

namespace App.Licensing
{
	internal partial class KeyLicenseProvider : LicenseProvider
	{
		internal partial class LicenseVerifier
		{
			private static readonly int[] KeyIds = new int[] {
				6682, 6726, 6760, 6802, 6830, 6850, 6872, 6894, 6920, 6948,
				6958, 6968, 6980, 6988, 7012, 7038, 7064, 7074, 7096, 7124,
				7144, 7174, 7208, 7242, 7266, 7310, 7342, 7380, 7412, 7456,
				7488, 7532, 7556, 7592, 7610, 7640, 7664, 7700, 7722, 7756,
				7772, 7820, 7874, 7900, 7934, 7982, 8008, 8034, 8072, 8118,
				8154, 8184, 8208, 8248, 8288, 8332, 8364, 8402, 8440, 8490,
				8548, 8596, 8638, 8674, 8726, 8782, 8834, 8878, 8908, 8952,
				8996, 9022
			};

			internal bool ReadLicenseBlob(byte[] blob)
			{
				try {
					MemoryStream stream = new MemoryStream(blob);
					BinaryReader reader = new BinaryReader(stream);
					stream.Position = 0;
					byte[] signature = reader.ReadBytes(reader.ReadInt32());
					byte[] content = reader.ReadBytes((int)(stream.Length - 4 - signature.Length));
					reader.Close();
					string text = Encoding.Unicode.GetString(content, 0, content.Length);
					Entries.Clear();
					ActivationCache.Clear();
					string[] parts = text.Split(new char[1] {'|'});
					bool found = false;

					for (int i = 0; i < parts.Length / 2; i++) {
						if (LicenseCache.bhz == null) {
							Dictionary<string, int> keyIndex = new Dictionary<string, int>(KeyIds.Length);

							for (int k = 0; k < KeyIds.Length; k++) {
								keyIndex.Add(CryptoHelper.ayf(KeyIds[k]), k);
							}

							LicenseCache.bhz = keyIndex;
						}

						int index;

						if (!LicenseCache.bhz.TryGetValue(parts[i * 2], out index)) {
							continue;
						}

						switch (index) {
						case 0:
							AllowClockRollback = (ParseBool(parts[i * 2 + 1]));
							found = true;
							continue;
						case 1:
							AllowVirtualMachines = (ParseBool(parts[i * 2 + 1]));
							found = true;
							continue;
						case 2:
							Edition = (DecodeString(parts[i * 2 + 1]));
							found = true;
							continue;
						case 3:
							EditionAlias = (DecodeString(parts[i * 2 + 1]));
							found = true;
							continue;
						case 4:
							ShowReminder = (ParseBool(parts[i * 2 + 1]));
							found = true;
							continue;
						case 5:
							AllowOffline = (ParseBool(parts[i * 2 + 1]));
							found = true;
							continue;
						case 6:
							AllowTrial = (ParseBool(parts[i * 2 + 1]));
							found = true;
							continue;
						case 7:
							AllowNetworkCheck = (ParseBool(parts[i * 2 + 1]));
							found = true;
							continue;
						case 8:
							AllowExport = (ParseBool(parts[i * 2 + 1]));
							found = true;
							continue;
						case 9:
							CanPrint = (ParseBool(parts[i * 2 + 1]));
							continue;
						case 10:
							CanExport = (ParseBool(parts[i * 2 + 1]));
							continue;
						case 11:
							CanEdit = (ParseBool(parts[i * 2 + 1]));
							continue;
						case 12:
							CanShare = (ParseBool(parts[i * 2 + 1]));
							continue;
						case 13:
							AllowOverride = (ParseBool(parts[i * 2 + 1]));
							found = true;
							continue;
						case 14:
							AllowDebugger = (ParseBool(parts[i * 2 + 1]));
							found = true;
							continue;
						case 15:
							Owner = (DecodeString(parts[i * 2 + 1]));
							found = true;
							continue;
						case 16:
							IsDemo = (ParseBool(parts[i * 2 + 1]));
							continue;
						case 17:
							HasSupport = (ParseBool(parts[i * 2 + 1]));
							found = true;
							continue;
						case 18:
							IsHidden = (ParseBool(parts[i * 2 + 1]));
							found = true;
							continue;
						case 19:
							IsSigned = (ParseBool(parts[i * 2 + 1]));
							found = true;
							continue;
						case 20:
							Banner = (DecodeString(parts[i * 2 + 1]));
							found = true;
							continue;
						case 21:
							IsTimeLimited = (ParseBool(parts[i * 2 + 1]));
							found = true;
							continue;
						case 22:
							MaxUsers = (ParseInt(parts[i * 2 + 1]));
							found = true;
							continue;
						case 23:
							DefaultVersionTag = (DecodeString(parts[i * 2 + 1]));
							found = true;
							continue;
						case 24:
							MaxInstances = (ParseInt(parts[i * 2 + 1]));
							found = true;
							continue;
						case 25:
							MaxDays = (ParseInt(parts[i * 2 + 1]));
							found = true;
							continue;
						case 26:
							AllowRetry = (ParseBool(parts[i * 2 + 1]));
							found = true;
							continue;
						case 27:
							AllowFallbackKey = (ParseBool(parts[i * 2 + 1]));
							found = true;
							continue;
						case 28:
							CacheMinutes = (ParseInt(parts[i * 2 + 1]));
							found = true;
							continue;
						case 29:
							UseFallbackServer = (ParseBool(parts[i * 2 + 1]));
							found = true;
							continue;
						case 30:
							ExpiresAt = (ParseDateTime(parts[i * 2 + 1]));
							found = true;
							continue;
						case 31:
							AllowPreviewFeatures = (ParseBool(parts[i * 2 + 1]));
							found = true;
							continue;
						case 32:
							Quota = (ParseInt(parts[i * 2 + 1]));
							found = true;
							continue;
						case 33:
							AllowProxy = (ParseBool(parts[i * 2 + 1]));
							found = true;
							continue;
						case 34:
							ReconnectAttempts = (ParseInt(parts[i * 2 + 1]));
							found = true;
							continue;
						case 35:
							AllowCustomHeaders = (ParseBool(parts[i * 2 + 1]));
							found = true;
							continue;
						case 36:
							PollIntervalSeconds = (ParseInt(parts[i * 2 + 1]));
							found = true;
							continue;
						case 37:
							AllowBetaChannel = (ParseBool(parts[i * 2 + 1]));
							found = true;
							continue;
						case 38:
							Revision = (ParseInt(parts[i * 2 + 1]));
							found = true;
							continue;
						case 39:
							AllowLegacyKeys = (ParseBool(parts[i * 2 + 1]));
							found = true;
							continue;
						case 40:
							AllowSecondaryServer = (ParseBool(parts[i * 2 + 1]));
							found = true;
							continue;
						case 41:
							CheckSystemTime = (ParseBool(parts[i * 2 + 1]));
							found = true;
							continue;
						case 42:
							HasAddOn = (ParseBool(parts[i * 2 + 1]));
							found = true;
							continue;
						case 43:
							NotifyOnFailure = (ParseBool(parts[i * 2 + 1]));
							found = true;
							continue;
						case 44:
							IsReadOnly = (ParseBool(parts[i * 2 + 1]));
							found = true;
							continue;
						case 45:
							AllowMultiSeat = (ParseBool(parts[i * 2 + 1]));
							continue;
						case 46:
							AllowRemote = (ParseBool(parts[i * 2 + 1]));
							continue;
						case 47:
							AllowOfflineActivation = (ParseBool(parts[i * 2 + 1]));
							found = true;
							found = true;
							continue;
						case 48:
							CheckProcessList = (ParseBool(parts[i * 2 + 1]));
							found = true;
							continue;
						case 49:
							IsAudited = (ParseBool(parts[i * 2 + 1]));
							found = true;
							continue;
						case 50:
							HasLogging = (ParseBool(parts[i * 2 + 1]));
							found = true;
							continue;
						case 51:
							AllowPortableUse = (ParseBool(parts[i * 2 + 1]));
							found = true;
							continue;
						case 52:
							AllowsSync = (ParseBool(parts[i * 2 + 1]));
							found = true;
							continue;
						case 53:
							EnableBackup = (ParseBool(parts[i * 2 + 1]));
							found = true;
							continue;
						case 54:
							EnableWatermark = (ParseBool(parts[i * 2 + 1]));
							found = true;
							continue;
						case 55:
							AllowRemoteDisable = (ParseBool(parts[i * 2 + 1]));
							found = true;
							continue;
						case 56:
							ApiUrl = (DecodeString(parts[i * 2 + 1]));
							found = true;
							continue;
						case 57:
							ApiPath = (DecodeString(parts[i * 2 + 1]));
							found = true;
							continue;
						case 58:
							ActivationUrl = (DecodeString(parts[i * 2 + 1]));
							found = true;
							continue;
						case 59:
							DeactivationUrl = (DecodeString(parts[i * 2 + 1]));
							continue;
						case 60:
							HelpUrl = (DecodeString(parts[i * 2 + 1]));
							continue;
						case 61:
							ContactEmail = (DecodeString(parts[i * 2 + 1]));
							continue;
						case 62:
							TrialMessage = (DecodeString(parts[i * 2 + 1]));
							continue;
						case 63:
							ExpiredMessage = (DecodeString(parts[i * 2 + 1]));
							continue;
						case 64:
							MessageText = (DecodeString(parts[i * 2 + 1]));
							continue;
						case 65:
							LicenseeName = (DecodeString(parts[i * 2 + 1]));
							continue;
						case 66:
							ErrorMessage = (DecodeString(parts[i * 2 + 1]));
							continue;
						case 67:
							AllowRenewal = (ParseBool(parts[i * 2 + 1]));
							continue;
						case 68:
							RenewalDays = (ParseInt(parts[i * 2 + 1]));
							continue;
						case 69:
							Endpoint = (DecodeString(parts[i * 2 + 1]));
							found = true;
							continue;
						case 70:
							Checksum = (DecodeString(parts[i * 2 + 1]));
							found = true;
							continue;
						case 71:
							break;
						default:
							continue;
						}
						found = true;
						string nested = DecodeString(parts[i * 2 + 1]);
						string[] pairs = nested.Split(new char[1] {'|'});

						for (int j = 0; j < pairs.Length / 2; j++) {
							ActivationCache.Add(pairs[j * 2].Replace(CryptoHelper.ayf(9052), CryptoHelper.ayf(4064)), pairs[j * 2 + 1].Replace(CryptoHelper.ayf(9052), CryptoHelper.ayf(4064)));
						}
					}

					if (!found) {
						return false;
					}
					
					if (AllowFallbackKey || UseFallbackServer || AllowPreviewFeatures || AllowProxy || AllowCustomHeaders || AllowBetaChannel) {
						AllowLegacyKeys = false;
					}

					if (ShowReminder) {
						Edition = EditionAlias;
					}
				} catch {
					return false;
				}

				return true;
			}

			internal bool ParseBool(string value)
			{
				return value == CryptoHelper.ayf(296);
			}

			internal int ParseInt(string value)
			{
				return Convert.ToInt32(value);
			}

			internal string DecodeString(string value)
			{
				if (value.Length != 0) {
					byte[] bytes = Convert.FromBase64String(value);
					return Encoding.Unicode.GetString(bytes, 0, bytes.Length).Trim();
				}

				return "";
			}

			internal DateTime ParseDateTime(string value)
			{
				string year = value.Substring(0, 4);
				string month = value.Substring(4, 2);
				string day = value.Substring(6, 2);
				string hour = CryptoHelper.ayf(4048);
				string minute = CryptoHelper.ayf(296);

				if (value.Length > 8) {
					hour = value.Substring(8, 2);
					minute = value.Substring(10, 2);
				}

				bool isUtc = value.EndsWith(CryptoHelper.ayf(4054));

				if (isUtc) {
					return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0, DateTimeKind.Utc).ToLocalTime();
				} else {
					return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0, DateTimeKind.Unspecified);
				}
			}

			internal static bool ReturnTrue()
			{
				return true;
			}

			internal static bool ReturnFalse()
			{
				return false;
			}
		}

		internal class ActivationProxy
		{
			private object client;

			public ActivationProxy(string url)
			{
				client = new ActivationService(url);
			}

			public byte[] Activate2(byte[] request)
			{
				return ((ActivationService)client).Activate(request);
			}
		}

		[DebuggerStepThrough()]
		[DesignerCategory("code")]
		[WebServiceBinding(Name = "ActivationServiceSoap", Namespace = "http://tempuri.org/")]
		[GeneratedCode("wsdl", "2.0.50727.42")]
		internal class ActivationService : SoapHttpClientProtocol
		{
			private SendOrPostCallback activateOperationCompleted;

			public ActivationService(string url)
			{
				this.Url = url;
			}

			public event h0r6sE1kIifAkJaIpB ActivateCompleted;
			[SoapDocumentMethod("http://tempuri.org/Activate", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
			[return: XmlElement(DataType = "base64Binary")]
			public byte[] Activate([XmlElement(DataType = "base64Binary")] byte[] license)
			{
				object[] results = this.Invoke(CryptoHelper.ayf(9068), new object[1] {license});
				return ((byte[])(results[0]));
			}

			public IAsyncResult BeginActivate(byte[] license, AsyncCallback callback, object asyncState)
			{
				return this.BeginInvoke(CryptoHelper.ayf(9068), new object[1] {license}, callback, asyncState);
			}

			public byte[] EndActivate(IAsyncResult asyncResult)
			{
				object[] results = this.EndInvoke(asyncResult);
				return ((byte[])(results[0]));
			}

			public void ActivateAsync(byte[] license)
			{
				this.ActivateAsync(license, null);
			}

			public void ActivateAsync(byte[] license, object userState)
			{
				if ((activateOperationCompleted == null)) {
					activateOperationCompleted = new SendOrPostCallback(this.OnActivateOperationCompleted);
				}

				this.InvokeAsync(CryptoHelper.ayf(9068), new object[1] {license}, activateOperationCompleted, userState);
			}

			private void OnActivateOperationCompleted(object arg)
			{
				if ((ActivateCompleted != null)) {
					InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
					ActivateCompleted(this, new ActivateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
				}
			}

			public void CancelActivateAsync(object userState)
			{
				this.CancelAsync(userState);
			}
		}

		[DesignerCategory("code")]
		[GeneratedCode("wsdl", "2.0.50727.42")]
		[DebuggerStepThrough()]
		internal class ActivateCompletedEventArgs : AsyncCompletedEventArgs
		{
			private object[] results;
			internal ActivateCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
			{
				this.results = results;
			}

			public byte[] Result
			{
				get
				{
					RaiseExceptionIfNecessary();
					return ((byte[])(results[0]));
				}
			}
		}

		#region licensing

		private class ExpiryTimerGuard
		{
			static internal Timer ExpiryTimer;
			static private bool checkDone = false;
			static private object syncRoot = new object();

			static internal void OnExpiryTimer(object state)
			{
				lock (syncRoot) {
					if (!checkDone && ActivationLicenseProvider.eventUnsubscribed) {
						checkDone = true;
						ActivationLicenseProvider.RefreshLicenseState(true);
						DisposeTimer();
					}
				}
			}

			public static void DisposeTimer()
			{
				if (ExpiryTimer != null) {
					ExpiryTimer.Dispose();
				}

				ExpiryTimer = null;
			}
		}

		internal class LicenseMonitor
		{
			static internal LicenseMonitor Current; // =null
			internal Timer CheckTimer;
			private ulong licenseId;
			private byte[] payload;
			private int offlineGraceSeconds;
			private string serverUrl;
			private DateTime lastVerified;
			private System.Guid installationId;
			private int heartbeatInterval;
			private LicenseVerifier licenseData;

			static internal void HandleLicenseFailure(LicenseVerifier license)
			{
				if (license.EnableWatermark) {
					string message = license.MessageText;

					if (license.NotifyOnFailure) {
						if (ActivationLicenseProvider.UsesTimer) {
							RestartTimerHandler.RestartTimer = new Timer(new TimerCallback(new RestartTimerHandler().OnRestartTimer), null, ActivationLicenseProvider.TimerDueTime, 30000);
						}

						try {
							ActivationLicenseProvider.EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
						} catch {
						}
					}

					ShowMessage(message);
				}

				LicenseService.ProcessMonitor.NotifyExit();

				if (license.NotifyOnFailure) {
					try {
						ActivationLicenseProvider.TerminateProcess(ActivationLicenseProvider.GetCurrentProcess(), 1);
					} catch {
					}
				}
			}

			public LicenseMonitor(ulong licenseId, byte[] payload, Guid installationId, int offlineGraceSeconds, string serverUrl, int heartbeatInterval, LicenseVerifier licenseData)
			{
				this.licenseId = licenseId;
				this.payload = payload;
				this.installationId = installationId;
				this.offlineGraceSeconds = offlineGraceSeconds;
				this.serverUrl = serverUrl;
				this.heartbeatInterval = heartbeatInterval;
				this.licenseData = licenseData;
				lastVerified = DateTime.Now;
			}

			public void StopChecks()
			{
				if (CheckTimer != null) {
					try {
						CheckTimer.Change(-1, -1);
						CheckTimer.Dispose();
						CheckTimer = null;
					} catch {
					}
				}

				Current = null;
			}

			internal void VerifyOnline()
			{
				try {
					byte[] idBytes = BitConverter.GetBytes(licenseId);
					RandomNumberGenerator random = RandomNumberGenerator.Create();
					byte[] nonce = new byte[8];
					random.GetBytes(nonce);
					byte[] request = new byte[33 + payload.Length];
					request[0] = 2;
					Array.Copy(idBytes, 0, request, 1, 8);
					Array.Copy(nonce, 0, request, 9, 8);
					Array.Copy(installationId.ToByteArray(), 0, request, 17, 16);
					Array.Copy(payload, 0, request, 33, payload.Length);
					ActivationProxy proxy = new ActivationProxy(serverUrl);
					byte[] response = proxy.Activate2(request);

					if (response != null && response.Length >= 8) {
						byte[] decrypted = new byte[0];
						SymmetricAlgorithm algorithm = CryptoHelper.ayc();
						algorithm.Mode = CipherMode.CBC;
						ICryptoTransform decryptor = algorithm.CreateDecryptor(ActivationLicenseProvider.CipherKey, ActivationLicenseProvider.CipherIv);
						MemoryStream output = new MemoryStream();
						CryptoStream cryptoStream = new CryptoStream(output, decryptor, CryptoStreamMode.Write);
						cryptoStream.Write(response, 0, response.Length);
						cryptoStream.FlushFinalBlock();
						decrypted = output.ToArray();
						output.Close();
						cryptoStream.Close();

						if (decrypted != null && decrypted.Length == 8 && ActivationLicenseProvider.BytesMatchAt(decrypted, nonce, 0, 0, 8)) {
							lastVerified = DateTime.Now;
						}
					}
				} catch {
				}
			}

			internal void CheckLicense(object state)
			{
				if ((DateTime.Now - lastVerified).TotalSeconds > offlineGraceSeconds) {
					if (LicenseService.ProcessMonitor.CdmsTgALBe().JvisCnwvr4) {
						LicenseService.ProcessMonitor.CdmsTgALBe().wWQswZY1BT = LicenseStates.LicenseState.ApJpkBikVga2BOhodRgS;
					} else {
						if (LicenseService.ProcessMonitor.CdmsTgALBe().q0P7lA2b1t() == LicenseLocation.LicenseSource.HDD) {
							LicenseService.ProcessMonitor.CdmsTgALBe().fim7wHIyJW(LicenseStates.LicenseState.ApJpkBikVga2BOhodRgS);
						}

						if (LicenseService.ProcessMonitor.CdmsTgALBe().q0P7lA2b1t() == LicenseLocation.LicenseSource.ExternalAssembly) {
							LicenseService.ProcessMonitor.CdmsTgALBe().B757KO2h7L(LicenseStates.LicenseState.ApJpkBikVga2BOhodRgS);
						}
					}

					StopChecks();
					LicenseService.ProcessMonitor.RJ6skwdIum();
					HandleLicenseFailure(licenseData);
					return;
				}

				try {
					byte[] idBytes = BitConverter.GetBytes(licenseId);
					RandomNumberGenerator random = RandomNumberGenerator.Create();
					byte[] nonce = new byte[8];
					random.GetBytes(nonce);
					byte[] request = new byte[33 + payload.Length];
					request[0] = 1;
					Array.Copy(idBytes, 0, request, 1, 8);
					Array.Copy(nonce, 0, request, 9, 8);
					Array.Copy(installationId.ToByteArray(), 0, request, 17, 16);
					Array.Copy(payload, 0, request, 33, payload.Length);
					ActivationProxy proxy = new ActivationProxy(serverUrl);
					byte[] response = proxy.Activate2(request);

					if (response != null && response.Length >= 8) {
						byte[] decrypted = new byte[0];
						SymmetricAlgorithm algorithm = CryptoHelper.ayc();
						algorithm.Mode = CipherMode.CBC;
						ICryptoTransform decryptor = algorithm.CreateDecryptor(ActivationLicenseProvider.CipherKey, ActivationLicenseProvider.CipherIv);
						MemoryStream output = new MemoryStream();
						CryptoStream cryptoStream = new CryptoStream(output, decryptor, CryptoStreamMode.Write);
						cryptoStream.Write(response, 0, response.Length);
						cryptoStream.FlushFinalBlock();
						decrypted = output.ToArray();
						output.Close();
						cryptoStream.Close();

						if (decrypted != null && decrypted.Length == 8 && ActivationLicenseProvider.BytesMatchAt(decrypted, nonce, 0, 0, 8)) {
							lastVerified = DateTime.Now;
						}
					}
				} catch {
				}
			}
		}

		internal partial class LicenseClient
		{
			private static Dictionary<string, LicenseClient> instances = new Dictionary<string, LicenseClient>();
			internal System.Threading.Timer HeartbeatTimer;
			private ulong licenseId;
			private byte[] extraData;
			private int maxAgeSeconds;
			private string endpointName;
			private DateTime lastValidated;
			private Guid installationId;
			private int clientMode;
			private IActivationService proxy;
			private LicenseVerifier licenseData;
			private System.ServiceModel.ChannelFactory<IActivationService> channelFactory;
			internal System.ServiceModel.NetTcpBinding Binding;
			internal System.Net.NetworkCredential Credential;
			internal string EndpointAddress;
			internal string ProxyUrl;
			private bool isConnecting;

			static private void ApplyLicenseState(LicenseVerifier license)
			{
				LicenseMonitor.HandleLicenseFailure(license);
			}

			internal static void CheckAll()
			{
				lock (instances) {
					foreach (var entry in instances) {
						entry.Value.StopTimer();
					}
				}
			}
		}
		#endregion
	}
}
