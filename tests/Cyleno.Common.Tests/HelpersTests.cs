/*
 * Exercises CommonTools helpers through the values they return and the exact messages of the
 * exceptions they throw. The helpers are CCommonValidator's entry checks and free-space check,
 * CommandLine building and splitting, and MachineMutex. In the MachineMutex test, a held lock is
 * contended for by two other threads of the same process.
 */
using System;
using System.Threading;
using CommonTools;
using Xunit;

namespace Cyleno.Common.Tests
{
    public class HelpersTests
    {
        [Fact]
        public void CommonValidatorRejectsBadEntriesWithTheirReason()
        {
            // Valid entries return without throwing, including an address list separated by a
            // semicolon and a space.
            CCommonValidator.ValidateServerName("esx01.local");
            CCommonValidator.ValidateEmailAddress("admin@example.com; ops@example.com");

            Assert.Equal("Server name contains invalid symbols",
                Assert.Throws<CommonException>(() => CCommonValidator.ValidateServerName(@"domain\esx01")).Message);
            Assert.Equal("Server name is too long",
                Assert.Throws<CommonException>(() => CCommonValidator.ValidateServerName(new string('a', 256))).Message);
            // The failing address appears quoted in the message. The first address passes, so only
            // the empty domain part fails.
            Assert.Contains("\"ops@\"",
                Assert.Throws<CommonException>(() => CCommonValidator.ValidateEmailAddress("admin@example.com,ops@")).Message);
            // A range whose start exceeds its end is rejected, with both ends named as start:end.
            Assert.Equal("Invalid port range 90:80",
                Assert.Throws<CommonException>(() => CCommonValidator.ValidatePortRange(90, 80)).Message);
        }

        [Fact]
        public void CheckFreeSpaceReportsTheShortfall()
        {
            // The expectations below depend on the CheckFreeSpace option being on, so the test
            // asserts it first.
            Assert.True(SOptions.Instance.CheckFreeSpace);
            // 3L << 30 is 3 GiB. Needing exactly what is free passes.
            CCommonValidator.CheckFreeSpace(3L << 30, 3L << 30);

            CommonException ex = Assert.Throws<CommonException>(() => CCommonValidator.CheckFreeSpace(5L << 30, 3L << 30));
            // 5 GiB against 3 GiB leaves a 2 GiB shortfall, and the message states it in
            // CHumanReadable's size format.
            Assert.Equal("There is not enough free space. You need an additional " + CHumanReadable.FormatSize(2L << 30) + ".", ex.Message);
        }

        [Fact]
        public void CommandLineBuildsAndSplitsItsParameters()
        {
            CommandLine cmd = new CommandLine();
            cmd.AddParam("-hosts", "esx1", "esx2");
            cmd.AddParam("-force");
            cmd.AddParam("-level", 3);
            cmd.AddParam("-hosts", "esx3");
            cmd.RemoveParam("-force");
            // Adding -hosts again replaces its earlier values, and the removed -force is gone.
            // Build joins parameters with its first argument and each name to its value with its
            // second.
            Assert.Equal("-hosts=esx3 -level=3", cmd.Build(" ", "=", ","));

            string command, arguments;
            // A quoted path with spaces stays one command, quotes included. The spaces between the
            // command and the arguments are trimmed, while those inside the arguments are kept.
            CommandLine.Split("\"/opt/my app/agent\"   -save  -force", out command, out arguments);
            Assert.Equal("\"/opt/my app/agent\"", command);
            Assert.Equal("-save  -force", arguments);
            // With no arguments, the arguments come back as an empty string, not null.
            CommandLine.Split("/opt/agent", out command, out arguments);
            Assert.Equal("/opt/agent", command);
            Assert.Equal("", arguments);
        }

        [Fact]
        public void MachineMutexRefusesASecondHolderAndLetsAWaitingOneInAfterRelease()
        {
            // A new GUID name keeps this lock apart from any other run or test.
            string name = Guid.NewGuid().ToString("N");
            Exception refused = null;
            bool waitedAndGotIt = false;
            MachineMutex held = new MachineMutex("test", name);
            Assert.True(MachineMutex.IsMutexExist("test", name));

            Thread impatient = new Thread(() =>
            {
                // A second holder that does not wait is refused at once, with a CommonException
                // whose inner exception gives the reason.
                try { new MachineMutex("test", name).Dispose(); }
                catch (Exception ex) { refused = ex; }
            });
            impatient.Start();
            impatient.Join();
            Thread patient = new Thread(() =>
            {
                // This holder asks to wait, so it blocks until the first lock is released.
                using (new MachineMutex("test", name, true, 20))
                    waitedAndGotIt = true;
            });
            patient.Start();
            Thread.Sleep(300);
            // After 300 ms the waiting thread must still be blocked, which shows the first holder
            // really excludes it.
            Assert.False(waitedAndGotIt);
            held.Dispose();
            patient.Join();

            Assert.True(waitedAndGotIt);
            Assert.IsType<CommonException>(refused);
            Assert.Equal("Failed to create mutex test" + name, refused.Message);
            Assert.Equal("Mutex test" + name + " is already occupied", refused.InnerException.Message);
        }
    }
}
