/*
 * IO module block for the hardware diagram: fixed size, Z of 10 so it sorts after shafts, a serial
 * number that raises change notification, and a State read from the setup XML.
 */
using System.Windows;

namespace CentralViewModelLib.DeviceInfo
{
    public class IOModuleViewModel : HwBlocksViewModelBase
    {
        private Point centerPoint;
        private string serialNr;

        public override double Width 
        { 
            get { return 72.832; } 
            set { }
        }
        public override double Height 
        { 
            get { return 41.206; } 
            set { } 
        }

        public Point CenterPoint
        {
            get { return centerPoint; }
            // A new centre moves X and Y so the block is centred on it, truncated to whole units:
            // centre (300, 150) gives X 263 and Y 129.
            set
            {
                if (value != centerPoint)
                {
                    centerPoint = value;
                    X = (int)(centerPoint.X - Width / 2);
                    Y = (int)(centerPoint.Y - Height / 2);
                }
            }

        }
        public States State { get; set; }

        public override int Z { get { return 10; } }

        public string Number { get; set; }
        public string SerialNr
        {
            get { return serialNr; }
            set
            {
                if (serialNr == value)
                    return;
                serialNr = value;
                OnPropertyChanged("SerialNr");
            }
        }

    }
}
