/*
 * ErrorCall's solve command sends this message with only Data set, leaving Vm null.
 */
using serverModelLib.Model;

namespace ServerViewModelLib
{
    public class SolveErrorRequest
    {
        public ERROR_CALL Data { get; set; }

        public ErrorCall Vm { get; set; }
    }
}
