/*
 * Lets callers queue a delegate with its arguments through BeginInvoke, naming the sender.
 */
using System;

namespace pclibCS
{
    public interface ILnDispatcher
    {
        void BeginInvoke(object sender, Delegate run, params object[] args);
    }
}
