/*
 * Log levels in order from TRACE 0 to FATAL 4, with MAX at 5 after the last level.
 */
namespace pclibCS.External
{
    public enum ELnLogLevel
    {
        LN_LOG_LEVEL_TRACE,
        LN_LOG_LEVEL_INFO,
        LN_LOG_LEVEL_WARN,
        LN_LOG_LEVEL_ERR,
        LN_LOG_LEVEL_FATAL,
        LN_LOG_LEVEL_MAX,
    }
}
