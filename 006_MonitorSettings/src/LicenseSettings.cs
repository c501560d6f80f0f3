/*
 * Checks license state through the veComLic CLicClass object and turns each LicStatus value into a
 * user message. CheckLicense works on the license loaded by InitFromRegistry and returns formatted
 * license details plus the expiration date. It returns these only for the valid, support-finished
 * and maintenance-expired states. installLicense loads a license from a file and calls Install
 * only for those same three states. Both methods log any exception and report "License error"
 * instead of a status message.
 */
using System;
using System.Windows.Forms;
using System.DirectoryServices;
using System.ServiceProcess;
using veComLic;

namespace MonitorSettings
{
    class LicenseSettings
    {
        public string CheckLicense(out string statusInfo ,out int status)
        {
            int countLic;
            string licinfo = "";
            // Stays 0 for every outcome except the two lapsed-but-valid cases, including when an
            // exception is caught.
            status = 0;
            try
            {
                CLicClass lic = new CLicClass();
                lic.InitFromRegistry();
                LicStatus licstatus = lic.CheckProduct(out countLic, -1, true);
                // Built before the switch but appended only in the three branches that also fetch
                // license details.
                string licexpirationdate = "\nExpiration Date:\t\t" + lic.ExpDate.ToShortDateString();
                switch (licstatus)
                {
                    case LicStatus.veSTATUS_NOKEY:
                        statusInfo = "License is not installed";
                        break;
                    case LicStatus.veSTATUS_EXPIRED:
                        statusInfo = "Evaluation license has expired";
                       break;
                    case LicStatus.veSTATUS_INVALID:
                        statusInfo = "License is invalid";
                        break;
                    case LicStatus.veSTATUS_VALID:
                        statusInfo = "License is valid";
                        // The stored text holds literal backslash sequences; for example
                        // "Owner:\\tX\\nType" becomes "Owner:", two real tabs, "X", a line break,
                        // then "Type".
                        licinfo = lic.get_Props("License information").Replace("\\n", "\n").Replace("\\t", "\t\t");
                        licinfo += licexpirationdate;
                        break;
                    case LicStatus.veSTATUS_UPDATE_EXPIRED:
                        statusInfo = "License support finished";
                        licinfo = lic.get_Props("License information").Replace("\\n", "\n").Replace("\\t", "\t\t");
                        licinfo += licexpirationdate;
                        // -1 marks a license that still works but whose support period has ended;
                        // the maintenance case below sets the same flag.
                        status = -1;
                        break;
                    case LicStatus.veSTATUS_MAINTENANCE_EXPIRED:
                        statusInfo = "Maintenance period has expired";
                        licinfo = lic.get_Props("License information").Replace("\\n", "\n").Replace("\\t", "\t\t");
                        licinfo += licexpirationdate;
                        status = -1;
                        break;
                    // Covers any LicStatus value not listed above, reported the same as an invalid
                    // license.
                    default:
                        statusInfo = "License is invalid";
                        break;
                }
            }
            catch (Exception ex)
            {
                // After an exception the method returns an empty string and status 0.
                MonitorSettings.Log.Instance().Write(ex);
                statusInfo = "License error";
            }
            // Empty for the no-key, expired, invalid and default cases.
            return licinfo;
        }

        public bool installLicense(string licFile, out string statusInfo)
        {
            int countLic;
            try
            {
                CLicClass lic = new CLicClass();
                // Reads the candidate license from the given file rather than the registry, so it
                // can be checked before it is installed.
                lic.InitFromFile(licFile);
                LicStatus licstatus = lic.CheckProduct(out countLic, -1, true);
                switch (licstatus)
                {
                    case LicStatus.veSTATUS_NOKEY:
                        statusInfo = "License is empty.";
                        return false;
                    case LicStatus.veSTATUS_EXPIRED:
                        statusInfo = "Evaluation license has expired.";
                        return false;
                    case LicStatus.veSTATUS_INVALID:
                        statusInfo = "License is invalid.";
                        return false;
                    case LicStatus.veSTATUS_VALID:
                        statusInfo = "License is valid.";
                        // statusInfo is set before Install, so if Install throws, the catch
                        // replaces the message with "License error" and false is returned.
                        lic.Install();
                        return true;
                    case LicStatus.veSTATUS_UPDATE_EXPIRED:
                        statusInfo = "License is valid, but maintenance period has expired.";
                        lic.Install();
                        return true;
                    case LicStatus.veSTATUS_MAINTENANCE_EXPIRED:
                        statusInfo = "License is valid, but maintenance period has expired. You cannot upgrade to the newer product version.";
                        lic.Install();
                        return true;
                    default:
                        statusInfo = "License is invalid.";
                        return false;
                }
            }
            catch (Exception ex)
            {
                MonitorSettings.Log.Instance().Write(ex);
                statusInfo = "License error";
            }
            // Reached only through the catch, since every switch branch returns.
            return false;
        }
    }
}
