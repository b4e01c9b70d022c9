/*
 * Converts a bool binding value to a brush: true looks up a red color key and false a grey one in
 * a shared resource dictionary.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Globalization;

namespace CentralViewLib.DeviceInfo {
	internal class WrongVersionColorConverter : IValueConverter {
		private const string colorsDictUri = "pack://application:,,,/SharedStyles;component/MetroColorsDictionary.xaml";
		private const string successVerColor = "MetroGrey06";
		private const string wrongVerColor = "MetroRed06";

		public object Convert ( object value, Type targetType, object parameter, CultureInfo culture ) {
			// The dictionary is reloaded on every call, and a null or non-bool value fails the
			// cast.
			return this.SetColor(new ResourceDictionary { Source = new Uri(colorsDictUri) },
				(bool)value ? wrongVerColor : successVerColor, Colors.Gray);
		}

		public object ConvertBack ( object value, Type targetType, object parameter, CultureInfo culture ) {
			throw new NotImplementedException();
		}

		private object SetColor ( ResourceDictionary dict, string colorName, Color defaultColor ) {
			// A missing key yields a new gray brush; otherwise the stored resource is returned as
			// is.
			if ( !dict.Contains(colorName) ) {
				return new SolidColorBrush(defaultColor);
			}
			return dict[colorName];
		}
	}
}
