/*
 * Exposes the progress of a DTMF operation and a command that cancels it through the main window
 * view model. OnProgressChanged takes a standard ProgressChangedEventArgs and queues the new
 * percentage onto the given dispatcher, so Progress and its change notification are set on that
 * dispatcher's thread.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using AppLib;
using static pclibCS.Generated.GeneratedTables;
using serverModelLib;
using serverModelLib.Model;

namespace Communicator.ViewModel
{
    public class DtmfComViewModel : ViewModelBase 
    {
        private double progress;
        public double Progress 
        {
            get { return progress; }
            private set 
            {
                if (progress != value)
                {
                    progress = value;
                    OnPropertyChanged( "Progress" );
                }
            }
        }
        
        public ICommand CancelCmd { get; private set; }

        public DtmfComViewModel(Dispatcher dispatcher, MainWindowViewModel mv)
        {
            _dispatcher = dispatcher;
            
            CancelCmd = new RelayCommand( (p)=> mv.CancelDtmfHandler(), "CancelDtmf" );
        }

        private readonly Dispatcher _dispatcher;
        public void OnProgressChanged( object sender, ProgressChangedEventArgs e )
        {
            // BeginInvoke returns at once, so Progress is assigned later, in the dispatcher's
            // queue order.
            _dispatcher.BeginInvoke( new Action<int>( ( prog ) => Progress = prog  ), e.ProgressPercentage );
        }
    }
}
