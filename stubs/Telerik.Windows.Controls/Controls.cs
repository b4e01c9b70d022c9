// Stand-in for Telerik UI for WPF (not served by any registry): the theme and localization
// managers and the simple Rad controls, as plain WPF classes deriving from the nearest stock
// control. The look is the stock WPF look; Themes/Generic.xaml holds the two templates it adds.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Telerik.Windows.Controls
{
    /// <summary>A named look for the controls; the stand-in draws every theme in the stock look.</summary>
    public partial class Theme
    {
    }

    public partial class Windows8Theme : Theme
    {
    }

    public static partial class StyleManager
    {
        /// <summary>The theme chosen for the whole application before any control is created.</summary>
        public static Theme ApplicationTheme { get; set; }
    }

    /// <summary>Holds the resources the controls' own texts are read from.</summary>
    public partial class LocalizationManager
    {
        private static LocalizationManager manager = new LocalizationManager();

        public static LocalizationManager Manager
        {
            get { return manager; }
            set { manager = value ?? new LocalizationManager(); }
        }

        public ResourceManager ResourceManager { get; set; }
    }

    /// <summary>Shows its content, covered by a busy message while IsBusy is set.</summary>
    public partial class RadBusyIndicator : ContentControl
    {
        public static readonly DependencyProperty IsBusyProperty = DependencyProperty.Register(
            "IsBusy", typeof(bool), typeof(RadBusyIndicator), new PropertyMetadata(false));

        public static readonly DependencyProperty BusyContentProperty = DependencyProperty.Register(
            "BusyContent", typeof(object), typeof(RadBusyIndicator), new PropertyMetadata(null));

        static RadBusyIndicator()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RadBusyIndicator), new FrameworkPropertyMetadata(typeof(RadBusyIndicator)));
        }

        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

        public object BusyContent
        {
            get { return GetValue(BusyContentProperty); }
            set { SetValue(BusyContentProperty, value); }
        }
    }

    public partial class RadComboBox : ComboBox
    {
    }

    public partial class RadListBox : ListBox
    {
    }

    public partial class RadSlider : Slider
    {
    }

    public partial class RadProgressBar : ProgressBar
    {
    }

    public partial class RadDateTimePicker : DatePicker
    {
    }

    /// <summary>A drop-down of the named colours; SelectedColor follows the chosen swatch.</summary>
    public partial class RadColorPicker : ComboBox
    {
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(
            "SelectedColor", typeof(Color), typeof(RadColorPicker),
            new FrameworkPropertyMetadata(Colors.Black, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedColorChanged));

        public RadColorPicker()
        {
            ItemsSource = typeof(Colors).GetProperties(BindingFlags.Public | BindingFlags.Static)
                .Select(p => (Color)p.GetValue(null, null)).Where(c => c.A == 255).Distinct()
                .Select(c => { var b = new SolidColorBrush(c); b.Freeze(); return b; }).ToList();
            var swatch = new FrameworkElementFactory(typeof(Border));
            swatch.SetValue(WidthProperty, 24.0);
            swatch.SetValue(HeightProperty, 14.0);
            swatch.SetBinding(Border.BackgroundProperty, new System.Windows.Data.Binding());
            ItemTemplate = new DataTemplate { VisualTree = swatch };
            SelectBrush(SelectedColor);
        }

        public Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            var brush = SelectedItem as SolidColorBrush;
            if (brush != null)
                SelectedColor = brush.Color;
        }

        private static void OnSelectedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((RadColorPicker)d).SelectBrush((Color)e.NewValue);
        }

        private void SelectBrush(Color color)
        {
            SelectedItem = Items.OfType<SolidColorBrush>().FirstOrDefault(b => b.Color == color);
        }
    }

    /// <summary>
    /// A text box with up and down buttons. Value is clamped to Minimum..Maximum (RangeBase) and
    /// shown with NumberFormatInfo, whole numbers when IsInteger is set.
    /// </summary>
    [TemplatePart(Name = "PART_TextBox", Type = typeof(TextBox))]
    [TemplatePart(Name = "PART_IncreaseButton", Type = typeof(ButtonBase))]
    [TemplatePart(Name = "PART_DecreaseButton", Type = typeof(ButtonBase))]
    public partial class RadNumericUpDown : RangeBase
    {
        public static readonly DependencyProperty IsIntegerProperty = DependencyProperty.Register(
            "IsInteger", typeof(bool), typeof(RadNumericUpDown), new PropertyMetadata(false, (d, e) => ((RadNumericUpDown)d).ShowValue()));

        private NumberFormatInfo numberFormatInfo = CultureInfo.CurrentCulture.NumberFormat;
        private TextBox textBox;

        static RadNumericUpDown()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RadNumericUpDown), new FrameworkPropertyMetadata(typeof(RadNumericUpDown)));
            MinimumProperty.OverrideMetadata(typeof(RadNumericUpDown), new FrameworkPropertyMetadata(double.MinValue));
            MaximumProperty.OverrideMetadata(typeof(RadNumericUpDown), new FrameworkPropertyMetadata(double.MaxValue));
            SmallChangeProperty.OverrideMetadata(typeof(RadNumericUpDown), new FrameworkPropertyMetadata(1.0));
        }

        /// <summary>The format the value is shown and typed in; read each time the value is shown.</summary>
        public NumberFormatInfo NumberFormatInfo
        {
            get { return numberFormatInfo; }
            set { numberFormatInfo = value ?? CultureInfo.CurrentCulture.NumberFormat; ShowValue(); }
        }

        public bool IsInteger
        {
            get { return (bool)GetValue(IsIntegerProperty); }
            set { SetValue(IsIntegerProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (textBox != null)
            {
                textBox.LostKeyboardFocus -= TextBox_LostKeyboardFocus;
                textBox.KeyDown -= TextBox_KeyDown;
            }
            textBox = GetTemplateChild("PART_TextBox") as TextBox;
            if (textBox != null)
            {
                textBox.LostKeyboardFocus += TextBox_LostKeyboardFocus;
                textBox.KeyDown += TextBox_KeyDown;
            }
            var up = GetTemplateChild("PART_IncreaseButton") as ButtonBase;
            if (up != null)
                up.Click += (s, e) => Value += SmallChange;
            var down = GetTemplateChild("PART_DecreaseButton") as ButtonBase;
            if (down != null)
                down.Click += (s, e) => Value -= SmallChange;
            ShowValue();
        }

        protected override void OnValueChanged(double oldValue, double newValue)
        {
            base.OnValueChanged(oldValue, newValue);
            ShowValue();
        }

        private void TextBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            CommitText();
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
                CommitText();
            else if (e.Key == Key.Up)
                Value += SmallChange;
            else if (e.Key == Key.Down)
                Value -= SmallChange;
        }

        /// <summary>Typed text that is no number in the format leaves the value as it was.</summary>
        private void CommitText()
        {
            double typed;
            if (double.TryParse(textBox.Text, NumberStyles.Number, NumberFormatInfo, out typed))
                Value = IsInteger ? Math.Round(typed) : typed;
            ShowValue();
        }

        private void ShowValue()
        {
            if (textBox != null)
                textBox.Text = Value.ToString(IsInteger ? "N0" : "N", NumberFormatInfo);
        }
    }

    public static partial class ParentOfTypeExtensions
    {
        /// <summary>The nearest ancestor of type T in the visual tree (the logical tree for content elements), or null.</summary>
        public static T ParentOfType<T>(this DependencyObject element) where T : DependencyObject
        {
            DependencyObject current = element == null ? null : GetParent(element);
            while (current != null && !(current is T))
                current = GetParent(current);
            return current as T;
        }

        private static DependencyObject GetParent(DependencyObject element)
        {
            if (element is Visual || element is System.Windows.Media.Media3D.Visual3D)
                return VisualTreeHelper.GetParent(element) ?? LogicalTreeHelper.GetParent(element);
            return LogicalTreeHelper.GetParent(element);
        }
    }
}
