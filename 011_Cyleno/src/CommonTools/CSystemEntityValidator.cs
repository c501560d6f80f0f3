/*
 * Static checks for user-entered settings, each returning a CBoolResult whose description is a
 * message ready to show next to the field. Checks run in order and the first failure wins. A
 * 300-character name containing spaces is reported as "too long" for servers but as "invalid
 * symbols" for users.
 */
using System;
using CommonTools;

namespace CommonTools
{
    public class CSystemEntityValidator
    {
        public static CBoolResult ValidateServerName(string serverName)
        {
            // A null name throws on Length instead of failing validation.
            if (serverName.Length == 0)
                return new CBoolResult(false, "Server name is empty");
            if (serverName.Length > 255)
                return new CBoolResult(false, "Server name is too long");
            // Only spaces and backslashes are rejected; every other character passes.
            if (serverName.Contains(" ") || serverName.Contains("\\"))
                return new CBoolResult(false, "Server name contains invalid symbols");

            return new CBoolResult(true);
        }

        public static CBoolResult ValidateUserName(string userName)
        {
            if (userName == string.Empty)
                return new CBoolResult(false, "User name is empty");
            if (userName.Contains(" "))
                return new CBoolResult(false, "User name contains invalid symbols");
            if (userName.Length > 126)
                return new CBoolResult(false, "User name is too long");

            return new CBoolResult(true);
        }

        public static CBoolResult ValidatePassword(string password)
        {
            return new CBoolResult(true);
        }

        public static CBoolResult ValidateEmailAddress(string emailAddress)
        {
            return new CBoolResult(true);
        }

        /// <summary>
        /// begin must be strictly below end, so both 1000–1000 and 2000–1000 are rejected.
        /// </summary>
        public static CBoolResult ValidatePortRange(decimal begin, decimal end)
        {
            if (begin >= end)
                return new CBoolResult(false, "Invalid port range");

            return new CBoolResult(true);
        }

        public static CBoolResult ValidateJobName(string jobName)
        {
            if (jobName.Length == 0)
                return new CBoolResult(false, "Job name is empty");
            if (jobName.Length > 255)
                return new CBoolResult(false, "Job name is too long");
            
            return new CBoolResult(true);
        } 
    }
}
