using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace PelroLor
{
    /// <summary>
    /// One page slot of the viewer: the picture is the InkCanvas background, sized in device
    /// independent units (pixels × 96 / dpi), with ink and shapes drawn on top of it.
    /// </summary>
    public partial class ImageHost : UserControl, INotifyPropertyChanged
    {
        #region Static Field
        /// <summary>
        /// Index in the viewer's imgHosts of the selected host, -1 for none. A host is selected
        /// exactly when its Index equals it, so selecting one deselects the others.
        /// </summary>
        public static int selected = -1;
        /// <summary>
        /// Drawing tool shared by all hosts: -1 no drawing, 0 InkCanvas tools, 1 line,
        /// 2 rectangle, 3 ellipse, 4 polygon, 5 triangle, 10 text, 11 image.
        /// </summary>
        public static int objMode = -1;
        public static double thick = 3;
        public static double drawOpacity = 1;
        /// <summary>
        /// Frame and fill colours. The viewer's swatches hold these same instances and change
        /// their Color; each new shape takes a copy, so later changes leave drawn shapes alone.
        /// Fill starts transparent, as the viewer's Fill box starts unchecked.
        /// </summary>
        public static SolidColorBrush drawSolidBrush1 = new SolidColorBrush(Colors.Chartreuse);
        public static SolidColorBrush drawSolidBrush2 = new SolidColorBrush(Colors.Transparent);
        public static string textString = string.Empty;
        /// <summary>
        /// Font family, weight and style of new text.
        /// </summary>
        public static TextBlock textBlockPrototype = new TextBlock();
        public static ImageBrush imageBrushPrototype = new ImageBrush();
        /// <summary>
        /// Encoding per format code: the save dialog's 1-based filter index (JPG, PNG, BMP, GIF,
        /// TIFF, multi-page TIFF as one page); 0 is a temporary JPEG copy for printing and PDF.
        /// </summary>
        private static readonly string[] formatExt = { ".jpg", ".jpg", ".png", ".bmp", ".gif", ".tiff", ".tiff" };
        #endregion

        #region Public Field
        /// <summary>
        /// File of the picture; empty when the page has no file.
        /// </summary>
        public string filename = string.Empty;
        public double dpiX = 96;
        /// <summary>
        /// Recognised text, one paragraph per line; shown by enableOcrPanel.
        /// </summary>
        public FlowDocument document;
        /// <summary>
        /// Line and word rectangles of the recognised text, in pixels of the picture.
        /// </summary>
        public Rect[] lineRect;
        public Int32Rect[] textRect;
        #endregion

        #region Private Field
        private double dpiY = 96;
        private int autoSize = 1;
        private double zoomScale = 1;
        /// <summary>
        /// Turn of the page in degrees: 0, 90, 180 or 270.
        /// </summary>
        private int rotation;
        private Point startPoint;
        /// <summary>
        /// Shape being dragged out, and the polygon still open for more corners; its last point
        /// follows the mouse.
        /// </summary>
        private FrameworkElement drawing;
        private Polygon polygon;
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        public ImageHost(int index)
        {
            InitializeComponent();
            Index = index;
            document = textOcr.Document;
        }

        #region Properties
        /// <summary>
        /// Index of the page in the viewer's photoList.
        /// </summary>
        public int Page { get; set; }

        /// <summary>
        /// Position in the viewer's imgHosts.
        /// </summary>
        public int Index { get; set; }

        public bool IsSelected
        {
            get
            {
                return selected == Index;
            }
            set
            {
                if (value)
                {
                    selected = Index;
                }
                else if (selected == Index)
                {
                    selected = -1;
                }
                OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// 0 manual zoom (ZoomScale), 1 fit the whole page, 2 fit the page width. Going manual
        /// keeps the scale shown at that moment.
        /// </summary>
        public int AutoSize
        {
            get
            {
                return autoSize;
            }
            set
            {
                if (value == 0 && autoSize != 0)
                {
                    zoomScale = ZoomScale;
                }
                autoSize = value;
                ApplyZoom();
            }
        }

        /// <summary>
        /// Shown size / page size. Under auto-fit it is read from the Viewbox, which scales
        /// uniformly, so the smaller of the two ratios is the scale.
        /// </summary>
        public double ZoomScale
        {
            get
            {
                Size size = PageSize();
                if (autoSize == 0 || size.Width == 0 || size.Height == 0)
                {
                    return zoomScale;
                }
                return Math.Min(viewBox.ActualWidth / size.Width, viewBox.ActualHeight / size.Height);
            }
            set
            {
                zoomScale = value;
                ApplyZoom();
            }
        }
        #endregion

        #region Public Method
        public void SetImageBackground(string path)
        {
            SetBackground(ImageTool.LoadImage(path), path);
        }

        /// <summary>
        /// Loads the picture of page `page` of the viewer's photoList.
        /// </summary>
        public void SetImageBackground(string path, int page)
        {
            Page = page;
            SetBackground(ImageTool.LoadImage(path), path);
        }

        /// <summary>
        /// Shows a picture already in memory; path is its file, or empty when there is none.
        /// </summary>
        public void SetImageBackground(BitmapSource source, string path)
        {
            SetBackground(source, path);
        }

        /// <summary>
        /// True when the page has a picture or a blank page from NewInkCanvas.
        /// </summary>
        public bool HasImage()
        {
            return inkCanvas.Background != null;
        }

        /// <summary>
        /// Writes the page with its drawings. format is the save dialog's filter index; 0 writes a
        /// temporary JPEG copy and leaves filename as it is, any other format makes the saved
        /// file the page's file.
        /// </summary>
        public void SaveCanvas(string file, int format, int jpgQuality)
        {
            ImageTool.SaveImage((BitmapSource)CreatImageSoure(), file, formatExt[format], jpgQuality);
            if (format != 0)
            {
                filename = file;
            }
        }

        /// <summary>
        /// Writes the page with its drawings in the format of the file's extension.
        /// </summary>
        public void SaveCanvas(string file, int jpgQuality)
        {
            string ext = System.IO.Path.GetExtension(file).ToLowerInvariant();
            if (ext == ".tif")
            {
                ext = ".tiff";
            }
            else if (ext == ".dib")
            {
                ext = ".bmp";
            }
            ImageTool.SaveImage((BitmapSource)CreatImageSoure(), file, ext, jpgQuality);
        }

        /// <summary>
        /// The page with its drawings, turned as shown, at the picture's pixel size and dpi.
        /// </summary>
        public ImageSource CreatImageSoure()
        {
            VisualBrush brush = new VisualBrush(inkCanvas);
            // Only the page area is taken; drawings are clipped to it as on screen.
            brush.ViewboxUnits = BrushMappingMode.Absolute;
            brush.Viewbox = new Rect(0, 0, inkCanvas.Width, inkCanvas.Height);
            return RenderPage(brush);
        }

        /// <summary>
        /// The picture without drawings, turned as shown.
        /// </summary>
        public ImageSource GetImageSoure()
        {
            return RenderPage(inkCanvas.Background);
        }

        /// <summary>
        /// Empties the page: picture, ink, shapes, turn and recognised results.
        /// </summary>
        public void ClearCanvas()
        {
            drawing = null;
            polygon = null;
            inkCanvas.Strokes.Clear();
            inkCanvas.Children.Clear();
            inkCanvas.Background = null;
            inkCanvas.Width = 0;
            inkCanvas.Height = 0;
            filename = string.Empty;
            dpiX = 96;
            dpiY = 96;
            SetRotation(0);
            HideResults();
        }

        /// <summary>
        /// Closes the open polygon: drops the corner that follows the mouse and moves the shape to
        /// its bounds, so the select tool frames it tightly.
        /// </summary>
        public void FinishPolygon()
        {
            if (polygon == null)
            {
                return;
            }
            polygon.Points.RemoveAt(polygon.Points.Count - 1);
            if (polygon.Points.Count < 2)
            {
                inkCanvas.Children.Remove(polygon);
            }
            else
            {
                double left = double.MaxValue;
                double top = double.MaxValue;
                foreach (Point point in polygon.Points)
                {
                    left = Math.Min(left, point.X);
                    top = Math.Min(top, point.Y);
                }
                PointCollection points = new PointCollection();
                foreach (Point point in polygon.Points)
                {
                    points.Add(new Point(point.X - left, point.Y - top));
                }
                polygon.Points = points;
                InkCanvas.SetLeft(polygon, left);
                InkCanvas.SetTop(polygon, top);
            }
            polygon = null;
        }

        /// <summary>
        /// Shows the selection colour on the border.
        /// </summary>
        public void BorderAnimation()
        {
            (this.Resources[IsSelected ? "select" : "reject"] as Storyboard).Begin(this);
        }

        /// <summary>
        /// Turns the page clockwise by angle (90 right, 270 left), drawings included.
        /// </summary>
        public void RotateInkCanvas(int angle)
        {
            SetRotation((rotation + angle) % 360);
        }

        /// <summary>
        /// Shows the recognised text in `document` beside the page and marks its lines and words
        /// on the page. Save writes the text to a file; Edit lets the user correct it first.
        /// </summary>
        public void enableOcrPanel(string saveText, string editText)
        {
            btnOcrSave.Content = saveText;
            btnOcrEdit.Content = editText;
            textOcr.IsReadOnly = true;

            // The rectangles are in pixels of the picture; the page is in units of 1/96 inch.
            double scaleX = 96 / dpiX;
            double scaleY = 96 / dpiY;
            Brush lineBrush = new SolidColorBrush(Color.FromArgb(0x40, 0xFF, 0xFF, 0x00));
            Brush wordBrush = new SolidColorBrush(Color.FromArgb(0xA0, 0x33, 0x99, 0xFF));
            ocrCanvas.Children.Clear();
            foreach (Rect rect in lineRect)
            {
                Rectangle mark = new Rectangle();
                mark.Width = rect.Width * scaleX;
                mark.Height = rect.Height * scaleY;
                mark.Fill = lineBrush;
                Canvas.SetLeft(mark, rect.X * scaleX);
                Canvas.SetTop(mark, rect.Y * scaleY);
                ocrCanvas.Children.Add(mark);
            }
            foreach (Int32Rect rect in textRect)
            {
                Rectangle mark = new Rectangle();
                mark.Width = rect.Width * scaleX;
                mark.Height = rect.Height * scaleY;
                mark.Stroke = wordBrush;
                mark.StrokeThickness = 1;
                Canvas.SetLeft(mark, rect.X * scaleX);
                Canvas.SetTop(mark, rect.Y * scaleY);
                ocrCanvas.Children.Add(mark);
            }
            ocrCanvas.Visibility = Visibility.Visible;
            ocrPanel.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Shows a decoded barcode over the page; the text can be selected and copied.
        /// </summary>
        public void enableBarPanel(string code)
        {
            textBar.Text = code;
            barPanel.Visibility = Visibility.Visible;
        }
        #endregion

        #region Private Method
        private void OnPropertyChanged(string info)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(info));
            }
        }

        /// <summary>
        /// A new picture keeps the drawings but starts unturned, without the results of the
        /// previous picture.
        /// </summary>
        private void SetBackground(BitmapSource source, string path)
        {
            inkCanvas.Background = new ImageBrush(source);
            inkCanvas.Width = source.Width;
            inkCanvas.Height = source.Height;
            dpiX = source.DpiX;
            dpiY = source.DpiY;
            filename = path;
            SetRotation(0);
            HideResults();
        }

        private void SetRotation(int angle)
        {
            rotation = angle;
            pageGrid.LayoutTransform = new RotateTransform(angle);
            ApplyZoom();
        }

        /// <summary>
        /// Page size as shown, width and height swapped when turned a quarter.
        /// </summary>
        private Size PageSize()
        {
            if (rotation == 90 || rotation == 270)
            {
                return new Size(inkCanvas.Height, inkCanvas.Width);
            }
            return new Size(inkCanvas.Width, inkCanvas.Height);
        }

        /// <summary>
        /// Fitting leaves the Viewbox free inside a scroller that cannot scroll that way; manual
        /// zoom gives it the page size × ZoomScale and lets both ways scroll.
        /// </summary>
        private void ApplyZoom()
        {
            switch (autoSize)
            {
                case 0:
                    Size size = PageSize();
                    scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                    scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                    viewBox.Width = size.Width * zoomScale;
                    viewBox.Height = size.Height * zoomScale;
                    break;
                case 2:
                    scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
                    scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                    viewBox.Width = double.NaN;
                    viewBox.Height = double.NaN;
                    break;
                default:
                    scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
                    scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
                    viewBox.Width = double.NaN;
                    viewBox.Height = double.NaN;
                    break;
            }
        }

        /// <summary>
        /// Paints brush over the page area, turned as shown, into a bitmap at the picture's dpi,
        /// so a 2480-pixel-wide page at 300 dpi comes out 2480 pixels wide again.
        /// </summary>
        private BitmapSource RenderPage(Brush brush)
        {
            Rect page = new Rect(0, 0, inkCanvas.Width, inkCanvas.Height);
            Matrix matrix = Matrix.Identity;
            matrix.Rotate(rotation);
            Rect bounds = Rect.Transform(page, matrix);
            matrix.Translate(-bounds.X, -bounds.Y);

            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext dc = visual.RenderOpen())
            {
                dc.PushTransform(new MatrixTransform(matrix));
                dc.DrawRectangle(brush, null, page);
            }
            RenderTargetBitmap bitmap = new RenderTargetBitmap(
                (int)Math.Round(bounds.Width * dpiX / 96), (int)Math.Round(bounds.Height * dpiY / 96),
                dpiX, dpiY, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            bitmap.Freeze();
            return bitmap;
        }

        private void HideResults()
        {
            ocrPanel.Visibility = Visibility.Collapsed;
            ocrCanvas.Visibility = Visibility.Collapsed;
            ocrCanvas.Children.Clear();
            barPanel.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// New shape for the current tool, in copies of the shared colours.
        /// </summary>
        private FrameworkElement CreateShape()
        {
            Shape shape;
            switch (objMode)
            {
                case 1:
                    shape = new Line();
                    break;
                case 2:
                    shape = new Rectangle();
                    shape.Fill = new SolidColorBrush(drawSolidBrush2.Color);
                    break;
                case 3:
                    shape = new Ellipse();
                    shape.Fill = new SolidColorBrush(drawSolidBrush2.Color);
                    break;
                case 5:
                    shape = new Polygon();
                    shape.Fill = new SolidColorBrush(drawSolidBrush2.Color);
                    break;
                case 10:
                    {
                        // The text is stretched evenly to the dragged box.
                        TextBlock text = new TextBlock();
                        text.Text = textString;
                        text.FontFamily = textBlockPrototype.FontFamily;
                        text.FontWeight = textBlockPrototype.FontWeight;
                        text.FontStyle = textBlockPrototype.FontStyle;
                        text.Foreground = new SolidColorBrush(drawSolidBrush1.Color);
                        text.Background = new SolidColorBrush(drawSolidBrush2.Color);
                        Viewbox box = new Viewbox();
                        box.Child = text;
                        box.Opacity = drawOpacity;
                        return box;
                    }
                default:
                    // 11: the picture chosen in the viewer fills the dragged box.
                    Rectangle image = new Rectangle();
                    image.Fill = imageBrushPrototype.Clone();
                    image.Opacity = drawOpacity;
                    return image;
            }
            shape.Stroke = new SolidColorBrush(drawSolidBrush1.Color);
            shape.StrokeThickness = thick;
            shape.Opacity = drawOpacity;
            return shape;
        }

        /// <summary>
        /// Fits the dragged shape to the box from startPoint to point; the shape sits at the box's
        /// top-left corner.
        /// </summary>
        private void DrawShape(Point point)
        {
            Rect rect = new Rect(startPoint, point);
            InkCanvas.SetLeft(drawing, rect.X);
            InkCanvas.SetTop(drawing, rect.Y);
            if (drawing is Line)
            {
                Line line = drawing as Line;
                line.X1 = startPoint.X - rect.X;
                line.Y1 = startPoint.Y - rect.Y;
                line.X2 = point.X - rect.X;
                line.Y2 = point.Y - rect.Y;
            }
            else if (drawing is Polygon)
            {
                // Triangle with its apex at the top middle.
                PointCollection points = new PointCollection();
                points.Add(new Point(rect.Width / 2, 0));
                points.Add(new Point(rect.Width, rect.Height));
                points.Add(new Point(0, rect.Height));
                (drawing as Polygon).Points = points;
            }
            else
            {
                drawing.Width = rect.Width;
                drawing.Height = rect.Height;
            }
        }

        private void inkCanvas_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Tool 0 leaves the mouse to the InkCanvas (ink, eraser, select).
            if (objMode <= 0)
            {
                return;
            }
            e.Handled = true;
            Point point = e.GetPosition(inkCanvas);
            if (objMode == 4)
            {
                // Each click fixes a corner and adds one that follows the mouse; a double click
                // closes the polygon.
                if (e.ClickCount == 2)
                {
                    FinishPolygon();
                    return;
                }
                if (polygon == null)
                {
                    polygon = new Polygon();
                    polygon.Stroke = new SolidColorBrush(drawSolidBrush1.Color);
                    polygon.Fill = new SolidColorBrush(drawSolidBrush2.Color);
                    polygon.StrokeThickness = thick;
                    polygon.Opacity = drawOpacity;
                    polygon.Points.Add(point);
                    inkCanvas.Children.Add(polygon);
                }
                polygon.Points.Add(point);
                return;
            }
            startPoint = point;
            drawing = CreateShape();
            inkCanvas.Children.Add(drawing);
            DrawShape(point);
            inkCanvas.CaptureMouse();
        }

        /// <summary>
        /// A blank page from the viewer's NewInkCanvas keeps the manual zoom too.
        /// </summary>
        private void inkCanvas_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ApplyZoom();
        }

        private void inkCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            if (polygon != null)
            {
                polygon.Points[polygon.Points.Count - 1] = e.GetPosition(inkCanvas);
            }
            else if (drawing != null)
            {
                DrawShape(e.GetPosition(inkCanvas));
            }
        }

        /// <summary>
        /// A click without dragging leaves no shape.
        /// </summary>
        private void inkCanvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (drawing == null)
            {
                return;
            }
            inkCanvas.ReleaseMouseCapture();
            if (e.GetPosition(inkCanvas) == startPoint)
            {
                inkCanvas.Children.Remove(drawing);
            }
            drawing = null;
            e.Handled = true;
        }

        /// <summary>
        /// A press anywhere on the page selects it before any tool acts on it.
        /// </summary>
        private void UserControl_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!IsSelected)
            {
                IsSelected = true;
            }
        }

        /// <summary>
        /// Keeps a press on the page from reaching the viewer window, which would start moving
        /// the window.
        /// </summary>
        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Saves the recognised text, as edited, next to the picture by default.
        /// </summary>
        private void btnOcrSave_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
            dialog.Filter = "TXT|*.txt";
            dialog.FileName = System.IO.Path.ChangeExtension(filename, ".txt");
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                TextRange range = new TextRange(document.ContentStart, document.ContentEnd);
                File.WriteAllText(dialog.FileName, range.Text, Encoding.UTF8);
            }
        }

        private void btnOcrEdit_Click(object sender, RoutedEventArgs e)
        {
            textOcr.IsReadOnly = false;
            textOcr.Focus();
        }

        private void btnOcrClose_Click(object sender, RoutedEventArgs e)
        {
            ocrPanel.Visibility = Visibility.Collapsed;
            ocrCanvas.Visibility = Visibility.Collapsed;
        }

        private void btnBarClose_Click(object sender, RoutedEventArgs e)
        {
            barPanel.Visibility = Visibility.Collapsed;
        }
        #endregion
    }
}
