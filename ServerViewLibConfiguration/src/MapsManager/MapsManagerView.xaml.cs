/*
 * Hosts a maps page that builds its own view model, binds it, and on disposal releases it and
 * detaches the page from it.
 */
using AppLib;
using ServerViewModelLib;
using System;
using System.Windows.Controls;


namespace ServerViewLib.Configuration.MapsManager
{
    /// <summary>
    /// Interaction logic for MapsManagerView.xaml
    /// </summary>
    public partial class MapsManagerView : Page, IDisposable
    {
        private MapsManagerViewModel mmvm;

        public MapsManagerView()
        {
            InitializeComponent();
            DataContext = mmvm = new MapsManagerViewModel();
        }

        #region IDisposable Support

        public void Dispose()
        {
            mmvm?.Dispose();            
            // Clearing DataContext points the bindings at null, so they stop reading from the view
            // model that was just disposed.
            DataContext = null;
        }

        
        #endregion

    }
}
