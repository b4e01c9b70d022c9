/*
 * Shaft block of fixed size 200 by 630 that holds one shaft's number, blocked flag and Car2 flag,
 * which the setup layout sets while placing units.
 */
namespace CentralViewModelLib.DeviceInfo
{
    /// <summary>
    /// Shaft block holding the audio units of one shaft
    /// </summary>
    public class ShaftViewModel : HwBlocksViewModelBase
    {
        // shaft image size
        public override double Width { get { return 200; } set { } }
        public override double Height { get { return 630; } set { } }
        public double Height2 { get { return 690; } set { } }
        private bool blocked;
        public override int Z { get { return 0; } }
        public string Number { get; set; }
        public bool Car2 { get; set; }

        /// <summary>
        /// Notifies on every set, even when the value is unchanged.
        /// </summary>
        public bool Blocked
        {
            get { return blocked; }
            set
            {
                blocked = value;
                OnPropertyChanged("Blocked");
            }
        }
    }
}
