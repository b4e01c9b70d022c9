/*
 * Implements ILnTimer factory by creating a new WpfTimer or WpfNotDispatchedTimer on each call, so
 * callers never share an instance.
 */
using pclibCS;
using AppLib.Timers;




namespace ControlPanel 
    {   
        public class ControlPanelTimerFactory : ILnTimerFactory
        {
           

            public ILnTimer Create()
            {
                return new WpfTimer();
            }

            /// <summary>
            /// The alternative to Create, returning the non-dispatched timer type.
            /// </summary>
            public ILnTimer CreateNotDispatched()
            {
                return new WpfNotDispatchedTimer();
            }
          
        }

    }
