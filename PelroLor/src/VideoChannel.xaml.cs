/*
 * Sets up one camera channel window and keeps its settings in step with App.ConfigCam[index], the
 * row picked by the channel number given to the constructor. The constructor loads language
 * strings, reads the fit mode, and builds a timer, a background worker, a loading animation and
 * the drawing canvas; it hides the gallery columns when mode is below 3. Window_Loaded then
 * creates the photo and movie lists, colours the shape tools, makes the dialogs and reads the
 * screen DPI scale. SaveIni writes the control states back into the same config row as strings
 * and, when a camera is attached, also writes camera keys and the enhancement file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using Brushes = System.Windows.Media.Brushes;
using MessageBox = System.Windows.MessageBox;
using Point = System.Windows.Point;
using Rectangle = System.Drawing.Rectangle;

namespace PelroLor {
    /// <summary>
    /// VideoChannel.xaml 的互動邏輯
    /// </summary>
    public partial class VideoChannel : System.Windows.Window {
        /// <summary>
        /// Win32 SetParent from user32.dll, which makes the window behind the first handle a child
        /// of the window behind the second.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr SetParent(IntPtr childPtr, IntPtr parentPtr);

        public string FolderPath {
            // With no folder set, this is App.MainFolder itself; with folder "Scans" it is
            // MainFolder\Scans. Because Path.Combine returns its second argument when that
            // argument is rooted, an absolute folder replaces MainFolder entirely.
            get { return folder != null ? Path.Combine(App.MainFolder, folder) : App.MainFolder; }
            set { folder = value; }
        }

        /// <summary>
        /// The overlay's and LightDX's fit at zoom 1: a fitMode of 1 selects the no-cut raw fit, any
        /// other value plain raw.
        /// </summary>
        private WinCanvas.fitModeSetting FitSetting {
            get { return videoProperty.fitMode == 1 ? WinCanvas.fitModeSetting.RAW_noCut : WinCanvas.fitModeSetting.RAW; }
        }

        /// <summary>
        /// 拍照存檔副檔名
        /// </summary>
        public string SaveFormatExtension {
            get {
                // Matches on the ImageFormat's name, so Emf, Icon or any other format falls to the
                // default and saves as ".jpg".
                switch (saveFormat.ToString()) {
                    case "Bmp":
                        return ".bmp";

                    case "Jpeg":
                        return ".jpg";

                    case "Png":
                        return ".png";

                    case "Tiff":
                        return ".tiff";

                    case "Gif":
                        return ".gif";

                    default:
                        return ".jpg";
                }
            }
        }

        /// <summary>
        /// 顯示畫面時靜音
        /// </summary>
        public bool Silence {
            get {
                return silence;
            }
            set {
                // With no camera attached the value is dropped, so silence keeps its old value and
                // the getter still returns that.
                if (!hasCam) {
                    return;
                }

                // LightDX is called only when the value actually changes, so assigning the same
                // value again makes no native call.
                if (silence != value) {
                    LightDXDLL.AD_SetEnableVideoSilence(hldxPtr, value);
                }
                silence = value;
            }
        }

        #region Variable

        private const double shiftDegree = 0.05;
        private const double zoomDegree = 0.2;
        /// <summary>
        /// Static, so every channel reads the same file name; SaveImageEnhance combines it with
        /// App.iniFolder.
        /// </summary>
        public static string CAM_INI = "Parameter.ini";
        public static bool enableSubCam = true;

        /// <summary>
        /// Shared by all channels; a ShadowDepth of 0 centres the gold blur on the element, so it
        /// shows as a glow on every side.
        /// </summary>
        private static DropShadowEffect dsEffect = new DropShadowEffect() {
            Color = Colors.Gold,
            BlurRadius = 15,
            ShadowDepth = 0,
        };

        /// <summary>
        /// 是否啟用圖片集
        /// </summary>
        public bool enableGallery;

        #endregion Variable

        #region Method

        /// <summary>
        /// 內容繪製至Viewer
        /// </summary>
        public ToViewer GrabToViewer;

        public ListImage ViewImages;
        public GrabAllImage DSnapshot;
        public DeleteGallery DeleteViewerPhoto;
        public DelFormKeyDown DFormKeyDown;

        #endregion Method

        /// <summary>
        /// These English defaults are always overwritten in the constructor by resource lookups; a
        /// resource that isn't a string turns the field into null.
        /// </summary>
        private string tipMaskMode = "Change to drag mode.";
        private string tipDragMode = "Change to mask mode.";
        private string msgRotate = "Rotate";
        private string msgMaskMode = "Mask mode";
        private string msgDragMode = "Drag mode";
        private string msgMoveMode = "Select mode";
        private string msgUploadOk = "Uploaded successfully";
        private string msgTimeGrabs = "Interval timer shooting";

        /// <summary>
        /// Device pixels per logical unit, left at 1 until Window_Loaded reads the real transform;
        /// at 150% display scaling both become 1.5.
        /// </summary>
        private double sDPI_x = 1d;
        private double sDPI_y = 1d;

        /// <summary>
        /// ObjectTool 預設的畫筆和背景色
        /// </summary>
        private SolidColorBrush brush1 = new SolidColorBrush(Colors.Chartreuse);

        /// <summary>
        /// Transparent default fill for the closed shapes, paired with brush1 as the default
        /// stroke.
        /// </summary>
        private SolidColorBrush brush2 = new SolidColorBrush(Colors.Transparent);
        public VideoProperty videoProperty;
        private WaterMarkProperty waterMarkProperty;

        private BackgroundWorker startPlayBackWorker;

        /// <summary>
        /// 從檔案進行OCR條碼辨識
        /// </summary>
        public DoOcr DoOcrFromFile;

        /// <summary>
        /// 從檔案進行一維條碼辨識
        /// </summary>
        public DoBarcode DoBarcodeFromFile;

        #region Bookmark

        /// <summary>
        /// 檔案名稱
        /// </summary>
        private string camName;

        /// <summary>
        /// Image存檔資料夾名稱
        /// </summary>
        private string folder;

        /// <summary>
        /// 此 frame 編號
        /// </summary>
        public int index;

        public bool allowClose = false;

        /// <summary>
        /// LightDX 視窗 Hwnd
        /// </summary>
        public IntPtr hldxPtr;

        /// <summary>
        /// 本機參數
        /// </summary>
        private Dictionary<string, string> camConfig;

        private LinearGradientBrush lightBackBrush;
        private DoubleAnimation camLoadAnimation;

        private System.Windows.Rect pHost;

        #endregion Bookmark

        #region Image Parameters

        /// <summary>
        /// 本通道是否有連結相機
        /// </summary>
        private bool hasCam;

        /// <summary>
        /// 是否為靜音狀態
        /// </summary>
        private bool silence;

        /// <summary>
        /// 整批掃描
        /// </summary>
        public bool grabAndView = false;

        /// <summary>
        /// 瀏覽器桌面所需圖片List
        /// </summary>
        public List<PhotoData> listPhotoData;

        /// <summary>
        /// 存檔格式
        /// </summary>
        public ImageFormat saveFormat = ImageFormat.Jpeg;

        #endregion Image Parameters

        #region Video Parameters

        /// <summary>
        /// 錄影Handle 用來判斷錄影狀態
        /// </summary>
        private IntPtr csHandle;

        /// <summary>
        /// 是否在錄影中
        /// </summary>
        private bool recording;

        /// <summary>
        /// 影片檔案的暫存資料
        /// </summary>
        private List<MovieData> listVideoData;

        /// <summary>
        /// 錄影路徑
        /// </summary>
        private string recordPath;

        #endregion Video Parameters

        /// <summary>
        /// Zero width used to collapse the gallery columns of camCtrl.
        /// </summary>
        private GridLength gridLength0;

        /// <summary>
        /// Both animations are built only when the constructor's mode is below 3; otherwise they
        /// stay null.
        /// </summary>
        private ColorAnimation camCtrlBorderAnitmationEnter;
        private ColorAnimation camCtrlBorderAnitmationLeave;

        public DispatcherTimer grabTimer;

        /// <summary>
        /// 繪製 ObjectTool 視窗
        /// </summary>
        public WinCanvas winCanvas;

        private WinForm winForm;
        private WinTimer winTimer;
        private ColorDialog colorDialog;
        private OpenFileDialog openDialog;
        /// <summary>
        /// LoadLanguage must run before the FindResource calls so the language keys are present.
        /// The config row for index must hold "FitMode" and "Name".
        /// </summary>
        public VideoChannel(int index, byte mode) {
            App.LoadLanguage(this);
            tipMaskMode = FindResource("v_tipMaskMode") as string;
            tipDragMode = FindResource("v_tipDragMode") as string;
            msgRotate = FindResource("v_headerRotate") as string;
            msgMaskMode = FindResource("d_tipMask") as string;
            msgDragMode = FindResource("d_tipDrag") as string;
            msgMoveMode = FindResource("d_tipMove") as string;
            msgUploadOk = FindResource("i_textUploadOk") as string;
            msgTimeGrabs = FindResource("v_tipGrabs") as string;

            videoProperty = new VideoProperty();
            this.index = index;
            // Convert.ToByte throws FormatException on text such as "a" and OverflowException on
            // "256", so a bad FitMode entry stops the window from being built.
            videoProperty.fitMode = Convert.ToByte(App.ConfigCam[index]["FitMode"]);

            // Only the Tick handler is attached here; no interval is set and the timer is not
            // started.
            grabTimer = new DispatcherTimer();
            grabTimer.Tick += new System.EventHandler(grabTimerImage_Tick);

            InitializeComponent();

            //檢視模式
            if (mode < 3) {
                enableGallery = true;
                gridLength0 = new System.Windows.GridLength(0);
                camCtrlBorderAnitmationEnter = new ColorAnimation(Colors.LightSkyBlue, new Duration(new TimeSpan(0, 0, 0, 0, 250)));
                camCtrlBorderAnitmationLeave = new ColorAnimation(System.Windows.Media.Color.FromRgb(240, 240, 240), new Duration(new TimeSpan(0, 0, 0, 0, 250)));

                camCtrl.ColumnDefinitions[2].Width = gridLength0; // 圖庫
                camCtrl.ColumnDefinitions[3].Width = gridLength0;

                ModiTool.CreateOcrLanguage(comboOcrLang);
            }

            //儲存的檔名及副檔名
            camName = string.Format("Cam{0}", index + 1);
            Title = string.Format("{0}", App.ConfigCam[index]["Name"]);

            //Window樣式調整
            SetWinProperty();

            #region 背景工作者訊息

            // DoWork runs on a pool thread, and RunWorkerCompleted comes back on the UI thread.
            // Cancellation support lets a caller ask the worker to stop, but the worker has to
            // check for that request itself.
            startPlayBackWorker = new BackgroundWorker();
            startPlayBackWorker.WorkerSupportsCancellation = true;
            startPlayBackWorker.DoWork += new DoWorkEventHandler(playInBack_DoWork);
            startPlayBackWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(startPlayBackWorker_RunWorkerCompleted);

            #endregion 背景工作者訊息

            //開啟相機時邊框漸變動畫
            lightBackBrush = new LinearGradientBrush();
            // The gradient runs horizontally from right to left, silver to white to silver. The
            // 0-to-1 animation lasts 2 s and auto-reverses, so one full cycle takes 4 s; it is
            // only built here and is not started.
            lightBackBrush.StartPoint = new Point(1, 0.5);
            lightBackBrush.EndPoint = new Point(0, 0.5);
            lightBackBrush.GradientStops.Add(new GradientStop(Colors.Silver, 0));
            lightBackBrush.GradientStops.Add(new GradientStop(Colors.White, 0.5));
            lightBackBrush.GradientStops.Add(new GradientStop(Colors.Silver, 1));
            lightBorder.Background = lightBackBrush;
            camLoadAnimation = new DoubleAnimation(0, 1, new Duration(new TimeSpan(0, 0, 0, 2)));
            camLoadAnimation.RepeatBehavior = RepeatBehavior.Forever;
            camLoadAnimation.AutoReverse = true;

            pHost = new System.Windows.Rect();
            winCanvas = new WinCanvas();
            // ObjMode is 0 when App.Version is below 3, otherwise -4.
            winCanvas.ObjMode = App.Version < 3 ? 0 : -4;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            btnCamMode.ToolTip = tipMaskMode;

            // listPhotoData exists only when the gallery is enabled; otherwise it stays null.
            if (enableGallery) {
                listPhotoData = new List<PhotoData>();
                UpdateGallery();
            }

            listVideoData = new List<MovieData>();
            // MovieDataClick is assigned through the type, so it is shared: each channel that
            // loads replaces the handler set by the one before.
            MovieData.MovieDataClick = RefreshLabelVideo;
            UpdateMovie();

            recording = false;

            //預設顯示到Viewer
            btnGrabToViewer.IsChecked = true;

            #region 物件偵測工具視窗上色

            // All five strokes and btnColor1 share the single brush1 instance, so changing that
            // brush's Color recolours all of them at once; the fills share brush2 in the same way.
            objLine.Stroke = brush1;
            objRect.Stroke = brush1;
            objEllipse.Stroke = brush1;
            objTriangle.Stroke = brush1;
            objPolygon.Stroke = brush1;
            btnColor1.Background = brush1;

            objRect.Fill = brush2;
            objEllipse.Fill = brush2;
            objTriangle.Fill = brush2;
            objPolygon.Fill = brush2;
            btnColor2.Background = brush2;

            #endregion 物件偵測工具視窗上色

            colorDialog = new ColorDialog();

            openDialog = new OpenFileDialog();
            // There are five single-type entries plus an all-images entry, whose label is filled
            // in by the format argument. The dialog's default filter index of 1 selects JPG.
            openDialog.Filter = string.Format("JPG|*.jpg;*.jpeg|PNG|*.png|BMP|*.bmp;*.dib|GIF|*.gif|TIFF|*.tif;*.tiff|{0}|*.jpg;*.jpeg;*.png;*.bmp;*.dib;*.gif;*.tif*;*.tiff", "所有圖片檔案");

            waterMarkProperty = new WaterMarkProperty();
            waterMarkProperty.FontFamilyValue = new System.Windows.Media.FontFamily(NewTextDialog.font.Name);

            // Overrides any format assigned before loading, so every window starts out saving
            // JPEG.
            saveFormat = ImageFormat.Jpeg;

            // These handlers are attached only after loading, so control changes made during setup
            // don't reach them.
            comboFileNameFigure.SelectionChanged += comboFileName_SelectionChanged;
            textBoxFile.LostKeyboardFocus += textBoxFile_LostKeyboardFocus;

            //DPI縮放資訊
            PresentationSource source = PresentationSource.FromVisual(this);
            // This runs in Loaded, where the window has a presentation source; M11 and M22 are the
            // horizontal and vertical scale factors, for example 1.25 at 120 DPI.
            Matrix m = source.CompositionTarget.TransformToDevice;
            sDPI_x = m.M11;
            sDPI_y = m.M22;
        }

        /// <summary>
        /// 記錄本通道參數設定
        /// </summary>
        public void SaveIni() {
            // Every value is stored as a string in the channel's config row. Reading
            // IsChecked.Value requires the check state to be non-null.
            App.ConfigCam[index]["RotateAngle"] = videoProperty.rotateAngle.ToString();

            App.ConfigCam[index]["ClientImagePath"] = folder;

            App.ConfigCam[index]["ColorMode"] = videoProperty.colorMode.ToString();

            // A horizontal merge is stored as "0"; any other state is stored as "1".
            App.ConfigCam[index]["MergingVertical"] = (radioHor.IsChecked.Value ? "0" : "1");

            App.ConfigCam[index]["FitMode"] = videoProperty.fitMode.ToString();

            //儲存的檔名及副檔名
            App.ConfigCam[index]["SaveName"] = textBoxFile.Text;

            // A one-based index is stored, so no selection (-1) gives "0" and the third item
            // (index 2) gives "3".
            App.ConfigCam[index]["SaveDigital"] = (comboFileNameFigure.SelectedIndex + 1).ToString();

            App.ConfigCam[index]["GrabInterval"] = textBoxTime.Text;

            App.ConfigCam[index]["Deskew"] = (checkDeskew.IsChecked.Value ? "1" : "0");

            // No selection is stored as "0", the same as the first method.
            App.ConfigCam[index]["DeskewMethod"] = cbDeskew.SelectedIndex < 0 ? "0" : cbDeskew.SelectedIndex.ToString();

            App.ConfigCam[index]["Negative"] = (btnInvert.IsChecked.Value ? "1" : "0");

            App.ConfigCam[index]["MarkEnable"] = (checkWatermark.IsChecked.Value ? "1" : "0");

            // Stored without clamping, so no selection is written as "-1".
            App.ConfigCam[index]["OCRLang"] = comboOcrLang.SelectedIndex.ToString();

            //拍照檔案格式
            string format = "0";

            // This must stay in step with SaveFormatExtension. ".jpg", and every format that falls
            // back to it, is stored as "0". A Png format becomes ".png", which is stored as "2".
            switch (SaveFormatExtension) {
                case ".bmp":
                    format = "1";
                    break;

                case ".png":
                    format = "2";
                    break;

                case ".tiff":
                    format = "3";
                    break;

                case ".gif":
                    format = "4";
                    break;
            }

            App.ConfigCam[index]["ImageFormat"] = format;

            #region 主螢幕位置大小

            //更改視窗起始位置前須先回復大小，否則會發生故障
            if (this.WindowState == WindowState.Normal) {
                // When the window is maximized or minimized these keys are left alone, so the last
                // normal size written stays in the config.
                App.ConfigCam[index]["Height"] = this.ActualHeight.ToString();
                App.ConfigCam[index]["Width"] = this.ActualWidth.ToString();
            }

            #endregion 主螢幕位置大小

            #region 相機相關設定值

            // PID, VID, the resolution index and the enhancement file are written only while a
            // camera is attached; otherwise their earlier values stay as they are.
            if (hasCam) {
                App.ConfigCam[index]["PID"] = videoProperty.pID;
                App.ConfigCam[index]["VID"] = videoProperty.vID;

                // With no resolution selected, "0" is stored.
                App.ConfigCam[index]["ResolutionIndex"] = comboSrc.SelectedIndex >= 0 ? comboSrc.SelectedIndex.ToString() : "0";

                SaveImageEnhance();
            }

            #endregion 相機相關設定值
        }

        /// <summary>
        /// 儲存影像增益參數檔
        /// </summary>
        private void SaveImageEnhance() {
            // For example, iniFolder\Parameter.ini; the overload that takes this path does the
            // actual writing.
            string iniEh = System.IO.Path.Combine(App.iniFolder, CAM_INI);
            SaveImageEnhance(iniEh);
        }
    }
}
