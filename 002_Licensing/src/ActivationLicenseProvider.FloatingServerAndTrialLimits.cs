/*
 * Keeps connections to an activation server per session and validates them periodically, and runs
 * timer callbacks that end a trial once a time, date, day-count or run-count limit is reached.
 * CachedChannel entries live in a static dictionary, and the methods that lock take the lock on
 * that dictionary. Validate sends a heartbeat and refreshes lastHeartbeat only when the verified
 * reply echoes the request's nonce and session guid. Once heartbeatInterval seconds pass without
 * such a reply, the license state becomes ServerUnavailable. Each of the four checker classes
 * counts its own trip once in a UsageCounter, and when the counter condition holds records Expired
 * or ExpiredWithSave, may show a message and calls NotifyExit. With ShowStatus set, they also
 * disable the main window and terminate the process with exit code 1; the date, day and run
 * checkers hold the lock on awh and persist changed state through RegisterLicense.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using App.Licensing;
using cd;

namespace Licensing
{
	internal partial class ActivationLicenseProvider : LicenseProvider
	{
		internal partial class CachedChannel
		{
			/// <summary>
			/// Reads the count without taking the lock on sessions, so the value can be out of date
			/// if another thread is changing the dictionary.
			/// </summary>
			internal static int GetCachedCount()
			{
				return sessions.Count;
			}

			/// <summary>
			/// Holds the lock on sessions for the whole loop, so ValidateAll and ValidateOne, which
			/// lock the same object, cannot run Validate on an entry while it is being closed.
			/// </summary>
			internal static void CloseAll()
			{
				bool lockTaken = false;
				Dictionary<string, CachedChannel> dictionary = null;
				try
				{
					// The ref lockTaken form lets the finally block release the monitor only if it
					// was actually acquired, and the local keeps the exact object that was locked.
					System.Threading.Monitor.Enter(dictionary = sessions, ref lockTaken);
					using (Dictionary<string, CachedChannel>.Enumerator enumerator = sessions.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							KeyValuePair<string, CachedChannel> current = enumerator.Current;
							current.Value.CloseChannel();
						}
					}
					// Cleared after the loop because removing entries while enumerating a
					// Dictionary throws InvalidOperationException.
					sessions.Clear();
				}
				finally
				{
					if (lockTaken)
					{
						System.Threading.Monitor.Exit(dictionary);
					}
				}
			}

			/// <summary>
			/// An id that is not registered is ignored. Otherwise the channel is closed before the
			/// entry is removed, all under the lock.
			/// </summary>
			internal static void CloseById(string id)
			{
				bool lockTaken = false;
				Dictionary<string, CachedChannel> dictionary = null;
				try
				{
					System.Threading.Monitor.Enter(dictionary = sessions, ref lockTaken);
					if (sessions.ContainsKey(id))
					{
						sessions[id].CloseChannel();
						sessions.Remove(id);
					}
				}
				finally
				{
					if (lockTaken)
					{
						System.Threading.Monitor.Exit(dictionary);
					}
				}
			}

			/// <summary>
			/// Empties the dictionary without calling CloseChannel on the entries, unlike CloseAll.
			/// </summary>
			internal static void ClearCache()
			{
				bool lockTaken = false;
				Dictionary<string, CachedChannel> dictionary = null;
				try
				{
					System.Threading.Monitor.Enter(dictionary = sessions, ref lockTaken);
					sessions.Clear();
				}
				finally
				{
					if (lockTaken)
					{
						System.Threading.Monitor.Exit(dictionary);
					}
				}
			}

			/// <summary>
			/// Dictionary.Add throws ArgumentException if the id is already present, so an id can
			/// be registered only once until it is removed.
			/// </summary>
			internal static void Register(string id, CachedChannel entry)
			{
				sessions.Add(id, entry);
			}

			public CachedChannel(ulong id, byte[] data, Guid guid, int interval, string name, int grace, ActivationLicenseProvider.ConfigEntry config, IActivationService service, ChannelFactory<IActivationService> factory)
			{
				dd.RuntimeGuard.SLV0fFIsptsZtjvFft17();
				// ServerName is a fresh random guid string, unrelated to the name argument. It is
				// the value handed to rkLsgwaBI5 when this session fails its heartbeat.
				ServerName = Guid.NewGuid().ToString();
				sessionId = id;
				payload = data;
				sessionGuid = guid;
				heartbeatInterval = interval;
				label = name;
				gracePeriod = grace;
				licenseData = config;
				channel = service;
				// Starting lastHeartbeat at construction gives a new session a full
				// heartbeatInterval before the first successful reply is required.
				lastHeartbeat = DateTime.Now;
				channelFactory = factory;
			}

			public void StopTimer()
			{
				if (ExpiryTimer != null)
				{
					try
					{
						// Change(-1, -1) is Timeout.Infinite for both due time and period, which
						// stops further callbacks before the timer is disposed. A second call
						// finds ExpiryTimer null and does nothing.
						ExpiryTimer.Change(-1, -1);
						ExpiryTimer.Dispose();
						ExpiryTimer = null;
					}
					catch
					{
					}
				}
			}

			internal void CloseChannel()
			{
				IChannel commChannel = null;
				try
				{
					try
					{
						if (channel != null)
						{
							// The proxy from ChannelFactory also implements IChannel, which gives
							// access to State, Close and Abort.
							commChannel = (IChannel)(object)channel;
							// Close on a faulted channel throws, so a faulted channel is aborted
							// instead.
							if (commChannel.State != CommunicationState.Faulted)
							{
								((ICommunicationObject)commChannel).Close();
							}
							else
							{
								commChannel.Abort();
							}
						}
					}
					catch
					{
						// If Close throws part way, Abort releases the channel's resources without
						// the graceful handshake.
						if (commChannel != null)
						{
							commChannel.Abort();
						}
					}
					finally
					{
						// Clearing channel on every path makes the next Validate call
						// CreateChannel.
						channel = null;
					}
				}
				catch
				{
				}
				finally
				{
					channel = null;
				}
			}

			internal void CreateChannel()
			{
				// While this flag is true, Validate returns at once, so a concurrent Validate does
				// not use a half-built channel. Both catch blocks swallow every exception, so the
				// flag is always reset at the end.
				isConnected = true;
				try
				{
					channel = channelFactory.CreateChannel();
				}
				catch
				{
					try
					{
						// If the existing factory cannot create a channel, a new factory is built
						// from TcpBinding and ServerAddress, with the Windows client credential
						// when one is set. It replaces channelFactory for later calls; if this
						// also fails, channel keeps its previous value.
						ChannelFactory<IActivationService> factory = new ChannelFactory<IActivationService>(TcpBinding, new EndpointAddress(new Uri(ServerAddress), Array.Empty<AddressHeader>()));
						if (Credential != null)
						{
							factory.Credentials.Windows.ClientCredential = Credential;
						}
						channelFactory = factory;
						channel = channelFactory.CreateChannel();
					}
					catch
					{
					}
				}
				isConnected = false;
			}

			/// <summary>
			/// Matches the TimerCallback signature and passes state to each entry. The lock is held
			/// across every entry's network round trip, so CloseAll and CloseById wait until all
			/// validations finish.
			/// </summary>
			internal static void ValidateAll(object state)
			{
				bool lockTaken = false;
				Dictionary<string, CachedChannel> dictionary = null;
				try
				{
					System.Threading.Monitor.Enter(dictionary = sessions, ref lockTaken);
					using (Dictionary<string, CachedChannel>.Enumerator enumerator = sessions.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							KeyValuePair<string, CachedChannel> current = enumerator.Current;
							current.Value.Validate(state);
						}
					}
				}
				finally
				{
					if (lockTaken)
					{
						System.Threading.Monitor.Exit(dictionary);
					}
				}
			}

			/// <summary>
			/// Same as ValidateAll but for one session; an id that is not registered is ignored.
			/// </summary>
			internal static void ValidateOne(object state, string id)
			{
				bool lockTaken = false;
				Dictionary<string, CachedChannel> dictionary = null;
				try
				{
					System.Threading.Monitor.Enter(dictionary = sessions, ref lockTaken);
					if (sessions.ContainsKey(id))
					{
						sessions[id].Validate(state);
					}
				}
				finally
				{
					if (lockTaken)
					{
						System.Threading.Monitor.Exit(dictionary);
					}
				}
			}

			internal void Validate(object state)
			{
				if (isConnected)
				{
					return;
				}
				// A channel dropped by an earlier failure is rebuilt here before the heartbeat is
				// sent.
				if (channel == null)
				{
					CreateChannel();
				}
				if (channel != null)
				{
					try
					{
						// sessionId is converted with BitConverter, so its byte order follows the
						// machine's endianness.
						byte[] bytes = BitConverter.GetBytes(sessionId);
						byte[] array = new byte[8];
						// Eight fresh random bytes serve as a nonce that the server must echo,
						// tying a reply to this request.
						using (RandomNumberGenerator random = RandomNumberGenerator.Create())
						{
							random.GetBytes(array);
						}
						// Request layout: byte 0 is the mode, bytes 1–8 the session id, 9–16 the
						// nonce, 17–32 the session guid, and 33 onward the payload. For example, a
						// 20-byte payload gives a 53-byte request.
						byte[] array2 = new byte[33 + payload.Length];
						// Only a boxed true selects mode 2; false, null or any non-bool state
						// selects mode 1.
						if (state is bool && (bool)state)
						{
							array2[0] = 2;
						}
						else
						{
							array2[0] = 1;
						}
						Array.Copy(bytes, 0, array2, 1, 8);
						Array.Copy(array, 0, array2, 9, 8);
						Array.Copy(sessionGuid.ToByteArray(), 0, array2, 17, 16);
						Array.Copy(payload, 0, array2, 33, payload.Length);
						byte[] array3 = channel.Activate(array2);
						// Replies that are null or shorter than 8 bytes are skipped without error,
						// and so are replies that fail VerifyLicense.
						if (array3 != null && array3.Length >= 8)
						{
							byte[] array4 = array3;
							if (KeyLicenseProvider.LicenseVerifier.VerifyLicense(array4))
							{
								MemoryStream input = new MemoryStream(array4);
								BinaryReader binaryReader = new BinaryReader(input);
								input.Position = 0L;
								// The reply starts with an Int32 length, followed by that many
								// bytes and then the remainder as the second part. For example, a
								// 100-byte reply with prefix 60 splits into 60 bytes and 100 - 4 -
								// 60 = 36 bytes.
								byte[] bytes1 = binaryReader.ReadBytes(binaryReader.ReadInt32());
								byte[] bytes2 = binaryReader.ReadBytes((int)(input.Length - 4L - bytes1.Length));
								binaryReader.Close();
								// lastHeartbeat moves forward only when the second part carries
								// both the nonce just sent and this session's guid. A reply to an
								// earlier request therefore does not extend the session.
								if (ActivationLicenseProvider.BytesMatchAt(array, bytes2, 0, 0, 8) && ActivationLicenseProvider.BytesMatchAt(sessionGuid.ToByteArray(), bytes2, 0, 8, 16))
								{
									lastHeartbeat = DateTime.Now;
								}
							}
						}
					}
					catch
					{
						// On any failure the channel is torn down and rebuilt for the next round.
						// lastHeartbeat is not refreshed, so the failure counts toward the
						// timeout.
						try
						{
							CloseChannel();
						}
						catch
						{
						}
						try
						{
							CreateChannel();
						}
						catch
						{
						}
					}
				}
				// For example, with an interval of 120 seconds, a session last confirmed 90
				// seconds ago returns here. At 121 seconds it falls through to the unavailable
				// path.
				if ((DateTime.Now - lastHeartbeat).TotalSeconds <= (double)heartbeatInterval)
				{
					return;
				}
				// When JvisCnwvr4 is set, the state is written to wWQswZY1BT. Otherwise it goes to
				// the setter for the current license source; sources other than HDD and
				// ExternalAssembly get neither.
				if (LicenseService.ProcessMonitor.CdmsTgALBe().JvisCnwvr4)
				{
					LicenseService.ProcessMonitor.CdmsTgALBe().wWQswZY1BT = LicenseStates.LicenseState.ServerUnavailable;
				}
				else
				{
					if (LicenseService.ProcessMonitor.CdmsTgALBe().q0P7lA2b1t() == LicenseLocation.LicenseSource.HDD)
					{
						LicenseService.ProcessMonitor.CdmsTgALBe().fim7wHIyJW(LicenseStates.LicenseState.ServerUnavailable);
					}
					if (LicenseService.ProcessMonitor.CdmsTgALBe().q0P7lA2b1t() == LicenseLocation.LicenseSource.ExternalAssembly)
					{
						LicenseService.ProcessMonitor.CdmsTgALBe().B757KO2h7L(LicenseStates.LicenseState.ServerUnavailable);
					}
				}
				// The entry stays in sessions, so a later ValidateAll runs Validate on it again.
				// While lastHeartbeat is still stale, that run repeats this path.
				StopTimer();
				LicenseService.ProcessMonitor.rkLsgwaBI5(ServerName);
				LicenseService.ProcessMonitor.RJ6skwdIum();
				ForwardFailure(licenseData);
			}

			static CachedChannel()
			{
				dd.RuntimeGuard.SLV0fFIsptsZtjvFft17();
				// The shared dictionary is created once, before any static method above can use
				// it.
				sessions = new Dictionary<string, CachedChannel>();
			}
		}

		/// <summary>
		/// A checker adds one to CurrentCount the first time its own limit trips. Anonymous
		/// configurations expire only when CurrentCount reaches RequiredCount; all others expire at
		/// the first trip.
		/// </summary>
		private class UsageCounter
		{
			internal int RequiredCount;
			internal int CurrentCount;

			public UsageCounter()
			{
				dd.RuntimeGuard.SLV0fFIsptsZtjvFft17();
			}
		}

		private class ExpiryCheckTimer
		{
			/// <summary>
			/// A static slot for one instance; Release clears it.
			/// </summary>
			internal static ExpiryCheckTimer ExpiryInstance;
			internal Timer Timer;
			internal ActivationLicenseProvider.UsageCounter Counter;
			private bool counted;
			private ActivationLicenseProvider.ConfigEntry settings;
			private Assembly assembly;

			public ExpiryCheckTimer(ActivationLicenseProvider.ConfigEntry config, Assembly target)
			{
				dd.RuntimeGuard.SLV0fFIsptsZtjvFft17();
				assembly = target;
				settings = config;
			}

			public void Release()
			{
				if (Timer != null)
				{
					Timer.Dispose();
				}
				ExpiryInstance = null;
			}

			internal void OnTimerElapsed(object state)
			{
				try
				{
					// The timer is disposed at the start of the callback, so it cannot fire again,
					// whether or not expiry follows.
					Timer.Dispose();
				}
				catch
				{
				}
				// counted makes this instance add to the shared count at most once.
				if (!counted)
				{
					Counter.CurrentCount++;
					counted = true;
				}
				try
				{
					// For example, an anonymous configuration with RequiredCount 2: the first
					// tripped checker raises CurrentCount to 1 and nothing happens; the second
					// raises it to 2 and expiry proceeds. A non-anonymous configuration expires on
					// the first trip.
					if (settings.IsAnonymous && Counter.RequiredCount <= Counter.CurrentCount || !settings.IsAnonymous && Counter.CurrentCount > 0)
					{
						// AllowSave chooses the ExpiredWithSave state instead of Expired.
						if (settings != null && settings.AllowSave)
						{
							LicenseService.ProcessMonitor.CdmsTgALBe().o547WM8dZv(LicenseStates.LicenseState.ExpiredWithSave);
						}
						else
						{
							LicenseService.ProcessMonitor.CdmsTgALBe().o547WM8dZv(LicenseStates.LicenseState.Expired);
						}
						// The value from Bc678QEiAx is passed to the setter for the current
						// source, HDD or ExternalAssembly.
						if (LicenseService.ProcessMonitor.CdmsTgALBe().q0P7lA2b1t() == LicenseLocation.LicenseSource.HDD)
						{
							LicenseService.ProcessMonitor.CdmsTgALBe().fim7wHIyJW(LicenseService.ProcessMonitor.CdmsTgALBe().Bc678QEiAx());
						}
						if (LicenseService.ProcessMonitor.CdmsTgALBe().q0P7lA2b1t() == LicenseLocation.LicenseSource.ExternalAssembly)
						{
							LicenseService.ProcessMonitor.CdmsTgALBe().B757KO2h7L(LicenseService.ProcessMonitor.CdmsTgALBe().Bc678QEiAx());
						}
						// In the IsUnlimited case the Hostname text is shown. When ShowStatus is
						// also set, the restart timer is armed first if UsesTimer, and the main
						// window is disabled before ShowMessage runs.
						if (settings.IsUnlimited)
						{
							if (settings.ShowStatus)
							{
								if (ActivationLicenseProvider.UsesTimer)
								{
									// The restart callback terminates the process once
									// TimerDueTime elapses, independently of what ShowMessage
									// does.
									ActivationLicenseProvider.HeartbeatTimer.RestartTimer = new Timer(new HeartbeatTimer().OnRestartElapsed, null, ActivationLicenseProvider.TimerDueTime, 30000);
								}
								try
								{
									ActivationLicenseProvider.EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
								}
								catch
								{
								}
							}
							string text = settings.Hostname;
							ShowMessage(text);
						}
						// NotifyExit always runs once expiry is reached. The process is terminated
						// here only when ShowStatus is set.
						LicenseService.ProcessMonitor.NotifyExit();
						if (settings.ShowStatus)
						{
							try
							{
								// Exit code 1 after the state is recorded and NotifyExit has run.
								ActivationLicenseProvider.TerminateProcess(ActivationLicenseProvider.GetCurrentProcess(), 1);
							}
							catch
							{
							}
						}
					}
				}
				catch
				{
				}
			}

			static ExpiryCheckTimer()
			{
				dd.RuntimeGuard.SLV0fFIsptsZtjvFft17();
			}
		}

		private class HeartbeatTimer
		{
			/// <summary>
			/// A static slot for the timer armed by the expiry paths. Each expiry path that arms a
			/// new one replaces the previous reference.
			/// </summary>
			internal static Timer RestartTimer;

			public HeartbeatTimer()
			{
				dd.RuntimeGuard.SLV0fFIsptsZtjvFft17();
			}

			internal void OnRestartElapsed(object state)
			{
				// The 30-second period would repeat the callback, so the timer is disposed first.
				// NotifyExit then runs before exit code 1.
				RestartTimer.Dispose();
				LicenseService.ProcessMonitor.NotifyExit();
				try
				{
					ActivationLicenseProvider.TerminateProcess(ActivationLicenseProvider.GetCurrentProcess(), 1);
				}
				catch
				{
				}
			}
		}

		private class DateExpiryChecker
		{
			internal static DateExpiryChecker DateInstance;
			internal Timer Timer;
			internal ActivationLicenseProvider.UsageCounter Counter;
			private bool counted;
			private ActivationLicenseProvider.ConfigEntry settings;
			private ActivationLicenseProvider.ByteCipher state;
			private Type targetType;
			private byte[] firstBlock;
			private byte[] secondBlock;

			public DateExpiryChecker(ActivationLicenseProvider.ConfigEntry config, ByteCipher cipher, Type type, byte[] first, byte[] second)
			{
				dd.RuntimeGuard.SLV0fFIsptsZtjvFft17();
				// These empty arrays are overwritten by the arguments a few lines later, so a null
				// argument leaves the field null.
				firstBlock = new byte[0];
				secondBlock = new byte[0];
				settings = config;
				state = cipher;
				targetType = type;
				firstBlock = first;
				secondBlock = second;
			}

			public void Release()
			{
				if (Timer != null)
				{
					Timer.Dispose();
				}
				DateInstance = null;
			}

			internal void CheckDateExpiry(object timerState)
			{
				string text;
				bool lockTaken = false;
				object obj = null;
				try
				{
					// awh serializes this check with the day and run checkers, which lock the same
					// object, so state updates and RegisterLicense calls do not interleave.
					System.Threading.Monitor.Enter(obj = ActivationLicenseProvider.awh, ref lockTaken);
					// IssuedOn moves forward only when the clock is at or past it, and each move
					// is persisted. For example, with IssuedOn on the 10th and a clock reading the
					// 8th, IssuedOn stays on the 10th, so setting the clock back does not delay
					// expiry.
					if (DateTime.Compare(DateTime.Now, state.IssuedOn) >= 0)
					{
						state.IssuedOn = DateTime.Now;
						ActivationLicenseProvider.RegisterLicense(ref state, targetType, true, null);
					}
					// Expiry is judged on the latest date seen, stored in IssuedOn, not on the
					// current clock.
					if (state.IssuedOn >= settings.ExpiryDate)
					{
						if (!counted)
						{
							Counter.CurrentCount++;
							counted = true;
						}
						if (settings.IsAnonymous && Counter.RequiredCount <= Counter.CurrentCount || !settings.IsAnonymous && Counter.CurrentCount > 0)
						{
							try
							{
								if (settings != null && settings.AllowSave)
								{
									LicenseService.ProcessMonitor.CdmsTgALBe().o547WM8dZv(LicenseStates.LicenseState.ExpiredWithSave);
								}
								else
								{
									LicenseService.ProcessMonitor.CdmsTgALBe().o547WM8dZv(LicenseStates.LicenseState.Expired);
								}
								if (LicenseService.ProcessMonitor.CdmsTgALBe().q0P7lA2b1t() == LicenseLocation.LicenseSource.HDD)
								{
									LicenseService.ProcessMonitor.CdmsTgALBe().fim7wHIyJW(LicenseService.ProcessMonitor.CdmsTgALBe().Bc678QEiAx());
								}
								if (LicenseService.ProcessMonitor.CdmsTgALBe().q0P7lA2b1t() == LicenseLocation.LicenseSource.ExternalAssembly)
								{
									LicenseService.ProcessMonitor.CdmsTgALBe().B757KO2h7L(LicenseService.ProcessMonitor.CdmsTgALBe().Bc678QEiAx());
								}
								// Disposing here stops further date checks once expiry has been
								// recorded.
								Timer.Dispose();
								if (settings.IsExportable)
								{
									// The LicenseeName template has ConfigKey19 replaced by the
									// expiry date and ConfigKey20 by the current time. Both use
									// DateTime.ToString, so the format follows the current
									// culture.
									text = settings.LicenseeName;
									text = text.Replace(ActivationLicenseProvider.LicenseConstants.ConfigKey19, settings.ExpiryDate.ToString());
									text = text.Replace(ActivationLicenseProvider.LicenseConstants.ConfigKey20, DateTime.Now.ToString());
									if (settings.ShowStatus)
									{
										if (ActivationLicenseProvider.UsesTimer)
										{
											ActivationLicenseProvider.HeartbeatTimer.RestartTimer = new Timer(new HeartbeatTimer().OnRestartElapsed, null, ActivationLicenseProvider.TimerDueTime, 30000);
										}
										try
										{
											ActivationLicenseProvider.EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
										}
										catch
										{
										}
									}
									ActivationLicenseProvider.ShowMessage(text);
								}
								LicenseService.ProcessMonitor.NotifyExit();
								if (settings.ShowStatus)
								{
									try
									{
										ActivationLicenseProvider.TerminateProcess(ActivationLicenseProvider.GetCurrentProcess(), 1);
									}
									catch
									{
									}
									// Returning from inside the try still runs the finally block,
									// which releases awh.
									return;
								}
							}
							catch
							{
							}
						}
					}
				}
				finally
				{
					if (lockTaken)
					{
						System.Threading.Monitor.Exit(obj);
					}
				}
			}

			static DateExpiryChecker()
			{
				dd.RuntimeGuard.SLV0fFIsptsZtjvFft17();
			}
		}

		private class DayCountChecker
		{
			internal static DayCountChecker DayInstance;
			internal Timer Timer;
			private ActivationLicenseProvider.ConfigEntry settings;
			private ActivationLicenseProvider.ByteCipher state;
			internal ActivationLicenseProvider.UsageCounter Counter;
			private bool counted;
			private Type targetType;
			private byte[] firstBlock;
			private byte[] secondBlock;

			public DayCountChecker(ActivationLicenseProvider.ConfigEntry config, ActivationLicenseProvider.ByteCipher cipher, Type type, byte[] first, byte[] second)
			{
				dd.RuntimeGuard.SLV0fFIsptsZtjvFft17();
				firstBlock = new byte[0];
				secondBlock = new byte[0];
				settings = config;
				state = cipher;
				targetType = type;
				firstBlock = first;
				secondBlock = second;
			}

			public void Release()
			{
				if (Timer != null)
				{
					Timer.Dispose();
				}
				DayInstance = null;
			}

			internal void CheckDayCount(object timerState)
			{
				int num;
				DateTime dateTime;
				int num2;
				string text;
				bool lockTaken = false;
				object obj = null;
				try
				{
					System.Threading.Monitor.Enter(obj = ActivationLicenseProvider.awh, ref lockTaken);
					// num equals Version here, so the test below is true whenever the whole-day
					// distance to LastCheckedOn is not zero.
					num = state.Version;
					if (num != state.Version + Math.Abs(DateTime.Now.Subtract(state.LastCheckedOn).Days))
					{
						DateTime now = DateTime.Now;
						// Days are added only when the clock is after LastCheckedOn, but
						// LastCheckedOn is reset to now either way. For example, Version 4 last
						// checked 3 days and 5 hours ago becomes 7; TimeSpan.Days truncates and
						// the reset drops the leftover 5 hours.
						if (now.CompareTo(state.LastCheckedOn) > 0)
						{
							state.Version += Math.Abs(DateTime.Now.Subtract(state.LastCheckedOn).Days);
						}
						dateTime = (state.LastCheckedOn = DateTime.Now);
						LicenseService.ProcessMonitor.CdmsTgALBe().yUQ71hUIqy(state.Version);
						ActivationLicenseProvider.RegisterLicense(ref state, targetType, true, null);
					}
					// The test is strict: with a limit of 30, day 30 still runs and day 31
					// expires.
					if (state.Version > settings.GraceDayLimit)
					{
						if (!counted)
						{
							Counter.CurrentCount++;
							counted = true;
						}
						if (settings.IsAnonymous && Counter.RequiredCount <= Counter.CurrentCount || !settings.IsAnonymous && Counter.CurrentCount > 0)
						{
							try
							{
								if (settings != null && settings.AllowSave)
								{
									LicenseService.ProcessMonitor.CdmsTgALBe().o547WM8dZv(LicenseStates.LicenseState.ExpiredWithSave);
								}
								else
								{
									LicenseService.ProcessMonitor.CdmsTgALBe().o547WM8dZv(LicenseStates.LicenseState.Expired);
								}
								if (LicenseService.ProcessMonitor.CdmsTgALBe().q0P7lA2b1t() == LicenseLocation.LicenseSource.HDD)
								{
									LicenseService.ProcessMonitor.CdmsTgALBe().fim7wHIyJW(LicenseService.ProcessMonitor.CdmsTgALBe().Bc678QEiAx());
								}
								if (LicenseService.ProcessMonitor.CdmsTgALBe().q0P7lA2b1t() == LicenseLocation.LicenseSource.ExternalAssembly)
								{
									LicenseService.ProcessMonitor.CdmsTgALBe().B757KO2h7L(LicenseService.ProcessMonitor.CdmsTgALBe().Bc678QEiAx());
								}
								Timer.Dispose();
								if (settings.IsBundled)
								{
									// Version exceeds GraceDayLimit at this point, so the
									// difference is negative and the clamp always gives 0.
									num2 = settings.GraceDayLimit - state.Version;
									if (num2 < 0)
									{
										num2 = 0;
									}
									// The CompanyName template has ConfigKey15 replaced by the
									// days used, ConfigKey18 by the limit and ConfigKey16 by the
									// days left.
									text = settings.CompanyName;
									text = text.Replace(ActivationLicenseProvider.LicenseConstants.ConfigKey15, state.Version.ToString());
									text = text.Replace(ActivationLicenseProvider.LicenseConstants.ConfigKey18, settings.GraceDayLimit.ToString());
									text = text.Replace(ActivationLicenseProvider.LicenseConstants.ConfigKey16, num2.ToString());
									if (settings.ShowStatus)
									{
										if (ActivationLicenseProvider.UsesTimer)
										{
											ActivationLicenseProvider.HeartbeatTimer.RestartTimer = new Timer(new HeartbeatTimer().OnRestartElapsed, null, ActivationLicenseProvider.TimerDueTime, 30000);
										}
										try
										{
											ActivationLicenseProvider.EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
										}
										catch
										{
										}
									}
									ActivationLicenseProvider.ShowMessage(text);
								}
								LicenseService.ProcessMonitor.NotifyExit();
								if (settings.ShowStatus)
								{
									try
									{
										ActivationLicenseProvider.TerminateProcess(ActivationLicenseProvider.GetCurrentProcess(), 1);
									}
									catch
									{
									}
									return;
								}
							}
							catch
							{
							}
						}
					}
				}
				finally
				{
					if (lockTaken)
					{
						System.Threading.Monitor.Exit(obj);
					}
				}
			}

			static DayCountChecker()
			{
				dd.RuntimeGuard.SLV0fFIsptsZtjvFft17();
			}
		}

		private class RunCountChecker
		{
			internal static RunCountChecker RunInstance;
			internal Timer Timer;
			private ActivationLicenseProvider.ConfigEntry settings;
			private ActivationLicenseProvider.ByteCipher state;
			internal ActivationLicenseProvider.UsageCounter Counter;
			private bool counted;
			private Type targetType;
			private byte[] firstBlock;
			private byte[] secondBlock;

			public void Release()
			{
				if (Timer != null)
				{
					Timer.Dispose();
				}
				RunInstance = null;
			}

			public RunCountChecker(ActivationLicenseProvider.ConfigEntry config, ActivationLicenseProvider.ByteCipher cipher, Type type, byte[] first, byte[] second)
			{
				dd.RuntimeGuard.SLV0fFIsptsZtjvFft17();
				firstBlock = new byte[0];
				secondBlock = new byte[0];
				settings = config;
				state = cipher;
				targetType = type;
				firstBlock = first;
				secondBlock = second;
			}

			internal void CheckRunCount(object timerState)
			{
				int num;
				string text;
				bool lockTaken = false;
				object obj = null;
				try
				{
					System.Threading.Monitor.Enter(obj = ActivationLicenseProvider.awh, ref lockTaken);
					// Each callback counts one more run and persists it before the limit test, so
					// the run is saved even when the process is about to exit.
					state.GraceDays++;
					LicenseService.ProcessMonitor.CdmsTgALBe().Pg29adIjoO(state.GraceDays);
					ActivationLicenseProvider.RegisterLicense(ref state, targetType, true, null);
					// The test is inclusive: with a limit of 10, the tenth callback expires.
					if (state.GraceDays >= settings.CheckIntervalMinutes)
					{
						if (!counted)
						{
							Counter.CurrentCount++;
							counted = true;
						}
						if (settings.IsAnonymous && Counter.RequiredCount <= Counter.CurrentCount || !settings.IsAnonymous && Counter.CurrentCount > 0)
						{
							if (settings != null && settings.AllowSave)
							{
								LicenseService.ProcessMonitor.CdmsTgALBe().o547WM8dZv(LicenseStates.LicenseState.ExpiredWithSave);
							}
							else
							{
								LicenseService.ProcessMonitor.CdmsTgALBe().o547WM8dZv(LicenseStates.LicenseState.Expired);
							}
							if (LicenseService.ProcessMonitor.CdmsTgALBe().q0P7lA2b1t() == LicenseLocation.LicenseSource.HDD)
							{
								LicenseService.ProcessMonitor.CdmsTgALBe().fim7wHIyJW(LicenseService.ProcessMonitor.CdmsTgALBe().Bc678QEiAx());
							}
							if (LicenseService.ProcessMonitor.CdmsTgALBe().q0P7lA2b1t() == LicenseLocation.LicenseSource.ExternalAssembly)
							{
								LicenseService.ProcessMonitor.CdmsTgALBe().B757KO2h7L(LicenseService.ProcessMonitor.CdmsTgALBe().Bc678QEiAx());
							}
							Timer.Dispose();
							if (settings.IsEnterprise)
							{
								// GraceDays is at or above the limit here, so after the clamp the
								// value is 0.
								num = settings.CheckIntervalMinutes - state.GraceDays;
								if (num < 0)
								{
									num = 0;
								}
								// The ActivationUrl template has ConfigKey25 replaced by the runs
								// used, ConfigKey26 by the limit and ConfigKey17 by the runs left.
								text = settings.ActivationUrl;
								text = text.Replace(ActivationLicenseProvider.LicenseConstants.ConfigKey25, state.GraceDays.ToString());
								text = text.Replace(ActivationLicenseProvider.LicenseConstants.ConfigKey26, settings.CheckIntervalMinutes.ToString());
								text = text.Replace(ActivationLicenseProvider.LicenseConstants.ConfigKey17, num.ToString());
								if (settings.ShowStatus)
								{
									if (ActivationLicenseProvider.UsesTimer)
									{
										ActivationLicenseProvider.HeartbeatTimer.RestartTimer = new Timer(new HeartbeatTimer().OnRestartElapsed, null, ActivationLicenseProvider.TimerDueTime, 30000);
									}
									try
									{
										ActivationLicenseProvider.EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
									}
									catch
									{
									}
								}
								ActivationLicenseProvider.ShowMessage(text);
							}
							LicenseService.ProcessMonitor.NotifyExit();
							if (settings.ShowStatus)
							{
								try
								{
									ActivationLicenseProvider.TerminateProcess(ActivationLicenseProvider.GetCurrentProcess(), 1);
								}
								catch
								{
								}
							}
						}
					}
				}
				finally
				{
					if (lockTaken)
					{
						System.Threading.Monitor.Exit(obj);
					}
				}
			}

			static RunCountChecker()
			{
				dd.RuntimeGuard.SLV0fFIsptsZtjvFft17();
			}
		}
	}
}
