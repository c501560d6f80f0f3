using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.DirectoryServices;
using System.IO;
using System.Windows.Forms;
using System.Security.Principal;

namespace MonitorSettings
{
    class DirectoryEntrySettings
    {
        /// <summary>
        /// Group name used by every group lookup and creation below; SetGroup replaces it.
        /// </summary>
        private string GroupName = "Cyleno Monitoring";
        /// <summary>
        /// Description written only by createGroup(host, username, password); it stays null until
        /// SetGroup is called.
        /// </summary>
        private string m_Description;

        /// <summary>
        /// Sets both the group name and description used by later calls; neither value is checked
        /// here.
        /// </summary>
        public void SetGroup(string i_GroupName, string i_Description)
        {
            GroupName = i_GroupName;
            m_Description = i_Description;
        }

        public string GetGroupName()
        {
            return GroupName;
        }

        /// <summary>
        /// Returns members keyed by name, each value a two-element array holding the member's
        /// ADsPath and then its schema class name. Exceptions from the bind or the group lookup
        /// reach the caller. Hashtable.Add throws if two members share a name.
        /// </summary>
        public Hashtable getGroupMembers(string host, string username, string password)
        {
            Hashtable res = new Hashtable();
            DirectoryEntry entry = new DirectoryEntry("WinNT://" + host + ",computer");
            // An empty username leaves default authentication, so the bind runs as the identity of
            // the running process.
            if (username.Length > 0)
            {
                entry.AuthenticationType = AuthenticationTypes.Secure;
                entry.Username = username;
                entry.Password = password;
            }
            DirectoryEntry de = entry.Children.Find(GroupName, "group");
            if (de != null)
            {
                // enumerate users
                object members = de.Invoke("Members", null);
                // Members returns a COM collection of the group's member objects; each is wrapped
                // in a DirectoryEntry to read its name, path and class.
                foreach (object member in (IEnumerable)members)
                {
                    DirectoryEntry memberEntry = new DirectoryEntry(member);
                    if (memberEntry != null)
                    {
                        string[] parameters = new string[2];
                        parameters[0] = memberEntry.Path;
                        parameters[1] = memberEntry.SchemaClassName;
                        res.Add(memberEntry.Name, parameters);
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// True only when the group is found on host. Any exception, such as a failed bind,
        /// rejected credentials or a failed lookup, is logged and gives false.
        /// </summary>
        public bool checkGroup(string host, string username, string password)
        {
            try
            {
                DirectoryEntry entry = new DirectoryEntry("WinNT://" + host + ",computer");
                if (username.Length > 0)
                {
                    entry.AuthenticationType = AuthenticationTypes.Secure;
                    entry.Username = username;
                    entry.Password = password;
                }
                DirectoryEntry de = entry.Children.Find(GroupName, "group");
                if (de != null)
                {
                    return true;
                }
            }
            catch (Exception exp)
            {
                Log.Instance().Write(exp);
                return false;
            }

            return false;
        }

        /// <summary>
        /// Resolves the current Windows logon (DOMAIN\name) to its Active Directory user object.
        /// The NetBIOS domain part is mapped to the domain's distinguished name through crossRef
        /// entries under CN=Partitions of the configuration naming context, and that domain is then
        /// searched by sAMAccountName. Returns null when no user matches or when any step throws.
        /// </summary>
        public DirectoryEntry getCurrentUserDirectoryEntry()
        {
            try
            {
                string[] nameParts = WindowsIdentity.GetCurrent().Name.Split('\\');

                if (String.IsNullOrEmpty(nameParts[0]))
                {
                    throw new ArgumentNullException("netbiosName");
                }

                DirectoryEntry rootDSE = new DirectoryEntry("LDAP://RootDSE");
                String configNC = (String)rootDSE.Properties["configurationNamingContext"].Value;
                DirectoryEntry partitionsDE = new DirectoryEntry("LDAP://CN=Partitions," + configNC);

                // OneLevel scope checks only the direct children of Partitions, and only nCName,
                // the domain's distinguished name, is fetched.
                DirectorySearcher searcher = new DirectorySearcher(partitionsDE, String.Format("(&(objectClass=crossRef)(nETBIOSName={0}))", nameParts[0]), new string[] { "nCName" }, SearchScope.OneLevel);
                SearchResult result = searcher.FindOne();

                string rootDN = null;
                if (result != null)
                {
                    rootDN = result.Properties["nCName"][0] as string;
                }

                // If no crossRef matched, rootDN stays null and the path is just the LDAP prefix.
                DirectoryEntry domainDS = new DirectoryEntry("LDAP://" + rootDN);
                searcher = new DirectorySearcher(domainDS, String.Format("(sAMAccountName={0})", nameParts[1]));

                result = searcher.FindOne();

                if (result != null)
                {
                    return result.GetDirectoryEntry();
                }
                else
                {
                    return null;
                }
            }
            catch (Exception exp)
            {
                Log.Instance().Write(exp);
                return null;
            }
        }
        
        /// <summary>
        /// Adds the object at ADsPath path to the group on host. A failing group lookup and a
        /// failing add each show a message box, are logged and return false. A null lookup result
        /// skips the add and still returns true.
        /// </summary>
        public bool addMember(string host, string username, string password, string path)
        {
            DirectoryEntry entry = new DirectoryEntry("WinNT://" + host + ",computer");
            if (username.Length > 0)
            {
                entry.AuthenticationType = AuthenticationTypes.Secure;
                entry.Username = username;
                entry.Password = password;
            }

            DirectoryEntry de = null;
            try
            {
                de = entry.Children.Find(GroupName, "group");
            }
            catch (Exception exp)
            {
                MessageBox.Show("Monitor group does not exist.", "Cyleno Monitor Settings", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Log.Instance().Write(exp);
                return false;
            }

            try
            {
                if (de != null)
                {
                    de.Invoke("Add", new object[] { path });
                    // CommitChanges writes the membership change to the directory.
                    de.CommitChanges();
                }
            }
            catch (Exception exp)
            {
                // Invoke wraps COM failures in a TargetInvocationException, so the inner exception
                // holds the directory's own message, which is preferred for display.
                Exception ie = exp.InnerException;
                string msg;
                if (ie != null)
                    msg = ie.Message;
                else
                    msg = exp.Message;
                MessageBox.Show(msg, "Cyleno Monitor Settings", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Log.Instance().Write(exp);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Removes path from the group on host; a null path does nothing. It returns true whenever
        /// it returns at all, because lookup and remove failures propagate as exceptions.
        /// </summary>
        public bool deleteMember(string host, string username, string password, string path)
        {
            if (path != null)
            {
                DirectoryEntry entry = new DirectoryEntry("WinNT://" + host + ",computer");
                if (username.Length > 0)
                {
                    entry.AuthenticationType = AuthenticationTypes.Secure;
                    entry.Username = username;
                    entry.Password = password;
                }
                DirectoryEntry de = entry.Children.Find(GroupName, "group");
                if (de != null)
                {
                    DirectoryEntry user = new DirectoryEntry(path);

                    if (user != null)
                    {
                        de.Invoke("Remove", new object[] { path });
                        de.CommitChanges();
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the group on host with the description passed to SetGroup. Any failure shows a
        /// message box, is logged and returns false.
        /// </summary>
        public bool createGroup(string host, string username, string password)
        {
            try
            {
                DirectoryEntry entry = new DirectoryEntry("WinNT://" + host + ",computer");
                if (username.Length > 0)
                {
                    entry.AuthenticationType = AuthenticationTypes.Secure;
                    entry.Username = username;
                    entry.Password = password;
                }
                DirectoryEntry de = entry.Children.Add(GroupName, "group");
                de.Properties["Description"].Add(m_Description);
                de.CommitChanges();
            }
            catch (Exception exp)
            {
                MessageBox.Show("Can't create group \"" + GroupName + "\"", "Cyleno Monitor Settings", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Log.Instance().Write(exp);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Creates the group under entryRoot without a description. On failure it asks whether to
        /// use another account. On Yes and then OK in UserPickerForm, it sets the entered account
        /// and password on entryRoot and calls itself again. The prompt repeats until creation
        /// succeeds or the user declines or cancels, which returns false. Credentials set this way
        /// stay on entryRoot.
        /// </summary>
        public bool createGroup(DirectoryEntry entryRoot)
        {
            try
            {
                DirectoryEntry de = entryRoot.Children.Add(GroupName, "group");
                de.CommitChanges();
            }
            catch (Exception exp)
            {
                Log.Instance().Write(exp, "Creating \"Cyleno Monitor\" group");

                DialogResult res = MessageBox.Show("Can't create group \"Cyleno Monitor Settings\"\nTry with another account?", "Cyleno Monitor for VMware", MessageBoxButtons.YesNo, MessageBoxIcon.Error);
                if (res == DialogResult.Yes)
                {
                    UserPickerForm frm = new UserPickerForm("", "");
                    if (DialogResult.OK == frm.ShowDialog())
                    {
                        entryRoot.AuthenticationType = AuthenticationTypes.Secure;
                        entryRoot.Username = frm.AccountTextBox.Text;
                        entryRoot.Password = frm.PassTextBox.Text;
                        return createGroup(entryRoot);
                    }
                }
                return false;
            }
            return true;
        }

        public bool synchronizeMembers(DirectoryEntry Primary, string Host)
        {
            // Both tables are keyed by member ADsPath with NoCaseStringComparer. Their values are
            // display names, used only in the error prompts.
            Hashtable HashSource = new Hashtable(new NoCaseStringComparer());
            Hashtable HashTarget = new Hashtable(new NoCaseStringComparer());
            // No credentials are set on this entry here; it gets some only if createGroup prompts
            // for them.
            DirectoryEntry CheckEntry = new DirectoryEntry("WinNT://" + Host + ",computer");

            // Source membership is read from Primary's group; exceptions from this lookup reach
            // the caller.
            DirectoryEntry de = Primary.Children.Find(GroupName, "group");
            if (de != null)
            {
                // enumerate users
                object members = de.Invoke("Members", null);
                foreach (object member in (IEnumerable)members)
                {
                    DirectoryEntry memberEntry = new DirectoryEntry(member);
                    if (memberEntry != null)
                    {
                        HashSource[memberEntry.Path] = memberEntry.Name;
                    }
                }
            }
            
            de = null;
            // Example: source {A, B} and target {B, C} add A and remove C, so the target ends up
            // equal to the source.
            while (true)
            {
                try
                {
                    de = CheckEntry.Children.Find(GroupName, "group");
                }
                catch (Exception exp)
                {
                    // If the group can't be found on Host, it is created through
                    // createGroup(CheckEntry), which may prompt for another account. Declining or
                    // cancelling that prompt ends the sync with false.
                    Log.Instance().Write(exp, "Synchronizing Members");
                    if (!createGroup(CheckEntry))
                        return false;
                    // This second Find is outside the try, so a failure here leaves the method as
                    // an exception.
                    de = CheckEntry.Children.Find(GroupName, "group");
                }
                if (de != null)
                {
                    // enumerate users
                    object members = de.Invoke("Members", null);
                    foreach (object member in (IEnumerable)members)
                    {
                        DirectoryEntry memberEntry = new DirectoryEntry(member);
                        if (memberEntry != null)
                        {
                            HashTarget[memberEntry.Path] = memberEntry.Name;
                        }
                    }
                }

                // add to target
                foreach (string key in HashSource.Keys)
                {
                    // retry is cleared before each attempt, so a successful pass moves to the next
                    // member. New credentials set it again to repeat the same member.
                    bool retry = true;
                    while (retry)
                    {
                        retry = false;
                        try
                        {
                            if (!HashTarget.ContainsKey(key))
                            {
                                // Only source paths missing from the target are added; existing
                                // members are left alone.
                                de.Invoke("Add", new object[] { key });
                                de.CommitChanges();
                            }
                        }
                        catch (Exception exp)
                        {
                            Log.Instance().Write(exp, "Synchronizing Members");
                            // Declining or cancelling returns false at once; members already added
                            // stay committed.
                            if (MessageBox.Show("Can't add member \"" + HashSource[key] + "\" to group: \"" + GroupName + "\"\nTry with another account?", "Cyleno Monitor Settings", MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.Yes)
                            {
                                UserPickerForm frm = new UserPickerForm("", "");
                                if (DialogResult.OK == frm.ShowDialog())
                                {
                                    // The new credentials are set on the group entry and stay in
                                    // use for every remaining add and remove.
                                    de.AuthenticationType = AuthenticationTypes.Secure;
                                    de.Username = frm.AccountTextBox.Text;
                                    de.Password = frm.PassTextBox.Text;
                                    retry = true;
                                }
                                else
                                    return false;
                            }
                            else
                                return false;
                        }
                    }
                }
                // delete from target
                foreach (string key in HashTarget.Keys)
                {
                    bool retry = true;
                    while (retry)
                    {
                        retry = false;
                        try
                        {
                            // Target members absent from the source are removed; this runs only
                            // after all additions succeeded.
                            if (!HashSource.ContainsKey(key))
                            {
                                de.Invoke("Remove", new object[] { key });
                                de.CommitChanges();
                            }
                        }
                        catch (Exception exp)
                        {
                            Log.Instance().Write(exp);
                            if (MessageBox.Show("Can't delete member \"" + HashTarget[key] + "\" from group: \"" + GroupName + "\"\nTry with another account?", "Cyleno Monitor Settings", MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.Yes)
                            {
                                UserPickerForm frm = new UserPickerForm("", "");
                                if (DialogResult.OK == frm.ShowDialog())
                                {
                                    de.AuthenticationType = AuthenticationTypes.Secure;
                                    de.Username = frm.AccountTextBox.Text;
                                    de.Password = frm.PassTextBox.Text;
                                    retry = true;
                                }
                                else
                                    return false;
                            }
                            else
                                return false;
                        }
                    }
                }
                // Reached only after every needed add and remove succeeded.
                return true;
            }
        }
    }
}
