/*
 * Sets up .NET Remoting over an IPC channel, either exposing type T as a server-side service or
 * obtaining a proxy to one. A process calls InitServer or InitClient first and Close later, and
 * Close unregisters the channel created by the most recent Init call.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels.Ipc;

namespace Utilities
{
  public class LocalRemoting<T>
  {
    IpcChannel ipcCh;
    public void InitServer(String sPortName, String sService)
    {
      ipcCh = new IpcChannel(sPortName);
      System.Runtime.Remoting.Channels.ChannelServices.RegisterChannel(ipcCh,false);
      // SingleCall creates a fresh T for each remote call, so T keeps no state between calls.
      RemotingConfiguration.RegisterWellKnownServiceType(typeof(T), 
                                                         sService, 
                                                         WellKnownObjectMode.SingleCall);
    }

    public T InitClient(String sServerPortName, String sServerService)
    {
      T server = default(T);
      Guid guid = System.Guid.NewGuid();
      // The new GUID in the port name lets several clients on one machine register channels
      // without a name clash.
      ipcCh = new IpcChannel("VeeClient" + guid.ToString());
      System.Runtime.Remoting.Channels.ChannelServices.RegisterChannel(ipcCh, false);
      server = (T)Activator.GetObject(typeof(T), 
                                           "ipc://" + sServerPortName + "/" + sServerService);
      return server;
    }
    public void Close()
    {
      System.Runtime.Remoting.Channels.ChannelServices.UnregisterChannel(ipcCh);
    }
  
  }
}
