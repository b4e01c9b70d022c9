using System.Collections.ObjectModel;
using System.Linq;
using AppLib;
using CentralModelLib.Model;
using pclibCS.Protocol;

namespace CentralViewModelLib
{
    /// <summary>
    /// One I/O module of the I/O modules screen: its configuration option, its inputs and outputs
    /// over the module's model, and the live state (connected, input and output bits) that the
    /// screen fills from the real-time data.
    /// </summary>
    public class IOModule : ViewModelBase
    {
        private readonly IOModuleModel _model;
        private readonly LnMain _lnMain;
        private bool _isConnected;
        private int _in;
        private int _out;

        public IOModule(IOModuleModel model, LnMain lnMain, ObservableCollection<IOAction> actions)
        {
            _model = model;
            _lnMain = lnMain;
            Inputs = new ObservableCollection<IOInput>(model.Inputs.Select(i => new IOInput(i, actions)));
            Outputs = new ObservableCollection<IOOutput>(model.Outputs.Select(o => new IOOutput(o)));
        }

        public IOModuleModel Model { get { return _model; } }

        /// <summary>
        /// Number of the module, counted from 1.
        /// </summary>
        public int Idx { get { return _model.Idx; } }

        public ConfigurationItemViewModel Config { get; set; }
        public uint? TargetId { get; set; }
        public Tunnel TargetTunnel { get; set; }

        public ObservableCollection<IOInput> Inputs { get; private set; }
        public ObservableCollection<IOOutput> Outputs { get; private set; }

        public bool IsConnected
        {
            get { return _isConnected; }
            set
            {
                if (_isConnected == value)
                    return;
                _isConnected = value;
                OnPropertyChanged("IsConnected");
            }
        }

        /// <summary>
        /// Input bits, input 1 in bit 0.
        /// </summary>
        public int In
        {
            get { return _in; }
            set
            {
                if (_in == value)
                    return;
                _in = value;
                OnPropertyChanged("In");
            }
        }

        /// <summary>
        /// Output bits, output 1 in bit 0.
        /// </summary>
        public int Out
        {
            get { return _out; }
            set
            {
                if (_out == value)
                    return;
                _out = value;
                OnPropertyChanged("Out");
            }
        }
    }
}
