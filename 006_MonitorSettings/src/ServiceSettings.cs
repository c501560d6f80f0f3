/*
 * Controls and configures one Windows service, identified by Name, and its registry settings. The
 * constructor creates a ServiceController and leaves m_controller null when the service can't be
 * queried; the methods that use it check for null, and getStatusString tries to create it again.
 * Start, stop, pause, resume and restart wait up to timeSpan for the target state and report
 * failures in a message box. Collector mode and log level are stored as DWORD values under an HKLM
 * key; version and logon account go through WMI's Win32_Service class.
 */
using System;
using System.ServiceProcess;
using System.Windows.Forms;
using System.Management;

namespace MonitorSettings
{
    class ServiceSettings
    {
        /// <summary>
        /// Key under HKEY_LOCAL_MACHINE that holds both values below. Reads open it read-only;
        /// writes create it when it is missing.
        /// </summary>
        protected const string m_cRegServicePath = @"SOFTWARE\Cyleno\Cyleno Monitor for VMware\Service";
        protected const string m_cRegModeValueName = "IsHeadquarterMode";
        protected const string m_cRegLogLevelValueName = "LogFiltrationLevel";
        const string Name = "CylenoDCS";
        ServiceController m_controller;

        /// <summary>
        /// Realtime is stored as 0 and Headquarter as 1; getCollectorMode returns Unknown only when
        /// reading throws.
        /// </summary>
        public enum CollectorMode
        {
            Realtime, Headquarter, Unknown
        }

        /// <summary>
        /// These numeric values are written to and read from the registry unchanged.
        /// </summary>
        public enum LogLevel
        {
            High = 1, Low = 2, Unknown = 3, Off = 4
        }

        System.TimeSpan timeSpan;

        public ServiceSettings()
        {
            // Upper bound for each WaitForStatus call. If the state isn't reached within five
            // minutes, a timeout exception is thrown and the control methods catch it.
            timeSpan = new TimeSpan(0, 5, 0);

            try
            {
                m_controller = new ServiceController(Name);
                // Reading Status queries the service control manager, so a missing service throws
                // here instead of on first use.
                m_controller.Status.ToString();
            }
            catch (Exception)
            {
                m_controller = null;
                Log.Instance().Write(String.Format("Service {0} does not exists", Name));
            }
        }

        #region control methods

