using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using cd;

namespace Licensing
{
    internal partial class ActivationLicenseProvider : LicenseProvider
    {
        internal partial class ConfigEntry
        {
            internal bool ParseFromBytes(byte[] data)
            {
                try
                {
                    MemoryStream memoryStream = new MemoryStream(data);
                    BinaryReader binaryReader = new BinaryReader(memoryStream);
                    memoryStream.Position = 0L;
                    byte[] bytes = binaryReader.ReadBytes(binaryReader.ReadInt32());
                    byte[] bytes2 = binaryReader.ReadBytes((int)(memoryStream.Length - 4L - (long)bytes.Length));
                    binaryReader.Close();
                    string @string = Encoding.Unicode.GetString(bytes2, 0, bytes2.Length);
                    this.Entries.Clear();
                    this.Aliases.Clear();
                    string[] array = @string.Split(new char[] { '|' });
                    bool result = false;
                    for (int i = 0; i < array.Length / 2; i++)
                    {
                        string text;
                        if ((text = array[i * 2]) != null)
                        {
                            Dictionary<string, int> dictionary;
                            if ((dictionary = LicenseCache.bhz) == null)
                            {
                                Dictionary<string, int> value = new Dictionary<string, int>(72);
                                value.Add(StringTable.auo(6682), 0);
                                value.Add(StringTable.auo(6726), 1);
                                value.Add(StringTable.auo(6760), 2);
                                value.Add(StringTable.auo(6802), 3);
                                value.Add(StringTable.auo(6830), 4);
                                value.Add(StringTable.auo(6850), 5);
                                value.Add(StringTable.auo(6872), 6);
                                value.Add(StringTable.auo(6894), 7);
                                value.Add(StringTable.auo(6920), 8);
                                value.Add(StringTable.auo(6948), 9);
                                value.Add(StringTable.auo(6958), 10);
                                value.Add(StringTable.auo(6968), 11);
                                value.Add(StringTable.auo(6980), 12);
                                value.Add(StringTable.auo(6988), 13);
                                value.Add(StringTable.auo(7012), 14);
                                value.Add(StringTable.auo(7038), 15);
                                value.Add(StringTable.auo(7064), 16);
                                value.Add(StringTable.auo(7074), 17);
                                value.Add(StringTable.auo(7096), 18);
                                value.Add(StringTable.auo(7124), 19);
                                value.Add(StringTable.auo(7144), 20);
                                value.Add(StringTable.auo(7174), 21);
                                value.Add(StringTable.auo(7208), 22);
                                value.Add(StringTable.auo(7242), 23);
                                value.Add(StringTable.auo(7266), 24);
                                value.Add(StringTable.auo(7310), 25);
                                value.Add(StringTable.auo(7342), 26);
                                value.Add(StringTable.auo(7380), 27);
                                value.Add(StringTable.auo(7412), 28);
                                value.Add(StringTable.auo(7456), 29);
                                value.Add(StringTable.auo(7488), 30);
                                value.Add(StringTable.auo(7532), 31);
                                value.Add(StringTable.auo(7556), 32);
                                value.Add(StringTable.auo(7592), 33);
                                value.Add(StringTable.auo(7610), 34);
                                value.Add(StringTable.auo(7640), 35);
                                value.Add(StringTable.auo(7664), 36);
                                value.Add(StringTable.auo(7700), 37);
                                value.Add(StringTable.auo(7722), 38);
                                value.Add(StringTable.auo(7756), 39);
                                value.Add(StringTable.auo(7772), 40);
                                value.Add(StringTable.auo(7820), 41);
                                value.Add(StringTable.auo(7874), 42);
                                value.Add(StringTable.auo(7900), 43);
                                value.Add(StringTable.auo(7934), 44);
                                value.Add(StringTable.auo(7982), 45);
                                value.Add(StringTable.auo(8008), 46);
                                value.Add(StringTable.auo(8034), 47);
                                value.Add(StringTable.auo(8072), 48);
                                value.Add(StringTable.auo(8118), 49);
                                value.Add(StringTable.auo(8154), 50);
                                value.Add(StringTable.auo(8184), 51);
                                value.Add(StringTable.auo(8208), 52);
                                value.Add(StringTable.auo(8248), 53);
                                value.Add(StringTable.auo(8288), 54);
                                value.Add(StringTable.auo(8332), 55);
                                value.Add(StringTable.auo(8364), 56);
                                value.Add(StringTable.auo(8402), 57);
                                value.Add(StringTable.auo(8440), 58);
                                value.Add(StringTable.auo(8490), 59);
                                value.Add(StringTable.auo(8548), 60);
                                value.Add(StringTable.auo(8596), 61);
                                value.Add(StringTable.auo(8638), 62);
                                value.Add(StringTable.auo(8674), 63);
                                value.Add(StringTable.auo(8726), 64);
                                value.Add(StringTable.auo(8782), 65);
                                value.Add(StringTable.auo(8834), 66);
                                value.Add(StringTable.auo(8878), 67);
                                value.Add(StringTable.auo(8908), 68);
                                value.Add(StringTable.auo(8952), 69);
                                value.Add(StringTable.auo(8996), 70);
                                value.Add(StringTable.auo(9022), 71);
                                LicenseCache.bhz = value;
                                dictionary = value;
                            }
                            int num;
                            if (dictionary.TryGetValue(text, out num))
                            {
                                switch (num)
                                {
                                    case 0:
                                        this.AllowOffline = this.ParseFlag(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 1:
                                        this.AllowDemo = this.ParseFlag(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 2:
                                        this.PrimaryContact = this.DecodeText(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 3:
                                        this.SecondaryContact = this.DecodeText(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 4:
                                        this.AllowOffline2 = this.ParseFlag(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 5:
                                        this.IsPerpetual = this.ParseFlag(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 6:
                                        this.IsEvaluation = this.ParseFlag(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 7:
                                        this.IsExpired = this.ParseFlag(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 8:
                                        this.AllowUpgrade = this.ParseFlag(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 9:
                                        this.EnableNag = this.ParseFlag(array[i * 2 + 1]);
                                        break;
                                    case 10:
                                        this.IsLocked = this.ParseFlag(array[i * 2 + 1]);
                                        break;
                                    case 11:
                                        this.CanContinue = this.ParseFlag(array[i * 2 + 1]);
                                        break;
                                    case 12:
                                        this.AllowExport = this.ParseFlag(array[i * 2 + 1]);
                                        break;
                                    case 13:
                                        this.AllowPrint = this.ParseFlag(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 14:
                                        this.AllowSave = this.ParseFlag(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 15:
                                        this.LastError = this.DecodeText(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 16:
                                        this.IsExpiring = this.ParseFlag(array[i * 2 + 1]);
                                        break;
                                    case 17:
                                        this.AllowRun = this.ParseFlag(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 18:
                                        this.IsDemo = this.ParseFlag(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 19:
                                        this.IsLocked2 = this.ParseFlag(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 20:
                                        this.ProductCode = this.DecodeText(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 21:
                                        this.IsTransferable = this.ParseFlag(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 22:
                                        this.MaxUsers = this.ParseInt(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 23:
                                        this.ProductName = this.DecodeText(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 24:
                                        this.MaxSessions = this.ParseInt(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 25:
                                        this.MaxDevices = this.ParseInt(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 26:
                                        this.IsMetered = this.ParseFlag(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 27:
                                        this.IsAuditEnabled = this.ParseFlag(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 28:
                                        this.GraceDayLimit = this.ParseInt(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 29:
                                        this.IsReportingEnabled = this.ParseFlag(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 30:
                                        this.ExpiryDate = this.ParseDate(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 31:
                                        this.IsBetaAllowed = this.ParseFlag(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 32:
                                        this.MaxUsers2 = this.ParseInt(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 33:
                                        this.IsLogged = this.ParseFlag(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 34:
                                        this.RetryCount = this.ParseInt(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 35:
                                        this.AutoRenew = this.ParseFlag(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 36:
                                        this.CheckIntervalMinutes = this.ParseInt(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 37:
                                        this.IsOverridable = this.ParseFlag(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 38:
                                        this.Priority = this.ParseInt(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 39:
                                        this.IsDebug = this.ParseFlag(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 40:
                                        this.IsAnonymous = this.ParseFlag(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 41:
                                        this.IsCommercial = this.ParseFlag(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 42:
                                        this.IsPremium = this.ParseFlag(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 43:
                                        this.ShowStatus = this.ParseFlag(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 44:
                                        this.IsRevocable = this.ParseFlag(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 45:
                                        this.IsBundled = this.ParseFlag(array[i * 2 + 1]);
                                        break;
                                    case 46:
                                        this.IsExportable = this.ParseFlag(array[i * 2 + 1]);
                                        break;
                                    case 47:
                                        this.IsFloating = this.ParseFlag(array[i * 2 + 1]);
                                        result = true;
                                        result = true;
                                        break;
                                    case 48:
                                        this.IsVerified = this.ParseFlag(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 49:
                                        this.IsDeveloper = this.ParseFlag(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 50:
                                        this.IsEnterprise = this.ParseFlag(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 51:
                                        this.IsLoggingEnabled = this.ParseFlag(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 52:
                                        this.IsTerminated = this.ParseFlag(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 53:
                                        this.IsRemote = this.ParseFlag(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 54:
                                        this.IsActive = this.ParseFlag(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 55:
                                        this.IsUnlimited = this.ParseFlag(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 56:
                                        this.CompanyName = this.DecodeText(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 57:
                                        this.LicenseeName = this.DecodeText(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 58:
                                        this.ButtonText = this.DecodeText(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 59:
                                        this.Comment = this.DecodeText(array[i * 2 + 1]);
                                        break;
                                    case 60:
                                        this.ContactUrl = this.DecodeText(array[i * 2 + 1]);
                                        break;
                                    case 61:
                                        this.ActivationUrl = this.DecodeText(array[i * 2 + 1]);
                                        break;
                                    case 62:
                                        this.ExpiredText = this.DecodeText(array[i * 2 + 1]);
                                        break;
                                    case 63:
                                        this.Platform = this.DecodeText(array[i * 2 + 1]);
                                        break;
                                    case 64:
                                        this.DemoText = this.DecodeText(array[i * 2 + 1]);
                                        break;
                                    case 65:
                                        this.LockedText = this.DecodeText(array[i * 2 + 1]);
                                        break;
                                    case 66:
                                        this.Hostname = this.DecodeText(array[i * 2 + 1]);
                                        break;
                                    case 67:
                                        this.HasSupport = this.ParseFlag(array[i * 2 + 1]);
                                        break;
                                    case 68:
                                        this.CacheDays = this.ParseInt(array[i * 2 + 1]);
                                        break;
                                    case 69:
                                        this.CustomNote = this.DecodeText(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 70:
                                        this.Footer = this.DecodeText(array[i * 2 + 1]);
                                        result = true;
                                        break;
                                    case 71:
                                        {
                                            result = true;
                                            string @string2 = this.DecodeText(array[i * 2 + 1]);
                                            string[] array2 = @string2.Split(new char[] { '|' });
                                            for (int j = 0; j < array2.Length / 2; j++)
                                            {
                                                this.Aliases.Add((object)array2[j * 2].Replace(StringTable.auo(9052), StringTable.auo(4064)), (object)array2[j * 2 + 1].Replace(StringTable.auo(9052), StringTable.auo(4064)));
                                            }
                                            break;
                                        }
                                }
                            }
                        }
                    }
                    if (!result)
                    {
                        return false;
                    }
                    if (this.IsAuditEnabled || this.IsReportingEnabled || this.IsBetaAllowed || this.IsLogged || this.AutoRenew || this.IsOverridable)
                    {
                        this.IsDebug = false;
                    }
                    if (this.AllowOffline2)
                    {
                        this.PrimaryContact = this.SecondaryContact;
                    }
                }
                catch
                {
                    return false;
                }
                return true;
            }

            internal bool ParseFlag(string value)
            {
                return value == StringTable.auo(296);
            }

            internal int ParseInt(string value)
            {
                return Convert.ToInt32(value);
            }

            internal string DecodeText(string value)
            {
                if (value.Length != 0)
                {
                    byte[] bytes = Convert.FromBase64String(value);
                    return Encoding.Unicode.GetString(bytes, 0, bytes.Length).Trim();
                }
                return "";
            }

            internal DateTime ParseDate(string value)
            {
                string index = value.Substring(0, 4);
                string index2 = value.Substring(4, 2);
                string index3 = value.Substring(6, 2);
                string text = StringTable.auo(4048);
                string text2 = StringTable.auo(296);
                if (value.Length > 8)
                {
                    text = value.Substring(8, 2);
                    text2 = value.Substring(10, 2);
                }
                bool flag = value.EndsWith(StringTable.auo(4054));
                if (flag)
                {
                    return new DateTime(Convert.ToInt32(index), Convert.ToInt32(index2), Convert.ToInt32(index3), Convert.ToInt32(text), Convert.ToInt32(text2), 0, DateTimeKind.Utc).ToLocalTime();
                }
                return new DateTime(Convert.ToInt32(index), Convert.ToInt32(index2), Convert.ToInt32(index3), Convert.ToInt32(text), Convert.ToInt32(text2), 0);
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

        internal class ActivationClientAdapter
        {
            public ActivationClientAdapter(string url)
            {
                this.activationClient = new ActivationSoapClient(url);
            }

            public byte[] RequestActivation(byte[] request)
            {
                return ((ActivationSoapClient)this.activationClient).Activate(request);
            }

            private object activationClient;
        }

        [GeneratedCode("wsdl", "2.0.50727.42"), WebServiceBinding(Name = "ActivationServiceSoap", Namespace = "http://tempuri.org/"), DebuggerStepThrough, DesignerCategory("code")]
        internal class ActivationSoapClient : SoapHttpClientProtocol
        {
            private SendOrPostCallback onActivateCompleted;

            private aM1jwh4YUpYiVZGlMV activateCompleted;

            public ActivationSoapClient(string url)
            {
                this.Url = url;
            }

            public event aM1jwh4YUpYiVZGlMV ActivateCompleted
            {
                add
                {
                    aM1jwh4YUpYiVZGlMV value2 = this.activateCompleted;
                    aM1jwh4YUpYiVZGlMV obj;
                    do
                    {
                        obj = value2;
                        aM1jwh4YUpYiVZGlMV value3 = (aM1jwh4YUpYiVZGlMV)Delegate.Combine(obj, value);
                        value2 = Interlocked.CompareExchange<aM1jwh4YUpYiVZGlMV>(ref this.activateCompleted, value3, obj);
                    }
                    while ((object)value2 != (object)obj);
                }
                remove
                {
                    aM1jwh4YUpYiVZGlMV value2 = this.activateCompleted;
                    aM1jwh4YUpYiVZGlMV obj;
                    do
                    {
                        obj = value2;
                        aM1jwh4YUpYiVZGlMV value3 = (aM1jwh4YUpYiVZGlMV)Delegate.Remove(obj, value);
                        value2 = Interlocked.CompareExchange<aM1jwh4YUpYiVZGlMV>(ref this.activateCompleted, value3, obj);
                    }
                    while ((object)value2 != (object)obj);
                }
            }

            [return: XmlElement(DataType = "base64Binary")]
            [SoapDocumentMethod("http://tempuri.org/Activate", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
            public byte[] Activate([XmlElement(DataType = "base64Binary")] byte[] license)
            {
                string text = StringTable.auo(9068);
                object[] array = new object[]
                {
                    license
                };
                object[] array2 = this.Invoke(text, array);
                return (byte[])array2[0];
            }

            public IAsyncResult BeginActivate(byte[] license, AsyncCallback callback, object asyncState)
            {
                string text = StringTable.auo(9068);
                object[] array = new object[]
                {
                    license
                };
                return this.BeginInvoke(text, array, callback, asyncState);
            }

            public byte[] EndActivate(IAsyncResult asyncResult)
            {
                object[] array = this.EndInvoke(asyncResult);
                return (byte[])array[0];
            }

            public void ActivateAsync(byte[] license)
            {
                this.ActivateAsync(license, null);
            }

            public void ActivateAsync(byte[] license, object userState)
            {
                if (this.onActivateCompleted == null)
                {
                    this.onActivateCompleted = new SendOrPostCallback(this.OnActivateOperationCompleted);
                }
                string text = StringTable.auo(9068);
                object[] array = new object[]
                {
                    license
                };
                this.InvokeAsync(text, array, this.onActivateCompleted, userState);
            }

            private void OnActivateOperationCompleted(object arg)
            {
                if (this.activateCompleted != null)
                {
                    InvokeCompletedEventArgs invokeCompletedEventArgs = (InvokeCompletedEventArgs)arg;
                    this.activateCompleted(this, new ActivateCompletedEventArgs(invokeCompletedEventArgs.Results, invokeCompletedEventArgs.Error, invokeCompletedEventArgs.Cancelled, invokeCompletedEventArgs.UserState));
                }
            }

            public void CancelActivate(object userState)
            {
                base.CancelAsync(userState);
            }
        }

        [GeneratedCode("wsdl", "2.0.50727.42"), DebuggerStepThrough, DesignerCategory("code")]
        internal class ActivateCompletedEventArgs : AsyncCompletedEventArgs
        {
            private object[] results;

            internal ActivateCompletedEventArgs(object[] results, Exception error, bool cancelled, object userState) : base(error, cancelled, userState)
            {
                this.results = results;
            }

            public byte[] Result()
            {
                RaiseExceptionIfNecessary();
                return (byte[])this.results[0];
            }
        }

        private class CheckTimer
        {
            internal static void OnCleanupTimer(object state)
            {
                bool lockTaken = false;
                object lockObject = null;
                try
                {
                    Monitor.Enter(lockObject = CheckTimer.syncRoot, ref lockTaken);
                    if (!CheckTimer.isCleanupDone && ActivationLicenseProvider.eventUnsubscribed)
                    {
                        CheckTimer.isCleanupDone = true;
                        ActivationLicenseProvider.RefreshLicenseState(true);
                        CheckTimer.StopCleanupTimer();
                    }
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(lockObject);
                    }
                }
            }

            public static void StopCleanupTimer()
            {
                if (CheckTimer.CleanupTimer != null)
                {
                    CheckTimer.CleanupTimer.Dispose();
                }
                CheckTimer.CleanupTimer = null;
            }

            static CheckTimer()
            {
                CheckTimer.isCleanupDone = false;
                CheckTimer.syncRoot = new object();
            }

            internal static Timer CleanupTimer;

            private static bool isCleanupDone;

            private static object syncRoot;
        }

        internal class ActiveSession
        {
            internal static void HandleFailure(ActivationLicenseProvider.ConfigEntry entry)
            {
                if (entry.IsActive)
                {
                    string text = entry.DemoText;
                    if (entry.ShowStatus)
                    {
                        if (ActivationLicenseProvider.UsesTimer)
                        {
                            ActivationLicenseProvider.HeartbeatTimer.RestartTimer = new Timer(new TimerCallback(new ActivationLicenseProvider.HeartbeatTimer().OnRestartElapsed), null, ActivationLicenseProvider.TimerDueTime, 30000);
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
                if (entry.ShowStatus)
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

            public ActiveSession(ulong licenseId, byte[] secret, Guid sessionId, int intervalSeconds, string serverUrl, int extraSetting, ActivationLicenseProvider.ConfigEntry licenseData)
            {
                this.licenseId = licenseId;
                this.secret = secret;
                this.sessionId = sessionId;
                this.intervalSeconds = intervalSeconds;
                this.serverUrl = serverUrl;
                this.extraSetting = extraSetting;
                this.licenseData = licenseData;
                this.lastHeartbeat = DateTime.Now;
            }

            public void Stop()
            {
                if (this.timer != null)
                {
                    try
                    {
                        this.timer.Change(-1, -1);
                        this.timer.Dispose();
                        this.timer = null;
                    }
                    catch
                    {
                    }
                }
                ActivationLicenseProvider.ActiveSession.Current = null;
            }

            internal void SendSignedHeartbeat()
            {
                try
                {
                    byte[] bytes = BitConverter.GetBytes(this.licenseId);
                    RandomNumberGenerator random = RandomNumberGenerator.Create();
                    byte[] array = new byte[8];
                    random.GetBytes(array);
                    random.Dispose();
                    byte[] array2 = new byte[33 + this.secret.Length];
                    array2[0] = 2;
                    Array.Copy(bytes, 0, array2, 1, 8);
                    Array.Copy(array, 0, array2, 9, 8);
                    Array.Copy(this.sessionId.ToByteArray(), 0, array2, 17, 16);
                    Array.Copy(this.secret, 0, array2, 33, this.secret.Length);
                    ActivationLicenseProvider.ActivationClientAdapter adapter = new ActivationLicenseProvider.ActivationClientAdapter(this.serverUrl);
                    byte[] array3 = adapter.RequestActivation(array2);
                    if (array3 != null && array3.Length >= 8)
                    {
                        SymmetricAlgorithm symmetricAlgorithm = StringTable.aul();
                        symmetricAlgorithm.Mode = CipherMode.CBC;
                        ICryptoTransform cryptoTransform = symmetricAlgorithm.CreateDecryptor(ActivationLicenseProvider.CipherKey, ActivationLicenseProvider.CipherIv);
                        MemoryStream memoryStream = new MemoryStream();
                        CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Write);
                        cryptoStream.Write(array3, 0, array3.Length);
                        cryptoStream.FlushFinalBlock();
                        byte[] array4 = memoryStream.ToArray();
                        memoryStream.Close();
                        cryptoStream.Close();
                        if (array4 != null && array4.Length == 8 && ActivationLicenseProvider.BytesMatchAt(array4, array, 0, 0, 8))
                        {
                            this.lastHeartbeat = DateTime.Now;
                        }
                    }
                }
                catch
                {
                }
            }

            internal void CheckHeartbeat(object state)
            {
                if ((DateTime.Now - this.lastHeartbeat).TotalSeconds > (double)this.intervalSeconds)
                {
                    if (LicenseService.ProcessMonitor.CdmsTgALBe().JvisCnwvr4)
                    {
                        LicenseService.ProcessMonitor.CdmsTgALBe().wWQswZY1BT = LicenseStates.LicenseState.ApJpkBikVga2BOhodRgS;
                    }
                    else
                    {
                        if (LicenseService.ProcessMonitor.CdmsTgALBe().q0P7lA2b1t() == LicenseLocation.LicenseSource.HDD)
                        {
                            LicenseService.ProcessMonitor.CdmsTgALBe().fim7wHIyJW(LicenseStates.LicenseState.ApJpkBikVga2BOhodRgS);
                        }
                        if (LicenseService.ProcessMonitor.CdmsTgALBe().q0P7lA2b1t() == LicenseLocation.LicenseSource.ExternalAssembly)
                        {
                            LicenseService.ProcessMonitor.CdmsTgALBe().B757KO2h7L(LicenseStates.LicenseState.ApJpkBikVga2BOhodRgS);
                        }
                    }
                    this.Stop();
                    LicenseService.ProcessMonitor.RJ6skwdIum();
                    ActivationLicenseProvider.ActiveSession.HandleFailure(this.licenseData);
                    return;
                }
                try
                {
                    byte[] bytes = BitConverter.GetBytes(this.licenseId);
                    RandomNumberGenerator random = RandomNumberGenerator.Create();
                    byte[] array = new byte[8];
                    random.GetBytes(array);
                    random.Dispose();
                    byte[] array2 = new byte[33 + this.secret.Length];
                    array2[0] = 1;
                    Array.Copy(bytes, 0, array2, 1, 8);
                    Array.Copy(array, 0, array2, 9, 8);
                    Array.Copy(this.sessionId.ToByteArray(), 0, array2, 17, 16);
                    Array.Copy(this.secret, 0, array2, 33, this.secret.Length);
                    ActivationLicenseProvider.ActivationClientAdapter adapter = new ActivationLicenseProvider.ActivationClientAdapter(this.serverUrl);
                    byte[] array3 = adapter.RequestActivation(array2);
                    if (array3 != null && array3.Length >= 8)
                    {
                        byte[] array4 = new byte[0];
                        SymmetricAlgorithm symmetricAlgorithm = StringTable.aul();
                        symmetricAlgorithm.Mode = CipherMode.CBC;
                        ICryptoTransform cryptoTransform = symmetricAlgorithm.CreateDecryptor(ActivationLicenseProvider.CipherKey, ActivationLicenseProvider.CipherIv);
                        MemoryStream memoryStream = new MemoryStream();
                        CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Write);
                        cryptoStream.Write(array3, 0, array3.Length);
                        cryptoStream.FlushFinalBlock();
                        array4 = memoryStream.ToArray();
                        memoryStream.Close();
                        cryptoStream.Close();
                        if (array4 != null && array4.Length == 8 && ActivationLicenseProvider.BytesMatchAt(array4, array, 0, 0, 8))
                        {
                            this.lastHeartbeat = DateTime.Now;
                        }
                    }
                }
                catch
                {
                }
            }

            internal Timer timer;

            private ulong licenseId;

            private byte[] secret;

            private int intervalSeconds;

            private string serverUrl;

            private DateTime lastHeartbeat;

            private Guid sessionId;

            private int extraSetting;

            private ActivationLicenseProvider.ConfigEntry licenseData;

            internal static ActivationLicenseProvider.ActiveSession Current;
        }

        internal partial class CachedChannel
        {
            private static void ForwardFailure(ActivationLicenseProvider.ConfigEntry entry)
            {
                ActivationLicenseProvider.ActiveSession.HandleFailure(entry);
            }

            internal static void RefreshAll()
            {
                bool lockTaken = false;
                object lockObject = null;
                try
                {
                    Monitor.Enter(lockObject = ActivationLicenseProvider.CachedChannel.sessions, ref lockTaken);
                    using (Dictionary<string, ActivationLicenseProvider.CachedChannel>.Enumerator enumerator = ActivationLicenseProvider.CachedChannel.sessions.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            KeyValuePair<string, ActivationLicenseProvider.CachedChannel> keyValuePair = enumerator.Current;
                            keyValuePair.Value.StopTimer();
                        }
                    }
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(lockObject);
                    }
                }
            }

            internal static void Refresh(string key)
            {
                bool lockTaken = false;
                object lockObject = null;
                try
                {
                    Monitor.Enter(lockObject = ActivationLicenseProvider.CachedChannel.sessions, ref lockTaken);
                    if (ActivationLicenseProvider.CachedChannel.sessions.ContainsKey(key))
                    {
                        ActivationLicenseProvider.CachedChannel.sessions[key].StopTimer();
                    }
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(lockObject);
                    }
                }
            }

            internal Timer ExpiryTimer;

            private ulong sessionId;

            private byte[] payload;

            private int heartbeatInterval;

            private string label;

            private DateTime lastHeartbeat;

            private Guid sessionGuid;

            private int gracePeriod;

            private IActivationService channel;

            private ActivationLicenseProvider.ConfigEntry licenseData;

            private ChannelFactory<IActivationService> channelFactory;

            internal NetTcpBinding TcpBinding;

            internal NetworkCredential Credential;

            internal string ServerAddress;

            internal string ServerName;

            private bool isConnected;

            private static Dictionary<string, ActivationLicenseProvider.CachedChannel> sessions;
        }
    }
}
