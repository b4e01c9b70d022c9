/*
 * Describes a drawn link as a point collection plus a connection type, with zero size and a Z of
 * 1, below the 10 used by unit blocks.
 */
using System;
using System.Windows.Media;

using AppLib;

namespace CentralViewModelLib.DeviceInfo
{
    public class ConnectionViewModel : HwBlocksViewModelBase
    {        
        PointCollection             points = new PointCollection();
        
        public override int Z { get { return 1; } }        
        public override double Width { get { return 0; } set { } }
        public override double Height { get { return 0; } set { } }
        /// <summary>
        /// Only replacing the whole collection raises Points; editing points inside the same
        /// collection raises nothing here.
        /// </summary>
        public PointCollection      Points { get { return points; } set { if (points == value) return; points = value; OnPropertyChanged("Points"); } }
        public ConnectionType       Type { get; set; }
        #region ctor
        public ConnectionViewModel() : base() { }
        #endregion
    }
}
