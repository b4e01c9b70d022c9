/*
 * Converts a position along a spot into a position on a larger frame, for use as a WPF
 * multi-binding. ConvertBack is not supported, so the binding is one-way.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Communicator
{
    public class LocalPosConverter : IMultiValueConverter
    {
        /// <summary>
        /// The position is scaled by frame_width / spot_size. When values[3] is given and non-zero,
        /// the result is shifted by 8 × zoom minus half of values[3]. Example: pos 10, size 100,
        /// width 400 and values[3] = 50 give zoom 4, half 25 and result 40 + 32 − 25 = 47. With
        /// fewer than three values, or any of the first three unset, the result is NaN.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length > 2
            && values[0] != DependencyProperty.UnsetValue
            && values[1] != DependencyProperty.UnsetValue
            && values[2] != DependencyProperty.UnsetValue)
            {
                double halfFrame = values.Length > 3 && values[3] != DependencyProperty.UnsetValue ? (double)values[3] / 2 : 0;
                double spot_pos = (double)values[0];
                double spot_size = (double)values[1];
                double frame_width = (double)values[2];

                double zoomFactor = frame_width / spot_size;
                double moveadjust = halfFrame != 0 ? (zoomFactor * 8d) : 0;
                return (spot_pos * zoomFactor) + moveadjust - halfFrame;
            }
            else
            {
                return double.NaN;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }
}
