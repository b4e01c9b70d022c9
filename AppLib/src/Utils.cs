using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace AppLib
{
    public static class Utils
    {
        public static byte[] ReadFully(Stream input)
        {
            using (var ms = new MemoryStream())
            {
                input.CopyTo(ms);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Opens help\&lt;language&gt;\index.html beside the program, where the help packages unpack.
        /// </summary>
        public static bool ShowHelp(string language)
        {
            return ShowHelp("index", language, "help");
        }

        /// <summary>
        /// Opens help\&lt;language&gt;\&lt;name&gt;.html beside the program.
        /// </summary>
        public static bool ShowHelp(string name, string language)
        {
            return ShowHelp(name, language, "help");
        }

        /// <summary>
        /// Opens &lt;folder&gt;\&lt;language&gt;\&lt;name&gt;.html beside the program in the default
        /// viewer; false when that file is missing or cannot be opened.
        /// </summary>
        public static bool ShowHelp(string name, string language, string folder)
        {
            var file = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), folder, language.ToLowerInvariant(), name + ".html");
            if (!File.Exists(file))
            {
                return false;
            }
            try
            {
                Process.Start(file);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Asks for a printer and prints the header in bold above the text, in a fixed-width font
        /// so indented text keeps its layout.
        /// </summary>
        public static void PrintText(string text, string header, string description, double fontSize)
        {
            var dialog = new PrintDialog();
            if (dialog.ShowDialog() != true)
            {
                return;
            }
            var document = new FlowDocument
            {
                FontFamily = new FontFamily("Consolas, Courier New"),
                FontSize = fontSize,
                PagePadding = new Thickness(50),
                PageWidth = dialog.PrintableAreaWidth,
                PageHeight = dialog.PrintableAreaHeight,
                ColumnWidth = double.PositiveInfinity,
            };
            document.Blocks.Add(new Paragraph(new Run(header)) { FontWeight = FontWeights.Bold, FontSize = fontSize * 1.5 });
            document.Blocks.Add(new Paragraph(new Run(text)));
            dialog.PrintDocument(((IDocumentPaginatorSource)document).DocumentPaginator, description);
        }

        public static void PrintVisual(FrameworkElement visual, string description)
        {
            Print(visual, description, false);
        }

        /// <summary>
        /// Scales the element down or up to the printable area, keeping its proportions.
        /// </summary>
        public static void PrintVisualFitToPage(FrameworkElement visual, string description)
        {
            Print(visual, description, true);
        }

        private static void Print(FrameworkElement visual, string description, bool fitToPage)
        {
            var dialog = new PrintDialog();
            if (dialog.ShowDialog() != true)
            {
                return;
            }
            var page = new Size(dialog.PrintableAreaWidth, dialog.PrintableAreaHeight);
            if (fitToPage)
            {
                visual.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                var scale = Math.Min(page.Width / visual.DesiredSize.Width, page.Height / visual.DesiredSize.Height);
                visual.LayoutTransform = new ScaleTransform(scale, scale);
            }
            // The element may never have been shown, so it is laid out before printing.
            visual.Measure(page);
            visual.Arrange(new Rect(visual.DesiredSize));
            visual.UpdateLayout();
            dialog.PrintVisual(visual, description);
        }

        /// <summary>
        /// Restores a minimised window and brings it above the others, e.g. for an incoming call.
        /// </summary>
        public static void BringWindowIntoFront(Window window)
        {
            if (window.WindowState == WindowState.Minimized)
            {
                window.WindowState = WindowState.Normal;
            }
            window.Show();
            window.Activate();
            // Toggling Topmost lifts the window even when another program has the focus.
            var topmost = window.Topmost;
            window.Topmost = true;
            window.Topmost = topmost;
            window.Focus();
        }
    }
}
