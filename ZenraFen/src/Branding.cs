/*
 * Builds the app's three emblems, the picker that offers them, and offline renders of branded
 * screens to PNG files plus a one-frame icon file. Emblem is the single factory: the picker, the
 * icon renderer and the preview sheet all call it, so all three always show the same artwork for a
 * given index. Export works without showing any window: each element is measured, arranged and
 * drawn into a 96 DPI RenderTargetBitmap, then encoded. The splash window is defined here too, and
 * its content is one of the exported images.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ZenraFen;

/// <summary>Emblem options A, B and C, plus export of preview images and the icon file.</summary>
internal static class Branding
{
    /// <summary>
    /// Order matters: position in this array is the choice index passed to Emblem and to the
    /// Choices callback, so A=0, B=1, C=2.
    /// </summary>
    public static readonly string[] Names =
    [
        "A · Holographic crystal",
        "B · Server worldtree",
        "C · Azure worldtree"
    ];

    /// <summary>
    /// Loads a bitmap from the Assets folder of the ZenraFen assembly via a pack URI; a missing
    /// asset name fails when the image is first decoded.
    /// </summary>
    public static BitmapImage Image(string name)
    {
        var bitmap = new BitmapImage(new Uri($"pack://application:,,,/ZenraFen;component/Assets/{name}"));
        // Freezing makes the bitmap immutable, so one instance can be shared by several elements
        // and used from other threads.
        bitmap.Freeze();
        return bitmap;
    }

    /// <summary>
    /// Choice 0 is the vector crystal; 1 is the server-tree bitmap; every other value, including
    /// negatives and numbers above 2, falls through to the azure tree. The bitmaps are clipped to a
    /// circle of radius size/2 centred in the square, so with size 100 the corners outside a
    /// 50-unit radius are cut away.
    /// </summary>
    public static FrameworkElement Emblem(int choice, double size) => choice switch
    {
        0 => CreateEmblemA(size),
        1 => new Image
        {
            Source = Image("server-tree-v1.png"),
            Width = size,
            Height = size,
            Stretch = Stretch.Uniform,
            Clip = new EllipseGeometry(new(size / 2, size / 2), size / 2, size / 2)
        },
        _ => new Image
        {
            Source = Image("azure-tree-v1.png"),
            Width = size,
            Height = size,
            Stretch = Stretch.Uniform,
            Clip = new EllipseGeometry(new(size / 2, size / 2), size / 2, size / 2)
        }
    };

    /// <summary>
    /// Draws the crystal in a fixed 96×104 coordinate space, and all path coordinates refer to that
    /// space. The Viewbox then scales it uniformly into a size×size box; because the canvas is
    /// taller than wide, height governs: at size 100 the scale is 100/104 ≈ 0.96, giving a drawing
    /// about 92 wide.
    /// </summary>
    private static FrameworkElement CreateEmblemA(double size)
    {
        var canvas = new Canvas { Width = 96, Height = 104 };
        var gem = new LinearGradientBrush();
        gem.GradientStops.Add(new GradientStop(Color.FromRgb(211,255,250), 0));
        gem.GradientStops.Add(new GradientStop(Color.FromRgb(117,229,239), .35));
        gem.GradientStops.Add(new GradientStop(Color.FromRgb(182,162,255), .72));
        gem.GradientStops.Add(new GradientStop(Color.FromRgb(244,188,255), 1));
        // Children are drawn in insertion order, so the halo comes first and the gem, facets,
        // stem, leaves and sparkle each paint over the earlier ones.
        canvas.Children.Add(new Ellipse { Width = 80, Height = 86, Stroke = Theme.Brush("#A9CAEB"), StrokeThickness = .6, Margin = new Thickness(8,8,0,0), Opacity = .65 });
        canvas.Children.Add(new System.Windows.Shapes.Path { Data = Geometry.Parse("M48,7 L76,32 70,70 48,96 26,70 20,32 Z"), Fill = gem, Stroke = Theme.Brush("#DDE8FF"), StrokeThickness = 1.5 });
        canvas.Children.Add(new System.Windows.Shapes.Path { Data = Geometry.Parse("M48,11 L72,34 48,43 24,34 Z"), Fill = Brushes.White, Opacity = .45 });
        canvas.Children.Add(new System.Windows.Shapes.Path { Data = Geometry.Parse("M48,43 L72,34 67,68 48,90 Z"), Fill = Theme.Brush("#173D66"), Opacity = .4 });
        canvas.Children.Add(new System.Windows.Shapes.Path { Data = Geometry.Parse("M48,11 V90 M24,34 L48,43 72,34 M29,68 L48,61 67,68"), Stroke = Brushes.White, StrokeThickness = .6, Opacity = .6 });
        canvas.Children.Add(new System.Windows.Shapes.Path { Data = Geometry.Parse("M48,74 V44 M48,61 Q39,49 32,50 M48,56 Q57,43 64,44 M48,49 Q42,37 40,34"), Stroke = Theme.Brush("#18355B"), StrokeThickness = 3.3 });
        foreach (var leaf in new[] { "M48,45 C36,44 36,33 37,29 C47,30 51,37 48,45 Z", "M50,48 C50,35 61,32 67,33 C66,43 60,48 50,48 Z", "M41,55 C29,57 27,48 27,44 C35,44 41,47 41,55 Z" })
            canvas.Children.Add(new System.Windows.Shapes.Path { Data = Geometry.Parse(leaf), Fill = Theme.Brush("#E9FFFF"), Stroke = Theme.Brush("#345B7E"), StrokeThickness = .7 });
        canvas.Children.Add(new System.Windows.Shapes.Path { Data = Geometry.Parse("M63,23 L64.5,27.5 69,29 64.5,30.5 63,35 61.5,30.5 57,29 61.5,27.5 Z"), Fill = Brushes.White });
        return new Viewbox { Width = size, Height = size, Child = canvas };
    }

    /// <summary>
    /// Returns a heading plus a three-column grid with one emblem and button per entry in Names;
    /// clicking calls choose with that entry's index.
    /// </summary>
    public static FrameworkElement Choices(Action<int> choose)
    {
        var panel = Theme.Stack();
        panel.Children.Add(Theme.Text("Choose your Mana emblem", 18, null, true));
        Theme.Gap(panel, 6);
        panel.Children.Add(Theme.Text("Same app. Three ways to make it yours.", 13, Theme.Muted));
        Theme.Gap(panel, 14);
        var grid = new UniformGrid { Columns = 3 };
        for (var index = 0; index < Names.Length; index++)
        {
            // The for-loop variable is a single variable shared by all iterations; without this
            // copy every handler would see its final value, 3, which Emblem would render as C.
            var captured = index;
            var cell = Theme.Stack();
            cell.Margin = new Thickness(6);
            cell.Children.Add(Emblem(index, 100));
            Theme.Gap(cell, 12);
            var button = new Button { Content = Names[index], Margin = new Thickness(0) };
            button.Click += (_, _) => choose(captured);
            cell.Children.Add(button);
            grid.Children.Add(cell);
        }
        panel.Children.Add(grid);
        return panel;
    }


    /// <summary>
    /// Renders an emblem to a square bitmap of size×size pixels. The element is never placed in a
    /// window, so Measure and Arrange must run by hand; without them it has no layout size and the
    /// bitmap comes out empty.
    /// </summary>
    public static BitmapSource Icon(int index, int size)
    {
        FrameworkElement visual = Emblem(index, size);
        visual.Measure(new Size(size, size));
        visual.Arrange(new Rect(0, 0, size, size));
        visual.UpdateLayout();
        // At 96 DPI one device-independent unit is one pixel, so the bitmap's pixel size equals
        // the layout size.
        var bitmap = new RenderTargetBitmap(size, size, 96, 96, PixelFormats.Pbgra32);
        bitmap.Render(visual);
        bitmap.Freeze();
        return bitmap;
    }

    /// <summary>
    /// Writes four files into directory (created if absent, existing files overwritten): the emblem
    /// sheet, the splash, the main window, and the icon. The windows are constructed but never
    /// shown; only their Content trees are rendered.
    /// </summary>
    public static void ExportPreviews(string directory)
    {
        Directory.CreateDirectory(directory);
        var panel = Theme.Stack(32);
        panel.Width = 1120;
        panel.Background = Theme.Brush("#0B1830");
        // This panel is not inside the application's visual tree, so it is given its own resources
        // here.
        panel.Resources = Theme.Resources();
        panel.Children.Add(Theme.Text("MANA CO-OP / CHOOSE YOUR EMBLEM", 25, null, true));
        Theme.Gap(panel, 5);
        panel.Children.Add(Theme.Text("Blue application direction · by nx7 · www.companion-app.example", 14, Theme.Muted));
        Theme.Gap(panel, 28);
        var grid = new UniformGrid { Columns = 3 };
        // Runs exactly three times, matching both Names and the three subtitles indexed below.
        for (var index = 0; index < 3; index++)
        {
            var cell = Theme.Stack(12);
            cell.Children.Add(Emblem(index, 230));
            Theme.Gap(cell, 18);
            var title = Theme.Text(Names[index], 17, null, true);
            title.TextAlignment = TextAlignment.Center;
            cell.Children.Add(title);
            Theme.Gap(cell, 4);
            var subtitle = Theme.Text(new[] { "Inspired by the website header", "The current server emblem", "New sapphire & silver variant" }[index], 12, Theme.Muted);
            subtitle.TextAlignment = TextAlignment.Center;
            cell.Children.Add(subtitle);
            grid.Children.Add(Theme.Card(cell));
        }
        panel.Children.Add(grid);
        var preview = new Border { Background = Theme.Brush("#0B1830"), Child = panel };
        Save(preview, 1120, 480, System.IO.Path.Combine(directory, "app-emblem-options-v1.png"));
        Save((FrameworkElement)new SplashWindow().Content, 960, 622, System.IO.Path.Combine(directory, "app-splash-v1.png"));
        var main = new MainWindow(true);
        // Only the content is rendered, not the window frame, so the window's background is copied
        // onto the content panel first; otherwise the areas behind it would stay transparent in
        // the PNG.
        ((Panel)main.Content).Background = main.Background;
        Save((FrameworkElement)main.Content, (int)main.Width, (int)main.Height - 30, System.IO.Path.Combine(directory, "app-easy-blue-v1.png"));

        // ICO file holding a single 256px PNG frame of emblem B.
        var encoder = new PngBitmapEncoder();
        // A 256×256 PNG of emblem B (index 1) becomes the icon's only image.
        encoder.Frames.Add(BitmapFrame.Create(Icon(1, 256)));
        using var stream = new MemoryStream();
        encoder.Save(stream);
        var pngBytes = stream.ToArray();
        using var ico = new BinaryWriter(File.Create(System.IO.Path.Combine(directory, "zenrafen-v1.ico")));
        // ICONDIR header: reserved 0, type 1 for an icon, one image.
        ico.Write((ushort)0); ico.Write((ushort)1); ico.Write((ushort)1);
        // Width and height bytes of 0 mean 256 in the ICO format; colour count and reserved are 0.
        ico.Write((byte)0); ico.Write((byte)0); ico.Write((byte)0); ico.Write((byte)0);
        // One colour plane, 32 bits per pixel.
        ico.Write((ushort)1); ico.Write((ushort)32);
        // Entry ends with the data length and its offset: 22 = 6-byte header + one 16-byte entry,
        // so the PNG bytes follow directly.
        ico.Write(pngBytes.Length); ico.Write(22); ico.Write(pngBytes);
    }

    /// <summary>
    /// Same offline layout-and-render steps as Icon, then encodes one PNG frame; File.Create
    /// replaces any existing file at path.
    /// </summary>
    private static void Save(FrameworkElement visual, int width, int height, string path)
    {
        visual.Measure(new Size(width, height));
        visual.Arrange(new Rect(0, 0, width, height));
        visual.UpdateLayout();
        var target = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
        target.Render(visual);
        var encoder = new PngBitmapEncoder();
        encoder.Frames.Add(BitmapFrame.Create(target));
        using var file = File.Create(path);
        encoder.Save(file);
    }
}

/// <summary>
/// Borderless, fixed-size, centred window that is not shown in the taskbar: a banner image, a thin
/// indeterminate progress line and a two-column text footer.
/// </summary>
internal sealed class SplashWindow : Window
{
    public SplashWindow()
    {
        Width = 960;
        Height = 622;
        WindowStyle = WindowStyle.None;
        ResizeMode = ResizeMode.NoResize;
        ShowInTaskbar = false;
        WindowStartupLocation = WindowStartupLocation.CenterScreen;
        Background = Theme.Brush("#081725");
        Foreground = Theme.Ink;
        FontFamily = new FontFamily("Segoe UI");

        // The border repeats the window background, so rendering Content alone, as the preview
        // export does, keeps the dark fill.
        var outer = new Border { BorderBrush = Theme.Brush("#BEA160"), BorderThickness = new Thickness(1), Background = Background };
        Content = outer;
        var root = new Grid();
        outer.Child = root;
        // Rows are 539 for the banner, 2 for the progress line and the rest for the footer: inside
        // the 1-unit border the height is 620, leaving 620 − 541 = 79, or 53 after the 13-unit top
        // and bottom margins.
        root.RowDefinitions.Add(new RowDefinition { Height = new GridLength(539) });
        root.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2) });
        root.RowDefinitions.Add(new RowDefinition());
        root.Children.Add(new Image { Source = Branding.Image("showcase-t12.png"), Stretch = Stretch.Uniform });
        var progress = new ProgressBar { IsIndeterminate = true, Height = 2, Foreground = Theme.Mint, Background = Theme.Brush("#233D42"), BorderThickness = new Thickness(0) };
        Grid.SetRow(progress, 1);
        root.Children.Add(progress);
        var footer = new Grid { Margin = new Thickness(26, 13, 26, 13) };
        Grid.SetRow(footer, 2);
        root.Children.Add(footer);
        footer.ColumnDefinitions.Add(new ColumnDefinition());
        footer.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        var left = Theme.Stack();
        left.VerticalAlignment = VerticalAlignment.Center;
        footer.Children.Add(left);
        left.Children.Add(Theme.Text("YOUR SHARED ADVENTURE STARTS HERE", 12, Theme.Gold, true));
        left.Children.Add(Theme.Text("Companion  0.1.0-alpha.9  ·  Windows x64", 11, Theme.Muted));
        var right = Theme.Stack();
        right.VerticalAlignment = VerticalAlignment.Center;
        Grid.SetColumn(right, 1);
        footer.Children.Add(right);
        var status = Theme.Text("Opening your adventure…", 13, Theme.Ink);
        status.TextAlignment = TextAlignment.Right;
        right.Children.Add(status);
        var domain = Theme.Text("www.companion-app.example", 11, Theme.Gold);
        domain.TextAlignment = TextAlignment.Right;
        right.Children.Add(domain);
    }
}
