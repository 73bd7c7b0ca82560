/*
 * Stand-in for HandyControl's ColorPicker: a grid of colour swatches. Clicking one sets
 * SelectedBrush (two-way bindable), and the swatch of the current brush is outlined.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace HandyControl.Controls
{
    public class ColorPicker : ContentControl
    {
        /// <summary>
        /// Only these ten fixed colours can be picked, unlike HandyControl's ColorPicker, which
        /// also picks any colour from a gradient area and colour-value inputs.
        /// </summary>
        private static readonly Color[] Swatches =
        {
            Colors.White, Colors.Black, Colors.Gray, Colors.Red, Colors.Orange,
            Colors.Yellow, Colors.Green, Colors.Cyan, Colors.Blue, Colors.Purple
        };

        public static readonly DependencyProperty SelectedBrushProperty = DependencyProperty.Register(
            nameof(SelectedBrush), typeof(SolidColorBrush), typeof(ColorPicker),
            new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((ColorPicker)d).Outline()));

        public SolidColorBrush SelectedBrush
        {
            get => (SolidColorBrush)GetValue(SelectedBrushProperty);
            set => SetValue(SelectedBrushProperty, value);
        }

        private readonly UniformGrid grid = new UniformGrid { Columns = 5, Margin = new Thickness(4) };

        public ColorPicker()
        {
            Background = Brushes.WhiteSmoke;
            foreach (var color in Swatches)
            {
                var swatch = new Button
                {
                    Width = 24,
                    Height = 24,
                    Margin = new Thickness(2),
                    Background = new SolidColorBrush(color),
                    Tag = color,
                    ToolTip = color.ToString()
                };
                swatch.Click += (s, e) => SelectedBrush = new SolidColorBrush(color);
                grid.Children.Add(swatch);
            }
            Content = new Border { Background = Background, Child = grid };
            Outline();
        }

        private void Outline()
        {
            foreach (Button swatch in grid.Children)
            {
                bool selected = SelectedBrush != null && (Color)swatch.Tag == SelectedBrush.Color;
                swatch.BorderBrush = selected ? Brushes.DodgerBlue : Brushes.Gray;
                swatch.BorderThickness = new Thickness(selected ? 3 : 1);
            }
        }
    }
}
