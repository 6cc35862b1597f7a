/*
 * Runs one camera channel window on top of the native LightDX library. It loads the channel's
 * settings into fields and controls, opens the capture source, and pushes per-camera settings to
 * the library once the camera is up. It also writes the current enhancement settings back to an
 * INI section, and lists the images and .wmv files found in the channel folder. Startup runs in
 * order: ActivateCam creates hldxPtr and selects a source, then starts a background worker. The
 * worker's completion handler checks hasCam and only then calls OnActivateCam. OnActivateCam sets
 * camType, loads camConfig and attaches the control handlers last. Closing saves, cancels the
 * worker and calls DeactivateCam, which stops and releases the handle.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace PelroLor
{
  public partial class VideoChannel : Window
  {
    /// <summary>
    /// Pulls every enhancement value from the native library through ref locals and stores each as
    /// a string in camConfig. Ints use plain ToString, floats use two decimals and flags use
    /// "1"/"0". It then writes the whole dictionary to filename under the camType section. The
    /// local initial values are what get saved if a getter leaves its argument unchanged.
    /// </summary>
    private void SaveImageEnhance(string filename)
    {
      // Without a config dictionary there is nothing to fill, so no file is written.
      if (null == camConfig)
        return;

      // Receives the 256-entry lookup table from the getter; it is not copied into camConfig.
      byte[] TableLUT = new byte[256];

      bool bEnhance = false;
      int Hue = 0;
      int Saturation = 64;
      float Contrast = 1;
      int Gain = 0;
      float Gamma = 1;
      int Sharp = 2;
      float SharpScale = 0.25f;
      int Smooth = 0;
      float SmoothSigma = 0.0f;
      LightDXDLL.AD_GetImageEnhance(hldxPtr,
        ref bEnhance, ref Hue, ref Saturation, ref Contrast,
        ref Gain, ref Gamma, ref Sharp, ref SharpScale, ref Smooth, ref SmoothSigma, TableLUT);

      // Flags are stored as "1"/"0". OnActivateCam tests the stored strings against "1" or "0".
      camConfig["Enhance"] = bEnhance ? "1" : "0";
      camConfig["Hue"] = Hue.ToString();
      camConfig["Saturation"] = Saturation.ToString();
      // Two-decimal format, for example a Contrast of 1.234 is saved as "1.23" and 1 as "1.00".
      camConfig["Contrast"] = String.Format("{0:0.00}", Contrast);
      camConfig["Gain"] = Gain.ToString();
      camConfig["Gamma"] = String.Format("{0:0.00}", Gamma);
      camConfig["Sharp"] = Sharp.ToString();
      camConfig["SharpScale"] = String.Format("{0:0.00}", SharpScale);
      camConfig["Smooth"] = Smooth.ToString();
      camConfig["SmoothSigma"] = String.Format("{0:0.00}", SmoothSigma);

      // The still-image sharpen and smooth settings are kept apart from the video ones under keys
      // ending in "Still".
      int SharpStill = 2;
      float SharpScaleStill = 0.25f;
      int SmoothStill = 0;
      float SmoothSigmaStill = 0.0f;
      LightDXDLL.AD_GetImageEnhanceStill(hldxPtr, ref SharpStill, ref SharpScaleStill, ref SmoothStill, ref SmoothSigmaStill);
      camConfig["SharpStill"] = SharpStill.ToString();
      camConfig["SharpScaleStill"] = String.Format("{0:0.00}", SharpScaleStill);
      camConfig["SmoothStill"] = SmoothStill.ToString();
      camConfig["SmoothSigmaStill"] = String.Format("{0:0.00}", SmoothSigmaStill);

      bool bilEnableVideo = false;
      bool bilEnableStill = false;
      int bilSizeVideo = 60;
      int bilSizeStill = 60;
      bool medEnableVideo = false;
      bool medEnableStill = false;
      int medSizeVideo = 3;
      int medSizeStill = 3;

      // The binarization method is read as an int and saved under BinarizationMethod.
      int method = LightDXDLL.GetBinarizationMethod(hldxPtr);

      // Bilateral and median filters each have a video and a still variant, and each variant has
      // an enable flag and a size.
      LightDXDLL.AD_GetImageEnhanceBilateral(hldxPtr, ref bilEnableVideo, ref bilSizeVideo);
      LightDXDLL.AD_GetImageEnhanceBilateralStill(hldxPtr, ref bilEnableStill, ref bilSizeStill);
      LightDXDLL.AD_GetImageEnhanceMedian(hldxPtr, ref medEnableVideo, ref medSizeVideo);
      LightDXDLL.AD_GetImageEnhanceMedianStill(hldxPtr, ref medEnableStill, ref medSizeStill);

      camConfig["BilateralEnable"] = bilEnableVideo ? "1" : "0";
      camConfig["Bilateral"] = bilSizeVideo.ToString();
      camConfig["BilateralStillEnable"] = bilEnableStill ? "1" : "0";
      camConfig["BilateralStill"] = bilSizeStill.ToString();
      camConfig["MedianEnable"] = medEnableVideo ? "1" : "0";
      camConfig["Median"] = medSizeVideo.ToString();
      camConfig["MedianStillEnable"] = medEnableStill ? "1" : "0";
      camConfig["MedianStill"] = medSizeStill.ToString();
      camConfig["BinarizationMethod"] = method.ToString();

      // The color-correction state is saved under the ColorCorrection key.
      bool IsolateBackground = LightDXDLL.AD_GetColorCorrectionEnabled(hldxPtr);
      camConfig["ColorCorrection"] = IsolateBackground ? "1" : "0";

      // DPI values are rounded to whole numbers, for example 299.6 becomes "300".
      camConfig["DPI"] = String.Format("{0:0}", videoProperty.srcDpi);
      camConfig["TargetDPI"] = String.Format("{0:0}", videoProperty.dpi);
      camConfig["DpiMode"] = videoProperty.dpiMode.ToString();
      camConfig["FOV_X"] = videoProperty.fov.Width.ToString();
      camConfig["FOV_Y"] = videoProperty.fov.Height.ToString();

      // These values come from the sliders rather than the library, so the file holds what the
      // controls show. Value1 is the low threshold and Value2 the high one, the same pairing
      // OnActivateCam uses when restoring them.
      camConfig["ThresholdL"] = String.Format("{0:0}", sliderThreshold.Value1);
      camConfig["ThresholdH"] = String.Format("{0:0}", sliderThreshold.Value2);

      camConfig["ShadowX"] = String.Format("{0:0}", sliderShadowX.Value);
      camConfig["ShadowY"] = String.Format("{0:0}", sliderShadowY.Value);
      camConfig["ClenRate"] = String.Format("{0:0.00}", sliderClenRate.Value);

      camConfig["JpgQuality"] = videoProperty.JpgQuality.ToString();

      // Which control holds the perspective flag depends on App.Version. OnActivateCam restores
      // the flag into the same control.
      if (App.Version < 3)
        camConfig["PerspectiveEnable"] = btnPerspectiveI.IsChecked.Value ? "1" : "0";
      else
        camConfig["PerspectiveEnable"] = (checkPerspective.IsChecked.Value ? "1" : "0");
      // Each corner is saved as "x,y" with two decimals, for example (12.5, 40) becomes
      // "12.50,40.00". OnActivateCam splits it back on ','.
      camConfig["PerspectivePoint1"] = String.Format("{0:0.00},{1:0.00}",
        videoProperty.pointsPerspective[0].X, videoProperty.pointsPerspective[0].Y);
      camConfig["PerspectivePoint2"] = String.Format("{0:0.00},{1:0.00}",
        videoProperty.pointsPerspective[1].X, videoProperty.pointsPerspective[1].Y);
      camConfig["PerspectivePoint3"] = String.Format("{0:0.00},{1:0.00}",
        videoProperty.pointsPerspective[2].X, videoProperty.pointsPerspective[2].Y);
      camConfig["PerspectivePoint4"] = String.Format("{0:0.00},{1:0.00}",
        videoProperty.pointsPerspective[3].X, videoProperty.pointsPerspective[3].Y);

      // The section name is camType, so these settings are kept per camera type rather than per
      // window.
      IniTool.SaveINI(videoProperty.camType, camConfig, filename);
    }

    /// <summary>
    /// Copies the channel's entry in App.ConfigCam into fields and controls. ClientImagePath and
    /// DeviceType are read outside any try, so those keys must exist. Every later setting has its
    /// own try, so a missing or non-numeric value shows a titled message box and leaves that
    /// setting unchanged while the rest still load.
    /// </summary>
    public void SetWinProperty()
    {
      Dictionary<string, string> cmd = App.ConfigCam[index];
      folder = cmd["ClientImagePath"];
      textBoxFolder.Text = folder;
      // Any DeviceType string other than the two named cases is treated as DirectShow.
      switch (cmd["DeviceType"])
      {
        default:
          videoProperty.deviceType = VideoProperty.DeviceType.DirectShow;
          break;

        case "NICapUSB":
          videoProperty.deviceType = VideoProperty.DeviceType.NICapUSB;
          break;

        case "SelectDirectShow":
          videoProperty.deviceType = VideoProperty.DeviceType.SelectDirectShow;
          break;
      }
      //camera index
      try
      {
        // Convert.ToInt16 throws on text that is not a number or lies outside the Int16 range;
        // camIndex then keeps its current value.
        videoProperty.camIndex = Convert.ToInt16(App.ConfigCam[index]["CamIndex"]);
      }
      catch (Exception ex)
      {
        System.Windows.MessageBox.Show(ex.Message, "CamIndex");
      }

      //vertical orientatie
      try
      {
        // Any nonzero value selects vertical merging.
        int ver = Convert.ToInt16(cmd["MergingVertical"]);
        radioVer.IsChecked = ver != 0;
      }
      catch (Exception ex)
      {
        System.Windows.MessageBox.Show(ex.Message, "MergingVertical");
      }

      //debug mode
      try
      {
        videoProperty.lightDX_DebugMode = Convert.ToInt16(cmd["DebugMode"]);
      }
      catch (Exception ex)
      {
        System.Windows.MessageBox.Show(ex.Message, "DebugMode");
      }

      //ui scale mode
      try
      {
        // The UI scale from the main config is applied equally on both axes.
        double nscale = Convert.ToDouble(App.ConfigMain["UiScale"]);
        this.layoutScale.ScaleX = nscale;
        this.layoutScale.ScaleY = nscale;
      }
      catch (Exception ex)
      {
        System.Windows.MessageBox.Show(ex.Message, "Scale");
      }

      //save file name
      try
      {
        this.textBoxFile.Text = cmd["SaveName"];
        // The digit count is clamped to 1..6 and mapped to a zero-based combo index, for example 0
        // gives index 0, 4 gives index 3 and 9 gives index 5.
        int FigureCount = Convert.ToInt16(cmd["SaveDigital"]);
        if (FigureCount < 1)
          FigureCount = 1;
        else if (FigureCount > 6)
          FigureCount = 6;
        this.comboFileNameFigure.SelectedIndex = FigureCount - 1;
        UpdateFileNameExample();
      }
      catch (Exception ex)
      {
        System.Windows.MessageBox.Show(ex.Message, "JPG quality");
      }

      try
      {
        // Intervals below 3 are shown as 3, for example 1 becomes "3" while 10 stays "10".
        int GrabInterval = Convert.ToInt16(cmd["GrabInterval"]);
        if (GrabInterval < 3)
        {
          textBoxTime.Text = "3";
        }
        else
          textBoxTime.Text = GrabInterval.ToString();
      }
      catch (Exception ex)
      {
        System.Windows.MessageBox.Show(ex.Message, "Grab Interval");
      }

      try
      {
        // pipes is later passed to every source-selection call in ActivateCam.
        videoProperty.pipes = Convert.ToInt16(cmd["Pipes"]);
      }
      catch (Exception ex)
      {
        System.Windows.MessageBox.Show(ex.Message, "Grab Interval");
      }

      try
      {
        // A negative OCRLang leaves the combo's current selection as it is.
        int OCRLang = Convert.ToInt16(cmd["OCRLang"]);
        if (OCRLang >= 0)
          this.comboOcrLang.SelectedIndex = OCRLang;
      }
      catch (Exception ex)
      {
        System.Windows.MessageBox.Show(ex.Message, "OCR Language");
      }
    }

    /// <summary>
    /// Static, so it changes the shared App.MainFolder for every channel.
    /// </summary>
    public static void SetPath(String path)
    {
      App.MainFolder = path;
    }

    /// <summary>
    /// Always rescans the videos, but rescans the images only when the gallery is enabled.
    /// </summary>
    public void RefreshPath()
    {
      UpdateMovie();
      if (enableGallery)
        UpdateGallery();
    }

    /// <summary>
    /// Rebuilds the gallery from FolderPath. It clears the gallery first, then runs one pass per
    /// extension, so thumbnails are grouped by extension in the order listed. A missing folder
    /// leaves the gallery empty.
    /// </summary>
    public void UpdateGallery()
    {

      ClearPhotoData();

      btnDelete.IsChecked = false;

      DirectoryInfo dInfo = new DirectoryInfo(FolderPath);
      if (dInfo.Exists)
      {
        foreach (System.IO.FileInfo fInfo in dInfo.GetFiles("*.jpg"))
          AddPhotoData(fInfo.FullName);
        foreach (System.IO.FileInfo fInfo in dInfo.GetFiles("*.jpeg"))
          AddPhotoData(fInfo.FullName);
        foreach (System.IO.FileInfo fInfo in dInfo.GetFiles("*.bmp"))
          AddPhotoData(fInfo.FullName);
        foreach (System.IO.FileInfo fInfo in dInfo.GetFiles("*.png"))
          AddPhotoData(fInfo.FullName);
        foreach (System.IO.FileInfo fInfo in dInfo.GetFiles("*.tif"))
          AddPhotoData(fInfo.FullName);
        foreach (System.IO.FileInfo fInfo in dInfo.GetFiles("*.gif"))
          AddPhotoData(fInfo.FullName);
      }

    }

    /// <summary>
    /// Resets the selection before the label refresh so the label reads "0/0". The native photo
    /// render for this channel is cleared before the list and panel are emptied.
    /// </summary>
    public void ClearPhotoData()
    {
      PhotoData.currentSelection = null;
      PhotoData.ClearPhotoRender(index);

      listPhotoData.Clear();
      panelGallery.Children.Clear();
      panelGallery.UpdateLayout();
      RefreshLabelSelect();

      // Forces a collection after all thumbnails have been dropped from the list and panel.
      GC.Collect();
    }

    public PhotoData AddPhotoData(String path)
    {
      return this.AddPhotoData(path, null);
    }

    /// <summary>
    /// Builds a thumbnail either from the file alone or from an in-memory image. For an image it
    /// passes saveFormat, Depth and JpgQuality along. The file check runs after the PhotoData is
    /// constructed; if the path does not exist, that object is discarded and null is returned, so
    /// callers must handle null. Passing listPhotoData.Count as the index keeps each photo's index
    /// equal to its list position, which RefreshLabelSelect depends on.
    /// </summary>
    public PhotoData AddPhotoData(String path, System.Drawing.Image image)
    {
      PhotoData photo;
      if (null == image)
        photo = new PhotoData(path, 60, listPhotoData.Count, index);
      else
        photo = new PhotoData(path, image, saveFormat, 60, listPhotoData.Count, videoProperty.Depth, videoProperty.JpgQuality, index);
      if (!File.Exists(path))
        return null;
      listPhotoData.Add(photo);
      panelGallery.Children.Add(photo);
      RefreshLabelSelect();
      return photo;
    }

    public void RefreshLabelSelect()
    {
      // Shows the selection as one-based, for example index 2 of 5 photos gives "3/5", and no
      // selection gives "0/5".
      int selectI = PhotoData.currentSelection != null ? PhotoData.currentSelection.index + 1 : 0;
      labelSelect.Content = String.Format("{0}/{1}", selectI, listPhotoData.Count);
    }

    /// <summary>
    /// Only .wmv files are listed. The old entries are cleared even when the folder does not exist.
    /// </summary>
    public void UpdateMovie()
    {
      DirectoryInfo dInfo = new DirectoryInfo(FolderPath);
      ClearMovieData();
      if (dInfo.Exists)
      {
        foreach (System.IO.FileInfo fInfo in dInfo.GetFiles("*.wmv"))
          AddMovieData(fInfo.FullName);
      }
    }

    /// <summary>
    /// Clears the selection first so the label reads "0/0" after the lists are emptied.
    /// </summary>
    public void ClearMovieData()
    {
      MovieData.currentSelection = null;

      listVideoData.Clear();
      panelVideo.Children.Clear();
      panelVideo.UpdateLayout();
      RefreshLabelVideo();
    }

    public void RefreshLabelVideo()
    {
      int selectI = MovieData.currentSelection != null ? MovieData.currentSelection.index + 1 : 0;
      labelVideo.Content = String.Format("{0}/{1}", selectI, listVideoData.Count);
    }

    public void AddMovieData(String path)
    {
      // The current count becomes the movie's index, so indexes match list positions.
      MovieData movie = new MovieData(path, listVideoData.Count);
      listVideoData.Add(movie);
      panelVideo.Children.Add(movie);
      RefreshLabelVideo();
    }

    /// <summary>
    /// Starts the capture source. The camera buttons are disabled and the loading animation runs
    /// until the worker's completion handler restores them. InitializedForm runs before
    /// AD_SetupParentWindow because the library is given winForm.UseHandle as its parent. The
    /// worker is started whatever the outcome, so the completion handler decides from hasCam
    /// whether OnActivateCam runs.
    /// </summary>
    public void ActivateCam()
    {
      btnAddCam.IsEnabled = false;
      btnChangeCam.IsEnabled = false;
      lightBackBrush.GradientStops[1].BeginAnimation(GradientStop.OffsetProperty, camLoadAnimation);

      hldxPtr = LightDXDLL.InitLightDX();
      LightDXDLL.AD_DEBUG_SetDebugLevel(hldxPtr, videoProperty.lightDX_DebugMode);
      this.InitializedForm();
      LightDXDLL.AD_SetupParentWindow(hldxPtr, winForm.UseHandle);

      try
      {
        // If ResolutionIndex is missing or invalid, resIndex silently keeps its current value.
        videoProperty.resIndex = Convert.ToInt16(App.ConfigCam[index]["ResolutionIndex"]);
      }
      catch
      { }

      switch (videoProperty.deviceType)
      {
        default:
          // The default case covers NICapUSB and any unlisted type. hasCam is not set here; for
          // NICapUSB it is set by playInBack_DoWork.
          LightDXDLL.AD_SelectNICapSrc(hldxPtr, 6716, 256, videoProperty.pipes, 0, videoProperty.resIndex);
          break;

        case VideoProperty.DeviceType.DirectShow:
          {
            try
            {
              // If VID or PID is empty, the camera is opened by its index. Otherwise it is opened
              // by the VID/PID strings. A missing key throws, the message is shown, and hasCam
              // keeps its value.
              if (App.ConfigCam[index]["VID"] == String.Empty || App.ConfigCam[index]["PID"] == String.Empty)
              {
                hasCam =
                  (0 != LightDXDLL.AD_SetupDShowVideo(hldxPtr, videoProperty.camIndex, videoProperty.resIndex, videoProperty.pipes));
              }
              else
              {
                String strPID = App.ConfigCam[index]["PID"];
                String strVID = App.ConfigCam[index]["VID"];
                hasCam = (0 != LightDXDLL.AD_SelectDShowSrc(hldxPtr, strVID, strPID, videoProperty.pipes, 0, videoProperty.resIndex));
              }
            }
            catch (Exception ex)
            {
              System.Windows.MessageBox.Show(ex.Message);
            }
            // The preview is started only when the library reported a source.
            if (hasCam)
              LightDXDLL.StartPreview(hldxPtr);
            break;
          }

        case VideoProperty.DeviceType.SelectDirectShow:
          hasCam = (0 != LightDXDLL.SelectACamera(hldxPtr));
          if (hasCam)
            LightDXDLL.StartPreview(hldxPtr);
          else
          {
            // When no camera is chosen, the handle is released and the animation is stopped by
            // passing null. The gradient offset is reset to 0.5 before the window closes.
            LightDXDLL.RelaeseLightDX(hldxPtr);
            camLoadAnimation = null;
            lightBackBrush.GradientStops[1].BeginAnimation(GradientStop.OffsetProperty, camLoadAnimation);
            lightBackBrush.GradientStops[1].Offset = 0.5;
            this.Close();
          }
          break;
      }
      startPlayBackWorker.RunWorkerAsync();
    }

    /// <summary>
    /// Finishes setup once a camera is running. camType is built first because the configuration
    /// loaded next, and every later read of camConfig, depends on it. Each setting is then restored
    /// into both the controls and the library. Most control handlers are attached only at the end,
    /// so restoring values does not go through them.
    /// </summary>
    private void OnActivateCam()
    {
      //get VID and PID
      uint VID, PID;
      LightDXDLL.AD_GetCurrentVIDPID(hldxPtr, out VID, out PID);
      int type = LightDXDLL.AD_NICAP_GetDeviceType(hldxPtr);
      // IDs are written in lowercase hex without padding. Three digits or fewer get one leading
      // zero: 0x5a1 becomes "05a1", and 0x1 becomes "01", so the result is not always four digits.
      videoProperty.pID = Convert.ToString((long)PID, 16);
      videoProperty.vID = Convert.ToString((long)VID, 16);
      if (videoProperty.pID.Length <= 3)
        videoProperty.pID = String.Format("0{0}", videoProperty.pID);
      if (videoProperty.vID.Length <= 3)
        videoProperty.vID = String.Format("0{0}", videoProperty.vID);
      // NICapUSB keys the config by the native device-type number in hex. Every other type
      // keys it by "vid:pid", so settings are stored per camera model.
      if (videoProperty.deviceType == VideoProperty.DeviceType.NICapUSB)
        videoProperty.camType = Convert.ToString(type, 16);
      else
        videoProperty.camType = String.Format("{0}:{1}", videoProperty.vID, videoProperty.pID);
      //load cam property
      InitialCamConfig();

      //fit mode
      try
      {
        // If the fit mode cannot be set, hasCam is cleared and setup stops here, leaving the
        // buttons disabled and no handlers attached.
        LightDXDLL.AD_ANNOTATE_SetFitMode(hldxPtr, (int)FitSetting);
      }
      catch (Exception ex)
      {
        System.Windows.MessageBox.Show(ex.Message);
        hasCam = false;
        return;
      }
      //List all source format by Order
      StringBuilder builder = new StringBuilder(2048);
      int outLen;
      LightDXDLL.ListAllSourceFormatByOrderW(hldxPtr, 0, builder, out outLen);
      String srcs = builder.ToString(0, outLen).Trim();
      String[] arrSrc = srcs.Split(' ');
      comboSrc.Items.Clear();
      foreach (String s in arrSrc)
        comboSrc.Items.Add(s);
      // The selection is set before SelectionChanged is subscribed, so restoring it does not run
      // comboSrc_SelectionChanged.
      comboSrc.SelectedIndex = videoProperty.resIndex;
      comboSrc.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(comboSrc_SelectionChanged);

      //get cam resolution (_width and _height)
      try
      {
        int left = 0;
        int top = 0;
        int right = 0;
        int bottom = 0;

        // Polls the source rectangle until both right and bottom are nonzero. DoEvents keeps the
        // UI pumping messages between polls.
        while (right == 0 || bottom == 0)
        {
          LightDXDLL.AD_GetRcSrc(hldxPtr, ref left, ref top, ref right, ref bottom);
          System.Windows.Forms.Application.DoEvents();
        }
        // SetVideoSize takes height first: a rectangle of 0,0,1920,1080 gives (1080, 1920).
        videoProperty.SetVideoSize(bottom - top, right - left);
      }
      catch
      { }
      //Rotate
      try
      {
        // Rotation is applied only after the video size is known. UpdateSrcRect then runs on the
        // rotated source.
        videoProperty.rotateAngle = Convert.ToDouble(App.ConfigCam[index]["RotateAngle"]);
        this.RotateCam();
        this.UpdateSrcRect();
      }
      catch (Exception ex)
      {
        System.Windows.MessageBox.Show(ex.Message, "Rotate");
      }
      this.LoadCamConfig();

      //Deskew
      if (App.ConfigCam[index]["Deskew"] != "0")
        this.checkDeskew.IsChecked = true;

      try
      {
        int method = Convert.ToInt16(App.ConfigCam[index]["DeskewMethod"]);
        // An out-of-range method falls back to 0, for example 5 with three items selects index 0.
        cbDeskew.SelectedIndex = method < cbDeskew.Items.Count ? method : 0;
      }
      catch
      { }

      if (App.ConfigCam[index]["Negative"] != "0")
        this.btnInvert.IsChecked = true;

      //Threshold, Shadow and Copier Clean
      try
      {
        // All five values are parsed before any is applied, so one bad value leaves every slider
        // and native setting unchanged. The slider PropertyChanged handlers are attached at the
        // end of this method, which is why the native setters are called directly here.
        int thresholdL = Convert.ToInt16(this.camConfig["ThresholdL"]);
        int thresholdH = Convert.ToInt16(this.camConfig["ThresholdH"]);
        int shadowX = Convert.ToInt16(this.camConfig["ShadowX"]);
        int shadowY = Convert.ToInt16(this.camConfig["ShadowY"]);
        float clenRate = Convert.ToSingle(this.camConfig["ClenRate"]);

        this.sliderThreshold.Value1 = thresholdL;
        this.sliderThreshold.Value2 = thresholdH;
        this.sliderShadowY.Value = shadowY;
        this.sliderShadowX.Value = shadowX;
        this.sliderClenRate.Value = clenRate;

        LightDXDLL.SetThresholdHigh(hldxPtr, thresholdH);
        LightDXDLL.SetThresholdLow(hldxPtr, thresholdL);
        LightDXDLL.SetShadeRemovalWindowX(hldxPtr, shadowX);
        LightDXDLL.SetShadeRemovalWindowY(hldxPtr, shadowY);
        LightDXDLL.SetCopierClean(hldxPtr, clenRate);
      }
      catch (Exception ex)
      {
        System.Windows.MessageBox.Show(ex.Message);
      }

      //DPI Mode
      try
      {
        // DpiMode comes from the main config, while the FOV comes from the per-camera config. The
        // FOV is pushed only when both sides are nonzero.
        videoProperty.dpiMode = Convert.ToInt16(App.ConfigMain["DpiMode"]);
        LightDXDLL.AD_SetDPIMode(hldxPtr, videoProperty.dpiMode);

        videoProperty.fov.Width = Convert.ToDouble(camConfig["FOV_X"]);
        videoProperty.fov.Height = Convert.ToDouble(camConfig["FOV_Y"]);
        if (videoProperty.fov.Height != 0 && videoProperty.fov.Width != 0)
        {
          videoProperty.SetFOV(videoProperty.fov.Width, videoProperty.fov.Height);
          LightDXDLL.SetCameraFOV(hldxPtr, (float)videoProperty.fov.Width, (float)videoProperty.fov.Height);
        }
      }
      catch (Exception ex)
      {
        System.Windows.MessageBox.Show(ex.Message, "FOV");
      }

      //DPI
      try
      {
        // An empty TargetDPI keeps the current dpi, but that value is still shown and sent to the
        // library.
        if (camConfig["TargetDPI"] != String.Empty)
          videoProperty.dpi = Convert.ToDouble(camConfig["TargetDPI"]);
        this.textDPI.Text = videoProperty.dpi.ToString();
        LightDXDLL.SetTargetDPI(hldxPtr, (float)videoProperty.dpi);
      }
      catch (Exception ex)
      {
        System.Windows.MessageBox.Show(ex.Message, "DPI");
      }

      //Calculate resolution
      System.Windows.Size res = videoProperty.GetResolution();
      this.textResolution.Text = String.Format("{0:0} ╳ {1:0}", res.Width, res.Height);
      //color mode
      try
      {
        // The raw mode goes to the library even when it matches no named case, and such a mode
        // shows the color radio. The radios are set before their Checked handlers are attached.
        int mode = Convert.ToInt16(App.ConfigCam[index]["ColorMode"]);
        videoProperty.colorMode = mode;
        LightDXDLL.SetVideoColorMode(hldxPtr, videoProperty.colorMode);
        this.LoadColorParameter(videoProperty.colorMode);

        switch (mode)
        {
          default:
            this.radioColor.IsChecked = true;
            break;

          case Videoenum.ColorMode.Monochrome:
            this.radioGray.IsChecked = true;
            break;

          case Videoenum.ColorMode.Binary:
            this.radioBinary.IsChecked = true;
            break;
        }
      }
      catch (Exception ex)
      {
        System.Windows.MessageBox.Show(ex.Message, "ColorMode");
      }

      //jpg quality
      try
      {
        videoProperty.JpgQuality = Convert.ToInt16(this.camConfig["JpgQuality"]);
        sliderJpgQ.Value = videoProperty.JpgQuality;
      }
      catch (Exception ex)
      {
        System.Windows.MessageBox.Show(ex.Message, "JPG quality");
      }

      //mark enable
      if (App.ConfigCam[index]["MarkEnable"] != "0")
        this.checkWatermark.IsChecked = true;

      //perspective transform
      try
      {
        // A point with fewer than two comma-separated parts keeps its previous value. A parse
        // error partway through leaves the earlier points updated and skips the native call.
        for (int i = 0; i < 4; i++)
        {
          string[] strPoint = this.camConfig[string.Format("PerspectivePoint{0}", i + 1)].Split(',');
          if (strPoint.Length >= 2)
          {
            videoProperty.pointsPerspective[i].X = Convert.ToDouble(strPoint[0]);
            videoProperty.pointsPerspective[i].Y = Convert.ToDouble(strPoint[1]);
          }
        }
        LightDXDLL.AD_SetPerspectiveTransformParam(hldxPtr,
          (float)videoProperty.pointsPerspective[0].X, (float)videoProperty.pointsPerspective[0].Y,
          (float)videoProperty.pointsPerspective[1].X, (float)videoProperty.pointsPerspective[1].Y,
          (float)videoProperty.pointsPerspective[2].X, (float)videoProperty.pointsPerspective[2].Y,
          (float)videoProperty.pointsPerspective[3].X, (float)videoProperty.pointsPerspective[3].Y);
      }
      catch (Exception ex)
      {
        System.Windows.MessageBox.Show(ex.Message, "PerspectivePoint");
      }
      this.btnPerspective.IsEnabled = true;
      this.btnPerspectiveI.IsEnabled = true;
      this.checkPerspective.IsEnabled = true;
      // These handlers are attached before the saved flag is restored below. Setting
      // checkPerspective to true therefore runs checkPerspective_Checked.
      this.checkPerspective.Checked += new System.Windows.RoutedEventHandler(checkPerspective_Checked);
      this.checkPerspective.Unchecked += new System.Windows.RoutedEventHandler(checkPerspective_Unchecked);
      this.winCanvas.LeavePerspective = new WinCanvas.PerspectiveLeave(PerspectiveResult);
      try
      {
        bool per = this.camConfig["PerspectiveEnable"] == "1";
        if (App.Version < 3)
          this.btnPerspectiveI.IsChecked = per;
        else
          this.checkPerspective.IsChecked = per;
      }
      catch (Exception ex)
      {
        System.Windows.MessageBox.Show(ex.Message, "PerspectivePoint");
      }

      //save format
      try
      {
        // 0 or any unknown value selects JPEG; 1 to 4 select BMP, PNG, TIFF and GIF.
        int format = Convert.ToInt16(App.ConfigCam[index]["ImageFormat"]);
        switch (format)
        {
          default:
            this.btnFJpeg.IsChecked = true;
            break;

          case 1:
            this.btnFBmp.IsChecked = true;
            break;

          case 2:
            this.btnFPng.IsChecked = true;
            break;

          case 3:
            this.btnFTiff.IsChecked = true;
            break;

          case 4:
            this.btnFGif.IsChecked = true;
            break;
        }
      }
      catch (Exception ex)
      {
        System.Windows.MessageBox.Show(ex.Message, "Image Format");
      }
      //annotation
      LightDXDLL.AD_ANNOTATE_SetEnableGrabWithAnnotation(hldxPtr, App.Version == 3);
      LightDXDLL.AD_ANNOTATE_SetEnableAnnotate(hldxPtr, App.Version == 3);
      LightDXDLL.AD_ANNOTATE_SetDisableMouseInteraction(hldxPtr, true);

      btnGrab.IsEnabled = true;
      btnGrabs.IsEnabled = true;
      colorModeBox.IsEnabled = true;
      btnParameter.IsEnabled = true;
      btnEnhance.IsEnabled = true;
      groupBook.IsEnabled = true;
      btnResolution.IsEnabled = true;
      btnAdjustFov.IsEnabled = true;

      // The fit box is set before its handlers are attached, so the restore does not run
      // checkFit_Checked.
      this.checkFit.IsChecked = videoProperty.fitMode == 1;
      this.checkFit.Checked += new System.Windows.RoutedEventHandler(checkFit_Checked);
      this.checkFit.Unchecked += new System.Windows.RoutedEventHandler(checkFit_Unchecked);
      this.radioColor.Checked += new System.Windows.RoutedEventHandler(radioColor_Checked);
      this.radioGray.Checked += new System.Windows.RoutedEventHandler(radioGray_Checked);
      this.radioBinary.Checked += new System.Windows.RoutedEventHandler(radioBinary_Checked);
      this.sliderThreshold.PropertyChanged += new PropertyChangedEventHandler(sliderThreshold_PropertyChanged);
      this.sliderShadowX.PropertyChanged += new PropertyChangedEventHandler(sliderShadowX_PropertyChanged);
      this.sliderShadowY.PropertyChanged += new PropertyChangedEventHandler(sliderShadowY_PropertyChanged);
      this.sliderClenRate.PropertyChanged += new PropertyChangedEventHandler(sliderClenRate_PropertyChanged);
      this.sliderJpgQ.PropertyChanged += new PropertyChangedEventHandler(sliderJpgQ_PropertyChanged);
      this.InitializeWinCanvas();
    }

    /// <summary>
    /// Does nothing when no camera was opened. The NICapUSB loop sends command 17 once, then
    /// retries while OK is nonzero, up to 10 more times with a 500 ms pause after each retry. That
    /// is at most 11 calls and about 5 seconds before the handle is released.
    /// </summary>
    private void DeactivateCam()
    {
      if (!hasCam)
        return;
      LightDXDLL.StopPreview(hldxPtr);
      // Only NICapUSB needs the loop command before release.
      if (videoProperty.deviceType == VideoProperty.DeviceType.NICapUSB)
      {
        int OK;
        int count = 0;
        LightDXDLL.AD_VideoLoopCommand(hldxPtr, 17, out OK);
        while (OK != 0 && count < 10)
        {
          LightDXDLL.AD_VideoLoopCommand(hldxPtr, 17, out OK);
          System.Threading.Thread.Sleep(500);
          ++count;
        }
      }
      LightDXDLL.RelaeseLightDX(hldxPtr);
    }

    #region STARTUP
    /// <summary>
    /// Runs on the worker thread. Only NICapUSB needs work here. hasCam is set from the result of
    /// command 10, and command 0 is sent only when that result is nonzero.
    /// </summary>
    private void playInBack_DoWork(
      object sender, System.ComponentModel.DoWorkEventArgs e)
    {
      // Force activation of the NICapUSB device, otherwise no preview will be
      // displayed.
      if (!videoProperty.deviceType.Equals(VideoProperty.DeviceType.NICapUSB))
        return;
      try
      {
        int nResult;
        LightDXDLL.AD_VideoLoopCommand(hldxPtr, 4, 0);
        LightDXDLL.AD_VideoLoopCommand(hldxPtr, 10, out nResult);
        hasCam = (nResult != 0);
        if (hasCam)
          LightDXDLL.AD_VideoLoopCommand(hldxPtr, 0, 0);
      }
      catch
      {
        System.Windows.MessageBox.Show("Activate NICapUSB error.");
      }
    }

    /// <summary>
    /// Runs after the worker finishes. On success it calls OnActivateCam and detaches both worker
    /// handlers, so another RunWorkerAsync would not repeat activation. On failure the handlers
    /// stay attached and the driver message is shown. In both cases the camera buttons follow
    /// enableSubCam and the loading animation is removed, with the offset fixed at 0.5.
    /// </summary>
    private void startPlayBackWorker_RunWorkerCompleted(
      object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
    {
      if (hasCam)
      {
        OnActivateCam();
        startPlayBackWorker.DoWork -= new DoWorkEventHandler(playInBack_DoWork);
        startPlayBackWorker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(startPlayBackWorker_RunWorkerCompleted);
      }
      else
      {
        System.Windows.MessageBox.Show(this.FindResource("c_messageDriver") as string);
      }
      btnAddCam.IsEnabled = enableSubCam;
      btnChangeCam.IsEnabled = enableSubCam;
      lightBackBrush.GradientStops[1].BeginAnimation(GradientStop.OffsetProperty, null);
      lightBackBrush.GradientStops[1].Offset = 0.5;
    }
    #endregion

    /// <summary>
    /// Places this window to the right of another one, for example left 100, width 640 and shift 10
    /// give Left 750. The size is unchanged.
    /// </summary>
    public void SetPosition(double left, double top, double width, double shift = 0)
    {
      this.Top = top;
      this.Left = left + width + shift;
    }

    /// <summary>
    /// Takes position and size from a single rectangle.
    /// </summary>
    public void SetPosition(Rect pos)
    {
      this.Top = pos.Top;
      this.Left = pos.Left;
      this.Width = pos.Width;
      this.Height = pos.Height;
    }

    #region BUTTON COMMAND EVENT
    /// <summary>
    /// Cancels every close unless allowClose is set. An allowed close stops any running screen
    /// capture and saves, then asks the worker to cancel and releases the camera.
    /// </summary>
    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      if (allowClose)
      {
        if (recording)
        {
          CatchScreen.StopCaptureScreen(csHandle);
          CatchScreen.ReleaseCatchScreen(csHandle);
          winTimer.Close();
        }
        SaveIni();
        startPlayBackWorker.CancelAsync();
        DeactivateCam();
        e.Cancel = false;
      }
      else
      {
        e.Cancel = true;
      }
    }

    /// <summary>
    /// Sets winCanvas.alloClose before closing winCanvas.
    /// </summary>
    private void Window_Closed(object sender, EventArgs e)
    {
      if (winCanvas != null)
      {
        winCanvas.alloClose = true;
        winCanvas.Close();
      }
    }

    /// <summary>
    /// Marks the click handled, then lets the borderless window be dragged.
    /// </summary>
    private void Window_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
      e.Handled = true;
      this.DragMove();
    }

    private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
    {
      switch (e.Key)
      {
        // F5 rescans the folder. The gallery is included only when enabled.
        case System.Windows.Input.Key.F5:
          if (enableGallery)
            this.UpdateGallery();
          this.UpdateMovie();
          e.Handled = true;
          break;
      }
    }

    /// <summary>
    /// Toggles between maximized and normal.
    /// </summary>
    private void btnFull_Click(object sender, RoutedEventArgs e)
    {
      if (WindowState.Equals(WindowState.Maximized))
        WindowState = WindowState.Normal;
      else
        WindowState = WindowState.Maximized;
    }

    /// <summary>
    /// Only hides the window, so Window_Closing does not run and the camera stays open.
    /// </summary>
    private void btnEnd_Click(object sender, RoutedEventArgs e)
    {
      this.Hide();
    }
    #endregion
  }
}
