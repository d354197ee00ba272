/*
 * Keeps a lock-guarded registry of license-server sessions keyed by string. Each LicenseClient
 * holds a WCF channel to an activation service and, when validated, sends a binary request, checks
 * the signed reply, and records ServerUnavailable once too long passes without a matching answer.
 * Separate timer-driven checkers (assembly expiry, calendar date, accumulated usage days) count
 * failures in a UsageCounters object and, once the limit is met, set an expired state, may show a
 * message, call NotifyExit and may end the process. RestartTimerHandler provides a delayed forced
 * exit. A client must be added with RegisterSession before the key-based Stop, Close and Notify
 * methods can reach it.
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
using Licensing;

namespace App.Licensing
{
    internal partial class KeyLicenseProvider : LicenseProvider
    {
        internal partial class LicenseClient
        {
            /// <summary>
            /// Stops the heartbeat of the client registered under key, if any. An unknown key does
            /// nothing. The client stays registered and its channel stays open.
            /// </summary>
            internal static void StopSessionTimer(string key)
            {
                // lockTaken is set by Monitor.Enter only once the lock is held, so the finally
                // block releases it only when it was taken. sync keeps the exact object that was
                // locked for the matching Exit.
                bool lockTaken = false;
                Dictionary<string, LicenseClient> sync = default(Dictionary<string, LicenseClient>);
                try
                {
                    Monitor.Enter(sync = instances, ref lockTaken);
                    if (instances.ContainsKey(key))
                    {
                        instances[key].StopTimer();
                    }
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(sync);
                    }
                }
            }
            /// <summary>
            /// Reads Count without taking the registry lock, so the result can be stale if another
            /// thread is adding or removing sessions at the same moment.
            /// </summary>
            internal static int SessionCount()
            {
                return instances.Count;
            }
            /// <summary>
            /// Closes every registered channel and then empties the registry, all under one lock.
            /// Heartbeat timers are not stopped here, because CloseChannel touches only the proxy.
            /// </summary>
            internal static void CloseAllSessions()
            {
                bool lockTaken = false;
                Dictionary<string, LicenseClient> sync = default(Dictionary<string, LicenseClient>);
                try
                {
                    Monitor.Enter(sync = instances, ref lockTaken);
                    foreach (KeyValuePair<string, LicenseClient> entry in instances)
                    {
                        entry.Value.CloseChannel();
                    }
                    // Clearing after the loop rather than removing inside it matters, because
                    // changing a Dictionary during foreach throws InvalidOperationException.
                    instances.Clear();
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(sync);
                    }
                }
            }
            /// <summary>
            /// Closes and unregisters one session. A missing key is ignored, so calling this twice
            /// for the same key is harmless.
            /// </summary>
            internal static void CloseSession(string key)
            {
                bool lockTaken = false;
                Dictionary<string, LicenseClient> sync = default(Dictionary<string, LicenseClient>);
                try
                {
                    Monitor.Enter(sync = instances, ref lockTaken);
                    if (instances.ContainsKey(key))
                    {
                        instances[key].CloseChannel();
                        instances.Remove(key);
                    }
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(sync);
                    }
                }
            }
            /// <summary>
            /// Forgets all sessions without closing their channels or stopping their timers, unlike
            /// CloseAllSessions.
            /// </summary>
            internal static void RemoveAllSessions()
            {
                bool lockTaken = false;
                Dictionary<string, LicenseClient> sync = default(Dictionary<string, LicenseClient>);
                try
                {
                    Monitor.Enter(sync = instances, ref lockTaken);
                    instances.Clear();
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(sync);
                    }
                }
            }
            /// <summary>
            /// Unlike the other registry methods, this one takes no lock. Dictionary.Add throws
            /// ArgumentException if key is already registered, so each key can be registered once
            /// until it is closed or cleared.
            /// </summary>
            internal static void RegisterSession(string key, LicenseClient client)
            {
                instances.Add(key, client);
            }
            /// <summary>
            /// Stores the session settings. The channel may be supplied ready-made as proxy, or
            /// created later by OpenChannel from channelFactory.
            /// </summary>
            public LicenseClient(ulong licenseId, byte[] extraData, Guid installationId, int maxAgeSeconds, string endpointName, int clientMode, LicenseVerifier licenseData, IActivationService proxy, ChannelFactory<IActivationService> channelFactory)
            {
                // Each client gets its own random ProxyUrl, which the failure path passes to
                // rkLsgwaBI5.
                ProxyUrl = Guid.NewGuid().ToString();
                this.licenseId = licenseId;
                this.extraData = extraData;
                this.installationId = installationId;
                this.maxAgeSeconds = maxAgeSeconds;
                this.endpointName = endpointName;
                this.clientMode = clientMode;
                this.licenseData = licenseData;
                this.proxy = proxy;
                // The max-age window starts at construction. For example, with maxAgeSeconds 300,
                // a client that never gets a matching reply reports ServerUnavailable on the first
                // ValidateLicense call made more than 300 seconds after it was built.
                lastValidated = DateTime.Now;
                this.channelFactory = channelFactory;
            }
            /// <summary>
            /// Change(-1, -1) disables further callbacks before Dispose. Setting the field to null
            /// makes repeat calls no-ops. Any exception during shutdown is swallowed.
            /// </summary>
            public void StopTimer()
            {
                if (HeartbeatTimer != null)
                {
                    try
                    {
                        HeartbeatTimer.Change(-1, -1);
                        HeartbeatTimer.Dispose();
                        HeartbeatTimer = null;
                    }
                    catch
                    {
                    }
                }
            }
            /// <summary>
            /// Shuts the channel down and always leaves proxy null. A faulted channel is aborted,
            /// because Close on a faulted WCF channel throws. If Close itself throws, the channel
            /// is aborted instead. Every exception is swallowed, so callers never see a failure
            /// from here.
            /// </summary>
            internal void CloseChannel()
            {
                IChannel channel = null;
                try
                {
                    try
                    {
                        try
                        {
                            if (proxy != null)
                            {
                                channel = (IChannel)proxy;
                                if (channel.State != CommunicationState.Faulted)
                                {
                                    channel.Close();
                                }
                                else
                                {
                                    channel.Abort();
                                }
                            }
                        }
                        catch
                        {
                            if (channel != null)
                            {
                                channel.Abort();
                            }
                        }
                    }
                    finally
                    {
                        proxy = null;
                    }
                }
                catch
                {
                }
                finally
                {
                    proxy = null;
                }
            }
            /// <summary>
            /// While this runs, isConnecting makes ValidateLicense return at once. The existing
            /// factory is tried first. If that throws, a new factory is built from Binding and
            /// EndpointAddress, with Windows credentials when Credential is set, and it replaces
            /// channelFactory for later calls. Both failures are swallowed, so proxy can stay null
            /// and isConnecting is always reset.
            /// </summary>
            internal void OpenChannel()
            {
                isConnecting = true;
                try
                {
                    proxy = channelFactory.CreateChannel();
                }
                catch
                {
                    try
                    {
                        ChannelFactory<IActivationService> factory = new ChannelFactory<IActivationService>(Binding, new EndpointAddress(new Uri(EndpointAddress)));
                        if (Credential != null)
                        {
                            factory.Credentials.Windows.ClientCredential = Credential;
                        }
                        channelFactory = factory;
                        proxy = channelFactory.CreateChannel();
                    }
                    catch
                    {
                    }
                }
                isConnecting = false;
            }
            /// <summary>
            /// Validates every registered client while holding the registry lock. Each
            /// ValidateLicense call can make a network round trip, so other registry operations
            /// wait until the whole pass ends.
            /// </summary>
            internal static void NotifyAllSessions(object force)
            {
                bool lockTaken = false;
                Dictionary<string, LicenseClient> sync = default(Dictionary<string, LicenseClient>);
                try
                {
                    Monitor.Enter(sync = instances, ref lockTaken);
                    foreach (KeyValuePair<string, LicenseClient> entry in instances)
                    {
                        entry.Value.ValidateLicense(force);
                    }
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(sync);
                    }
                }
            }
            /// <summary>
            /// Validates only the client under key, under the registry lock. An unknown key does
            /// nothing.
            /// </summary>
            internal static void NotifySession(object force, string key)
            {
                bool lockTaken = false;
                Dictionary<string, LicenseClient> sync = default(Dictionary<string, LicenseClient>);
                try
                {
                    Monitor.Enter(sync = instances, ref lockTaken);
                    if (instances.ContainsKey(key))
                    {
                        instances[key].ValidateLicense(force);
                    }
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(sync);
                    }
                }
            }
            /// <summary>
            /// Makes one validation round. It ensures a channel exists, sends a fresh request, and
            /// advances lastValidated only on a matching signed reply. Then, whatever happened, it
            /// checks how long it has been since the last good reply. Exceptions from the exchange
            /// are absorbed by rebuilding the channel, so callers only see the outcome through the
            /// license state.
            /// </summary>
            internal void ValidateLicense(object force)
            {
                // Returning here also skips the age check at the end, so a round that coincides
                // with a reconnect never reports ServerUnavailable.
                if (isConnecting)
                {
                    return;
                }
                // A null proxy means no channel yet or one closed after an earlier failure. If
                // OpenChannel also fails, the exchange is skipped, but the age check below still
                // runs.
                if (proxy == null)
                {
                    OpenChannel();
                }
                if (proxy != null)
                {
                    try
                    {
                        // BitConverter uses the machine's byte order, which is little-endian on
                        // common Windows hardware, so the id goes on the wire in that order.
                        byte[] idBytes = BitConverter.GetBytes(licenseId);
                        // A new random 8-byte nonce is drawn for each request, so only a reply to
                        // this request can pass the payload checks below.
                        byte[] nonce = new byte[8];
                        using (RandomNumberGenerator random = RandomNumberGenerator.Create())
                        {
                            random.GetBytes(nonce);
                        }
                        // Request layout: byte 0 is the mode, bytes 1–8 the license id, 9–16 the
                        // nonce, 17–32 the installation GUID, and 33 onward extraData. For
                        // example, 10 bytes of extraData give a 43-byte request.
                        byte[] request = new byte[33 + extraData.Length];
                        // Only a boxed true selects mode 2. Null, false or any non-bool value
                        // gives mode 1, so a timer callback passing null sends a normal request.
                        if (force is bool && (bool)force)
                        {
                            request[0] = 2;
                        }
                        else
                        {
                            request[0] = 1;
                        }
                        Array.Copy(idBytes, 0, request, 1, 8);
                        Array.Copy(nonce, 0, request, 9, 8);
                        Array.Copy(installationId.ToByteArray(), 0, request, 17, 16);
                        Array.Copy(extraData, 0, request, 33, extraData.Length);
                        byte[] response = proxy.Activate(request);
                        // A null reply or one shorter than 8 bytes is ignored without error, and
                        // lastValidated keeps its old value.
                        if (response != null && response.Length >= 8)
                        {
                            byte[] reply = response;
                            if (LicenseVerifier.VerifyLicense(reply))
                            {
                                // Reply layout: a 4-byte signature length, the signature, then the
                                // payload as the remainder. For example, a 100-byte reply whose
                                // prefix is 64 yields a 64-byte signature and a 32-byte payload.
                                MemoryStream stream = new MemoryStream(reply);
                                BinaryReader reader = new BinaryReader(stream);
                                // Rewinding is needed so the length prefix is read from the start
                                // of the reply.
                                stream.Position = 0L;
                                byte[] signature = reader.ReadBytes(reader.ReadInt32());
                                byte[] payload = reader.ReadBytes((int)(stream.Length - 4L - (long)signature.Length));
                                reader.Close();
                                // lastValidated advances only when both BytesMatchAt checks on the payload
                                // pass. A reply that is signed but fails either check leaves the
                                // age clock running, as if no reply had come.
                                if (ActivationLicenseProvider.BytesMatchAt(nonce, payload, 0, 0, 8) && ActivationLicenseProvider.BytesMatchAt(installationId.ToByteArray(), payload, 0, 8, 16))
                                {
                                    lastValidated = DateTime.Now;
                                }
                            }
                        }
                    }
                    catch
                    {
                        // Any exception from the request, the call or the parsing drops the
                        // channel and opens a fresh one for the next round. This round still falls
                        // through to the age check.
                        try
                        {
                            CloseChannel();
                        }
                        catch
                        {
                        }
                        try
                        {
                            OpenChannel();
                        }
                        catch
                        {
                        }
                    }
                }
                // Runs on every round, even after a successful exchange, when the age is near
                // zero. For example, with maxAgeSeconds 600 and the last good reply 601 seconds
                // ago, 601 > 600 and the failure path runs.
                if ((DateTime.Now - lastValidated).TotalSeconds > (double)maxAgeSeconds)
                {
                    // When JvisCnwvr4 is set, ServerUnavailable is only recorded in wWQswZY1BT.
                    // Otherwise it is passed to fim7wHIyJW or B757KO2h7L according to the host
                    // location. Any other location gets neither call.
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
                    // After the state is recorded, the heartbeat is stopped, so this client makes
                    // no further timed rounds. It stays in the registry, though, and can still be
                    // reached through NotifySession or NotifyAllSessions.
                    StopTimer();
                    LicenseService.ProcessMonitor.rkLsgwaBI5(ProxyUrl);
                    LicenseService.ProcessMonitor.RJ6skwdIum();
                    // licenseData is the verifier passed to the constructor, so the state is
                    // applied with this session's settings.
                    ApplyLicenseState(licenseData);
                }
            }
            /// <summary>
            /// Creates the shared registry before any static member runs, so none of the registry
            /// methods meet a null dictionary.
            /// </summary>
            static LicenseClient()
            {
                instances = new Dictionary<string, LicenseClient>();
            }
        }
        /// <summary>
        /// Failure tally for the expiry checkers. Each checker instance adds at most one to
        /// Attempts and compares it with Limit to decide whether to act.
        /// </summary>
        private class UsageCounters
        {
            internal int Limit;
            internal int Attempts;
        }
        /// <summary>
        /// One-shot expiry handler tied to an assembly. It treats any firing of its timer as an
        /// expiry, with no date test of its own.
        /// </summary>
        private class AssemblyExpiryTimer
        {
            /// <summary>
            /// Static slot for the current handler. ReleaseResources clears it.
            /// </summary>
            internal static AssemblyExpiryTimer Instance;
            internal Timer ExpiryTimer;
            internal UsageCounters Counters;
            private bool hasCounted;
            private LicenseVerifier options;
            private Assembly assembly;
            public AssemblyExpiryTimer(LicenseVerifier options, Assembly assembly)
            {
                this.assembly = assembly;
                this.options = options;
            }
            /// <summary>
            /// Disposes the timer if one was set and clears the static Instance, even if Instance
            /// now points to a different object.
            /// </summary>
            public void ReleaseResources()
            {
                if (ExpiryTimer != null)
                {
                    ExpiryTimer.Dispose();
                }
                Instance = null;
            }
            /// <summary>
            /// Disposes its own timer first, so a periodic timer fires this callback at most once.
            /// Dispose failures are ignored.
            /// </summary>
            internal void OnExpiryTimerElapsed(object timerState)
            {
                try
                {
                    ExpiryTimer.Dispose();
                }
                catch
                {
                }
                // hasCounted ensures this instance adds at most one attempt, however often the
                // callback runs.
                if (!hasCounted)
                {
                    Counters.Attempts++;
                    hasCounted = true;
                }
                try
                {
                    // With AllowSecondaryServer, enforcement waits until Attempts reaches Limit,
                    // so Limit 3 needs three counted attempts. A Limit of 0 or less acts on the
                    // first one. Without it, any counted attempt is enough, so the first firing
                    // always acts.
                    if (((options.AllowSecondaryServer && Counters.Limit <= Counters.Attempts) || (!options.AllowSecondaryServer && Counters.Attempts > 0)))
                    {
                        // AllowDebugger selects ExpiredWithSave over Expired as the state recorded
                        // through o547WM8dZv.
                        if (options != null && options.AllowDebugger)
                        {
                            LicenseService.ProcessMonitor.CdmsTgALBe().o547WM8dZv(LicenseStates.LicenseState.ExpiredWithSave);
                        }
                        else
                        {
                            LicenseService.ProcessMonitor.CdmsTgALBe().o547WM8dZv(LicenseStates.LicenseState.Expired);
                        }
                        // The state just recorded is read back through Bc678QEiAx and passed to
                        // the handler for the host location. A source other than these two gets
                        // neither call.
                        if (LicenseService.ProcessMonitor.CdmsTgALBe().q0P7lA2b1t() == LicenseLocation.LicenseSource.HDD)
                        {
                            LicenseService.ProcessMonitor.CdmsTgALBe().fim7wHIyJW(LicenseService.ProcessMonitor.CdmsTgALBe().Bc678QEiAx());
                        }
                        if (LicenseService.ProcessMonitor.CdmsTgALBe().q0P7lA2b1t() == LicenseLocation.LicenseSource.ExternalAssembly)
                        {
                            LicenseService.ProcessMonitor.CdmsTgALBe().B757KO2h7L(LicenseService.ProcessMonitor.CdmsTgALBe().Bc678QEiAx());
                        }
                        // The message is shown only when AllowRemoteDisable is set. NotifyExit
                        // below runs on every failure regardless.
                        if (options.AllowRemoteDisable)
                        {
                            if (options.NotifyOnFailure)
                            {
                                // UsesTimer decides whether a follow-up timer is armed, with due time
                                // TimerDueTime and a 30000 ms period.
                                if (ActivationLicenseProvider.UsesTimer)
                                {
                                    // The follow-up timer lets RestartTimerHandler force an exit
                                    // after TimerDueTime, even if the message below is never
                                    // dismissed.
                                    RestartTimerHandler.RestartTimer = new Timer(new RestartTimerHandler().OnRestartTimer, null, ActivationLicenseProvider.TimerDueTime, 30000);
                                }
                                try
                                {
                                    // Disabling the main window blocks input while the message is
                                    // shown. A failure, for example no window, is ignored.
                                    ActivationLicenseProvider.EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
                                }
                                catch
                                {
                                }
                            }
                            // ErrorMessage is shown as it stands, unlike the date and usage
                            // checkers, which fill placeholders into a template.
                            string message = options.ErrorMessage;
                            ShowMessage(message);
                        }
                        LicenseService.ProcessMonitor.NotifyExit();
                        // Exit code 1 marks the forced end. If TerminateProcess throws, the error
                        // is swallowed and the callback simply returns.
                        if (options.NotifyOnFailure)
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
                catch
                {
                }
            }
        }
        /// <summary>
        /// Delayed exit used by the checkers. It fires once after TimerDueTime, calls NotifyExit
        /// and ends the process with code 1.
        /// </summary>
        private class RestartTimerHandler
        {
            /// <summary>
            /// Only one restart timer is referenced at a time. A later assignment replaces the
            /// reference without disposing the earlier timer.
            /// </summary>
            internal static Timer RestartTimer;
            internal void OnRestartTimer(object timerState)
            {
                // Disposing first stops the 30000 ms period from firing this callback again.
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
        /// <summary>
        /// Timer-driven calendar check. It keeps the latest clock reading seen in state.IssuedAt,
        /// persists it, and enforces options.ExpiresAt against that reading.
        /// </summary>
        private class DateExpiryChecker
        {
            internal static DateExpiryChecker Instance;
            internal Timer CheckTimer;
            internal UsageCounters Counters;
            private bool hasCounted;
            private LicenseVerifier options;
            private LicenseData2 state;
            private Type stateType;
            private byte[] requestData;
            private byte[] replyData;
            public DateExpiryChecker(LicenseVerifier options, LicenseData2 state, Type stateType, byte[] requestData, byte[] replyData)
            {
                // The empty arrays are overwritten by the arguments in the same constructor, so
                // the fields end up holding whatever was passed, including null.
                this.requestData = new byte[0];
                this.replyData = new byte[0];
                this.options = options;
                this.state = state;
                this.stateType = stateType;
                this.requestData = requestData;
                this.replyData = replyData;
            }
            /// <summary>
            /// Disposes the check timer if one was set and clears the static Instance.
            /// </summary>
            public void ReleaseResources()
            {
                if (CheckTimer != null)
                {
                    CheckTimer.Dispose();
                }
                Instance = null;
            }
            /// <summary>
            /// Each call takes the shared awh lock, moves the stored time forward if the clock has
            /// moved on, saves it, and then tests the stored time against the expiry date.
            /// </summary>
            internal void CheckExpiryDate(object timerState)
            {
                string message;
                bool lockTaken = false;
                object sync = default(object);
                try
                {
                    // The awh lock serialises the checks that read and persist state through bdp, so two
                    // timer callbacks never update IssuedAt or GraceDays at once.
                    Monitor.Enter(sync = ActivationLicenseProvider.awh, ref lockTaken);
                    // IssuedAt only ever moves forward. If it is stored as 10:00 and the clock
                    // reads 09:00, it stays 10:00, so setting the clock back does not reopen an
                    // expired window. Each update is saved through bdp at once.
                    if (DateTime.Compare(DateTime.Now, state.IssuedAt) >= 0)
                    {
                        state.IssuedAt = DateTime.Now;
                        bdp(ref state, stateType, true, null);
                    }
                    // The test uses the stored time, not the current clock. With ExpiresAt at
                    // 12:00, an IssuedAt of 12:00 or later counts as expired.
                    if (state.IssuedAt >= options.ExpiresAt)
                    {
                        if (!hasCounted)
                        {
                            Counters.Attempts++;
                            hasCounted = true;
                        }
                        if (((options.AllowSecondaryServer && Counters.Limit <= Counters.Attempts) || (!options.AllowSecondaryServer && Counters.Attempts > 0)))
                        {
                            try
                            {
                                if (options != null && options.AllowDebugger)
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
                                // The timer is disposed before any message, so no further date
                                // checks follow once enforcement starts.
                                CheckTimer.Dispose();
                                if (options.AllowRemote)
                                {
                                    // The ApiPath template gets the expiry date in place of
                                    // HashKey and the current time in place of SaltKey. Both are
                                    // formatted with the current culture's ToString.
                                    message = options.ApiPath;
                                    message = message.Replace(LicenseFieldNames.HashKey, options.ExpiresAt.ToString());
                                    message = message.Replace(LicenseFieldNames.SaltKey, DateTime.Now.ToString());
                                    if (options.NotifyOnFailure)
                                    {
                                        if (ActivationLicenseProvider.UsesTimer)
                                        {
                                            RestartTimerHandler.RestartTimer = new Timer(new RestartTimerHandler().OnRestartTimer, null, ActivationLicenseProvider.TimerDueTime, 30000);
                                        }
                                        try
                                        {
                                            ActivationLicenseProvider.EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    ShowMessage(message);
                                }
                                // NotifyExit is called whether or not a message was shown.
                                LicenseService.ProcessMonitor.NotifyExit();
                                if (options.NotifyOnFailure)
                                {
                                    try
                                    {
                                        ActivationLicenseProvider.TerminateProcess(ActivationLicenseProvider.GetCurrentProcess(), 1);
                                    }
                                    catch
                                    {
                                    }
                                    // Returning here still runs the finally block, so the awh lock
                                    // is released.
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
                    // Releases awh on every exit path, including the return after TerminateProcess
                    // and any exception swallowed above.
                    if (lockTaken)
                    {
                        Monitor.Exit(sync);
                    }
                }
            }
        }
        /// <summary>
        /// Timer-driven check on accumulated use. It adds whole elapsed days to state.GraceDays,
        /// persists the count, and enforces options.CacheMinutes as the day limit.
        /// </summary>
        private class UsageDaysChecker
        {
            internal static UsageDaysChecker Instance;
            /// <summary>
            /// The timer that drives CheckUsageDays. It is disposed once the limit is enforced or
            /// when ReleaseResources runs.
            /// </summary>
            internal Timer UsageTimer;
            private LicenseVerifier options;
            private LicenseData2 state;
            internal UsageCounters Counters;
            private bool hasCounted;
            private Type stateType;
            private byte[] requestData;
            private byte[] replyData;
            public UsageDaysChecker(LicenseVerifier options, LicenseData2 state, Type stateType, byte[] requestData, byte[] replyData)
            {
                this.requestData = new byte[0];
                this.replyData = new byte[0];
                this.options = options;
                this.state = state;
                this.stateType = stateType;
                this.requestData = requestData;
                this.replyData = replyData;
            }
            /// <summary>
            /// Disposes the usage timer if one was set and clears the static Instance.
            /// </summary>
            public void ReleaseResources()
            {
                if (UsageTimer != null)
                {
                    UsageTimer.Dispose();
                }
                Instance = null;
            }
            /// <summary>
            /// Holds the awh lock shared with the date checker, so updates to usage days and to the
            /// stored time never overlap and each is saved through bdp while the lock is held.
            /// </summary>
            internal void CheckUsageDays(object timerState)
            {
                int previousDays;
                DateTime now;
                int remaining;
                string message;
                bool lockTaken = false;
                object sync = default(object);
                try
                {
                    Monitor.Enter(sync = ActivationLicenseProvider.awh, ref lockTaken);
                    previousDays = state.GraceDays;
                    // previousDays equals GraceDays, so this is true only when the whole-day gap
                    // to LastCheckAt is not zero. A gap of 2 days 5 hours gives 2 and triggers. A
                    // gap under 24 hours gives 0, and LastCheckAt is left alone, so partial days
                    // keep adding up until a full day passes.
                    if (previousDays != state.GraceDays + Math.Abs(DateTime.Now.Subtract(state.LastCheckAt).Days))
                    {
                        DateTime current = DateTime.Now;
                        if (current.CompareTo(state.LastCheckAt) > 0)
                        {
                            state.GraceDays += Math.Abs(DateTime.Now.Subtract(state.LastCheckAt).Days);
                        }
                        now = (state.LastCheckAt = DateTime.Now);
                        // The new day count is passed to yUQ71hUIqy before being saved through
                        // bdp.
                        LicenseService.ProcessMonitor.CdmsTgALBe().yUQ71hUIqy(state.GraceDays);
                        bdp(ref state, stateType, true, null);
                    }
                    // CacheMinutes serves as the day limit here. With 30, day 30 still passes and
                    // day 31 enforces.
                    if (state.GraceDays > options.CacheMinutes)
                    {
                        // hasCounted ensures this instance adds at most one attempt to the shared
                        // tally.
                        if (!hasCounted)
                        {
                            Counters.Attempts++;
                            hasCounted = true;
                        }
                        if (((options.AllowSecondaryServer && Counters.Limit <= Counters.Attempts) || (!options.AllowSecondaryServer && Counters.Attempts > 0)))
                        {
                            try
                            {
                                if (options != null && options.AllowDebugger)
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
                                // The timer is disposed before the message, so no further checks
                                // follow once enforcement starts.
                                UsageTimer.Dispose();
                                if (options.AllowMultiSeat)
                                {
                                    // This branch only runs when GraceDays > CacheMinutes, so the
                                    // difference is always negative here and remaining is always
                                    // clamped to 0.
                                    remaining = options.CacheMinutes - state.GraceDays;
                                    if (remaining < 0)
                                    {
                                        remaining = 0;
                                    }
                                    // The ApiUrl template gets the used days in place of
                                    // CreatedKey, the limit in place of ModeKey and the remaining
                                    // days in place of SeparatorKey.
                                    message = options.ApiUrl;
                                    message = message.Replace(LicenseFieldNames.CreatedKey, state.GraceDays.ToString());
                                    message = message.Replace(LicenseFieldNames.ModeKey, options.CacheMinutes.ToString());
                                    message = message.Replace(LicenseFieldNames.SeparatorKey, remaining.ToString());
                                    if (options.NotifyOnFailure)
                                    {
                                        if (ActivationLicenseProvider.UsesTimer)
                                        {
                                            RestartTimerHandler.RestartTimer = new Timer(new RestartTimerHandler().OnRestartTimer, null, ActivationLicenseProvider.TimerDueTime, 30000);
                                        }
                                        try
                                        {
                                            ActivationLicenseProvider.EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    ShowMessage(message);
                                }
                                LicenseService.ProcessMonitor.NotifyExit();
                                if (options.NotifyOnFailure)
                                {
                                    try
                                    {
                                        ActivationLicenseProvider.TerminateProcess(ActivationLicenseProvider.GetCurrentProcess(), 1);
                                    }
                                    catch
                                    {
                                    }
                                    // Returning inside the try still runs the finally block, so
                                    // the awh lock is released.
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
                        Monitor.Exit(sync);
                    }
                }
            }
        }
        private partial class PendingCheckTimer
        {
            /// <summary>
            /// Holds the same settings, state and tally fields as the other checkers. Only its
            /// construction and release appear here.
            /// </summary>
            internal static PendingCheckTimer Instance;
            internal Timer PendingTimer;
            private LicenseVerifier options;
            private LicenseData2 state;
            internal UsageCounters Counters;
            private bool hasCounted;
            private Type stateType;
            private byte[] requestData;
            private byte[] replyData;
            /// <summary>
            /// Disposes the pending timer if one was set and clears the static Instance, whichever
            /// object it points to.
            /// </summary>
            public void ReleaseResources()
            {
                if (PendingTimer != null)
                {
                    PendingTimer.Dispose();
                }
                Instance = null;
            }
            /// <summary>
            /// The empty arrays are replaced by the arguments straight away, so the fields end up
            /// holding whatever was passed.
            /// </summary>
            public PendingCheckTimer(LicenseVerifier options, LicenseData2 state, Type stateType, byte[] requestData, byte[] replyData)
            {
                this.requestData = new byte[0];
                this.replyData = new byte[0];
                this.options = options;
                this.state = state;
                this.stateType = stateType;
                this.requestData = requestData;
                this.replyData = replyData;
            }
        }
    }
}
