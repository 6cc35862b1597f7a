/*
 * Range selector with two draggable ellipses on a bar: brick1 sets the lower value and brick2 the
 * upper. Each value maps to a canvas left position through ConvertToBarValue and back through
 * ConvertToValue. The Value1 and Value2 setters move their ellipse, rewrite the matching text box
 * in the step-derived format and raise PropertyChanged. Dragging and typed input both clamp the
 * lower value to at most the upper and vice versa, and a resize of the bar repositions both
 * ellipses.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using System.Text;
using System.Windows.Shapes;

namespace PelroLor
{
    /// <summary>
    /// Interaction logic for SliderTwoEllipse.xaml
    /// </summary>
    public partial class SliderTwoEllipse : UserControl, INotifyPropertyChanged
    {
        // the range values
        public double Value1
        {
            get
            {
                return sliderValue1;
            }
            set
            {
                sliderValue1 = value;
                // Setting the value directly applies no clamping against Value2 or the range; only
                // the drag and text handlers clamp.
                Canvas.SetLeft(brick1, ConvertToBarValue(sliderValue1));
                textBox1.Text = string.Format(format, sliderValue1);
                // Property changed event
                OnPropertyChanged("Value1");
            }
        }

        public double Value2
        {
            get
            {
                return sliderValue2;
            }
            set
            {
                sliderValue2 = value;
                Canvas.SetLeft(brick2, ConvertToBarValue(sliderValue2));
                textBox2.Text = string.Format(format, sliderValue2);
                // Property changed event
                OnPropertyChanged("Value2");
            }
        }

        public double MaxValue
        {
            get
            {
                return maxValue;
            }
            set
            {
                maxValue = value;
                // A range of zero or less resets both bounds to 0..1; for example MaxValue = -2
                // while MinValue is 0 gives 0..1.
                if (maxValue - minValue <= 0)
                {
                    maxValue = 1.0;
                    minValue = 0.0;
                }
                // Moves the upper handle to the new maximum, so setting MaxValue also resets
                // Value2.
                Value2 = maxValue;
            }
        }

        public double MinValue
        {
            get
            {
                return minValue;
            }
            set
            {
                minValue = value;
                // No handle moves here, and setting MinValue = 5 while MaxValue is still 1 resets
                // the range to 0..1, so set MaxValue first when raising both bounds.
                if (maxValue - minValue <= 0)
                {
                    maxValue = 1.0;
                    minValue = 0.0;

                }
            }
        }

        public double Step
        {
            get
            {
                return step;
            }
            set
            {
                step = value;
                // build the display format from the step's decimal places
                string strStep = value.ToString();
                // Counts the digits after '.' in the step's ToString output: 0.25 gives "{0:0.00}"
                // and 1 gives "{0:0}". The split looks for '.', so the current culture's number
                // format decides the result.
                string[] strSplits = strStep.Split('.');
                if (strSplits.Length > 1)
                {
                    StringBuilder strbuilder = new StringBuilder(1024);
                    strbuilder.Append("{0:0.");
                    for (int i = 0; i < strSplits[1].Length; i++)
                    {
                        strbuilder.Append("0");
                    }
                    strbuilder.Append("}");
                    format = strbuilder.ToString();
                }
                else
                {
                    format = "{0:0}";
                }
            }
        }

        public double TextWidth
        {
            set
            {
                textBox1.Width = value;
                textBox2.Width = value;
            }
        }

        // Used to convert value to format string
        private string format = "{0:0.00}";

        // The inner variables
        private double sliderValue1;
        private double sliderValue2;
        private double minValue;
        private double maxValue = 1.0;
        private double step = 0.1;

        // the shift of the ellipse
        private double shift = 5.0;

        // Property change event
        public event PropertyChangedEventHandler PropertyChanged;

        // the constructor
        public SliderTwoEllipse()
        {
            InitializeComponent();
        }

        // raise the property changed event
        private void OnPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        // handle the left button down event    
        private void brickEllipse_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Ellipse ellipse = sender as Ellipse;
            // Capturing the mouse keeps MouseMove events coming to the ellipse even when the
            // cursor leaves it; the Tag set below holds the press X on the bar minus half the
            // ellipse width and is read by the move handlers.
            ellipse.CaptureMouse();

            // calculate the relative position of the ellipse
            ellipse.Tag = e.GetPosition(bar).X - ellipse.ActualWidth / 2;
        }

        // handle the left button up event
        private void brickEllipse_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Ellipse ellipse = sender as Ellipse;
            if (ellipse.IsMouseCaptured)
            {
                ellipse.ReleaseMouseCapture();
            }
            // Marking the release handled stops it from bubbling further.
            e.Handled = true;
        }
        
        // handle the mouse move event of ellipse2
        private void brick2_MouseMove(object sender, MouseEventArgs e)
        {
            Ellipse ellipse2 = sender as Ellipse;
            if (ellipse2.IsMouseCaptured)
            {
                // On the first move after a press this is the cursor's shift since the press; Tag
                // is then replaced by the new left edge, so later moves put the ellipse's left at
                // the cursor X minus half its width.
                double offset = e.GetPosition(bar).X - (double)ellipse2.Tag - ellipse2.ActualWidth / 2;
                // calculate the real value
                double minbound = ConvertToBarValue(sliderValue1);

                offset = Canvas.GetLeft(ellipse2) + offset;
                // The upper handle stays between the lower handle's left and the bar width minus
                // shift, which maps back to exactly maxValue - minValue.
                if (offset > (bar.ActualWidth - shift))
                {
                    offset = bar.ActualWidth - shift;
                }
                else if (offset < minbound)
                {
                    offset = minbound;
                }
                ellipse2.Tag = offset;
                this.Value2 = ConvertToValue(offset);
            }
        }
        
        // handle the mouse move event of ellipse1
        private void brick1_MouseMove(object sender, MouseEventArgs e)
        {
            Ellipse ellipse1 = sender as Ellipse;
            if (ellipse1.IsMouseCaptured)
            {
                double offset = e.GetPosition(bar).X - (double)ellipse1.Tag - ellipse1.ActualWidth / 2;
                // calculate the real value
                double maxbound = ConvertToBarValue(sliderValue2);

                offset = Canvas.GetLeft(ellipse1) + offset;
                // The lower handle stays between -shift, which maps back to a value of 0, and the
                // upper handle's left.
                if (offset > maxbound)
                {
                    offset = maxbound;
                }
                else if (offset < -shift)
                {
                    offset = -shift;
                }
                ellipse1.Tag = offset;
                this.Value1 = ConvertToValue(offset);
            }
        }

        // handle the bar's SizeChanged event: to adjust the brick's position
        private void bar_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Same formula as ConvertToBarValue but with the new width from the event; value 0.5
            // in a 0..1 range on a 200-wide bar gives left 0.5 × 200 − 5 = 95.
            Canvas.SetLeft(brick1, (sliderValue1 / (maxValue - minValue)) * e.NewSize.Width - shift);
            Canvas.SetLeft(brick2, (sliderValue2 / (maxValue - minValue)) * e.NewSize.Width - shift);
        }
        
        // handle the textbox1's LostFocus event
        private void textBox1_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                double value = System.Convert.ToDouble((sender as TextBox).Text);
                if (value > sliderValue2)
                {
                    value = sliderValue2;
                }
                else if (value < MinValue)
                {
                    value = this.MinValue;
                }
                // The setter rewrites the box in the step format, so typing 0.123 with a
                // two-decimal format keeps 0.123 but shows 0.12.
                this.Value1 = value;
            }
            catch
            {
                this.Value1 = this.MinValue;
            }
           
        }

        // handle the textbox2's LostFocus event
        private void textBox2_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                double value = System.Convert.ToDouble((sender as TextBox).Text);
                // A typed upper value is held between Value1 and MaxValue; unparsable text sets it
                // to MaxValue.
                if (value > MaxValue)
                {
                    value = MaxValue;
                }
                else if (value < sliderValue1)
                {
                    value = sliderValue1;
                }
                this.Value2 = value;
            }
            catch
            {
                this.Value2 = this.MaxValue;
            }
        }
                
        // convert from value to the left : value / (maxValue - minValue) * L - shift
        private double ConvertToBarValue(double value)
        {
            return (value / (maxValue - minValue)) * bar.ActualWidth - shift;
        }

        // convert from left to the value: (left + shift) / L * (maxValue - minValue)
        private double ConvertToValue(double value)
        {
            // Inverse of ConvertToBarValue: left 95 on a 200-wide bar in a 0..1 range gives (95 +
            // 5) / 200 × 1 = 0.5.
            double temp = value + shift;
            // Before layout the bar width is 0, so the left plus shift is returned unscaled
            // instead of dividing by zero.
            if (bar.ActualWidth != 0)
            {
                temp = (temp / bar.ActualWidth) * (maxValue - minValue);
            }
            return temp;
        }

    }
}
