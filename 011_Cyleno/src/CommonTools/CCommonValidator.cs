/*
 * Static checks that throw CommonException when a server name, user name, port range, e-mail
 * recipient list or free-space figure is unacceptable, and return quietly otherwise. The
 * free-space check can be switched off through SOptions.Instance.CheckFreeSpace.
 */
using System;
using System.Text.RegularExpressions;

namespace CommonTools
{
	public class CCommonValidator
	{
		public static void ValidateServerName(string serverName)
		{
			if (serverName.Length == 0)
				throw new CommonException("Server name is empty");

			// Limit is 255 characters; an empty name has already been rejected above.
			if (serverName.Length > 255)
				throw new CommonException("Server name is too long");

			if (serverName.Contains(" ") || serverName.Contains("\\"))
				throw new CommonException("Server name contains invalid symbols");
		}

		public static void ValidateUserName(string userName)
		{
			if (userName == string.Empty)
				throw new CommonException("User name is empty");

			if (userName.Contains(" "))
				throw new CommonException("User name contains invalid symbols");

			if (userName.Length > 126)
				throw new CommonException("User name is too long");
		}

		public static void ValidatePortRange(decimal begin, decimal end)
		{
			if (begin > end)
				throw new CommonException("Invalid port range {0}:{1}", begin.ToString(), end.ToString());
		}

		public static void ValidateEmailAddress(string email)
		{
			string[] addr = email.Split(new char[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries);	// multiple recipients scenario possible
			if (addr.Length == 0)
			{
				ThrowEmailException(email);
				return;
			}

			// Each address needs one or more letters, digits, '_', '.' or '-' on both sides of a
			// single '@'. For example "j.doe@mail-srv" matches and "a@b@c" does not.
			String strPattern = @"^[a-zA-Z0-9_\.\-]+@[a-zA-Z0-9_\.\-]+$";
			
			// The first address that fails throws, so the message names only that entry.
			foreach (string ad in addr)
				if (!(Regex.IsMatch(ad, strPattern)))
					ThrowEmailException(ad);

		}

		private static void ThrowEmailException(string email)
		{
			throw new CommonException("The specified string \"{0}\" is not in the form required for an e-mail address", email);
		}

		public static void CheckFreeSpace(long size, long free)
		{
			if (!SOptions.Instance.CheckFreeSpace)
				return;

			if (size > free)
			{
				// Only the shortfall is reported: size 10 and free 4 give a message for 6.
				string sizeStr = CHumanReadable.FormatSize(size - free);
				throw new CommonException("There is not enough free space. You need an additional {0}.", sizeStr);
			}
		}
	}
}
