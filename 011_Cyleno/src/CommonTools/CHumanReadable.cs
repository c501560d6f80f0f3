/*
 * Turns byte counts and numbers into short display strings. FormatSize and FormatRate pick KB, MB
 * or GB by testing the next larger unit. FormatWithSeparator groups digits by hand, and
 * FormatKBytes works from a kilobyte count with one-letter suffixes.
 */
using System;
using System.Text;

namespace CommonTools
{
	public class CHumanReadable
	{
		public static string FormatSize(double size)
		{
			// Anything under one MB, however small, is shown in KB; 5,242,880 gives Mb = 5 and so
			// "5.00 MB" in the culture's N format.
			if (Mb(size) < 1)
				return string.Format("{0:N} KB", Kb(size));
			else if (Gb(size) < 1)
				return string.Format("{0:N} MB", Mb(size));
			else
				return string.Format("{0:N} GB", Gb(size));
		}

        public static string FormatRate(double size)
        {
            string rez;
            
            if (Mb(size) < 1)
                rez = System.Math.Round(Kb(size)).ToString("##0 KB/s");
            else if (Gb(size) < 1)
                rez = System.Math.Round(Mb(size)).ToString("##0 MB/s");
            else
                rez = System.Math.Round(Gb(size)).ToString("##0 GB/s");

            return rez;
        }

		public static string FormatWithSeparator(Int64 number, String separator)
		{
			String originalString = number.ToString();
			StringBuilder nf = new StringBuilder();
			// i walks the digits right to left while j counts them; a separator goes before every
			// third digit unless it is the leftmost, so 1234567 becomes "1,234,567".
			for (int i = originalString.Length - 1, j = 1; i != -1; i--, j++)
			{
				nf.Insert(0, originalString[i]);
				if ((j % 3) == 0 && i != 0)
					nf.Insert(0, separator);
			}
			return nf.ToString();
		}

		public static string FormatWithSeparator(Int64 number)
		{
			return FormatWithSeparator(number, ",");
		}

        public static string FormatKBytes(Int64 kbytes)
        {
            string result;

            // 512 gives "512K", 1536 gives 1.5 and so "1.5M", and 1024 MB or more is shown in GB
            // rounded to two places.
            if (kbytes < (1 * 1024))
                result = kbytes.ToString("G") + "K";
            else
            {
                double mbytes = (double)kbytes / 1024;
                if (1 <= mbytes && mbytes < 1024)
                    result = System.Math.Round(mbytes, 2).ToString("G") + "M";
                else
                {
                    double gbytes = mbytes / 1024;
                    result = System.Math.Round(gbytes, 2).ToString("G") + "G";
                }
            }

            return result;
        }

		private static double Kb(double size)
		{
			return size / 1024;
		}

		private static double Mb(double size)
		{
			return size / (1024 * 1024);
		}

		private static double Gb(double size)
		{
			return size / (1024 * 1024 * 1024);
		}
	}
}
