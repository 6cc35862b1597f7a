/*
 * Drives the interactive parts of the video window: stopping a screen recording, collapsing the
 * camera control panel, switching the pointer mode, rotating and zooming the live video, taking
 * still pictures, timed grabbing into the gallery, deleting gallery photos, the custom horizontal
 * scrollbars and the drawing tools on winCanvas. Much of it works through shared state:
 * videoProperty holds rotateAngle, Scale, Mask and dpi, winCanvas holds ObjMode, Rotate and Shift,
 * and hldxPtr is the capture handle passed to LightDXDLL. Most video actions return early when
 * hasCam is false. Several buttons act through other handlers: checking a mode toggle raises its
 * Checked handler, and that handler is what sets winCanvas.ObjMode. Rotation calls RotateCam
 * before UpdateSrcRect, and each zoom method sets videoProperty.Scale before calling SetScaling or
 * SetScalingMask.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Media.TextFormatting;
using System.Drawing;
using System.Drawing.Imaging;
using System.Printing;
using System.IO;
using System.Windows.Threading;

namespace PelroLor
{
    /// <summary>
    /// VideoChannel.xaml 的互動邏輯
    /// </summary>
    public partial class VideoChannel : Window
    {
        #region 錄影功能

        /// <summary>
        /// Runs when the record toggle is released: it stops and releases the capture behind
        /// csHandle, puts the start look back on the button, closes the timer window, registers the
        /// recording named in Tag, and clears the recording flag.
        /// </summary>
        private void btnRecord_Unchecked(object sender, RoutedEventArgs e)
        {
            // The button stays disabled during teardown, so the toggle cannot fire again before
            // the capture is stopped and released.
            btnRecord.IsEnabled = false;

            try
            {
                // Stop comes before release. Both are in one try, so if StopCaptureScreen throws,
                // ReleaseCatchScreen is skipped and the error message is shown.
                CatchScreen.StopCaptureScreen(csHandle);//停止錄影
                CatchScreen.ReleaseCatchScreen(csHandle);//釋放錄影
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            // The button, the timer window and the movie entry are reset even if stopping the
            // capture failed.
            btnRecord.Content = btnRecord.Resources["start"];
            btnRecord.ToolTip = this.FindResource("v_tipRecord");
            btnRecord.Effect = null;

            winTimer.Close();

            // The value in the button's Tag goes to AddMovieData; if Tag doesn't hold a string,
            // the as-cast passes null.
            AddMovieData(btnRecord.Tag as string);

            recording = false;

            btnRecord.IsEnabled = true;
        }

        #endregion 錄影功能

        #region 攝影機控制IA和攝影機設置

        #region LAYOUT

        /// <summary>
        /// Capturing the mouse on press makes the release arrive at this Border even if the pointer
        /// has left it, so the up handler can decide whether the click counts.
        /// </summary>
        private void btnCamPanelCtrl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            (sender as Border).CaptureMouse();
            e.Handled = true;
        }

        /// <summary>
        /// A click counts only if the press captured the mouse here and the release happens over
        /// the same Border. The Tag toggles between 1 (expanded) and 0 (collapsed).
        /// </summary>
        private void btnCamPanelCtrl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Border btn = (sender as Border);
            if (btn.IsMouseCaptured)
            {
                btn.ReleaseMouseCapture();

                if (btn.IsMouseOver)
                {
                    // Convert.ToInt16 accepts Tag as a number or a numeric string. Example: with
                    // Tag 1, columns 2 and 3 get gridLength0, the arrow turns to 180 and Tag
                    // becomes 0; the next click restores Auto widths, angle 0 and Tag 1.
                    if (Convert.ToInt16(btn.Tag) == 1)
                    {
                        camCtrl.ColumnDefinitions[2].Width = gridLength0;
                        camCtrl.ColumnDefinitions[3].Width = gridLength0;
                        camCtrlLaoutTrans.Angle = 180;
                        btn.Tag = 0;
                    }
                    else
                    {
                        camCtrl.ColumnDefinitions[2].Width = GridLength.Auto;
                        camCtrl.ColumnDefinitions[3].Width = GridLength.Auto;
                        camCtrlLaoutTrans.Angle = 0;
                        btn.Tag = 1;
                    }
                }
                // The event is marked handled only when this Border held the capture.
                e.Handled = true;
            }
        }

        private void btnCamPanelCtrl_MouseEnter(object sender, MouseEventArgs e)
        {
            // The color animation targets SolidColorBrush.ColorProperty, so the Background has to
            // be a SolidColorBrush that isn't frozen, or BeginAnimation throws.
            btnCamPanelCtrl.Background.BeginAnimation(SolidColorBrush.ColorProperty, camCtrlBorderAnitmationEnter);
        }

        private void btnCamPanelCtrl_MouseLeave(object sender, MouseEventArgs e)
        {
            btnCamPanelCtrl.Background.BeginAnimation(SolidColorBrush.ColorProperty, camCtrlBorderAnitmationLeave);
        }

        #endregion LAYOUT

        #region IA

        /// <summary>
        /// A thicker border (3) shows the pressed state until release puts it back to 2.
        /// </summary>
        private void btnCamMode_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            btnCamMode.CaptureMouse();
            btnCamMode.BorderThickness = new Thickness(3);
            e.Handled = true;
        }

        private void btnCamMode_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Same press-and-release pattern as the panel button: the mode changes only when the
            // release happens over the button that took the capture.
            if (btnCamMode.IsMouseCaptured)
            {
                btnCamMode.ReleaseMouseCapture();
                btnCamMode.BorderThickness = new Thickness(2);

                if (btnCamMode.IsMouseOver)//按鈕動作
                {
                    ChangeModeIA();
                }
            }

            e.Handled = true;
        }

        /// <summary>
        /// Moves to the next pointer mode. Below version 3 it toggles between 0 (mask) and -4
        /// (absolute). From version 3 with CustomVersion 4 it alternates between -1 (move) and -4.
        /// For other custom versions it cycles 0 → -1 → -4 → 0, and any mode outside that cycle
        /// goes to -1.
        /// </summary>
        public void ChangeModeIA()
        {
            if (!hasCam) return;

            if (App.Version < 3)
            {
                // Example: with ObjMode 0 the next mode is -4; with -4, or any other value, it is
                // 0.
                ChangeModeIA(winCanvas.ObjMode == 0 ? -4 : 0);
            }
            else
            {
                switch (App.CustomVersion)
                {
                    // From -1 to -4; from any other mode, including -4, to -1.
                    case 4:
                        switch (winCanvas.ObjMode)
                        {
                            case -1:
                                ChangeModeIA(-4);
                                return;
                            default:
                                ChangeModeIA(-1);
                                return;
                        }
                    default:
                        // Example: starting at 0 (default case) gives -1, then -4, then back to 0.
                        switch (winCanvas.ObjMode)
                        {
                            case -4:
                                ChangeModeIA(0);
                                return;
                            case -1:
                                ChangeModeIA(-4);
                                return;
                            default:
                                ChangeModeIA(-1);
                                return;
                        }
                }
            }
        }

        /// <summary>
        /// Sets a given pointer mode. Below version 3 it writes winCanvas.ObjMode directly, starts
        /// the matching storyboard and swaps the button icon and tooltip. From version 3 it only
        /// checks a toggle button, and that button's Checked handler sets ObjMode. In both paths,
        /// values other than the handled modes do nothing.
        /// </summary>
        public void ChangeModeIA(int objMode)
        {
            if (!hasCam) return;

            if (App.Version < 3)
            {
                switch (objMode)
                {
                    case -4://absolute mode

                        (this.Resources["toMode2"] as Storyboard).Begin();

                        // The icon comes from btnCamMode's own resources; the as-cast gives null
                        // if the resource isn't an Image.
                        btnCamMode.Child = btnCamMode.Resources["icon2"] as System.Windows.Controls.Image;

                        btnCamMode.ToolTip = tipDragMode;

                        winCanvas.ObjMode = -4;
                        winCanvas.ShowMessage(msgDragMode);
                        break;

                    case 0://mask mode

                        (this.Resources["toMode1"] as Storyboard).Begin();

                        btnCamMode.Child = btnCamMode.Resources["icon1"] as System.Windows.Controls.Image;

                        btnCamMode.ToolTip = tipMaskMode;

                        winCanvas.ObjMode = 0;
                        winCanvas.ShowMessage(msgMaskMode);
                        break;
                }

                // Returning here keeps the older versions off the toggle-button path below.
                return;
            }

            switch (objMode)
            {
                case 0://mask mode
                    // Checking btnCursor raises btnCursor_Checked, which sets ObjMode to 0.
                    // btnMove sets -1 and btnDrag sets -4 the same way.
                    btnCursor.IsChecked = true;
                    winCanvas.ShowMessage(msgMaskMode);
                    break;

                case -1://move mode
                    btnMove.IsChecked = true;
                    winCanvas.ShowMessage(msgMoveMode);
                    break;

                case -4://absolute mode
                    btnDrag.IsChecked = true;
                    winCanvas.ShowMessage(msgDragMode);
                    break;
            }
        }

        #endregion IA

        #endregion 攝影機控制IA和攝影機設置

        #region 視訊功能

        #region 視訊影像功能

        //依旋轉角度設置視訊旋轉
        public void RotateCam()
        {
            // Turns the angle in degrees into the flip code 0–3 passed to the capture library, and
            // copies the same code to winCanvas.Rotate so the canvas rotates with the video. The
            // angle is cast to int, and any value other than 90, 180 or 270 uses code 0. Example:
            // 270° gives code 3.
            switch ((int)videoProperty.rotateAngle)
            {
                case 90:
                    LightDXDLL.AD_ANNOTATE_SetRotateFlipType(hldxPtr, 1);
                    winCanvas.Rotate = 1;
                    break;

                case 180:
                    LightDXDLL.AD_ANNOTATE_SetRotateFlipType(hldxPtr, 2);
                    winCanvas.Rotate = 2;
                    break;

                case 270:
                    LightDXDLL.AD_ANNOTATE_SetRotateFlipType(hldxPtr, 3);
                    winCanvas.Rotate = 3;
                    break;

                default:
                    LightDXDLL.AD_ANNOTATE_SetRotateFlipType(hldxPtr, 0);
                    winCanvas.Rotate = 0;
                    break;
            }
        }

        /// <summary>
        /// 瞬間照像
        /// </summary>
        /// <returns>靜態圖像</returns>
        public System.Drawing.Image TakePicture()
        {
            System.Drawing.Image img;
            stdole.IPictureDisp iPictureDisp;
            try
            {
                // Grabs the current frame as a COM picture. A failure shows the message and
                // returns null, which callers treat as no picture.
                iPictureDisp = LightDXDLL.TakePictureDisp(hldxPtr);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return null;
            }

            if (iPictureDisp == null) return null;

            // The COM picture becomes a GDI+ Image. Everything below works on this img.
            img = AxHostConverter.PictureDispToImage(iPictureDisp);

            // The watermark is drawn only when its checkbox is on and the text is not empty. The
            // frame is drawn into a DrawingVisual with the text on top, rasterized, encoded in
            // saveFormat and read back into a GDI+ Image.
            if (checkWatermark.IsChecked.Value && waterMarkProperty.TextContent != string.Empty)
            {
                BitmapSource bitmap = ImageTool.CreateBitmapSourceFromBitmap(img);

                DrawingVisual drawingVisual = new DrawingVisual();
                using (var drawingContext = drawingVisual.RenderOpen())
                {
                    // The rectangle is in pixels. Because the target bitmap is rendered at 96 DPI,
                    // one drawing unit equals one pixel, so the frame fills it exactly.
                    Rect rect = new Rect(0, 0, bitmap.PixelWidth, bitmap.PixelHeight);
                    drawingContext.DrawImage(bitmap, rect);

                    string text = waterMarkProperty.ParseContent();//parse

                    // The size 32 given here is replaced by SetFontSize below. Example: TextSize
                    // 20 with sDPI_x 1.25 gives 25.
                    FormattedText formattedText = new FormattedText(text,
                        System.Globalization.CultureInfo.GetCultureInfo(App.lang),
                        FlowDirection.LeftToRight,
                        new Typeface(waterMarkProperty.FontFamilyValue.Source),
                        32,
                        new SolidColorBrush(waterMarkProperty.GetColorWithOpacity()));
                    formattedText.SetFontSize(waterMarkProperty.TextSize * sDPI_x);

                    if (waterMarkProperty.IsBold)
                        formattedText.SetFontWeight(FontWeights.Bold);

                    if (waterMarkProperty.IsItalic)
                        formattedText.SetFontStyle(FontStyles.Italic);

                    // The text is placed from its measured size. Left and right alignment keep the
                    // matching margin from that edge, and centering ignores margins. Example:
                    // image 1000 wide, text 200 wide, right margin 10 gives X = 1000 − 200 − 10 =
                    // 790.
                    Rect textRect = new Rect();
                    textRect.Width = formattedText.Width;
                    textRect.Height = formattedText.Height;

                    switch (waterMarkProperty.HorAlignment)
                    {
                        case System.Windows.HorizontalAlignment.Center:
                            textRect.X = rect.Width / 2 - textRect.Width / 2;
                            break;

                        case System.Windows.HorizontalAlignment.Right:
                            textRect.X = rect.Width - textRect.Width - waterMarkProperty.TextMargin.Right;
                            break;

                        default:
                            textRect.X = waterMarkProperty.TextMargin.Left;
                            break;
                    }

                    // Vertical placement follows the same rule. Example: image 600 high, text 40
                    // high, bottom margin 10 gives Y = 550; centered gives 280.
                    switch (waterMarkProperty.VerAlignment)
                    {
                        case System.Windows.VerticalAlignment.Center:
                            textRect.Y = rect.Height / 2 - textRect.Height / 2;
                            break;

                        case System.Windows.VerticalAlignment.Bottom:
                            textRect.Y = rect.Height - textRect.Height - waterMarkProperty.TextMargin.Bottom;
                            break;

                        default:
                            textRect.Y = waterMarkProperty.TextMargin.Top;
                            break;
                    }

                    drawingContext.DrawText(formattedText, textRect.Location);
                }

                // The target has the same pixel size as the frame. At 96 DPI the drawing units
                // above map one to one onto its pixels.
                RenderTargetBitmap targetBitmap = new RenderTargetBitmap(bitmap.PixelWidth, bitmap.PixelHeight, 96d, 96d, PixelFormats.Pbgra32);//DPI設置
                targetBitmap.Render(drawingVisual);

                MemoryStream ms = new MemoryStream();

                BitmapEncoder encoder;
                // The encoder is picked by the name of saveFormat, and any name not listed falls
                // back to JPEG. TIFF uses LZW compression.
                switch (saveFormat.ToString())
                {
                    case "Bmp":
                        encoder = new BmpBitmapEncoder();
                        break;

                    case "Png":
                        encoder = new PngBitmapEncoder();
                        break;

                    case "Tiff":
                        encoder = new TiffBitmapEncoder() { Compression = TiffCompressOption.Lzw };
                        break;

                    case "Gif":
                        encoder = new GifBitmapEncoder();
                        break;

                    default:
                        encoder = new JpegBitmapEncoder();
                        break;
                }

                // A single frame is encoded, so even the GIF and TIFF outputs hold one image.
                encoder.Frames.Add(BitmapFrame.Create(targetBitmap));
                encoder.Save(ms);
                // The captured image is no longer used once encoded. The stream is left open, as
                // GDI+ reads from it for the new image's whole life.
                img.Dispose();
                img = System.Drawing.Image.FromStream(ms);
            }

            // Inversion runs on the image after any watermark has been drawn into it.
            if (btnInvert.IsChecked.Value)
                ImageProcess.Invert((Bitmap)img);

            ((Bitmap)img).SetResolution((float)videoProperty.dpi, (float)videoProperty.dpi);//設置dpi值
            // SetResolution above changes only the DPI stored with the image, set from
            // videoProperty.dpi; the pixel size stays the same.
            return img;
        }

        //視訊大小
        private void btnAddCam_Checked(object sender, RoutedEventArgs e)
        {
            // The snapshot button follows the add-camera toggle: it is enabled while that toggle
            // is checked and disabled when it is unchecked.
            btnDSnapshot.IsEnabled = true;
        }

        private void btnAddCam_Unchecked(object sender, RoutedEventArgs e)
        {
            btnDSnapshot.IsEnabled = false;
        }

        /// <summary>
        /// The zoom handlers only forward; the public methods check hasCam and the button's
        /// IsEnabled themselves.
        /// </summary>
        private void btnZoomIn_Click(object sender, RoutedEventArgs e)
        {
            ZoomIn();
        }

        private void btnZoomOut_Click(object sender, RoutedEventArgs e)
        {
            ZoomOut();
        }

        private void btnZoomBack_Click(object sender, RoutedEventArgs e)
        {
            ZoomBack();
        }

        /// <summary>
        /// Sets the scale so the source frame fits the host in full. Each axis gets source size
        /// over host size, and the larger ratio is used; a host size of 0 counts as ratio 1.
        /// Example: source 1920×1080, host 960×720, angle 0 gives width 2 and height 1.5, so Scale
        /// is 2.
        /// </summary>
        private void btnZoomOG_Click(object sender, RoutedEventArgs e)
        {
            if (!hasCam) return;

            double heightScale, widthScale;

            // At 90° and 270° the frame is on its side, so its width is compared with the host
            // height and its height with the host width.
            if (videoProperty.rotateAngle == 0 ||
                 videoProperty.rotateAngle == 180)
            {
                heightScale = borderHost.ActualHeight > 0 ? videoProperty.VideoSrc.Height / borderHost.ActualHeight : 1;
                widthScale = borderHost.ActualWidth > 0 ? videoProperty.VideoSrc.Width / borderHost.ActualWidth : 1;
            }
            else
            {
                heightScale = borderHost.ActualHeight > 0 ? videoProperty.VideoSrc.Width / borderHost.ActualHeight : 1;
                widthScale = borderHost.ActualWidth > 0 ? videoProperty.VideoSrc.Height / borderHost.ActualWidth : 1;
            }

            videoProperty.Scale = heightScale > widthScale ? heightScale : widthScale;

            // The region of interest goes back to the whole frame, given as the normalized
            // rectangle 0,0,1,1, and the pan shift is cleared before the new scale is applied.
            SetRoi(new Rect(0, 0, 1, 1));
            winCanvas.Shift = new System.Windows.Point(0, 0);

            SetScaling();
        }

        //視訊旋轉
        private void btnRotateRight_Click(object sender, RoutedEventArgs e)
        {
            RotateRight();
        }

        private void btnRotateLeft_Click(object sender, RoutedEventArgs e)
        {
            RotateLeft();
        }

        /// <summary>
        /// Does nothing while the button is disabled. It adds 90° and wraps at 360, so 270 becomes
        /// 0. The device rotation is set before UpdateSrcRect runs.
        /// </summary>
        public void RotateRight()
        {
            if (!btnRotateRight.IsEnabled) return;

            videoProperty.rotateAngle += 90;
            if (videoProperty.rotateAngle >= 360)
                videoProperty.rotateAngle -= 360;

            RotateCam();
            UpdateSrcRect();

            winCanvas.ShowMessage(msgRotate + " " + videoProperty.rotateAngle + "°");
        }

        /// <summary>
        /// Takes away 90° and wraps below 0, so 0 becomes 270. It uses the same order of calls as
        /// RotateRight.
        /// </summary>
        public void RotateLeft()
        {
            if (!btnRotateLeft.IsEnabled) return;

            videoProperty.rotateAngle -= 90;
            if (videoProperty.rotateAngle < 0)
                videoProperty.rotateAngle += 360;

            RotateCam();
            UpdateSrcRect();

            winCanvas.ShowMessage(msgRotate + " " + videoProperty.rotateAngle + "°");
        }

        //Zoom視訊放大
        public void ZoomIn()
        {
            // With no mask, meaning both sides 1 or both 0, the scale grows by zoomDegree. With a
            // mask, its sides are fractions of the frame, and the scale is set so the smaller side
            // fills the view. Example: mask 0.25 × 0.5 gives Scale 1/0.25 = 4, applied through
            // SetScalingMask.
            if (!hasCam || !btnZoomIn.IsEnabled) return;

            if (videoProperty.Mask.Width == 1 && videoProperty.Mask.Height == 1 ||
                 videoProperty.Mask.Width == 0 && videoProperty.Mask.Height == 0)
            {
                videoProperty.Scale += zoomDegree;
                SetScaling();
            }
            else//mask mode
            {
                videoProperty.Scale = videoProperty.Mask.Width < videoProperty.Mask.Height ?
                    1 / videoProperty.Mask.Width : 1 / videoProperty.Mask.Height;
                SetScalingMask();
            }

            // The scale is shown with one decimal, for example "Zoom 1.5x".
            winCanvas.ShowMessage(String.Format("Zoom {0:0.0}x", videoProperty.Scale));
        }

        //視訊縮小
        public void ZoomOut()
        {
            if (!hasCam || !btnZoomOut.IsEnabled) return;

            // Takes off the same step ZoomIn adds, whether or not a mask is set.
            videoProperty.Scale -= zoomDegree;
            SetScaling();

            winCanvas.ShowMessage(String.Format("Zoom {0:0.0}x", videoProperty.Scale));
        }

        //視訊回復1:1
        public void ZoomBack()
        {
            // Resets the view to scale 1, the whole frame and no shift, the same reset as the fit
            // button but with a fixed scale.
            if (!hasCam || !btnZoomBack.IsEnabled) return;

            videoProperty.Scale = 1;
            SetRoi(new Rect(0, 0, 1, 1));
            winCanvas.Shift = new System.Windows.Point(0, 0);
            SetScaling();

            winCanvas.ShowMessage(String.Format("Zoom {0:0.0}x", videoProperty.Scale));
        }

        #endregion 視訊影像功能

        #endregion 視訊功能

        #region IMAGEBUTTONSEXT

        //GRAB
        //計時抓拍 grabTimer 依照指定時間計時
        private void grabTimerImage_Tick(object sender, EventArgs e)
        {
            // Each timer tick takes one picture. With the gallery on, it saves the picture under a
            // new file name and may also show it in the viewer and run the barcode step. With the
            // gallery off, it only sends the picture to the viewer.
            winCanvas.ShowMessage(msgTimeGrabs);

            System.Drawing.Image bitmap = null;
            try
            {
                bitmap = TakePicture();
                // No picture skips this tick; TakePicture has already shown any error.
                if (bitmap == null) return;

                // If AddPhotoData returns null, timed grabbing stops by unchecking the grab
                // button, and that bitmap is disposed.
                if (enableGallery)
                {
                    // The same new name is used for the gallery entry, the viewer and the barcode
                    // step.
                    string new_name = GetNewFileName();
                    PhotoData pd = AddPhotoData(new_name, bitmap);

                    if (pd == null)
                    {
                        btnGrabs.IsChecked = false;
                        bitmap.Dispose();
                        return;
                    }

                    if (grabAndView)
                    {
                        // The viewer and the barcode step run only when grabAndView is set;
                        // barcode also needs checkBacode checked.
                        GrabToViewer(bitmap, true, new_name);
                        if (checkBacode.IsChecked.Value)
                            DoBarcodeFromFile(pd, new_name);
                    }
                }
                else
                {
                    GrabToViewer(bitmap, true, string.Empty);
                }

                // The tick owns the bitmap and disposes it here once the gallery and viewer calls
                // have returned.
                bitmap.Dispose();
            }
            catch (Exception exp)
            {
                // Any exception disposes the bitmap, shows the message and unchecks the grab
                // button, so timed grabbing stops.
                if (bitmap != null) bitmap.Dispose();
                MessageBox.Show(exp.Message);
                btnGrabs.IsChecked = false;

                return;
            }
        }

        //全選刪除
        private void btnDeleteAll_Click(object sender, RoutedEventArgs e)
        {
            // Works in two ways. In selection mode (btnDelete checked) it deletes the files of the
            // checked photos. Otherwise, after an OK confirmation, it deletes every photo file and
            // clears the gallery data. Only paths whose files existed are collected and passed on
            // to the viewer.
            List<string> paths = new List<string>();

            if ((bool)btnDelete.IsChecked)
            {
                foreach (PhotoData pd in listPhotoData)
                {
                    if (pd.IsChecked && File.Exists(pd.filePath))
                    {
                        File.Delete(pd.filePath);
                        paths.Add(pd.filePath);
                    }
                }

                // This happens after the loop because unchecking raises btnDelete_Unchecked, which
                // resets every IsChecked; doing it first would leave nothing selected to delete.
                btnDelete.IsChecked = false;
                PhotoData.currentSelection = null;
                UpdateGallery();
            }
            else
            {
                if (MessageBox.Show(this.FindResource("v_msgAllClear") as string,
                    string.Empty, MessageBoxButton.OKCancel, MessageBoxImage.Exclamation).Equals(MessageBoxResult.OK))
                {
                    foreach (PhotoData pd in listPhotoData)
                    {
                        if (File.Exists(pd.filePath))
                        {
                            File.Delete(pd.filePath);
                            paths.Add(pd.filePath);
                        }
                    }

                    // The gallery data is cleared even for entries whose files were already gone.
                    ClearPhotoData();
                }
            }

            // This runs on every path; after a cancel the array is empty.
            DeleteViewerPhoto(paths.ToArray());
        }

        //選擇刪除
        private void btnDelete_Checked(object sender, RoutedEventArgs e)
        {
            // Selection mode shows each photo's checkbox. Unchecking hides them and clears every
            // flag, so the next selection starts empty.
            foreach (PhotoData pd in listPhotoData)
            {
                pd.checkBox.Visibility = Visibility.Visible;//show cb
            }
        }

        private void btnDelete_Unchecked(object sender, RoutedEventArgs e)
        {
            foreach (PhotoData pd in listPhotoData)
            {
                pd.IsChecked = false;
                pd.checkBox.Visibility = Visibility.Collapsed;//hide cb
            }
        }

        /// <summary>
        /// Custom scrollbar: the thumb's width is the viewport's share of the content, because
        /// ExtentWidth − ScrollableWidth is the viewport width. Example: extent 3000 and scrollable
        /// 2000 give a viewport of 1000, so the thumb is a third of the bar; offset 1500 puts its
        /// left edge at half the bar. With nothing to scroll, the bar fades out.
        /// </summary>
        private void scroll3_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (scroll3.ScrollableWidth > 0)
            {
                bar3.BeginAnimation(Canvas.OpacityProperty, AnimationFactory.ShowAnimationOpacity);
                brick3.Width = (scroll3.ExtentWidth - scroll3.ScrollableWidth) / scroll3.ExtentWidth * bar3.ActualWidth;
                Canvas.SetLeft(brick3, (scroll3.HorizontalOffset / scroll3.ExtentWidth) * bar3.ActualWidth);
            }
            else
                bar3.BeginAnimation(Canvas.OpacityProperty, AnimationFactory.HiddenAnimationOpacity);
        }

        /// <summary>
        /// The press position on the bar is kept in Tag as a double, and MouseMove reads it back.
        /// </summary>
        private void brick3_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            brick3.CaptureMouse();
            brick3.Tag = e.GetPosition(bar3).X;
        }

        private void brick3_MouseMove(object sender, MouseEventArgs e)
        {
            if (brick3.IsMouseCaptured)
            {
                // The pointer movement on the bar is scaled to the content. Example: bar 300 wide,
                // extent 3000, drag 10 pixels gives 100 more offset. Tag is updated after each
                // move, so every move applies only its own change.
                double x = e.GetPosition(bar3).X - (double)brick3.Tag;
                x = (x / bar3.ActualWidth) * scroll3.ExtentWidth + scroll3.HorizontalOffset;
                scroll3.ScrollToHorizontalOffset(x);
                brick3.Tag = e.GetPosition(bar3).X;
            }
        }

        private void brick3_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            brick3.ReleaseMouseCapture();
        }

        private void bar3_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;

            // A click on the track pages toward the side of the thumb's left edge where the click
            // falls.
            if (e.GetPosition(bar3).X > Canvas.GetLeft(brick3))
                scroll3.PageRight();
            else
                scroll3.PageLeft();
        }

        //TabControl服務區
        private void scroll1_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Same thumb sizing as scroll3, for the scroll1 viewer and its bar1 and brick1.
            if (scroll1.ScrollableWidth > 0)
            {
                bar1.BeginAnimation(Canvas.OpacityProperty, AnimationFactory.ShowAnimationOpacity);
                brick1.Width = (scroll1.ExtentWidth - scroll1.ScrollableWidth) / scroll1.ExtentWidth * bar1.ActualWidth;
                Canvas.SetLeft(brick1, (scroll1.HorizontalOffset / scroll1.ExtentWidth) * bar1.ActualWidth);
            }
            else
                bar1.BeginAnimation(Canvas.OpacityProperty, AnimationFactory.HiddenAnimationOpacity);
        }

        /// <summary>
        /// Same drag scheme as brick3: Tag keeps the last pointer X on bar1.
        /// </summary>
        private void brick1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            brick1.CaptureMouse();
            brick1.Tag = e.GetPosition(bar1).X;
        }

        private void brick1_MouseMove(object sender, MouseEventArgs e)
        {
            if (brick1.IsMouseCaptured)
            {
                double x = e.GetPosition(bar1).X - (double)brick1.Tag;
                // Example: bar 200 wide, extent 1000, move 20 pixels gives 100 more offset.
                x = (x / bar1.ActualWidth) * scroll1.ExtentWidth + scroll1.HorizontalOffset;
                scroll1.ScrollToHorizontalOffset(x);
                brick1.Tag = e.GetPosition(bar1).X;
            }
        }

        private void brick1_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            brick1.ReleaseMouseCapture();
        }

        private void bar1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;

            // Same paging rule as bar3, measured against brick1's left edge.
            if (e.GetPosition(bar1).X > Canvas.GetLeft(brick1))
                scroll1.PageRight();
            else
                scroll1.PageLeft();
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selecting tab 5 unchecks all five settings toggles; other tabs leave them as they
            // are.
            switch (tabControl.SelectedIndex)
            {
                case 5://服務區
                    btnSetDeskew.IsChecked = false;
                    btnSetMerge.IsChecked = false;
                    btnSetRecognition.IsChecked = false;
                    btnSetFtp.IsChecked = false;
                    btnSetMultiDeskew.IsChecked = false;
                    break;
            }
        }

        #endregion IMAGEBUTTONSEXT

        #region WINCANVAS IA

        //畫筆編輯功能
        //畫筆設置

        //編輯Paint
        private void btnCursor_Checked(object sender, RoutedEventArgs e)
        {
            // These Checked handlers are where the version 3 path of ChangeModeIA takes effect:
            // checking btnCursor, btnMove or btnDrag writes 0, -1 or -4 into winCanvas.ObjMode.
            winCanvas.ObjMode = 0;//CURSOR=0
        }

        private void btnPen1_Checked(object sender, RoutedEventArgs e)
        {
            winCanvas.ObjMode = 11;//弧線=11
        }

        private void btnPen2_Checked(object sender, RoutedEventArgs e)
        {
            winCanvas.ObjMode = 12;//直線=12
        }

        private void btnDrag_Checked(object sender, RoutedEventArgs e)
        {
            winCanvas.ObjMode = -4;//ABSOLUTE MODE
        }

        private void btnMove_Checked(object sender, RoutedEventArgs e)
        {
            winCanvas.ObjMode = -1;//movemode
        }

        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            // The null check covers this handler running when winCanvas has not been assigned.
            if (winCanvas != null)
                winCanvas.MarkClear();
        }

        private void btnLine_Checked(object sender, RoutedEventArgs e)
        {
            winCanvas.ObjMode = 1;//畫線1=LINE
        }

        private void btnRect_Checked(object sender, RoutedEventArgs e)
        {
            winCanvas.ObjMode = 2;//畫矩形2=RECT
        }

        private void btnEllipse_Checked(object sender, RoutedEventArgs e)
        {
            winCanvas.ObjMode = 3;//畫橢圓3=ELLIPSE
        }

        private void btnPolygon_Checked(object sender, RoutedEventArgs e)
        {
            winCanvas.ObjMode = 4;//畫多邊形4
        }

        private void btnTriangle_Checked(object sender, RoutedEventArgs e)
        {
            winCanvas.ObjMode = 5;//5=TRIANGLE
        }

        //執行插入文字功能
        private void btnText_Click(object sender, RoutedEventArgs e)
        {
            // Text mode is set before the dialog opens and stays set if the dialog is cancelled.
            // The text and the TextBlock prototype are taken from the dialog's static members only
            // when it returns true.
            winCanvas.ObjMode = 10;//文字=10
            NewTextDialog dlg = new NewTextDialog();
            if ((bool)dlg.ShowDialog())
            {
                winCanvas.textString = NewTextDialog.word;
                winCanvas.textBlockPrototype = NewTextDialog.textBlock;
            }
        }

        #region PAINT BUTTONS

        /// <summary>
        /// These secondary buttons check the main shape toggle, whose Checked handler then sets the
        /// drawing mode.
        /// </summary>
        private void btnPolygon2_Click(object sender, RoutedEventArgs e)
        {
            btnPolygon.IsChecked = true;
        }

        private void btnEllipse2_Click(object sender, RoutedEventArgs e)
        {
            btnEllipse.IsChecked = true;
        }

        private void btnRectange2_Click(object sender, RoutedEventArgs e)
        {
            btnRect.IsChecked = true;
        }

        private void btnLine2_Click(object sender, RoutedEventArgs e)
        {
            btnLine.IsChecked = true;
        }

        private void btnTriangle2_Click(object sender, RoutedEventArgs e)
        {
            btnTriangle.IsChecked = true;
        }

        private void MenuItem3_Click(object sender, RoutedEventArgs e)
        {
            // The menu items set winCanvas.DrawLength to 3, 7, 11 or 15.
            winCanvas.DrawLength = 3D;
        }

        private void MenuItem7_Click(object sender, RoutedEventArgs e)
        {
            winCanvas.DrawLength = 7D;
        }

        private void MenuItem11_Click(object sender, RoutedEventArgs e)
        {
            winCanvas.DrawLength = 11D;
        }

        private void MenuItem15_Click(object sender, RoutedEventArgs e)
        {
            winCanvas.DrawLength = 15D;
        }

        //FILL EVENTS
        private void btnColor1_Click(object sender, RoutedEventArgs e)
        {
            // The frame checkbox is checked just before alpha is read, so alpha comes out as 255
            // here. The swatch brush gets the opaque RGB color, and the canvas gets the same RGB
            // with that alpha.
            if (colorDialog.ShowDialog().Equals(System.Windows.Forms.DialogResult.OK))
            {
                checkFrame.IsChecked = true;

                int alpha = (bool)checkFrame.IsChecked ? 255 : 0;

                brush1.Color = System.Windows.Media.Color.FromRgb(
                    colorDialog.Color.R, colorDialog.Color.G, colorDialog.Color.B);
                winCanvas.BrushColor1 = System.Windows.Media.Color.FromArgb(
                    (byte)alpha, brush1.Color.R, brush1.Color.G, brush1.Color.B);
            }
        }

        private void btnColor2_Click(object sender, RoutedEventArgs e)
        {
            if (colorDialog.ShowDialog().Equals(System.Windows.Forms.DialogResult.OK))
            {
                // If checkFill was unchecked, checking it raises checkFill_Checked, which sets
                // BrushColor2 from ColorTemp; the lines below then overwrite that with the color
                // just picked.
                checkFill.IsChecked = true;

                int alpha = (bool)checkFill.IsChecked ? 255 : 0;

                brush2.Color = System.Windows.Media.Color.FromRgb(
                    colorDialog.Color.R, colorDialog.Color.G, colorDialog.Color.B);
                winCanvas.BrushColor2 = System.Windows.Media.Color.FromArgb(
                    (byte)alpha, brush2.Color.R, brush2.Color.G, brush2.Color.B);
            }
        }

        private void sliderOpacity1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The check guards the case where ValueChanged fires while the window is still being
            // built, before the text box exists.
            if (textBoxOpacity1 != null)
            {
                // The slider value is shown with one decimal.
                textBoxOpacity1.Text = String.Format("{0:0.0}", sliderOpacity1.Value);
                winCanvas.drawOpacity = sliderOpacity1.Value;
            }
        }

        private void textBoxOpacity1_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            try
            {
                // The typed value goes back through the slider, whose ValueChanged updates the
                // text and winCanvas.drawOpacity. Text that isn't a number shows a message and
                // leaves the slider unchanged.
                sliderOpacity1.Value = Convert.ToDouble(textBoxOpacity1.Text);
            }
            catch (FormatException)
            {
                MessageBox.Show("不正確的數字");
            }
        }

        private void checkFrame_Checked(object sender, RoutedEventArgs e)
        {
            // The frame checkbox turns shape outlines on the canvas on and off.
            if (winCanvas != null)
                winCanvas.hasStroke = true;
        }

        private void checkFrame_Unchecked(object sender, RoutedEventArgs e)
        {
            if (winCanvas != null)
                winCanvas.hasStroke = false;
        }

        private void checkFill_Checked(object sender, RoutedEventArgs e)
        {
            if (winCanvas != null)
            {
                // Turning fill back on restores the fill color from winCanvas.ColorTemp; turning
                // it off sets the swatch and the canvas fill to Transparent.
                winCanvas.isFill = true;
                brush2.Color = winCanvas.ColorTemp;
                winCanvas.BrushColor2 = brush2.Color;
            }
        }

        private void checkFill_Unchecked(object sender, RoutedEventArgs e)
        {
            if (winCanvas != null)
            {
                winCanvas.isFill = false;
                brush2.Color = System.Windows.Media.Colors.Transparent;
                winCanvas.BrushColor2 = brush2.Color;
            }
        }

        #endregion PAINT BUTTONS

        private void scroll2_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (scroll2.ScrollableWidth > 0)
            {
                // Same thumb sizing as scroll3, for the scroll2 viewer and its bar2 and brick2.
                bar2.BeginAnimation(Canvas.OpacityProperty, AnimationFactory.ShowAnimationOpacity);
                brick2.Width = (scroll2.ExtentWidth - scroll2.ScrollableWidth) / scroll2.ExtentWidth * bar2.ActualWidth;
                Canvas.SetLeft(brick2, (scroll2.HorizontalOffset / scroll2.ExtentWidth) * bar2.ActualWidth);
            }
            else
                bar2.BeginAnimation(Canvas.OpacityProperty, AnimationFactory.HiddenAnimationOpacity);
        }

        private void brick2_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Same as brick3: marks the press handled, captures the mouse and keeps the pointer X
            // on bar2 in Tag for the drag.
            e.Handled = true;
            brick2.CaptureMouse();
            brick2.Tag = e.GetPosition(bar2).X;
        }

        #endregion WINCANVAS IA
    }
}
