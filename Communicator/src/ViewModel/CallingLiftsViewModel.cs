/*
 * Exposes a replaceable sequence of lifts for data binding. Assigning Lifts always raises
 * PropertyChanged, even when the same sequence is assigned again.
 */
using AppLib;
using serverModelLib.Model;
using System.Collections.Generic;
using static pclibCS.Generated.GeneratedTables;

namespace Communicator.ViewModel {
    public class CallingLiftsViewModel : AppLib.ViewModelBase {

        private IEnumerable<LIFT> _lifts;
        public IEnumerable<LIFT> Lifts {
            get {
                return _lifts;
            }
            set {
                _lifts = value;
                OnPropertyChanged("Lifts");
            }
        }

        public CallingLiftsViewModel() {

        }
    }
}
