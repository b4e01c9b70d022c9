/*
 * Provides an attached bool property for WPF Frames that hides the frame's navigation bar and,
 * after each completed navigation, removes the newest back-stack entry so the journal has nothing
 * to go back to. Setting the property in XAML calls DisableChanged, which hooks DontNavigate to
 * the frame's Navigated event.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Navigation;

namespace ServiceToolIP.Common
{
  public static class DisableNavigationInFrame
  {

    // Using a DependencyProperty as the backing store for Disable.  
    // This enables animation, styling, binding, etc... 
    public static readonly DependencyProperty
      DisableProperty =
          DependencyProperty.RegisterAttached(
              "Disable",
              typeof(bool),
              typeof(DisableNavigationInFrame),
              new PropertyMetadata(
                  false,
                  DisableChanged
                  )
          );

    public static bool GetDisable(DependencyObject o)
    {
      return (bool)o.GetValue(DisableProperty);
    }
    public static void SetDisable(DependencyObject o, bool value)
    {
      o.SetValue(DisableProperty, value);
    }

    public static void DisableChanged(
        object sender,
        DependencyPropertyChangedEventArgs e)
    {
      // The property must be attached to a Frame; any other element makes this cast throw.
      Frame f = (Frame)sender;
      f.Navigated += DontNavigate;
      f.NavigationUIVisibility = NavigationUIVisibility.Hidden;
    }

    public static void DontNavigate(
        object sender,
        NavigationEventArgs e)
    {
      Frame f = (Frame)sender;
      f.NavigationService.RemoveBackEntry();
    }


  }
}
