/*
 * Presents the central unit as a diagram block with a change-notifying serial number and a fixed
 * size of 131.836 by 125.029 at Z 10; assignments to Width and Height are ignored.
 */
using System.Timers;
using System.Windows.Threading;
using AppLib;

namespace CentralViewModelLib.DeviceInfo
{
    public class CentralUnitViewModel : HwBlocksViewModelBase
    {        
        string          serialNr;        
        
        public string        SerialNr { get { return serialNr; } set { if (serialNr == value) return; serialNr = value; OnPropertyChanged("SerialNr"); } }
        
        public override double Width { get { return 131.836; } set { } }
        public override double Height { get { return 125.029; } set { } }
        public override int Z { get { return 10; } }
        #region ctor
        public CentralUnitViewModel() : base() { }
        #endregion
    }
}
