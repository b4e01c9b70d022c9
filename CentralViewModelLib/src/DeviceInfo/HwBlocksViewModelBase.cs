/*
 * Base for view models of hardware blocks placed by coordinates. X, Y and DescriptionVisible raise
 * change notifications only when their value actually changes. Origin and Position are computed on
 * each read from X, Y and the Width and Height that subclasses supply, so they raise no
 * notifications of their own.
 */
using System.Windows;
using AppLib;

namespace CentralViewModelLib.DeviceInfo
{
    public abstract class HwBlocksViewModelBase : ViewModelBase
    {
        private int x, y;
        /// <summary>
        /// Writing this public field directly raises no change notification; only the
        /// DescriptionVisible setter does.
        /// </summary>
        public bool _DescriptionVisible;

        public int X
        {
            set
            {
                if (x == value)
                    return;

                x = value;
                OnPropertyChanged("X");
            }
            get { return x; }
        }

        public int Y
        {
            set
            {
                if (y == value)
                    return;

                y = value;
                OnPropertyChanged("Y");
            }
            get { return y; }
        }

        public Point Origin
        {
            // This is the block's centre; for example, X=10, Width=40, Y=0, Height=20 gives (30,
            // 10).
            get { return new Point((X + Width / 2.0), (Y + Height / 2.0)); }
        }

        public Point Position
        {
            get { return new Point(X, Y); }
        }

        public abstract int Z { get; }
        public abstract double Width { get; set; }
        public abstract double Height { get; set; }

        public bool DescriptionVisible
        {
            get { return _DescriptionVisible; }
            set
            {
                if (_DescriptionVisible == value)
                    return;

                _DescriptionVisible = value;
                OnPropertyChanged("DescriptionVisible");
            }
        }
    }
}
