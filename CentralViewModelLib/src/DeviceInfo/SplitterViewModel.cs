/*
 * Splitter block with the same fixed size, centring logic and Z of 10 as the IO module block; its
 * serial number raises change notification only when the value changes.
 */
using System.Windows;

namespace CentralViewModelLib.DeviceInfo
{
    public class SplitterViewModel : HwBlocksViewModelBase
    {
        private string serialNr;
        private Point centerPoint;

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
        public Point CenterPoint
        {
            get { return centerPoint; }
            // A new centre moves X and Y so the block is centred on it, truncated to whole units;
            // setting X or Y directly does not update CenterPoint.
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
    }
}
