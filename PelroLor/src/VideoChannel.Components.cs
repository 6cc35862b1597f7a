using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Drawing;
using System.Drawing.Imaging;
using System.Printing;
using Microsoft.Win32;
using System.Net.NetworkInformation;

namespace PelroLor
{
    /// <summary>
    /// VideoChannel.xaml 的互動提示
    /// </summary>
    public partial class VideoChannel : Window, System.Windows.Markup.IComponentConnector
    {
        // The members below are the ones the markup compiler generates from VideoChannel.xaml;
        // the project leaves its own VideoChannel.g.cs out of the compile.

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Border borderHost;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Border lightBorder;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Shapes.Polygon btnUI;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Media.Effects.DropShadowEffect btnUiEffect;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Grid gridCtrl;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Media.ScaleTransform layoutScale;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.TabControl tabControl;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.TabItem tabMark;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Grid gridTab;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.ScrollViewer scroll1;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.StackPanel panelGeneral;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.RadioButton btnDrag;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.RadioButton btnCursor;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.RadioButton btnMove;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.RadioButton btnPen1;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.RadioButton btnPen2;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Menu menuObject;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.MenuItem btnText2;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.MenuItem btnPolygon2;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.MenuItem btnTriangle2;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.MenuItem btnEllipse2;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.MenuItem btnRectange2;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.MenuItem btnLine2;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Button btnClear;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.RadioButton btnLine;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Shapes.Polyline objLine;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.RadioButton btnRect;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Shapes.Rectangle objRect;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.RadioButton btnEllipse;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Shapes.Ellipse objEllipse;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.RadioButton btnTriangle;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Shapes.Polygon objTriangle;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.RadioButton btnPolygon;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Shapes.Polygon objPolygon;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.RadioButton btnText;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Menu menuThick;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Grid panelColor2;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Button btnColor1;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Button btnColor2;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.CheckBox checkFrame;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.CheckBox checkFill;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.StackPanel panelOpacity;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Slider sliderOpacity1;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.TextBox textBoxOpacity1;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Canvas bar1;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Shapes.Rectangle brick1;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.TabItem tabGallery;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Primitives.ToggleButton btnDelete;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Button btnDeleteAll;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Label labelSelect;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.ScrollViewer scroll3;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.StackPanel panelGallery;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Canvas bar3;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Shapes.Rectangle brick3;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.TabItem tabRecord;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Primitives.ToggleButton btnDelete_v;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Button btnDeleteAll_v;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Label labelVideo;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.ScrollViewer scroll4;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.StackPanel panelVideo;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Canvas bar4;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Shapes.Rectangle brick4;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.TabItem tabFormat;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.ScrollViewer scroll6;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.GroupBox colorModeBox;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.RadioButton radioBinary;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.RadioButton radioGray;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.RadioButton radioColor;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Primitives.ToggleButton btnBinarySet;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Border panelBinary;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal PelroLor.SliderTwoEllipse sliderThreshold;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal PelroLor.SliderEllipse sliderShadowX;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal PelroLor.SliderEllipse sliderShadowY;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal PelroLor.SliderEllipse sliderClenRate;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.GroupBox groupFormat;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.RadioButton btnFJpeg;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.RadioButton btnFTiff;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.RadioButton btnFBmp;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.RadioButton btnFPng;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.RadioButton btnFGif;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Button btnJpgQulity;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal PelroLor.SliderEllipse sliderJpgQ;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.GroupBox groupVideo;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.ComboBox comboSrc;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.GroupBox groupDpi;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Button btnResolution;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Button btnAdjustFov;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.TextBlock textDPI;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.TextBlock textResolution;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.GroupBox groupFileName;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.TextBox textBoxFile;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.ComboBox comboFileNameFigure;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.TextBlock textFileNameExample;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Canvas bar6;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Shapes.Rectangle brick6;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.TabItem tabAdvanced;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.ScrollViewer scroll2;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.TextBox textBoxTime;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Primitives.ToggleButton btnGrabs;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.GroupBox groupBook;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Button btnGrabBook;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.GroupBox groupFolder;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.TextBox textBoxFolder;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Button btnBrowse;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Button btnOpenFolder;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.GroupBox panelPerspective;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.CheckBox checkPerspective;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Button btnPerspective;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Button btnParameter;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Button btnEnhance;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Button btnDevice;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Button btnDefaultEnhance;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Button btnSaveParameter;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Button btnLoadParameter;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.CheckBox checkFit;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.CheckBox checkFPS;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.CheckBox checkActivateViewer;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Shapes.Rectangle btnDebug;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Media.SolidColorBrush btnDebug_Fill;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Label labeDebug;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Canvas bar2;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Shapes.Rectangle brick2;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.TabItem tabImageProcessing;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.ScrollViewer scroll5;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.StackPanel panelImgPro;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.StackPanel panelDSnapshot;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Primitives.ToggleButton btnDSnapshot;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Primitives.ToggleButton btnPerspectiveI;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Button btnSetPerspective;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Primitives.ToggleButton btnDeskew;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Primitives.ToggleButton btnSetDeskew;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.StackPanel panelMultiDeskew;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Primitives.ToggleButton btnMultiDeskew;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Primitives.ToggleButton btnSetMultiDeskew;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Primitives.ToggleButton checkWatermark;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Button btnSetWatermark;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Primitives.ToggleButton btnInvert;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Primitives.ToggleButton btnMerge;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Primitives.ToggleButton btnSetMerge;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Primitives.ToggleButton btnOcr;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Primitives.ToggleButton btnBarcode;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Primitives.ToggleButton btnSetRecognition;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Primitives.ToggleButton btnFtp;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Primitives.ToggleButton btnSetFtp;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Primitives.ToggleButton btnGrabToViewer;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.GroupBox groupDeskew;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.CheckBox checkDeskew;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.ComboBox cbDeskew;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.ComboBoxItem comboMethod0;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.ComboBoxItem comboMethod1;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Button btnDeskewOk;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.GroupBox groupMerge;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.CheckBox checkPage;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.RadioButton radioHor;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.RadioButton radioVer;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Button btnMergeOk;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.GroupBox groupRecognition;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.CheckBox checkOcr;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.ComboBox comboOcrLang;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.CheckBox checkBacode;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Button btnRecognitionOk;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.GroupBox groupFtp;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.RadioButton radioFtpHost;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.RadioButton radioFtpIp;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.TextBox textBoxHost;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.TextBox textIP24;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.TextBox textIP16;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.TextBox textIP8;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.TextBox textIP0;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.TextBox textFtpPort;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.TextBox textFtpFolder;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.TextBox textFtpAccount;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.PasswordBox pwBoxFtp;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.CheckBox checkFtpGrab;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Button btnTestFtp;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Button btnFtpOk;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.GroupBox groupMultiDeskew;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.CheckBox checkMultiDeskew;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.ComboBox cbMultiDeskew;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Button btnMultiDeskewOk;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Canvas bar5;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Shapes.Rectangle brick5;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Border panelCam;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Grid camCtrl;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Border btnCamPanelCtrl;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Media.RotateTransform camCtrlLaoutTrans;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.StackPanel panelGrab;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Button btnGrab;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Primitives.ToggleButton btnRecord;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Primitives.ToggleButton btnAddCam;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Button btnChangeCam;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Canvas camPanel;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Border btnCamMode;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Media.GradientStop mdoeStop1;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Button btnRotateRight;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Button btnRotateLeft;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.StackPanel zoomPanel;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Button btnZoomIn;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Button btnZoomBack;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Button btnZoomOut;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Button btnA3A4;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Button btnToViewer;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Button btnFlowChange;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Button btnMin;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Button btnEnd;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Button btnFull;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Button btnClose;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Grid panelBriefing;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Button btnZoomOG;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Button btnZoomBack2;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Button btnGrabII;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Primitives.ToggleButton btnRecordII;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Primitives.ToggleButton btnAddCamII;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Button btnChangeCamII;

