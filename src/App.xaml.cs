/*
 * Handles application startup by having the DevExpress theme helper update the application's theme
 * name.
 */
#pragma warning disable CS1591
#pragma warning disable IDE1006
namespace IXVAVAN
{
    using System.Windows;
    using DevExpress.Xpf.Core;

    public partial class App : Application
    {
        void OnAppStartup_UpdateThemeName(object sender, StartupEventArgs e)
        {
            ApplicationThemeHelper.UpdateApplicationThemeName();
        }
    }
}
