/*
 * The main window: the chosen emblem beside the app's title, the emblem picker, the "works with"
 * strip, and the controllers that SDL lists, read again once a second. A preview window, as the
 * export renders it, loads nothing native and starts no timer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using ZenraFen.Input;

namespace ZenraFen;

/// <summary>Fixed-size window whose Content is a Panel, so the export can render it.</summary>
internal sealed class MainWindow : Window
{
    public MainWindow(bool preview)
    {
        Title = "ZenraFen";
        Width = 960;
        Height = 680;
        ResizeMode = ResizeMode.CanMinimize;
        WindowStartupLocation = WindowStartupLocation.CenterScreen;
        Background = Theme.Brush("#0B1830");
        var body = Theme.Stack(28);
        Content = new Grid { Children = { body } };

        var header = new StackPanel { Orientation = Orientation.Horizontal };
        var emblem = new Border { Margin = new Thickness(0, 0, 18, 0) };
        header.Children.Add(emblem);
        var title = Theme.Stack();
        title.VerticalAlignment = VerticalAlignment.Center;
        title.Children.Add(Theme.Text("ZenraFen", 28, null, true));
        title.Children.Add(Theme.Text("Companion  0.1.0-alpha.9", 13, Theme.Muted));
        header.Children.Add(title);
        body.Children.Add(header);
        // Choosing replaces the emblem shown and the window's icon; B, the icon file's emblem,
        // comes first.
        void Choose(int choice)
        {
            emblem.Child = Branding.Emblem(choice, 84);
            Icon = Branding.Icon(choice, 256);
        }
        Choose(1);
        Theme.Gap(body, 18);
        body.Children.Add(Theme.Card(Branding.Choices(Choose)));
        body.Children.Add(CompatibilityStrip.Create());
        Theme.Gap(body, 12);

        var controllers = Theme.Stack();
        controllers.Children.Add(Theme.Text("Controllers", 16, null, true));
        Theme.Gap(controllers, 8);
        var devices = Theme.Stack();
        ShowDevices(devices, []);
        controllers.Children.Add(devices);
        body.Children.Add(Theme.Card(controllers));
        if (preview) return;
        ControllerCatalog catalog;
        try { catalog = new ControllerCatalog(Path.Combine(AppContext.BaseDirectory, "SDL3.dll")); }
        catch (Exception error)
        {
            devices.Children.Clear();
            devices.Children.Add(Theme.Text(error.Message, 13, Theme.Muted));
            return;
        }
        var timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
        timer.Tick += (_, _) => ShowDevices(devices, catalog.Read());
        timer.Start();
        Closed += (_, _) =>
        {
            timer.Stop();
            catalog.Dispose();
        };
    }

    /// <summary>One line per device: name, family, connection and XInput slot.</summary>
    private static void ShowDevices(Panel devices, IReadOnlyList<InputDevice> list)
    {
        devices.Children.Clear();
        if (list.Count == 0) devices.Children.Add(Theme.Text("No controller is connected.", 13, Theme.Muted));
        foreach (var device in list)
            devices.Children.Add(Theme.Text($"{device.Name}  ·  {device.Family}  ·  {device.Connection}  ·  XInput slot {device.XInputSlot?.ToString() ?? "none"}", 13, null));
    }
}