        private bool _contentLoaded;

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent()
        {
            if (this._contentLoaded)
            {
                return;
            }
            this._contentLoaded = true;

            System.Uri resourceLocater = new System.Uri("/PelroLor;component/videochannel.xaml", System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        /// <summary>
        /// Called by the XAML loader once per element tagged with a connection id in the markup, so
        /// each number must match the id on the element in VideoChannel.xaml; renumbering the
        /// markup without renumbering these cases wires handlers to the wrong controls or fails the
        /// cast with InvalidCastException.
        /// </summary>
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    // Id 1 is the window itself, so these subscriptions happen during loading,
                    // before Loaded fires; Loaded is attached in the same pass, which is why
                    // Window_Loaded still runs.
                    VideoChannel window = (VideoChannel)target;
                    window.Closing += Window_Closing;
                    window.KeyDown += Window_KeyDown;
                    window.Closed += Window_Closed;
                    window.StateChanged += Window_StateChanged;
                    window.Loaded += Window_Loaded;
                    window.MouseLeftButtonDown += Window_MouseLeftButtonDown;
                    break;
                case 2:
                    borderHost = (Border)target;
                    break;
                case 3:
                    lightBorder = (Border)target;
                    break;
                case 4:
                    btnUI = (Polygon)target;
                    btnUI.MouseLeftButtonDown += btnUI_MouseLeftButtonDown;
                    btnUI.MouseLeftButtonUp += btnUI_MouseLeftButtonUp;
                    break;
                case 5:
                    btnUiEffect = (System.Windows.Media.Effects.DropShadowEffect)target;
                    break;
                case 6:
                    gridCtrl = (Grid)target;
                    break;
                case 7:
                    layoutScale = (ScaleTransform)target;
                    break;
                case 8:
                    tabControl = (TabControl)target;
                    tabControl.SelectionChanged += TabControl_SelectionChanged;
                    break;
                case 9:
                    tabMark = (TabItem)target;
                    break;
                case 10:
                    gridTab = (Grid)target;
                    break;
                case 11:
                    scroll1 = (ScrollViewer)target;
                    scroll1.ScrollChanged += scroll1_ScrollChanged;
                    break;
                case 12:
                    panelGeneral = (StackPanel)target;
                    break;
                case 13:
                    btnDrag = (RadioButton)target;
                    btnDrag.Checked += btnDrag_Checked;
                    break;
                case 14:
                    btnCursor = (RadioButton)target;
                    btnCursor.Checked += btnCursor_Checked;
                    break;
                case 15:
                    btnMove = (RadioButton)target;
                    btnMove.Checked += btnMove_Checked;
                    break;
                case 16:
                    btnPen1 = (RadioButton)target;
                    btnPen1.Checked += btnPen1_Checked;
                    break;
                case 17:
                    btnPen2 = (RadioButton)target;
                    btnPen2.Checked += btnPen2_Checked;
                    break;
                case 18:
                    menuObject = (Menu)target;
                    break;
                case 19:
                    btnText2 = (MenuItem)target;
                    // btnText2 and btnText both raise btnText_Click, one as a menu item and one as
                    // a radio button; on the radio button this fires on every click, including one
                    // that leaves it already checked.
                    btnText2.Click += btnText_Click;
                    break;
                case 20:
                    btnPolygon2 = (MenuItem)target;
                    btnPolygon2.Click += btnPolygon2_Click;
                    break;
                case 21:
                    btnTriangle2 = (MenuItem)target;
                    btnTriangle2.Click += btnTriangle2_Click;
                    break;
                case 22:
                    btnEllipse2 = (MenuItem)target;
                    btnEllipse2.Click += btnEllipse2_Click;
                    break;
                case 23:
                    btnRectange2 = (MenuItem)target;
                    btnRectange2.Click += btnRectange2_Click;
                    break;
                case 24:
                    btnLine2 = (MenuItem)target;
                    btnLine2.Click += btnLine2_Click;
                    break;
                case 25:
                    btnClear = (Button)target;
                    btnClear.Click += btnClear_Click;
                    break;
                case 26:
                    btnLine = (RadioButton)target;
                    btnLine.Checked += btnLine_Checked;
                    break;
                case 27:
                    objLine = (Polyline)target;
                    break;
                case 28:
                    btnRect = (RadioButton)target;
                    btnRect.Checked += btnRect_Checked;
                    break;
                case 29:
                    objRect = (System.Windows.Shapes.Rectangle)target;
                    break;
                case 30:
                    btnEllipse = (RadioButton)target;
                    btnEllipse.Checked += btnEllipse_Checked;
                    break;
                case 31:
                    objEllipse = (Ellipse)target;
                    break;
                case 32:
                    btnTriangle = (RadioButton)target;
                    btnTriangle.Checked += btnTriangle_Checked;
                    break;
                case 33:
                    objTriangle = (Polygon)target;
                    break;
                case 34:
                    btnPolygon = (RadioButton)target;
                    btnPolygon.Checked += btnPolygon_Checked;
                    break;
                case 35:
                    objPolygon = (Polygon)target;
                    break;
                case 36:
                    btnText = (RadioButton)target;
                    // Click is used here where the other drawing tools use Checked, so the handler
                    // runs even if the button was already selected.
                    btnText.Click += btnText_Click;
                    break;
                case 37:
                    menuThick = (Menu)target;
                    break;
                case 38:
                    ((MenuItem)target).Click += MenuItem15_Click;
                    break;
                case 39:
                    ((MenuItem)target).Click += MenuItem11_Click;
                    break;
                case 40:
                    ((MenuItem)target).Click += MenuItem7_Click;
                    break;
                case 41:
                    ((MenuItem)target).Click += MenuItem3_Click;
                    break;
                case 42:
                    panelColor2 = (Grid)target;
                    break;
                case 43:
                    btnColor1 = (Button)target;
                    btnColor1.Click += btnColor1_Click;
                    break;
                case 44:
                    btnColor2 = (Button)target;
                    btnColor2.Click += btnColor2_Click;
                    break;
                case 45:
                    checkFrame = (CheckBox)target;
                    checkFrame.Checked += checkFrame_Checked;
                    checkFrame.Unchecked += checkFrame_Unchecked;
                    break;
                case 46:
                    checkFill = (CheckBox)target;
                    checkFill.Checked += checkFill_Checked;
                    checkFill.Unchecked += checkFill_Unchecked;
                    break;
                case 47:
                    panelOpacity = (StackPanel)target;
                    break;
                case 48:
                    sliderOpacity1 = (Slider)target;
                    sliderOpacity1.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(sliderOpacity1_ValueChanged);
                    break;
                case 49:
                    textBoxOpacity1 = (TextBox)target;
                    // The opacity text box is read when it loses keyboard focus, not on each key,
                    // so a typed value only applies after the user leaves the box.
                    textBoxOpacity1.LostKeyboardFocus += textBoxOpacity1_LostKeyboardFocus;
                    break;
                case 50:
                    bar1 = (Canvas)target;
                    bar1.MouseLeftButtonDown += bar1_MouseLeftButtonDown;
                    break;
                case 51:
                    brick1 = (System.Windows.Shapes.Rectangle)target;
                    // Each scroll thumb takes down, move and up events so a drag can be tracked;
                    // the bar canvas beneath it takes only the down event for clicks on the track.
                    brick1.MouseLeftButtonDown += brick1_MouseLeftButtonDown;
                    brick1.MouseMove += brick1_MouseMove;
                    brick1.MouseLeftButtonUp += brick1_MouseLeftButtonUp;
                    break;
                case 52:
                    tabGallery = (TabItem)target;
                    break;
                case 53:
                    btnDelete = (ToggleButton)target;
                    btnDelete.Checked += btnDelete_Checked;
                    btnDelete.Unchecked += btnDelete_Unchecked;
                    break;
                case 54:
                    btnDeleteAll = (Button)target;
                    btnDeleteAll.Click += btnDeleteAll_Click;
                    break;
                case 55:
                    labelSelect = (Label)target;
                    break;
                case 56:
                    scroll3 = (ScrollViewer)target;
                    scroll3.ScrollChanged += scroll3_ScrollChanged;
                    break;
                case 57:
                    panelGallery = (StackPanel)target;
                    break;
                case 58:
                    bar3 = (Canvas)target;
                    bar3.MouseLeftButtonDown += bar3_MouseLeftButtonDown;
                    break;
                case 59:
                    brick3 = (System.Windows.Shapes.Rectangle)target;
                    brick3.MouseLeftButtonDown += brick3_MouseLeftButtonDown;
                    brick3.MouseMove += brick3_MouseMove;
                    brick3.MouseLeftButtonUp += brick3_MouseLeftButtonUp;
                    break;
                case 60:
                    tabRecord = (TabItem)target;
                    break;
                case 61:
                    btnDelete_v = (ToggleButton)target;
                    btnDelete_v.Checked += btnDelete_v_Checked;
                    btnDelete_v.Unchecked += btnDelete_v_Unchecked;
                    break;
                case 62:
                    btnDeleteAll_v = (Button)target;
                    btnDeleteAll_v.Click += btnDeleteAll_v_Click;
                    break;
                case 63:
                    labelVideo = (Label)target;
                    break;
                case 64:
                    scroll4 = (ScrollViewer)target;
                    scroll4.ScrollChanged += scroll4_ScrollChanged;
                    break;
                case 65:
                    panelVideo = (StackPanel)target;
                    break;
                case 66:
                    bar4 = (Canvas)target;
                    bar4.MouseLeftButtonDown += bar4_MouseLeftButtonDown;
                    break;
                case 67:
                    brick4 = (System.Windows.Shapes.Rectangle)target;
                    brick4.MouseLeftButtonDown += brick4_MouseLeftButtonDown;
                    brick4.MouseMove += brick4_MouseMove;
                    brick4.MouseLeftButtonUp += brick4_MouseLeftButtonUp;
                    break;
                case 68:
                    tabFormat = (TabItem)target;
                    break;
                case 69:
                    scroll6 = (ScrollViewer)target;
                    scroll6.ScrollChanged += scroll6_ScrollChanged;
                    break;
                case 70:
                    colorModeBox = (GroupBox)target;
                    break;
                case 71:
                    radioBinary = (RadioButton)target;
                    break;
                case 72:
                    radioGray = (RadioButton)target;
                    break;
                case 73:
                    radioColor = (RadioButton)target;
                    break;
                case 74:
                    btnBinarySet = (ToggleButton)target;
                    btnBinarySet.Checked += btnBinarySet_Checked;
                    btnBinarySet.Unchecked += btnBinarySet_Unchecked;
                    break;
                case 75:
                    panelBinary = (Border)target;
                    break;
                case 76:
                    sliderThreshold = (SliderTwoEllipse)target;
                    break;
                case 77:
                    sliderShadowX = (SliderEllipse)target;
                    break;
                case 78:
                    sliderShadowY = (SliderEllipse)target;
                    break;
                case 79:
                    sliderClenRate = (SliderEllipse)target;
                    break;
                case 80:
                    groupFormat = (GroupBox)target;
                    break;
                case 81:
                    btnFJpeg = (RadioButton)target;
                    btnFJpeg.Checked += btnFJpeg_Checked;
                    break;
                case 82:
                    btnFTiff = (RadioButton)target;
                    btnFTiff.Checked += btnFTiff_Checked;
                    break;
                case 83:
                    btnFBmp = (RadioButton)target;
                    btnFBmp.Checked += btnFBmp_Checked;
                    break;
                case 84:
                    btnFPng = (RadioButton)target;
                    btnFPng.Checked += btnFPng_Checked;
                    break;
                case 85:
                    btnFGif = (RadioButton)target;
                    btnFGif.Checked += btnFGif_Checked;
                    break;
                case 86:
                    btnJpgQulity = (Button)target;
                    btnJpgQulity.Click += btnJpgQulity_Click;
                    break;
                case 87:
                    sliderJpgQ = (SliderEllipse)target;
                    break;
                case 88:
                    groupVideo = (GroupBox)target;
                    break;
                case 89:
                    comboSrc = (ComboBox)target;
                    break;
                case 90:
                    groupDpi = (GroupBox)target;
                    break;
                case 91:
                    btnResolution = (Button)target;
                    btnResolution.Click += btnResolution_Click;
                    break;
                case 92:
                    btnAdjustFov = (Button)target;
                    btnAdjustFov.Click += btnAdjustFov_Click;
                    break;
                case 93:
                    textDPI = (TextBlock)target;
                    break;
                case 94:
                    textResolution = (TextBlock)target;
                    break;
                case 95:
                    groupFileName = (GroupBox)target;
                    break;
                case 96:
                    textBoxFile = (TextBox)target;
                    break;
                case 97:
                    comboFileNameFigure = (ComboBox)target;
                    break;
                case 98:
                    textFileNameExample = (TextBlock)target;
                    break;
                case 99:
                    bar6 = (Canvas)target;
                    bar6.MouseLeftButtonDown += bar6_MouseLeftButtonDown;
                    break;
                case 100:
                    brick6 = (System.Windows.Shapes.Rectangle)target;
                    brick6.MouseLeftButtonDown += brick6_MouseLeftButtonDown;
                    // This thumb subscribes up before move, unlike the other thumbs; the order of
                    // subscription across different events does not change which handler runs for
                    // a given event.
                    brick6.MouseLeftButtonUp += brick6_MouseLeftButtonUp;
                    brick6.MouseMove += brick6_MouseMove;
                    break;
                case 101:
                    tabAdvanced = (TabItem)target;
                    break;
                case 102:
                    scroll2 = (ScrollViewer)target;
                    scroll2.ScrollChanged += scroll2_ScrollChanged;
                    break;
                case 103:
                    textBoxTime = (TextBox)target;
                    // The interval box for repeated grabs is read on LostFocus, so the value is
                    // taken only after focus leaves the box.
                    textBoxTime.LostFocus += textBoxTime_LostFocus;
                    break;
                case 104:
                    btnGrabs = (ToggleButton)target;
                    btnGrabs.Checked += btnGrabs_Checked;
                    btnGrabs.Unchecked += btnGrabs_Unchecked;
                    break;
                case 105:
                    groupBook = (GroupBox)target;
                    break;
                case 106:
                    btnGrabBook = (Button)target;
                    btnGrabBook.Click += btnGrabBook_Click;
                    break;
                case 107:
                    groupFolder = (GroupBox)target;
                    break;
                case 108:
                    textBoxFolder = (TextBox)target;
                    textBoxFolder.LostKeyboardFocus += textBoxFolder_LostKeyboardFocus;
                    break;
                case 109:
                    // The browse button gets no click handler here, so pressing it runs nothing
                    // from this wiring.
                    btnBrowse = (Button)target;
                    break;
                case 110:
                    btnOpenFolder = (Button)target;
                    btnOpenFolder.Click += btnOpenFolder_Click;
                    break;
                case 111:
                    panelPerspective = (GroupBox)target;
                    break;
                case 112:
                    checkPerspective = (CheckBox)target;
                    break;
                case 113:
                    btnPerspective = (Button)target;
                    btnPerspective.Click += btnPerspective_Click;
                    break;
                case 114:
                    btnParameter = (Button)target;
                    btnParameter.Click += btnParameter_Click;
                    break;
                case 115:
                    btnEnhance = (Button)target;
                    btnEnhance.Click += btnEnhance_Click;
                    break;
                case 116:
                    btnDevice = (Button)target;
                    break;
                case 117:
                    btnDefaultEnhance = (Button)target;
                    btnDefaultEnhance.Click += btnDefaultEnhance_Click;
                    break;
                case 118:
                    btnSaveParameter = (Button)target;
                    btnSaveParameter.Click += btnSaveParameter_Click;
                    break;
                case 119:
                    btnLoadParameter = (Button)target;
                    btnLoadParameter.Click += btnLoadParameter_Click;
                    break;
                case 120:
                    checkFit = (CheckBox)target;
                    break;
                case 121:
                    checkFPS = (CheckBox)target;
                    checkFPS.Checked += checkFPS_Checked;
                    checkFPS.Unchecked += checkFPS_Unchecked;
                    break;
                case 122:
                    checkActivateViewer = (CheckBox)target;
                    break;
                case 123:
                    btnDebug = (System.Windows.Shapes.Rectangle)target;
                    btnDebug.MouseLeftButtonDown += btnDebug_MouseLeftButtonDown;
                    btnDebug.MouseLeftButtonUp += btnDebug_MouseLeftButtonUp;
                    break;
                case 124:
                    // The debug rectangle's fill brush is captured separately so its colour can be
                    // changed from code without replacing the brush.
                    btnDebug_Fill = (SolidColorBrush)target;
                    break;
                case 125:
                    labeDebug = (Label)target;
                    break;
                case 126:
                    bar2 = (Canvas)target;
                    bar2.MouseLeftButtonDown += bar2_MouseLeftButtonDown;
                    break;
                case 127:
                    brick2 = (System.Windows.Shapes.Rectangle)target;
                    brick2.MouseLeftButtonDown += brick2_MouseLeftButtonDown;
                    brick2.MouseMove += brick2_MouseMove;
                    brick2.MouseLeftButtonUp += brick2_MouseLeftButtonUp;
                    break;
                case 128:
                    tabImageProcessing = (TabItem)target;
                    break;
                case 129:
                    scroll5 = (ScrollViewer)target;
                    scroll5.ScrollChanged += scroll5_ScrollChanged;
                    break;
                case 130:
                    panelImgPro = (StackPanel)target;
                    break;
                case 131:
                    panelDSnapshot = (StackPanel)target;
                    break;
                case 132:
                    btnDSnapshot = (ToggleButton)target;
                    btnDSnapshot.Checked += btnDSnapshot_Checked;
                    btnDSnapshot.Unchecked += btnDSnapshot_Unchecked;
                    // IsEnabledChanged is watched as well as Checked and Unchecked, so enabling or
                    // disabling this toggle runs its own handler separate from the check state.
                    btnDSnapshot.IsEnabledChanged += btnDSnapshot_IsEnabledChanged;
                    break;
                case 133:
                    btnPerspectiveI = (ToggleButton)target;
                    btnPerspectiveI.Checked += btnPerspectiveI_Checked;
                    btnPerspectiveI.Unchecked += btnPerspectiveI_Unchecked;
                    break;
                case 134:
                    btnSetPerspective = (Button)target;
                    btnSetPerspective.Click += btnSetPerspective_Click;
                    break;
                case 135:
                    btnDeskew = (ToggleButton)target;
                    // Several feature toggles here (deskew, multi deskew, merge, text and barcode
                    // recognition, upload) get no handlers; only their paired settings toggles do,
                    // so their state is only read elsewhere.
                    break;
                case 136:
                    btnSetDeskew = (ToggleButton)target;
                    btnSetDeskew.Checked += btnSetDeskew_Checked;
                    btnSetDeskew.Unchecked += btnSetDeskew_Unchecked;
                    break;
                case 137:
                    panelMultiDeskew = (StackPanel)target;
                    break;
                case 138:
                    btnMultiDeskew = (ToggleButton)target;
                    break;
                case 139:
                    btnSetMultiDeskew = (ToggleButton)target;
                    btnSetMultiDeskew.Checked += btnSetMultiDeskew_Checked;
                    btnSetMultiDeskew.Unchecked += btnSetMultiDeskew_Unchecked;
                    break;
                case 140:
                    checkWatermark = (ToggleButton)target;
                    checkWatermark.Checked += checkWatermark_Checked;
                    checkWatermark.Unchecked += checkWatermark_Unchecked;
                    break;
                case 141:
                    btnSetWatermark = (Button)target;
                    btnSetWatermark.Click += btnSetWatermark_Click;
                    break;
                case 142:
                    btnInvert = (ToggleButton)target;
                    btnInvert.Checked += btnInvert_Checked;
                    btnInvert.Unchecked += btnInvert_Unchecked;
                    break;
                case 143:
                    btnMerge = (ToggleButton)target;
                    break;
                case 144:
                    btnSetMerge = (ToggleButton)target;
                    btnSetMerge.Checked += btnSetMerge_Checked;
                    btnSetMerge.Unchecked += btnSetMerge_Unchecked;
                    break;
                case 145:
                    btnOcr = (ToggleButton)target;
                    break;
                case 146:
                    btnBarcode = (ToggleButton)target;
                    break;
                case 147:
                    btnSetRecognition = (ToggleButton)target;
                    btnSetRecognition.Checked += btnSetRecognition_Checked;
                    btnSetRecognition.Unchecked += btnSetRecognition_Unchecked;
                    break;
                case 148:
                    btnFtp = (ToggleButton)target;
                    break;
                case 149:
                    btnSetFtp = (ToggleButton)target;
                    btnSetFtp.Checked += btnSetFtp_Checked;
                    btnSetFtp.Unchecked += btnSetFtp_Unchecked;
                    break;
                case 150:
                    btnGrabToViewer = (ToggleButton)target;
                    btnGrabToViewer.Checked += btnGrabToViewer_Checked;
                    btnGrabToViewer.Unchecked += btnGrabToViewer_Unchecked;
                    break;
                case 151:
                    groupDeskew = (GroupBox)target;
                    break;
                case 152:
                    checkDeskew = (CheckBox)target;
                    checkDeskew.Checked += checkDeskew_Checked;
                    checkDeskew.Unchecked += checkDeskew_Unchecked;
                    break;
                case 153:
                    cbDeskew = (ComboBox)target;
                    break;
                case 154:
                    comboMethod0 = (ComboBoxItem)target;
                    // Each deskew method is an item with its own Selected handler rather than one
                    // SelectionChanged on the combo box, so choosing the already selected item
                    // raises nothing.
                    comboMethod0.Selected += comboMethod0_Selected;
                    break;
                case 155:
                    comboMethod1 = (ComboBoxItem)target;
                    comboMethod1.Selected += comboMethod1_Selected;
                    break;
                case 156:
                    btnDeskewOk = (Button)target;
                    btnDeskewOk.Click += btnDeskewOk_Click;
                    break;
                case 157:
                    groupMerge = (GroupBox)target;
                    break;
                case 158:
                    checkPage = (CheckBox)target;
                    checkPage.Checked += checkPage_Checked;
                    checkPage.Unchecked += checkPage_Unchecked;
                    break;
                case 159:
                    radioHor = (RadioButton)target;
                    break;
                case 160:
                    radioVer = (RadioButton)target;
                    break;
                case 161:
                    btnMergeOk = (Button)target;
                    btnMergeOk.Click += btnMergeOk_Click;
                    break;
                case 162:
                    groupRecognition = (GroupBox)target;
                    break;
                case 163:
                    checkOcr = (CheckBox)target;
                    checkOcr.Checked += checkOcr_Checked;
                    checkOcr.Unchecked += checkOcr_Unchecked;
                    break;
                case 164:
                    comboOcrLang = (ComboBox)target;
                    comboOcrLang.SelectionChanged += comboOcrLang_SelectionChanged;
                    break;
                case 165:
                    checkBacode = (CheckBox)target;
                    checkBacode.Checked += checkBacode_Checked;
                    checkBacode.Unchecked += checkBacode_Unchecked;
                    break;
                case 166:
                    btnRecognitionOk = (Button)target;
                    btnRecognitionOk.Click += btnRecognitionOk_Click;
                    break;
                case 167:
                    groupFtp = (GroupBox)target;
                    break;
                case 168:
                    radioFtpHost = (RadioButton)target;
                    break;
                case 169:
                    radioFtpIp = (RadioButton)target;
                    break;
                case 170:
                    textBoxHost = (TextBox)target;
                    break;
                case 171:
                    textIP24 = (TextBox)target;
                    textIP24.KeyDown += textIP24_KeyDown;
                    // The four address boxes share one lost-focus handler, so it has to work out
                    // which box changed from the sender; each box keeps its own key handler.
                    textIP24.LostKeyboardFocus += textIP_LostKeyboardFocus;
                    break;
                case 172:
                    textIP16 = (TextBox)target;
                    textIP16.KeyDown += textIP16_KeyDown;
                    textIP16.LostKeyboardFocus += textIP_LostKeyboardFocus;
                    break;
                case 173:
                    textIP8 = (TextBox)target;
                    textIP8.KeyDown += textIP8_KeyDown;
                    textIP8.LostKeyboardFocus += textIP_LostKeyboardFocus;
                    break;
                case 174:
                    textIP0 = (TextBox)target;
                    textIP0.KeyDown += textIP0_KeyDown;
                    textIP0.LostKeyboardFocus += textIP_LostKeyboardFocus;
                    break;
                case 175:
                    textFtpPort = (TextBox)target;
                    // The port box is read on losing keyboard focus, so a port typed and then
                    // confirmed without leaving the box may not be applied yet.
                    textFtpPort.LostKeyboardFocus += textFtpPort_LostKeyboardFocus;
                    break;
                case 176:
                    textFtpFolder = (TextBox)target;
                    break;
                case 177:
                    textFtpAccount = (TextBox)target;
                    break;
                case 178:
                    // The upload password is held in a PasswordBox, which exposes its text through
                    // Password rather than through a bindable property.
                    pwBoxFtp = (PasswordBox)target;
                    break;
                case 179:
                    checkFtpGrab = (CheckBox)target;
                    checkFtpGrab.Checked += checkFtpGrab_Checked;
                    checkFtpGrab.Unchecked += checkFtpGrab_Unchecked;
                    break;
                case 180:
                    btnTestFtp = (Button)target;
                    btnTestFtp.Click += btnTestFtp_Click;
                    break;
                case 181:
                    btnFtpOk = (Button)target;
                    btnFtpOk.Click += btnFtpOk_Click;
                    break;
                case 182:
                    groupMultiDeskew = (GroupBox)target;
                    break;
                case 183:
                    checkMultiDeskew = (CheckBox)target;
                    checkMultiDeskew.Checked += checkMultiDeskew_Checked;
                    checkMultiDeskew.Unchecked += checkMultiDeskew_Unchecked;
                    break;
                case 184:
                    cbMultiDeskew = (ComboBox)target;
                    break;
                case 185:
                    btnMultiDeskewOk = (Button)target;
                    btnMultiDeskewOk.Click += btnMultiDeskewOk_Click;
                    break;
                case 186:
                    bar5 = (Canvas)target;
                    bar5.MouseLeftButtonDown += bar5_MouseLeftButtonDown;
                    break;
                case 187:
                    brick5 = (System.Windows.Shapes.Rectangle)target;
                    brick5.MouseLeftButtonDown += brick5_MouseLeftButtonDown;
                    brick5.MouseMove += brick5_MouseMove;
                    brick5.MouseLeftButtonUp += brick5_MouseLeftButtonUp;
                    break;
                case 188:
                    panelCam = (Border)target;
                    // The camera panel shares the window's left-button handler, so pressing on the
                    // panel behaves the same as pressing on the window background.
                    panelCam.MouseLeftButtonDown += Window_MouseLeftButtonDown;
                    break;
                case 189:
                    camCtrl = (Grid)target;
                    break;
                case 190:
                    btnCamPanelCtrl = (Border)target;
                    btnCamPanelCtrl.MouseLeftButtonDown += btnCamPanelCtrl_MouseLeftButtonDown;
                    btnCamPanelCtrl.MouseLeftButtonUp += btnCamPanelCtrl_MouseLeftButtonUp;
                    btnCamPanelCtrl.MouseEnter += btnCamPanelCtrl_MouseEnter;
                    btnCamPanelCtrl.MouseLeave += btnCamPanelCtrl_MouseLeave;
                    break;
                case 191:
                    // The rotate transform of the camera controls is kept so rotation can be
                    // applied to that layout from code.
                    camCtrlLaoutTrans = (RotateTransform)target;
                    break;
                case 192:
                    panelGrab = (StackPanel)target;
                    break;
                case 193:
                    btnGrab = (Button)target;
                    btnGrab.Click += btnGrabImage_Click;
                    break;
                case 194:
                    btnRecord = (ToggleButton)target;
                    btnRecord.Checked += btnRecord_Checked;
                    btnRecord.Unchecked += btnRecord_Unchecked;
                    break;
                case 195:
                    btnAddCam = (ToggleButton)target;
                    btnAddCam.Checked += btnAddCam_Checked;
                    btnAddCam.Unchecked += btnAddCam_Unchecked;
                    break;
                case 196:
                    btnChangeCam = (Button)target;
                    break;
                case 197:
                    camPanel = (Canvas)target;
                    break;
                case 198:
                    btnCamMode = (Border)target;
                    btnCamMode.MouseLeftButtonDown += btnCamMode_MouseLeftButtonDown;
                    btnCamMode.MouseLeftButtonUp += btnCamMode_MouseLeftButtonUp;
                    break;
                case 199:
                    // This gradient stop is kept as a field so code can change the mode button's
                    // gradient directly.
                    mdoeStop1 = (GradientStop)target;
                    break;
                case 200:
                    btnRotateRight = (Button)target;
                    btnRotateRight.Click += btnRotateRight_Click;
                    break;
                case 201:
                    btnRotateLeft = (Button)target;
                    btnRotateLeft.Click += btnRotateLeft_Click;
                    break;
                case 202:
                    zoomPanel = (StackPanel)target;
                    break;
                case 203:
                    btnZoomIn = (Button)target;
                    btnZoomIn.Click += btnZoomIn_Click;
                    break;
                case 204:
                    btnZoomBack = (Button)target;
                    btnZoomBack.Click += btnZoomBack_Click;
                    break;
                case 205:
                    btnZoomOut = (Button)target;
                    btnZoomOut.Click += btnZoomOut_Click;
                    break;
                case 206:
                    btnA3A4 = (Button)target;
                    // The A3/A4, viewer, flow, minimise and close buttons get no handlers here, so
                    // pressing them runs nothing from this wiring.
                    break;
                case 207:
                    btnToViewer = (Button)target;
                    break;
                case 208:
                    btnFlowChange = (Button)target;
                    break;
                case 209:
                    btnMin = (Button)target;
                    break;
                case 210:
                    btnEnd = (Button)target;
                    btnEnd.Click += btnEnd_Click;
                    break;
                case 211:
                    btnFull = (Button)target;
                    btnFull.Click += btnFull_Click;
                    break;
                case 212:
                    btnClose = (Button)target;
                    break;
                case 213:
                    panelBriefing = (Grid)target;
                    break;
                case 214:
                    ((Button)target).Click += btnZoomIn_Click;
                    break;
                case 215:
                    btnZoomOG = (Button)target;
                    btnZoomOG.Click += btnZoomOG_Click;
                    break;
                case 216:
                    btnZoomBack2 = (Button)target;
                    // The second zoom-back button is kept as a field and routes to the same
                    // handler as btnZoomBack, so both buttons must stay in step with any state
                    // that handler reads.
                    btnZoomBack2.Click += btnZoomBack_Click;
                    break;
                case 217:
                    ((Button)target).Click += btnZoomOut_Click;
                    break;
                case 218:
                    btnGrabII = (Button)target;
                    // Both grab buttons raise btnGrabImage_Click, so that handler cannot tell
                    // which panel the click came from unless it inspects the sender.
                    btnGrabII.Click += btnGrabImage_Click;
                    break;
                case 219:
                    btnRecordII = (ToggleButton)target;
                    // Both record toggles share the Checked and Unchecked handlers; each toggle
                    // keeps its own IsChecked, so checking one does not uncheck or check the other
                    // unless the handlers do it.
                    btnRecordII.Checked += btnRecord_Checked;
                    btnRecordII.Unchecked += btnRecord_Unchecked;
                    break;
                case 220:
                    // Unlike btnAddCam, this toggle gets no handlers here, so checking it runs
                    // nothing from this wiring.
                    btnAddCamII = (ToggleButton)target;
                    break;
                case 221:
                    btnChangeCamII = (Button)target;
                    break;
                case 222:
                    ((Button)target).Click += btnRotateRight_Click;
                    break;
                case 223:
                    ((Button)target).Click += btnRotateLeft_Click;
                    break;
                default:
                    // Any id not listed lands here and sets _contentLoaded, so an element added to
                    // the markup without a matching case is silently treated as the end of loading
                    // instead of being wired.
                    _contentLoaded = true;
                    break;
            }
        }
    }
}
