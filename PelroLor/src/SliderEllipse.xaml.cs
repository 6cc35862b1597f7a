/*
 * Implements a slider whose thumb is an ellipse dragged along a canvas bar, with a text box
 * echoing the value. Every change goes through the Value setter, which moves the ellipse,
 * reformats the text and raises PropertyChanged. Drag handlers turn pixel positions back into
 * values, clicks on the bar step the value toward the click, and edits in the text box are clamped
 * to the range. The thumb's left edge equals value / (max - min) * bar width - shift; for a 0..1
 * range on a 200-pixel bar, 0.5 puts it at 95.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;

namespace PelroLor
{
    /// <summary>
    /// SliderEllipse.xaml 的交互逻辑
    /// </summary>
    public partial class SliderEllipse : UserControl, INotifyPropertyChanged
    {
        double sliderValue;
        /// <summary>
        /// Display format for the text box; the Step setter rebuilds it so the shown decimals match
        /// the step's.
        /// </summary>
        string format = "{0:0.00}";
        double minValue;
        double maxValue = 1;
        double step = 0.1;
        /// <summary>
        /// Pixel offset subtracted from the thumb's left edge, so the thumb can sit from -shift to
        /// bar width - shift.
        /// </summary>
        double shift = 5;
        public double Value
        {
            get { return sliderValue; }
            set
            {
                sliderValue = value;
                // Uses the bar's current ActualWidth; before layout that is 0, leaving the thumb
                // at -shift until bar_SizeChanged repositions it.
                Canvas.SetLeft(brickEllipse, ConvertToBarValue(sliderValue));
                textBox.Text = string.Format(format, sliderValue);
                this.OnPropertyChanged("Value");
            }
        }

        public bool IsTextLeft
        {
            set
            {
                Grid.SetColumn(textBox, value ? 0 : 2);
            }
        }

        public double MaxValue
        {
            get { return maxValue; }
            set
            {
                maxValue = value;
                // A non-positive range resets both bounds to 0..1, so order matters: with the
                // default maximum of 1, setting MinValue to 5 first resets to 0..1, while setting
                // MaxValue to 10 first and then MinValue to 5 keeps 5..10.
                if (maxValue - minValue <= 0)
                {
                    maxValue = 1;
                    minValue = 0;
                }
            }
        }

        public double MinValue
        {
            get { return minValue; }
            set
            {
                minValue = value;
                if (maxValue - minValue <=0)
                {
                    maxValue = 1;
                    minValue = 0;
                }
            }
        }

        public double Step
        {
            get { return step; }
            set
            {
                step = value;
                // Counts digits after the point in the step's text; 0.25 gives "25" and the format
                // "{0:0.00}", while a whole step such as 2 gives "{0:0}".
                string[] strStep = value.ToString().Split('.');
                if (strStep.Length > 1)
                {
                    StringBuilder sb = new StringBuilder(1024);
                    sb.Append("{0:0.");
                    for (int i = 0; i < strStep[1].Length; ++i)
                    {
                        sb.Append("0");
                    }
                    sb.Append("}");
                    format = sb.ToString();
                }
                else
                {
                    format = "{0:0}";
                }
            }
        }
        public double TextWidth
        {
            set { this.textBox.Width = value; }
        }
        public SliderEllipse()
        {
            InitializeComponent();

        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        private void brickEllipse_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Ellipse e1 = sender as Ellipse;
            e1.CaptureMouse();
            // Stores the pointer's x on the bar minus half the thumb width, which the first
            // MouseMove treats as the previous position.
            e1.Tag = (e.GetPosition(bar).X - e1.ActualWidth / 2);
            e.Handled = true;
        }

        private void brickEllipse_MouseMove(object sender, MouseEventArgs e)
        {
            Ellipse e1 = sender as Ellipse;
            if (e1.IsMouseCaptured)
            {
                // The movement since the previous Tag value is added to the thumb's current left
                // edge, then clamped to -shift..bar width - shift.
                double x = e.GetPosition(bar).X - (double)e1.Tag - e1.ActualWidth / 2;
                x = Canvas.GetLeft(e1) + x;
                if (x > bar.ActualWidth - shift)
                {
                    x = bar.ActualWidth - shift;
                }
                else if (x < - shift)
                {
                    x = -shift;
                }
                // After the first move, Tag holds the clamped left edge rather than a
                // pointer-derived value.
                e1.Tag = x;
                // The Value setter places the thumb again through ConvertToBarValue, which maps
                // the converted value back to x when the bar width is non-zero.
                Value = ConvertToValue(x);
                e.Handled = true;
            }
        }

        private void brickEllipse_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Ellipse e1 = sender as Ellipse;
            if (e1.IsMouseCaptured)
            {
                e1.ReleaseMouseCapture();
            }
            e.Handled = true;
        }

        private void bar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            (sender as Canvas).CaptureMouse();
            e.Handled = true;
        }

        private void bar_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var bar = sender as Canvas;
            if (bar.IsMouseCaptured)
            {
                bar.ReleaseMouseCapture();
                // A click on the bar moves the value one step towards the click, within the range,
                // but only if the mouse is released over the bar.
                if (bar.IsMouseOver)
                {
                    double leftValue = Canvas.GetLeft(brickEllipse);
                    if (e.GetPosition(this.bar).X > leftValue)
                    {
                        // Clamped to the range; for example value 0.95 with step 0.1 and maximum 1
                        // becomes 1, not 1.05.
                        Value = Math.Min(Value + step, MaxValue);
                    }
                    else
                    {
                        Value = Math.Max(Value - step, MinValue);
                    }
                }
                e.Handled = true;
            }
        }

        private void bar_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Same mapping as ConvertToBarValue, but uses the new width from the event because it
            // keeps the thumb at the same proportion when the bar resizes.
            Canvas.SetLeft(brickEllipse, sliderValue / (maxValue - minValue) * e.NewSize.Width - shift);
        }

        private void textBox_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                double typedValue = Convert.ToDouble((sender as TextBox).Text);
                if (typedValue > MaxValue)
                    typedValue = MaxValue;
                else if (typedValue < MinValue)
                    typedValue = MinValue;
                Value = typedValue;
            }
            catch
            {
                Value = MinValue;
            }
        }

        private double ConvertToBarValue(double value)
        {
            return value / (maxValue - minValue) * bar.ActualWidth - shift;
        }

        private double ConvertToValue(double value)
        {
            // Inverse of ConvertToBarValue; when the bar has no width yet, the offset position is
            // returned unscaled.
            double dw = value + shift;
            if (bar.ActualWidth != 0)
            {
                dw = dw / bar.ActualWidth * (maxValue - minValue);
            }
            return dw;
        }
    }
}
