/*
 * The app's colours and the small building blocks every screen is made of: text, stacks, gaps,
 * cards, and the implicit styles for text and buttons on the dark blue backgrounds.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ZenraFen;

/// <summary>Brushes, element factories and resources shared by the windows and the exports.</summary>
internal static class Theme
{
    public static readonly Brush Ink = Brush("#EAF2FF");
    public static readonly Brush Muted = Brush("#8FA3BF");
    public static readonly Brush Gold = Brush("#BEA160");
    public static readonly Brush Mint = Brush("#7FE0C2");

    /// <summary>A frozen brush of one colour, given as #RRGGBB.</summary>
    public static Brush Brush(string hex)
    {
        var brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(hex));
        brush.Freeze();
        return brush;
    }

    /// <summary>
    /// A wrapping text block; Foreground is set only when a brush is given, so null leaves the
    /// colour to the style in Resources.
    /// </summary>
    public static TextBlock Text(string text, double size, Brush? brush, bool bold = false)
    {
        var block = new TextBlock { Text = text, FontSize = size, TextWrapping = TextWrapping.Wrap, FontWeight = bold ? FontWeights.Bold : FontWeights.Normal };
        if (brush != null) block.Foreground = brush;
        return block;
    }

    public static StackPanel Stack() => new();

    public static StackPanel Stack(double margin) => new() { Margin = new Thickness(margin) };

    public static void Gap(Panel panel, double height) => panel.Children.Add(new FrameworkElement { Height = height });

    public static Border Card(UIElement child) => new()
    {
        Background = Brush("#10243F"),
        BorderBrush = Brush("#2A4870"),
        BorderThickness = new Thickness(1),
        CornerRadius = new CornerRadius(10),
        Padding = new Thickness(16),
        Margin = new Thickness(6),
        Child = child
    };

    /// <summary>Implicit styles: light Segoe UI text, and buttons in the card colours.</summary>
    public static ResourceDictionary Resources()
    {
        var text = new Style(typeof(TextBlock));
        text.Setters.Add(new Setter(TextBlock.ForegroundProperty, Ink));
        text.Setters.Add(new Setter(TextBlock.FontFamilyProperty, new FontFamily("Segoe UI")));
        var button = new Style(typeof(Button));
        button.Setters.Add(new Setter(Control.ForegroundProperty, Ink));
        button.Setters.Add(new Setter(Control.BackgroundProperty, Brush("#1B3A63")));
        button.Setters.Add(new Setter(Control.BorderBrushProperty, Brush("#3C6496")));
        button.Setters.Add(new Setter(Control.PaddingProperty, new Thickness(10, 6, 10, 6)));
        return new ResourceDictionary { { typeof(TextBlock), text }, { typeof(Button), button } };
    }
}
