/*
 * Abstracts a timer that raises Run every MsInterval milliseconds and is driven by Start, Stop and
 * IsEnabled; the factory makes dispatched or not-dispatched timers.
 */
using System.Timers;

namespace pclibCS
{
    public delegate void LnTimerRun();

    public interface ILnTimer
    {
        event LnTimerRun Run;

        bool IsEnabled { get; set; }

        void Start();

        void Stop();

        int MsInterval { get; set; }

    }

    public interface ILnTimerFactory
    {
        ILnTimer Create();

        ILnTimer CreateNotDispatched();

    }
}
