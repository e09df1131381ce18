// Small replacement of xamlSpinnersWPF's ucSpinnerSwirl: a UserControl that shows a turning arc while IsBusy.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace xamlSpinnersWPF
{
    public class ucSpinnerSwirl : UserControl
    {
        public static readonly DependencyProperty IsBusyProperty = DependencyProperty.Register(
            "IsBusy", typeof(bool), typeof(ucSpinnerSwirl), new PropertyMetadata(false, (d, e) => ((ucSpinnerSwirl)d).ShowBusy((bool)e.NewValue)));

        private readonly RotateTransform rotation = new RotateTransform();

        public ucSpinnerSwirl()
        {
            var arc = new Path
            {
                Data = Geometry.Parse("M 12,2 A 10,10 0 1 1 2,12"),
                Stroke = Brushes.White,
                StrokeThickness = 3,
                Width = 24,
                Height = 24,
                RenderTransformOrigin = new Point(0.5, 0.5),
                RenderTransform = rotation
            };
            Content = new Viewbox { Child = arc };
            ShowBusy(false);
        }

        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

        private void ShowBusy(bool busy)
        {
            ((UIElement)Content).Visibility = busy ? Visibility.Visible : Visibility.Hidden;
            var turn = busy ? new DoubleAnimation(0, 360, TimeSpan.FromSeconds(1)) { RepeatBehavior = RepeatBehavior.Forever } : null;
            rotation.BeginAnimation(RotateTransform.AngleProperty, turn);
        }
    }
}
