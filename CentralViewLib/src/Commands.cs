using System.Windows.Input;

namespace CentralViewLib
{
    /// <summary>
    /// Commands the host windows bind (ServiceToolIP MainWindowView.xaml) and the pages raise: find, find next
    /// and reset filter, also reachable by their keys.
    /// </summary>
    public static class Commands
    {
        public static readonly RoutedUICommand Find = new RoutedUICommand("Find", "Find", typeof(Commands),
            new InputGestureCollection { new KeyGesture(Key.F, ModifierKeys.Control) });
        public static readonly RoutedUICommand FindNext = new RoutedUICommand("FindNext", "FindNext", typeof(Commands),
            new InputGestureCollection { new KeyGesture(Key.F3) });
        public static readonly RoutedUICommand ResetFilter = new RoutedUICommand("ResetFilter", "ResetFilter", typeof(Commands),
            new InputGestureCollection { new KeyGesture(Key.Escape) });
    }
}
