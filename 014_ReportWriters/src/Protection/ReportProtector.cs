/*
 * Appends a prefix of a process-wide marker string to report values of name properties. The marker
 * text and the enabled flag are static, so every caller shares them. EncodePropName returns the
 * value followed by a newline and the marker prefix, while EncodePropNameRTFPDF returns only the
 * prefix or an empty string.
 */
using System;

namespace Protection
{
    /// <summary>
    /// Static class for support of protected reports
    /// contain protect symbols and enabled-flag
    /// </summary>
    public static class ReportProtector
    {
        private static string protectString = "";
        private static bool protectionEnabled = true;

        private const int PROTECT_SYMBOLS_COUNT = 7;

        //properties
        public static string ProtectString
        {
            get
            {
                return ReportProtector.protectString;
            }
            set
            {
                // Null or empty input is ignored, so once a marker is set it can be replaced but
                // never cleared through this property.
                if (!String.IsNullOrEmpty(value))
                    ReportProtector.protectString = value;
            }
        }

        public static bool ProtectionEnabled
        {
            get
            {
                return ReportProtector.protectionEnabled;
            }
            set
            {
                ReportProtector.protectionEnabled = value;
            }
        }
        private const string PROTECT_BASE = "\n";
        //private methods

        private static string GetProtectionStringByObjectLength(String Object)
        {
            // Copies of the marker already inside the object text are removed first, so they do
            // not count toward its length.
            Object = Object.Replace(protectString, "");
            int blockLength;
            // The result is a prefix of the marker no longer than the cleaned object text: with a
            // 5-character marker and object text "abc" it is the first 3 characters, and empty
            // object text gives an empty string.
            if (protectString.Length < Object.Length)
                blockLength = protectString.Length;
            else
                blockLength = Object.Length;
                            
            return (protectString.Substring(0, blockLength));
        }

        //public methods
        public static string EncodePropName(String Value, String PropName, String Object)
        {
            // Marking applies only when PropName is empty or equals "name" in any letter case, and
            // only when a marker is set; PropName must not be null, because it is lower-cased
            // before the comparison.
            if (((PropName != String.Empty) && (PropName.ToLowerInvariant() != "name")) || (String.IsNullOrEmpty(ReportProtector.protectString)))
            {
                return Value;
            }
            else
            {
                String result;
                string prSymbol = GetProtectionStringByObjectLength(Object);
                if (ReportProtector.protectionEnabled)
                    result = Value + "\n" + prSymbol;
                else
                    result = Value;

                return result;
            }
        }
        public static string EncodePropNameRTFPDF(String PropName, String Object)
        {
            if (((PropName != String.Empty) && (PropName.ToLowerInvariant() != "name")) || (String.IsNullOrEmpty(ReportProtector.protectString)))
            {
                return "";
            }
            else
            {
                String result;
                string prSymbol = GetProtectionStringByObjectLength(Object);
                if (ReportProtector.protectionEnabled)
                    result = prSymbol;
                else
                    result = "";

                return result;
            }
        }
        public static string EncodePropName(String Value, String Object)
        {
            return ReportProtector.EncodePropName(Value, String.Empty, Object);
        }

        private static String GenerateDirtXmlString(String inString)
        {
            return inString + "<Sup><Font html:Size=\"8\">" + GetProtectionStringByObjectLength(inString) + "</Font></Sup>";
        }
    }
}
