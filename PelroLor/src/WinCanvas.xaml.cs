using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace PelroLor
{
    /// <summary>
    /// WinCanvas.xaml 的互動邏輯
    /// A transparent window laid over the live video of a VideoChannel, for the mask, the drawing
    /// tools, perspective point picking and short messages. inkCanvas holds the picture in video
    /// pixels as shown (after rotation, see SetSrcRect); UpdateSize scales and moves it the way
    /// LightDX fits, zooms and shifts the video, so a mouse position read on inkCanvas is a pixel of
    /// the picture. Marks are handed to LightDX in those pixels through the AD_ANNOTATE calls, so
    /// LightDX draws them into the video and into grabs.
    /// </summary>
    public partial class WinCanvas : Window
    {
        #region Delegate

        /// <summary>
        /// Receives the mask after the user has changed it, as fractions (0 to 1) of the picture as
        /// shown; 0,0,1,1 means no mask.
        /// </summary>
        public delegate void UpdateRoi(Rect rectRoi);

        /// <summary>
        /// Receives the end of perspective point picking. value is true when the points were
        /// accepted; isCancel is true when picking ended because another ObjMode was chosen; values
        /// are the four corners as fractions of the unrotated video, in the order given.
        /// </summary>
        public delegate void PerspectiveLeave(bool accepted, bool isCancel, Point[] values);

        public UpdateRoi UpdateMask;
        public PerspectiveLeave LeavePerspective;

        #endregion Delegate

        #region Fit Mode

        /// <summary>
        /// How LightDX fits the video at zoom 1 (the numbers of AD_ANNOTATE_SetFitMode): RAW_noCut
        /// shows the whole picture, RAW fills the view and cuts what overflows.
        /// </summary>
        public enum fitModeSetting
        {
            RAW_noCut = 2,
            RAW = 3
        }

        /// <summary>
        /// Read by UpdateSize; VideoChannel calls SetScaling (and so UpdateSize) after changing it.
        /// </summary>
        public fitModeSetting fitMode = fitModeSetting.RAW_noCut;

        #endregion Fit Mode

        #region Variable

        /// <summary>
        /// Lets Close() really close the window; otherwise closing is cancelled.
        /// </summary>
        public bool alloClose = false;

        /// <summary>
        /// Shapes get an outline (the Frame check box).
        /// </summary>
        public bool hasStroke = true;

        /// <summary>
        /// Shapes are filled with BrushColor2 (the Fill check box).
        /// </summary>
        public bool isFill = false;

        /// <summary>
        /// Text and font prototype for ObjMode 10, from NewTextDialog.
        /// </summary>
        public string textString;
        public TextBlock textBlockPrototype;

        /// <summary>
        /// LightDX handle of the camera, from SetHandle.
        /// </summary>
        private IntPtr hldx = IntPtr.Zero;

        private int objMode;
        private int rotate;
        private double scaling = 1;
        private Point shift;
        private Size srcSize;

        /// <summary>
        /// Screen units per picture pixel, set by UpdateSize.
        /// </summary>
        private double viewScale = 1;

        private Color brushColor1;
        private Color brushColor2;
        // The fill colour comes back from here when Fill is checked again; white until one is chosen.
        private Color colorTemp = Colors.White;
        private double drawLength = 3;
        private double opacity = 1;

        /// <summary>
        /// Mouse state: the press point in picture pixels and in window units, and the shift at the
        /// press (drag mode).
        /// </summary>
        private bool pressed;
        private Point downPoint;
        private Point downView;
        private Point shiftStart;

        /// <summary>
        /// What a press in mask mode does: 0 to 7 the RetangleAdorner handle whose edges move, 8
        /// moves the mask, 9 draws a new one. maskStart is the mask at the press.
        /// </summary>
        private byte maskAction;
        private Rect maskStart;
        private RetangleAdorner[] handles;

        /// <summary>
        /// The shape being drawn (or the outline of the selected mark) until it goes to LightDX.
        /// </summary>
        private FrameworkElement preview;

        /// <summary>
        /// Bounds of the marks handed to LightDX, in drawing order; the last lies on top.
        /// </summary>
        private List<Rect> marks = new List<Rect>();
        private int selectedMark = -1;
        private Vector grabOffset;

        /// <summary>
        /// The perspective points in picture pixels while they are picked, otherwise null.
        /// </summary>
        private Point[] perspective;
        private Ellipse[] pickMarks;
        private int pickIndex = -1;

        private DispatcherTimer messageTimer;

        #endregion Variable

        /// <summary>
        /// Initializes a new instance of the <see cref="WinCanvas"/> class.
        /// </summary>
        public WinCanvas()
        {
            InitializeComponent();

            // Eight resize handles of the mask, 0 top left to 7 bottom right; they are added to the
            // adorner layer once the window is loaded.
            handles = new RetangleAdorner[8];
            for (byte i = 0; i < handles.Length; i++)
            {
                handles[i] = new RetangleAdorner(rectangle, i);
            }

            pickMarks = new Ellipse[4];
            for (int i = 0; i < pickMarks.Length; i++)
            {
                pickMarks[i] = new Ellipse() { Fill = Brushes.Gold, Visibility = Visibility.Collapsed, IsHitTestVisible = false };
                inkCanvas.Children.Add(pickMarks[i]);
            }

            // A message stays this long before it fades out.
            messageTimer = new DispatcherTimer();
            messageTimer.Interval = TimeSpan.FromMilliseconds(1500);
            messageTimer.Tick += new EventHandler(messageTimer_Tick);

            UpdateInk();
        }

        #region Property

        /// <summary>
        /// What the mouse does: 0 mask, -1 select and move marks, -4 drag (move) the zoomed video,
        /// 1 line, 2 rectangle, 3 ellipse, 4 polygon, 5 triangle, 10 text, 11 and 12 pens (the shape
        /// number tells LightDX which pen), 101 perspective point picking.
        /// </summary>
        public int ObjMode
        {
            get { return objMode; }
            set
            {
                // Another mode while points are picked ends picking as cancelled, so VideoChannel
                // keeps the new mode; an open polygon is finished first.
                if (perspective != null && value != 101)
                {
                    EndPerspective(false, true);
                }
                if (objMode == 4 && value != 4)
                {
                    FinishPolygon();
                }

                objMode = value;
                // Only the pens draw ink; every other mode works through the window's mouse events.
                inkCanvas.EditingMode = (value == 11 || value == 12) ? InkCanvasEditingMode.Ink : InkCanvasEditingMode.None;
                UpdateHandles();
            }
        }

        /// <summary>
        /// How far the picture is moved, as fractions of its size (positive to the right and down).
        /// Setting it moves the picture and LightDX's video.
        /// </summary>
        public Point Shift
        {
            get { return shift; }
            set
            {
                shift = value;
                UpdateSize();
            }
        }

        /// <summary>
        /// Zoom of the video (VideoProperty.Scale); applied by UpdateSize or UpdateSizeMask.
        /// </summary>
        public double Scaling
        {
            get { return scaling; }
            set { scaling = value; }
        }

        /// <summary>
        /// Quarter turns (0 to 3, clockwise) of the video; perspective points are turned with it.
        /// </summary>
        public int Rotate
        {
            get { return rotate; }
            set { rotate = value; }
        }

        /// <summary>
        /// Pen thickness in picture pixels (3, 7, 11 or 15).
        /// </summary>
        public double DrawLength
        {
            get { return drawLength; }
            set
            {
                drawLength = value;
                UpdateInk();
            }
        }

        /// <summary>
        /// Opacity of the marks, 0 to 1.
        /// </summary>
        public double drawOpacity
        {
            get { return opacity; }
            set
            {
                opacity = value;
                UpdateInk();
            }
        }

        /// <summary>
        /// Colour of lines, outlines, pens and text.
        /// </summary>
        public Color BrushColor1
        {
            get { return brushColor1; }
            set
            {
                brushColor1 = value;
                UpdateInk();
            }
        }

        /// <summary>
        /// Fill colour; Transparent while Fill is off.
        /// </summary>
        public Color BrushColor2
        {
            get { return brushColor2; }
            set
            {
                brushColor2 = value;
                // Only a colour set while Fill is on is kept, so the Transparent of Fill off is not.
                if (isFill)
                {
                    colorTemp = value;
                }
            }
        }

        /// <summary>
        /// The last fill colour set while Fill was on.
        /// </summary>
        public Color ColorTemp
        {
            get { return colorTemp; }
        }

        #endregion Property

        #region Public Method

        /// <summary>
        /// Takes the camera's LightDX handle; a new handle starts without marks.
        /// </summary>
        public void SetHandle(IntPtr hldx)
        {
            this.hldx = hldx;
            marks.Clear();
        }

        /// <summary>
        /// Places the window at the screen location of the video host (in WPF units).
        /// </summary>
        public void SetPosition(Point location)
        {
            this.Left = location.X;
            this.Top = location.Y;
        }

        /// <summary>
        /// Sets the size of the picture as shown, in video pixels.
        /// </summary>
        public void SetSrcRect(Size size)
        {
            SetSrcRect(size.Width, size.Height);
        }

        /// <summary>
        /// Sets the size of the picture as shown. VideoChannel passes the video's height first at 90
        /// and 270 degrees, so the sides are swapped.
        /// </summary>
        public void SetSrcRect(double width, double height)
        {
            // The mask and the marks keep their place as fractions of the picture.
            if (srcSize.Width > 0 && srcSize.Height > 0)
            {
                double fx = width / srcSize.Width;
                double fy = height / srcSize.Height;
                Rect mask = MaskRect;
                PlaceElement(rectangle, new Rect(mask.X * fx, mask.Y * fy, mask.Width * fx, mask.Height * fy));
                for (int i = 0; i < marks.Count; i++)
                {
                    marks[i] = new Rect(marks[i].X * fx, marks[i].Y * fy, marks[i].Width * fx, marks[i].Height * fy);
                }
            }

            srcSize = new Size(width, height);
            inkCanvas.Width = width;
            inkCanvas.Height = height;
            UpdateSize();
        }

        /// <summary>
        /// Shows the mask given as fractions of the picture; the whole frame or an empty rectangle
        /// means no mask.
        /// </summary>
        public void SetMaskRatio(Rect mask)
        {
            if ((mask.Width >= 1 && mask.Height >= 1) || mask.Width == 0 || mask.Height == 0)
            {
                PlaceElement(rectangle, new Rect());
            }
            else
            {
                PlaceElement(rectangle, new Rect(mask.X * srcSize.Width, mask.Y * srcSize.Height,
                    mask.Width * srcSize.Width, mask.Height * srcSize.Height));
            }
        }

        /// <summary>
        /// Lays the picture over the video after a change of zoom, fit mode, shift or size, and
        /// gives the shift to LightDX.
        /// </summary>
        public void UpdateSize()
        {
            double width = ActualWidth;
            double height = ActualHeight;
            if (width <= 0 || height <= 0 || srcSize.Width <= 0 || srcSize.Height <= 0)
            {
                return;
            }

            // Above zoom 1 LightDX zooms from the whole-picture fit (VideoChannel.SetScaling sets fit
            // mode 0, and btnZoomOG's 1:1 zoom is counted from it); at zoom 1 it fits by fitMode.
            double whole = Math.Min(width / srcSize.Width, height / srcSize.Height);
            if (scaling > 1)
            {
                viewScale = whole * scaling;
            }
            else if (fitMode == fitModeSetting.RAW_noCut)
            {
                viewScale = whole;
            }
            else
            {
                viewScale = Math.Max(width / srcSize.Width, height / srcSize.Height);
            }

            // The shift moves the picture only while zoomed in, and no farther than keeps its edges
            // outside the view.
            double pictureWidth = srcSize.Width * viewScale;
            double pictureHeight = srcSize.Height * viewScale;
            double limitX = scaling > 1 ? Math.Max(0, (pictureWidth - width) / 2) / pictureWidth : 0;
            double limitY = scaling > 1 ? Math.Max(0, (pictureHeight - height) / 2) / pictureHeight : 0;
            shift = new Point(Math.Max(-limitX, Math.Min(limitX, shift.X)), Math.Max(-limitY, Math.Min(limitY, shift.Y)));

            // Centred in the view, then moved by the shift.
            inkCanvas.RenderTransform = new MatrixTransform(viewScale, 0, 0, viewScale,
                (width - pictureWidth) / 2 + shift.X * pictureWidth,
                (height - pictureHeight) / 2 + shift.Y * pictureHeight);

            // The mask and pick lines keep their size on screen.
            rectangle.StrokeThickness = 2 / viewScale;
            if (perspective != null)
            {
                ShowPerspective();
            }

            if (hldx != IntPtr.Zero)
            {
                LightDXDLL.AD_ANNOTATE_SetShift(hldx, shift.X, shift.Y);
            }
        }

        /// <summary>
        /// Zooms into the mask: the picture is moved so that the centre of the mask comes to the
        /// centre of the view (as far as the picture allows), then laid out as UpdateSize.
        /// </summary>
        public void UpdateSizeMask()
        {
            Rect mask = MaskRect;
            if (mask.Width > 0 && mask.Height > 0)
            {
                shift = new Point(0.5 - (mask.X + mask.Width / 2) / srcSize.Width,
                    0.5 - (mask.Y + mask.Height / 2) / srcSize.Height);
            }
            UpdateSize();
        }

        /// <summary>
        /// Shows a short message in the middle of the video; it fades out by itself.
        /// </summary>
        public void ShowMessage(string message)
        {
            textMessage.Text = message;
            // Both fades start from the current opacity, so a new message cuts a fade short
            // without a jump.
            borderMessage.BeginAnimation(UIElement.OpacityProperty, AnimationFactory.ShowAnimationOpacity);
            messageTimer.Stop();
            messageTimer.Start();
        }

        /// <summary>
        /// Removes every mark from the video and drops an open polygon.
        /// </summary>
        public void MarkClear()
        {
            RemovePreview();
            // LightDX deletes the selected mark, so each is selected at its centre, the top one
            // (the last drawn) first.
            for (int i = marks.Count - 1; i >= 0; i--)
            {
                Point centre = CentreOf(marks[i]);
                LightDXDLL.AD_ANNOTATE_SetSelectedDrawRect(hldx, centre.X, centre.Y);
                LightDXDLL.AD_ANNOTATE_DeleteSelectedDrawRect(hldx);
            }
            marks.Clear();
            selectedMark = -1;
        }

        /// <summary>
        /// Shows the four perspective points (fractions of the unrotated video) for the user to
        /// move. Enter or a double click accepts them, Esc gives up; both call LeavePerspective.
        /// </summary>
        public void EnterPerspective(Point[] points)
        {
            perspective = new Point[pickMarks.Length];
            for (int i = 0; i < perspective.Length; i++)
            {
                Point shown = ToShown(points[i]);
                perspective[i] = new Point(shown.X * srcSize.Width, shown.Y * srcSize.Height);
                pickMarks[i].Visibility = Visibility.Visible;
            }
            perspectiveArea.Visibility = Visibility.Visible;
            ShowPerspective();
            Activate();
        }

        #endregion Public Method

        #region Private Event Method

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(rectangle);
            foreach (RetangleAdorner handle in handles)
            {
                layer.Add(handle);
            }
            UpdateHandles();
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateSize();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // The canvas lives as long as its VideoChannel, which sets alloClose before closing it.
            if (!alloClose)
            {
                e.Cancel = true;
            }
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (perspective == null)
            {
                return;
            }

            if (e.Key == Key.Return)
            {
                EndPerspective(true, false);
                e.Handled = true;
            }
            else if (e.Key == Key.Escape)
            {
                EndPerspective(false, false);
                e.Handled = true;
            }
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Point point = ClampToPicture(e.GetPosition(inkCanvas));
            // Six screen units, in picture pixels: how near a handle or mark a press must be.
            double reach = 6 / viewScale;
            downPoint = point;

            switch (objMode)
            {
                case 0:
                    BeginMask(point, reach);
                    break;

                case -1:
                    if (!SelectMark(point, reach)) return;
                    break;

                case -4:
                    downView = e.GetPosition(this);
                    shiftStart = shift;
                    break;

                case 1:
                case 2:
                case 3:
                case 5:
                case 10:
                    if (!BeginShape(point)) return;
                    break;

                case 4:
                    // Each click adds a corner; a double click ends the polygon.
                    if (e.ClickCount == 2)
                    {
                        FinishPolygon();
                    }
                    else
                    {
                        AddPolygonVertex(point);
                    }
                    return;

                case 101:
                    // The mode may stay 101 after picking has ended (VideoChannel restores it).
                    if (perspective == null) return;
                    if (e.ClickCount == 2)
                    {
                        EndPerspective(true, false);
                        return;
                    }
                    pickIndex = NearestPick(point, 2 * reach);
                    if (pickIndex < 0) return;
                    break;

                default:
                    return;
            }

            pressed = true;
            CaptureMouse();
        }

        private void Window_MouseMove(object sender, MouseEventArgs e)
        {
            Point point = ClampToPicture(e.GetPosition(inkCanvas));

            // The last corner of an open polygon follows the mouse.
            Polygon polygon = preview as Polygon;
            if (objMode == 4 && polygon != null)
            {
                polygon.Points[polygon.Points.Count - 1] = point;
                return;
            }

            if (!pressed)
            {
                return;
            }

            switch (objMode)
            {
                case 0:
                    DragMask(point);
                    break;

                case -1:
                    MoveMark(point);
                    break;

                case -4:
                    // The picture follows the mouse.
                    Vector moved = e.GetPosition(this) - downView;
                    Shift = new Point(shiftStart.X + moved.X / (srcSize.Width * viewScale),
                        shiftStart.Y + moved.Y / (srcSize.Height * viewScale));
                    break;

                case 101:
                    perspective[pickIndex] = point;
                    ShowPerspective();
                    break;

                default:
                    UpdateShape(point);
                    break;
            }
        }

        private void Window_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!pressed)
            {
                return;
            }
            pressed = false;
            ReleaseMouseCapture();

            switch (objMode)
            {
                case 0:
                    EndMask();
                    break;

                case -1:
                    // The outline of the moved mark goes; the mark stays in the video.
                    RemovePreview();
                    selectedMark = -1;
                    break;

                case 101:
                    pickIndex = -1;
                    break;

                case 1:
                case 2:
                case 3:
                case 5:
                case 10:
                    EndShape(ClampToPicture(e.GetPosition(inkCanvas)));
                    break;
            }
        }

        /// <summary>
        /// A pen line goes into the video as a polyline; LightDX draws it from then on, so the ink
        /// is removed.
        /// </summary>
        private void inkCanvas_StrokeCollected(object sender, InkCanvasStrokeCollectedEventArgs e)
        {
            inkCanvas.Strokes.Remove(e.Stroke);

            SendStyle(true);
            LightDXDLL.AD_ANNOTATE_BeginPolyoline(hldx);
            foreach (StylusPoint point in e.Stroke.StylusPoints)
            {
                LightDXDLL.AD_ANNOTATE_AddPolylineVertex(hldx, (float)point.X, (float)point.Y);
            }
            LightDXDLL.AD_ANNOTATE_EndPolyline(hldx, objMode);
            marks.Add(e.Stroke.GetBounds());
        }

        private void rectangle_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateHandles();
        }

        private void messageTimer_Tick(object sender, EventArgs e)
        {
            messageTimer.Stop();
            borderMessage.BeginAnimation(UIElement.OpacityProperty, AnimationFactory.HiddenAnimationOpacity);
        }

        #endregion Private Event Method

        #region Private Method

        #region Mask

        /// <summary>
        /// The mask rectangle in picture pixels.
        /// </summary>
        private Rect MaskRect
        {
            get { return new Rect(InkCanvas.GetLeft(rectangle), InkCanvas.GetTop(rectangle), rectangle.Width, rectangle.Height); }
        }

        /// <summary>
        /// A press on a handle resizes the mask, inside it moves it, anywhere else starts a new one.
        /// </summary>
        private void BeginMask(Point point, double reach)
        {
            maskStart = MaskRect;
            maskAction = 9;
            if (maskStart.Width > 0 && maskStart.Height > 0)
            {
                foreach (RetangleAdorner handle in handles)
                {
                    if ((HandlePoint(maskStart, handle.LocationType) - point).Length <= reach)
                    {
                        maskAction = handle.LocationType;
                        return;
                    }
                }
                if (maskStart.Contains(point))
                {
                    maskAction = 8;
                }
            }
        }

        private void DragMask(Point point)
        {
            switch (maskAction)
            {
                case 9:
                    PlaceElement(rectangle, new Rect(downPoint, point));
                    break;

                case 8:
                    // Moved as a whole and kept inside the picture.
                    double x = Math.Max(0, Math.Min(srcSize.Width - maskStart.Width, maskStart.X + point.X - downPoint.X));
                    double y = Math.Max(0, Math.Min(srcSize.Height - maskStart.Height, maskStart.Y + point.Y - downPoint.Y));
                    PlaceElement(rectangle, new Rect(x, y, maskStart.Width, maskStart.Height));
                    break;

                default:
                    // A handle moves the edges it sits on; crossing the opposite edge turns the
                    // rectangle over.
                    double left = maskStart.Left;
                    double top = maskStart.Top;
                    double right = maskStart.Right;
                    double bottom = maskStart.Bottom;
                    if (maskAction == 0 || maskAction == 3 || maskAction == 5) left = point.X;
                    if (maskAction == 2 || maskAction == 4 || maskAction == 7) right = point.X;
                    if (maskAction <= 2) top = point.Y;
                    if (maskAction >= 5) bottom = point.Y;
                    PlaceElement(rectangle, new Rect(new Point(left, top), new Point(right, bottom)));
                    break;
            }
        }

        /// <summary>
        /// Hands the new mask to VideoChannel; a mask smaller than a pixel (a click) means none.
        /// </summary>
        private void EndMask()
        {
            Rect mask = MaskRect;
            if (mask.Width < 1 || mask.Height < 1)
            {
                PlaceElement(rectangle, new Rect());
                UpdateMask(new Rect(0, 0, 1, 1));
            }
            else
            {
                UpdateMask(new Rect(mask.X / srcSize.Width, mask.Y / srcSize.Height,
                    mask.Width / srcSize.Width, mask.Height / srcSize.Height));
            }
        }

        /// <summary>
        /// The point a RetangleAdorner handle sits on: 0 top left, 1 top middle, 2 top right, 3 left
        /// middle, 4 right middle, 5 bottom left, 6 bottom middle, 7 bottom right.
        /// </summary>
        private static Point HandlePoint(Rect rect, byte type)
        {
            double x = (type == 0 || type == 3 || type == 5) ? rect.Left : (type == 1 || type == 6) ? rect.Left + rect.Width / 2 : rect.Right;
            double y = (type <= 2) ? rect.Top : (type <= 4) ? rect.Top + rect.Height / 2 : rect.Bottom;
            return new Point(x, y);
        }

        /// <summary>
        /// The handles show only in mask mode and while there is a mask.
        /// </summary>
        private void UpdateHandles()
        {
            Visibility visibility = (objMode == 0 && rectangle.Width > 0 && rectangle.Height > 0) ? Visibility.Visible : Visibility.Collapsed;
            foreach (RetangleAdorner handle in handles)
            {
                handle.Visibility = visibility;
            }
        }

        #endregion Mask

        #region Marks

        /// <summary>
        /// Starts the preview of a line, rectangle, ellipse, triangle or text; text needs a text from
        /// NewTextDialog.
        /// </summary>
        private bool BeginShape(Point point)
        {
            switch (objMode)
            {
                case 1:
                    Line line = new Line() { X1 = point.X, Y1 = point.Y, X2 = point.X, Y2 = point.Y };
                    SetPreviewStyle(line, true);
                    preview = line;
                    break;

                case 2:
                    preview = SetPreviewStyle(new Rectangle(), hasStroke);
                    break;

                case 3:
                    preview = SetPreviewStyle(new Ellipse(), hasStroke);
                    break;

                case 5:
                    // Apex in the middle of the top edge, stretched over the dragged rectangle.
                    Polygon triangle = new Polygon() { Stretch = Stretch.Fill };
                    triangle.Points.Add(new Point(0.5, 0));
                    triangle.Points.Add(new Point(1, 1));
                    triangle.Points.Add(new Point(0, 1));
                    preview = SetPreviewStyle(triangle, hasStroke);
                    break;

                case 10:
                    if (string.IsNullOrEmpty(textString)) return false;
                    // The text is scaled to fit the dragged rectangle.
                    TextBlock text = new TextBlock() { Text = textString, Foreground = new SolidColorBrush(brushColor1) };
                    if (textBlockPrototype != null)
                    {
                        text.FontFamily = textBlockPrototype.FontFamily;
                        text.FontWeight = textBlockPrototype.FontWeight;
                        text.FontStyle = textBlockPrototype.FontStyle;
                    }
                    preview = new Viewbox() { Stretch = Stretch.Uniform, Child = text, Opacity = opacity };
                    break;
            }

            preview.IsHitTestVisible = false;
            inkCanvas.Children.Add(preview);
            UpdateShape(point);
            return true;
        }

        private void UpdateShape(Point point)
        {
            Line line = preview as Line;
            if (line != null)
            {
                line.X2 = point.X;
                line.Y2 = point.Y;
                return;
            }
            PlaceElement(preview, new Rect(downPoint, point));
        }

        /// <summary>
        /// Hands the shape to LightDX (shape number = ObjMode) and drops the preview.
        /// </summary>
        private void EndShape(Point point)
        {
            Rect rect = new Rect(downPoint, point);
            Viewbox textBox = preview as Viewbox;
            RemovePreview();

            // A click without a drag draws nothing; a line may be flat, the other shapes not.
            if (objMode == 1 ? (rect.Width < 1 && rect.Height < 1) : (rect.Width < 1 || rect.Height < 1))
            {
                return;
            }

            SendStyle(objMode == 1 || hasStroke);
            if (textBox != null)
            {
                SendText((TextBlock)textBox.Child, rect);
            }

            // A line runs from the press to the release point; the other shapes fill the rectangle.
            if (objMode == 1)
            {
                LightDXDLL.AD_ANNOTATE_AddDrawRect(hldx, downPoint.X, downPoint.Y, point.X, point.Y, objMode, ColorRef(brushColor1));
            }
            else
            {
                LightDXDLL.AD_ANNOTATE_AddDrawRect(hldx, rect.Left, rect.Top, rect.Right, rect.Bottom, objMode, ColorRef(brushColor1));
            }
            marks.Add(rect);
        }

        /// <summary>
        /// Gives LightDX the text, its colour and the font of the preview at the size it was scaled
        /// to.
        /// </summary>
        private void SendText(TextBlock text, Rect rect)
        {
            text.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            double size = text.FontSize * Math.Min(rect.Width / text.DesiredSize.Width, rect.Height / text.DesiredSize.Height);

            LightDXDLL.AD_ANNOTATE_SetFontColor(hldx, ColorRef(brushColor1));
            // As in a LOGFONT: a negative height is the character height in pixels, weight 400 is
            // normal and 700 bold; aligned to the left and top of the rectangle.
            LightDXDLL.AD_ANNOTATE_SetMarkTextLogfont(hldx, text.FontFamily.Source, -(int)Math.Round(size),
                (byte)(text.FontStyle == FontStyles.Italic ? 1 : 0), 0, 0, text.FontWeight.ToOpenTypeWeight(), 0, 0);
            LightDXDLL.AD_ANNOTATE_SetDrawTextW(hldx, textString);
        }

        /// <summary>
        /// Adds a corner to the open polygon; its last point is the one following the mouse.
        /// </summary>
        private void AddPolygonVertex(Point point)
        {
            Polygon polygon = preview as Polygon;
            if (polygon == null)
            {
                polygon = new Polygon() { IsHitTestVisible = false };
                SetPreviewStyle(polygon, hasStroke);
                preview = polygon;
                inkCanvas.Children.Add(polygon);
                polygon.Points.Add(point);
            }
            else
            {
                polygon.Points[polygon.Points.Count - 1] = point;
            }
            polygon.Points.Add(point);
        }

        /// <summary>
        /// Hands the open polygon (at least three corners) to LightDX as a polyline of shape 4.
        /// </summary>
        private void FinishPolygon()
        {
            Polygon polygon = preview as Polygon;
            if (polygon == null)
            {
                return;
            }
            RemovePreview();

            polygon.Points.RemoveAt(polygon.Points.Count - 1);
            if (polygon.Points.Count < 3)
            {
                return;
            }

            SendStyle(hasStroke);
            Rect bounds = Rect.Empty;
            LightDXDLL.AD_ANNOTATE_BeginPolyoline(hldx);
            foreach (Point point in polygon.Points)
            {
                LightDXDLL.AD_ANNOTATE_AddPolylineVertex(hldx, (float)point.X, (float)point.Y);
                bounds.Union(point);
            }
            LightDXDLL.AD_ANNOTATE_EndPolyline(hldx, 4);
            marks.Add(bounds);
        }

        /// <summary>
        /// Selects the top mark under the point in LightDX and outlines it for moving.
        /// </summary>
        private bool SelectMark(Point point, double reach)
        {
            for (int i = marks.Count - 1; i >= 0; i--)
            {
                Rect bounds = marks[i];
                bounds.Inflate(reach, reach);
                if (!bounds.Contains(point))
                {
                    continue;
                }

                selectedMark = i;
                grabOffset = CentreOf(marks[i]) - point;
                LightDXDLL.AD_ANNOTATE_SetSelectedDrawRect(hldx, point.X, point.Y);

                preview = new Rectangle() { Stroke = Brushes.SpringGreen, StrokeDashArray = new DoubleCollection() { 4, 2 },
                    StrokeThickness = 1 / viewScale, IsHitTestVisible = false };
                inkCanvas.Children.Add(preview);
                PlaceElement(preview, marks[i]);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Moves the selected mark so that it keeps its place under the mouse.
        /// </summary>
        private void MoveMark(Point point)
        {
            Point centre = point + grabOffset;
            LightDXDLL.AD_ANNOTATE_MoveSelectedDrawRect(hldx, centre.X, centre.Y);

            Rect rect = marks[selectedMark];
            rect.Offset(centre - CentreOf(rect));
            marks[selectedMark] = rect;
            PlaceElement(preview, rect);
        }

        /// <summary>
        /// Outline and fill of a preview as LightDX will draw the shape.
        /// </summary>
        private Shape SetPreviewStyle(Shape shape, bool outline)
        {
            shape.Stroke = outline ? new SolidColorBrush(brushColor1) : null;
            shape.Fill = isFill ? new SolidColorBrush(brushColor2) : null;
            shape.StrokeThickness = drawLength;
            shape.Opacity = opacity;
            return shape;
        }

        /// <summary>
        /// Gives LightDX the style of the next mark: pen thickness (0 without an outline), opacity
        /// (0 to 255) and a solid fill brush of BrushColor2 (opaque 0 while Fill is off).
        /// </summary>
        private void SendStyle(bool outline)
        {
            int fill = isFill ? brushColor2.A : 0;
            LightDXDLL.AD_ANNOTATE_SetPenThickness(hldx, outline ? (int)drawLength : 0);
            LightDXDLL.AD_ANNOTATE_SetMarkOpaque(hldx, (int)(opacity * 255));
            LightDXDLL.AD_ANNOTATE_SetBrushAttributes(hldx, 0, 0, ColorRef(brushColor2), fill, ColorRef(brushColor2), fill, 0, 0, null);
        }

        /// <summary>
        /// The ink of the pens follows the colour, opacity and thickness.
        /// </summary>
        private void UpdateInk()
        {
            inkCanvas.DefaultDrawingAttributes.Color = Color.FromArgb((byte)(brushColor1.A * opacity), brushColor1.R, brushColor1.G, brushColor1.B);
            inkCanvas.DefaultDrawingAttributes.Width = drawLength;
            inkCanvas.DefaultDrawingAttributes.Height = drawLength;
        }

        private void RemovePreview()
        {
            if (preview != null)
            {
                inkCanvas.Children.Remove(preview);
                preview = null;
            }
        }

        #endregion Marks

        #region Perspective

        /// <summary>
        /// Places the pick points and the outline between them; the points keep their size on
        /// screen.
        /// </summary>
        private void ShowPerspective()
        {
            perspectiveArea.Points = new PointCollection(perspective);
            perspectiveArea.StrokeThickness = 2 / viewScale;
            double size = 12 / viewScale;
            for (int i = 0; i < pickMarks.Length; i++)
            {
                pickMarks[i].Width = size;
                pickMarks[i].Height = size;
                InkCanvas.SetLeft(pickMarks[i], perspective[i].X - size / 2);
                InkCanvas.SetTop(pickMarks[i], perspective[i].Y - size / 2);
            }
        }

        /// <summary>
        /// The nearest pick point within reach of the point, or -1.
        /// </summary>
        private int NearestPick(Point point, double reach)
        {
            int nearest = -1;
            for (int i = 0; i < perspective.Length; i++)
            {
                double distance = (perspective[i] - point).Length;
                if (distance <= reach)
                {
                    reach = distance;
                    nearest = i;
                }
            }
            return nearest;
        }

        /// <summary>
        /// Hides the pick points and hands them back as fractions of the unrotated video.
        /// </summary>
        private void EndPerspective(bool accepted, bool isCancel)
        {
            Point[] values = new Point[perspective.Length];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = ToSource(new Point(perspective[i].X / srcSize.Width, perspective[i].Y / srcSize.Height));
                pickMarks[i].Visibility = Visibility.Collapsed;
            }
            perspectiveArea.Visibility = Visibility.Collapsed;
            // Cleared before the call, as VideoChannel sets ObjMode back from it.
            perspective = null;
            pickIndex = -1;

            LeavePerspective(accepted, isCancel, values);
        }

        /// <summary>
        /// A point as fractions of the unrotated video, turned by Rotate quarter turns clockwise
        /// into fractions of the picture as shown.
        /// </summary>
        private Point ToShown(Point point)
        {
            switch (rotate)
            {
                case 1:
                    return new Point(1 - point.Y, point.X);
                case 2:
                    return new Point(1 - point.X, 1 - point.Y);
                case 3:
                    return new Point(point.Y, 1 - point.X);
                default:
                    return point;
            }
        }

        /// <summary>
        /// The reverse of ToShown.
        /// </summary>
        private Point ToSource(Point point)
        {
            switch (rotate)
            {
                case 1:
                    return new Point(point.Y, 1 - point.X);
                case 2:
                    return new Point(1 - point.X, 1 - point.Y);
                case 3:
                    return new Point(1 - point.Y, point.X);
                default:
                    return point;
            }
        }

        #endregion Perspective

        private Point ClampToPicture(Point point)
        {
            return new Point(Math.Max(0, Math.Min(srcSize.Width, point.X)), Math.Max(0, Math.Min(srcSize.Height, point.Y)));
        }

        private static void PlaceElement(FrameworkElement element, Rect rect)
        {
            InkCanvas.SetLeft(element, rect.X);
            InkCanvas.SetTop(element, rect.Y);
            element.Width = rect.Width;
            element.Height = rect.Height;
        }

        private static Point CentreOf(Rect rect)
        {
            return new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
        }

        /// <summary>
        /// A colour as a Win32 COLORREF (0x00BBGGRR), as LightDX takes colours.
        /// </summary>
        private static int ColorRef(Color color)
        {
            return color.R | (color.G << 8) | (color.B << 16);
        }

        #endregion Private Method
    }
}
