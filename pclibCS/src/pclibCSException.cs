/*
 * Static helper that writes the given message to its class logger as an error.
 */
namespace pclibCS
{
    public class pclibCSException
    {
        private static NLog.Core.Logger _logger = NLog.Core.LogManager.GetCurrentClassLogger();

        public static void Throw(string message)
        {
            _logger.Error(message);
        }
    }
}
