using System;
using Cyleno.Common.UI.Internals;

namespace Cyleno.Common.UI
{
    /// <summary>
    /// Flags may be combined with bitwise OR. Each value is a single bit.
    /// </summary>
    [FlagsAttribute()]
    public enum adPickerOptions
    {
        DSOP_FLAG_MULTISELECT = 1,
        DSOP_FLAG_SKIP_TARGET_COMPUTER_DC_CHECK = 2
    }
    [FlagsAttribute()]
    public enum adPickerDownlevelFilter
    {
        DSOP_DOWNLEVEL_FILTER_USERS = 1,
        DSOP_DOWNLEVEL_FILTER_LOCAL_GROUPS = 2,
        DSOP_DOWNLEVEL_FILTER_GLOBAL_GROUPS = 4,
        DSOP_DOWNLEVEL_FILTER_COMPUTERS = 8,
        DSOP_DOWNLEVEL_FILTER_WORLD = 16,
        DSOP_DOWNLEVEL_FILTER_AUTHENTICATED_USER = 32,
        DSOP_DOWNLEVEL_FILTER_ANONYMOUS = 64,
        DSOP_DOWNLEVEL_FILTER_BATCH = 128,
        DSOP_DOWNLEVEL_FILTER_CREATOR_OWNER = 256,
        DSOP_DOWNLEVEL_FILTER_CREATOR_GROUP = 512,
        DSOP_DOWNLEVEL_FILTER_DIALUP = 1024,
        DSOP_DOWNLEVEL_FILTER_INTERACTIVE = 2048,
        DSOP_DOWNLEVEL_FILTER_NETWORK = 4096,
        DSOP_DOWNLEVEL_FILTER_SERVICE = 8192,
        DSOP_DOWNLEVEL_FILTER_SYSTEM = 16384,
        DSOP_DOWNLEVEL_FILTER_EXCLUDE_BUILTIN_GROUPS = 32768,
        DSOP_DOWNLEVEL_FILTER_TERMINAL_SERVER = 65536,
        DSOP_DOWNLEVEL_FILTER_ALL_WELLKNOWN_SIDS = 131072,
        DSOP_DOWNLEVEL_FILTER_LOCAL_SERVICE = 262144,
        DSOP_DOWNLEVEL_FILTER_NETWORK_SERVICE = 524288,
        DSOP_DOWNLEVEL_FILTER_REMOTE_LOGON = 1048576
    }

    [FlagsAttribute()]
    public enum adPickerScopeFormat
    {
        DSOP_SCOPE_FLAG_STARTING_SCOPE = 1,
        DSOP_SCOPE_FLAG_WANT_PROVIDER_WINNT = 2,
        DSOP_SCOPE_FLAG_WANT_PROVIDER_LDAP = 4,
        DSOP_SCOPE_FLAG_WANT_PROVIDER_GC = 8,
        DSOP_SCOPE_FLAG_WANT_SID_PATH = 16,
        DSOP_SCOPE_FLAG_WANT_DOWNLEVEL_BUILTIN_PATH = 32
    }
    /// <summary>
    /// Not flags; only one format is chosen at a time.
    /// </summary>
    public enum adPickerReturnFormat
    {
        Name,
        ADsPath,
        Class,
        Object,
        UPN
    }
}
