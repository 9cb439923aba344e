// Stand-in for DevExpress WPF, which no registry serves: plain WPF controls under the DevExpress
// names and XAML namespaces, holding only the members that IXVAVAN calls. It is not the real
// library and draws no DevExpress themes.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/core", "DevExpress.Xpf.Core")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/editors", "DevExpress.Xpf.Editors")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/navigation", "DevExpress.Xpf.Navigation")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/windowsui", "DevExpress.Xpf.WindowsUI")]

namespace DevExpress.Xpf.Core
{
    public class DXWindow : Window
    {
    }

    public static class DXMessageBox
    {
        public static MessageBoxResult Show(string text)
        {
            return MessageBox.Show(text);
        }

        public static MessageBoxResult Show(string text, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return MessageBox.Show(text, caption, button, icon);
        }
    }

    public static class ApplicationThemeHelper
    {
        /// <summary>
        /// The stand-in has no themes, so there is no saved theme to apply and this does nothing.
        /// </summary>
        public static void UpdateApplicationThemeName()
        {
        }
    }
}

namespace DevExpress.Xpf.Navigation
{
    public class NavButton : Button
    {
    }
}

namespace DevExpress.Xpf.WindowsUI
{
    public class PageView : TabControl
    {
    }

    public class PageViewItem : TabItem
    {
    }
}

namespace DevExpress.Xpf.Editors
{
    public enum EditValuePostMode
    {
        Immediate
    }

    public class TextEdit : TextBox
    {
        public EditValuePostMode EditValuePostMode { get; set; }

        public bool ShowBorder
        {
            get { return BorderThickness != new Thickness(0); }
            set { BorderThickness = value ? new Thickness(1) : new Thickness(0); }
        }

        /// <summary>
        /// Raised on every change of the text.
        /// </summary>
        public event EventHandler EditValueChanged;

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            EditValueChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
