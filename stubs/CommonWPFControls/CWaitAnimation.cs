// Replaces part of the maker's CommonWPFControls library: a busy sign that turns once every
// roundTime milliseconds.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace IXRIRIO.CommonWPFControls
{
    public class CWaitAnimation : ContentControl
    {
        public CWaitAnimation()
        {
            Content = new Ellipse() { Width = 32, Height = 32, StrokeThickness = 4, Stroke = Brushes.SteelBlue, StrokeDashArray = new DoubleCollection() { 4, 2 } };
            HorizontalAlignment = HorizontalAlignment.Left;
            RenderTransformOrigin = new Point(0.5, 0.5);
            RenderTransform = new RotateTransform();
            Loaded += delegate
            {
                RenderTransform.BeginAnimation(RotateTransform.AngleProperty,
                    new DoubleAnimation(0, 360, TimeSpan.FromMilliseconds(roundTime)) { RepeatBehavior = RepeatBehavior.Forever });
            };
        }

        public int roundTime { get; set; } = 1000;
    }
}
