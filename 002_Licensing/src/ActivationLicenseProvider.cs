/*
 * Decides whether a licensed type may be used, either from a signed licence file beside its
 * assembly that can name an activation server, or from a trial record kept in the registry and on
 * disk. GetLicense first calls RefreshLicenseState, which gathers the stored key record from
 * registry hives, the assembly folder, drive folders and common application data, and keeps
 * whichever copy has the largest FeatureMask. It writes a rebuilt record back when no usable copy
 * is found. A licence file is verified, parsed and matched to this machine by CheckLicenseWindow.
 * TryValidateLicense or TryValidateRemote then sends a random challenge to a server and starts a
 * heartbeat session on the signed reply. Without a file, StartTrial arms four trial checkers that
 * share one counter, and failures go through HandleInvalidLicense or HandleRevokedLicense, which
 * can show a message and end the process.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Net;
using System.Threading.Tasks;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using App.Licensing;
using cd;

namespace Licensing
{
	internal partial class ActivationLicenseProvider : LicenseProvider
	{
		/// <summary>
		/// One xorshift128 step: the four words shift down by one, and a new last word is mixed
		/// from the old first and last words. Masking with 0x7FFFFFFF drops the sign bit, so the
		/// result lies in 0..int.MaxValue. The state is per instance, so each provider has its own
		/// sequence.
		/// </summary>
		internal int NextRandomInt() {
			uint tempState = xorWord0 ^ (xorWord0 << 11);
			xorWord0 = xorWord1;
			xorWord1 = xorWord2;
			xorWord2 = xorWord3;
			return (int)((uint)(0x7FFFFFFF) & (xorWord3 = (xorWord3) ^ (xorWord3 >> 19) ^ (tempState ^ (tempState >> 8))));
		}
		/// <summary>
		/// Hands out the bits of one 32-bit xorshift word from the most significant bit down, and
		/// returns true when the bit is clear. A fresh word is drawn only when the mask
		/// stateVersion equals 1. The first call after that sets the mask to bit 31, and the next
		/// 31 calls shift it right down to bit 0. The call after bit 0 draws a new word, so each
		/// word yields exactly 32 bits.
		/// </summary>
		internal bool NextRandomBit() {
			if (stateVersion == 1) {
				uint tempState = xorWord0 ^ (xorWord0 << 11);
				xorWord0 = xorWord1;
				xorWord1 = xorWord2;
				xorWord2 = xorWord3;
				xorOutput = xorWord3 = (xorWord3) ^ (xorWord3 >> 19) ^ (tempState ^ (tempState >> 8));
				stateVersion = 0x80000000u;
				return (xorOutput & stateVersion) == 0;
			} else {
				return (xorOutput & (stateVersion >>= 1)) == 0;
			}
		}
		/// <summary>
		/// Elapsed handler of the 10 s clockTimer that StartTrial creates. FileTime values count
		/// 100 ns units, so 10,000,000 is one second. The process ends with code 1 when two ticks
		/// are less than a second apart in wall-clock time. For example, if the clock is set back
		/// about 10 s between ticks, the elapsed 10 s is cancelled out and the difference is near
		/// zero.
		/// </summary>
		private static void CheckClockRollback(Object o, System.Timers.ElapsedEventArgs e) {
			if (Math.Abs(DateTime.Now.ToFileTimeUtc() - lastCheckTime.ToFileTimeUtc()) < 10000000) {
				TerminateProcess(GetCurrentProcess(), 1);
			}
			// Stored only after the comparison, so the next tick compares against this one.
			lastCheckTime = DateTime.Now;
		}
		/// <summary>
		/// Compares l bytes of a, starting at ao, with b, starting at bo. It returns false instead
		/// of throwing when either range runs past its array's end. An l of 0 gives true. The
		/// validators call it with ao 0, bo 1 and l 8, which matches the 8-byte challenge against
		/// reply bytes 1..8.
		/// </summary>
		internal static bool BytesMatchAt(byte[] a, byte[] b, int ao, int bo, int l) {
			if (ao + l > a.Length || bo + l > b.Length) { return false; }
			for (int c = 0; c < l; c++) {
				if (a[ao + c] != b[bo + c]) { return false; }
			}
			return true;
		}
		/// <summary>
		/// A message is shown only when li.IsTerminated is set, and its text is li.Platform. With
		/// ShowStatus, the method also arms a restart timer when UsesTimer is set and disables the
		/// main window while the modal box is up. The exit notice is always sent. With ShowStatus
		/// the process is then killed with code 1; otherwise control returns to the caller.
		/// </summary>
		private static void HandleInvalidLicense(ConfigEntry li) {
			if (li.IsTerminated) {
				string m = li.Platform;
				if (li.ShowStatus) {
					if (UsesTimer) {
						// The timer first fires after TimerDueTime ms and then every 30 s. It is
						// held in HeartbeatTimer.RestartTimer.
						HeartbeatTimer.RestartTimer = new System.Threading.Timer(new HeartbeatTimer().OnRestartElapsed, null, TimerDueTime, 30000);
					}
					try {
						// Failures are ignored, so the message is still shown.
						EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
					} catch { }
				}
				ShowMessage(m);
			}
			// Sent before TerminateProcess, because that call ends the process at once without
			// running finally blocks or ProcessExit handlers.
			LicenseService.ProcessMonitor.NotifyExit();
			if (li.ShowStatus) {
				try {
					TerminateProcess(GetCurrentProcess(), 1);
				} catch { }
			}
		}
		/// <summary>
		/// Same sequence as HandleInvalidLicense, but gated on li.IsRemote and using li.LockedText
		/// as the message.
		/// </summary>
		private static void HandleRevokedLicense(ConfigEntry li) {
			if (li.IsRemote) {
				string m = li.LockedText;
				if (li.ShowStatus) {
					if (UsesTimer) {
						HeartbeatTimer.RestartTimer = new System.Threading.Timer(new HeartbeatTimer().OnRestartElapsed, null, TimerDueTime, 30000);
					}
					try {
						EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
					} catch { }
				}
				ShowMessage(m);
			}
			LicenseService.ProcessMonitor.NotifyExit();
			if (li.ShowStatus) {
				try {
					TerminateProcess(GetCurrentProcess(), 1);
				} catch { }
			}
		}
		/// <summary>
		/// Activates against the address or addresses in li.PrimaryContact and returns true only
		/// for a reply that decrypts with aK/aI, passes li2's signature check, carries status 0 and
		/// echoes this call's 8 random bytes. Every other outcome sets cee to Revoked or Invalid,
		/// and unless noKill is set it runs the matching handler with li2. Any exception, including
		/// a short or malformed reply, ends as Invalid. On success the previous ActiveSession is
		/// replaced.
		/// </summary>
		internal static bool TryValidateLicense(byte[] aK, byte[] aI, byte[] p, ConfigEntry li, ConfigEntry li2, ref LicenseStates.LicenseState cee, bool noKill) {
			try {
				RandomNumberGenerator r = RandomNumberGenerator.Create();
				byte[] i = new byte[8];
				r.GetBytes(i);
				// The same random bytes serve as the challenge and as the session's client id.
				ulong cId = BitConverter.ToUInt64(i, 0);
				// The machine key is the UTF-16 form of BuildKeyThird, or of GetKeyPrefix when
				// that is non-empty and differs from string 230. Its byte length must fit in S[9]:
				// above 255 bytes, Convert.ToByte throws and the catch reports Invalid.
				byte[] ehT = Encoding.Unicode.GetBytes(BuildKeyThird(true, true, true, true, true, true, true));
				string cHI = GetKeyPrefix();
				if (cHI != null && cHI.Length > 0 && cHI != StringTable.GetString(230))
					ehT = Encoding.Unicode.GetBytes(cHI);
				byte[] pSL = BitConverter.GetBytes(p.Length);
				// Request layout: byte 0 is 0, bytes 1-8 are the challenge, byte 9 is the key
				// length, bytes 10-13 are the payload length in BitConverter order, then the key,
				// then p. For example, a 30-char key (60 bytes) and a 200-byte payload give
				// 14+60+200 = 274 bytes.
				byte[] S = new byte[14 + ehT.Length + p.Length];
				S[0] = 0;
				Array.Copy(i, 0, S, 1, 8);
				S[9] = Convert.ToByte(ehT.Length);
				Array.Copy(pSL, 0, S, 10, 4);
				Array.Copy(ehT, 0, S, 14, ehT.Length);
				Array.Copy(p, 0, S, 14 + ehT.Length, p.Length);
				byte[] o = null;
				string cVA = li.PrimaryContact;
				// The list form is used only when string 284 occurs after the first character. It
				// is split on ';' and tried in order, the first non-empty reply wins, and cVA
				// records which address answered.
				if (li.PrimaryContact.IndexOf(StringTable.GetString(284)) > 0) {
					string[] vIPA = li.PrimaryContact.Split(';');
					Exception gE = null;
					foreach (string vIP_V in vIPA) {
						try {
							string vIP = vIP_V.Trim();
							ActivationClientAdapter lv1 = new ActivationClientAdapter(vIP);
							o = lv1.RequestActivation(S);
							if (o != null && o.Length > 0) {
								cVA = vIP;
								break;
							}
						}
						catch (Exception inG) {
							gE = inG;
						}
					}
					// Errors from earlier addresses are dropped if a later one answers. The last
					// error is rethrown only when no address returned data, so it reaches the
					// outer catch as Invalid.
					if ((o == null || o.Length == 0) && gE != null) { throw gE; }
				} else {
					ActivationClientAdapter lv = new ActivationClientAdapter(li.PrimaryContact);
					o = lv.RequestActivation(S);
				}
				// A reply starting with 1 is a plain revocation notice, checked before any
				// decryption.
				if (o != null && o.Length > 0 && o[0] == 1) {
					cee = LicenseStates.LicenseState.Revoked;
					if (!noKill) { HandleRevokedLicense(li2); }
					return false;
				}
				if (o == null || o.Length == 0) {
					cee = LicenseStates.LicenseState.Invalid;
					if (!noKill) { HandleInvalidLicense(li2); }
					return false;
				}
				byte[] lV = new byte[0];
				// The StringTable cipher is forced to CBC. A wrong key or bad padding makes
				// FlushFinalBlock throw, which ends as Invalid.
				SymmetricAlgorithm sA = StringTable.CreateCipher();
				sA.Mode = CipherMode.CBC;
				ICryptoTransform cT = sA.CreateDecryptor(aK, aI);
				MemoryStream ms = new MemoryStream();
				CryptoStream cs = new CryptoStream(ms, cT, CryptoStreamMode.Write);
				cs.Write(o, 0, o.Length);
				cs.FlushFinalBlock();
				lV = ms.ToArray();
				ms.Close();
				cs.Close();
				// Decrypted layout: an Int32 length, that many bytes (bH1), then the rest (bH2).
				// In bH2, byte 0 is the status, where anything but 0 counts as revoked. Bytes 1-8
				// are the echoed challenge, 9-24 the session Guid, 25-28 iI, and 29-32 iT, the
				// heartbeat interval in seconds. A bH2 shorter than 33 bytes makes ToInt32 throw.
				if (li2.TryVerifySignature(lV)) {
					MemoryStream ms2 = new MemoryStream(lV);
					BinaryReader br2 = new BinaryReader(ms2);
					ms2.Position = 0;
					byte[] bH1 = br2.ReadBytes(br2.ReadInt32());
					// The remainder after the 4-byte length prefix and the first block.
					byte[] bH2 = br2.ReadBytes((int)(ms2.Length - 4 - bH1.Length));
					br2.Close();
					if (bH2.Length > 0 && bH2[0] == 0) {
						if (BytesMatchAt(i, bH2, 0, 1, 8)) {
							byte[] baId = new byte[16];
							Array.Copy(bH2, 9, baId, 0, 16);
							Guid id = new Guid(baId);
							int iI = BitConverter.ToInt32(bH2, 25);
							int iT = BitConverter.ToInt32(bH2, 29);
							// The old session is stopped before Current is pointed at the new one,
							// so its heartbeat does not keep running.
							if (ActiveSession.Current != null) { ActiveSession.Current.Stop(); }
							ActiveSession.Current = new ActiveSession(cId, ehT, id, iI, cVA, iT, li2);
							// The first and each later heartbeat come iT seconds apart; for
							// example, iT 60 gives 60000 ms. A negative iT makes the Timer
							// constructor throw, which lands in the catch as Invalid.
							ActiveSession.Current.timer = new System.Threading.Timer(ActiveSession.Current.CheckHeartbeat, null, iT*1000, iT*1000);
							return true;
						} else {
							cee = LicenseStates.LicenseState.Invalid;
							if (!noKill) { HandleInvalidLicense(li2); }
							return false;
						}
					} else {
						cee = LicenseStates.LicenseState.Revoked;
						if (!noKill) { HandleRevokedLicense(li2); }
						return false;
					}
				} else {
					cee = LicenseStates.LicenseState.Invalid;
					if (!noKill) { HandleInvalidLicense(li2); }
					return false;
				}
			} catch (Exception) {
				cee = LicenseStates.LicenseState.Invalid;
				if (!noKill) { HandleInvalidLicense(li2); }
				return false;
			}
		}
		/// <summary>
		/// Registered once by TryValidateRemote. It validates all cached channels at exit and
		/// ignores errors.
		/// </summary>
		private static void OnProcessExit(object o, EventArgs e) {
			try {
				CachedChannel.ValidateAll(true);
			} catch {
			}
		}
		/// <summary>
		/// Net.tcp variant of TryValidateLicense: the request goes to li.SecondaryContact through
		/// IActivationService. The reply is not decrypted; it is checked with
		/// KeyLicenseProvider.LicenseVerifier and then parsed with the same bH2 layout. On success
		/// it registers a CachedChannel under its ServerName, returns that name in srvInstanceId
		/// and arms the channel's Validate timer. On any failure srvInstanceId stays "".
		/// </summary>
		internal static bool TryValidateRemote(byte[] aK, byte[] aI, ConfigEntry li, ConfigEntry li2, ref LicenseStates.LicenseState cee, bool noKill, bool proExt, out string srvInstanceId, SecurityMode sMode, NetworkCredential cred) {
			srvInstanceId = "";
			try {
				// Adds the ProcessExit handler on the first call only.
				if (!exitHookRegistered) {
					exitHookRegistered = true;
					AppDomain.CurrentDomain.ProcessExit += new EventHandler(OnProcessExit);
				}
				RandomNumberGenerator r = RandomNumberGenerator.Create();
				byte[] i = new byte[8];
				r.GetBytes(i);
				ulong cId = BitConverter.ToUInt64(i, 0);
				byte[] ehT = Encoding.Unicode.GetBytes(BuildKeyThird(true, true, true, true, true, true, true));
				string cHI = GetKeyPrefix();
				if (cHI != null && cHI.Length > 0 && cHI != StringTable.GetString(230))
					ehT = Encoding.Unicode.GetBytes(cHI);
				byte[] mN = Encoding.Unicode.GetBytes(Environment.MachineName);
				// Layout: byte 0 is 0, bytes 1-8 are the challenge, byte 9 is the key length, then
				// the key, one byte for the machine-name length, then the UTF-16 name; there is no
				// payload. A 30-char key and an 8-char name give 1+8+1+60+1+16 = 87 bytes.
				byte[] S = new byte[1 + 8 + 1 + ehT.Length + 1 +mN.Length];
				S[0] = 0;
				Array.Copy(i, 0, S, 1, 8);
				S[9] = Convert.ToByte(ehT.Length);
				Array.Copy(ehT, 0, S, 1 + 8 + 1, ehT.Length);
				S[1 + 8 + 1 + ehT.Length] = Convert.ToByte(mN.Length);
				Array.Copy(mN, 0, S, 1 + 8 + 1 + ehT.Length + 1, mN.Length);
				EndpointAddress ep = new EndpointAddress(new Uri(li.SecondaryContact), new AddressHeader[0]);
				NetTcpBinding ntb = new NetTcpBinding(sMode);
				ntb.MaxConnections = 4500;
				ChannelFactory<IActivationService> ef = new ChannelFactory<IActivationService>(ntb, ep);
				// A Windows credential is set only when cred is given; otherwise the factory's
				// default applies.
				if (cred != null) { ef.Credentials.Windows.ClientCredential = cred; }
				IActivationService proxy = ef.CreateChannel();
				byte[] o = proxy.Activate(S);
				if (o != null && o.Length > 0 && o[0] == 1) {
					cee = LicenseStates.LicenseState.Revoked;
					if (!noKill) { HandleRevokedLicense(li2); }
					return false;
				} else if (o == null || o.Length == 0) {
					cee = LicenseStates.LicenseState.Invalid;
					if (!noKill) { HandleInvalidLicense(li2); }
					return false;
				}
				bool convResult = KeyLicenseProvider.LicenseVerifier.VerifyLicense(o);
				if (convResult) {
					MemoryStream ms = new MemoryStream(o);
					BinaryReader br2 = new BinaryReader(ms);
					ms.Position = 0;
					byte[] bH1 = br2.ReadBytes(br2.ReadInt32());
					byte[] bH2 = br2.ReadBytes((int)(ms.Length - 4 - bH1.Length));
					br2.Close();
					if (bH2.Length > 0 && bH2[0] == 0) {
						if (BytesMatchAt(i, bH2, 0, 1, 8)) {
							byte[] baId = new byte[16];
							Array.Copy(bH2, 9, baId, 0, 16);
							Guid id = new Guid(baId);
							int iI = BitConverter.ToInt32(bH2, 25);
							int iT = BitConverter.ToInt32(bH2, 29);
							// With proExt set, existing channels are refreshed before the new one
							// is registered.
							if (proExt) { CachedChannel.RefreshAll(); }
							// The channel keeps the open proxy and factory, and also gets its own
							// binding built the same way and the credential.
							CachedChannel ce = new CachedChannel(cId, ehT, id, iI, li.SecondaryContact, iT, li2, proxy, ef);
							ce.ServerAddress = li.SecondaryContact;
							ce.TcpBinding = new NetTcpBinding(sMode);
							ce.TcpBinding.MaxConnections = 4500;
							ce.Credential = cred;
							CachedChannel.Register(ce.ServerName, ce);
							// The channel is validated every iT seconds, with the first check
							// after iT seconds.
							ce.ExpiryTimer = new System.Threading.Timer(ce.Validate, null, iT * 1000, iT * 1000);
							srvInstanceId = ce.ServerName;
							return true;
						} else {
							cee = LicenseStates.LicenseState.Invalid;
							if (!noKill) { HandleInvalidLicense(li2); }
							return false;
						}
					} else {
						cee = LicenseStates.LicenseState.Revoked;
						if (!noKill) { HandleRevokedLicense(li2); }
						return false;
					}
				} else {
					cee = LicenseStates.LicenseState.Invalid;
					if (!noKill) { HandleInvalidLicense(li2); }
					return false;
				}
			} catch (Exception) {
				cee = LicenseStates.LicenseState.Invalid;
				if (!noKill) { HandleInvalidLicense(li2); }
				return false;
			}
		}
		/// <summary>
		/// DoWork handler; it forces a refresh by passing AddCheck true.
		/// </summary>
		private static void OnBackgroundWork(object sender, DoWorkEventArgs e) { RefreshLicenseState(true); }
		/// <summary>
		/// Runs on the first call, or again whenever AddCheck is true. It reads the key record
		/// named hI from the registry, the assembly folder and drive folders, and common
		/// application data. On the first pass a stored record with a Company value supplies the
		/// three cached keys and the secret. Otherwise the keys are rebuilt from the BuildKey
		/// methods and written back. Because AddCheck passes never adopt the stored record, they
		/// always rebuild and rewrite it.
		/// </summary>
		internal static void RefreshLicenseState(bool AddCheck) {
			if (!checkStarted || AddCheck) {
				checkStarted = true;
				string hI = "";
				bool gotArbDel = false;
				ByteCipher lo = null;
				try {
					hI = KeyLicenseProvider.BuildLicenseKey(false);
					ReadRegistryStore(ref lo, null, hI);
					ReadLicenseFiles(ref lo, Type.GetTypeFromHandle(at.TypeHandleResolver.e53w34m968awCm9P85taUZe(33554592)), hI);
					ReadCommonAppDataLicense(ref lo, null, hI);
					if (!AddCheck && lo != null && lo.Company != null && lo.Company.Length > 0) {
						// Company is split on backslashes. Fewer than three non-empty parts throw
						// IndexOutOfRangeException, and an Email that is not Base64 throws
						// FormatException. Either lands in the empty catch with gotArbDel still
						// false, so the record is rebuilt.
						String[] pkInfo = lo.Company.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
						cachedKeyFirst = pkInfo[0].Trim();
						cachedKeySecond = pkInfo[1].Trim();
						cachedKeyThird = pkInfo[2].Trim();
						storedSecret = Encoding.Unicode.GetString(Convert.FromBase64String(lo.Email));
						gotArbDel = true;
					}
				} catch { }
				if (GetBuildMarker() == 0x666AA229) {
					gotArbDel = false;
				}
				if (!gotArbDel) {
					cachedKeyFirst = BuildKeyFirst(true, true, true, true, true, true, false);
					cachedKeySecond = BuildKeySecond(true, true, true, true, true, true, false);
					cachedKeyThird = BuildKeyThird(true, true, true, true, true, true, false);
					// Secret priority: overrideSecret, then cachedAdapterKey, then defaultSecret.
					// If all three are empty, the previous storedSecret stays.
					if (overrideSecret != null && overrideSecret.Length>0) {
						storedSecret = overrideSecret;
					} else if (cachedAdapterKey != null && cachedAdapterKey.Length > 0) {
						storedSecret = cachedAdapterKey;
					} else if (defaultSecret != null && defaultSecret.Length > 0) {
						storedSecret = defaultSecret;
					}
					// A record read but not adopted keeps its other fields; only Company and Email
					// are overwritten before the write.
					if (lo == null) { lo = new ByteCipher(); }
					lo.Company = cachedKeyFirst + StringTable.GetString(290) + cachedKeySecond + StringTable.GetString(290) + cachedKeyThird;
					lo.Email = Convert.ToBase64String(Encoding.Unicode.GetBytes(storedSecret));
					RegisterLicense(ref lo, Type.GetTypeFromHandle(at.TypeHandleResolver.e53w34m968awCm9P85taUZe(33554592)), false, hI);
				}
				bool mtTaken = false;
				try {
					// This Monitor.Enter overload sets mtTaken only once the lock is held, so the
					// finally releases only a lock it took.
					System.Threading.Monitor.Enter(syncRoot, ref mtTaken);
					if (!AddCheck) {
						// The cleanup timer (every 500 ms) and the StateChanged subscription start
						// once, and only after a stored record was adopted.
						if (gotArbDel && !monitorStarted) {
							monitorStarted = true;
							CheckTimer.CleanupTimer = new System.Threading.Timer(CheckTimer.OnCleanupTimer, null, 500, 500);
							LicenseService.ProcessMonitor.StateChanged += new LicenseService.ProcessMonitor.ProcessEventHandler(UnsubscribeRefresh);
						}
					}
				} finally {
					if (mtTaken)
						System.Threading.Monitor.Exit(syncRoot);
				}
			}
		}
		/// <summary>
		/// Removes itself from StateChanged on the first event. The removal matches by delegate
		/// equality, so a new delegate for the same static method works. The flag makes later calls
		/// no-ops.
		/// </summary>
		private static void UnsubscribeRefresh() {
			if (!eventUnsubscribed) {
				eventUnsubscribed = true;
				try {
					LicenseService.ProcessMonitor.StateChanged -= new LicenseService.ProcessMonitor.ProcessEventHandler(UnsubscribeRefresh);
				} catch {
				}
			}
		}
		/// <summary>
		/// Compares li.ProductName with a machine key in six 4-char groups at offsets 0, 5, 10, 15,
		/// 20 and 25. The groups pair with CanContinue/e, IsLocked/a, IsExpiring/b, AllowRun/c,
		/// EnableNag/d and AllowExport/f. Each flag is set from the BuildKeyThird comparison alone.
		/// c0 counts required groups that differ. While li.MaxDevices - c0 is negative, the check
		/// retries with BuildKeySecond, then BuildKeyFirst, then an exact GetKeyPrefix match.
		/// ProductName must have at least 29 chars, or Substring throws.
		/// </summary>
		internal static bool CheckLicenseWindow(int Li, ConfigEntry li, ref bool a, ref bool b, ref bool c, ref bool d, ref bool e, ref bool f) {
			a = false;
			b = false;
			c = false;
			d = false;
			e = false;
			f = false;
			string loCHI = BuildKeyThird(li.IsLocked, li.IsExpiring, li.AllowRun, li.EnableNag, li.CanContinue, li.AllowExport, true);
			// The machine key must be 8+4+4+4+4+4+1 = 29 chars, which covers offset 25 plus 4. Any
			// other length returns false.
			if (loCHI.Length == (8+4+4+4+4+4+1)) {
				int c0 = 0;
				if (li.CanContinue && li.ProductName.Substring(0, 4) != loCHI.Substring(0,4)) { c0++; }
				if (li.ProductName.Substring(0, 4) == loCHI.Substring(0,4)) { e = true; }
				if (li.IsLocked && li.ProductName.Substring(5, 4) != loCHI.Substring(5,4)) { c0++; }
				if (li.ProductName.Substring(5, 4) == loCHI.Substring(5,4)) { a = true; }
				// Only in this first pass, a differing expiry group is forgiven when
				// KeyLicenseProvider.IsKnownHash accepts it, and likewise a differing nag group
				// with IsKnownKey.
				if (li.IsExpiring && li.ProductName.Substring(10, 4) != loCHI.Substring(10,4) && !KeyLicenseProvider.IsKnownHash(li.ProductName.Substring(10, 4))) { c0++; }
				if (li.ProductName.Substring(10, 4) == loCHI.Substring(10, 4)) { b = true; } else if (KeyLicenseProvider.IsKnownHash(li.ProductName.Substring(10, 4))) { b = true; }
				if (li.AllowRun && li.ProductName.Substring(15, 4) != loCHI.Substring(15,4)) { c0++; }
				if (li.ProductName.Substring(15, 4) == loCHI.Substring(15,4)) { c = true; }
				if (li.EnableNag && li.ProductName.Substring(20, 4) != loCHI.Substring(20, 4) && !IsKnownKey(li.ProductName.Substring(20, 4))) { c0++; }
				if (li.ProductName.Substring(20, 4) == loCHI.Substring(20, 4)) { d = true; } else if (IsKnownKey(li.ProductName.Substring(20, 4))) { d = true; }
				if (li.AllowExport && li.ProductName.Substring(25, 4) != loCHI.Substring(25,4)) { c0++; }
				if (li.ProductName.Substring(25, 4) == loCHI.Substring(25,4)) { f = true; }
				// Example: MaxDevices 1 with two required groups differing gives c0 = 2 and 1-2 <
				// 0, so the BuildKeySecond comparison is counted afresh.
				if (li.MaxDevices - c0 < 0) {
					loCHI = BuildKeySecond(li.IsLocked, li.IsExpiring, li.AllowRun, li.EnableNag, li.CanContinue, li.AllowExport, true);
					if (loCHI.Length == (8 + 4 + 4 + 4 + 4 + 4 + 1)) {
						c0 = 0;
						if (li.CanContinue && li.ProductName.Substring(0, 4) != loCHI.Substring(0, 4)) { c0++; }
						if (li.IsLocked && li.ProductName.Substring(5, 4) != loCHI.Substring(5, 4)) { c0++; }
						if (li.IsExpiring && li.ProductName.Substring(10, 4) != loCHI.Substring(10, 4)) { c0++; }
						if (li.AllowRun && li.ProductName.Substring(15, 4) != loCHI.Substring(15, 4)) { c0++; }
						if (li.EnableNag && li.ProductName.Substring(20, 4) != loCHI.Substring(20, 4)) { c0++; }
						if (li.AllowExport && li.ProductName.Substring(25, 4) != loCHI.Substring(25, 4)) { c0++; }
					}
					if (li.MaxDevices - c0 < 0) {
						loCHI = BuildKeyFirst(li.IsLocked, li.IsExpiring, li.AllowRun, li.EnableNag, li.CanContinue, li.AllowExport, true);
						if (loCHI.Length == (8 + 4 + 4 + 4 + 4 + 4 + 1)) {
							c0 = 0;
							if (li.CanContinue && li.ProductName.Substring(0, 4) != loCHI.Substring(0, 4)) { c0++; }
							if (li.IsLocked && li.ProductName.Substring(5, 4) != loCHI.Substring(5, 4)) { c0++; }
							if (li.IsExpiring && li.ProductName.Substring(10, 4) != loCHI.Substring(10, 4)) { c0++; }
							if (li.AllowRun && li.ProductName.Substring(15, 4) != loCHI.Substring(15, 4)) { c0++; }
							if (li.EnableNag && li.ProductName.Substring(20, 4) != loCHI.Substring(20, 4)) { c0++; }
							if (li.AllowExport && li.ProductName.Substring(25, 4) != loCHI.Substring(25, 4)) { c0++; }
						}
						if (li.MaxDevices - c0 < 0) {
							loCHI = GetKeyPrefix();
							// A whole-string match with GetKeyPrefix, unless it equals string 230,
							// clears all mismatches.
							if (li.ProductName == loCHI && loCHI != StringTable.GetString(230)) {
								c0 = 0;
							}
						}
					}
				}
				// The final test uses Li; GetLicense passes li.MaxDevices, so it repeats the same
				// limit there.
				if (Li - c0 < 0) {
					return false;
				}
			} else {
				return false;
			}
			return true;
		}
		/// <summary>
		/// Reads the secondary store first when isProExt is set, then the default one. Replacement
		/// needs a strictly larger FeatureMask, so on a tie the earlier read stays.
		/// </summary>
		internal static void ReadRegistryState(ref ByteCipher lo, string productName, bool isProExt) {
			if (isProExt) { ReadRegistryStore(ref lo, productName, SecondaryStoreName); }
			ReadRegistryStore(ref lo, productName, DefaultFolder);
		}
		/// <summary>
		/// Tries CurrentUser, ClassesRoot, Users and LocalMachine in that order. With a null
		/// productName it opens the ConfigKey01 path, falling back to ConfigKey03; otherwise it
		/// opens productName plus the subkey. Across all hives the record with the largest
		/// FeatureMask wins. Each hive has its own try, so a missing key or an unparsable value
		/// skips only that hive.
		/// </summary>
		internal static void ReadRegistryStore(ref ByteCipher lo, string productName, string lp) {
			for (int hiveId = 0; hiveId < 4; hiveId++) {
				try {
					string hive = LicenseConstants.ConfigKey01;
					string hive_x64 = LicenseConstants.ConfigKey03;
					string subKey = lp + StringTable.GetString(290);
					Microsoft.Win32.RegistryKey reghive = null;
					switch (hiveId) {
						case 0:
							reghive = Microsoft.Win32.Registry.CurrentUser;
							break;
						case 1:
							reghive = Microsoft.Win32.Registry.ClassesRoot;
							break;
						case 2:
							reghive = Microsoft.Win32.Registry.Users;
							break;
						case 3:
							reghive = Microsoft.Win32.Registry.LocalMachine;
							break;
						default:
							reghive = Microsoft.Win32.Registry.CurrentUser;
							break;
					}
					Microsoft.Win32.RegistryKey key = null;
					if (productName == null) {
						key = reghive.OpenSubKey(hive + subKey, false);
						if (key == null) { key = reghive.OpenSubKey(hive_x64 + subKey, false); }
					} else {
						key = reghive.OpenSubKey(productName + subKey, false);
					}
					if (key != null) {
						ByteCipher lo2 = new ByteCipher();
						lo2.DecryptAndParse((string)key.GetValue(StringTable.GetString(296)), CipherKey, CipherIv);
						// The first record found becomes lo. Later records replace it only with a
						// strictly larger FeatureMask.
						if (lo == null) { lo = lo2; }
						if (lo2.FeatureMask > lo.FeatureMask) { lo = lo2; }
					}
				} catch { }
			}
		}
		/// <summary>
		/// Looks for a file named loNN (productName, or DefaultFolder when it is empty) beside
		/// assemblyType's assembly. It then searches the Personal folder and each usable fixed
		/// drive, merging by largest FeatureMask as the registry reader does.
		/// </summary>
		internal static void ReadLicenseFiles(ref ByteCipher lo, Type assemblyType, string productName) {
			string loNN = DefaultFolder;
			if (productName != null && productName.Length>0) { loNN = productName; }
			try {
				if (StringTable.GetAssemblyLocation(assemblyType.Assembly).ToString().Length > 0 &&
						File.Exists(StringTable.GetAssemblyLocation(assemblyType.Assembly).ToString())) {
					ByteCipher lo2 = new ByteCipher();
					string keyV = KeyLicenseProvider.TryReadAsciiFile(Path.GetDirectoryName(StringTable.GetAssemblyLocation(assemblyType.Assembly).ToString()), loNN);
					if (keyV != null && keyV.Length > 0) {
						lo2.DecryptAndParse(keyV, CipherKey, CipherIv);
						if (lo == null) { lo = lo2; }
						if (lo2.FeatureMask > lo.FeatureMask) { lo = lo2; }
					}
				}
			} catch {
			}
			try {
				// Start letter from the first UTF-8 byte of loNN: a value above 26 keeps its low 4
				// bits, then 64 is added. For "Trial", 'T' = 84 gives 84 & 15 = 4, so 68. An empty
				// loNN throws here, and the catch skips the drive search.
				int lN = System.Text.Encoding.UTF8.GetBytes(loNN)[0];
				lN = lN & 0xFF;
				if (lN > 26) { lN = lN & 0x0F; }
				lN = lN + 64;
				ReadLicenseFromDriveFolders(Environment.GetFolderPath(Environment.SpecialFolder.Personal), loNN, lN, ref lo);
				List<DriveInfo> lD = GetFixedDrives();
				foreach (DriveInfo lDi in lD) {
					try {
						ReadLicenseFromDriveFolders(lDi.Name, loNN, lN, ref lo);
					} catch {
					}
				}
			} catch {
			}
		}
		/// <summary>
		/// Scans drives once per process; later calls return the same list. Drives that fail or
		/// time out in IsDriveUsable are left out.
		/// </summary>
		internal static List<DriveInfo> GetFixedDrives() {
			if (driveScanDone) {
				return fixedDrives;
			}
			driveScanDone = true;
			DriveInfo[] lD = System.IO.DriveInfo.GetDrives();
			foreach (DriveInfo lDi in lD) {
				try {
					if (IsDriveUsable(lDi)) {
						fixedDrives.Add(lDi);
					}
				}
				catch {
				}
			}
			return fixedDrives;
		}
		/// <summary>
		/// Takes object so it fits Task.Factory.StartNew's state argument. It compares the format
		/// with string 302 and the upper-cased drive type with string 314.
		/// </summary>
		internal static bool IsReadyFixedNtfs(object di) {
			DriveInfo ldi = (DriveInfo)di;
			if (ldi.IsReady && ldi.DriveFormat == StringTable.GetString(302) && ldi.DriveType.ToString().ToUpper() == StringTable.GetString(314)) {
				return true;
			}
			return false;
		}
		/// <summary>
		/// Waits at most 100 ms, and a slower drive counts as unusable while its task keeps
		/// running. A faulted task is complete, so Result rethrows, and GetFixedDrives' catch skips
		/// that drive.
		/// </summary>
		internal static bool IsDriveUsable(DriveInfo di) {
			Task<bool> t = Task<bool>.Factory.StartNew(IsReadyFixedNtfs, di);
			t.Wait(100);
			return (t.IsCompleted) && t.Result;
		}
		/// <summary>
		/// Walks 26 letters starting at lN+1, wrapping from 'Z' (90) to 'A' (65). From 68 it tries
		/// E..Z, then A..D. It looks for a directory named letter plus string 328 and stops at the
		/// first letter that has one, whether or not its file reads or parses.
		/// </summary>
		private static void ReadLicenseFromDriveFolders(string lD, string loNN, int lN, ref ByteCipher lo) {
			try {
				byte l = (byte)lN;
				for (int i = 0; i < 26; i++) {
					l++;
					if (l > 90) { l = 65; }
					string[] d = Directory.GetDirectories(lD, Encoding.ASCII.GetString(new byte[] { l }) + StringTable.GetString(328));
					if (d != null && d.Length > 0) {
						try {
							ByteCipher lo2 = new ByteCipher();
							string lV = KeyLicenseProvider.TryReadAsciiFile(d[0], loNN);
							if (lV != null && lV.Length > 0) {
								lo2.DecryptAndParse(lV, CipherKey, CipherIv);
								if (lo == null) { lo = lo2; }
								if (lo2.FeatureMask > lo.FeatureMask) { lo = lo2; }
							}
							break;
						} catch {
							break;
						}
					}
				}
			} catch {
			}
		}
		/// <summary>
		/// Default store first, then the secondary one when isProExt is set.
		/// </summary>
		internal static void ReadFileStores(ref ByteCipher lo, string productName, bool isProExt) {
			ReadCommonAppDataLicense(ref lo, productName, DefaultFolder);
			if (isProExt) { ReadCommonAppDataLicense(ref lo, productName, SecondaryStoreName); }
		}
		/// <summary>
		/// The path is CommonApplicationData, the directory and lp joined with no separator added,
		/// so the parts must carry their own. The file is read as UTF-16 text before decryption.
		/// </summary>
		internal static void ReadCommonAppDataLicense(ref ByteCipher lo, string productName, string lp) {
			try {
				string appCADir = LicenseConstants.ConfigKey04;
				if (productName != null) {
					appCADir = productName;
				}
				if (File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + appCADir + lp) == true) {
					ByteCipher lo2 = new ByteCipher();
					lo2.DecryptAndParse(System.Text.Encoding.Unicode.GetString(KeyLicenseProvider.ReadAllBytes(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + appCADir + lp)), CipherKey, CipherIv);
					if (lo == null) { lo = lo2; }
					if (lo2.FeatureMask > lo.FeatureMask) { lo = lo2; }
				}
			} catch {
			}
		}
		/// <summary>
		/// The licence check. A licence file beside the licensed type's assembly, named after the
		/// type, must pass its signature, parse and match this machine, and a server named in it is
		/// then asked. Without a file the trial runs on the stored trial record.
		/// </summary>
		public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions) {
			// The context is not used. A fresh ConfigEntry supplies the default trial limits and
			// message flags.
			return GetLicense(type, instance, allowExceptions, new ConfigEntry());
		}
		/// <summary>
		/// settings holds the trial limits and the message flags used when no licence file decides
		/// them.
		/// </summary>
		internal License GetLicense(Type type, object instance, bool allowExceptions, ConfigEntry settings) {
			// The monitor is reset to Valid first, so an earlier state does not carry into this
			// check.
			RefreshLicenseState(false);
			LicenseService.ProcessMonitor monitor = LicenseService.ProcessMonitor.CdmsTgALBe();
			monitor.o547WM8dZv(LicenseStates.LicenseState.Valid);
			LicenseStates.LicenseState state = LicenseStates.LicenseState.Valid;
			string message = settings.Platform;
			string file = Path.Combine(Path.GetDirectoryName(StringTable.GetAssemblyLocation(type.Assembly)), type.FullName + ".lic");
			if (File.Exists(file)) {
				byte[] data = KeyLicenseProvider.ReadAllBytes(file);
				ConfigEntry li = new ConfigEntry();
				bool a = false, b = false, c = false, d = false, e = false, f = false;
				// Checks short-circuit in order: signature, then parse, then machine match.
				// Failures use the caller's settings, not the file's.
				if (!settings.TryVerifySignature(data) || !li.ParseFromBytes(data) || !CheckLicenseWindow(li.MaxDevices, li, ref a, ref b, ref c, ref d, ref e, ref f)) {
					state = LicenseStates.LicenseState.Invalid;
					HandleInvalidLicense(settings);
				} else if (li.PrimaryContact.Length > 0) {
					TryValidateLicense(CipherKey, CipherIv, data, li, li, ref state, false);
				} else if (li.SecondaryContact.Length > 0) {
					string serverInstance;
					TryValidateRemote(CipherKey, CipherIv, li, li, ref state, false, false, out serverInstance, SecurityMode.None, null);
				}
				if (state == LicenseStates.LicenseState.Revoked) { message = li.LockedText; }
				monitor.o547WM8dZv(state);
			} else {
				// On the trial path the state comes from the monitor, which the trial checkers
				// update.
				StartTrial(type, settings);
				state = monitor.Bc678QEiAx();
				message = LicenseConstants.ConfigKey02;
			}
			// A state other than Valid either throws with the chosen message or returns null,
			// depending on allowExceptions.
			if (state != LicenseStates.LicenseState.Valid) {
				if (allowExceptions) { throw new LicenseException(type, instance, message); }
				return null;
			}
			return new ProviderLicense(type.FullName);
		}
		/// <summary>
		/// Reads the trial record and starts the four trial limits on it. The date, day and run
		/// limits check once now; the run-time limit fires once after settings.MaxUsers2 minutes.
		/// </summary>
		private static void StartTrial(Type type, ConfigEntry settings) {
			ByteCipher lo = null;
			ReadRegistryState(ref lo, null, false);
			ReadFileStores(ref lo, null, false);
			if (lo == null) { lo = new ByteCipher(); }
			// The limits share one tally, so an anonymous trial ends once all four are reached.
			UsageCounter counter = new UsageCounter();
			counter.RequiredCount = 4;
			// Each existing checker is released before its static slot is replaced.
			if (DateExpiryChecker.DateInstance != null) { DateExpiryChecker.DateInstance.Release(); }
			if (DayCountChecker.DayInstance != null) { DayCountChecker.DayInstance.Release(); }
			if (RunCountChecker.RunInstance != null) { RunCountChecker.RunInstance.Release(); }
			if (ExpiryCheckTimer.ExpiryInstance != null) { ExpiryCheckTimer.ExpiryInstance.Release(); }
			DateExpiryChecker date = DateExpiryChecker.DateInstance = new DateExpiryChecker(settings, lo, type, new byte[0], new byte[0]);
			date.Counter = counter;
			date.Timer = new System.Threading.Timer(date.CheckDateExpiry, null, 60000, 60000);
			DayCountChecker days = DayCountChecker.DayInstance = new DayCountChecker(settings, lo, type, new byte[0], new byte[0]);
			days.Counter = counter;
			days.Timer = new System.Threading.Timer(days.CheckDayCount, null, 60000, 60000);
			RunCountChecker runs = RunCountChecker.RunInstance = new RunCountChecker(settings, lo, type, new byte[0], new byte[0]);
			runs.Counter = counter;
			// Built without a due time, so it never fires on its own; the run check happens in the
			// direct call below.
			runs.Timer = new System.Threading.Timer(runs.CheckRunCount);
			ExpiryCheckTimer runTime = ExpiryCheckTimer.ExpiryInstance = new ExpiryCheckTimer(settings, type.Assembly);
			runTime.Counter = counter;
			runTime.Timer = new System.Threading.Timer(runTime.OnTimerElapsed, null, settings.MaxUsers2 * 60000, System.Threading.Timeout.Infinite);
			// The first checks run now instead of after the first 60 s period.
			date.CheckDateExpiry(null);
			days.CheckDayCount(null);
			runs.CheckRunCount(null);
			// The clock timer is created only once per process, even when StartTrial runs again.
			lock (syncRoot) {
				if (clockTimer == null) {
					lastCheckTime = DateTime.Now;
					clockTimer = new System.Timers.Timer(10000);
					clockTimer.Elapsed += CheckClockRollback;
					clockTimer.Start();
				}
			}
		}
		/// <summary>
		/// Writes the record to the stores that the readers read. A name is the store that
		/// RefreshLicenseState reads, the one beside the type's assembly included; null is the trial
		/// record's store, with the secondary store too when isProExt is set.
		/// </summary>
		internal static void RegisterLicense(ref ByteCipher lo, Type assemblyType, bool isProExt, string productName) {
			StoreRecord(lo.Serialize(CipherKey, CipherIv), assemblyType, isProExt, productName);
		}
		/// <summary>
		/// A non-null productName names the single store. Each store is written to HKCU under
		/// ConfigKey01 and to a CommonApplicationData file, each in its own try, so one failure
		/// does not skip the other. The readers also search other hives, but writes go to
		/// CurrentUser only.
		/// </summary>
		internal static void StoreRecord(string record, Type assemblyType, bool isProExt, string productName) {
			List<string> stores = new List<string>();
			if (productName != null) {
				stores.Add(productName);
			} else {
				stores.Add(DefaultFolder);
				if (isProExt) { stores.Add(SecondaryStoreName); }
			}
			foreach (string lp in stores) {
				try {
					using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(LicenseConstants.ConfigKey01 + lp + StringTable.GetString(290))) {
						key.SetValue(StringTable.GetString(296), record);
					}
				} catch { }
				try {
					KeyLicenseProvider.WriteAllBytes(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + LicenseConstants.ConfigKey04 + lp, Encoding.Unicode.GetBytes(record));
				} catch { }
			}
			if (productName != null && assemblyType != null) {
				KeyLicenseProvider.TryWriteAsciiFile(Path.GetDirectoryName(StringTable.GetAssemblyLocation(assemblyType.Assembly)), productName, record);
			}
		}
		/// <summary>
		/// Modal, so the handlers wait here and kill the process only after the box is closed.
		/// </summary>
		internal static void ShowMessage(string message) {
			MessageBox.Show(message);
		}
		/// <summary>
		/// This build carries no marker, so a stored key record is never set aside for it.
		/// </summary>
		internal static int GetBuildMarker() {
			return 0;
		}
		/// <summary>
		/// Returns keyLock, a lock separate from syncRoot.
		/// </summary>
		internal static object SyncRoot() {
			return keyLock;
		}
		/// <summary>
		/// Holds only the key string, which GetLicense sets to the type's full name; Dispose has
		/// nothing to release.
		/// </summary>
		private class ProviderLicense : License {
			private readonly string key;
			internal ProviderLicense(string key) {
				this.key = key;
			}
			public override string LicenseKey {
				get { return key; }
			}
			public override void Dispose() {
			}
		}
		internal delegate void aM1jwh4YUpYiVZGlMV(object sender, ActivateCompletedEventArgs e);
		/// <summary>
		/// IP_ADAPTER_INFO, as GetAdaptersInfo fills it.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		internal struct AdapterInfoBuffer {
			internal IntPtr Next;
			internal int ComboIndex;
			/// <summary>
			/// Field order and fixed sizes follow the native struct so marshaled offsets line up.
			/// Changing any of them shifts every later field.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			internal string AdapterName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 132)]
			internal string Description;
			internal uint AddressLength;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
			internal byte[] Address;
			internal int Index;
			internal uint Type;
			internal uint DhcpEnabled;
			internal IntPtr CurrentIpAddress;
			internal AddressString IpAddressList;
			internal AddressString GatewayList;
			internal AddressString DhcpServer;
			/// <summary>
			/// A bool marshals as a 4-byte Win32 BOOL by default, which matches the native field.
			/// </summary>
			internal bool HaveWins;
			internal AddressString PrimaryWinsServer;
			internal AddressString SecondaryWinsServer;
			internal long LeaseObtained;
			internal long LeaseExpires;
		}
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		internal struct AddressString {
			internal IntPtr Next;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			internal string IpAddress;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			internal string IpMask;
			internal uint Context;
		}
		[DllImport("iphlpapi.dll")]
		internal static extern int GetAdaptersInfo(IntPtr adapterInfo, ref long size);
		[DllImport("kernel32.dll", CharSet = CharSet.Auto)]
		internal static extern int GetModuleFileName(IntPtr module, StringBuilder fileName, int size);
		[DllImport("kernel32.dll")]
		internal static extern bool TerminateProcess(IntPtr process, uint exitCode);
		[DllImport("kernel32.dll")]
		internal static extern IntPtr GetCurrentProcess();
		[DllImport("user32.dll")]
		internal static extern bool EnableWindow(IntPtr window, bool enable);
		// Placeholder key (32 bytes) and initialization vector (16 bytes) of the record cipher.
		internal static readonly byte[] CipherKey = new byte[32];
		internal static readonly byte[] CipherIv = new byte[16];
		/// <summary>
		/// Default store name, also the file name when no product name is given.
		/// </summary>
		internal static string DefaultFolder = "Trial";
		internal static string SecondaryStoreName = "TrialExt";
		internal static bool UsesTimer = true;
		/// <summary>
		/// Delay in ms before the restart timer first fires.
		/// </summary>
		internal static int TimerDueTime = 30000;
		internal static readonly object awh = new object();
		internal static bool eventUnsubscribed;
		private static readonly object syncRoot = new object();
		private static readonly object keyLock = new object();
		private static System.Timers.Timer clockTimer;
		private static DateTime lastCheckTime;
		private static bool checkStarted;
		private static bool monitorStarted;
		private static bool exitHookRegistered;
		private static bool driveScanDone;
		/// <summary>
		/// Filled once by GetFixedDrives.
		/// </summary>
		private static List<DriveInfo> fixedDrives = new List<DriveInfo>();
		private static string cachedLocation;
		private static string cachedKeyFirst;
		private static string cachedKeySecond;
		private static string cachedKeyThird;
		private static string storedSecret = "";
		private static string overrideSecret = "";
		private static string defaultSecret = "";
		private static bool adapterKeyResolved;
		private static string cachedAdapterKey = "";
		private static bool productIdResolved;
		private static string cachedProductId = "";
		private static bool deviceNameResolved;
		private static string cachedDeviceName = "";
		private static Hashtable knownKeys = new Hashtable();
		// xorshift state; the seeds must not all be zero.
		private uint xorWord0 = 123456789;
		private uint xorWord1 = 362436069;
		private uint xorWord2 = 521288629;
		private uint xorWord3 = 88675123;
		/// <summary>
		/// The last 32-bit word drawn by NextRandomBit, whose bits it hands out one per call.
		/// </summary>
		private uint xorOutput;
	}
}
