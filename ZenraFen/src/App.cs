/*
 * The start: creates the Application with the theme's resources, which also makes the
 * pack://application URIs resolve. With --export-previews DIR it writes the preview images and the
 * icon there and exits without a window; otherwise it shows the splash while the main window is
 * made, then runs until the main window closes.
 */
using System;
using System.Windows;

namespace ZenraFen;

internal static class App
{
    [STAThread]
    public static int Main(string[] args)
    {
        var application = new Application { Resources = Theme.Resources() };
        if (args is ["--export-previews", var directory])
        {
            Branding.ExportPreviews(directory);
            return 0;
        }
        var splash = new SplashWindow();
        splash.Show();
        var main = new MainWindow(false);
        main.Show();
        splash.Close();
        return application.Run(main);
    }
}
