/*
 * Drives a set of camera windows and one image viewer: on load it builds a RadioCams button per
 * App.ConfigCam entry, reads settings from App.ConfigMain, creates the single WindowViewer and
 * lays out the viewer and the selected camera's VideoChannel for layout 0, 1, 2 or 3. Checking a
 * button reaches ShowVideoChannel, which creates that camera's VideoChannel on first use and wires
 * its buttons and delegates back here for grabbing, OCR, barcode renaming and hot keys. Static
 * RadioCams.currentIndex and RadioCams.subIndex name the main and optional second camera (-1 for
 * none). Closing closes every other window, then saves settings through SaveIni and App.SaveINI.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Threading;



namespace PelroLor
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// The one image viewer window, created in SpecialSetting during SetWinProperty; layout,
        /// grab, OCR, barcode and save handlers all use it, so it must exist before FirstRun or any
        /// camera window is shown.
        /// </summary>
        public WindowViewer winViewer;
        /// <summary>
        /// One entry per configured camera, in App.ConfigCam order: entry i is built from
        /// App.ConfigCam[i], and RadioCams.currentIndex and RadioCams.subIndex are indexes into
        /// this list.
        /// </summary>
        public List<RadioCams> radioCams;

        /// <summary>
        /// Backing field for LayoutMode; 0 to 2 are the layouts set by the layout buttons and
        /// Ctrl+1 to Ctrl+3, and the field starts as App.Version. Writing the field directly, as
        /// SetWinProperty does, skips UpdateMode, which would index
        /// radioCams[RadioCams.currentIndex].videoChannel before any channel exists.
        /// </summary>
        private byte layoutMode;
        /// <summary>
        /// Setting this property always runs UpdateMode, even when the value is unchanged, so
        /// assigning the current layout again re-lays out the windows; it needs a current camera
        /// whose channel has already been created.
        /// </summary>
        public byte LayoutMode
        {
            get { return layoutMode; }
            set 
            {
                layoutMode = value;
                UpdateMode();
            }
        }

        /// <summary>
        /// Reads and writes App.MainFolder and mirrors a new value into textBoxPath; Browse_Click
        /// and btnOpenPath_Click write textBoxPath directly instead, and SaveIni stores
        /// textBoxPath, not this property.
        /// </summary>
        public string MainFolder
        {
            get { return App.MainFolder; }
            set
            {
                App.MainFolder = value;
                textBoxPath.Text = value;
            }
        }

        public string debugString;
        /// <summary>
        /// Direction applied to each new channel in SettingCam and flipped for all created channels
        /// by btnFlowChange_Click.
        /// </summary>
        public bool flowLeftToRight = true;
        /// <summary>
        /// OCR object for the run started by DoOcr; the worker thread and the completion handler
        /// both read this field, so a new DoOcr call replaces it for both.
        /// </summary>
        private ModiTool cModi;
        /// <summary>
        /// Modal progress dialog shown by DoOcr while OCR runs and closed by
        /// workerOcr_RunWorkerCompleted.
        /// </summary>
        private WinMessage winMessage;
        /// <summary>
        /// Start settings for the barcode tool, built once in Window_Loaded and reused by
        /// DoBarcode, which only replaces Arguments on each call.
        /// </summary>
        private ProcessStartInfo startInfoBarR;
        /// <summary>
        /// App.LoadLanguage(this) runs first, before these FindResource lookups, and the strings
        /// found are copied into static fields of other classes. FindResource throws when a key is
        /// not found, while "as String" gives null when the resource exists but is not a string.
        /// </summary>
        public MainWindow()
        {
            App.LoadLanguage(this);
            WinRename.ok = FindResource("c_btnOK") as String;
            WinRename.cancel = FindResource("c_btnCancel") as String;
            WinRename.title = FindResource("c_textRename") as String;
            WinRename.illeagle = FindResource("v_msgFileName") as String;
            WinRename.hasFile = FindResource("c_msgFileExists") as String;
            WinSnapshot.MSG = FindResource("v_msgNextpage") as String;
            WinFovSet.textAccept = FindResource("c_textAccept") as String;
            WinFovSet.textCancel = FindResource("c_btnCancel") as String;
            WinFovSet.msg1 = FindResource("v_tipDoFov1") as String;
            WinFovSet.msg2 = FindResource("v_tipDoFov2") as String;
            WinFovSet.textWidthValue = FindResource("n_labelWidth") as String;
            WinFovSet.textHeightValue = FindResource("n_labelHeight") as String;
            PhotoData.STRING_COPY = FindResource("c_textCopy") as String;
            PhotoData.STRING_FILEPATH = FindResource("c_textFilePath") as String;
            PhotoData.STRING_SIZE = FindResource("c_textFileSize") as String;
            PhotoData.STRING_CREATE_TIME = FindResource("c_textCreateTime") as String;
            PhotoData.STRING_WHITE_TIME = FindResource("c_textWriteTime") as String;
            WinProcessing.STRING_MESSAGE = FindResource("i_textUploading") as String;
            // InitializeComponent comes last, so nothing above may touch named XAML elements such
            // as textBoxPath or camPanel; they exist only after this call.
            InitializeComponent();
        }

        /// <summary>
        /// Load order matters: NewRadioButton fills radioCams, SetWinProperty then creates
        /// winViewer through SpecialSetting and sets layoutMode, and only after that does the
        /// switch below decide how to show the windows. Builds with CustomVersion GALLEREX or
        /// BRIVERIA keep the CamIndex values already in App.ConfigCam; because CUSTOM_CURSOR has
        /// the same value as BRIVERIA, that build skips AllocateCamIndex too.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Redirecting standard output requires UseShellExecute to be false; the tool runs
            // hidden and DoBarcode reads the first line it prints.
            startInfoBarR = new ProcessStartInfo();
            startInfoBarR.FileName = Path.Combine(App.startupPath, "BarcodeTool.exe");
            startInfoBarR.WindowStyle = ProcessWindowStyle.Hidden;
            startInfoBarR.CreateNoWindow = true;
            startInfoBarR.UseShellExecute = false;
            startInfoBarR.RedirectStandardOutput = true;
            NewRadioButton();
            SetWinProperty();
            switch (App.CustomVersion)
            {
                case Constant.GALLEREX:
                case Constant.BRIVERIA:
                    break;

                default:
                    AllocateCamIndex();
                    break;
            }


            // Layout 3 shows only the viewer and camera windows, because SpecialSetting collapses
            // this window for App.Version 3; other layouts hook the events that keep the windows
            // arranged around this one.
            switch (layoutMode)
            {
                case 3: 
                    // With no saved device the user must pick one first; cancelling shows the
                    // maximized viewer and returns before FirstRunBriefing, so OnFirstRun never
                    // runs and the panels and the StateChanged hook stay off.
                    if (Convert.ToInt16(App.ConfigMain["NumOfDevice"]) <= 0)
                    {
                        string[] allCamera = GetAllCameras();
                        string buttonText = FindResource("c_btnOK") as String;
                        WinSelectCam select = new WinSelectCam(allCamera, buttonText);
                        select.ShowInTaskbar = true;
                        if (select.ShowDialog() == false) 
                        {
                            winViewer.Show();
                            winViewer.WindowState = WindowState.Maximized;
                            return;
                        }
                        // Relies on the accepted dialog having appended the chosen camera to
                        // App.ConfigCam, so its index is Count - 1 and its button lands at the
                        // same position in radioCams.
                        AddRadioCam(App.ConfigCam.Last()["Name"], App.ConfigCam.Count - 1, App.ConfigCam.Last()["DeviceName"]);
                    }
                    // FirstRunBriefing checks radioCams[0], so at this point App.ConfigCam must
                    // hold at least one camera.
                    FirstRunBriefing();
                    break;

                default:
                    // Mouse and location handlers are hooked only in this branch, so layout 3
                    // never runs the show and hide storyboards or ArrangeWindows from these
                    // events.
                    LocationChanged += Window_LocationChanged;
                    MouseEnter += Window_MouseEnter;
                    MouseLeave += Window_MouseLeave;
                    // With no saved device, FirstRun is not called here; btnSelectACam_Click calls
                    // it once the first camera is added.
                    if (Convert.ToInt16(App.ConfigMain["NumOfDevice"]) > 0)
                        FirstRun();
                    break;
            }
        }
        /// <summary>
        /// Replaces radioCams with a fresh list and adds one button per App.ConfigCam entry,
        /// passing the entry's position as the button's index.
        /// </summary>
        private void NewRadioButton()
        {
            this.radioCams = new List<RadioCams>();
            for (int i = 0; i < App.ConfigCam.Count; i++)
            {
                AddRadioCam(App.ConfigCam[i]["Name"], i, App.ConfigCam[i]["DeviceName"]);
            }
        }
        /// <summary>
        /// Each button's Checked event goes to radioButton_Checked. Both version branches collapse
        /// btnSelectACam once two cameras exist, so that button stops offering more cameras after
        /// the second; for App.Version below 3 each added camera also calls
        /// PhotoData.AddPhotoRender once.
        /// </summary>
        private void AddRadioCam(string name, int index, string deviceName)
        {
            RadioCams newButton = new RadioCams(name, index, deviceName);
            newButton.radioButton.Checked += radioButton_Checked;
            radioCams.Add(newButton);
            camPanel.Children.Add(newButton);
            if (App.Version >= 3)
                if (radioCams.Count >= 2) btnSelectACam.Visibility = Visibility.Collapsed;

            if (App.Version < 3)
            {
                PhotoData.AddPhotoRender();
                if (radioCams.Count >= 2) btnSelectACam.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Writes each configured camera's CamIndex as its position among the non-empty names from
        /// GetAllCameras, counting only non-empty entries before the match; used[] keeps two
        /// configured cameras with the same DeviceName from taking the same entry. Example: names
        /// ["A", "", "B", "A"] and configured cameras A, A, B give CamIndex 0, 2 and 1. A camera
        /// whose name is not found keeps its old CamIndex.
        /// </summary>
        private void AllocateCamIndex()
        {
            string[] allCamera = GetAllCameras();
            bool[] used = new bool[allCamera.Length];
            foreach (Dictionary<string, string> cam in App.ConfigCam)
            {
                string deviceName = cam["DeviceName"];
                int layer = 0;
                for (int i = 0; i < allCamera.Length; i++)
                {
                    // Splitting a CR LF list on both characters leaves an empty string between
                    // them, so empty entries are skipped without being counted.
                    if (allCamera[i] == string.Empty)
                        continue;
                    if (deviceName == allCamera[i] && (!used[i]))
                    {
                        cam["CamIndex"] = layer.ToString();
                        used[i] = true;
                        break;
                    }
                    layer++;
                }
            }
        }
        /// <summary>
        /// Each setting is read in its own try, so one bad value only shows a message box titled
        /// with that setting and the remaining settings still load.
        /// </summary>
        private void SetWinProperty()
        {
            try
            {
                string scaleString = App.ConfigMain["UiScale"];
                double scale = Convert.ToDouble(scaleString);
                // Values outside 1.0 to 2.0 reset to 1.0 rather than to the nearest limit: "2.5"
                // gives 1.0, "1.5" stays 1.5. A non-numeric value throws and leaves App.uiScale
                // unchanged.
                App.uiScale = (scale > 2.0 || scale < 1.0) ? 1.0 : scale;
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, "UI size");
            }

            try
            {
                // StartCam is read only when devices are saved; otherwise RadioCams.currentIndex
                // keeps whatever value it already had.
                if (Convert.ToInt16(App.ConfigMain["NumOfDevice"]) > 0)
                    RadioCams.currentIndex = Convert.ToInt16(App.ConfigMain["StartCam"]);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, "StartCam");
            }

            try
            {
                // Only a path on a fixed drive is kept; any other drive type falls back to a
                // Snapshot folder at the root of the program's own drive, so a program in C:\Prog
                // gives C:\Snapshot. If DriveInfo rejects the path, the catch shows the error and
                // MainFolder keeps its earlier value.
                string path = App.ConfigMain["Path"];
                DriveInfo logicalDrive = new DriveInfo(path);
                MainFolder = (logicalDrive.DriveType == DriveType.Fixed) ? path : Path.Combine(Path.GetPathRoot(App.startupPath), "Snapshot");
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, "Path");
            }

            // Assigns the field, not LayoutMode, so UpdateMode does not run before any camera
            // window exists. SpecialSetting comes after MainFolder is set because, for App.Version
            // 3, it copies textBoxPath into the viewer.
            layoutMode = App.Version;
            SpecialSetting();

            Title = App.VersionName;
            // Older versions may restore a saved layout, but only 0 to 2: a saved "2" gives layout
            // 2, while a saved "3" leaves layoutMode at App.Version.
            if (App.Version < 3) 
            {
                try
                {
                    byte savedLayout = Convert.ToByte(App.ConfigMain["LayoutMode"]);
                    if (savedLayout < 3)
                    {
                        layoutMode = savedLayout;
                    }
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.Message, "Layout");
                }
            }

            try
            {
                // Left and Top are checked separately against the primary screen size; a value
                // below 0 or beyond the screen width or height becomes 0, so a saved Left of -50
                // opens at Left 0.
                Top = Convert.ToDouble(App.ConfigMain["Top"]);
                Left = Convert.ToDouble(App.ConfigMain["Left"]);
                if ((Left < 0) || (Left > SystemParameters.PrimaryScreenWidth))
                    Left = 0;
                if ((Top < 0) || (Top > SystemParameters.PrimaryScreenHeight))
                    Top = 0;
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, "Location");
            }
        }
        /// <summary>
        /// Selects the start camera and places the viewer for the current layout; the default
        /// branch covers layout 0. Checking a radio button runs radioButton_Checked, which creates
        /// and shows that camera's channel, so the channel exists before it is measured or
        /// positioned below.
        /// </summary>
        private void FirstRun()
        {
            switch (layoutMode)
            {
                default:
                    // A negative currentIndex selects the first camera; the positioning below then
                    // reads radioCams[RadioCams.currentIndex], so it relies on checking the button
                    // having set currentIndex.
                    if (RadioCams.currentIndex < 0)
                        radioCams[0].radioButton.IsChecked = true;
                    else
                        radioCams[RadioCams.currentIndex].radioButton.IsChecked = true;

                    winViewer.WindowState = WindowState.Normal;
                    // The viewer sits to the right of this window and the channel: Left 0, Width
                    // 120 and a 640-wide channel put it at x 760.
                    winViewer.SetPosition(Left + this.Width + radioCams[RadioCams.currentIndex].videoChannel.Width, Top, 0);
                    try
                    {
                        string hString = App.ConfigMain["ViewerHeight"];
                        string wString = App.ConfigMain["ViewerWidth"];
                        double number = Convert.ToDouble(hString);
                        // A saved size of 0 means use the default: half the full-screen height and
                        // a third of the full-screen width.
                        winViewer.Height = (number != 0) ? number : SystemParameters.FullPrimaryScreenHeight / 2;
                        number = Convert.ToDouble(wString);
                        winViewer.Width = (number != 0) ? number : SystemParameters.FullPrimaryScreenWidth / 3;
                    }
                    catch (Exception ex)
                    {
                        System.Windows.MessageBox.Show(ex.Message, "Viewer size");
                    }
                    winViewer.Show();
                    break;

                // Layout 1 splits the screen: the viewer takes the right half at full height, and
                // this window stays on top at a quarter of the screen height with the "hide"
                // storyboard started; "show" runs again on mouse enter or activation.
                case 1:
                    if (RadioCams.currentIndex < 0)
                        radioCams[0].radioButton.IsChecked = true;
                    else
                        radioCams[RadioCams.currentIndex].radioButton.IsChecked = true;
                    winViewer.WindowState = WindowState.Normal;
                    winViewer.Top = 0;
                    winViewer.Left = SystemParameters.FullPrimaryScreenWidth / 2;
                    winViewer.Height = SystemParameters.FullPrimaryScreenHeight;
                    winViewer.Width = SystemParameters.FullPrimaryScreenWidth / 2;
                    winViewer.Show();
                    Topmost = true;
                    Top = SystemParameters.PrimaryScreenHeight / 4;
                    (Resources["hide"] as Storyboard).Begin();
                    break;

                // Unlike layouts 0 and 1, the viewer is shown and maximized before the camera
                // button is checked; SettingCam maximizes the new channel for layout 2.
                case 2:
                    winViewer.Show();
                    winViewer.WindowState = WindowState.Maximized;
                    if (RadioCams.currentIndex < 0)
                        radioCams[0].radioButton.IsChecked = true;
                    else
                        radioCams[RadioCams.currentIndex].radioButton.IsChecked = true;
                    Topmost = true;
                    Top = SystemParameters.PrimaryScreenHeight / 4;
                    (Resources["hide"] as Storyboard).Begin();
                    break;
            }
            // Runs after every layout branch, enabling the controls that need a camera.
            OnFirstRun();
        }
        /// <summary>
        /// Layout 3 always starts on the first camera, whatever StartCam says, with the viewer
        /// maximized.
        /// </summary>
        private void FirstRunBriefing()
        {
            winViewer.Show();
            winViewer.WindowState = WindowState.Maximized;
            radioCams[0].radioButton.IsChecked = true;
            OnFirstRun();
        }
        /// <summary>
        /// StateChanged is hooked only here, so minimizing or restoring this window before the
        /// first camera is set up does not reach MainWindow_StateChanged.
        /// </summary>
        private void OnFirstRun()
        {
            StateChanged += MainWindow_StateChanged;
            panelLayout.IsEnabled = true;
            panelPath.IsEnabled = true;
            panelSwitch.IsEnabled = true;
        }

        /// <summary>
        /// Asks the LightDXDLL functions for the device list each time it is called: it creates a
        /// handle, parents it to winHost, selects a capture source and fills a 2048-character
        /// buffer. The returned array keeps the empty strings the CR LF split leaves, and always
        /// contains the NICapUsbName from the config, appended at the end when the device list does
        /// not already hold it.
        /// </summary>
        private string[] GetAllCameras()
        {
            IntPtr hldxPtr = LightDXDLL.InitLightDX();
            LightDXDLL.AD_SetupParentWindow(hldxPtr, winHost.Handle);
            LightDXDLL.AD_SelectNICapSrc(hldxPtr, 6716, 256, 0);
            StringBuilder sb = new StringBuilder(2048);
            int listLength;
            LightDXDLL.ListAllCamerasByOrderW(hldxPtr, sb, out listLength);
            // Only the first listLength characters of the buffer are the list.
            string allCamera = sb.ToString(0, listLength);
            string usbName = App.ConfigMain["NICapUsbName"];
            List<string> list = new List<string>();
            bool hasUsb = false;
            foreach (string s in allCamera.Split(new[] { '\r', '\n' }))
            {
                list.Add(s);
                if (s == usbName)
                {
                    hasUsb = true;
                }
            }
            if (!hasUsb)
            {
                list.Add(usbName);
            }
            return list.ToArray();
        }
        /// <summary>
        /// After the dialog is accepted, the new camera is the last App.ConfigCam entry; when it is
        /// the first button, FirstRun lays out the windows that Window_Loaded skipped for lack of a
        /// device.
        /// </summary>
        private void btnSelectACam_Click(object sender, RoutedEventArgs e)
        {
            string[] allCamera = GetAllCameras();

            string buttonText = FindResource("c_textNew") as String;

            WinSelectCam select = new WinSelectCam(allCamera, buttonText);

            if (select.ShowDialog() == false) return;

            AddRadioCam(App.ConfigCam.Last()["Name"], App.ConfigCam.Count - 1, App.ConfigCam.Last()["DeviceName"]);
            if (radioCams.Count <= 1)
                FirstRun();
        }

        /// <summary>
        /// After the dialog, the button labels are refreshed from the names now in App.ConfigCam,
        /// assuming radioCams[i] matches App.ConfigCam[i] for every button. OK copies this window's
        /// state into App.ConfigMain with SaveIni before App.SaveINI writes, so those values are
        /// included, and then restarts; Cancel writes nothing here.
        /// </summary>
        private void btnEditCam_Click(object sender, RoutedEventArgs e)
        {
            if (radioCams.Count <= 0) return;
            string[] allCamera = GetAllCameras();
            WinEditCam editCam = new WinEditCam(allCamera);

            if (editCam.ShowDialog() == false) return;

            for (int i = 0; i < radioCams.Count; i++)
            {
                string name = App.ConfigCam[i]["Name"];
                radioCams[i].radioButton.Content = name;
            }

            string message = string.Format("{0}\n\n{1}",
                            FindResource("m_msgEditCam") as String, FindResource("m_msgRestart") as String);

            if (System.Windows.MessageBox.Show(message, "", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                SaveIni();
                App.SaveINI();
                App.RestartApp();
            }
        }
        /// <summary>
        /// Creates winViewer and wires it for the build: with App.Version 3 the viewer gets its own
        /// reduced button set, four image hosts and handlers that drive this window, and this
        /// window is collapsed and left out of the taskbar, so only the viewer and camera windows
        /// are seen. Other versions instead hand PhotoData and the viewer delegates that call back
        /// into this window.
        /// </summary>
        private void SpecialSetting()
        {
            winViewer = new WindowViewer();
            winViewer.btnSaveTo.Click += btnSaveTo_Click;
            winViewer.KeyDown += ControlCenter_KeyDown;
            switch (App.Version)
            {
                case 3:
                    winViewer.modeNew = false;
                    winViewer.ShowInTaskbar = true;
                    winViewer.textFolder.Text = textBoxPath.Text;
                    winViewer.btnFlowChange.Visibility = Visibility.Visible;
                    winViewer.btnToCam.Visibility = Visibility.Visible;
                    winViewer.btnMin.Visibility = Visibility.Visible;
                    winViewer.btnClose.Visibility = Visibility.Visible;
                    winViewer.btnNew.Visibility = Visibility.Visible;
                    winViewer.btnEnd.Visibility = Visibility.Collapsed;
                    winViewer.btnSaveTo.Visibility = Visibility.Collapsed;
                    winViewer.btnPrePage.Visibility = Visibility.Collapsed;
                    winViewer.btnNextPage.Visibility = Visibility.Collapsed;
                    winViewer.btnFinalPage.Visibility = Visibility.Collapsed;
                    winViewer.btnHomePage.Visibility = Visibility.Collapsed;
                    winViewer.btnMail.Visibility = Visibility.Collapsed;
                    winViewer.textCurrentPage.Visibility = Visibility.Collapsed;
                    winViewer.panelSaveBriefing.Visibility = Visibility.Visible;
                    winViewer.panelMerge.Visibility = Visibility.Collapsed;
                    winViewer.btnMin.Click += btnAllMinE_Click;
                    // Four hosts are created and the first marked selected; grabs and OCR results
                    // are written into imgHosts[ImageHost.selected].
                    winViewer.NewImageHost();
                    winViewer.NewImageHost();
                    winViewer.NewImageHost();
                    winViewer.NewImageHost();
                    winViewer.imgHosts[0].IsSelected = true;
                    winViewer.btnFlowChange.Click += btnFlowChange_Click;
                    winViewer.btnToCam.Click += btnCam_Click;
                    // The viewer's close button ends the program through btnEnd_Click and
                    // Window_Closing, not by closing the viewer alone.
                    winViewer.btnClose.Click += btnEnd_Click;
                    ShowInTaskbar = false;
                    Visibility = Visibility.Collapsed;
                    break;

                default:
                    PhotoData.ImageDataClick = Image_Click;
                    PhotoData.DataRightClick = PhotoRename;
                    winViewer.SaveSource = SaveTo;
                    winViewer.UpdateGallery = UpdateGallery;
                    winViewer.AddToGallery = AddToGallery;
                    break;
            }

            // FuncEnable[1] off removes the controls for adding and editing cameras; SettingCam
            // uses the same flag to remove the second-camera controls from each channel.
            if (App.FuncEnable[1] == false)
            {
                btnSelectACam.Visibility = Visibility.Collapsed;
                btnEditCam.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Copies state into App.ConfigMain without writing to disk; App.SaveINI does the write.
        /// Top and Left are stored only when the window is Normal, so a minimized or maximized
        /// position does not replace the last normal one. NumOfDevice becomes the button count,
        /// which Window_Loaded reads next time to decide whether to ask for a camera.
        /// </summary>
        public void SaveIni()
        {
            if (WindowState.Equals(WindowState.Normal))
            {
                App.ConfigMain["Top"] = Top.ToString();
                App.ConfigMain["Left"] = Left.ToString();
            }
            App.ConfigMain["Path"] = textBoxPath.Text;
            App.ConfigMain["StartCam"] = RadioCams.currentIndex.ToString();
            App.ConfigMain["LayoutMode"] = LayoutMode.ToString();
            App.ConfigMain["NumOfDevice"] = radioCams.Count.ToString();
        }

        /// <summary>
        /// Only layout 0 lets the window be dragged; LocationChanged then makes ArrangeWindows move
        /// the channel and viewer along.
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (layoutMode == 0)
                DragMove();
        }
        /// <summary>
        /// In layouts 1 and 2 this window is Topmost and runs the "show" and "hide" storyboards on
        /// mouse enter and leave, the same as on activation and deactivation.
        /// </summary>
        private void Window_MouseEnter(object sender, MouseEventArgs e)
        {
            if ((layoutMode == 1) || (layoutMode == 2))
            {
                (Resources["show"] as Storyboard).Begin();
            }
        }
        private void Window_MouseLeave(object sender, MouseEventArgs e)
        {
            if ((layoutMode == 1) || (layoutMode == 2))
            {
                (Resources["hide"] as Storyboard).Begin();
            }
        }
        /// <summary>
        /// Keeps the channel and viewer docked to this window as it moves; ArrangeWindows acts only
        /// in layout 0.
        /// </summary>
        private void Window_LocationChanged(object sender, EventArgs e)
        {
            ArrangeWindows();
        }

        /// <summary>
        /// The second camera is released first: unchecking its toggle runs btnAddCam_Unchecked,
        /// which passes the sub window to RadioCams.SetSubState and resets it. Channels and the
        /// viewer get allowClose set before Close is called, and all remaining windows are closed
        /// before the settings are saved, with radioCams and LayoutMode still in place for SaveIni.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (RadioCams.subIndex >= 0)
            {
                if (App.Version < 3)
                    radioCams[RadioCams.currentIndex].videoChannel.btnAddCam.IsChecked = false;
                else
                    radioCams[RadioCams.currentIndex].videoChannel.btnAddCamII.IsChecked = false;
            }
            if (radioCams != null)
            {
                foreach (RadioCams camera in radioCams)
                {
                    if (camera.videoChannel != null)
                    {
                        camera.videoChannel.allowClose = true;
                        camera.videoChannel.Close();
                    }
                }
            }
            if (winViewer != null)
            {
                // allowClose is static on WindowViewer but per instance on VideoChannel.
                WindowViewer.allowClose = true;
                winViewer.Close();
            }
            foreach (Window win in Application.Current.Windows)
            {
                if (win != this)
                {
                    win.Close();
                }
            }
            SaveIni();
            App.SaveINI();
        }

        /// <summary>
        /// Mirrors this window's state onto the viewer and the current channel: restoring shows and
        /// re-docks them, minimizing hides them; maximizing leaves them as they are.
        /// </summary>
        private void MainWindow_StateChanged(object sender, EventArgs e)
        {
            if (WindowState.Equals(WindowState.Normal))
            {
                if (winViewer != null)
                    winViewer.Show();
                if (RadioCams.currentIndex >= 0)
                    radioCams[RadioCams.currentIndex].videoChannel.Show();
                ArrangeWindows();
            }
            else if (WindowState == WindowState.Minimized)
            {
                if (winViewer != null)
                    winViewer.Hide();
                if (RadioCams.currentIndex >= 0)
                    radioCams[RadioCams.currentIndex].videoChannel.Hide();
            }
        }

        /// <summary>
        /// Docks windows only in layout 0 while this window is Normal. The channel is placed from
        /// this window's left, top and width, and the viewer after it: with Left 10, Width 120 and
        /// a channel ActualWidth of 600 the viewer goes to x 730; if the channel is hidden or
        /// maximized, or no camera is selected, it goes to x 130.
        /// </summary>
        private void ArrangeWindows()
        {
            if (layoutMode.Equals((byte)0))
                if (WindowState.Equals(WindowState.Normal))
                {
                    if (RadioCams.currentIndex >= 0)
                    {
                        radioCams[RadioCams.currentIndex].videoChannel.SetPosition(Left, Top, this.Width);
                        // ActualWidth is the rendered width, so a channel resized by hand is
                        // measured at its present size.
                        if (radioCams[RadioCams.currentIndex].videoChannel.IsVisible &&
                            (radioCams[RadioCams.currentIndex].videoChannel.WindowState.Equals(WindowState.Maximized) == false))
                            winViewer.SetPosition(Left + this.Width + radioCams[RadioCams.currentIndex].videoChannel.ActualWidth, Top, 0);
                        else
                            winViewer.SetPosition(Left + this.Width, Top, 0);
                    }
                    else
                    {
                        winViewer.SetPosition(Left + this.Width, Top, 0);
                    }
                }
        }

        /// <summary>
        /// One key handler shared by the viewer, every channel and every channel canvas. Keys are
        /// ignored while nothing has focus, while the mouse is captured, or when a TextBox or
        /// RichTextBox has focus, so typing is not taken as commands; the type test is exact, so
        /// controls derived from those types are not excluded. Channel keys act on the sending
        /// channel, or on its owner when the sender is a WinCanvas.
        /// </summary>
        private void ControlCenter_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (Keyboard.FocusedElement == null || Mouse.Captured != null) return;
            Type focusedType = Keyboard.FocusedElement.GetType();
            Type originType = sender.GetType();
            if ((focusedType == typeof(TextBox)) || (focusedType == typeof(RichTextBox))) return;
            switch (e.Key)
            {
                // Ctrl+1, Ctrl+2 and Ctrl+3 switch to layouts 0 to 2 through LayoutMode, only for
                // App.Version below 3.
                case System.Windows.Input.Key.D1:
                    if ((Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                         && (App.Version < 3))
                    {
                        LayoutMode = 0;
                        e.Handled = true;
                    }
                    break;
                case System.Windows.Input.Key.D2:
                    if ((Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                        && (App.Version < 3))
                    {
                        LayoutMode = 1;
                        e.Handled = true;
                    }
                    break;
                case System.Windows.Input.Key.D3:
                    if ((Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                        && (App.Version < 3))
                    {
                        LayoutMode = 2;
                        e.Handled = true;
                    }
                    break;
                // Ctrl+P grabs from the channel that received the key, else from the current
                // camera; Handled is set even when no camera is selected.
                case System.Windows.Input.Key.P:
                    if ((Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)))
                    {
                        if ((originType == typeof(VideoChannel)) || (originType == typeof(WinCanvas)))
                        {
                            VideoChannel channel = (originType == typeof(VideoChannel)) ? (sender as VideoChannel) : ((((WinCanvas)sender).Owner as VideoChannel));
                            DoVideoHotKey(channel, e.Key, true);
                        }
                        else if (RadioCams.currentIndex >= 0)
                            DoVideoHotKey(radioCams[RadioCams.currentIndex].videoChannel, e.Key, true);
                        e.Handled = true;
                    }

                    break;
                // Ctrl+Z toggles the second camera and Ctrl+X swaps or cycles cameras, both only
                // while a camera is selected and VideoChannel.enableSubCam is on.
                case System.Windows.Input.Key.Z:
                    if ((Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)))
                    {
                        if (RadioCams.currentIndex >= 0 && VideoChannel.enableSubCam)
                        {
                            DoVideoHotKey(radioCams[RadioCams.currentIndex].videoChannel, e.Key, true);
                            e.Handled = true;
                        }
                    }
                    break;
                case Key.X:
                    if ((Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)))
                    {
                        if (RadioCams.currentIndex >= 0 && VideoChannel.enableSubCam)
                        {
                            btnChangeCam_Click(null, null);
                            e.Handled = true;
                        }
                    }
                    break;
                // F1 and F2 act from any window and return without marking the key handled.
                case Key.F1:
                    btnCam_Click(null, null);
                    return;
                case Key.F2:
                    btnView_Click(null, null);
                    return;

                // Tab, Left, Right and the keypad +, - and / act only when a channel or its canvas
                // sent the key; from the viewer they pass through unhandled.
                case Key.Tab:
                    if ((originType == typeof(VideoChannel)) || (originType == typeof(WinCanvas)))
                    {
                        VideoChannel channel = (originType == typeof(VideoChannel)) ? (sender as VideoChannel) : ((((WinCanvas)sender).Owner as VideoChannel));
                        DoVideoHotKey(channel, e.Key);
                        e.Handled = true;
                    }
                    break;
                case Key.Left:
                    if ((originType == typeof(VideoChannel)) || (originType == typeof(WinCanvas)))
                    {
                        VideoChannel channel = (originType == typeof(VideoChannel)) ? (sender as VideoChannel) : ((((WinCanvas)sender).Owner as VideoChannel));
                        DoVideoHotKey(channel, e.Key);
                        e.Handled = true;
                    }
                    break;
                case Key.Right:
                    if ((originType == typeof(VideoChannel)) || (originType == typeof(WinCanvas)))
                    {
                        VideoChannel channel = (originType == typeof(VideoChannel)) ? (sender as VideoChannel) : ((((WinCanvas)sender).Owner as VideoChannel));
                        DoVideoHotKey(channel, e.Key);
                        e.Handled = true;
                    }
                    break;
                case Key.Add:
                    if ((originType == typeof(VideoChannel)) || (originType == typeof(WinCanvas)))
                    {
                        VideoChannel channel = (originType == typeof(VideoChannel)) ? (sender as VideoChannel) : ((((WinCanvas)sender).Owner as VideoChannel));
                        DoVideoHotKey(channel, e.Key);
                        e.Handled = true;
                    }
                    break;
                case Key.Subtract:
                    if ((originType == typeof(VideoChannel)) || (originType == typeof(WinCanvas)))
                    {
                        VideoChannel channel = (originType == typeof(VideoChannel)) ? (sender as VideoChannel) : ((((WinCanvas)sender).Owner as VideoChannel));
                        DoVideoHotKey(channel, e.Key);
                        e.Handled = true;
                    }
                    break;
                case Key.Divide:
                    if ((originType == typeof(VideoChannel)) || (originType == typeof(WinCanvas)))
                    {
                        VideoChannel channel = (originType == typeof(VideoChannel)) ? (sender as VideoChannel) : ((((WinCanvas)sender).Owner as VideoChannel));
                        DoVideoHotKey(channel, e.Key);
                        e.Handled = true;
                    }
                    break;
                // Ctrl with Oem3 toggles the channel's UI, again only when a channel or its canvas
                // sent the key.
                case Key.Oem3: 
                    if ((originType == typeof(VideoChannel)) || (originType == typeof(WinCanvas)))
                    {
                        VideoChannel channel = (originType == typeof(VideoChannel)) ? (sender as VideoChannel) : ((((WinCanvas)sender).Owner as VideoChannel));
                        if ((Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)))
                        {
                            DoVideoHotKey(channel, e.Key, true);
                            e.Handled = true;
                        }
                    }
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Performs the hot-key actions for a given channel, with modifiers taken from the flags
        /// rather than the live keyboard; it is also handed to each channel as DFormKeyDown. A null
        /// channel does nothing.
        /// </summary>
        private void DoVideoHotKey(VideoChannel channel, Key key, bool ctrl = false, bool alt = false, bool shift = false)
        {
            if (channel == null) return;
            switch (key)
            {
                case System.Windows.Input.Key.D1:
                    if ((ctrl) && (App.Version < 3))
                    {
                        LayoutMode = 0;
                    }
                    break;
                case System.Windows.Input.Key.D2:
                    if ((ctrl) && (App.Version < 3))
                    {
                        LayoutMode = 1;
                    }
                    break;
                case System.Windows.Input.Key.D3:
                    if ((ctrl) && (App.Version < 3))
                    {
                        LayoutMode = 2;
                    }
                    break;

                // Grabs only when the channel's grab button is enabled, so the key follows the
                // same state as the button.
                case System.Windows.Input.Key.P:
                    if ((ctrl))
                    {
                        if (channel.btnGrab.IsEnabled)
                        {
                            channel.btnGrabImage_Click(null, null);
                        }
                    }
                    break;
                // Flipping IsChecked raises Checked or Unchecked, which SettingCam wired to
                // btnAddCam_Checked and btnAddCam_Unchecked. App.Version below 3 uses btnAddCam
                // when it is enabled; otherwise btnAddCamII is tried.
                case System.Windows.Input.Key.Z:
                    if ((ctrl) && (RadioCams.currentIndex >= 0) && VideoChannel.enableSubCam)
                    {
                        if ((App.Version < 3) && radioCams[RadioCams.currentIndex].videoChannel.btnAddCam.IsEnabled)
                        {
                            radioCams[RadioCams.currentIndex].videoChannel.btnAddCam.IsChecked = !radioCams[RadioCams.currentIndex].videoChannel.btnAddCam.IsChecked;
                        }
                        else if (radioCams[RadioCams.currentIndex].videoChannel.btnAddCamII.IsEnabled)
                        {
                            radioCams[RadioCams.currentIndex].videoChannel.btnAddCamII.IsChecked = !radioCams[RadioCams.currentIndex].videoChannel.btnAddCamII.IsChecked;
                        }
                    }
                    break;
                case Key.X:
                    if ((ctrl) && (RadioCams.currentIndex >= 0) && VideoChannel.enableSubCam)
                    {
                        btnChangeCam_Click(null, null);
                    }
                    break;
                case Key.F1:
                    btnCam_Click(null, null);
                    return;
                case Key.F2:
                    btnView_Click(null, null);
                    return;
                case Key.Tab:
                    channel.ChangeModeIA();
                    break;
                case Key.Left:
                    channel.RotateLeft();
                    break;
                case Key.Right:
                    channel.RotateRight();
                    break;
                case Key.Add:
                    channel.ZoomIn();
                    break;
                case Key.Subtract:
                    channel.ZoomOut();
                    break;
                case Key.Divide:
                    channel.ZoomBack();
                    break;
                // Only the current camera's channel toggles its UI; any other channel, such as the
                // second camera's, ignores this key.
                case Key.Oem3:
                    if (ctrl)
                    {
                        if (channel.index == RadioCams.currentIndex)
                            channel.DisplayUI = !channel.DisplayUI;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Sets the shared root path through VideoChannel.SetPath and refreshes every channel
        /// created so far; the root goes into textBoxPath, which SaveIni stores as Path.
        /// </summary>
        private void Browse_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            folderBrowserDialog1.ShowNewFolderButton = true;
            if (folderBrowserDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string path = folderBrowserDialog1.SelectedPath;
                textBoxPath.Text = path;
                VideoChannel.SetPath(path);
                foreach (RadioCams item in radioCams)
                {
                    if (item.videoChannel != null)
                        item.videoChannel.RefreshPath();
                }
            }
        }

        /// <summary>
        /// Closing this window ends the program; Window_Closing closes everything else and saves.
        /// </summary>
        private void btnEnd_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnMin_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Minimize button of a layout-3 channel: minimizes the channel and hides the viewer.
        /// </summary>
        private void btnAllMinV_Click(object sender, RoutedEventArgs e)
        {
            radioCams[RadioCams.currentIndex].videoChannel.WindowState = WindowState.Minimized;
            winViewer.Hide();
        }

        /// <summary>
        /// Minimize button of the App.Version 3 viewer: hides the current channel when any camera
        /// exists and minimizes the viewer; with cameras present, RadioCams.currentIndex must be a
        /// valid index.
        /// </summary>
        private void btnAllMinE_Click(object sender, RoutedEventArgs e)
        {
            if (radioCams.Count > 0)
                radioCams[RadioCams.currentIndex].videoChannel.Hide();
            winViewer.WindowState = WindowState.Minimized;
        }

        private void Window_Activated(object sender, EventArgs e)
        {
            if ((layoutMode == 1) || (layoutMode == 2))
            {
                (Resources["show"] as Storyboard).Begin();
            }
        }

        private void Window_Deactivated(object sender, EventArgs e)
        {
            if ((layoutMode == 1) || (layoutMode == 2))
            {
                (Resources["hide"] as Storyboard).Begin();
            }
        }

        private void btnHome_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Normal;
            Activate();
        }

        /// <summary>
        /// With no selection the first camera is checked; a checked current camera is brought
        /// forward and, if minimized, restored as Maximized for LayoutMode 2 or above, else Normal.
        /// An unchecked current camera is checked again, which goes through radioButton_Checked and
        /// ShowVideoChannel.
        /// </summary>
        private void btnCam_Click(object sender, RoutedEventArgs e)
        {
            if (radioCams.Count <= 0) return;
            if (RadioCams.currentIndex < 0)
            {
                radioCams[0].radioButton.IsChecked = true;
            }
            else if (radioCams[RadioCams.currentIndex].radioButton.IsChecked == true)
            {
                if (radioCams[RadioCams.currentIndex].videoChannel.IsVisible)
                    radioCams[RadioCams.currentIndex].videoChannel.Activate();
                else
                    radioCams[RadioCams.currentIndex].videoChannel.Show();
                if (radioCams[RadioCams.currentIndex].videoChannel.WindowState == WindowState.Minimized)
                    radioCams[RadioCams.currentIndex].videoChannel.WindowState = (LayoutMode >= 2) ? WindowState.Maximized : WindowState.Normal;
            }
            else
            {
                radioCams[RadioCams.currentIndex].radioButton.IsChecked = true;
            }
        }

        /// <summary>
        /// Brings the viewer forward and sets its state from the layout on every call; with
        /// App.Version 3 the current channel is hidden, so viewer and camera window take turns on
        /// screen.
        /// </summary>
        private void btnView_Click(object sender, RoutedEventArgs e)
        {
            if (winViewer.IsVisible) winViewer.Activate();
            else winViewer.Show();
            winViewer.WindowState = (LayoutMode >= 2) ? WindowState.Maximized : WindowState.Normal;
            if (App.Version == 3)
                radioCams[RadioCams.currentIndex].videoChannel.Hide();
        }

        /// <summary>
        /// Layout buttons go through the LayoutMode setter, so UpdateMode re-lays out the windows
        /// at once.
        /// </summary>
        private void btnLayout1_Click(object sender, RoutedEventArgs e)
        {
            LayoutMode = 0;

        }

        private void btnLayout2_Click(object sender, RoutedEventArgs e)
        {
            LayoutMode = 1;
        }
        private void btnLayout3_Click(object sender, RoutedEventArgs e)
        {
            LayoutMode = 2;
        }
        /// <summary>
        /// Re-lays out the viewer and current channel for the layout; it needs
        /// RadioCams.currentIndex to point at a camera whose channel exists. Layout 0 docks both
        /// beside this window at half the full-screen height and 1/2.5 of its width, for example
        /// 768 wide on a 1920-wide screen.
        /// </summary>
        public void UpdateMode()
        {
            switch (LayoutMode)
            {
                case 0:
                    radioCams[RadioCams.currentIndex].videoChannel.Show();
                    radioCams[RadioCams.currentIndex].videoChannel.WindowState = WindowState.Normal;
                    radioCams[RadioCams.currentIndex].videoChannel.SetPosition(Left, Top, this.Width);
                    radioCams[RadioCams.currentIndex].videoChannel.Height = SystemParameters.FullPrimaryScreenHeight / 2;
                    radioCams[RadioCams.currentIndex].videoChannel.Width = SystemParameters.FullPrimaryScreenWidth / 2.5;
                    winViewer.Show();
                    winViewer.WindowState = WindowState.Normal;
                    winViewer.SetPosition(Left + this.Width + radioCams[RadioCams.currentIndex].videoChannel.Width, Top, 0);
                    winViewer.Height = SystemParameters.FullPrimaryScreenHeight / 2;
                    winViewer.Width = SystemParameters.FullPrimaryScreenWidth / 2.5;
                    Topmost = false;
                    // A storyboard animation on Left overrides any local value; removing it with a
                    // null animation lets Left = 0 take effect.
                    this.BeginAnimation(Window.LeftProperty, null);
                    Left = 0;
                    // The viewer is activated first and the channel last, so the channel ends up
                    // in front.
                    winViewer.Activate();
                    radioCams[RadioCams.currentIndex].videoChannel.Activate();
                    break;

                // Layout 1 gives the channel the left half and the viewer the right half, both at
                // full height, with this window Topmost and the "hide" storyboard started.
                case 1:
                    radioCams[RadioCams.currentIndex].videoChannel.Show();
                    radioCams[RadioCams.currentIndex].videoChannel.WindowState = WindowState.Normal;
                    radioCams[RadioCams.currentIndex].videoChannel.Top = 0;
                    radioCams[RadioCams.currentIndex].videoChannel.Left = 0;
                    radioCams[RadioCams.currentIndex].videoChannel.Height = SystemParameters.FullPrimaryScreenHeight;
                    radioCams[RadioCams.currentIndex].videoChannel.Width = SystemParameters.FullPrimaryScreenWidth / 2;
                    winViewer.Show();
                    winViewer.WindowState = WindowState.Normal;
                    winViewer.Top = 0;
                    winViewer.Left = SystemParameters.FullPrimaryScreenWidth / 2;
                    winViewer.Height = SystemParameters.FullPrimaryScreenHeight;
                    winViewer.Width = SystemParameters.FullPrimaryScreenWidth / 2;
                    Topmost = true;
                    Top = SystemParameters.PrimaryScreenHeight / 4;
                    (Resources["hide"] as Storyboard).Begin();
                    winViewer.Activate();
                    radioCams[RadioCams.currentIndex].videoChannel.Activate();
                    break;

                // Layout 2 maximizes both the viewer and the channel, and this Topmost window is
                // activated last.
                case 2:
                    Topmost = true;
                    Top = SystemParameters.PrimaryScreenHeight / 4;
                    (Resources["hide"] as Storyboard).Begin();
                    winViewer.Show();
                    winViewer.WindowState = WindowState.Maximized;
                    radioCams[RadioCams.currentIndex].videoChannel.Show();
                    radioCams[RadioCams.currentIndex].videoChannel.WindowState = WindowState.Maximized;
                    Activate();
                    break;

                // Layout 3 maximizes both windows and sets each full-screen button's content to
                // the "normal" resource stored on that button; the viewer's own full-screen button
                // is collapsed.
                case 3:
                    radioCams[RadioCams.currentIndex].videoChannel.Top = 0;
                    radioCams[RadioCams.currentIndex].videoChannel.Left = 0;
                    radioCams[RadioCams.currentIndex].videoChannel.WindowState = WindowState.Maximized;
                    radioCams[RadioCams.currentIndex].videoChannel.btnFull.Content = radioCams[RadioCams.currentIndex].videoChannel.btnFull.Resources["normal"];
                    winViewer.WindowState = WindowState.Maximized;
                    winViewer.btnFull.Visibility = Visibility.Collapsed;
                    winViewer.btnFull.Content = winViewer.btnFull.Resources["normal"];
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Shows RadioCams.currentIndex rather than the sender's camera, so it relies on RadioCams
        /// having updated that index before this handler runs.
        /// </summary>
        private void radioButton_Checked(object sender, RoutedEventArgs e)
        {
            ShowVideoChannel(RadioCams.currentIndex);
        }

        /// <summary>
        /// Creates the camera's channel on first use and wires it once through SettingCam, so
        /// repeated selection never adds duplicate handlers. A hidden channel is shown and, when
        /// RadioCams.recordState is set, given the saved window state, plus the saved position when
        /// that state is Normal. A new channel starts its camera with ActivateCam; otherwise
        /// Silence is cleared on the current camera, which is camIndex when called from
        /// radioButton_Checked.
        /// </summary>
        private void ShowVideoChannel(int camIndex)
        {
            bool isNew = radioCams[camIndex].videoChannel == null;
            if (isNew)
            {
                radioCams[camIndex].videoChannel = new VideoChannel(camIndex, layoutMode);
                SettingCam(camIndex);
            }

            if (radioCams[camIndex].videoChannel.IsVisible)
                radioCams[camIndex].videoChannel.Activate();
            else
            {
                radioCams[camIndex].videoChannel.Show();
                if (RadioCams.recordState)
                {
                    radioCams[camIndex].videoChannel.WindowState = RadioCams.winState;
                    if (radioCams[camIndex].videoChannel.WindowState == WindowState.Normal)
                    {
                        radioCams[camIndex].videoChannel.SetPosition(RadioCams.winPos);
                    }

                }
            }

            if (isNew)
                radioCams[camIndex].videoChannel.ActivateCam();
            else
                radioCams[RadioCams.currentIndex].videoChannel.Silence = false;
        }

        /// <summary>
        /// Shows a camera as the second window: its radio button is disabled so it cannot also be
        /// picked as main camera, and it gets a normal border, hidden controls, Topmost and a
        /// 10-high lightBorder, all undone in btnAddCam_Unchecked. Without a recorded sub position
        /// it takes a quarter of the primary screen, 480 by 270 on 1920 by 1080. Closing is
        /// subscribed here and removed on uncheck, keeping one subscription per showing.
        /// </summary>
        private void ShowSubVideo(int camIndex)
        {
            bool isNew = radioCams[camIndex].videoChannel == null;
            if (isNew)
            {
                radioCams[camIndex].videoChannel = new VideoChannel(camIndex, layoutMode);
                SettingCam(camIndex);
            }

            radioCams[camIndex].radioButton.IsEnabled = false;
            radioCams[camIndex].videoChannel.WindowStyle = WindowStyle.SingleBorderWindow;
            radioCams[camIndex].videoChannel.gridCtrl.Visibility = Visibility.Collapsed;
            radioCams[camIndex].videoChannel.Topmost = true;
            radioCams[camIndex].videoChannel.lightBorder.Height = 10;
            radioCams[camIndex].videoChannel.btnUI.Visibility = Visibility.Hidden;
            radioCams[camIndex].videoChannel.Closing += SubChannel_Closing;
            if (RadioCams.recordSubState)
            {
                radioCams[camIndex].videoChannel.SetPosition(RadioCams.subPos);
            }
            else
            {
                radioCams[camIndex].videoChannel.Width = SystemParameters.PrimaryScreenWidth / 4;
                radioCams[camIndex].videoChannel.Height = SystemParameters.PrimaryScreenHeight / 4;
            }
            radioCams[camIndex].videoChannel.Show();
            radioCams[camIndex].videoChannel.WindowState = WindowState.Normal;
            if (isNew)
                radioCams[camIndex].videoChannel.ActivateCam();
            else
                radioCams[camIndex].videoChannel.UpdateMaskLocation();
        }

        /// <summary>
        /// Wires a new channel once: its delegates, key handlers and buttons call back into this
        /// window. Layouts 0 to 2 size and place it and hook the gallery, OCR, barcode, folder and
        /// second-camera buttons; layout 3 maximizes it and shows the layout-3 button set.
        /// FuncEnable flags and the CUSTOM_CURSOR build then hide or show optional controls.
        /// </summary>
        private void SettingCam(int camIndex)
        {
            radioCams[camIndex].videoChannel.btnFlowChange.Click += btnFlowChange_Click;
            radioCams[camIndex].videoChannel.btnClose.Click += btnEnd_Click;
            radioCams[camIndex].videoChannel.ChangeFlowDirection(flowLeftToRight);
            radioCams[camIndex].videoChannel.KeyDown += ControlCenter_KeyDown;
            radioCams[camIndex].videoChannel.winCanvas.KeyDown += ControlCenter_KeyDown;
            radioCams[camIndex].videoChannel.GrabToViewer = GrabToViewer;
            radioCams[camIndex].videoChannel.ViewImages = ShowImages;
            radioCams[camIndex].videoChannel.DSnapshot = GrabAllImage;
            radioCams[camIndex].videoChannel.DFormKeyDown = DoVideoHotKey;//for synchronized command

            if (layoutMode != 3)
            {
                // The default branch covers layout 0 and uses the per-camera Height and Width from
                // App.ConfigCam, where 0 means half the full-screen height or a third of its
                // width.
                switch (layoutMode)
                {
                    default:
                        radioCams[camIndex].videoChannel.WindowState = WindowState.Normal;
                        radioCams[camIndex].videoChannel.SetPosition(Left, Top, this.Width);
                        try
                        {
                            string hString = App.ConfigCam[camIndex]["Height"];
                            string wString = App.ConfigCam[camIndex]["Width"];
                            double number = Convert.ToDouble(hString);
                            radioCams[camIndex].videoChannel.Height = (number != 0) ? number : SystemParameters.FullPrimaryScreenHeight / 2;
                            number = Convert.ToDouble(wString);
                            radioCams[camIndex].videoChannel.Width = (number != 0) ? number : SystemParameters.FullPrimaryScreenWidth / 3;
                        }
                        catch (Exception ex)
                        {
                            System.Windows.MessageBox.Show(ex.Message, "Cam size");
                        }
                        break;

                    case 1:
                        radioCams[camIndex].videoChannel.WindowState = WindowState.Normal;
                        radioCams[camIndex].videoChannel.Top = 0;
                        radioCams[camIndex].videoChannel.Left = 0;
                        radioCams[camIndex].videoChannel.Height = SystemParameters.FullPrimaryScreenHeight;
                        radioCams[camIndex].videoChannel.Width = SystemParameters.FullPrimaryScreenWidth / 2;
                        break;

                    case 2:
                        radioCams[camIndex].videoChannel.WindowState = WindowState.Maximized;
                        break;
                }

                //Event of UI 
                radioCams[camIndex].videoChannel.IsVisibleChanged += videoChannel_IsVisibleChanged;

                //Setting for general use
                radioCams[camIndex].videoChannel.tabGallery.IsSelected = true;
                radioCams[camIndex].videoChannel.DoOcrFromFile = DoOcr;
                radioCams[camIndex].videoChannel.DoBarcodeFromFile = DoBarcode;

                //Button event for functions
                radioCams[camIndex].videoChannel.btnBrowse.Click += btnOpenPath_Click;
                radioCams[camIndex].videoChannel.DeleteViewerPhoto = DeleteViewer;

                //Button "Change camera" event
                radioCams[camIndex].videoChannel.btnChangeCam.Click += btnChangeCam_Click;

                //Button "AddCam" event
                radioCams[camIndex].videoChannel.btnAddCam.Checked += btnAddCam_Checked;
                radioCams[camIndex].videoChannel.btnAddCam.Unchecked += btnAddCam_Unchecked;
            }
            else
            {
                //Initialize window state
                radioCams[camIndex].videoChannel.WindowState = WindowState.Maximized;
                radioCams[camIndex].videoChannel.ShowInTaskbar = true;

                //Setting button for custom viewer
                radioCams[camIndex].videoChannel.btnMin.Visibility = Visibility.Visible;
                radioCams[camIndex].videoChannel.btnClose.Visibility = Visibility.Visible;
                radioCams[camIndex].videoChannel.btnFlowChange.Visibility = Visibility.Visible;
                radioCams[camIndex].videoChannel.btnToViewer.Visibility = Visibility.Visible;
                radioCams[camIndex].videoChannel.btnDevice.Visibility = Visibility.Visible;
                radioCams[camIndex].videoChannel.btnUI.Visibility = Visibility.Visible;
                radioCams[camIndex].videoChannel.panelPerspective.Visibility = Visibility.Visible;
                radioCams[camIndex].videoChannel.checkActivateViewer.Visibility = Visibility.Visible;
                radioCams[camIndex].videoChannel.btnEnd.Visibility = Visibility.Collapsed;
                radioCams[camIndex].videoChannel.btnCamPanelCtrl.Visibility = Visibility.Collapsed;
                radioCams[camIndex].videoChannel.btnBinarySet.Visibility = Visibility.Collapsed;
                // In layout 3 the channel's own minimize, viewer and device buttons do the work of
                // this collapsed window's controls.
                radioCams[camIndex].videoChannel.btnMin.Click += btnAllMinV_Click;
                radioCams[camIndex].videoChannel.btnToViewer.Click += btnView_Click;
                radioCams[camIndex].videoChannel.btnDevice.Click += btnEditCam_Click;

                //Button "Change camera" event
                radioCams[camIndex].videoChannel.btnChangeCamII.Click += btnChangeCam_Click;

                //Button AddCamII event
                radioCams[camIndex].videoChannel.btnAddCamII.Checked += btnAddCam_Checked;
                radioCams[camIndex].videoChannel.btnAddCamII.Unchecked += btnAddCam_Unchecked;

                //Initialize UI visibility for general use
                radioCams[camIndex].videoChannel.panelBriefing.Visibility = Visibility.Visible;
                radioCams[camIndex].videoChannel.panelGrab.Visibility = Visibility.Collapsed;
                radioCams[camIndex].videoChannel.camPanel.Visibility = Visibility.Collapsed;
                radioCams[camIndex].videoChannel.zoomPanel.Visibility = Visibility.Collapsed;
                radioCams[camIndex].videoChannel.groupBook.Visibility = Visibility.Collapsed;
                radioCams[camIndex].videoChannel.groupFolder.Visibility = Visibility.Collapsed;
                radioCams[camIndex].videoChannel.groupFormat.Visibility = Visibility.Collapsed;
                radioCams[camIndex].videoChannel.groupDpi.Visibility = Visibility.Collapsed;
                radioCams[camIndex].videoChannel.groupFileName.Visibility = Visibility.Collapsed;
                radioCams[camIndex].videoChannel.tabMark.Visibility = Visibility.Visible;
                radioCams[camIndex].videoChannel.tabMark.IsSelected = true;
                radioCams[camIndex].videoChannel.tabGallery.Visibility = Visibility.Collapsed;
                radioCams[camIndex].videoChannel.tabImageProcessing.Visibility = Visibility.Collapsed;
            }

            // Each FuncEnable flag gates one group: [0] panelMultiDeskew, [1] the second-camera
            // and device buttons, [2] panelDSnapshot, [3] parameter save and load, [4]
            // btnAdjustFov.
            if (App.FuncEnable[0] == false)
            {
                radioCams[camIndex].videoChannel.panelMultiDeskew.Visibility = Visibility.Collapsed;
            }
            if (App.FuncEnable[1] == false)
            {
                radioCams[camIndex].videoChannel.btnAddCam.Visibility = Visibility.Collapsed;
                radioCams[camIndex].videoChannel.btnChangeCam.Visibility = Visibility.Collapsed;
                radioCams[camIndex].videoChannel.btnDevice.Visibility = Visibility.Collapsed;
                // enableSubCam is static, so turning it off here affects every channel as well as
                // the Ctrl+Z and Ctrl+X keys.
                VideoChannel.enableSubCam = false;
                if (App.Version == 3)
                {
                    radioCams[camIndex].videoChannel.btnAddCamII.Visibility = Visibility.Collapsed;
                    radioCams[camIndex].videoChannel.btnChangeCamII.Visibility = Visibility.Collapsed;
                    // With the second-camera buttons gone, the grab and record buttons each span
                    // two grid columns.
                    Grid.SetColumnSpan(radioCams[camIndex].videoChannel.btnGrabII, 2);
                    Grid.SetColumnSpan(radioCams[camIndex].videoChannel.btnRecordII, 2);
                }
            }
            if (App.FuncEnable[2])
            {
                radioCams[camIndex].videoChannel.panelDSnapshot.Visibility = Visibility.Visible;
            }
            if (App.FuncEnable[3] == false)
            {
                radioCams[camIndex].videoChannel.btnSaveParameter.Visibility = Visibility.Collapsed;
                radioCams[camIndex].videoChannel.btnLoadParameter.Visibility = Visibility.Collapsed;
            }
            if (App.FuncEnable[4] == false)
            {
                radioCams[camIndex].videoChannel.btnAdjustFov.Visibility = Visibility.Collapsed;
            }
            
            // In the CUSTOM_CURSOR build menuThick and panelColor2 are moved to positions 5 and 6
            // of panelGeneral. Each is removed before it is inserted because an element can belong
            // to only one Children collection; Insert throws if fewer than five children remain
            // after the removals.
            if(App.CustomVersion == Constant.CUSTOM_CURSOR)
            {
                radioCams[camIndex].videoChannel.btnZoomOG.Visibility = Visibility.Visible;

                radioCams[camIndex].videoChannel.btnCursor.Visibility = Visibility.Collapsed;
                radioCams[camIndex].videoChannel.panelOpacity.Visibility = Visibility.Collapsed;
                radioCams[camIndex].videoChannel.btnZoomBack2.Visibility = Visibility.Collapsed;
                radioCams[camIndex].videoChannel.btnAddCamII.Visibility = Visibility.Collapsed;
                radioCams[camIndex].videoChannel.btnChangeCamII.Visibility = Visibility.Collapsed;
                Grid.SetColumnSpan(radioCams[camIndex].videoChannel.btnGrabII, 2);
                Grid.SetColumnSpan(radioCams[camIndex].videoChannel.btnRecordII, 2);
                StackPanel panel = radioCams[camIndex].videoChannel.panelGeneral;
                Menu menuThick = radioCams[camIndex].videoChannel.menuThick;
                Grid panelColor2 = radioCams[camIndex].videoChannel.panelColor2;
                panel.Children.Remove(menuThick);
                panel.Children.Remove(panelColor2);
                panel.Children.Insert(5, menuThick);
                panel.Children.Insert(6, panelColor2);
            }
        }

        /// <summary>
        /// Layouts 0 to 2 add the saved file to the viewer by path; layout 3 converts the grabbed
        /// image and sets it as the background of the selected host. For serial grabs the viewer is
        /// shown but not activated.
        /// </summary>
        private void GrabToViewer(System.Drawing.Image image, bool serial, string path)
        {
            winViewer.Show();
            if (layoutMode < 3)
            {
                winViewer.AddImage(path, true);
            }
            else
            {
                BitmapSource bs = ImageTool.CreateBitmapSourceFromBitmap(image);
                winViewer.imgHosts[ImageHost.selected].SetImageBackground(bs, path);
            }
            if(!serial)
                winViewer.Activate();
        }

        /// <summary>
        /// Adds a saved file to the current channel's gallery only when its gallery is enabled and
        /// the file's folder equals the channel's FolderPath as an exact string.
        /// </summary>
        private void AddToGallery(string filename)
        {
            if (RadioCams.currentIndex < 0) return;
            if (radioCams[RadioCams.currentIndex].videoChannel.enableGallery == true &&
                Path.GetDirectoryName(filename) == radioCams[RadioCams.currentIndex].videoChannel.FolderPath)
            {
                radioCams[RadioCams.currentIndex].videoChannel.AddPhotoData(filename);
            }
        }

        private void Image_Click(string path)
        {
            winViewer.Show();
            winViewer.AddImage(path, true);
            radioCams[RadioCams.currentIndex].videoChannel.RefreshLabelSelect();
            winViewer.Activate();
        }

        /// <summary>
        /// Renames through the WinRename dialog; nothing happens on cancel, an empty result or an
        /// unchanged path. A file shown in the viewer is removed before the move and added back
        /// under its new name, since the viewer's photoList holds paths. File.Move throws when the
        /// target exists, and the catch shows the message.
        /// </summary>
        private void PhotoRename(PhotoData data)
        {
            string path = data.Fullname;
            WinRename rename = new WinRename(path);
            if (rename.ShowDialog() == true)
            {
                try
                {
                    string dstPath = WinRename.Result;
                    if (dstPath == string.Empty || dstPath == path) return; 
                    bool isSelect = false;
                    if (winViewer.photoList.Contains(path))
                    {
                        winViewer.RemoveSelectedPhoto(path);
                        isSelect = true;
                    }
                    File.Move(path, dstPath);
                    data.Fullname = dstPath;
                    if (isSelect)
                    {
                        winViewer.AddImage(dstPath, true);
                    }
                    data.UpdateInformation();
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.Message);
                }
            }
        }
        /// <summary>
        /// Rename to a given target, used by DoBarcode. Unlike the dialog version it replaces an
        /// existing target: that file is first removed from the viewer and deleted, then the source
        /// is moved and re-added in the same way.
        /// </summary>
        private void PhotoRename(PhotoData data, string dstName)
        {
            try
            {                
                string path = data.Fullname;
                if (dstName == string.Empty || dstName == path)
                    return;
                if (winViewer.photoList.Contains(dstName))
                {
                    winViewer.RemoveSelectedPhoto(dstName);
                }

                if (File.Exists(dstName))
                    File.Delete(dstName);

                bool isSelect = false;
                if (winViewer.photoList.Contains(path))
                {
                    winViewer.RemoveSelectedPhoto(path);
                    isSelect = true;
                }
                File.Move(path, dstName);
                data.Fullname = dstName;
                if (isSelect)
                {
                    winViewer.AddImage(dstName, true);
                }
                data.UpdateInformation();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Removes deleted files from the viewer's photoList so it does not keep showing them;
        /// files not in the list are skipped.
        /// </summary>
        private void DeleteViewer(string[] fileList)
        {
            foreach (string filename in fileList)
            {
                if (winViewer.photoList.Contains(filename))
                {
                    winViewer.RemoveSelectedPhoto(filename);
                }
            }
        }

        /// <summary>
        /// Starts the second camera. With at most one camera the user must add one first;
        /// cancelling unchecks the toggle, and while subIndex is -1 the uncheck handler returns at
        /// once. A subIndex already set, as btnChangeCam_Click sets it, is used as is; otherwise
        /// the camera after the current one is taken, wrapping: with two cameras and current 1, the
        /// second camera is 0.
        /// </summary>
        private void btnAddCam_Checked(object sender, RoutedEventArgs e)
        {
            if (radioCams.Count <= 1)
            {
                string[] allCamera = GetAllCameras();
                string buttonText = FindResource("c_textFinish") as String;
                WinSelectCam select = new WinSelectCam(allCamera, buttonText);

                if (select.ShowDialog() == false)
                {
                    (sender as ToggleButton).IsChecked = false;
                    return;
                }

                AddRadioCam(App.ConfigCam.Last()["Name"], App.ConfigCam.Count - 1, App.ConfigCam.Last()["DeviceName"]);
            }

            if (RadioCams.subIndex < 0)
            {
                RadioCams.subIndex = RadioCams.currentIndex + 1;
                if (RadioCams.subIndex >= radioCams.Count)
                    RadioCams.subIndex = 0;
            }
            ShowSubVideo(RadioCams.subIndex);

            // Silence is cleared for the second camera here; btnAddCam_Unchecked sets it again.
            radioCams[RadioCams.subIndex].videoChannel.Silence = false;
        }

        /// <summary>
        /// Undoes ShowSubVideo: RadioCams.SetSubState receives the window before it is hidden, then
        /// its controls, border, Topmost and style are restored, its radio button is re-enabled,
        /// the Closing handler is removed and subIndex returns to -1.
        /// </summary>
        private void btnAddCam_Unchecked(object sender, RoutedEventArgs e)
        {
            if (RadioCams.subIndex < 0)
                return;

            RadioCams.SetSubState(radioCams[RadioCams.subIndex].videoChannel);
            radioCams[RadioCams.subIndex].videoChannel.Hide();
            radioCams[RadioCams.subIndex].videoChannel.Silence = true;
            radioCams[RadioCams.subIndex].videoChannel.gridCtrl.Visibility = Visibility.Visible;
            radioCams[RadioCams.subIndex].videoChannel.Topmost = false;
            radioCams[RadioCams.subIndex].videoChannel.lightBorder.Height = 20;
            radioCams[RadioCams.subIndex].videoChannel.btnUI.Visibility = Visibility.Visible;
            radioCams[RadioCams.subIndex].radioButton.IsEnabled = true;
            radioCams[RadioCams.subIndex].videoChannel.WindowStyle = WindowStyle.None;
            radioCams[RadioCams.subIndex].videoChannel.UpdateMaskLocation();
            radioCams[RadioCams.subIndex].videoChannel.Closing -= SubChannel_Closing;
            RadioCams.subIndex = -1;
        }
        /// <summary>
        /// Closing the second window unchecks the current channel's toggle, which runs
        /// btnAddCam_Unchecked to hide and reset it.
        /// </summary>
        private void SubChannel_Closing(object sender, CancelEventArgs e)
        {
            if (App.Version < 3)
                radioCams[RadioCams.currentIndex].videoChannel.btnAddCam.IsChecked = false;
            else
                radioCams[RadioCams.currentIndex].videoChannel.btnAddCamII.IsChecked = false;
        }
        /// <summary>
        /// With a second camera running, swaps main and second; the order is required. Example
        /// current 0, sub 1: unchecking the toggle hides camera 1, re-enables its button and sets
        /// subIndex to -1; subIndex is then set to 0; checking camera 1's button makes it current;
        /// checking its toggle makes btnAddCam_Checked show camera 0 as second. Without a second
        /// camera it moves to the next camera, wrapping: current 2 of 3 goes to 0.
        /// </summary>
        private void btnChangeCam_Click(object sender, RoutedEventArgs e)
        {
            if (radioCams.Count <= 1)
                return;
            if (RadioCams.subIndex >= 0)
            {
                int subIndex = RadioCams.subIndex;
                int currentIndex = RadioCams.currentIndex;
                if (App.Version < 3)
                    radioCams[RadioCams.currentIndex].videoChannel.btnAddCam.IsChecked = false;
                else
                    radioCams[RadioCams.currentIndex].videoChannel.btnAddCamII.IsChecked = false;

                RadioCams.subIndex = currentIndex;
                radioCams[subIndex].radioButton.IsChecked = true;

                if (App.Version < 3)
                    radioCams[subIndex].videoChannel.btnAddCam.IsChecked = true;
                else
                    radioCams[subIndex].videoChannel.btnAddCamII.IsChecked = true;
            }
            else
            {
                int nextIndex = RadioCams.currentIndex + 1;
                if (nextIndex >= radioCams.Count) nextIndex = 0;
                radioCams[nextIndex].radioButton.IsChecked = true;
            }
        }
        /// <summary>
        /// Flips the direction on every channel created so far and on the viewer's panels; channels
        /// created later take flowLeftToRight in SettingCam.
        /// </summary>
        private void btnFlowChange_Click(object sender, RoutedEventArgs e)
        {
            if (flowLeftToRight)
            {
                foreach (RadioCams item in radioCams)
                {
                    if (item.videoChannel != null)
                        item.videoChannel.ChangeFlowDirection(false);
                }
                winViewer.subPanel.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                winViewer.toolPanel.FlowDirection = System.Windows.FlowDirection.RightToLeft;
                winViewer.toolPanel.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                flowLeftToRight = false;
            }
            else
            {
                foreach (RadioCams item in radioCams)
                {
                    if (item.videoChannel != null)
                        item.videoChannel.ChangeFlowDirection(true);
                }
                winViewer.subPanel.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                winViewer.toolPanel.FlowDirection = System.Windows.FlowDirection.LeftToRight;
                winViewer.toolPanel.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                flowLeftToRight = true;
            }

        }
        /// <summary>
        /// Splits the chosen folder into a root and a last name: picking C:\Scans\Book1 sets the
        /// shared root to C:\Scans and the current channel's folder to Book1. For a drive root such
        /// as C:\ Directory.GetParent returns null, so the root becomes C:\ and the channel's
        /// folder is left as it was. All created channels then refresh to the new root.
        /// </summary>
        private void btnOpenPath_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            folderBrowserDialog1.ShowNewFolderButton = true;
            folderBrowserDialog1.SelectedPath = radioCams[RadioCams.currentIndex].videoChannel.FolderPath;
            if (folderBrowserDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string path = folderBrowserDialog1.SelectedPath;
                if (Directory.GetParent(folderBrowserDialog1.SelectedPath) != null)
                {
                    path = Directory.GetParent(folderBrowserDialog1.SelectedPath).FullName;
                    string folder = Path.GetFileName(folderBrowserDialog1.SelectedPath);
                    radioCams[RadioCams.currentIndex].videoChannel.FolderPath = folder;
                    radioCams[RadioCams.currentIndex].videoChannel.textBoxFolder.Text = folder;
                }
                textBoxPath.Text = path;
                VideoChannel.SetPath(path);
                foreach (RadioCams item in radioCams)
                {
                    if (item.videoChannel != null)
                        item.videoChannel.RefreshPath();
                }
            }
        }
        /// <summary>
        /// OCR runs cModi.DoOcr on a worker thread while the modal winMessage keeps pumping UI
        /// messages; the completion handler runs on the UI thread, fills the selected host and
        /// closes the dialog, which lets ShowDialog return.
        /// </summary>
        private void DoOcr(string filename)
        {
            cModi = new ModiTool(filename);
            BackgroundWorker workerOcr = new BackgroundWorker();
            workerOcr.WorkerSupportsCancellation = true;
            winMessage = new WinMessage(false, false, true, FindResource("i_msgOcr") as String);
            workerOcr.DoWork += workerOcr_DoWork;
            workerOcr.RunWorkerCompleted += workerOcr_RunWorkerCompleted;
            workerOcr.RunWorkerAsync(filename);
            if (workerOcr.IsBusy)
            {
                winMessage.ShowDialog();
            }
        }
        /// <summary>
        /// Runs off the UI thread, so it touches no controls; the result code goes back through
        /// e.Result.
        /// </summary>
        private void workerOcr_DoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = cModi.DoOcr();
        }
        /// <summary>
        /// The selected host's text is cleared first, so old OCR text is gone even when this run
        /// fails. e.Result is unboxed as byte, so DoOcr must return a byte. Code 1 with text fills
        /// paragraphs, 0 and 3 show messages, any other outcome shows nothing, and the dialog
        /// closes in every case.
        /// </summary>
        private void workerOcr_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ImageHost host = winViewer.imgHosts[ImageHost.selected];
            host.document.Blocks.Clear();
            if (((byte)e.Result == 1) && (cModi.numOfText != 0))
            {
                ModiResult modiResult = cModi.ParseResult();
                host.lineRect = modiResult.lineRect;
                host.textRect = modiResult.textRect;
                for (int i = 0; i < modiResult.numOfLine; i++)
                {
                    // Lines shorter than a fifth of the average text height are skipped: with an
                    // average of 30, lines under 6 high are left out.
                    if (modiResult.lineRect[i].Height >= (modiResult.avergeTextHeight * 0.2))
                    {
                        Paragraph p = new Paragraph();
                        p.Inlines.Add(modiResult.lineContent[i]);
                        host.document.Blocks.Add(p);
                    }
                }
                host.enableOcrPanel(FindResource("c_msgSave") as String, FindResource("c_textEdit") as String);
            }
            else if ((byte)e.Result == 0)
            {
                System.Windows.MessageBox.Show(FindResource("i_msgModiError") as String);
            }
            else if ((byte)e.Result == 3)
            {
                System.Windows.MessageBox.Show(FindResource("i_msgBadLang") as String);
            }
            if (winMessage.IsVisible)
                winMessage.Close();
        }
        /// <summary>
        /// Runs the barcode tool on the file and takes its first output line as the barcode; a
        /// missing or empty line does nothing. When the barcode has no invalid file-name characters
        /// and no file of that name exists, the photo is renamed to it in the same folder:
        /// C:\S\img01.jpg with "ABC123" becomes C:\S\ABC123.jpg. The barcode panel is shown whether
        /// or not the rename happened.
        /// </summary>
        private void DoBarcode(PhotoData data, string filename)
        {
            try
            {
                // The path is quoted so one containing spaces reaches the tool as a single
                // argument.
                startInfoBarR.Arguments = string.Format("\"{0}\"", filename);

                Process process = new Process();
                process.StartInfo = startInfoBarR;
                process.Start();
                // Output is read before WaitForExit, since waiting first could block both
                // processes once the output pipe fills.
                String barcode = process.StandardOutput.ReadLine();
                process.WaitForExit();
                process.Dispose();
                if (barcode == null || barcode == string.Empty) return;
                string folder = Path.GetDirectoryName(filename);
                string ext = Path.GetExtension(filename);                
                string toName = string.Format(@"{0}\{1}{2}", folder, barcode, ext);
                bool isFileName = barcode.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
                if (isFileName && File.Exists(toName) == false)
                { 
                    PhotoRename(data, toName);
                }
                winViewer.imgHosts[ImageHost.selected].enableBarPanel(barcode);               
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Hooked only for layouts 0 to 2. When the second camera's window becomes hidden, the
        /// current channel's toggle is unchecked to run the cleanup; if it is already unchecked,
        /// setting false again raises no event.
        /// </summary>
        private void videoChannel_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            VideoChannel channel = sender as VideoChannel;
            if (RadioCams.subIndex == channel.index && channel.IsVisible == false)
            {
                radioCams[RadioCams.currentIndex].videoChannel.btnAddCam.IsChecked = false;
            }
        }
        /// <summary>
        /// Clears the viewer's selection with UpdatePhotoSelected(-1), adds every file with
        /// AddImage's third argument false, then calls RefreshBuff(0) once and brings the viewer
        /// forward.
        /// </summary>
        private void ShowImages(string[] filelist)
        {         
            winViewer.Show();
            winViewer.UpdatePhotoSelected(-1);
            foreach (string path in filelist)
            {
                winViewer.AddImage(path, true, false);
            }
            winViewer.RefreshBuff(0);
            winViewer.Activate();
        }
        /// <summary>
        /// Captures one frame from the main camera and one from the second and draws them onto one
        /// bitmap, returning null if either camera or frame is missing. Vertical: 640x480 and
        /// 800x600 give 800x1080 with the second at (0, 480); horizontal gives 1440x600 with the
        /// second at (640, 0).
        /// </summary>
        private System.Drawing.Image GrabAllImage(bool isVertical)
        {
            if (RadioCams.currentIndex < 0 || RadioCams.subIndex < 0) return null;
            System.Drawing.Image image1 = radioCams[RadioCams.currentIndex].videoChannel.TakePicture();
            System.Drawing.Image image2 = radioCams[RadioCams.subIndex].videoChannel.TakePicture();
            if (image1 == null || image2 == null) return null;

            System.Drawing.Rectangle frameRect = new System.Drawing.Rectangle();
            if (isVertical)
            {
                frameRect.Height = image1.Height + image2.Height;
                frameRect.Width = (image1.Width > image2.Width) ? image1.Width : image2.Width;
                frameRect.Y = image1.Height;
            }
            else
            {
                frameRect.Width = image1.Width + image2.Width;
                frameRect.Height = (image1.Height > image2.Height) ? image1.Height : image2.Height;
                frameRect.X = image1.Width;
            }
            System.Drawing.Bitmap mergedImage = new System.Drawing.Bitmap(frameRect.Width, frameRect.Height);
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(mergedImage))
            {
                // The white fill shows wherever the smaller image leaves the frame uncovered.
                g.FillRectangle(System.Drawing.Brushes.White, g.VisibleClipBounds);
                // A destination rectangle of the image's own size draws it at its pixel size,
                // whatever its resolution setting.
                g.DrawImage(image1, new System.Drawing.Rectangle(new System.Drawing.Point(0, 0), image1.Size));
                g.DrawImage(image2, new System.Drawing.Rectangle(frameRect.Location, image2.Size));
            }
            return mergedImage;
        }

        /// <summary>
        /// Overwrites the selected host's file with its canvas, using the current channel's JPEG
        /// quality, so both a selected camera and a selected host are required.
        /// </summary>
        private void btnSaveTo_Click(object sender, RoutedEventArgs e)
        {
            if (RadioCams.currentIndex < 0 || ImageHost.selected < 0) return;

            string filename = winViewer.imgHosts[ImageHost.selected].filename;
            winViewer.imgHosts[ImageHost.selected].SaveCanvas(
                    filename, radioCams[RadioCams.currentIndex].videoChannel.videoProperty.JpgQuality);
            MessageBox.Show(filename, FindResource("c_msgSaveSuccess") as String);
        }

        /// <summary>
        /// Writes all viewer pages to a temporary multi-page TIFF through SaveMutiTiff24 and runs
        /// tiff2pdf.exe from the program folder to produce the chosen PDF. The temporary file is
        /// deleted only after the tool ran without an exception.
        /// </summary>
        private void btnPDF_Click(object sender, RoutedEventArgs e)
        {
            if (RadioCams.currentIndex < 0 || winViewer.imgHosts.Count <= 0)
                return;
            string pathTiff2Pdf = System.Windows.Forms.Application.StartupPath + "\\tiff2pdf.exe";
            if (!File.Exists(pathTiff2Pdf))
            {
                System.Windows.MessageBox.Show("Can't find pathTiff2Pdf", "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            saveFileDialog.Filter = "PDF|*.pdf";
            saveFileDialog.FilterIndex = 0;
            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // GetTempFileName creates an empty file with a unique name, which SaveMutiTiff24
                // then writes.
                string tempFileName = System.IO.Path.GetTempFileName();
                winViewer.SaveMutiTiff24(tempFileName);
                Process exetiff2Pdf = new Process();
                exetiff2Pdf.StartInfo.FileName = pathTiff2Pdf;
                exetiff2Pdf.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                exetiff2Pdf.StartInfo.UseShellExecute = false;
                exetiff2Pdf.StartInfo.CreateNoWindow = true;
                exetiff2Pdf.StartInfo.Arguments = string.Format("-z -o \"{0}\" \"{1}\"", saveFileDialog.FileName, tempFileName);
                try
                {
                    exetiff2Pdf.Start();
                    exetiff2Pdf.WaitForExit();
                    File.Delete(tempFileName);
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.Message, "Tiff2Pdf error");
                }
            }
        }

        /// <summary>
        /// The viewer's SaveSource: saves under a new name from the current channel, chooses the
        /// encoder by extension, then adds the file to that channel's gallery and scrolls to it.
        /// Any extension not listed uses the default JPEG case. Outside the TIFF case bs is cast to
        /// BitmapFrame, so the caller must pass a BitmapFrame.
        /// </summary>
        private string SaveTo(BitmapSource bs, string ext)
        {
            string filename = radioCams[RadioCams.currentIndex].videoChannel.GetNewFileName(ext);
            #region save
            BitmapEncoder encoder;
            using (FileStream stream = new FileStream(filename, FileMode.Create))
            {
                switch (ext)
                {
                    default:
                    case ".jpg":
                    case ".jpeg":
                        encoder = new JpegBitmapEncoder();
                        ((JpegBitmapEncoder)encoder).QualityLevel = radioCams[RadioCams.currentIndex].videoChannel.videoProperty.JpgQuality;
                        break;
                    case ".bmp":
                        encoder = new BmpBitmapEncoder();
                        break;
                    case ".png":
                        encoder = new PngBitmapEncoder();
                        break;
                    case ".gif":
                        encoder = new GifBitmapEncoder();
                        break;
                    // TIFF is converted to 24-bit BGR first, dropping any alpha, and returns from
                    // inside the using block, which still closes the stream.
                    case ".tiff":
                        encoder = new TiffBitmapEncoder();
                        FormatConvertedBitmap newFormatedBitmapSource = new FormatConvertedBitmap();
                        newFormatedBitmapSource.BeginInit();
                        newFormatedBitmapSource.Source = bs;
                        newFormatedBitmapSource.DestinationFormat = PixelFormats.Bgr24;
                        newFormatedBitmapSource.EndInit();
                        encoder.Frames.Add(BitmapFrame.Create(newFormatedBitmapSource));
                        encoder.Save(stream);
                        radioCams[RadioCams.currentIndex].videoChannel.AddPhotoData(filename);
                        radioCams[RadioCams.currentIndex].videoChannel.scroll3.ScrollToRightEnd();
                        return filename;
                }
                encoder.Frames.Add((BitmapFrame)bs);
                encoder.Save(stream);
            }
            radioCams[RadioCams.currentIndex].videoChannel.AddPhotoData(filename);
            radioCams[RadioCams.currentIndex].videoChannel.scroll3.ScrollToRightEnd();
            #endregion save
            return filename;
        }
        /// <summary>
        /// Refreshes the current channel's gallery and returns true only when the path's folder
        /// equals that channel's FolderPath; it returns false otherwise or when no camera is
        /// selected.
        /// </summary>
        private bool UpdateGallery(string path)
        {
            if (RadioCams.currentIndex < 0)
                return false;

            string folder = Path.GetDirectoryName(path);
            if (radioCams[RadioCams.currentIndex].videoChannel.FolderPath == folder)
            {
                radioCams[RadioCams.currentIndex].videoChannel.UpdateGallery();
                return true;
            }
            return false;
        }

    }
    /// <summary>
    /// Custom-build values compared with App.CustomVersion; in this window GALLEREX and BRIVERIA
    /// skip AllocateCamIndex in Window_Loaded, and CUSTOM_CURSOR rearranges the channel controls in
    /// SettingCam.
    /// </summary>
    public class Constant
    {
        /// <summary>
        /// Some values repeat, e.g. BRIVERIA and CUSTOM_CURSOR are both 4, so comparing
        /// App.CustomVersion with either gives the same result.
        /// </summary>
        public const byte GALLEREX = 1;
        public const byte BRIVERIA = 4;
        public const byte BRIVERIA_REVERSE = 5;
        public const byte CUSTOM_BRIVERIA = 2;
        public const byte CUSTOM_CURSOR = 4;
        public const byte SIP = 22;
        public const byte SIP_VERTICAL = 23;
    }

}
