/*
 * Settings-panel event handlers for a video capture window; they keep videoProperty, camConfig,
 * saveFormat and the native capture session behind hldxPtr in step with the controls. Bar and
 * brick pairs act as custom horizontal scrollbars: each ScrollViewer's position sizes and places
 * its brick, and dragging or clicking the bar scrolls the viewer back. Loading an .ini file fills
 * camConfig and then pushes each group of values to the sliders, videoProperty and LightDXDLL.
 * Book capture opens WinGrabBook and hands it GrabBook, which captures, optionally removes
 * fingers, rotates, watermarks, inverts and saves each page. Perspective picking is a modal state:
 * PerspectiveEnter locks the view controls and stores the current ObjMode in a button Tag, and
 * PerspectiveResult restores it, applies the picked points and calls PerspectiveLeave.
 */
#pragma warning disable 1591

namespace PelroLor {
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Imaging;
    using System.Windows.Media.Effects;
    using System.Windows.Controls.Primitives;
    using System.Linq;
    using System.Windows.Interop;
    using System.Runtime.InteropServices.ComTypes;
    using System.Windows.Media.Imaging;
    using System.Windows.Resources;
    /// <summary>
    /// VideoChannel
    /// </summary>
    public partial class VideoChannel : System.Windows.Window, System.Windows.Markup.IComponentConnector {

        /// <summary>
        /// Drag handler for the brick2 thumb. The cast of Tag to double needs Tag to already hold
        /// the bar X where capture began.
        /// </summary>
        private void brick2_MouseMove(object sender, System.Windows.Input.MouseEventArgs e) {
            if (this.brick2.IsMouseCaptured) {
                System.Windows.Point position = e.GetPosition(bar2);
                // Pointer movement since the last event, in bar pixels, not the distance from
                // where the drag started.
                double x = position.X - (double)this.brick2.Tag;
                // Converts bar pixels to content units in proportion to the extent and adds the
                // result to the current offset. Example: a 10 px move on a 200 px bar with extent
                // 1000 adds 50 to the offset.
                x = x / this.bar2.ActualWidth * this.scroll2.ExtentWidth + this.scroll2.HorizontalOffset;
                this.scroll2.ScrollToHorizontalOffset(x);
                // Storing the current X makes the next move event work from this point, so each
                // step adds only its own increment.
                brick2.Tag = e.GetPosition(bar2).X;
            }
        }
        
        private void brick2_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            brick2.ReleaseMouseCapture();
        }
        
