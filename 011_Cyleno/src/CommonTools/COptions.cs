/*
 * Loads program settings once from a read-only HKLM registry key and exposes them through
 * read-only properties, with SOptions handing out one shared COptions built on first access to
 * Instance. Every setting starts at a field default, and the constructor overwrites only those
 * whose registry values are present. A missing key or value therefore leaves the default in
 * effect.
 */
using System;
using Microsoft.Win32;

namespace CommonTools
{
	public static class SOptions
	{
		private static COptions _impl = null;

		/// <summary>
		/// Reload runs only while _impl is null, so later reads return the same object and registry
		/// changes made afterwards are not picked up.
		/// </summary>
		public static COptions Instance
		{
			get
			{
				if (_impl == null)
					Reload();
				return _impl;
			}
		}

		private static void Reload()
		{
			_impl = new COptions();
		}
	}

	public class COptions
	{
		#region Product key
		private const string REG_PRODUCT_KEY = @"SOFTWARE\CyleNo\Cyleno Backup and FastSCP";

        private int _agentLogging = 0;
		private int _vcbPort = 0;
		private int _workWithoutSQL = 0;
		private bool _developMode = false;

		#endregion

		#region Getters

		public int Logginglevel
		{
			get
			{
				return this._logginglevel;
			}
		}

		public int MaxLogCount
		{
			get
			{
				return this._maxLogCount;
			}
		}

		public int MaxLogSize
		{
			get
			{
				return this._maxLogSize;
			}
		}

		public int AgentLogging
		{
            get
            {
                return this._agentLogging;
            }
        }

        public string VcbFrameworkDir
		{
			get
			{
				return this._vcbFrameworkDir;
			}
        }

		public int VcbLoggingLevel
		{
			get
			{
				return this._vcbLoggingLevel;
			}
		}

		public int VcbPort
		{
			get
			{
				return this._vcbPort;
			}
		}

		public bool WorkWithoutSQL
		{
			get
			{
				// Stored as an integer from the registry; any nonzero value means true.
				return this._workWithoutSQL != 0;
			}
		}

		public bool DevelopMode
		{
			get
			{
				return this._developMode;
			}
		}

		public string AgentAdvOptions
		{
			get
			{
				return this._agentAdvOptions;
			}
		}

		public string AgentLogOptions
		{
			get
			{
				return this._agentLogOptions;
			}
		}

		public int VssPreparationTimeout
		{
			get
			{
				return this._vssPreparationTimeout;
			}
		}

		/// <summary>
		/// On unless the registry turns it off; CCommonValidator.CheckFreeSpace skips its check when off.
		/// </summary>
		public bool CheckFreeSpace
		{
			get
			{
				return this._checkFreeSpace;
			}
		}

		#endregion

		private int _logginglevel = 4;
		private int _maxLogCount = 10;
		private int _maxLogSize = 1024;

		private string _vcbFrameworkDir = @"";
		private int _vcbLoggingLevel = 3;

		#region SA2.1

		private string _agentAdvOptions = String.Empty;
		private string _agentLogOptions = String.Empty;

		#endregion

		// Post-SA2 settings
		private int _vssPreparationTimeout = (int)TimeSpan.FromMinutes(10).TotalMilliseconds;
		private bool _checkFreeSpace = true;

		public COptions()
		{
			using (RegistryKey k = Registry.LocalMachine.OpenSubKey(REG_PRODUCT_KEY, false))
			{
				if (k == null)
					return;

				// Each read passes the current field as its default, so an absent value keeps it;
				// the (int) casts expect DWORD values, and a value stored with another type throws
				// InvalidCastException here.
				_logginglevel = (int)k.GetValue("LoggingLevel", _logginglevel);
				_maxLogCount = (int)k.GetValue("MaxLogCount", _maxLogCount);
				_maxLogSize = (int)k.GetValue("MaxLogSize", _maxLogSize);
				_agentLogging = (int)k.GetValue("AgentLogging", _agentLogging);
				_vcbFrameworkDir = (string)k.GetValue("VcbFrameworkDir", _vcbFrameworkDir);
				_vcbLoggingLevel = (int)k.GetValue("VcbLoggingLevel", _vcbLoggingLevel);
				_vcbPort = (int)k.GetValue("VcbPort", _vcbPort);
				_workWithoutSQL = (int)k.GetValue("WorkWithoutSQL", _workWithoutSQL);
				// Convert.ToBoolean accepts a DWORD, where nonzero is true, or a string such as
				// "True"; DevelopMode falls back to false when absent.
				_developMode = Convert.ToBoolean(k.GetValue("DevelopMode", false));
				// Environment references such as %TEMP% in these strings are returned literally,
				// not expanded.
				_agentAdvOptions = (string)k.GetValue("AgentAdvOptions", _agentAdvOptions, RegistryValueOptions.DoNotExpandEnvironmentNames);
				_agentLogOptions = (string)k.GetValue("AgentLogOptions", _agentLogOptions, RegistryValueOptions.DoNotExpandEnvironmentNames);
				// In milliseconds; when absent the default stays 600000, ten minutes.
				_vssPreparationTimeout = (int)k.GetValue("VssPreparationTimeout", _vssPreparationTimeout);
				_checkFreeSpace = Convert.ToBoolean(k.GetValue("CheckFreeSpace", _checkFreeSpace));
			}
		}
	}
}
