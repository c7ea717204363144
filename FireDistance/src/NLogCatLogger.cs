/*
 * Exposes one NLog logger, created for this class, for shared use.
 */
using NLog;

namespace FireDistance
{
    public static class NLogCatLogger
    {
        public static Logger Logger = LogManager.GetCurrentClassLogger();

        public static void Debug(string message)
        {
        }
    }
}
