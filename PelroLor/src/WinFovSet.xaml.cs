/*
 * Measures a camera's field of view from one snapshot and passes it to a VideoProperty. The static
 * texts are copied onto the controls in the constructor, so they must be set before the window is
 * created. Snapshot grabs a frame through the stored handle and rotates it for a 90 or 270 degree
 * camera. It then saves the frame to a temporary JPEG and measures it with ImageTool.CalcFovF.
 * Accept hands width and height to SetFOV, swapping them back for those rotations.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace PelroLor
{
    /// <summary>
    /// WinFovSet.xaml 的互動邏輯
    /// </summary>
    public partial class WinFovSet : Window
    {
        public static string msg1 = "Put down the calibration plate and click";
        public static string msg2 = "to calculate view.";

        public static string textAccept = "Accept";
        public static string textCancel = "Cancel";

        public static string textHeightValue = "Height";
        public static string textWidthValue = "Width";

        nint hldPtr;
        VideoProperty videoProperty;
        /// <summary>
        /// Setting either value also shows it with two decimals, e.g. 10.156 appears as "10.16".
        /// </summary>
        private double FovWidth
        {
            get
            {
                return fovWidth;
            }
            set
            {
                fovWidth = value; 
                textFovWidth.Text = string.Format("{0:0.00}", value);
            }
        }
        private double FovHeight
        {
            get
            {
                return fovHeight;
            }
            set
            {
                fovHeight = value;
                textFovHeight.Text = string.Format("{0:0.00}", value);
            }
        }
        private double fovWidth;
        private double fovHeight;

        public WinFovSet(VideoProperty property, nint handle)
        {
            InitializeComponent();
            btnAccept.Content = textAccept;
            btnCancel.Content = textCancel;
            textMsg1.Text = msg1;
            textMsg2.Text = msg2;
            textHeight.Text = textHeightValue + "=";
            textWidth.Text = textWidthValue + "=";
            videoProperty = property;
            hldPtr = handle;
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

        private void btnAccept_Click(object sender, RoutedEventArgs e)
        {
            // For these angles the snapshot was turned 90 degrees before measuring, so the
            // measured width belongs to the camera's height and the two are swapped back.
            if (videoProperty.rotateAngle == 90 || videoProperty.rotateAngle == 270)
            {
                videoProperty.SetFOV(FovHeight, FovWidth);
            }
            else
            {
                videoProperty.SetFOV(FovWidth, FovHeight);
            }
            DialogResult = true;
        }

        private void btnSnapshot_Click(object sender, RoutedEventArgs e)
        {
            stdole.IPictureDisp _pic;
            try
            {
                // Only the capture is guarded. A null picture returns quietly, leaving the result
                // panel hidden and Accept as it was.
                _pic = LightDXDLL.TakePictureDisp(hldPtr);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return;
            }
            if (_pic is null)
            {
                return;
            }
            System.Drawing.Image image = AxHostConverter.PictureDispToImage(_pic);
            if (videoProperty.rotateAngle == 90 || videoProperty.rotateAngle == 270)
            {
                image.RotateFlip(RotateFlipType.Rotate90FlipNone);
            }
            string fileName = System.IO.Path.GetTempPath();
            // The fixed name means each snapshot overwrites the previous one, and the file is
            // deleted once it has been measured.
            fileName = System.IO.Path.Combine(fileName, "ictempFile.jpg");
            image.Save(fileName);
            image.Dispose();

            if (!File.Exists(fileName))
            {
                return;
            }

            ImageTool.CalcFovF(fileName, out float FovX, out float FovY, false, 0.7f);
            // Each measured value is scaled by 2.54, e.g. a FovX of 4.0 becomes a width of 10.16.
            FovWidth = FovX * 2.54;
            FovHeight = FovY * 2.54;
            File.Delete(fileName);

            panelResult.Visibility = Visibility.Visible;
            btnAccept.IsEnabled = true;
        }
    }
}
