/*
 * Checks two PerfHelper pieces. One is EsxEmulator, an ICylenoPerfHelper that makes up one host
 * with six VMs and their counter series for a requested time range. The other is
 * HttpsHelper.LoadText, read against a one-request HttpListener on a free local port.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using PerfHelper;
using PerfHelperAPI;
using Xunit;

namespace Cyleno.Tests
{
    public class EmulatorAndHttpsTests
    {
        [Fact] // PH4
        public void EsxEmulator_MakesSeriesForTheAskedRange()
        {
            ICylenoPerfHelper emulator = new EsxEmulator();
            // Only the host name is given; the credentials are blank and the numeric options are
            // zero.
            emulator.Init("esx", "", "", 0, 0, false);
            emulator.PopulateInfrastructure();
            DateTime start = DateTime.Now;
            string[] indexes = emulator.Populate(start, start.AddSeconds(70), null);

            Assert.Equal(new[] { "HostSystem:esx" }.Concat(Enumerable.Range(1, 6).Select(i => "VirtualMachine:esx" + i)), indexes);
            // Time stamps are in UTC, 20 seconds apart starting at the range start, and the test
            // expects three of them for a 70-second range.
            Assert.Equal(new[] { 0, 20, 40 }.Select(s => start.ToUniversalTime().AddSeconds(s)), emulator.TimeStamps("VirtualMachine:esx3"));
            Assert.All(emulator.Values("VirtualMachine:esx3", CounterId.CpuUsage, ""), v => Assert.InRange(v, 0, 9999));
            Assert.Equal(3, emulator.Values("VirtualMachine:esx3", CounterId.CostopSum, "2").Length);
            // Instance "2" of CostopSum has values on a VM but none on the host.
            Assert.Empty(emulator.Values("HostSystem:esx", CounterId.CostopSum, "2"));
            Assert.Equal(5, emulator.Instances("HostSystem:esx", GroupId.Disk).Length);
        }

        [Fact] // PH5
        public async Task LoadText_ReadsTheBodyFromAnHttpServer()
        {
            // Binding port 0 makes the system pick a free port. The probe is stopped at once so
            // that HttpListener can use that port in its prefix.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string prefix = "http://localhost:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            using (HttpListener listener = new HttpListener())
            {
                listener.Prefixes.Add(prefix);
                listener.Start();
                // Serves exactly one request on a pool thread while the test calls LoadText on
                // this one.
                Task serve = Task.Run(() =>
                {
                    HttpListenerContext context = listener.GetContext();
                    // The body echoes the request path and contains a non-ASCII letter, so the
                    // assert checks both the URL sent and the UTF-8 decoding.
                    byte[] body = Encoding.UTF8.GetBytes("status of " + context.Request.Url.AbsolutePath + ": grün");
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                });
                Assert.Equal("status of /host/1: grün", new HttpsHelper().LoadText(prefix + "host/1"));
                // Awaiting the server task surfaces any exception it threw.
                await serve;
            }
        }
    }
}
