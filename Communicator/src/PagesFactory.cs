/*
 * Maps each main window state to one page, and hands out the same instances for the factory's
 * lifetime.
 */
using System.Collections.Generic;
using System.Windows.Controls;

namespace Communicator
{
    public class PagesFactory
    {
        private Dictionary<MainWindowState, Page> _pages;

        public PagesFactory()
        {

            // All five pages are built once, when the factory is created, so every Get for a state
            // returns the same page object.
            _pages = new Dictionary<MainWindowState, Page>()
            {
                { MainWindowState.Connect, new View.ConnectView() },
                { MainWindowState.Authenticated, new View.ContactsView() },
                { MainWindowState.Call, new View.CallView() },
                { MainWindowState.DtmfCom, new View.DtmfComView() },
                { MainWindowState.ImgDownload, new View.ImgDownloadView() }
            };
        }


        /// <summary>
        /// Returns null when the state has no entry.
        /// </summary>
        public Page Get(MainWindowState state)
        {
            Page res = null;
            _pages.TryGetValue(state, out res);
            return res;
        }
    }


}
