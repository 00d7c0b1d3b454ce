/*
 * Builds a compact "works with" row: a label, then one entry per supported input device with an
 * outline icon, a name and an explanatory tooltip. Each icon is read from an SVG resource whose
 * path data is redrawn in the theme's mint stroke rather than the file's own styling. The whole
 * row sits in a Viewbox that can only shrink it, so it never grows beyond its natural size.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Linq;

namespace ZenraFen;

/// <summary>Row of indicators for the supported input devices.</summary>
internal static class CompatibilityStrip
{
    public static FrameworkElement Create()
    {
        var panel = new StackPanel { Orientation = Orientation.Horizontal, VerticalAlignment = VerticalAlignment.Center };
        var label = Theme.Text("WORKS WITH", 9, Theme.Muted, true);
        label.VerticalAlignment = VerticalAlignment.Center;
        label.Margin = new Thickness(0, 0, 17, 0);
        panel.Children.Add(label);
        // File is the SVG resource name without extension under Assets/Compatibility; Name is
        // shown and announced; Tip becomes the hover text.
        var entries = new (string File, string Name, string Tip)[]
        {
            ("keyboard-mouse", "Keyboard + mouse", "Shared Windows keyboard and mouse input for Player 1."),
            ("xinput-pad", "Xbox / XInput", "Xbox 360 tested. Other XInput controllers depend on their driver and mode."),
            ("ps4-pad", "PS4 · Steam Input", "PS4-compatible pad tested through Steam Input, locally and at the Steam Link TV. Original Sony hardware and Bluetooth have not been separately tested."),
            ("steam-link", "Steam Link", "Two controllers at the tested Android TV client: independent movement, character switching and follow confirmed. Client pairing and controller support vary.")
        };
        foreach (var item in entries)
        {
            var device = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 0, 18, 0), ToolTip = item.Tip };
            device.Children.Add(Icon(item.File));
            var text = Theme.Text(item.Name, 11, Theme.Muted);
            text.TextWrapping = TextWrapping.NoWrap;
            text.VerticalAlignment = VerticalAlignment.Center;
            device.Children.Add(text);
            panel.Children.Add(device);
            // Gives assistive technology the device name for the whole entry, not just its
            // separate children.
            AutomationProperties.SetName(device, item.Name);
        }
        var host = new Border { Margin = new Thickness(0, 8, 0, 0), Padding = new Thickness(0, 5, 0, 2) };
        // DownOnly lets the row scale down uniformly when the space is narrower than its natural
        // width, but never enlarges it in wider space.
        var row = new Viewbox { Stretch = Stretch.Uniform, StretchDirection = StretchDirection.DownOnly, HorizontalAlignment = HorizontalAlignment.Left, Child = panel };
        host.Child = row;
        return host;
    }

    /// <summary>
    /// Only direct children of the SVG root whose local name is "path" are read, whatever their
    /// namespace, so nested groups and other shapes are ignored. Only each path's d attribute is
    /// used; fill, stroke and transforms in the file are dropped, and every path is drawn unfilled
    /// with a 1.6-wide round-capped mint pen.
    /// </summary>
    private static Image Icon(string name)
    {
        using var stream = Application.GetResourceStream(new Uri($"pack://application:,,,/Assets/Compatibility/{name}.svg")).Stream;
        var document = XDocument.Load(stream);
        var group = new DrawingGroup();
        var pen = new Pen(Theme.Mint, 1.6) { StartLineCap = PenLineCap.Round, EndLineCap = PenLineCap.Round, LineJoin = PenLineJoin.Round };
        foreach (var part in document.Root!.Elements().Where(element => element.Name.LocalName == "path"))
            group.Children.Add(new GeometryDrawing(null, pen, Geometry.Parse(part.Attribute("d")!.Value)));
        // Frozen so the drawing is immutable once built.
        group.Freeze();
        return new Image
        {
            Source = new DrawingImage(group),
            Width = 25,
            Height = 25,
            Margin = new Thickness(0, 0, 6, 0),
            Stretch = Stretch.Uniform
        };
    }
}
