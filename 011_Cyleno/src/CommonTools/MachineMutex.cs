/*
 * Wraps a named Windows mutex in the Global namespace, named subSys followed by name, so holding
 * it excludes other processes and sessions on the machine. The constructor acquires the mutex and
 * Dispose releases and closes it, so it belongs in a using block around the guarded work. The
 * Everyone group gets modify, read-permissions, change-permissions and synchronize rights, so
 * processes under other accounts can open it. If someone else holds it, the constructor waits up
 * to waitSec seconds or fails at once, depending on waitForRelease. Every failure surfaces as a
 * CommonException wrapping the cause.
 */
using System;
using System.Security;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;

namespace CommonTools
{
    public class MachineMutex : IDisposable
    {
        private Mutex co_Mutex = null;

        /// <summary>
        /// This form never waits: it throws if the mutex is already held.
        /// </summary>
        public MachineMutex(string subSys, string name)
        {
            Init(subSys, name, false, 0);
        }

        public MachineMutex(string subSys, string name, bool waitForRelease, int waitSec)
        {
            Init(subSys, name, waitForRelease, waitSec);
        }

        /// <summary>
        /// Opens a probe mutex and disposes it at once. Returns true when a mutex with this name
        /// already existed, whether or not anyone holds it.
        /// </summary>
        public static bool IsMutexExist(string subSys, string name)
        {
            MutexSecurity mutexsecurity = new MutexSecurity();
            mutexsecurity.SetAccessRule(
                new MutexAccessRule(
                    new SecurityIdentifier(
                        WellKnownSidType.WorldSid, null),
                    MutexRights.Modify | MutexRights.ReadPermissions |
                        MutexRights.ChangePermissions | MutexRights.Synchronize,
                    AccessControlType.Allow));
            bool wasCreated = true;
            using (Mutex mutex = new Mutex(true,
                string.Format(@"Global\{0}{1}", subSys, name), out wasCreated, mutexsecurity))
            {
                return !wasCreated;
            }
        }


        private void Init(string subSys, string name, bool waitForRelease, int waitSec)
        {
            try
            {
                MutexSecurity mutexsecurity = new MutexSecurity();
                mutexsecurity.SetAccessRule(
                    new MutexAccessRule(
                        new SecurityIdentifier(
                            WellKnownSidType.WorldSid, null),
                        MutexRights.Modify | MutexRights.ReadPermissions |
                            MutexRights.ChangePermissions | MutexRights.Synchronize,
                        AccessControlType.Allow));
                bool wasCreated = true;
                co_Mutex = new Mutex(true, string.Format(@"Global\{0}{1}", subSys, name), out wasCreated, mutexsecurity);
                // When wasCreated is true, the constructor already made this thread the owner, so
                // no wait is needed.
                if (!wasCreated)
                {
                    if (waitForRelease)
                    {
                        // WaitOne throws for a mutex left abandoned by a dead owner; the mutex is then held.
                        bool gotIt;
                        // waitSec is converted to milliseconds, so the log's 10 becomes 10000. A
                        // value of 0 checks once without blocking.
                        try { gotIt = co_Mutex.WaitOne(waitSec * 1000, false); }
                        catch (AbandonedMutexException) { gotIt = true; }
                        if (!gotIt)
                            throw new CommonException("Failed to wait mutex {0}{1}: timeout {2} sec exceeded", subSys, name, waitSec.ToString());
                    }
                    else
                        throw new CommonException("Mutex {0}{1} is already occupied", subSys, name);
                }
            }
            catch (Exception ex)
            {
                // The timeout and "already occupied" errors thrown above are caught here as well
                // and become the inner exception.
                throw new CommonException(ex, "Failed to create mutex {0}{1}", subSys, name);
            }
        }

        /// <summary>
        /// Releases the ownership taken in Init. The field is set to null, so a second Dispose does
        /// nothing.
        /// </summary>
        public void Dispose()
        {
            if (co_Mutex != null)
            {
                co_Mutex.ReleaseMutex();
                co_Mutex.Close();
                co_Mutex = null;
            }
        }
    }
}
