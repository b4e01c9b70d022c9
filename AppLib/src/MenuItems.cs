using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Input;

namespace AppLib
{
    /// <summary>
    /// An entry of the main menu: its text, the key it is found by, its sub-entries and the page
    /// it shows, created on first use from the page type (none when the type is null).
    /// </summary>
    public class NewMenuItem
    {
        private readonly Type _pageType;
        private Page _page;

        public NewMenuItem(string header, string headerKey, Type pageType)
        {
            Header = header;
            HeaderKey = headerKey;
            _pageType = pageType;
            Items = new ObservableCollection<NewMenuItem>();
        }

        public string Header { get; private set; }

        public string HeaderKey { get; private set; }

        public ObservableCollection<NewMenuItem> Items { get; private set; }

        public Page Page
        {
            get
            {
                if (_page == null && _pageType != null)
                {
                    _page = (Page)Activator.CreateInstance(_pageType);
                }
                return _page;
            }
        }
    }

    /// <summary>
    /// An entry of a page's context menu: text, icon glyph and command.
    /// </summary>
    public class ContextMenuItem
    {
        public string Content { get; set; }
        public string StringIcon { get; set; }
        public ICommand Command { get; set; }
    }

    /// <summary>
    /// A keyboard shortcut that a page offers to its window.
    /// </summary>
    public interface IKeyCommand
    {
        Key Key { get; }
        ModifierKeys ModifierKeys { get; }
        bool CanExecute();
        void Execute();
    }

    /// <summary>
    /// A page that offers keyboard shortcuts.
    /// </summary>
    public interface IKeyCommandList
    {
        System.Collections.Generic.IEnumerable<IKeyCommand> Collection { get; }
    }

    /// <summary>
    /// Busy state that a long local operation forces on; LnMain counts it as busy.
    /// </summary>
    public static class IsBusyWindow
    {
        public static bool IsBusyForced { get; set; }
    }
}
