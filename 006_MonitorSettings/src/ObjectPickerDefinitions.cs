/*
 * Bit-flag constants for the Windows Directory Object Picker (DSOP), grouped by the structure
 * field they belong to: scope types, picker-wide options, per-scope options and object filters.
 * Within each group every value is a distinct power of two, so callers combine several with
 * bitwise OR and test them with AND.
 */
namespace MonitorSettings
{
    /// <summary>
    /// Kinds of location a picker scope can search. Combining target computer and uplevel joined
    /// domain gives 1 | 2 = 3, which still tells the two apart bit by bit.
    /// </summary>
    public class DSOP_SCOPE_TYPE_FLAGS
    {
        public const uint DSOP_SCOPE_TYPE_TARGET_COMPUTER = 1u;

        public const uint DSOP_SCOPE_TYPE_UPLEVEL_JOINED_DOMAIN = 2u;

        public const uint DSOP_SCOPE_TYPE_DOWNLEVEL_JOINED_DOMAIN = 4u;

        public const uint DSOP_SCOPE_TYPE_ENTERPRISE_DOMAIN = 8u;

        public const uint DSOP_SCOPE_TYPE_GLOBAL_CATALOG = 16u;

        public const uint DSOP_SCOPE_TYPE_EXTERNAL_UPLEVEL_DOMAIN = 32u;

        public const uint DSOP_SCOPE_TYPE_EXTERNAL_DOWNLEVEL_DOMAIN = 64u;

        public const uint DSOP_SCOPE_TYPE_WORKGROUP = 128u;

        public const uint DSOP_SCOPE_TYPE_USER_ENTERED_UPLEVEL_SCOPE = 256u;

        public const uint DSOP_SCOPE_TYPE_USER_ENTERED_DOWNLEVEL_SCOPE = 512u;
    }

    /// <summary>
    /// Options that apply to the whole picker dialog rather than to one scope.
    /// </summary>
    public class DSOP_INIT_INFO_FLAGS
    {
        public const uint DSOP_FLAG_MULTISELECT = 1u;

        public const uint DSOP_FLAG_SKIP_TARGET_COMPUTER_DC_CHECK = 2u;
    }

    /// <summary>
    /// Per-scope options that choose the starting scope, the ADsPath provider the results use, and
    /// which object kinds the scope filters by default.
    /// </summary>
    public class DSOP_SCOPE_INIT_INFO_FLAGS
    {
        public const uint DSOP_SCOPE_FLAG_STARTING_SCOPE = 1u;

        public const uint DSOP_SCOPE_FLAG_WANT_PROVIDER_WINNT = 2u;

        public const uint DSOP_SCOPE_FLAG_WANT_PROVIDER_LDAP = 4u;

        public const uint DSOP_SCOPE_FLAG_WANT_PROVIDER_GC = 8u;

        public const uint DSOP_SCOPE_FLAG_WANT_SID_PATH = 16u;

        public const uint DSOP_SCOPE_FLAG_WANT_DOWNLEVEL_BUILTIN_PATH = 32u;

        public const uint DSOP_SCOPE_FLAG_DEFAULT_FILTER_USERS = 64u;

        public const uint DSOP_SCOPE_FLAG_DEFAULT_FILTER_GROUPS = 128u;

        public const uint DSOP_SCOPE_FLAG_DEFAULT_FILTER_COMPUTERS = 256u;

        public const uint DSOP_SCOPE_FLAG_DEFAULT_FILTER_CONTACTS = 512u;
    }

    /// <summary>
    /// Object-kind filters for uplevel scopes; for example users plus computers is 2 | 2048 = 2050.
    /// </summary>
    public class DSOP_FILTER_FLAGS_FLAGS
    {
        public const uint DSOP_FILTER_INCLUDE_ADVANCED_VIEW = 1u;

        public const uint DSOP_FILTER_USERS = 2u;

        public const uint DSOP_FILTER_BUILTIN_GROUPS = 4u;

        public const uint DSOP_FILTER_WELL_KNOWN_PRINCIPALS = 8u;

        public const uint DSOP_FILTER_UNIVERSAL_GROUPS_DL = 16u;

        public const uint DSOP_FILTER_UNIVERSAL_GROUPS_SE = 32u;

        public const uint DSOP_FILTER_GLOBAL_GROUPS_DL = 64u;

        public const uint DSOP_FILTER_GLOBAL_GROUPS_SE = 128u;

        public const uint DSOP_FILTER_DOMAIN_LOCAL_GROUPS_DL = 256u;

        public const uint DSOP_FILTER_DOMAIN_LOCAL_GROUPS_SE = 512u;

        public const uint DSOP_FILTER_CONTACTS = 1024u;

        public const uint DSOP_FILTER_COMPUTERS = 2048u;
    }
}
