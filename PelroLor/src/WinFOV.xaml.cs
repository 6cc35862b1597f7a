using System;
using System.Windows;
using System.Windows.Input;

namespace PelroLor
{
    /// <summary>
    /// WinFOV.xaml 的互動邏輯
    /// Sets the field of view and the target dpi by hand; WinFovSet measures the field of view
    /// from a snapshot instead.
    /// </summary>
    public partial class WinFOV : Window
    {
        VideoProperty videoProperty;
        /// <summary>
        /// The width as first shown, so an unchanged width does not recompute the field of view.
        /// </summary>
        string fovWidthText;
        /// <summary>
        /// At 90 or 270 degrees the width seen on screen is the camera's field-of-view height.
        /// </summary>
        bool rotated;

        public WinFOV(VideoProperty property)
        {
            App.LoadLanguage(this);
            InitializeComponent();

            videoProperty = property;
            rotated = property.rotateAngle == 90 || property.rotateAngle == 270;
            fovWidthText = string.Format("{0:0.00}", rotated ? property.fov.Height : property.fov.Width);
            textFovWidth.Text = fovWidthText;
            textDpi.Text = property.dpi.ToString();

            try
            {
                // A missing or non-numeric UiScale leaves the scale at 1 after the message.
                double scale = System.Convert.ToDouble(App.ConfigMain["UiScale"]);
                this.mainScale.ScaleX = scale;
                this.mainScale.ScaleY = scale;
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message, "CONFIG");
            }
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
            e.Handled = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// A value that is not a positive number is reset to the current one and the dialog stays
        /// open. A changed width goes through SetFOV, which keeps the video's aspect ratio and
        /// resets dpi to the source dpi; the target dpi typed here is set after it.
        /// </summary>
        private void btnAccept_Click(object sender, RoutedEventArgs e)
        {
            if (!double.TryParse(textFovWidth.Text, out double width) || width <= 0)
            {
                textFovWidth.Text = fovWidthText;
                return;
            }
            if (!double.TryParse(textDpi.Text, out double dpi) || dpi <= 0)
            {
                textDpi.Text = videoProperty.dpi.ToString();
                return;
            }

            if (textFovWidth.Text != fovWidthText)
            {
                double ratio = videoProperty.GetVideoSrcRatioHW();
                if (rotated)
                {
                    videoProperty.SetFOV(width / ratio, width);
                }
                else
                {
                    videoProperty.SetFOV(width, width * ratio);
                }
            }
            videoProperty.dpi = dpi;
            DialogResult = true;
        }
    }
}