        /// <summary>
        /// Starts the service and waits until it runs. A missing controller gives false without a
        /// message; starting an already running service throws from Start and is reported like any
        /// other failure.
        /// </summary>
        public bool startService()
        {
            bool result = true;
            try
            {
                if (m_controller == null)
                    return false;

                m_controller.Start();
                m_controller.WaitForStatus(ServiceControllerStatus.Running, timeSpan);
            }
            catch (Exception exp)
            {
                Log.Instance().Write(exp);

                // ServiceController reports Win32 errors as an InvalidOperationException wrapping
                // the underlying error, so the inner message is the more specific one.
                Exception ie = exp.InnerException;
                string msg;
                if (ie != null)
                    msg = ie.Message;
                else
                    msg = exp.Message;
                MessageBox.Show(msg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                result = false;
            }
            return result;
        }

        public bool stopService()
        {
            bool result = true;
            try
            {
                if (m_controller == null)
                    return false;

                m_controller.Stop();
                m_controller.WaitForStatus(ServiceControllerStatus.Stopped, timeSpan);
            }
            catch (Exception exp)
            {
                Log.Instance().Write(exp);

                Exception ie = exp.InnerException;
                string msg;
                if (ie != null)
                    msg = ie.Message;
                else
                    msg = exp.Message;
                MessageBox.Show(msg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                result = false;
            }
            return result;
        }

        public bool pauseService()
        {
            bool result = true;
            try
            {
                if (m_controller == null)
                    return false;

                // A service that doesn't accept pause is left unchanged, and the call still
                // returns true.
                if (m_controller.CanPauseAndContinue != false)
                {
                    m_controller.Pause();
                    m_controller.WaitForStatus(ServiceControllerStatus.Paused, timeSpan);
                }
            }
            catch (Exception exp)
            {
                Log.Instance().Write(exp);

                Exception ie = exp.InnerException;
                string msg;
                if (ie != null)
                    msg = ie.Message;
                else
                    msg = exp.Message;
                MessageBox.Show(msg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                result = false;
            }
            return result;
        }

        public bool resumeService()
        {
            bool result = true;
            try
            {
                if (m_controller == null)
                    return false;

                if (m_controller.CanPauseAndContinue != false)
                {
                    m_controller.Continue();
                    m_controller.WaitForStatus(ServiceControllerStatus.Running, timeSpan);
                }
            }
            catch (Exception exp)
            {
                Log.Instance().Write(exp);

                Exception ie = exp.InnerException;
                string msg;
                if (ie != null)
                    msg = ie.Message;
                else
                    msg = exp.Message;
                MessageBox.Show(msg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                result = false;
            }
            return result;
        }

        public bool restartService()
        {
            bool result = true;
            try
            {
                if (m_controller == null)
                    return false;

                // Stops the service only when it isn't already stopped, so restart also starts a
                // stopped service. Each phase has its own five-minute wait.
                if (m_controller.Status != ServiceControllerStatus.Stopped)
                {
                    m_controller.Stop();
                    m_controller.WaitForStatus(ServiceControllerStatus.Stopped, timeSpan);
                }
                m_controller.Start();
                m_controller.WaitForStatus(ServiceControllerStatus.Running, timeSpan);
            }
            catch (Exception exp)
            {
                Log.Instance().Write(exp);

                Exception ie = exp.InnerException;
                string msg;
                if (ie != null)
                    msg = ie.Message;
                else
                    msg = exp.Message;
                MessageBox.Show(msg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                result = false;
            }
            return result;
        }

        #endregion

        /// <summary>
        /// Refresh discards the cached status. A missing controller and a failed query both report
        /// Stopped, so callers can't tell these apart from a stopped service.
        /// </summary>
        public ServiceControllerStatus getStatus()
        {
            if (m_controller != null)
            {
                try
                {
                    m_controller.Refresh();
                    return m_controller.Status;
                }
                catch (Exception exp)
                {
                    Log.Instance().Write(exp);
                }
            }
            return ServiceControllerStatus.Stopped;
        }

        /// <summary>
        /// Pending states get short verbs; other states use the enum name, such as Running, Paused
        /// or ContinuePending. With no controller, this call returns the not-found text, but if the
        /// service now exists the next call reports its real state.
        /// </summary>
        public string getStatusString()
        {
            string res = "Does not exists";
            if (m_controller != null)
            {
                try
                {
                    m_controller.Refresh();
                    switch (m_controller.Status)
                    {
                        case ServiceControllerStatus.StopPending:
                            res = "Stopping";
                            break;
                        case ServiceControllerStatus.StartPending:
                            res = "Starting";
                            break;
                        case ServiceControllerStatus.PausePending:
                            res = "Pausing";
                            break;
                        default:
                            res = m_controller.Status.ToString();
                            break;
                    }
                }
                catch (Exception exp)
                {
                    Log.Instance().Write(exp);
                }
            }
            else
            {
                // maybe service added after process was started?
                try
                {
                    m_controller = new ServiceController(Name);
                    m_controller.Status.ToString();
                }
                catch (Exception)
                {
                    m_controller = null;
                }
            }
            return res;
        }

        /// <summary>
        /// Reads the executable path from WMI's PathName, strips quotes at both ends and returns
        /// the file's ProductVersion. Any failure, including a PathName with arguments after the
        /// executable, gives None.
        /// </summary>
        public string getVersion()
        {
            string res = "";
            string servicepath = string.Format("Win32_Service.Name='{0}'", Name);
            string featurePath = string.Empty;
            char[] trim = { '"' };
            using (ManagementObject managementObject = new ManagementObject(new ManagementPath(servicepath)))
            {
                try
                {
                    // Retrieves the "Path to Executable"
                    featurePath = (string)managementObject.GetPropertyValue("PathName");

                    // Trim the string.
                    featurePath = featurePath.Trim(trim);

                    // Create a file version info object
                    System.Diagnostics.FileVersionInfo versionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(featurePath);
                    res = versionInfo.ProductVersion;
                }
                catch
                {
                    res = "None";
                }
            }
            return res;
        }

        /// <summary>
        /// A missing key or value means Realtime. Any nonzero stored value means Headquarter,
        /// because Convert.ToBoolean maps nonzero integers to true. An exception gives Unknown.
        /// </summary>
        public CollectorMode getCollectorMode()
        {
            try
            {
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(m_cRegServicePath);
                if (key == null)
                    return CollectorMode.Realtime;

                object objRes = key.GetValue(m_cRegModeValueName);
                if (objRes == null)
                    return CollectorMode.Realtime;

                return Convert.ToBoolean(objRes) ? CollectorMode.Headquarter : CollectorMode.Realtime;
            }
            catch
            {
                return CollectorMode.Unknown;
            }
        }

        /// <summary>
        /// Writes 0 for Realtime and 1 for any other mode, including Unknown. CreateSubKey opens
        /// the key for writing and creates it if needed.
        /// </summary>
        public void setCollectorMode(CollectorMode i_Mode)
        {
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(m_cRegServicePath);
            key.SetValue(m_cRegModeValueName, i_Mode == CollectorMode.Realtime ? 0 : 1, Microsoft.Win32.RegistryValueKind.DWord);
        }

        public LogLevel getLogLevel()
        {
            try
            {
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(m_cRegServicePath);
                if (key == null)
                    return LogLevel.High;

                object objRes = key.GetValue(m_cRegLogLevelValueName);
                if (objRes == null)
                {
                    // A missing value is written back as High so the next read finds it; a missing
                    // key returns High without writing anything.
                    setLogLevel(LogLevel.High);
                    return LogLevel.High;
                }
                // The stored integer is cast straight to the enum, so 2 reads as Low.
                return (LogLevel)Convert.ToInt32(objRes);
            }
            catch
            {
                return LogLevel.High;
            }
        }

        /// <summary>
        /// The enum is stored as its number, for example Off as 4.
        /// </summary>
        public void setLogLevel(LogLevel i_LogLevel)
        {
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(m_cRegServicePath);
            key.SetValue(m_cRegLogLevelValueName, i_LogLevel, Microsoft.Win32.RegistryValueKind.DWord);
        }

        /// <summary>
        /// Returns the service's display name, or None when there is no controller or reading it
        /// fails.
        /// </summary>
        public string getDescription()
        {
            string description = "None";
            if (m_controller != null)
            {
                try
                {
                    description = m_controller.DisplayName;
                }
                catch (Exception exp)
                {
                    Log.Instance().Write(exp);
                }
            }
            return description;
        }

        /// <summary>
        /// Sets the service's logon account through Win32_Service.Change, whose eleven arguments
        /// are positional and left unchanged when null. Index 6 is the start account name and index
        /// 7 its password, and an empty userName selects LocalSystem. A nonzero return code gives
        /// false. On success, unless userName is exactly LocalSystem, Utils.SetPrivilege grants the
        /// account SeServiceLogonRight.
        /// </summary>
        public bool setLogonAs(string userName, string Password)
        {
            if (m_controller == null)
                return false;
            string path = String.Format("Win32_Service.Name='{0}'", Name);
            using (ManagementObject mo = new ManagementObject(new ManagementPath(path)))
            {
                object[] par = new object[11];
                if (userName.Length == 0)
                {
                    par[6] = "LocalSystem";
                }
                else
                {
                    par[6] = userName;
                }
                par[7] = Password;
                object ret = mo.InvokeMethod("Change", par);
                if (Convert.ToUInt32(ret) != 0)
                    return false;
            }

            if (userName != "LocalSystem")
            {
                Utils.SetPrivilege(userName, "SeServiceLogonRight");
            }
            return true;
        }

        /// <summary>
        /// Returns WMI's StartName, the account the service logs on as, or Unknown if the query
        /// throws.
        /// </summary>
        public string getLogonAs()
        {
            string res = "Unknown";
            try
            {
                string path = String.Format("Win32_Service.Name='{0}'", Name);
                using (ManagementObject mo = new ManagementObject(new ManagementPath(path)))
                {
                    if (mo != null)
                    {
                        res = (string)mo.GetPropertyValue("StartName");
                    }
                    else
                        res = "Unknown";
                }
            }
            catch (Exception)
            {
            }

            return res;
        }
    }
}
