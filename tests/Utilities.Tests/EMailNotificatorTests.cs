/*
 * Starts a local SMTP debugging server on a free port and sends one HTML message and one
 * plain-text message through EMailNotificator. It then checks the server's printed output for the
 * subjects, HTML content type, body and recipients. The server's output is gathered on another
 * thread into one shared builder.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Utilities;
using Xunit;

namespace Utilities.Tests
{
    public class EMailNotificatorTests
    {
        [Fact]
        public void HtmlAndTextMessagesReachTheLocalSmtpServer()
        {
            int port = FreePort();
            StringBuilder received = new StringBuilder();
            // Python's own SMTP server prints every message it receives.
            ProcessStartInfo start = new ProcessStartInfo("python3", "-u -m smtpd -n -c DebuggingServer 127.0.0.1:" + port);
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            using (Process server = Process.Start(start))
            {
                // Output events arrive on another thread, so every access to the shared builder is
                // locked.
                server.OutputDataReceived += (s, e) => { lock (received) received.AppendLine(e.Data); };
                server.BeginOutputReadLine();
                server.BeginErrorReadLine();
                try
                {
                    // Sending before the server listens would fail, so the test first polls until
                    // a TCP connect succeeds.
                    WaitUntil(() => CanConnect(port));
                    EMailSettings settings = new EMailSettings("127.0.0.1", "reporter@example.com");
                    settings.Credentials.Port = port;
                    EMailMessageSettings message = new EMailMessageSettings("admin@example.com;ops@example.com", "Report ready");

                    Assert.True(new EMailNotificator(settings, message).SendHtmlMessage("<b>Inventory</b> done"));
                    EMailNotificator.SendTextMessage(settings, message, "Plain notice", "Text notice");

                    // The body of the message sent last; once it is printed, both messages have
                    // reached the server.
                    WaitUntil(() => { lock (received) return received.ToString().Contains("Plain notice"); });
                }
                finally
                {
                    server.Kill();
                }
            }

            string log = received.ToString();
            Assert.Contains("Subject: Report ready", log);
            Assert.Contains("Content-Type: text/html", log);
            Assert.Contains("<b>Inventory</b> done", log);
            Assert.Contains("Subject: Text notice", log);
            // The semicolon-separated recipients come out comma-separated in the To header.
            Assert.Contains("To: admin@example.com, ops@example.com", log);
        }

        private static int FreePort()
        {
            // Port 0 lets the OS pick a free port; the listener stops at once so the server can
            // bind it.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static bool CanConnect(int port)
        {
            try
            {
                using (new TcpClient("127.0.0.1", port))
                    return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        private static void WaitUntil(Func<bool> condition)
        {
            // Polls every 100 ms for up to 20 seconds and returns quietly on timeout, so a failure
            // shows up in the assertions that follow.
            DateTime end = DateTime.Now.AddSeconds(20);
            while (!condition() && DateTime.Now < end)
                Thread.Sleep(100);
        }
    }
}
