/*
 * Sets up and drives the camera view of the VideoChannel window. It fills a string dictionary of
 * camera settings with defaults and per-camera-type overrides, hands it to IniTool.LoadIni with an
 * INI path, then parses it and pushes the values to the LightDXDLL device handle hldxPtr. It also
 * hosts a WinForms form and a WinCanvas overlay that follow the borderHost element's size and
 * screen position, and keeps the ROI and scaling in videoProperty, the canvas and the device in
 * step. The grab handlers cover single, two-page, snapshot-mode and multi-deskew pictures for the
 * gallery, viewer and optional FTP upload, alongside timed grabbing and screen recording.
 * camConfig must be filled by InitialCamConfig before LoadCamConfig reads it, because a missing
 * key throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Shapes;

using System.Windows.Forms;

using RectangleF = System.Drawing.RectangleF;
using BitmapSource = System.Windows.Media.Imaging.BitmapSource;

namespace PelroLor
{
    /// <summary>
    /// VideoChannel.xaml 的互動邏輯
    /// </summary>
    /// 
    public partial class VideoChannel : Window
    {
        /// <summary>
        /// camPanel is left-to-right in both cases, and gridCtrl and tabControl always get opposite
        /// directions. For example, leftToRight = true gives gridCtrl RightToLeft and tabControl
        /// LeftToRight, and false swaps those two.
        /// </summary>
        public void ChangeFlowDirection(bool leftToRight)
        {
            if(leftToRight)
            {
                camPanel.FlowDirection = System.Windows.FlowDirection.LeftToRight;
                gridCtrl.FlowDirection = System.Windows.FlowDirection.RightToLeft;
                tabControl.FlowDirection = System.Windows.FlowDirection.LeftToRight;
            }
            else
            {
                camPanel.FlowDirection = System.Windows.FlowDirection.LeftToRight;
                gridCtrl.FlowDirection = System.Windows.FlowDirection.LeftToRight;
                tabControl.FlowDirection = System.Windows.FlowDirection.RightToLeft;
            }
        }

        // Image Enhancement For Real Time
        private void SetImageEnhance(
            bool enhance, 
            int hue, 
            int saturation, 
            float contrast, 
            int gain,
            float gamma,
            int sharp,
            float sharpScale,
            int smooth,
            float smoothSigma)
        {
            // Every entry maps to itself (LUT[0] = 0 … LUT[255] = 255), so the table handed to the
            // device leaves levels unchanged and only the numeric parameters shape the result.
            byte[] LUT = new byte[256];           
            for (int i = 0; i < 256; i++)
            {
                LUT[i] = (byte)i;
            }

            // The arguments are passed positionally in the order the DLL call declares them, so
            // reordering the method's parameters without also reordering this call would silently
            // feed values into the wrong settings.
            LightDXDLL.AD_SetImageEnhance(
                hldxPtr, 
                enhance, 
                hue, 
                saturation, 
                contrast, 
                gain, 
                gamma, 
                sharp, 
                sharpScale, 
                smooth,
                smoothSigma,
                LUT);
            // Colour-space enhancement is switched by the same enhance flag as the real-time
            // enhancement above, so turning Enhance off in camConfig disables both.
            LightDXDLL.AD_SetEnableColorSpaceEnhancement(hldxPtr, enhance, 2);
        }

        /// <summary>
        /// Builds camConfig from scratch: hard-coded defaults first, then the per-camera-type
        /// overrides from SetCamParameter, then the INI load for the current camType. Also sends
        /// the colour-correction matrix for that camera type to the device.
        /// </summary>
        private void InitialCamConfig()
        {
            // A fresh dictionary is needed because the Add calls below throw ArgumentException on
            // a key that already exists, so calling this method on a filled dictionary without
            // recreating it would fail.
            camConfig = new Dictionary<string, string>();
            
            // DPI and FOV
            camConfig.Add("DpiMode", "2");
            camConfig.Add("FOV_X", "30.60");
            camConfig.Add("FOV_Y", "22.95");
            camConfig.Add("DPI", "96");
            camConfig.Add("TargetDPI", "");
            
            // Image quality control
            camConfig.Add("Enhance", "0");
            camConfig.Add("Hue", "0");
            camConfig.Add("Saturation", "64");
            camConfig.Add("Contrast", "1");
            camConfig.Add("Gain", "0");
            camConfig.Add("Gamma", "0.8");

            camConfig.Add("Sharp", "1");
            camConfig.Add("SharpScale", "0.5");

            camConfig.Add("SharpStill", "2");
            camConfig.Add("SharpStill_Color", "0");
            camConfig.Add("SharpStill_Gray", "0");
            camConfig.Add("SharpStill_Binary", "2");

            camConfig.Add("SharpScaleStill", "0.5");
            camConfig.Add("SharpScaleStill_Color", "0.5");
            camConfig.Add("SharpScaleStill_Gray", "0.5");
            camConfig.Add("SharpScaleStill_Binary", "0.5");

            camConfig.Add("Smooth", "0");
            camConfig.Add("SmoothSigma", "0");

            camConfig.Add("SmoothStill", "0");
            camConfig.Add("SmoothSigmaStill", "0");

            camConfig.Add("ColorCorrection", "0");

            camConfig.Add("BinarizationMethod", "1");

            camConfig.Add("BilateralEnable", "0");
            camConfig.Add("Bilateral", "1");
            camConfig.Add("BilateralStillEnable", "0");
            camConfig.Add("BilateralStill", "60");

            camConfig.Add("MedianEnable", "0");
            camConfig.Add("Median", "3");
            camConfig.Add("MedianStillEnable", "0");
            camConfig.Add("MedianStill", "3");

            camConfig.Add("ThresholdL", "50");
            camConfig.Add("ThresholdH", "200");
            camConfig.Add("ShadowX", "25");
            camConfig.Add("ShadowY", "25");

            camConfig.Add("ClenRate", "0.9");
            // The matrix depends only on camType, not on any camConfig value, so its place among
            // the Add calls does not change what is sent to the device.
            SetColorCorrectionMatrix(videoProperty.camType);

            camConfig.Add("PerspectiveEnable", "0");
            camConfig.Add("PerspectivePoint1", "0.1,0.1");
            camConfig.Add("PerspectivePoint2", "0.9,0.1");
            camConfig.Add("PerspectivePoint3", "0.9,0.9");
            camConfig.Add("PerspectivePoint4", "0.1,0.9");
            camConfig.Add("JpgQuality", "70");

            // This must follow every Add: SetCamParameter writes through the indexer, which
            // creates missing keys, so a later Add of the same key would throw ArgumentException.
            SetCamParameter(videoProperty.camType);

            // The INI file is looked up under App.iniFolder by the CAM_INI name, and the camera
            // type is passed along with it.
            string camPath = System.IO.Path.Combine(App.iniFolder, CAM_INI);
            IniTool.LoadIni(videoProperty.camType, camConfig, camPath);
        }

        /// <summary>
        /// Writes the defaults back over the existing camConfig entries through the indexer, which
        /// adds any key that is missing. It then reapplies the per-type overrides and pushes the
        /// result to the device through LoadCamConfig.
        /// </summary>
        private void ResetCamConfig()
        {
            try
            {
                camConfig["DpiMode"] = "2";
                camConfig["FOV_X"] = "30.60";
                camConfig["FOV_Y"] = "22.95";
                camConfig["DPI"] = "96";
                camConfig["TargetDPI"] = "";

                // Image quality control
                camConfig["Enhance"] = "0";
                camConfig["Hue"] = "0";
                camConfig["Saturation"] = "64";
                camConfig["Contrast"] = "1";
                camConfig["Gain"] = "0";
                camConfig["Gamma"] = "0.8";

                camConfig["Sharp"] = "1";
                camConfig["SharpScale"] = "0.5";

                camConfig["SharpStill"] = "2";
                camConfig["SharpStill_Color"] = "0";
                camConfig["SharpStill_Gray"] = "0";
                camConfig["SharpStill_Binary"] = "2";

                camConfig["SharpScaleStill"] = "0.5";
                camConfig["SharpScaleStill_Color"] = "0.5";
                camConfig["SharpScaleStill_Gray"] = "0.5";
                camConfig["SharpScaleStill_Binary"] = "0.5";

                camConfig["Smooth"] = "0";
                camConfig["SmoothSigma"] = "0";

                camConfig["SmoothStill"] = "0";
                camConfig["SmoothSigmaStill"] = "0";

                camConfig["ColorCorrection"] = "0";

                camConfig["BinarizationMethod"] = "1";

                camConfig["BilateralEnable"] = "0";
                camConfig["Bilateral"] = "1";
                camConfig["BilateralStillEnable"] = "0";
                camConfig["BilateralStill"] = "60";

                camConfig["MedianEnable"] = "0";
                camConfig["Median"] = "3";
                camConfig["MedianStillEnable"] = "0";
                camConfig["MedianStill"] = "3";

                camConfig["ThresholdL"] = "50";
                camConfig["ThresholdH"] = "200";
                camConfig["ShadowX"] = "25";
                camConfig["ShadowY"] = "25";

                // ClenRate resets to 0.7 here, while InitialCamConfig starts it at 0.9. For the
                // camera types that SetCamParameter handles, both are replaced by 0.90 or 0.83.
                camConfig["ClenRate"] = "0.7";
                SetColorCorrectionMatrix(videoProperty.camType);

                camConfig["PerspectiveEnable"] = "0";
                camConfig["PerspectivePoint1"] = "0.1,0.1";
                camConfig["PerspectivePoint2"] = "0.9,0.1";
                camConfig["PerspectivePoint3"] = "0.9,0.9";
                camConfig["PerspectivePoint4"] = "0.1,0.9";

                camConfig["JpgQuality"] = "70";

                SetCamParameter(videoProperty.camType);            
            }
            catch (Exception ex)
            {
                // After an error the message is shown, but LoadCamConfig below still runs, so the
                // device gets whatever camConfig holds at that point.
                System.Windows.MessageBox.Show(ex.Message);
            }

            // Reset values only reach the device through this call. Changing camConfig alone
            // affects nothing until LoadCamConfig runs.
            LoadCamConfig();
        }

        /// <summary>
        /// Parses camConfig's strings and sends them to the device as real-time enhancement,
        /// still-image enhancement, colour correction, median, bilateral and binarization settings.
        /// </summary>
        private void LoadCamConfig()
        {
            // Any missing key or unparsable value throws on its Convert call, and the catch shows
            // the message. Every DLL call after that point is then skipped, so the device can be
            // left partly updated.
            try
            {               
                // Image quality control for real time video
                bool isEnhance = Convert.ToInt16(camConfig["Enhance"]) == 1;
                int hue = Convert.ToInt16(camConfig["Hue"]);
                int saturation = Convert.ToInt16(camConfig["Saturation"]);
                float contrast = Convert.ToSingle(camConfig["Contrast"]);
                int gain = Convert.ToInt16(camConfig["Gain"]);
                float gamma = Convert.ToSingle(camConfig["Gamma"]);
                int sharp = Convert.ToInt16(camConfig["Sharp"]);
                float sharpScale = Convert.ToSingle(camConfig["SharpScale"]);
                int sharpStill = Convert.ToInt16(camConfig["SharpStill"]);
                float sharpScaleStill = Convert.ToSingle(camConfig["SharpScaleStill"]);
                int smooth = Convert.ToInt16(camConfig["Smooth"]);
                float smoothSigma = Convert.ToSingle(camConfig["SmoothSigma"]);
                int smoothStill = Convert.ToInt16(camConfig["SmoothStill"]);
                float smoothSigmaStill = Convert.ToSingle(camConfig["SmoothSigmaStill"]);
                // Flags count as on only for the exact value 1. For example, "1" enables colour
                // correction, while "0" or "2" leave it off.
                bool colorCorrection = Convert.ToInt16(camConfig["ColorCorrection"]) == 1;
                                
                SetImageEnhance(
                    isEnhance,
                    hue,
                    saturation,
                    contrast,
                    gain,
                    gamma,
                    sharp,
                    sharpScale,
                    smooth,
                    smoothSigma);

                // Still-image sharpening and smoothing are sent separately from the real-time set,
                // so the live view and grabbed pictures can be tuned independently.
                LightDXDLL.AD_SetImageEnhanceStill(
                    hldxPtr,
                    sharpStill,         
                    sharpScaleStill,     
                    smoothStill,
                    smoothSigmaStill);
                LightDXDLL.AD_SetColorCorrectionEnabled(hldxPtr, colorCorrection);

                // As with the flags above, an enable value other than 1 disables the filter, but
                // its strength (Bilateral, Median) is still parsed and sent.
                bool isBilateralEnable = Convert.ToInt16(camConfig["BilateralEnable"]) == 1;
                bool isBilateralStillEnable = Convert.ToInt16(camConfig["BilateralStillEnable"]) == 1;
                int bilateral = Convert.ToInt16(camConfig["Bilateral"]);
                int bilateralStill = Convert.ToInt16(camConfig["BilateralStill"]);

                bool isMedianEnable = Convert.ToInt16(camConfig["MedianEnable"]) == 1;
                bool isMedianStillEnable = Convert.ToInt16(camConfig["MedianStillEnable"]) == 1;
                int median = Convert.ToInt16(camConfig["Median"]);
                int medianStill = Convert.ToInt16(camConfig["MedianStill"]);

                int binamethod = Convert.ToInt16(camConfig["BinarizationMethod"]);

                LightDXDLL.AD_SetImageEnhanceMedian(hldxPtr, isMedianEnable, median);
                LightDXDLL.AD_SetImageEnhanceMedianStill(hldxPtr, isMedianStillEnable, medianStill);
                LightDXDLL.AD_SetImageEnhanceBilateral(hldxPtr, isBilateralEnable, bilateral);
                LightDXDLL.AD_SetImageEnhanceBilateralStill(hldxPtr, isBilateralStillEnable, bilateralStill);
                // The binarization method is sent as the raw integer from camConfig, with no range
                // check on this side.
                LightDXDLL.SetBinarizationMethod(hldxPtr, binamethod);
            }
            catch (Exception ex) 
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }      

        /// <summary>
        /// Replaces selected camConfig values for recognised camera type strings. Each case touches
        /// only the keys it lists, so the others keep their defaults or earlier values, and an
        /// unrecognised type changes nothing.
        /// </summary>
        private void SetCamParameter(string camType)
        {
            switch (camType)
            {
                case "1a3c:010d": //nt5641
                    
                    camConfig["Enhance"] = "1";
                    camConfig["Saturation"] = "84";
                    camConfig["Contrast"] = "1.23";
                    camConfig["Gamma"] = "1.00";

                    camConfig["Sharp"] = "2";
                    camConfig["SharpScale"] = "0.15";

                    camConfig["SharpStill"] = "2";
                    camConfig["SharpStill_Color"] = "2";
                    camConfig["SharpStill_Gray"] = "0";
                    camConfig["SharpStill_Binary"] = "2";
                    camConfig["SharpScaleStill"] = "0.5";
                    camConfig["SharpScaleStill_Color"] = "0.15";
                    camConfig["SharpScaleStill_Gray"] = "0.5";
                    camConfig["SharpScaleStill_Binary"] = "0.5";

                    camConfig["SmoothStill"] = "1";
                    camConfig["ClenRate"] = "0.90";
                    break;

                case "1a3c:0140": //nt5641 non-glare
                    
                    camConfig["Enhance"] = "1";
                    camConfig["Saturation"] = "84";
                    camConfig["Contrast"] = "1.23";
                    camConfig["Gamma"] = "1.00";

                    camConfig["Sharp"] = "2";
                    camConfig["SharpScale"] = "0.15";

                    camConfig["SharpStill"] = "2";
                    camConfig["SharpStill_Color"] = "2";
                    camConfig["SharpStill_Gray"] = "0";
                    camConfig["SharpStill_Binary"] = "2";
                    camConfig["SharpScaleStill"] = "0.5";
                    camConfig["SharpScaleStill_Color"] = "0.5";
                    camConfig["SharpScaleStill_Gray"] = "0.5";
                    camConfig["SharpScaleStill_Binary"] = "0.5";

                    camConfig["SmoothStill"] = "1";
                    camConfig["ClenRate"] = "0.90";
                    break;

                // This type changes only a few keys, enabling colour correction and lowering
                // sharpening, so the remaining values come from the defaults.
                case "5642": //nt5641 white border version
                    
                    camConfig["Enhance"] = "1";
                    camConfig["ColorCorrection"] = "1";

                    camConfig["SharpScale"] = "0.1";
                    camConfig["SharpScaleStill"] = "0.1";

                    camConfig["Contrast"] = "1.17";

                    camConfig["ClenRate"] = "0.83";
                    break;

                // This type sets the most keys, including the thresholds, shadow offsets and
                // median values; the thresholds and shadow offsets are written with the same
                // numbers as the defaults.
                case "2c01": //nt5641 glare
                    
                    camConfig["Enhance"] = "1";
                    camConfig["Hue"] = "0";
                    camConfig["Saturation"] = "83";
                    camConfig["Contrast"] = "1.64";
                    camConfig["Gamma"] = "1.00";

                    camConfig["Sharp"] = "2";
                    camConfig["SharpScale"] = "0.15";

                    camConfig["SharpStill"] = "2";
                    camConfig["SharpStill_Color"] = "2";
                    camConfig["SharpStill_Gray"] = "3";
                    camConfig["SharpStill_Binary"] = "3";

                    camConfig["SharpScaleStill"] = "0.16";
                    camConfig["SharpScaleStill_Color"] = "0.16";
                    camConfig["SharpScaleStill_Gray"] = "0.1";
                    camConfig["SharpScaleStill_Binary"] = "0.1";

                    camConfig["Smooth"] = "0";
                    camConfig["SmoothSigma"] = "0.00";

                    camConfig["SmoothStill"] = "1";
                    camConfig["SmoothSigmaStill"] = "0.25";

                    camConfig["Median"] = "1";
                    camConfig["MedianStillEnable"] = "0";
                    camConfig["MedianStill"] = "1";

                    camConfig["ThresholdL"] = "50";
                    camConfig["ThresholdH"] = "200";
                    camConfig["ShadowX"] = "25";
                    camConfig["ShadowY"] = "25";

                    camConfig["ClenRate"] = "0.90";
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Sends a 12-value colour-correction matrix for the camera type. In both filled cases the
        /// 4th, 8th and 12th values stay 0.
        /// </summary>
        private void SetColorCorrectionMatrix(string camType)
        {
            float[] matrix = new float[12];

            switch (camType)
            {
                case "5642": //nt5641 white border version
                    matrix[0] = 1.153f;
                    matrix[1] = -0.490f;
                    matrix[2] = 0.171f;
                    matrix[3] = 0.0f;
                    matrix[4] = 0.097f;
                    matrix[5] = 0.746f;
                    matrix[6] = 0.034f;
                    matrix[7] = 0.0f;
                    matrix[8] = -0.013f;
                    matrix[9] = -0.385f;
                    matrix[10] = 1.328f;
                    matrix[11] = 0.0f;
                    break;

                case "2c01": //nt5641 glare
                    matrix[0] = 1.891f;
                    matrix[1] = -1.018f;
                    matrix[2] = 0.267f;
                    matrix[3] = 0.0f;
                    matrix[4] = -0.205f;
                    matrix[5] = 1.251f;
                    matrix[6] = 0.084f;
                    matrix[7] = 0.0f;
                    matrix[8] = 0.165f;
                    matrix[9] = -1.002f;
                    matrix[10] = 1.939f;
                    matrix[11] = 0.0f;                 
                    break;

                default:
                    break;
            }

            // The matrix is sent on every call, so for camera types without a case the array goes
            // to the device exactly as allocated, all zeros.
            LightDXDLL.AD_SetColorCorrectionMatrix(hldxPtr, matrix);
        }
   
        /// <summary>
        /// Creates the WinForms form that sits over borderHost, sizes it in scaled pixels, forwards
        /// its key presses and makes it a child of this WPF window.
        /// </summary>
        private void InitializedForm()
        {
            // The helper's Handle is IntPtr.Zero until the window's native handle exists, so this
            // must run after the window has been created for SetParent to get a real parent.
            WindowInteropHelper helper = new WindowInteropHelper(this);

            // Get top-left coordinate of border host relative to the window.
            System.Windows.Point pLeftTop = borderHost.TranslatePoint(new System.Windows.Point(), this);
            winForm = new WinForm();
            winForm.Location = new System.Drawing.Point((int)pLeftTop.X, (int)pLeftTop.Y);
            // The WPF size is multiplied by sDPI_x and sDPI_y to get the form size. For example, a
            // 400-unit-wide host with sDPI_x = 1.25 gives a 500-pixel-wide form.
            winForm.Width = (int)(borderHost.RenderSize.Width * sDPI_x);
            winForm.Height = (int)(borderHost.RenderSize.Height * sDPI_y);
            winForm.KeyDown += new System.Windows.Forms.KeyEventHandler(winForm_KeyDown);
            winForm.Show();

            // You may want to handle the size-changed event to update the form size
            borderHost.SizeChanged += new SizeChangedEventHandler(borderHost_SizeChanged);
            // Set parent handle
            SetParent(winForm.Handle, helper.Handle);
        }

        /// <summary>
        /// Converts the WinForms virtual-key code to a WPF Key and forwards it with the Ctrl, Alt
        /// and Shift states. Invoke throws if no handler has been assigned to DFormKeyDown.
        /// </summary>
        void winForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            System.Windows.Input.Key key = System.Windows.Input.KeyInterop.KeyFromVirtualKey(e.KeyValue);
            DFormKeyDown.Invoke(this, key, e.Control, e.Alt, e.Shift);
        }

        private void borderHost_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateFormSize();
        }

        /// <summary>
        /// Keeps the overlay canvas the same size as borderHost. It is subscribed in
        /// InitializeWinCanvas next to the form-size handler, so both follow every host resize.
        /// </summary>
        private void HostToWinCanvas_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            winCanvas.Width = e.NewSize.Width;
            winCanvas.Height = e.NewSize.Height;
        }

        private void Window_LocationChanged(object sender, EventArgs e)
        {
            UpdateMaskLocation();
        }

        /// <summary>
        /// Wires the WinCanvas overlay to this window. It sets the fit mode and ROI callback, sizes
        /// and positions the canvas on borderHost, and subscribes to state, location and visibility
        /// changes so the canvas keeps following the window. It then hands over the device handle
        /// and brush settings.
        /// </summary>
        private void InitializeWinCanvas()
        {
            winCanvas.fitMode = FitSetting;
            // Whenever the user changes the mask on the canvas, UpdateRoi receives the new
            // rectangle and forwards it to videoProperty and the device.
            winCanvas.UpdateMask = new WinCanvas.UpdateRoi(UpdateRoi);

            borderHost.SizeChanged += new SizeChangedEventHandler(HostToWinCanvas_SizeChanged);
            winCanvas.Width = borderHost.ActualWidth;
            winCanvas.Height = borderHost.ActualHeight;

            UpdateMaskLocation();
            this.StateChanged += new EventHandler(Window_StateChanged);
            this.LocationChanged += new EventHandler(Window_LocationChanged);
            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(Window_IsVisibleChanged);
            // The canvas gets the same device handle as the rest of this class, so its drawing and
            // the device settings act on one device session.
            winCanvas.SetHandle(hldxPtr);
            winCanvas.Owner = this;
            // The canvas is shown only when the window is already visible. Otherwise
            // Window_IsVisibleChanged shows it when the window appears.
            if (this.IsVisible) { winCanvas.Show(); }
                       
            winCanvas.BrushColor1 = brush1.Color;
            winCanvas.BrushColor2 = brush2.Color;
            winCanvas.DrawLength = 3.0;
        }

        /// <summary>
        /// PointToScreen returns device pixels, and dividing by sDPI_x and sDPI_y turns them back
        /// into the units the canvas is positioned in. For example, a screen X of 300 with sDPI_x =
        /// 1.5 places the canvas at X = 200.
        /// </summary>
        public void UpdateMaskLocation()
        {
            pHost.Location = borderHost.PointToScreen(new System.Windows.Point());
            pHost.X /= sDPI_x;
            pHost.Y /= sDPI_y;
            winCanvas.SetPosition(pHost.Location);
        }

        /// <summary>
        /// UpdateLayout forces a layout pass, so RenderSize reflects the new host size before it is
        /// scaled into form pixels.
        /// </summary>
        private void UpdateFormSize()
        {
            this.borderHost.UpdateLayout();
            winForm.Width = (int)(borderHost.RenderSize.Width * sDPI_x);
            winForm.Height = (int)(borderHost.RenderSize.Height * sDPI_y);
        }

        /// <summary>
        /// Canvas callback for a mask change. It stores the rectangle and sends it to the device
        /// only, without setting it back on the canvas, because the canvas is already where the
        /// rectangle came from.
        /// </summary>
        private void UpdateRoi(System.Windows.Rect rectRoi)
        {
            videoProperty.Mask = rectRoi;

            if (App.Version == 3)
            {
                LightDXDLL.AD_ANNOTATE_SetROIFloat(hldxPtr, (float)videoProperty.Mask.Left, (float)videoProperty.Mask.Top, (float)videoProperty.Mask.Right, (float)videoProperty.Mask.Bottom, 0.0f);
            }
            else
            {
                // Versions other than 3 send the rectangle as a mask with a fixed colour value and
                // 0.8, while version 3 sends it as an annotation ROI with float coordinates.
                LightDXDLL.AD_SetMaskRect(hldxPtr, videoProperty.Mask.Left, videoProperty.Mask.Top, videoProperty.Mask.Right, videoProperty.Mask.Bottom, 0x643200, 0.8);
            }
        }

        /// <summary>
        /// Sets the ROI from code. Unlike UpdateRoi, it also pushes the rectangle to the canvas
        /// with SetMaskRatio so the drawn mask matches, then sends it to the device the same way.
        /// </summary>
        private void SetRoi(System.Windows.Rect roi)
        {
            videoProperty.Mask = roi;
            winCanvas.SetMaskRatio(videoProperty.Mask);

            if (App.Version == 3)
            {
                LightDXDLL.AD_ANNOTATE_SetROIFloat(hldxPtr, (float)videoProperty.Mask.Left, (float)videoProperty.Mask.Top, (float)videoProperty.Mask.Right, (float)videoProperty.Mask.Bottom, 0.0f);
            }
            else
            {
                LightDXDLL.AD_SetMaskRect(hldxPtr, videoProperty.Mask.Left, videoProperty.Mask.Top, videoProperty.Mask.Right, videoProperty.Mask.Bottom, 0x643200, 0.8);
            }
        }

        /// <summary>
        /// Sends the same scale for both axes. A scale of 1.0 or below keeps the configured fit
        /// mode, and anything larger uses fit mode 0; for example, 0.5 uses FitSetting and 1.5 uses
        /// 0.
        /// </summary>
        private void SetScaling()
        {
            LightDXDLL.AD_ANNOTATE_SetScaling(hldxPtr, videoProperty.Scale, videoProperty.Scale);
            if (videoProperty.Scale <= 1.0)
            {
                LightDXDLL.AD_ANNOTATE_SetFitMode(hldxPtr, (int)FitSetting);
            }
            else
            {
                LightDXDLL.AD_ANNOTATE_SetFitMode(hldxPtr, 0);
            }
            winCanvas.Scaling =videoProperty.Scale;
            winCanvas.UpdateSize();
        }

        /// <summary>
        /// Same as SetScaling, except that FitSetting is used only for a scale of exactly 1.0, so
        /// 0.5 uses fit mode 0 here. It then updates the canvas through UpdateSizeMask instead of
        /// UpdateSize.
        /// </summary>
        private void SetScalingMask()
        {
            LightDXDLL.AD_ANNOTATE_SetScaling(hldxPtr, videoProperty.Scale, videoProperty.Scale);
            if (videoProperty.Scale == 1.0)
            {
                LightDXDLL.AD_ANNOTATE_SetFitMode(hldxPtr, (int)FitSetting);
            }
            else
            {
                LightDXDLL.AD_ANNOTATE_SetFitMode(hldxPtr, 0);
            }
            winCanvas.Scaling = videoProperty.Scale;
            winCanvas.UpdateSizeMask();
        }

        /// <summary>
        /// Tells the canvas the source frame size, swapping width and height for any rotation other
        /// than 0 or 180. Without a camera it does nothing.
        /// </summary>
        public void UpdateSrcRect()
        {
            if (!hasCam) { return; }

            winCanvas.SetSrcRect(videoProperty.VideoSrc.Size);
            // For example, a 1920×1080 source rotated by 90 is given to the canvas as 1080×1920.
            if (videoProperty.rotateAngle == 0 || videoProperty.rotateAngle == 180)
            {
                winCanvas.SetSrcRect(videoProperty.VideoSrc.Size);
            }
            else
            {
                winCanvas.SetSrcRect(videoProperty.VideoSrc.Height, videoProperty.VideoSrc.Width);
            }
        }

        private void Window_StateChanged(object sender, EventArgs e)
        {
            UpdateMaskLocation();
        }

        /// <summary>
        /// The canvas is a separate window owned by this one, so it is shown and hidden explicitly
        /// to match this window's visibility.
        /// </summary>
        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.IsVisible)
            { winCanvas.Show(); }
            else { winCanvas.Hide(); }
        }

        /// <summary>
        /// Shows or hides the control grid and records the state in btnUI.Tag as 1 or 0, which the
        /// getter reads back.
        /// </summary>
        public bool DisplayUI
        {
            set
            {
                if (value)
                {
                    // Both branches negate the Y of the button's third point, so every assignment
                    // flips the arrow, whatever the value. Assigning the same value twice
                    // therefore flips it back.
                    btnUI.Points[2] = new System.Windows.Point(1.0, -btnUI.Points[2].Y);
                    // A Height of NaN lets the grid size to its content, while 0 collapses it.
                    gridCtrl.Height = double.NaN;

                    btnUI.Tag = 1;
                }
                else
                {
                    btnUI.Points[2] = new System.Windows.Point(1.0, -btnUI.Points[2].Y);
                    gridCtrl.Height = 0;
                    btnUI.Tag = 0;
                }
            }
            get
            {
                // An unset (null) Tag converts to 0, so the UI counts as hidden until it has been
                // set once.
                int ui = Convert.ToInt16(btnUI.Tag);

                return ui == 1;
            }
        }

        /// <summary>
        /// Flattens the shadow to show a press and captures the mouse, so the release is delivered
        /// to this button even if the pointer has moved away.
        /// </summary>
        private void btnUI_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            btnUiEffect.ShadowDepth = 0;

            btnUI.CaptureMouse();
            e.Handled = true;
        }

        /// <summary>
        /// Toggles the UI only when the capture is released over the button, so dragging off the
        /// button before letting go cancels the click. The shadow is restored in either case.
        /// </summary>
        private void btnUI_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (btnUI.IsMouseCaptured)
            {
                btnUI.ReleaseMouseCapture();
                if (btnUI.IsMouseOver)
                {
                    DisplayUI = !DisplayUI;
                }
                btnUiEffect.ShadowDepth = 1;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Takes a picture in one of three modes: a direct snapshot when btnDSnapshot is enabled
        /// and checked, otherwise multi-deskew when checkMultiDeskew is checked, otherwise a normal
        /// grab of one page, or two pages when checkPage is checked. The grab button stays disabled
        /// for the whole handler and is re-enabled on each exit path.
        /// </summary>
        public void btnGrabImage_Click(object sender, RoutedEventArgs e)
        {
            btnGrab.IsEnabled = false;

            // Snapshot mode stores the image in the gallery and optionally opens it in the viewer
            // and uploads it. With the gallery off, it can only go to the viewer.
            if(btnDSnapshot.IsEnabled && (bool)btnDSnapshot.IsChecked)
            {
                System.Drawing.Image image = DSnapshot(true);
                if (image != null)
                {
                    if (enableGallery)
                    {
                        string path = GetNewFileName();
                        AddPhotoData(path, image);
                        scroll3.ScrollToRightEnd();
                        if (grabAndView) { GrabToViewer(image, false, path); }

                        if ((bool)checkFtpGrab.IsChecked)
                        {
                            WinProcessing win;
                            // The upload goes to the host text when radioFtpHost is checked, and
                            // otherwise to the folder from GetFullFtpPath(true). Account and
                            // password are passed either way.
                            if ((bool)radioFtpHost.IsChecked)
                            {
                                win = new WinProcessing(textBoxHost.Text, path, textFtpAccount.Text, pwBoxFtp.Password);
                            }
                            else
                            {
                                string localFolder = GetFullFtpPath(true);
                                win = new WinProcessing(localFolder, path, textFtpAccount.Text, pwBoxFtp.Password);
                            }
                            win.ShowDialog();
                            winCanvas.ShowMessage(WinProcessing.dialogResultMsg);
                        }
                    }
                    else
                    {
                        if (grabAndView) { GrabToViewer(image, false, string.Empty); }
                    }
                }
                btnGrab.IsEnabled = true;
            }
            else if ((bool)checkMultiDeskew.IsChecked)
            {
                // Deskew output is collected in a dedicated temp subfolder, so every file found
                // there afterwards can be treated as a result.
                string saveFolder = System.IO.Path.GetTempPath();
                saveFolder = System.IO.Path.Combine(saveFolder, "DeskewTempFolder");
                if (!System.IO.Directory.Exists(saveFolder))
                {
                    System.IO.Directory.CreateDirectory(saveFolder);
                }
                string savePath = System.IO.Path.Combine(saveFolder, "source.jpg");
                savePath = System.IO.Path.ChangeExtension(savePath, SaveFormatExtension);
                // The device writes the picture to savePath. If no file appears, the grab ends
                // here with the button re-enabled.
                LightDXDLL.TakePicture(hldxPtr, savePath);
                if (!System.IO.File.Exists(savePath))
                {
                    btnGrab.IsEnabled = true;
                    return;
                }

                // The combo box's selected index is passed to HoughDeskew directly as its count
                // argument.
                int qty = cbMultiDeskew.SelectedIndex;
                ImageTool.HoughDeskew(savePath, saveFolder, qty);

                System.IO.DirectoryInfo dirInfo = new DirectoryInfo(saveFolder);
                // The source file is deleted before listing, so only the deskew outputs are moved
                // into the gallery.
                File.Delete(savePath);

                List<string> deskewList = new List<string>();
                // Each output is moved to a new gallery filename with the current save extension,
                // and the new paths are kept in order for the gallery, viewer and upload.
                foreach (System.IO.FileInfo fileInfo in dirInfo.GetFiles())
                {
                    string fileName = GetNewFileName(SaveFormatExtension);
                    fileInfo.MoveTo(fileName);
                    deskewList.Add(fileName);
                }
                // Recursive delete removes the temp folder together with anything still left in
                // it, so the next multi-deskew starts with an empty folder.
                dirInfo.Delete(true);

                foreach (string path in deskewList)
                {
                    AddPhotoData(path);
                }
                RefreshLabelSelect();
                scroll3.ScrollToRightEnd();
                if (grabAndView){ ViewImages(deskewList.ToArray()); }

                // FTP Upload
                if ((bool)checkFtpGrab.IsChecked)
                {
                    foreach (string path in deskewList)
                    {
                        WinProcessing win;
                        if ((bool)radioFtpHost.IsChecked)
                        {
                            win = new WinProcessing(textBoxHost.Text, path, textFtpAccount.Text, pwBoxFtp.Password);
                        }
                        else
                        {
                            string localFolder = GetFullFtpPath(true);
                            win = new WinProcessing(localFolder, path, textFtpAccount.Text, pwBoxFtp.Password);
                        }
                        // Uploads stop at the first failed dialog, so later files are skipped
                        // after a failure.
                        bool ftpUploaded = (bool)win.ShowDialog();
                        if (!ftpUploaded) { break; }
                    }

                    // A single message is shown after the loop, using the result text left by the
                    // last upload dialog.
                    winCanvas.ShowMessage(WinProcessing.dialogResultMsg);
                }
            }
            else
            {
                int grabQty = 0;

                // Two images are needed only when pages are merged. For example, checkPage on
                // gives qty = 2 and one confirmation dialog for the second page.
                bool mergePage = (bool)checkPage.IsChecked;
                int qty = mergePage ? 2 : 1;
                System.Drawing.Image[] imagesDisp = new System.Drawing.Image[qty];

                imagesDisp[0] = TakePicture();
                grabQty++;
                if (imagesDisp[0] == null)
                {
                    btnGrab.IsEnabled = true;
                    return;
                }                

                // Each confirmation takes one more picture. A cancel lowers qty instead, so with
                // qty = 2 a cancel ends the loop with grabQty = 1 and imagesDisp[1] still null,
                // which the check below turns into an abort.
                while (grabQty < qty)
                {
                    WinSnapshot ws = new WinSnapshot();
                    bool confirmed = (bool)ws.ShowDialog();
                    if (confirmed)
                    {
                        imagesDisp[grabQty] = TakePicture();
                        grabQty++;
                    }
                    else { qty--; }
                }

                // Any null image ends the grab here and re-enables the button. Images already
                // taken are disposed on this path.
                foreach (System.Drawing.Image image in imagesDisp)
                {
                    if (image == null)
                    {
                        System.Windows.MessageBox.Show("TakePictureDisp is null");
                        btnGrab.IsEnabled = true;
                        foreach (System.Drawing.Image taken in imagesDisp) { if (taken != null) taken.Dispose(); }
                        return;
                    }
                }

                // Only imagesDisp[0] is passed on to the gallery and viewer after the merge call.
                if ((bool)checkPage.IsChecked && qty > 1)
                {
                    bool horizontalLeft2Right = (bool)radioHor.IsChecked;
                    ImageTool.MergeImage(imagesDisp, horizontalLeft2Right);
                }

                if (enableGallery)
                {
                    string fileName = GetNewFileName();
                    PhotoData data = AddPhotoData(fileName, imagesDisp[0]);
                    // A null PhotoData means the picture was not added to the gallery, so the grab
                    // stops here and all images are released.
                    if (data == null)
                    {
                        btnGrab.IsEnabled = true;
                        foreach (System.Drawing.Image image in imagesDisp) { image.Dispose(); }
                        return;
                    }
                    data.Select();
                    RefreshLabelSelect();
                    scroll3.ScrollToRightEnd();

                    if (grabAndView) 
                    {
                        GrabToViewer(imagesDisp[0], !(bool)checkActivateViewer.IsChecked, fileName);

                        // Recognition runs only when the picture is opened in the viewer, and OCR
                        // takes precedence over barcode reading when both boxes are checked.
                        if ((bool)checkOcr.IsChecked)
                        {
                            DoOcrFromFile(fileName);
                        }
                        else if ((bool)checkBacode.IsChecked)
                        {
                            DoBarcodeFromFile(data, fileName);
                        }
                    }

                    // FTP Upload
                    if ((bool)checkFtpGrab.IsChecked)
                    {
                        
                        WinProcessing win;
                        if ((bool)radioFtpHost.IsChecked)
                        {
                            win = new WinProcessing(textBoxHost.Text, data.filePath, textFtpAccount.Text, pwBoxFtp.Password);
                        }
                        else
                        {
                            string localFolder = GetFullFtpPath(true);
                            win = new WinProcessing(localFolder, data.filePath, textFtpAccount.Text, pwBoxFtp.Password);
                        }

                        // A successful upload shows msgUploadOk, and a failed one shows the
                        // dialog's own result text.
                        if ((bool)win.ShowDialog())
                        {
                            winCanvas.ShowMessage(msgUploadOk);
                        }
                        else
                        {
                            winCanvas.ShowMessage(WinProcessing.dialogResultMsg);
                        }
                    }
                }
                else
                {
                    if (grabAndView) { GrabToViewer(imagesDisp[0], !(bool)checkActivateViewer.IsChecked, string.Empty); }
                }

                // Both the gallery path and the viewer-only path reach this point, so the images
                // are disposed here once they have been used.
                foreach (System.Drawing.Image image in imagesDisp) 
                { 
                    image.Dispose(); 
                }
            }

            btnGrab.IsEnabled = true;
        }

        /// <summary>
        /// Starts timed grabbing. It disables the single-grab, delete and book buttons, sets the
        /// video colour mode, builds the timer interval from the seconds box and swaps the button
        /// image to stop.
        /// </summary>
        private void btnGrabs_Checked(object sender, RoutedEventArgs e)
        {
            btnGrab.IsEnabled = false;
            btnDelete.IsEnabled = false;
            btnGrabBook.IsEnabled = false;

            LightDXDLL.SetVideoColorMode(hldxPtr, videoProperty.colorMode);

            int sec = 0;
            int min = 0;
            int hour = 0;

            // A non-numeric or out-of-range value is shown and leaves sec at 0, so it falls back to
            // 3 seconds below.
            try
            {
                // Convert.ToInt16 accepts only -32768 to 32767, so larger values throw and are
                // reported here.
                sec = Convert.ToInt16(textBoxTime.Text);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
            // grabInterval keeps the parsed seconds before the split and before the 3-second
            // fallback. An empty or zero box therefore leaves it at 0 while the timer runs every 3
            // seconds.
            videoProperty.grabInterval = sec;
            // The seconds from the text box are split into hours, minutes and seconds for the
            // TimeSpan. For example, 3725 gives 1 hour, 2 minutes, 5 seconds.
            min = sec / 60;
            if (min != 0)
            {
                sec -= min * 60;
                hour = min / 60;
                if (hour != 0)
                {
                    min -= hour * 60;
                }                   
            }
            // No positive part after the split means an empty, zero or negative interval, so it
            // falls back to 3 seconds and writes that back to the box. A TimeSpan of zero would
            // make the timer tick continuously, and a negative one is refused by the timer.
            if (sec <= 0 && min <= 0 && hour <= 0) { sec = 3; textBoxTime.Text = "3"; }
            
            // The TimeSpan is built from the split parts. A value of 90, for example, becomes 0
            // hours, 1 minute and 30 seconds.
            grabTimer.Interval = new TimeSpan(hour, min, sec);

            grabTimer.Start();

            btnGrabs.Content = btnGrabs.Resources["imageStop"];
        }

        /// <summary>
        /// Reverses btnGrabs_Checked: it re-enables the buttons, stops the timer and restores the
        /// grab image.
        /// </summary>
        private void btnGrabs_Unchecked(object sender, RoutedEventArgs e)
        {
            btnGrab.IsEnabled = true;
            btnDelete.IsEnabled = true;
            btnGrabBook.IsEnabled = true;
            grabTimer.Stop();
            btnGrabs.Content = btnGrabs.Resources["imageGrabs"];
        }

        /// <summary>
        /// Starts screen recording to a new numbered .wmv file in FolderPath, shows a timer window
        /// and highlights the button. If capture setup fails, everything is put back.
        /// </summary>
        private void btnRecord_Checked(object sender, RoutedEventArgs e)
        {
            // The button is disabled while setup runs, so a second click cannot toggle it before
            // capture has started or failed.
            btnRecord.IsEnabled = false;
            btnRecord.Content = btnRecord.Resources["stop"];
            btnRecord.ToolTip = this.FindResource("v_tipStop");

            winTimer = new WinTimer();
            winTimer.Show();
            
            DropShadowEffect effect = new DropShadowEffect();
            effect.Color = Colors.Gold;
            effect.ShadowDepth = 0;
            effect.BlurRadius = 15;
            btnRecord.Effect = effect;
            
            // Numbering starts at one past the video count and skips names already on disk. For
            // example, with 4 videos and an existing V00005.wmv, the recording goes to V00006.wmv.
            int index = listVideoData.Count + 1;
            do
            {
                recordPath = System.IO.Path.Combine(FolderPath, string.Format("V{0:00000}.wmv", index));
                index++;
            } while (System.IO.File.Exists(recordPath));

            // The folder is created before capture starts, because the recorder is given a path
            // inside it.
            if (!Directory.Exists(FolderPath))
            {
                Directory.CreateDirectory(FolderPath);
            }

            try
            {
                csHandle = new IntPtr();
                csHandle = CatchScreen.InitializeCatchScreen();
                CatchScreen.StartCaptureScreen(csHandle, 15, recordPath);
                // The recording path is kept in the button's Tag, and recordPath holds the same
                // value.
                btnRecord.Tag = recordPath;
            }
            catch (Exception ex)
            {
                // If capture setup threw, the button and timer are put back as before the click,
                // without running the stop handler, as nothing is recording.
                System.Windows.MessageBox.Show(ex.Message);
                System.Windows.Controls.Primitives.ToggleButton toggle = (System.Windows.Controls.Primitives.ToggleButton)sender;
                // Detaching the handler while clearing IsChecked stops that change from calling
                // btnRecord_Unchecked, and it is re-attached for later clicks.
                toggle.Unchecked -= btnRecord_Unchecked;
                toggle.IsChecked = false;
                toggle.Unchecked += btnRecord_Unchecked;
                btnRecord.Content = btnRecord.Resources["start"];
                btnRecord.ToolTip = this.FindResource("v_tipRecord");
                btnRecord.Effect = null;
                winTimer.Close();
                btnRecord.IsEnabled = true;
                return;
            }

            // recording is set only after capture has started without an exception, so a failed
            // start leaves it unchanged.
            recording = true;
            btnRecord.IsEnabled = true;

            return;
        }
    }

}
