using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;

namespace Utilities
{
	public class IpcRemoting
	{
		List<MarshalByRefObject> m_Objs = new List<MarshalByRefObject>(); 
		IpcChannel m_IpcChannel;

		string m_ChannelPortName;

		State m_State = State.Closed;

		static object m_SyncLock = new Object();
		static IpcRemoting m_Instance;

		IpcRemoting(string channelPortName) 
		{
			m_ChannelPortName = channelPortName;
			m_IpcChannel = new IpcChannel(channelPortName); 
			Open();
		}

		public void Open()
		{
			if (m_State == State.Closed)
			{
				ChannelServices.RegisterChannel(m_IpcChannel, false); 				
				m_State = State.Opened;
			}
		}

		public void Close()
		{
			if (m_State == State.Opened)
			{
				if (m_IpcChannel != null)
					ChannelServices.UnregisterChannel(m_IpcChannel);
				m_State = State.Closed;
			}
		}

		public void AddType<T1>(string service) 
		{ 
			// Singleton mode means one server object answers every client call to this service
			// name.
			RemotingConfiguration.RegisterWellKnownServiceType(typeof(T1), service, WellKnownObjectMode.Singleton); 
		}

		public string ChannelPortName 
		{
			get { return m_ChannelPortName; }
		}

		public State State
		{
			get { return m_State; }
		}

		static public IpcRemoting ServerInstance(string channelPortName) 
		{
			lock (m_SyncLock)
			{
				if (m_Instance != null) 
				{
					// Names compare case-insensitively. A different name closes the old channel
					// before a new instance replaces it.
					if (string.Compare(m_Instance.ChannelPortName, channelPortName, true) == 0)
					{
						if (m_Instance.State == State.Closed)
							m_Instance.Open();
						return m_Instance;
					} 
					else
						m_Instance.Close();
				}

				m_Instance = new IpcRemoting(channelPortName);
				return m_Instance;
			}
		}

		static public T2 GetObject<T2>(string channelPortName, string service) 
		{
			return (T2) Activator.GetObject(typeof(T2), "ipc://" + channelPortName + '/' +  service);
		}
	}
}
