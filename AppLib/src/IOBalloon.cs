using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace AppLib.Balloons
{
    /// <summary>
    /// The tray balloon text of the I/O module notices, newest first.
    /// </summary>
    public class IOBalloonViewModel : ViewModelBase
    {
        private string _messages = "";

        public string Messages
        {
            get { return _messages; }
            set
            {
                _messages = value;
                OnPropertyChanged("Messages");
            }
        }
    }

    /// <summary>
    /// Tray balloon showing an IOBalloonViewModel's Messages; a click closes it.
    /// </summary>
    public class IOBalloon : UserControl
    {
        public IOBalloon()
        {
            var text = new TextBlock { Margin = new Thickness(10), MaxWidth = 400, TextWrapping = TextWrapping.Wrap };
            text.SetBinding(TextBlock.TextProperty, "Messages");
            Content = new Border
            {
                Background = SystemColors.InfoBrush,
                BorderBrush = SystemColors.ActiveBorderBrush,
                BorderThickness = new Thickness(1),
                Child = new ScrollViewer { MaxHeight = 300, VerticalScrollBarVisibility = ScrollBarVisibility.Auto, Content = text },
            };
            MouseLeftButtonUp += (sender, e) =>
            {
                var popup = Parent as Popup;
                if (popup != null)
                {
                    popup.IsOpen = false;
                }
            };
        }
    }
}
