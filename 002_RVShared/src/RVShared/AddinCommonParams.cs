/*
 * Shared string constants: the names of the add-in command parameters and the values known for the
 * solution parameter.
 */
namespace RVShared
{
    public static class AddinCmdParams
    {
        public const string XML_CONFIG = "xml_config";

        public const string SOLUTION = "solution";
    }

    public static class AddinCmdValues
    {
        public const string SOLUTION_UNKNOWN = "unknown";
        public const string SOLUTION_REPORTER = "reporter";
    }
}
