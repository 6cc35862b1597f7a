/*
 * Handles the options side of the capture window: how new files are named, how a video source is
 * opened, and how the processing toggles are applied to the native LightDXDLL engine through the
 * shared handle hldxPtr. When a source is selected, the engine handle is rebuilt and every saved
 * setting (size, FOV, DPI, colour, deskew, perspective) is pushed back onto it in a fixed order.
 * The other handlers either flip single engine switches on that handle, keep pairs of options
 * mutually exclusive, or drive two custom horizontal scrollbars and the FTP and delete panels.
 * camConfig, videoProperty and the photo and video lists are shared with the rest of the partial
 * class.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using MODI;
using PelroLor.Tools;

namespace PelroLor
{
    public partial class VideoChannel
    {
        /// <summary>
        /// Shows a sample of the next file name: the prefix from textBoxFile followed by 1 padded
        /// to the digit count chosen in comboFileNameFigure. Index 0, and any index outside 1–5
        /// such as -1 when nothing is selected, falls to the unpadded default.
        /// </summary>
        private void UpdateFileNameExample()
        {
            switch (comboFileNameFigure.SelectedIndex)
            {
                default:
                    textFileNameExample.Text = $"{textBoxFile.Text}1";
                    break;
                case 1:
                    textFileNameExample.Text = $"{textBoxFile.Text}01";
                    break;
                case 2:
                    textFileNameExample.Text = $"{textBoxFile.Text}001";
                    break;
                case 3:
                    textFileNameExample.Text = $"{textBoxFile.Text}0001";
                    break;
                case 4:
                    textFileNameExample.Text = $"{textBoxFile.Text}00001";
                    break;
                case 5:
                    textFileNameExample.Text = $"{textBoxFile.Text}000001";
                    break;
            }
        }

        public string GetNewFileName()
        {
            // Uses the window's current save format, so callers that do not pick a format get the
            // same extension as a normal grab.
            return GetNewFileName(SaveFormatExtension);
        }
        /// <summary>
        /// The numbering starts after the gallery count, so the first candidate is count + 1.
        /// Without a gallery, number starts at 1 and the first candidate is always number 2. For example,
        /// with prefix "Doc", three padded digits and four photos, it tries Doc005 first, then
        /// Doc006 if that file exists.
        /// </summary>
        public string GetNewFileName(string formatExt)
        {
            // The folder is created first (no error if it already exists) so the File.Exists
            // checks below run against a real directory.
            Directory.CreateDirectory(FolderPath);
            var basePath = Path.Combine(FolderPath, textBoxFile.Text);

            string candidate;
            // number is pre-incremented at the top of the loop, so this is one less than the first
            // number tried.
            var number = enableGallery ? listPhotoData.Count : 1;
            // The Tag of the selected digit option is the largest number that padding can hold; 0
            // means no cap.
            var limit = Convert.ToInt32(((TextBlock)comboFileNameFigure.SelectedItem).Tag);
            var figureIndex = comboFileNameFigure.SelectedIndex;

            do
            {
                number++;
                // Once number passes the cap, padding is dropped for this and every later
                // candidate, because figureIndex is never set back. For example, with limit 999
                // and three digits, 999 gives Doc999 and 1000 gives Doc1000, not a truncated
                // value.
                if (limit != 0 && number > limit) figureIndex = 0;

                // The same index-to-padding map as UpdateFileNameExample, so the preview and the
                // real name agree while under the cap.
                switch (figureIndex)
                {
                    default:
                        candidate = $"{basePath}{number}{formatExt}";
                        break;
                    case 1:
                        candidate = $"{basePath}{number:00}{formatExt}";
                        break;
                    case 2:
                        candidate = $"{basePath}{number:000}{formatExt}";
                        break;
                    case 3:
                        candidate = $"{basePath}{number:0000}{formatExt}";
                        break;
                    case 4:
                        candidate = $"{basePath}{number:00000}{formatExt}";
                        break;
                    case 5:
                        candidate = $"{basePath}{number:000000}{formatExt}";
                        break;
                }

            } while (File.Exists(candidate));
            // The loop stops at the first name not found on disk, so existing files are never
            // overwritten, but gaps in the numbering are not reused.
            return candidate;
        }






        /// <summary>
        /// Switches the live source. Controls that act on the engine are disabled first and
        /// re-enabled only at the end, so the user cannot press them while hldxPtr is being
        /// replaced. The order matters: the source size must be known before rotation, source
        /// rectangle, FOV and DPI are applied, and the colour mode must be set before its sharpen
        /// values are loaded.
        /// </summary>
        private void comboSrc_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            btnGrab.IsEnabled = false;
            btnGrabs.IsEnabled = false;
            colorModeBox.IsEnabled = false;
            btnParameter.IsEnabled = false;
            btnEnhance.IsEnabled = false;
            groupBook.IsEnabled = false;
            btnResolution.IsEnabled = false;
            btnPerspective.IsEnabled = false;
            checkPerspective.IsChecked = false;
            checkPerspective.IsEnabled = false;
            btnAdjustFov.IsEnabled = false;

            // The selected combo position is passed to the engine as the resolution index for both
            // device types below.
            videoProperty.resIndex = comboSrc.SelectedIndex;

            // The previous camera is shut down before a new engine instance is created and stored
            // in hldxPtr.
            DeactivateCam();

            if (videoProperty.deviceType == VideoProperty.DeviceType.NICapUSB)
            {
                hldxPtr = LightDXDLL.InitLightDX();
                LightDXDLL.AD_SetupParentWindow(hldxPtr, winForm.UseHandle);
                // The numeric arguments are passed unchanged to the native call.
                LightDXDLL.AD_SelectNICapSrc(hldxPtr, 0x1A3C, 0x100, videoProperty.pipes, 0, videoProperty.resIndex);

                var height = 0;

                LightDXDLL.AD_VideoLoopCommand(hldxPtr, 0x4, 0x0);
                // A zero height after this query is taken to mean no camera answered, and the rest
                // of this branch is skipped.
                LightDXDLL.AD_VideoLoopCommand(hldxPtr, 0xA, out height);

                hasCam = height != 0;

                if (hasCam) LightDXDLL.AD_VideoLoopCommand(hldxPtr, 0, 0);
            }
            else
            {
                hldxPtr = LightDXDLL.InitLightDX();
                LightDXDLL.AD_SetupParentWindow(hldxPtr, winForm.UseHandle);

                // Without a vendor and product id the device is opened by its index in the
                // DirectShow list; with both ids it is opened by those ids. Either call returns
                // non-zero on success.
                if (videoProperty.pID == string.Empty || videoProperty.vID == string.Empty)
                    hasCam = LightDXDLL.AD_SetupDShowVideo(hldxPtr, videoProperty.camIndex, videoProperty.resIndex, videoProperty.pipes) != 0;
                else
                    hasCam = LightDXDLL.AD_SelectDShowSrc(hldxPtr, videoProperty.vID, videoProperty.pID, videoProperty.pipes, 0, videoProperty.resIndex) != 0;

                LightDXDLL.StartPreview(hldxPtr);
            }

            // The canvas is given the new handle before any drawing-related settings below use it.
            winCanvas.SetHandle(hldxPtr);

            var left = 0;
            var right = 0;
            var top = 0;
            var bottom = 0;
            // When a camera opened, this loop pumps messages until the source reports a non-zero
            // width and height. It has no time limit, so it keeps waiting for as long as the source
            // reports zero.
            while (hasCam && (bottom == 0 || right == 0))
            {
                LightDXDLL.AD_GetRcSrc(hldxPtr, ref top, ref left, ref bottom, ref right);
                System.Windows.Forms.Application.DoEvents();
            }

            // Width and height come from the reported rectangle. When no camera opened, the loop
            // above is skipped and the size is 0 by 0.
            videoProperty.SetVideoSize(right - left, bottom - top);

            RotateCam();
            UpdateSrcRect();


            LightDXDLL.AD_SetDPIMode(hldxPtr, videoProperty.dpiMode);
            // A stored FOV is reapplied only when both sides are non-zero; otherwise the engine
            // keeps its own default.
            if (videoProperty.fov.Height != 0 && videoProperty.fov.Width != 0)
            {
                videoProperty.SetFOV(videoProperty.fov.Width, videoProperty.fov.Height);
                LightDXDLL.SetCameraFOV(hldxPtr, (float)videoProperty.fov.Width, (float)videoProperty.fov.Height);
            }

            // The target DPI is reset to the source DPI on every switch, discarding any value
            // chosen for the previous source.
            videoProperty.dpi = videoProperty.srcDpi;
            textDPI.Text = videoProperty.dpi.ToString();
            LightDXDLL.SetTargetDPI(hldxPtr, (float)videoProperty.dpi);

            var resolution = videoProperty.GetResolution();
            // Resolution is shown rounded to whole pixels, for example 2591.6 by 1943.7 shows as
            // 2592 ╳ 1944.
            textResolution.Text = $"{resolution.Width:0} ╳ {resolution.Height:0}";

            LightDXDLL.SetVideoColorMode(hldxPtr, videoProperty.colorMode);
            // Restores the sharpen settings saved for the current colour mode onto the new engine
            // instance.
            LoadColorParameter(videoProperty.colorMode);

            ResetCamConfig();
            // Zoom, region of interest and pan are all reset to the full, unshifted frame before
            // SetScaling recomputes the view.
            videoProperty.Scale = 1;
            SetRoi(new Rect(0, 0, 1, 1));
            winCanvas.Shift = new Point(0, 0);
            SetScaling();

            // Annotation, and grabbing with annotations, are turned on only when App.Version is 3;
            // mouse interaction with annotations stays off in every case.
            LightDXDLL.AD_ANNOTATE_SetEnableGrabWithAnnotation(hldxPtr, App.Version == 3);
            LightDXDLL.AD_ANNOTATE_SetEnableAnnotate(hldxPtr, App.Version == 3);
            LightDXDLL.AD_ANNOTATE_SetDisableMouseInteraction(hldxPtr, true);
            if (checkDeskew.IsChecked == true) LightDXDLL.SetDeskewEnable(hldxPtr, true);
            // Perspective correction is restored from the four stored corner points, X then Y for
            // each, before it is switched on.
            if (btnPerspectiveI.IsChecked.Value || checkPerspective.IsChecked.Value)
            {
                LightDXDLL.AD_SetPerspectiveTransformParam(hldxPtr,
                    (float)videoProperty.pointsPerspective[0].X, (float)videoProperty.pointsPerspective[0].Y,
                    (float)videoProperty.pointsPerspective[1].X, (float)videoProperty.pointsPerspective[1].Y,
                    (float)videoProperty.pointsPerspective[2].X, (float)videoProperty.pointsPerspective[2].Y,
                    (float)videoProperty.pointsPerspective[3].X, (float)videoProperty.pointsPerspective[3].Y);

                LightDXDLL.AD_SetPerspectiveTransform(hldxPtr, true);
            }

            btnGrab.IsEnabled = true;
            btnGrabs.IsEnabled = true;
            colorModeBox.IsEnabled = true;
            btnParameter.IsEnabled = true;
            btnEnhance.IsEnabled = true;
            groupBook.IsEnabled = true;
            btnResolution.IsEnabled = true;
            btnPerspective.IsEnabled = true;
            checkPerspective.IsEnabled = true;
            btnAdjustFov.IsEnabled = true;

        }

        /// <summary>
        /// Opens the FOV calibration dialog, which receives videoProperty and the engine handle and
        /// writes its results back into videoProperty. The drawn rectangle and the region of
        /// interest are cleared first so calibration sees the whole frame.
        /// </summary>
        private void btnAdjustFov_Click(object sender, RoutedEventArgs e)
        {
            var win = new WinFovSet(videoProperty, hldxPtr);
            winCanvas.rectangle.Width = 0;
            winCanvas.rectangle.Height = 0;
            UpdateRoi(new Rect(0, 0, 1, 1));

            // Engine values and labels change only when the dialog returns true and both FOV sides
            // are non-zero; a cancelled dialog leaves the engine untouched.
            if (win.ShowDialog().Value && videoProperty.fov.Height != 0 && videoProperty.fov.Width != 0)
            {
                LightDXDLL.SetCameraFOV(hldxPtr, (float)videoProperty.fov.Width, (float)videoProperty.fov.Height);
                LightDXDLL.SetTargetDPI(hldxPtr, (float)videoProperty.dpi);

                var resolution = videoProperty.GetResolution();
                textDPI.Text = videoProperty.dpi.ToString();
                textResolution.Text = $"{resolution.Width:0} ╳ {resolution.Height:0}";
            }
        }

        /// <summary>
        /// Lets the user edit FOV and DPI in videoProperty. On OK both are pushed to the engine and
        /// the labels refreshed; unlike btnAdjustFov_Click, no zero check is made on the FOV here.
        /// </summary>
        private void btnResolution_Click(object sender, RoutedEventArgs e)
        {
            var win = new WinFOV(videoProperty);

            if (win.ShowDialog().Value)
            {
                LightDXDLL.SetCameraFOV(hldxPtr, (float)videoProperty.fov.Width, (float)videoProperty.fov.Height);
                LightDXDLL.SetTargetDPI(hldxPtr, (float)videoProperty.dpi);

                var resolution = videoProperty.GetResolution();
                textDPI.Text = videoProperty.dpi.ToString();
                textResolution.Text = $"{resolution.Width:0} ╳ {resolution.Height:0}";
            }
        }





        /// <summary>
        /// Copies the engine's current still-image sharpen values into camConfig under keys for the
        /// given colour mode, so each mode remembers its own settings. Monochrome and Binary have
        /// their own keys; every other mode is stored under the Color keys. The dynamic values are
        /// read but not saved.
        /// </summary>
        private void SaveColorParameter(int mode)
        {
            var sharpStill = 0;
            var sharpScaleStill = 0.0f;
            var sharpDynamic = 0;
            var sharpScaleDynamic = 0.0f;

            LightDXDLL.AD_GetImageEnhanceStill(hldxPtr, ref sharpStill, ref sharpScaleStill, ref sharpDynamic, ref sharpScaleDynamic);

            switch (mode)
            {
                default:
                    // Values are stored as text, for example 3 and 1.5f become "3" and "1.50".
                    // Both format and parse use the current culture, so LoadColorParameter reads
                    // them back the same way.
                    camConfig["SharpStill_Color"] = $"{sharpStill:0}";
                    camConfig["SharpScaleStill_Color"] = $"{sharpScaleStill:0.00}";
                    break;
                case Videoenum.ColorMode.Monochrome:
                    camConfig["SharpStill_Gray"] = $"{sharpStill:0}";
                    camConfig["SharpScaleStill_Gray"] = $"{sharpScaleStill:0.00}";
                    break;
                case Videoenum.ColorMode.Binary:
                    camConfig["SharpStill_Binary"] = $"{sharpStill:0}";
                    camConfig["SharpScaleStill_Binary"] = $"{sharpScaleStill:0.00}";
                    break;
            }
        }

        /// <summary>
        /// Reverse of SaveColorParameter: picks the key pair for the mode, Color unless Monochrome
        /// or Binary, and writes the stored still values to the engine.
        /// </summary>
        private void LoadColorParameter(int mode)
        {
            var sharpStillString = "SharpStill_Color";
            var sharpScaleStillString = "SharpScaleStill_Color";
            switch (mode)
            {
                case Videoenum.ColorMode.Monochrome:
                    sharpStillString = "SharpStill_Gray";
                    sharpScaleStillString = "SharpScaleStill_Gray";
                    break;
                case Videoenum.ColorMode.Binary:
                    sharpStillString = "SharpStill_Binary";
                    sharpScaleStillString = "SharpScaleStill_Binary";
                    break;
            }

            int sharpStill = 0, sharpDynamic = 0;
            float sharpScaleStill = 0f, sharpScaleDynamic = 0f;
            // The current values are read first so the dynamic pair is sent back unchanged; only
            // the still pair is replaced from camConfig.
            LightDXDLL.AD_GetImageEnhanceStill(hldxPtr, ref sharpStill, ref sharpScaleStill, ref sharpDynamic, ref sharpScaleDynamic);
            // Convert.ToInt16 throws if the stored text is not a whole number within the short
            // range.
            sharpStill = Convert.ToInt16(camConfig[sharpStillString]);
            sharpScaleStill = Convert.ToSingle(camConfig[sharpScaleStillString]);
            LightDXDLL.AD_SetImageEnhanceStill(hldxPtr, sharpStill, sharpScaleStill, sharpDynamic,
                sharpScaleDynamic);
        }
        /// <summary>
        /// Drives a custom scrollbar: bar4 is the track and brick4 the thumb, both sized from
        /// scroll4. Thumb width is the visible fraction of the content times the track width, and
        /// its left edge is the scroll offset scaled the same way. For example, extent 1000,
        /// scrollable 600 and track 200 give a thumb of 400/1000 × 200 = 80 px; offset 300 puts it
        /// at 60 px. When everything fits, the track fades out.
        /// </summary>
        private void scroll4_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (scroll4.ScrollableWidth > 0)
            {
                bar4.BeginAnimation(OpacityProperty, AnimationFactory.ShowAnimationOpacity);

                brick4.Width = (scroll4.ExtentWidth - scroll4.ScrollableWidth) / scroll4.ExtentWidth * bar4.ActualWidth;
                Canvas.SetLeft(brick4, scroll4.HorizontalOffset / scroll4.ExtentWidth * bar4.ActualWidth);
            }
            else
            {
                bar4.BeginAnimation(OpacityProperty, AnimationFactory.HiddenAnimationOpacity);
            }
        }

        /// <summary>
        /// Handled stops the event from travelling further along its route, and capture keeps move
        /// events coming while the pointer leaves the thumb. Tag holds the last pointer X in track
        /// coordinates.
        /// </summary>
        private void brick4_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            brick4.CaptureMouse();
            brick4.Tag = e.GetPosition(bar4).X;
        }

        private void brick4_MouseMove(object sender, MouseEventArgs e)
        {
            if (!brick4.IsMouseCaptured) return;

            var p = e.GetPosition(bar4);
            // The pixel distance moved on the track is scaled up to content units by the inverse
            // of the thumb ratio. For example, 10 px on a 200 px track with extent 1000 scrolls 50
            // more.
            var offset = p.X - (double)brick4.Tag;
            offset = offset / bar4.ActualWidth * scroll4.ExtentWidth + scroll4.HorizontalOffset;
            scroll4.ScrollToHorizontalOffset(offset);
            // Tag is updated after each move so the next delta is measured from here, not from
            // where the drag began.
            brick4.Tag = e.GetPosition(bar4).X;
        }

        private void brick4_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            brick4.ReleaseMouseCapture();
        }

        /// <summary>
        /// Clicking the track pages right when the click lies to the right of the thumb's left
        /// edge, otherwise left.
        /// </summary>
        private void bar4_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;

            var clickPoint = e.GetPosition(bar4).X;
            if (clickPoint > Canvas.GetLeft(brick4))
            {
                scroll4.PageRight();
            }
            else
            {
                scroll4.PageLeft();
            }
        }

        /// <summary>
        /// Works in two modes. With btnDelete_v checked, only ticked videos are deleted, selection
        /// mode is left and the list is refreshed. Otherwise, after confirmation, every video file
        /// in the list is deleted and the movie data cleared. Entries whose file is already gone
        /// are skipped, not treated as errors.
        /// </summary>
        private void btnDeleteAll_v_Click(object sender, RoutedEventArgs e)
        {
            if (btnDelete_v.IsChecked.Value)
            {
                foreach (var item in listVideoData)
                {
                    if (item.IsChecked && File.Exists(item.filePath)) File.Delete(item.filePath);
                }
                btnDelete_v.IsChecked = false;
                MovieData.currentSelection = null;
                UpdateMovie();
            }
            else
            {
                var result = MessageBox.Show(FindResource("v_msgAllClear") as string, string.Empty, MessageBoxButton.OKCancel, MessageBoxImage.Warning);
                if (result.Equals(MessageBoxResult.OK))
                {
                    foreach (var item in listVideoData)
                    {
                        if (File.Exists(item.filePath)) File.Delete(item.filePath);
                    }
                    ClearMovieData();
                }
            }
        }

        /// <summary>
        /// Entering delete mode puts every video item into its choice state so the user can tick
        /// them; unchecking reverses it.
        /// </summary>
        private void btnDelete_v_Checked(object sender, RoutedEventArgs e)
        {
            foreach (var item in listVideoData)
            {
                item.ChoiceMode(true);
            }
        }

        private void btnDelete_v_Unchecked(object sender, RoutedEventArgs e)
        {
            foreach (var item in listVideoData)
            {
                item.ChoiceMode(false);
            }
        }






        /// <summary>
        /// True when a non-empty watermark is enabled or inversion is on. A checked watermark with
        /// empty text does not count.
        /// </summary>
        private bool HasImageProcessing
        {
            get
            {
                var hasProcessing = checkWatermark.IsChecked.Value && waterMarkProperty.TextContent != string.Empty;
                hasProcessing = hasProcessing || btnInvert.IsChecked.Value;
                return hasProcessing;
            }
        }

        /// <summary>
        /// Same thumb sizing as scroll4_ScrollChanged, applied to scroll5, bar5 and brick5.
        /// </summary>
        private void scroll5_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (scroll5.ScrollableWidth > 0)
            {
                bar5.BeginAnimation(OpacityProperty, AnimationFactory.ShowAnimationOpacity);

                brick5.Width = (scroll5.ExtentWidth - scroll5.ScrollableWidth) / scroll5.ExtentWidth * bar5.ActualWidth;
                Canvas.SetLeft(brick5, scroll5.HorizontalOffset / scroll5.ExtentWidth * bar5.ActualWidth);
            }
            else
            {
                bar5.BeginAnimation(OpacityProperty, AnimationFactory.HiddenAnimationOpacity);
            }
        }

        /// <summary>
        /// Same drag setup as brick4_MouseLeftButtonDown, for the second scrollbar.
        /// </summary>
        private void brick5_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            brick5.CaptureMouse();
            brick5.Tag = e.GetPosition(bar5).X;
        }

        /// <summary>
        /// Same incremental drag mapping as brick4_MouseMove.
        /// </summary>
        private void brick5_MouseMove(object sender, MouseEventArgs e)
        {
            if (!brick5.IsMouseCaptured) return;

            var p = e.GetPosition(bar5);
            var offset = p.X - (double)brick5.Tag;
            offset = offset / bar5.ActualWidth * scroll5.ExtentWidth + scroll5.HorizontalOffset;
            scroll5.ScrollToHorizontalOffset(offset);
            brick5.Tag = e.GetPosition(bar5).X;
        }

        /// <summary>
        /// Ends the drag started in brick5_MouseLeftButtonDown.
        /// </summary>
        private void brick5_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            brick5.ReleaseMouseCapture();
        }

        /// <summary>
        /// Same paging rule as bar4_MouseLeftButtonDown.
        /// </summary>
        private void bar5_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;

            var clickPoint = e.GetPosition(bar5).X;
            if (clickPoint > Canvas.GetLeft(brick5))
            {
                scroll5.PageRight();
            }
            else
            {
                scroll5.PageLeft();
            }
        }

        /// <summary>
        /// Single and multiple deskew exclude each other: checking this one unchecks
        /// checkMultiDeskew, and the reverse is done in checkMultiDeskew_Checked. Unchecking
        /// checkDeskew turns the engine's deskew off through checkDeskew_Unchecked.
        /// </summary>
        private void checkDeskew_Checked(object sender, RoutedEventArgs e)
        {
            if (checkMultiDeskew.IsChecked.Value == true) checkMultiDeskew.IsChecked = false;
            LightDXDLL.SetDeskewEnable(hldxPtr, true);
            // dsEffect marks the toolbar button of an active option; the matching Unchecked
            // handler clears it.
            btnDeskew.Effect = dsEffect;
        }

        private void checkDeskew_Unchecked(object sender, RoutedEventArgs e)
        {
            LightDXDLL.SetDeskewEnable(hldxPtr, false);
            btnDeskew.Effect = null;
        }

        private void checkPage_Checked(object sender, RoutedEventArgs e)
        {
            btnMerge.Effect = dsEffect;
        }

        private void checkPage_Unchecked(object sender, RoutedEventArgs e)
        {
            btnMerge.Effect = null;
        }

        private void checkFtpGrab_Checked(object sender, RoutedEventArgs e)
        {
            btnFtp.Effect = dsEffect;
        }

        private void checkFtpGrab_Unchecked(object sender, RoutedEventArgs e)
        {
            btnFtp.Effect = null;
        }

        /// <summary>
        /// Each deskew method item passes its own method number to the engine when selected.
        /// </summary>
        private void comboMethod0_Selected(object sender, RoutedEventArgs e)
        {
            LightDXDLL.AD_SetDeskewMethod(hldxPtr, 1);
        }

        private void comboMethod1_Selected(object sender, RoutedEventArgs e)
        {
            LightDXDLL.AD_SetDeskewMethod(hldxPtr, 2);
        }

        /// <summary>
        /// The selected item's Tag must spell a MiLANGUAGES member name exactly; if none matches,
        /// ModiTool.mLang keeps its previous language.
        /// </summary>
        private void comboOcrLang_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var item = comboOcrLang.SelectedItem as ListBoxItem;
            var tag = item.Tag.ToString();
            foreach (MiLANGUAGES lang in Enum.GetValues(typeof(MiLANGUAGES)))
            {
                if (tag == lang.ToString()) ModiTool.mLang = lang;
            }
        }

        /// <summary>
        /// OCR and barcode recognition exclude each other; each Checked handler unchecks the other
        /// option.
        /// </summary>
        private void checkOcr_Checked(object sender, RoutedEventArgs e)
        {
            if (checkBacode.IsChecked.Value == true) checkBacode.IsChecked = false;
            btnOcr.Effect = dsEffect;
        }

        private void checkOcr_Unchecked(object sender, RoutedEventArgs e)
        {
            btnOcr.Effect = null;
        }

        private void checkBacode_Checked(object sender, RoutedEventArgs e)
        {
            if (checkOcr.IsChecked.Value == true) checkOcr.IsChecked = false;
            btnBarcode.Effect = dsEffect;
        }

        private void checkBacode_Unchecked(object sender, RoutedEventArgs e)
        {
            btnBarcode.Effect = null;
        }

        private void btnDSnapshot_Checked(object sender, RoutedEventArgs e)
        {
            (sender as ToggleButton).Effect = dsEffect;
        }

        private void btnDSnapshot_Unchecked(object sender, RoutedEventArgs e)
        {
            (sender as ToggleButton).Effect = null;
        }

        /// <summary>
        /// When the snapshot toggle is disabled it is also unchecked, so it cannot stay active
        /// while the user cannot reach it.
        /// </summary>
        private void btnDSnapshot_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!btnDSnapshot.IsEnabled) (sender as ToggleButton).IsChecked = false;
        }

        /// <summary>
        /// Each settings toggle swaps its own group with panelImgPro; unchecking it, directly or by
        /// the group's OK button, brings the main panel back.
        /// </summary>
        private void btnSetDeskew_Checked(object sender, RoutedEventArgs e)
        {
            groupDeskew.Visibility = Visibility.Visible;
            panelImgPro.Visibility = Visibility.Collapsed;
        }

        private void btnSetDeskew_Unchecked(object sender, RoutedEventArgs e)
        {
            groupDeskew.Visibility = Visibility.Collapsed;
            panelImgPro.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// The dialog edits waterMarkProperty in place. On OK the watermark is switched on; on
        /// cancel the check state is left as it was.
        /// </summary>
        private void btnSetWatermark_Click(object sender, RoutedEventArgs e)
        {
            var win = new WinWatermark(waterMarkProperty);
            if (win.ShowDialog().Value) checkWatermark.IsChecked = true;
        }

        private void btnSetMerge_Checked(object sender, RoutedEventArgs e)
        {
            groupMerge.Visibility = Visibility.Visible;
            panelImgPro.Visibility = Visibility.Collapsed;
        }

        private void btnSetMerge_Unchecked(object sender, RoutedEventArgs e)
        {
            groupMerge.Visibility = Visibility.Collapsed;
            panelImgPro.Visibility = Visibility.Visible;
        }

        private void btnSetRecognition_Checked(object sender, RoutedEventArgs e)
        {
            groupRecognition.Visibility = Visibility.Visible;
            panelImgPro.Visibility = Visibility.Collapsed;
        }

        private void btnSetRecognition_Unchecked(object sender, RoutedEventArgs e)
        {
            groupRecognition.Visibility = Visibility.Collapsed;
            panelImgPro.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// The OK buttons only uncheck their toggle; the Unchecked handler then hides the group.
        /// </summary>
        private void btnMergeOk_Click(object sender, RoutedEventArgs e)
        {
            btnSetMerge.IsChecked = false;
        }

        private void btnRecognitionOk_Click(object sender, RoutedEventArgs e)
        {
            btnSetRecognition.IsChecked = false;
        }

        private void btnDeskewOk_Click(object sender, RoutedEventArgs e)
        {
            btnSetDeskew.IsChecked = false;
        }

        private void checkWatermark_Checked(object sender, RoutedEventArgs e)
        {
            checkWatermark.Effect = dsEffect;
        }

        private void checkWatermark_Unchecked(object sender, RoutedEventArgs e)
        {
            checkWatermark.Effect = null;
        }

        private void btnSetFtp_Checked(object sender, RoutedEventArgs e)
        {
            groupFtp.Visibility = Visibility.Visible;
            panelImgPro.Visibility = Visibility.Collapsed;
        }

        private void btnSetFtp_Unchecked(object sender, RoutedEventArgs e)
        {
            groupFtp.Visibility = Visibility.Collapsed;
            panelImgPro.Visibility = Visibility.Visible;
        }

        private void btnFtpOk_Click(object sender, RoutedEventArgs e)
        {
            btnSetFtp.IsChecked = false;
        }

        /// <summary>
        /// Return moves to the next address box and selects its first three characters, the most an
        /// octet holds; textIP0 is the last box, so its handler does nothing.
        /// </summary>
        private void textIP24_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    textIP16.Focus();
                    textIP16.Select(0, 3);
                    break;
            }
        }

        private void textIP16_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    textIP8.Focus();
                    textIP8.Select(0, 3);
                    break;
            }
        }

        private void textIP8_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    textIP0.Focus();
                    textIP0.Select(0, 3);
                    break;
            }
        }

        private void textIP0_KeyDown(object sender, KeyEventArgs e)
        {

        }

        /// <summary>
        /// Applies to every address box. Text that is not a whole number from 0 to 65535, including
        /// empty or negative input, throws and is replaced by "0"; values 256 to 65535 are clamped
        /// to "255". For example "300" becomes "255" and "-5" becomes "0".
        /// </summary>
        private void textIP_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            try
            {
                var number = Convert.ToUInt16((sender as TextBox).Text);
                if (number > 255) (sender as TextBox).Text = "255";
                if (number < 0) (sender as TextBox).Text = "0";
            }
            catch
            {
                (sender as TextBox).Text = "0";
            }
        }

        /// <summary>
        /// Any text that parses as a 16-bit unsigned number is kept; anything else resets the port
        /// to 21.
        /// </summary>
        private void textFtpPort_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            try
            {
                Convert.ToUInt16(textFtpPort.Text);
            }
            catch
            {
                textFtpPort.Text = "21";
            }
        }

        /// <summary>
        /// In host-name mode the host text is passed as typed; otherwise a URL is built from the
        /// address boxes and port, without the folder. The literal "Success" is replaced by its
        /// localized text and any other message is shown as returned.
        /// </summary>
        private void btnTestFtp_Click(object sender, RoutedEventArgs e)
        {
            string msg;
            if (radioFtpHost.IsChecked.Value)
            {
                msg = FtpTool.CheckConnection(textBoxHost.Text, textFtpAccount.Text, pwBoxFtp.Password);
            }
            else
            {
                msg = FtpTool.CheckConnection(GetFullFtpPath(false), textFtpAccount.Text, pwBoxFtp.Password);
            }

            if (msg.Equals("Success")) msg = FindResource("i_msgSuccess") as string;
            MessageBox.Show(msg);
        }

        private string GetFullFtpPath(bool includeFolder)
        {
            var sb = new System.Text.StringBuilder();
            sb.Append("ftp://");
            sb.Append(string.Format("{0}.{1}.{2}.{3}:{4}", textIP24.Text, textIP16.Text, textIP8.Text, textIP0.Text,
                textFtpPort.Text));
            if (includeFolder) sb.Append($"/{textFtpFolder.Text}");
            return sb.ToString();
        }

        /// <summary>
        /// grabAndView is the flag other code reads to open grabbed images in the viewer.
        /// </summary>
        private void btnGrabToViewer_Checked(object sender, RoutedEventArgs e)
        {
            grabAndView = true;
            btnGrabToViewer.Effect = dsEffect;
        }

        private void btnGrabToViewer_Unchecked(object sender, RoutedEventArgs e)
        {
            grabAndView = false;
            btnGrabToViewer.Effect = null;
        }

        private void btnInvert_Checked(object sender, RoutedEventArgs e)
        {
            btnInvert.Effect = dsEffect;
        }

        private void btnInvert_Unchecked(object sender, RoutedEventArgs e)
        {
            btnInvert.Effect = null;
        }

        /// <summary>
        /// Only switches the engine transform on or off; the corner points are not sent here, so
        /// the engine keeps the points it was last given.
        /// </summary>
        private void btnPerspectiveI_Checked(object sender, RoutedEventArgs e)
        {
            btnPerspectiveI.Effect = dsEffect;
            LightDXDLL.AD_SetPerspectiveTransform(hldxPtr, true);
        }

        private void btnPerspectiveI_Unchecked(object sender, RoutedEventArgs e)
        {
            btnPerspectiveI.Effect = null;
            LightDXDLL.AD_SetPerspectiveTransform(hldxPtr, false);
        }

        private void btnSetPerspective_Click(object sender, RoutedEventArgs e)
        {
            PerspectiveEnter();
        }

        private void btnMultiDeskewOk_Click(object sender, RoutedEventArgs e)
        {
            btnSetMultiDeskew.IsChecked = false;
        }

        private void btnSetMultiDeskew_Checked(object sender, RoutedEventArgs e)
        {
            groupMultiDeskew.Visibility = Visibility.Visible;
            panelImgPro.Visibility = Visibility.Collapsed;
        }

        private void btnSetMultiDeskew_Unchecked(object sender, RoutedEventArgs e)
        {
            groupMultiDeskew.Visibility = Visibility.Collapsed;
            panelImgPro.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Counterpart of checkDeskew_Checked: unchecking checkDeskew also turns the engine's
        /// single deskew off through its Unchecked handler.
        /// </summary>
        private void checkMultiDeskew_Checked(object sender, RoutedEventArgs e)
        {
            if (checkDeskew.IsChecked.Value == true) checkDeskew.IsChecked = false;
            btnMultiDeskew.Effect = dsEffect;
        }
        private void checkMultiDeskew_Unchecked(object sender, RoutedEventArgs e)
        {
            btnMultiDeskew.Effect = null;
        }





        /// <summary>
        /// Writes the paths of all photos, one per line in list order, to nicamPath, creating the
        /// file or replacing its contents.
        /// </summary>
        public void OutputFileList(string nicamPath)
        {
            var list = new List<string>();
            foreach (var item in listPhotoData)
            {
                list.Add(item.filePath);
            }
            File.WriteAllLines(nicamPath, list.ToArray());
        }
    }
}
