/*
 * Reloads the camera settings from the "SetTwain" sections read through App.Read and applies them
 * to the video view, and provides a hidden debug popup. ReloadINI sets the field of view on
 * videoProperty and on the native camera handle. It then applies the rotation angle and turns the
 * selection rectangle a quarter turn. Last, it sets the deskew checkbox. The debug handlers
 * capture the mouse on press. On release they show the device IDs and the selected source, but
 * only if the pointer is still over the rectangle and O is held.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text;

namespace PelroLor
{
    /// <summary>
    /// VideoChannel.xaml
    /// </summary>
    public partial class VideoChannel : Window
    {
        /// <summary>
        /// Each setting has its own try block, so a bad or missing value only skips that setting
        /// and shows an error captioned with its name; the other settings are still applied.
        /// </summary>
        public void ReloadINI()
        {
            try
            {
                double fovX = Convert.ToDouble(App.Read("SetTwain", "FOVX"));
                double fovY = Convert.ToDouble(App.Read("SetTwain", "FOVY"));

                videoProperty.SetFOV(fovX, fovY);
                // The native call gets videoProperty.fov after SetFOV has run, not the raw values
                // read above.
                LightDXDLL.SetCameraFOV(this.hldxPtr, (float)videoProperty.fov.Width, (float)videoProperty.fov.Height);
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message, "FOV");
            }

            try
            {
                videoProperty.rotateAngle = Convert.ToDouble(App.Read("SetTwain", "Rotation"));
                // The rectangle below is swapped on every reload, whatever angle was read, and
                // only after RotateCam and UpdateSrcRect have run.
                RotateCam();

                UpdateSrcRect();

                // All four values are read before any is set, because the new top is the old left.
                double left = InkCanvas.GetLeft(winCanvas.rectangle);
                double top = InkCanvas.GetTop(winCanvas.rectangle);

                double dWidth = winCanvas.rectangle.Width;
                double dHeight = winCanvas.rectangle.Height;

                // Width and height trade places, and the left edge is measured from the right of
                // the source. For example, with a source width of 640, a top of 100 and a height
                // of 200, the new left is 340.
                InkCanvas.SetLeft(winCanvas.rectangle, videoProperty.VideoSrc.Width - top - dHeight);
                InkCanvas.SetTop(winCanvas.rectangle, left);

                winCanvas.rectangle.Width = dHeight;
                winCanvas.rectangle.Height = dWidth;

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Rotation");
            }

            try
            {
                // The section is per channel: index 0 reads "SetTwain1", index 1 reads
                // "SetTwain2".
                double deskew = Convert.ToDouble(App.Read(string.Format("SetTwain{0}",index+1), "DeskewPreview"));
                // This is reached only if reading and converting the value succeeded; 0 means off.
                checkDeskew.IsChecked = deskew != 0;
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message, "Deskew");
            }
        }
        #region information
        private void btnDebug_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Shapes.Rectangle rect = sender as System.Windows.Shapes.Rectangle;

            // Capturing the mouse makes the button-up event reach this rectangle even if the
            // pointer leaves it.
            rect.CaptureMouse();
            e.Handled = true;
        }
        private void btnDebug_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if ((sender as System.Windows.Shapes.Rectangle).IsMouseCaptured)
            {
                System.Windows.Shapes.Rectangle rect = sender as System.Windows.Shapes.Rectangle;

                rect.ReleaseMouseCapture();

                // The popup appears only when the release happens over the rectangle while the O
                // key is held.
                if (rect.IsMouseOver && Keyboard.IsKeyDown(Key.O))
                {
                    System.Windows.Media.Animation.Storyboard strb = rect.Resources["Touch"] as System.Windows.Media.Animation.Storyboard;
                    strb.Begin();
                    MessageBox.Show(GetInformation());
                }
            }
            e.Handled = true;
        }
        private string GetInformation()
        {
            StringBuilder sb = new StringBuilder();
            // This produces a line such as "[vID:pID]" from the two videoProperty IDs, followed by
            // the selected source name.
            sb.AppendLine(string.Format("[{0}:{1}]",videoProperty.vID, videoProperty.pID));
            sb.AppendLine((comboSrc.SelectedItem as string));
            return sb.ToString();
        }
        #endregion information
    }
}