        /// <summary>
        /// Paging click on the track. Handled stops the click from bubbling to parents.
        /// </summary>
        private void bar2_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            e.Handled = true;
            // Clicks right of the brick's left edge page right, and any other click pages left.
            if (e.GetPosition(bar2).X > System.Windows.Controls.Canvas.GetLeft(brick2)) {
                this.scroll2.PageRight();
            }
            else {
                this.scroll2.PageLeft();
            }
        }
        
        /// <summary>
        /// Opens the library's own property pages for the session in hldxPtr; nothing in this
        /// window is updated afterwards.
        /// </summary>
        private void btnParameter_Click(object sender, System.Windows.RoutedEventArgs e) {
            LightDXDLL.ShowSrcFilterPropertyPage(hldxPtr);
        }
        
        private void btnEnhance_Click(object sender, System.Windows.RoutedEventArgs e) {
            LightDXDLL.AD_ShowImageEnhancePropertyPage(hldxPtr);
        }
        
        private void btnDefaultEnhance_Click(object sender, System.Windows.RoutedEventArgs e) {
            ResetCamConfig();
            
        }
        
        /// <summary>
        /// Saves the current enhancement settings to a user-chosen .ini through SaveImageEnhance.
        /// </summary>
        private void btnSaveParameter_Click(object sender, System.Windows.RoutedEventArgs e) {
            System.Windows.Forms.SaveFileDialog dlg = new System.Windows.Forms.SaveFileDialog();
            dlg.Filter = "CONFIG|*.ini";
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                SaveImageEnhance(dlg.FileName);
            }
        }
        
        /// <summary>
        /// Applies a saved .ini. Each group of values has its own try block, so a bad entry in one
        /// group shows a message and skips only that group, and the groups after it still load.
        /// </summary>
        private void btnLoadParameter_Click(object sender, System.Windows.RoutedEventArgs e) {
            System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
            dlg.Filter = "CONFIG|*.ini";
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                // LoadIni fills camConfig for the current camera type, and LoadCamConfig runs only
                // after that, so it works from the loaded file.
                IniTool.LoadIni(this.videoProperty.camType, camConfig, dlg.FileName);
                LoadCamConfig();

                try {
                    // All five conversions run before anything is assigned, so one bad value
                    // leaves every slider and library setting in this group unchanged.
                    // Convert.ToInt16 throws on text that is not a number and on values outside
                    // -32768 to 32767.
                    int thL = Convert.ToInt16(camConfig["ThresholdL"]);
                    int thH = Convert.ToInt16(camConfig["ThresholdH"]);
                    int shX = Convert.ToInt16(camConfig["ShadowX"]);
                    int shY = Convert.ToInt16(camConfig["ShadowY"]);
                    float clen = Convert.ToSingle(camConfig["ClenRate"]);

                    // The sliders are set first, and the same values are then sent straight to the
                    // library.
                    this.sliderThreshold.Value1 = thL;
                    this.sliderThreshold.Value2 = thH;
                    this.sliderShadowY.Value = shY;
                    this.sliderShadowX.Value = shX;
                    this.sliderClenRate.Value = clen;


                    LightDXDLL.SetThresholdHigh(this.hldxPtr, thH);
                    LightDXDLL.SetThresholdLow(this.hldxPtr, thL);
                    LightDXDLL.SetShadeRemovalWindowX(this.hldxPtr, shX);
                    LightDXDLL.SetShadeRemovalWindowY(this.hldxPtr, shY);
                    LightDXDLL.SetCopierClean(this.hldxPtr, clen);
                
                } catch (Exception err) {
                    MessageBox.Show(err.Message);
                }

                try {
                    // DpiMode is read from App.ConfigMain, not from the loaded file. If it fails
                    // to convert, the FOV lines below are skipped as well, because they share this
                    // try block.
                    videoProperty.dpiMode = Convert.ToInt16(App.ConfigMain["DpiMode"]);
                    LightDXDLL.AD_SetDPIMode(hldxPtr, this.videoProperty.dpiMode);
                    this.videoProperty.fov.Width = Convert.ToDouble(camConfig["FOV_X"]);
                    this.videoProperty.fov.Height = Convert.ToDouble(camConfig["FOV_Y"]);
                    // A zero width or height leaves the FOV unapplied, so a file without FOV
                    // values does not reset the camera's FOV.
                    if (this.videoProperty.fov.Height != 0 && this.videoProperty.fov.Width != 0) {
                        this.videoProperty.SetFOV(this.videoProperty.fov.Width, this.videoProperty.fov.Height);
                        LightDXDLL.SetCameraFOV(this.hldxPtr, (float)this.videoProperty.fov.Width, (float)this.videoProperty.fov.Height);
                    }
                } catch (Exception err) {
                    MessageBox.Show(err.Message, "FOV");
                }

                try {
                    // An empty TargetDPI keeps the current dpi, but that value is still shown and
                    // sent to the library again.
                    if (camConfig["TargetDPI"] != string.Empty)
                        this.videoProperty.dpi = Convert.ToDouble(camConfig["TargetDPI"]);
                    this.textDPI.Text = this.videoProperty.dpi.ToString();
                    LightDXDLL.SetTargetDPI(this.hldxPtr, (float)this.videoProperty.dpi);
                } catch (Exception err) {
                    MessageBox.Show(err.Message, "DPI");
                }

                // Queried only after the FOV and DPI steps above have run.
                Size imgSize = this.videoProperty.GetResolution();
                // {0:0} rounds to whole numbers, so a size of 2592.4 by 1944.6 is shown as "2592 ╳
                // 1945".
                this.textResolution.Text = string.Format("{0:0} ╳ {1:0}", imgSize.Width, imgSize.Height);

                try {

                    for (int i = 0; i < 4; i++) {
                        string[] points = camConfig["PerspectivePoint" + (i + 1).ToString()].Split(',');
                        if (points.Length >= 2) {
                            this.videoProperty.pointsPerspective[i].X = Convert.ToDouble(points[0]);
                            this.videoProperty.pointsPerspective[i].Y = Convert.ToDouble(points[1]);
                        }
                    }

                    // The four corners are sent even when some of them kept their old values.
                    LightDXDLL.AD_SetPerspectiveTransformParam(this.hldxPtr,
                        (float)this.videoProperty.pointsPerspective[0].X, (float)this.videoProperty.pointsPerspective[0].Y,
                        (float)this.videoProperty.pointsPerspective[1].X, (float)this.videoProperty.pointsPerspective[1].Y,
                        (float)this.videoProperty.pointsPerspective[2].X, (float)this.videoProperty.pointsPerspective[2].Y,
                        (float)this.videoProperty.pointsPerspective[3].X, (float)this.videoProperty.pointsPerspective[3].Y);

                } catch (Exception err) {
                    MessageBox.Show(err.Message, "PerspectivePoint");
                }
                try {
                    int jpgQ = Convert.ToInt16(camConfig["JpgQuality"]);
                    this.videoProperty.JpgQuality = jpgQ;
                    // The slider reads the value back from videoProperty instead of using jpgQ
                    // directly.
                    this.sliderJpgQ.Value = this.videoProperty.JpgQuality;
                } catch (Exception err) {
                    MessageBox.Show(err.Message, "JPG quality");
                }
            }
        }
        
        /// <summary>
        /// The folder is created first because Process.Start needs an existing path. Passing a
        /// directory hands it to the shell, which opens it.
        /// </summary>
        private void btnOpenFolder_Click(object sender, System.Windows.RoutedEventArgs e) {
            if (!Directory.Exists(FolderPath))
                Directory.CreateDirectory(FolderPath);
            Process.Start(FolderPath);
        }
        
        /// <summary>
        /// Path.GetInvalidFileNameChars includes the path separators, so the folder text must be a
        /// single name; nested text such as "a\b" is rejected.
        /// </summary>
        private void textBoxFolder_LostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e) {
            bool error = false;
            foreach (char ch in Path.GetInvalidFileNameChars()) {
                if (this.textBoxFolder.Text.Contains(ch)) {
                    error = true;
                    MessageBox.Show(this.FindResource("v_msgFileName") as string);
                    break;
                }
            }

            // Bad input is reverted to the last accepted folder. Only accepted text updates folder
            // and calls RefreshPath.
            if (error) {
                this.textBoxFolder.Text = this.folder;
            }
            else {
                this.folder = this.textBoxFolder.Text;
                RefreshPath();
            }
        }
        
        /// <summary>
        /// Values below 3 are raised to 3. Non-numeric or out-of-range text is shown and replaced
        /// with "3".
        /// </summary>
        private void textBoxTime_LostFocus(object sender, System.Windows.RoutedEventArgs e) {
            try {
                int time = Convert.ToInt16(textBoxTime.Text);
                // For example "2" and "-5" both become "3", while "10" is kept as typed.
                if (time < 3) {
                    textBoxTime.Text = "3";
                }
            } catch (System.Exception err) {
                MessageBox.Show(err.Message);
                textBoxTime.Text = "3";
            }
        }
        
        /// <summary>
        /// Switching fit on or off resets the zoom to 1 and the pan shift to the origin, so an old
        /// zoom state never carries into the other mode. winCanvas.fitMode is read from FitSetting
        /// after videoProperty.fitMode has changed, and SetScaling runs last.
        /// </summary>
        private void checkFit_Checked(object sender, System.Windows.RoutedEventArgs e) {
            this.videoProperty.fitMode = 1;
            this.videoProperty.Scale = 1;
            this.winCanvas.fitMode = FitSetting;
            this.winCanvas.Shift = new Point(0, 0);
            SetScaling();
        }
        
        private void checkFit_Unchecked(object sender, System.Windows.RoutedEventArgs e) {
            this.videoProperty.fitMode = 0;
            this.videoProperty.Scale = 1;
            this.winCanvas.fitMode = FitSetting;
            this.winCanvas.Shift = new Point(0, 0);
            SetScaling();
        }
        
        private void btnGrabBook_Click(object sender, System.Windows.RoutedEventArgs e) {
            DateTime now = DateTime.Now;
            // Builds a 14-digit name from a four-digit year and two digits each for month, day,
            // hour, minute and second. It has no extension, because GrabBook adds
            // SaveFormatExtension.
            string nowfmt = "{0:0000}{1:00}{2:00}{3:00}{4:00}{5:00}";
            string val_file = string.Format(nowfmt, now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second);
            string val_path = System.IO.Path.Combine(FolderPath, val_file);
            // The window gets GrabBook as its capture callback and ShowBook to show the finished
            // page list.
            WinGrabBook win = new WinGrabBook(val_path, GrabBook, ShowBook, this.index);
            // Both sides are set from the screen height, so the window is a square half as tall as
            // the primary screen.
            win.Height = SystemParameters.PrimaryScreenHeight / 2;
            win.Width = SystemParameters.PrimaryScreenHeight / 2;
            win.Show();
            win.Closed += new EventHandler(winBook_Closed);
            // The capture buttons stay off while the book window is open, and winBook_Closed turns
            // them back on.
            this.btnGrabBook.IsEnabled = false;
            this.btnGrab.IsEnabled = false;
            this.btnGrabs.IsEnabled = false;
        }
        
        private void winBook_Closed(object sender, EventArgs e) {
            this.btnGrabBook.IsEnabled = true;
            this.btnGrab.IsEnabled = true;
            this.btnGrabs.IsEnabled = true;
        }
        
        /// <summary>
        /// Captures one page to fileName plus SaveFormatExtension, and outName returns the final
        /// path. It returns false when no image is produced. With doFingerRemove the library writes
        /// the file, finger removal and effects are applied, and the file is overwritten. Otherwise
        /// the picture is taken in memory as a GDI+ Bitmap and saved once.
        /// </summary>
        private bool GrabBook(string fileName, bool rotate, out string outName, bool doFingerRemove) {
            #region NI DLL
            if (doFingerRemove) {
                BitmapSource source;
                fileName += SaveFormatExtension;
                // outName is set before capture, so the caller gets the full path even when the
                // method returns false.
                outName = fileName;
                LightDXDLL.TakePicture(hldxPtr, fileName);
                DoFingerRemove(fileName);

                // A missing file after capture and finger removal means nothing usable was
                // written.
                if (!System.IO.File.Exists(fileName))
                    return false;

                BitmapImage bmp = new BitmapImage();
                bmp.BeginInit();
                bmp.UriSource = new Uri(fileName);
                // OnLoad decodes the whole file at EndInit and releases it, which lets SaveImage
                // below overwrite the same path.
                bmp.CacheOption = BitmapCacheOption.OnLoad;
                // The 180-degree rotation is applied while decoding, so the watermark is drawn on
                // the rotated image.
                if (rotate)
                    bmp.Rotation = Rotation.Rotate180;
                bmp.EndInit();
                source = bmp;
                // A watermark is drawn only when the option is checked and the text is not empty.
                if (this.checkWatermark.IsChecked.Value && this.waterMarkProperty.TextContent != string.Empty) {
                    DrawingVisual dv = new DrawingVisual();
                    using (DrawingContext dc = dv.RenderOpen()) {
                        Rect rect = new Rect(0, 0, bmp.PixelWidth, bmp.PixelHeight);
                        dc.DrawImage(bmp, rect);
                        string str = this.waterMarkProperty.ParseContent();
                        // The size of 32 given here is replaced on the next line by TextSize
                        // scaled by sDPI_x.
                        FormattedText ft = new FormattedText(str, CultureInfo.GetCultureInfo(App.lang), FlowDirection.LeftToRight, new Typeface(this.waterMarkProperty.FontFamilyValue.Source), 32, new SolidColorBrush(waterMarkProperty.GetColorWithOpacity()));
                        ft.SetFontSize(this.waterMarkProperty.TextSize * sDPI_x);
                        if (this.waterMarkProperty.IsBold)
                            ft.SetFontWeight(FontWeights.Bold);
                        if (this.waterMarkProperty.IsItalic)
                            ft.SetFontStyle(FontStyles.Italic);
                        Rect textRect = new Rect();
                        textRect.Width = ft.Width;
                        textRect.Height = ft.Height;
                        // Places the text box horizontally. Center puts it in the middle: 1000 px
                        // wide with 200 px of text gives X = 400. Right uses the right margin:
                        // 1000 - 200 - 20 = 780. Left and any other value use the left margin.
                        switch (this.waterMarkProperty.HorAlignment) {
                            default:
                                textRect.X = this.waterMarkProperty.TextMargin.Left;
                                break;
                            case System.Windows.HorizontalAlignment.Center:
                                textRect.X = rect.Width / 2 - textRect.Width / 2;
                                break;
                            case System.Windows.HorizontalAlignment.Right:
                                textRect.X = rect.Width - textRect.Width - this.waterMarkProperty.TextMargin.Right;
                                break;
                        }
                        // Places the text vertically with the same rules, using the top and bottom
                        // margins.
                        switch (this.waterMarkProperty.VerAlignment) {
                            default:
                                textRect.Y = this.waterMarkProperty.TextMargin.Top;
                                break;
                            case System.Windows.VerticalAlignment.Center:
                                textRect.Y = rect.Height / 2 - textRect.Height / 2;
                                break;
                            case System.Windows.VerticalAlignment.Bottom:
                                textRect.Y = rect.Height - textRect.Height - this.waterMarkProperty.TextMargin.Bottom;
                                break;
                        }
                        dc.DrawText(ft, textRect.Location);
                    }

                    // Rendering at 96 DPI with the source's pixel size keeps one drawing unit
                    // equal to one pixel, so the output matches the captured image.
                    RenderTargetBitmap rtb = new RenderTargetBitmap(bmp.PixelWidth, bmp.PixelHeight, 96, 96, PixelFormats.Pbgra32);
                    rtb.Render(dv);
                    source = rtb;
                }
                // Inversion runs after the watermark is drawn, so the watermark is inverted as
                // well.
                if (btnInvert.IsChecked.Value)
                    source = ImageProcess.Invert(source);
                ImageTool.SaveImage(source, fileName, SaveFormatExtension, videoProperty.JpgQuality);
            }
            else {
                // In-memory capture path. A null picture returns false, and outName then has no
                // extension because the extension is added only after a successful capture.
                stdole.IPictureDisp picture = LightDXDLL.TakePictureDisp(hldxPtr);
                if (picture == null) {
                    outName = fileName;
                    return false;
                }
                System.Drawing.Bitmap bitmap = (System.Drawing.Bitmap)AxHostConverter.PictureDispToImage(picture);
                // Rotates the GDI+ bitmap in place before any watermark is drawn, the same order
                // as the other branch.
                if (rotate)
                    bitmap.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipNone);

                if (this.checkWatermark.IsChecked.Value && this.waterMarkProperty.TextContent != string.Empty) {
                    // WPF drawing needs a BitmapSource, so the bitmap is converted first; the text
                    // layout below follows the same rules as the file-based branch.
                    var source = ImageTool.CreateBitmapSourceFromBitmap(bitmap);
                    DrawingVisual dv = new DrawingVisual();
                    using (DrawingContext dc = dv.RenderOpen()) {
                        Rect rect = new Rect(0, 0, source.PixelWidth, source.PixelHeight);
                        dc.DrawImage(source, rect);
                        string str = this.waterMarkProperty.ParseContent();
                        FormattedText ft = new FormattedText(str, CultureInfo.GetCultureInfo(App.lang), FlowDirection.LeftToRight, new Typeface(this.waterMarkProperty.FontFamilyValue.Source), 32, new SolidColorBrush(waterMarkProperty.GetColorWithOpacity()));
                        ft.SetFontSize(this.waterMarkProperty.TextSize * sDPI_x);
                        if (this.waterMarkProperty.IsBold)
                            ft.SetFontWeight(FontWeights.Bold);
                        if (this.waterMarkProperty.IsItalic)
                            ft.SetFontStyle(FontStyles.Italic);
                        Rect textRect = new Rect();
                        textRect.Width = ft.Width;
                        textRect.Height = ft.Height;
                        switch (this.waterMarkProperty.HorAlignment) {
                            default:
                                textRect.X = this.waterMarkProperty.TextMargin.Left;
                                break;
                            case System.Windows.HorizontalAlignment.Center:
                                textRect.X = rect.Width / 2 - textRect.Width / 2;
                                break;
                            case System.Windows.HorizontalAlignment.Right:
                                textRect.X = rect.Width - textRect.Width - this.waterMarkProperty.TextMargin.Right;
                                break;
                        }
                        switch (this.waterMarkProperty.VerAlignment) {
                            default:
                                textRect.Y = this.waterMarkProperty.TextMargin.Top;
                                break;
                            case System.Windows.VerticalAlignment.Center:
                                textRect.Y = rect.Height / 2 - textRect.Height / 2;
                                break;
                            case System.Windows.VerticalAlignment.Bottom:
                                textRect.Y = rect.Height - textRect.Height - this.waterMarkProperty.TextMargin.Bottom;
                                break;
                        }
                        dc.DrawText(ft, textRect.Location);
                    }

                    RenderTargetBitmap rtb = new RenderTargetBitmap(source.PixelWidth, source.PixelHeight, 96, 96, PixelFormats.Pbgra32);
                    rtb.Render(dv);
                    // The watermarked render is encoded in the chosen save format and decoded back
                    // into a GDI+ Bitmap, because the save call below takes a Bitmap. The stream is
                    // left open, as GDI+ reads from it for the new Bitmap's whole life.
                    MemoryStream exportedStream = new MemoryStream();
                    BitmapEncoder encoder;
                    // ImageFormat.ToString gives names such as "Png" for the standard formats,
                    // which selects the matching WPF encoder. Jpeg and any name not listed fall to
                    // the JPEG encoder.
                    switch (saveFormat.ToString()) {
                        case "Bmp":
                            encoder = new BmpBitmapEncoder();
                            break;
                        case "Png":
                            encoder = new PngBitmapEncoder();
                            break;
                        case "Tiff":
                            encoder = new TiffBitmapEncoder();
                            ((TiffBitmapEncoder)encoder).Compression = TiffCompressOption.Lzw;
                            break;
                        case "Gif":
                            encoder = new GifBitmapEncoder();
                            break;
                        default:
                            encoder = new JpegBitmapEncoder();
                            break;
                    }
                    encoder.Frames.Add(BitmapFrame.Create(rtb));
                    encoder.Save(exportedStream);
                    // The original bitmap is disposed before the variable is replaced, so only the
                    // decoded watermarked image stays alive.
                    bitmap.Dispose();
                    bitmap = (System.Drawing.Bitmap)System.Drawing.Image.FromStream(exportedStream);
                }

                if (btnInvert.IsChecked.Value)
                    ImageProcess.Invert(bitmap);

                // Writes videoProperty.dpi into the image's resolution metadata; the pixel data
                // does not change.
                bitmap.SetResolution((float)this.videoProperty.dpi, (float)this.videoProperty.dpi);
                fileName += SaveFormatExtension;
                outName = fileName;
                // Saving uses saveFormat, the colour depth and the JPEG quality from
                // videoProperty, and the bitmap is then disposed.
                ImageTool.SaveImage(bitmap, fileName, this.saveFormat, videoProperty.Depth, videoProperty.JpgQuality);
                bitmap.Dispose();
            }
            #endregion
            return true;
        }

        private void ShowBook(string[] filelist) {
            ViewImages(filelist);
        }

        /// <summary>
        /// Does nothing when the file is missing. The same path is passed as source and
        /// destination, so the file is rewritten in place.
        /// </summary>
        private void DoFingerRemove(string filename) {
            if (!File.Exists(filename))
                return;

            ImageTool.RemoveFinger(filename, filename, 0.01f, 0.01f, 0.98f, 0.98f, 0x00FFFFFF, 0x55, 10000, false, 0.7f);
        }

        private void checkFPS_Checked(object sender, RoutedEventArgs e) {
            LightDXDLL.SetShowFps(hldxPtr, true);
        }
        
        private void checkFPS_Unchecked(object sender, System.Windows.RoutedEventArgs e) {
            LightDXDLL.SetShowFps(hldxPtr, false);
        }
        
        /// <summary>
        /// Turns the library's perspective transform on or off for the live session.
        /// </summary>
        private void checkPerspective_Unchecked(object sender, System.Windows.RoutedEventArgs e) {
            LightDXDLL.AD_SetPerspectiveTransform(hldxPtr, false);
        }
        
        private void checkPerspective_Checked(object sender, System.Windows.RoutedEventArgs e) {
            LightDXDLL.AD_SetPerspectiveTransform(hldxPtr, true);
        }
        private void btnPerspective_Click(object sender, System.Windows.RoutedEventArgs e) {
            
            PerspectiveEnter();
        }
        /// <summary>
        /// Starts interactive corner picking. Fit mode is turned off and locked, the current
        /// ObjMode is kept in the Tag of the button for this App.Version, and zoom, rotate and
        /// source selection are disabled until PerspectiveLeave.
        /// </summary>
        private void PerspectiveEnter() {
            checkFit.IsChecked = false;
            checkFit.IsEnabled = false;
            // Below version 3 btnPerspectiveI is the control used; from version 3 on it is
            // checkPerspective with btnPerspective, and the saved mode goes into
            // btnPerspective.Tag.
            if (App.Version < 3) {
                btnPerspectiveI.IsEnabled = false;
                btnPerspectiveI.Tag = this.winCanvas.ObjMode;
            }
            else {
                checkPerspective.IsEnabled = false;
                btnPerspective.Tag = this.winCanvas.ObjMode;
            }
            // Both perspective toggles are cleared before picking; setting IsChecked to false
            // raises each one's Unchecked event.
            if (checkPerspective.IsChecked.Value) {
                checkPerspective.IsChecked = false;
            }
            if (btnPerspectiveI.IsChecked.Value) {
                btnPerspectiveI.IsChecked = false;
            }
            this.btnZoomIn.IsEnabled = false;
            this.btnZoomOut.IsEnabled = false;
            this.btnZoomOG.IsEnabled = false;
            this.btnZoomBack.IsEnabled = false;
            this.btnRotateLeft.IsEnabled = false;
            this.btnRotateRight.IsEnabled = false;
            this.comboSrc.IsEnabled = false;

            // A zero-size rectangle hides the current selection, and the ROI is reset to the
            // rectangle at 0,0 with size 1 by 1.
            winCanvas.rectangle.Width = 0;
            winCanvas.rectangle.Height = 0;
            UpdateRoi(new Rect(0, 0, 1, 1));
            winCanvas.EnterPerspective(videoProperty.pointsPerspective);
            // ObjMode is set only after EnterPerspective, so the canvas already has the current
            // points when the mode changes.
            winCanvas.ObjMode = 101;


        }
        /// <summary>
        /// Re-enables the controls PerspectiveEnter disabled, except that checkFit stays unchecked;
        /// the version check picks which toggle comes back.
        /// </summary>
        private void PerspectiveLeave() {
            checkFit.IsEnabled = true;
            if (App.Version < 3) {
                btnPerspectiveI.IsEnabled = true;
            }
            else {
                checkPerspective.IsEnabled = true;
            }
            this.btnZoomIn.IsEnabled = true;
            this.btnZoomOut.IsEnabled = true;
            this.btnZoomOG.IsEnabled = true;
            this.btnZoomBack.IsEnabled = true;
            this.btnRotateLeft.IsEnabled = true;
            this.btnRotateRight.IsEnabled = true;
            this.comboSrc.IsEnabled = true;
        }
        /// <summary>
        /// Called when picking ends. The earlier ObjMode is restored, from the version-specific
        /// button PerspectiveEnter kept it in, only when the user did not cancel and a mode was
        /// saved. PerspectiveLeave runs in every case.
        /// </summary>
        private void PerspectiveResult(bool accepted, bool isCancel, Point[] values) {
            // The mode is read from the same version-specific button Tag that PerspectiveEnter
            // wrote.
            object mode = App.Version < 3 ? btnPerspectiveI.Tag : btnPerspective.Tag;
            if (!isCancel && mode != null)
                winCanvas.ObjMode = (int)mode;
            PerspectiveLeave();
            if (accepted) {
                // values is copied by index into pointsPerspective, so it can hold no more entries
                // than that array.
                for (int i = 0; i < values.Length; i++)
                    videoProperty.pointsPerspective[i] = values[i];

                // The library gets all four corners, including any not replaced by values.
                LightDXDLL.AD_SetPerspectiveTransformParam(this.hldxPtr,
                    (float)this.videoProperty.pointsPerspective[0].X, (float)this.videoProperty.pointsPerspective[0].Y,
                    (float)this.videoProperty.pointsPerspective[1].X, (float)this.videoProperty.pointsPerspective[1].Y,
                    (float)this.videoProperty.pointsPerspective[2].X, (float)this.videoProperty.pointsPerspective[2].Y,
                    (float)this.videoProperty.pointsPerspective[3].X, (float)this.videoProperty.pointsPerspective[3].Y);
                // Re-checking the version's toggle turns the perspective option back on after a
                // new set of points is accepted.
                if (App.Version < 3) {
                    btnPerspectiveI.IsChecked = true;
                }
                else {
                    checkPerspective.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// Keeps the custom bar in step with scroll6. The bar fades in when the content can scroll
        /// and fades out when it fits.
        /// </summary>
        private void scroll6_ScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e) {
            if (this.scroll6.ScrollableWidth > 0) {
                this.bar6.BeginAnimation(Control.OpacityProperty, AnimationFactory.ShowAnimationOpacity);
                // The brick width is the viewport's share of the bar. Extent 1000 with 600
                // scrollable leaves a viewport of 400, which on a 200 px bar gives 0.4 × 200 = 80
                // px.
                this.brick6.Width = (this.scroll6.ExtentWidth - this.scroll6.ScrollableWidth) / this.scroll6.ExtentWidth * this.bar6.ActualWidth;
                // The brick position uses the same ratio; an offset of 300 in an extent of 1000
                // puts it 60 px into a 200 px bar.
                Canvas.SetLeft(brick6, this.scroll6.HorizontalOffset / this.scroll6.ExtentWidth * this.bar6.ActualWidth);
            }
            else {
                this.bar6.BeginAnimation(Control.OpacityProperty, AnimationFactory.HiddenAnimationOpacity);
            }
        }
        
        private void bar6_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            e.Handled = true;
            // Clicks right of the brick's left edge page right, and any other click pages left.
            if (e.GetPosition(bar6).X > Canvas.GetLeft(brick6)) {
                this.scroll6.PageRight();
            }
            else {
                this.scroll6.PageLeft();
            }
        }
        
        /// <summary>
        /// Starts a drag. Capture keeps move events coming even when the pointer leaves the brick,
        /// and Tag takes the starting X in bar pixels for brick6_MouseMove.
        /// </summary>
        private void brick6_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            e.Handled = true;
            this.brick6.CaptureMouse();
            brick6.Tag = e.GetPosition(bar6).X;
        }
        
        private void brick6_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            if (this.brick6.IsMouseCaptured) {
                this.brick6.ReleaseMouseCapture();
            }
        }
        
        private void brick6_MouseMove(object sender, System.Windows.Input.MouseEventArgs e) {
            if (this.brick6.IsMouseCaptured) {
                System.Windows.Point position = e.GetPosition(bar6);
                double x = position.X - (double)this.brick6.Tag;
                // A pixel movement on the bar is scaled to content units; 10 px on a 200 px bar
                // with extent 1000 scrolls by 50.
                x = x / this.bar6.ActualWidth * this.scroll6.ExtentWidth + this.scroll6.HorizontalOffset;
                this.scroll6.ScrollToHorizontalOffset(x);
                // Tag is updated to the current X so the next move adds only its own increment.
                brick6.Tag = e.GetPosition(bar6).X;
            }
        }
        
        /// <summary>
        /// saveFormat chooses both the encoder GrabBook uses for a watermarked image and the format
        /// passed to ImageTool.SaveImage.
        /// </summary>
        private void btnFJpeg_Checked(object sender, System.Windows.RoutedEventArgs e) {
            this.saveFormat = System.Drawing.Imaging.ImageFormat.Jpeg;
        }
        
        private void btnFTiff_Checked(object sender, System.Windows.RoutedEventArgs e) {
            this.saveFormat = System.Drawing.Imaging.ImageFormat.Tiff;
        }
        
        private void btnFBmp_Checked(object sender, System.Windows.RoutedEventArgs e) {
            this.saveFormat = System.Drawing.Imaging.ImageFormat.Bmp;
        }
        
        private void btnFPng_Checked(object sender, System.Windows.RoutedEventArgs e) {
            this.saveFormat = System.Drawing.Imaging.ImageFormat.Png;
        }
        
        private void btnFGif_Checked(object sender, System.Windows.RoutedEventArgs e) {
            this.saveFormat = System.Drawing.Imaging.ImageFormat.Gif;
        }
        
        /// <summary>
        /// A left click opens the button's context menu, which normally opens only on a right
        /// click.
        /// </summary>
        private void btnJpgQulity_Click(object sender, System.Windows.RoutedEventArgs e) {
            (sender as System.Windows.Controls.Button).ContextMenu.IsOpen = true;
        }
        
        private void sliderJpgQ_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            switch (e.PropertyName) {
                case "Value":
                    // The cast drops the fraction, so a slider value of 87.9 gives a quality of
                    // 87.
                    this.videoProperty.JpgQuality = (int)(sender as SliderEllipse).Value;
                    break;

                default:
                    break;
            }
        }
        
        /// <summary>
        /// Each colour mode keeps its own parameters. The settings of the outgoing mode are saved
        /// before colorMode changes; saving after the change would store them under the new mode.
        /// The library is switched next, and the new mode's settings are loaded last. Nothing
        /// happens without a camera.
        /// </summary>
        private void radioBinary_Checked(object sender, System.Windows.RoutedEventArgs e) {
            if (this.hasCam) {
                SaveColorParameter(videoProperty.colorMode);
                this.videoProperty.colorMode = Videoenum.ColorMode.Binary;
                LightDXDLL.SetVideoColorMode(this.hldxPtr, this.videoProperty.colorMode);
                LoadColorParameter(videoProperty.colorMode);
            }
        }
        
        private void radioGray_Checked(object sender, System.Windows.RoutedEventArgs e) {
            if (this.hasCam) {
                SaveColorParameter(videoProperty.colorMode);
                this.videoProperty.colorMode = Videoenum.ColorMode.Monochrome;
                LightDXDLL.SetVideoColorMode(this.hldxPtr, this.videoProperty.colorMode);
                LoadColorParameter(videoProperty.colorMode);
            }
        }
        
        private void radioColor_Checked(object sender, System.Windows.RoutedEventArgs e) {
            if (this.hasCam) {
                SaveColorParameter(videoProperty.colorMode);
                this.videoProperty.colorMode = Videoenum.ColorMode.Color;
                LightDXDLL.SetVideoColorMode(this.hldxPtr, this.videoProperty.colorMode);
                LoadColorParameter(videoProperty.colorMode);
            }
        }
        
        private void btnBinarySet_Checked(object sender, System.Windows.RoutedEventArgs e) {
            (this.panelBinary.Resources["show"] as Storyboard).Begin();
        }
        
        private void btnBinarySet_Unchecked(object sender, System.Windows.RoutedEventArgs e) {
            (this.panelBinary.Resources["hide"] as Storyboard).Begin();
        }
        
        /// <summary>
        /// Value1 sets the low threshold and Value2 the high one; the casts drop any fraction
        /// before the values reach the library.
        /// </summary>
        private void sliderThreshold_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            SliderTwoEllipse slider = sender as SliderTwoEllipse;
            switch (e.PropertyName) {
                case "Value1":
                    LightDXDLL.SetThresholdLow(hldxPtr, (int)slider.Value1);
                    break;
                case "Value2":
                    LightDXDLL.SetThresholdHigh(hldxPtr, (int)slider.Value2);
                    break;
                default:
                    break;
            }
        }
        
        /// <summary>
        /// Only "Value" changes are passed on, as whole numbers, for the horizontal shade-removal
        /// window.
        /// </summary>
        private void sliderShadowX_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            switch (e.PropertyName) {
                case "Value":
                    LightDXDLL.SetShadeRemovalWindowX(hldxPtr, (int)(sender as SliderEllipse).Value);
                    break;
                default:
                    break;
            }
        }
        
        private void sliderShadowY_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            switch (e.PropertyName) {
                case "Value":
                    LightDXDLL.SetShadeRemovalWindowY(hldxPtr, (int)(sender as SliderEllipse).Value);
                    break;
                default:
                    break;
            }
        }
        
        /// <summary>
        /// The clean rate is passed as a float, so fractional slider values are kept.
        /// </summary>
        private void sliderClenRate_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            switch (e.PropertyName) {
                case "Value":
                    LightDXDLL.SetCopierClean(hldxPtr, (float)(sender as SliderEllipse).Value);
                    break;
                default:
                    break;
            }
        }
        
        /// <summary>
        /// Refreshes the file name preview whenever the naming pattern changes.
        /// </summary>
        private void comboFileName_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            UpdateFileNameExample();
        }
        
        /// <summary>
        /// The first invalid file-name character shows one message and resets the text to "Image".
        /// </summary>
        private void textBoxFile_LostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e) {
            bool valid = true;
            foreach (char ch in Path.GetInvalidFileNameChars()) {
                if (this.textBoxFile.Text.Contains(ch)) {
                    valid = false;
                    MessageBox.Show(this.FindResource("v_msgFileName") as string);
                    break;
                }
            }

            if (!valid) {
                this.textBoxFile.Text = "Image";
            }

            // The preview is updated whether or not the text was reset.
            UpdateFileNameExample();
        }
    }
}

#pragma warning restore 1591
