/*
 * Drives a WPF viewer window that shows photo files on ink canvases, lets the user draw ink,
 * shapes, text and images over them, and saves, prints, merges, mails or exports the pages.
 * photoList holds every file path, while imgHosts keeps at most hostBuffCount ImageHost controls,
 * each showing one list entry whose Page is its list index, in the same order as
 * imgPanel.Children. UpdatePhotoSelected is the hub for navigation: CheckBuffRange classifies the
 * requested index against the loaded window of pages, and the method then selects a loaded host,
 * slides the window by one, extends it, or rebuilds it through RefreshBuff. Tool buttons set the
 * static ImageHost.objMode and the shared inkCanvasProperty, whose InkMode and DrawAttributes are
 * bound into every host's canvas, so one tool choice reaches all pages at once. modeNew switches
 * many commands between acting on the file list and acting on the loaded canvases.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace PelroLor
{
    public partial class WindowViewer : Window
    {
        public delegate void Del_AddToGallery(string path);
        public delegate bool Del_UpdateGallery(string path);
        public delegate string SaveTo(BitmapSource bs, string ext);

        /// <summary>
        /// Shared by all viewer windows; while it is false, Window_Closing cancels every close
        /// request, so the window stays alive and btnEnd_Click only hides it.
        /// </summary>
        public static bool allowClose = false;
        /// <summary>
        /// Element 0 holds the penPanel child index of the pen button last checked, restored when
        /// the ink tool is checked again; only element 0 is read or written here.
        /// </summary>
        private byte[] memoBtn;
        public InkCanvasProperty inkCanvasProperty;
        /// <summary>
        /// Receives the merged bitmap and the extension to use; the returned path becomes the new
        /// list entry or the host's file name in btnMerge_Click.
        /// </summary>
        public SaveTo SaveSource;
        /// <summary>
        /// Called with the written TIFF path in menuMail_Click; its bool result is not read.
        /// </summary>
        public Del_UpdateGallery UpdateGallery;
        /// <summary>
        /// Called with the saved path at the end of a list-mode Save As.
        /// </summary>
        public Del_AddToGallery AddToGallery;
        /// <summary>
        /// Loaded page controls in display order, matching imgPanel.Children; ImageHost.selected is
        /// used as an index into this list.
        /// </summary>
        public List<ImageHost> imgHosts;
        /// <summary>
        /// Upper bound on loaded hosts; once it is reached, moving past either end of the window
        /// drops a host from the other end.
        /// </summary>
        public int hostBuffCount = 6;
        /// <summary>
        /// All file paths in page order; a host's Page is its index here, so removing an entry
        /// means renumbering the hosts.
        /// </summary>
        public List<string> photoList = new List<string>();
        private int selectPhoto;
        /// <summary>
        /// When true, open, remove, save as, print, merge and PDF work on photoList as a set of
        /// files; when false they work on the loaded canvases and their drawings.
        /// </summary>
        public bool modeNew;
        public System.Windows.Forms.OpenFileDialog openDialog;
        public System.Windows.Forms.SaveFileDialog saveDialog;
        public System.Windows.Forms.ColorDialog colorDialog;
        public PrintDialog printDialog;
        /// <summary>
        /// Keep the last chosen frame and fill colors apart from the shared ImageHost brushes, so
        /// unchecking checkFrame or checkFill can set the shared brush to Transparent and checking
        /// it again restores the color.
        /// </summary>
        private SolidColorBrush colorBrush1;
        private SolidColorBrush colorBrush2;
        /// <summary>
        /// One binding object each, reused for every host's canvas so all canvases follow the same
        /// InkMode and DrawAttributes of inkCanvasProperty.
        /// </summary>
        private Binding bindInkMode;
        private Binding bindAttribulte;

        public int SelectPhoto
        {
            get { return selectPhoto; }
            // Also refreshes the 1-based page label: with 4 photos, value 0 shows "1/4" and -1
            // shows "0/4". Setting it does not change which host is selected.
            set
            {
                selectPhoto = value;
                textCurrentPage.Text = string.Format("{0}/{1}", selectPhoto + 1, photoList.Count);
            }
        }

        public WindowViewer()
        {
            // Language resources are loaded before InitializeComponent, and the open dialog's
            // filter later reads c_textAllPictureFiles from them.
            App.LoadLanguage(this);
            // Created before InitializeComponent, so handlers such as the layout buttons' Checked
            // events can use it if XAML raises them while loading; drawing starts with no editing
            // mode.
            inkCanvasProperty = new InkCanvasProperty(InkCanvasEditingMode.None, Colors.Chartreuse);
            inkCanvasProperty.PropertyChanged += new PropertyChangedEventHandler(inkCanvasProperty_PropertyChanged);
            ImageHost.thick = 3;
            // colorBrush1 copies the current frame color, but colorBrush2 starts white whatever
            // the fill brush holds.
            colorBrush1 = new SolidColorBrush(ImageHost.drawSolidBrush1.Color);
            colorBrush2 = new SolidColorBrush(Colors.White);
            modeNew = true;
            // memoBtn[0] starts at 1, so the first time the ink tool opens, penPanel.Children[1]
            // is checked.
            memoBtn = new byte[2];
            memoBtn[0] = 1;

            InitializeComponent();

            saveDialog = new System.Windows.Forms.SaveFileDialog();
            // Six entries; FilterIndex 6 here is Multi-page tiff, which btnSaveAs_Click treats as
            // writing all pages into one file.
            saveDialog.Filter = "JPG|*.jpg;*.jpeg|PNG|*.png|BMP|*.bmp;*.dib|GIF|*.gif|TIFF|*.tif;*.tiff|Multi-page tiff|*.tif;*.tiff";
            openDialog = new System.Windows.Forms.OpenFileDialog();
            openDialog.Filter = string.Format("JPG|*.jpg;*.jpeg|PNG|*.png|BMP|*.bmp;*.dib|GIF|*.gif|TIFF|*.tif;*.tiff|{0}|*.jpg;*.jpeg;*.png;*.bmp;*.dib;*.gif;*.tif*;*.tiff", this.FindResource("c_textAllPictureFiles") as string);
            // FilterIndex is 1-based, so 6 selects the last entry, the all-picture-files filter.
            openDialog.FilterIndex = 6;
            colorDialog = new System.Windows.Forms.ColorDialog();
            printDialog = new PrintDialog();
            imgHosts = new List<ImageHost>();

            // The WrapPanel takes each item's width and height from inkCanvasProperty, which the
            // size and layout handlers refresh from imgGrid.
            Binding heightBinding = new Binding("ItemHeight");
            heightBinding.Source = inkCanvasProperty;
            imgPanel.SetBinding(WrapPanel.ItemHeightProperty, heightBinding);
            Binding widthBinding = new Binding("ItemWidth");
            widthBinding.Source = inkCanvasProperty;
            imgPanel.SetBinding(WrapPanel.ItemWidthProperty, widthBinding);

            // The buttons and shape previews hold the ImageHost brush objects themselves, so
            // changing a brush's Color elsewhere recolors all of them without reassigning.
            btnColor1.Background = ImageHost.drawSolidBrush1;
            objLine.Stroke = ImageHost.drawSolidBrush1;
            objRect.Stroke = ImageHost.drawSolidBrush1;
            objEllipse.Stroke = ImageHost.drawSolidBrush1;
            objTriangle.Stroke = ImageHost.drawSolidBrush1;
            objPolygon.Stroke = ImageHost.drawSolidBrush1;
            btnColor2.Background = ImageHost.drawSolidBrush2;
            objRect.Fill = ImageHost.drawSolidBrush2;
            objEllipse.Fill = ImageHost.drawSolidBrush2;
            objTriangle.Fill = ImageHost.drawSolidBrush2;
            objPolygon.Fill = ImageHost.drawSolidBrush2;

            bindInkMode = new Binding("InkMode");
            bindInkMode.Source = inkCanvasProperty;
            bindAttribulte = new Binding("DrawAttributes");
            bindAttribulte.Source = inkCanvasProperty;

            // The tool panel and sub-grid are scaled by the app-wide UI factor on both axes.
            toolPanelScale.ScaleX = App.uiScale;
            toolPanelScale.ScaleY = App.uiScale;
            gridSubScale.ScaleX = App.uiScale;
            gridSubScale.ScaleY = App.uiScale;
        }

        /// <summary>
        /// Places the window at the given spot, moved right by shift.
        /// </summary>
        public void SetPosition(double left, double top, double shift)
        {
            Top = top;
            Left = left + shift;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Closing goes through only after allowClose is set; otherwise it is cancelled and the
            // window stays for reuse.
            if (allowClose)
            {
                e.Cancel = false;
                // Size is recorded only in the normal state, so a maximized window does not
                // overwrite the stored restore size.
                if (WindowState == WindowState.Normal)
                {
                    App.ConfigMain["ViewerHeight"] = this.ActualHeight.ToString();
                    App.ConfigMain["ViewerWidth"] = this.ActualWidth.ToString();
                }
            }
            else
            {
                e.Cancel = true;
            }
        }

        private void Window_StateChanged(object sender, EventArgs e)
        {
            // Each layout item is sized to the whole image grid area whenever the window is
            // maximized, restored or minimized.
            inkCanvasProperty.ItemHeight = imgGrid.ActualHeight;
            inkCanvasProperty.ItemWidth = imgGrid.ActualWidth;
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Handled first so the press does not bubble further; DragMove then moves the window
            // from any point that did not handle the press itself.
            e.Handled = true;
            DragMove();
        }

        private void btnEnd_Click(object sender, RoutedEventArgs e)
        {
            // Hides instead of closing, in line with Window_Closing's cancel rule.
            Hide();
        }

        private void btnFull_Click(object sender, RoutedEventArgs e)
        {
            if (WindowState == WindowState.Maximized)
            {
                WindowState = WindowState.Normal;
            }
            else
            {
                WindowState = WindowState.Maximized;
            }
        }

        private void scrollViewer1_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Custom horizontal bar, shown only when the content is wider than the view.
            if (scrollViewer1.ScrollableWidth > 0)
            {
                bar1.BeginAnimation(UIElement.OpacityProperty, AnimationFactory.ShowAnimationOpacity);
                // The brick's width is the visible share of the content mapped onto the bar:
                // ExtentWidth 3000, ScrollableWidth 2000 and a 300-wide bar give (3000 - 2000) /
                // 3000 * 300 = 100.
                brick1.Width = (scrollViewer1.ExtentWidth - scrollViewer1.ScrollableWidth) / scrollViewer1.ExtentWidth * bar1.ActualWidth;
                // The left edge follows the offset the same way: HorizontalOffset 1500 puts it at
                // 1500 / 3000 * 300 = 150.
                Canvas.SetLeft(brick1, scrollViewer1.HorizontalOffset / scrollViewer1.ExtentWidth * bar1.ActualWidth);
            }
            else
            {
                bar1.BeginAnimation(UIElement.OpacityProperty, AnimationFactory.HiddenAnimationOpacity);
            }
        }

        private void brick1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            // Captures the mouse so moves keep arriving when the pointer leaves the brick, and
            // stores the press X in Tag as the base for the first move's delta.
            brick1.CaptureMouse();
            brick1.Tag = e.GetPosition(bar1).X;
        }

        private void brick1_MouseMove(object sender, MouseEventArgs e)
        {
            if (brick1.IsMouseCaptured)
            {
                Point position = e.GetPosition(bar1);
                // Delta since the last event in bar pixels, scaled to content units and added to
                // the current offset: a 10-pixel move on a 300-wide bar over 3000 of content
                // scrolls by 100.
                double offset = position.X - (double)brick1.Tag;
                offset = offset / bar1.ActualWidth * scrollViewer1.ExtentWidth + scrollViewer1.HorizontalOffset;
                scrollViewer1.ScrollToHorizontalOffset(offset);
                // Tag is reset to the current X so each event applies only its own movement.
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
            // Clicks right of the brick's left edge page right, others page left; the event is
            // marked handled so the window drag does not start.
            if (e.GetPosition(bar1).X > Canvas.GetLeft(brick1))
            {
                scrollViewer1.PageRight();
            }
            else
            {
                scrollViewer1.PageLeft();
            }
        }

        /// <summary>
        /// Appends an empty host whose Page is its position in imgHosts, wires it to the shared
        /// bindings and the size and selection handlers, shows it and selects it.
        /// </summary>
        public void NewImageHost()
        {
            ImageHost host = new ImageHost(imgHosts.Count);
            host.Page = imgHosts.Count;
            host.inkCanvas.SetBinding(InkCanvas.DefaultDrawingAttributesProperty, bindAttribulte);
            host.inkCanvas.SetBinding(InkCanvas.EditingModeProperty, bindInkMode);
            // Size changes of any host's canvas refresh the zoom panel for the selected host;
            // property changes on the host go to ImageHost_SelectionChanged.
            host.inkCanvas.SizeChanged += new SizeChangedEventHandler(inkCanvas_SizeChanged);
            host.PropertyChanged += new PropertyChangedEventHandler(ImageHost_SelectionChanged);
            imgHosts.Add(host);
            imgPanel.Children.Add(host);
            host.IsSelected = true;
        }

        /// <summary>
        /// Adds a host without removing any, used while the buffer still has room: isAdd appends,
        /// otherwise the host goes to the front and every host's Index is renumbered because
        /// positions shifted. The file and its page number go to SetImageBackground, and select
        /// decides whether the new host becomes selected.
        /// </summary>
        public void CreateImageHost(string path, int index, bool isAdd, bool select = true)
        {
            ImageHost host = new ImageHost(imgHosts.Count);
            host.inkCanvas.SetBinding(InkCanvas.DefaultDrawingAttributesProperty, bindAttribulte);
            host.inkCanvas.SetBinding(InkCanvas.EditingModeProperty, bindInkMode);
            host.inkCanvas.SizeChanged += new SizeChangedEventHandler(inkCanvas_SizeChanged);
            host.PropertyChanged += new PropertyChangedEventHandler(ImageHost_SelectionChanged);
            if (isAdd)
            {
                imgHosts.Add(host);
                imgPanel.Children.Add(host);
            }
            else
            {
                imgHosts.Insert(0, host);
                imgPanel.Children.Insert(0, host);
                for (int i = 0; i < imgHosts.Count; i++)
                {
                    imgHosts[i].Index = i;
                }
            }
            host.SetImageBackground(path, index);
            if (select)
            {
                host.IsSelected = true;
            }
        }

        /// <summary>
        /// Slides a full buffer by one page: add appends at the end and drops the first host,
        /// otherwise it prepends and drops the last, so the count stays the same. RemoveCanvas
        /// renumbers Index afterwards, which covers the shift.
        /// </summary>
        public void InsertImageHost(bool add, string path, int index, bool select = true)
        {
            ImageHost host = new ImageHost(imgHosts.Count);
            host.inkCanvas.SetBinding(InkCanvas.DefaultDrawingAttributesProperty, bindAttribulte);
            host.inkCanvas.SetBinding(InkCanvas.EditingModeProperty, bindInkMode);
            host.inkCanvas.SizeChanged += new SizeChangedEventHandler(inkCanvas_SizeChanged);
            host.PropertyChanged += new PropertyChangedEventHandler(ImageHost_SelectionChanged);
            if (add)
            {
                imgHosts.Add(host);
                imgPanel.Children.Add(host);
                // imgHosts[0] is still the oldest host here because the new one went to the end.
                RemoveCanvas(imgHosts[0]);
            }
            else
            {
                imgHosts.Insert(0, host);
                imgPanel.Children.Insert(0, host);
                RemoveCanvas(imgHosts.Last());
            }
            host.SetImageBackground(path, index);
            if (select)
            {
                host.IsSelected = true;
            }
        }

        /// <summary>
        /// Runs on every host property change and walks a snapshot of imgHosts. For the selected
        /// host it updates the zoom panel and page counter and listens to its viewBox sizes; for
        /// the others it stops listening and, in polygon mode, closes any open polygon. Every host
        /// then runs its border animation and the view scrolls to the selection.
        /// </summary>
        private void ImageHost_SelectionChanged(object sender, EventArgs e)
        {
            foreach (ImageHost host in imgHosts.ToArray())
            {
                if (host.IsSelected)
                {
                    UpdateSetPanel(host);
                    SelectPhoto = host.Page;
                    host.viewBox.SizeChanged += new SizeChangedEventHandler(viewBox_SizeChanged);
                }
                else
                {
                    // Removing a new delegate instance works because delegates compare by target
                    // and method.
                    host.viewBox.SizeChanged -= new SizeChangedEventHandler(viewBox_SizeChanged);
                    if (ImageHost.objMode == 4)
                    {
                        host.FinishPolygon();
                    }
                }
                host.BorderAnimation();
            }
            MoveToSelection();
        }

        /// <summary>
        /// Scrolls imgScroll so the selected host's row is at the top: the selected position is
        /// reduced to a row by ItemMode, then multiplied by ItemHeight.
        /// </summary>
        public void MoveToSelection()
        {
            double row = ImageHost.selected;
            // Mode 0 keeps the position as the row. Position 5 gives row 4 in mode 1 (odd
            // positions drop to the even one below), row 2 in mode 2 (5 / 2 floored), and row 2 in
            // mode 3 (5 / 4 floored is 1, times 2).
            switch (inkCanvasProperty.ItemMode)
            {
                case 1:
                    row = row % 2 == 0 ? row : row - 1;
                    break;
                case 2:
                    row = Math.Floor(row / 2);
                    break;
                case 3:
                    row = Math.Floor(row / 4) * 2;
                    break;
            }
            imgScroll.ScrollToVerticalOffset(inkCanvasProperty.ItemHeight * row);
        }

        private void inkCanvas_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // With no selection the index would be -1, so nothing is updated.
            if (ImageHost.selected < 0)
            {
                return;
            }
            UpdateSetPanel(imgHosts[ImageHost.selected]);
        }

        /// <summary>
        /// Same as the three-argument overload with selected set to true.
        /// </summary>
        public int AddImage(string filename, bool multi_page)
        {
            return AddImage(filename, multi_page, true);
        }

        /// <summary>
        /// With multi_page, the path is appended only if absent and its list index is returned:
        /// adding b to [a, b] returns 1 and keeps two entries; with selected, that index is also
        /// shown. Without multi_page the list is replaced by this one file, page 0 is shown and -1
        /// is returned, which the open and drop handlers skip since they refresh only for 0 or
        /// more.
        /// </summary>
        public int AddImage(string filename, bool multi_page, bool selected)
        {
            if (multi_page)
            {
                int index;
                if (photoList.Contains(filename))
                {
                    index = photoList.IndexOf(filename);
                }
                else
                {
                    photoList.Add(filename);
                    index = photoList.Count - 1;
                }
                if (selected)
                {
                    UpdatePhotoSelected(index);
                }
                return index;
            }
            photoList.Clear();
            photoList.Add(filename);
            UpdatePhotoSelected(0);
            return -1;
        }

        /// <summary>
        /// A negative value empties the list and all hosts. A missing file is dropped from the
        /// list, and RemoveSelectedPhoto then calls back here for a neighbour, repeating until an
        /// existing file is found or the list is empty. Otherwise CheckBuffRange decides how the
        /// loaded window of hosts changes.
        /// </summary>
        public void UpdatePhotoSelected(int value)
        {
            if (value < 0)
            {
                photoList.Clear();
                SelectPhoto = -1;
                RemoveAllCanvas();
                return;
            }

            if (!File.Exists(photoList[value]))
            {
                RemoveSelectedPhoto(value);
                return;
            }

            // For hosts on pages 2 to 7 with hostBuffCount 6: value 5 returns 2 and selects the
            // loaded host; 1 returns -1 and 8 returns 1, each sliding the window one page; 10
            // returns 0 and rebuilds it.
            switch (CheckBuffRange(value))
            {
                case 2:
                    foreach (ImageHost host in imgHosts)
                    {
                        if (host.Page == value)
                        {
                            host.IsSelected = true;
                            break;
                        }
                    }
                    return;
                case -1:
                    InsertImageHost(false, photoList[value], value, true);
                    return;
                case 1:
                    InsertImageHost(true, photoList[value], value, true);
                    return;
                case 3:
                    {
                        // Extends past the last loaded page up to value, creating hosts while
                        // there is room and sliding once full; only the target page is selected.
                        // An empty buffer starts at value itself, loading just that page.
                        int start = imgHosts.Count == 0 ? value : imgHosts.Last().Page + 1;
                        for (int page = start; page <= value; page++)
                        {
                            if (imgHosts.Count < hostBuffCount)
                            {
                                CreateImageHost(photoList[page], page, true, page == value);
                            }
                            else
                            {
                                InsertImageHost(true, photoList[page], page, page == value);
                            }
                        }
                        return;
                    }
                case 4:
                    {
                        // Mirror of case 3, walking back from the page before the first loaded one
                        // down to value, with each new host placed at the front.
                        int start = imgHosts[0].Page - 1;
                        for (int page = start; page >= value; page--)
                        {
                            if (imgHosts.Count < hostBuffCount)
                            {
                                CreateImageHost(photoList[page], page, false, page == value);
                            }
                            else
                            {
                                InsertImageHost(false, photoList[page], page, page == value);
                            }
                        }
                        return;
                    }
                case 0:
                    RefreshBuff(value);
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Looks up the path; an unknown path gives -1, which clears the list and all hosts.
        /// </summary>
        public void UpdatePhotoSelected(string path)
        {
            UpdatePhotoSelected(photoList.IndexOf(path));
        }

        /// <summary>
        /// Numbers each host by its file's place in photoList, the 0-based Page scheme used elsewhere.
        /// </summary>
        public void RefrashImagePage()
        {
            // A host whose file is no longer listed gets Page -1.
            foreach (ImageHost host in imgHosts)
            {
                host.Page = photoList.IndexOf(host.filename);
            }
        }

        /// <summary>
        /// Returns 3 when there are no hosts or the index lies after the buffer with room left; 2
        /// when it lies within the loaded pages; 4 when it lies before them with room left. With a
        /// full buffer it returns -1 for the page just before the first, 1 for the page just after
        /// the last, and 0 for anything further away. The checks rely on hosts being ordered by
        /// Page.
        /// </summary>
        private int CheckBuffRange(int index)
        {
            if (imgHosts.Count <= 0)
            {
                return 3;
            }
            if (imgHosts[0].Page <= index && imgHosts.Last().Page >= index)
            {
                return 2;
            }
            if (imgHosts.Count < hostBuffCount)
            {
                if (imgHosts[0].Page > index)
                {
                    return 4;
                }
                return 3;
            }
            if (imgHosts[0].Page - 1 == index)
            {
                return -1;
            }
            if (imgHosts.Last().Page + 1 == index)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Rebuilds the buffer from scratch around index and selects it: when index is in the back
        /// half of the list the window ends at index, otherwise it starts there.
        /// </summary>
        public void RefreshBuff(int index)
        {
            RemoveAllCanvas();
            // With 10 photos, index 7 gives 10 - 7 = 3 <= 7, so start = 2 and pages 2 to 7 load
            // with slot 5 selected; index 2 gives start 2 and slot 0. With 3 photos and index 2,
            // start is 2 - 6 + 1 = -3.
            int start = photoList.Count - index <= index ? index - hostBuffCount + 1 : index;
            int selectedSlot = 0;
            int created = 0;
            int page = start;
            while (created < hostBuffCount)
            {
                // Negative pages are skipped without counting and the loop stops at the list end,
                // so the 3-photo case loads pages 0 to 2 and selects slot 2.
                if (page >= 0)
                {
                    if (page >= photoList.Count)
                    {
                        break;
                    }
                    // Hosts are created unselected so that only the target becomes selected at the
                    // end.
                    CreateImageHost(photoList[page], page, true, false);
                    if (page == index)
                    {
                        selectedSlot = created;
                    }
                    created++;
                }
                page++;
            }
            imgHosts[selectedSlot].IsSelected = true;
        }

        public void RemoveSelectedPhoto(string filename)
        {
            RemoveSelectedPhoto(photoList.IndexOf(filename));
        }

        /// <summary>
        /// Drops list entry select and its host if loaded, then recomputes every host's Page from
        /// its file name, since later entries moved down by one.
        /// </summary>
        public void RemoveSelectedPhoto(int select)
        {
            photoList.RemoveAt(select);
            foreach (ImageHost host in imgHosts.ToArray())
            {
                if (host.Page == select)
                {
                    RemoveCanvas(host);
                    break;
                }
            }
            for (int i = 0; i < imgHosts.Count; i++)
            {
                imgHosts[i].Page = photoList.IndexOf(imgHosts[i].filename);
            }
            // True only when select was 0 and the list is now empty; then everything is cleared.
            if (select - 1 < 0 && select >= photoList.Count)
            {
                UpdatePhotoSelected(-1);
                return;
            }
            // Otherwise the previous entry is shown, or entry 0 when the first was removed:
            // removing 1 from [a, b, c] shows a, removing 0 shows b.
            UpdatePhotoSelected(select - 1 < 0 ? select : select - 1);
        }

        /// <summary>
        /// Resizing the grid resizes every layout item to match and keeps the selection in view.
        /// </summary>
        private void imgGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            inkCanvasProperty.ItemHeight = imgGrid.ActualHeight;
            inkCanvasProperty.ItemWidth = imgGrid.ActualWidth;
            MoveToSelection();
        }

        private void btnFour_Checked(object sender, RoutedEventArgs e)
        {
            // ItemMode changes reach inkCanvasProperty_PropertyChanged, which resizes the items
            // and scrolls to the selection.
            inkCanvasProperty.ItemMode = 3;
        }

        private void btnTwoH_Checked(object sender, RoutedEventArgs e)
        {
            inkCanvasProperty.ItemMode = 2;
        }

        private void btnTwoV_Checked(object sender, RoutedEventArgs e)
        {
            inkCanvasProperty.ItemMode = 1;
        }

        private void btnOne_Checked(object sender, RoutedEventArgs e)
        {
            inkCanvasProperty.ItemMode = 0;
        }

        private void inkCanvasProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only ItemMode changes trigger the resize; other property changes of
            // inkCanvasProperty pass through here unchanged.
            if (e.PropertyName == "ItemMode")
            {
                inkCanvasProperty.ItemHeight = imgGrid.ActualHeight;
                inkCanvasProperty.ItemWidth = imgGrid.ActualWidth;
                MoveToSelection();
            }
        }

        private void btnRotateR_Click(object sender, RoutedEventArgs e)
        {
            if (ImageHost.selected >= 0)
            {
                // Turns the selected canvas a quarter to the right, then sets AutoSize 1, the
                // value btnFitBoth_Click also uses.
                imgHosts[ImageHost.selected].RotateInkCanvas(90);
                imgHosts[ImageHost.selected].AutoSize = 1;
            }
        }

        private void btnRotateL_Click(object sender, RoutedEventArgs e)
        {
            if (ImageHost.selected >= 0)
            {
                // 270 degrees is a quarter turn to the left.
                imgHosts[ImageHost.selected].RotateInkCanvas(270);
                imgHosts[ImageHost.selected].AutoSize = 1;
            }
        }

        private void imgPanel_DragEnter(object sender, DragEventArgs e)
        {
            (imgPic.Resources["show"] as Storyboard).Begin();
        }

        private void imgPanel_DragLeave(object sender, DragEventArgs e)
        {
            (imgPic.Resources["hide"] as Storyboard).Begin();
        }

        /// <summary>
        /// In list mode every dropped file with a listed extension, compared lower-cased, is
        /// appended without per-file display, and the buffer is then rebuilt once around the last
        /// accepted file's index. Otherwise only the first file is checked and, if accepted,
        /// replaces the selected canvas's background.
        /// </summary>
        private void imgPanel_Drop(object sender, DragEventArgs e)
        {
            (imgPic.Resources["hide"] as Storyboard).Begin();
            if (e.Data.GetData(DataFormats.FileDrop) != null)
            {
                string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
                if (modeNew)
                {
                    int lastIndex = -1;
                    foreach (string file in files)
                    {
                        string ext = Path.GetExtension(file).ToLowerInvariant();
                        if (ext == ".jpg" || ext == ".jpeg" || ext == ".bmp" || ext == ".tiff" || ext == ".tif" || ext == ".png" || ext == ".gif")
                        {
                            // Passing false for selected avoids a buffer update per file; a path
                            // already listed returns its existing index.
                            lastIndex = AddImage(file, true, false);
                        }
                    }
                    if (lastIndex >= 0)
                    {
                        RefreshBuff(lastIndex);
                    }
                }
                else if (ImageHost.selected >= 0)
                {
                    string ext = Path.GetExtension(files[0]).ToLowerInvariant();
                    if (ext == ".jpg" || ext == ".jpeg" || ext == ".bmp" || ext == ".tiff" || ext == ".tif" || ext == ".png" || ext == ".gif")
                    {
                        imgHosts[ImageHost.selected].SetImageBackground(files[0]);
                    }
                }
            }
        }

        private void imgPanel_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Marks wheel events handled so elements above the panel do not act on them.
            e.Handled = true;
        }

        private void btnCursor_Checked(object sender, RoutedEventArgs e)
        {
            // Cursor mode sets objMode -1 and stops ink editing; unchecking returns objMode to 0.
            ImageHost.objMode = -1;
            inkCanvasProperty.InkMode = InkCanvasEditingMode.None;
        }

        private void btnCursor_Unchecked(object sender, RoutedEventArgs e)
        {
            ImageHost.objMode = 0;
        }

        private void btnInk_Checked(object sender, RoutedEventArgs e)
        {
            // Shows the pen panel and checks the pen button remembered in memoBtn[0], whose
            // Checked handler then sets the ink mode.
            penPanel.Visibility = Visibility.Visible;
            (penPanel.Children[memoBtn[0]] as RadioButton).IsChecked = true;
            gridSub.Visibility = Visibility.Visible;
        }

        private void btnInk_Unchecked(object sender, RoutedEventArgs e)
        {
            ImageHost.objMode = 0;
            // Records which radio button in penPanel was checked before unchecking it, so its
            // Unchecked handler resets InkMode; children that are not radio buttons are skipped.
            for (byte i = 0; i < penPanel.Children.Count; i++)
            {
                if (penPanel.Children[i].GetType().Equals(typeof(RadioButton)))
                {
                    RadioButton button = penPanel.Children[i] as RadioButton;
                    if (button.IsChecked.Value)
                    {
                        memoBtn[0] = i;
                        button.IsChecked = false;
                    }
                }
            }
            penPanel.Visibility = Visibility.Collapsed;
            gridSub.Visibility = Visibility.Collapsed;
        }

        private void btnSet_Checked(object sender, RoutedEventArgs e)
        {
            // The settings panel turns drawing off the same way the cursor tool does.
            ImageHost.objMode = -1;
            inkCanvasProperty.InkMode = InkCanvasEditingMode.None;
            settingPanel.Visibility = Visibility.Visible;
            gridSub.Visibility = Visibility.Visible;
        }

        private void btnSet_Unchecked(object sender, RoutedEventArgs e)
        {
            ImageHost.objMode = 0;
            settingPanel.Visibility = Visibility.Collapsed;
            gridSub.Visibility = Visibility.Collapsed;
        }

        private void btnEraser_Click(object sender, RoutedEventArgs e)
        {
            // Opens the eraser submenu and starts with point erasing; the submenu items switch
            // between stroke and point erasing.
            menuEraser.IsSubmenuOpen = true;
            ImageHost.objMode = 0;
            inkCanvasProperty.InkMode = InkCanvasEditingMode.EraseByPoint;
        }

        private void btnEraserS_Click(object sender, RoutedEventArgs e)
        {
            inkCanvasProperty.InkMode = InkCanvasEditingMode.EraseByStroke;
        }

        private void btnEraserP_Click(object sender, RoutedEventArgs e)
        {
            inkCanvasProperty.InkMode = InkCanvasEditingMode.EraseByPoint;
        }

        private void btnEraser_Unchecked(object sender, RoutedEventArgs e)
        {
            inkCanvasProperty.InkMode = InkCanvasEditingMode.None;
        }

        private void btnAllClear_Click(object sender, RoutedEventArgs e)
        {
            if (ImageHost.selected < 0)
            {
                return;
            }
            // Any open polygon is closed first so it counts as content.
            imgHosts[ImageHost.selected].FinishPolygon();
            // With nothing selected on the canvas, all strokes and child elements are removed;
            // otherwise only the selection is cut, which InkCanvas also copies to the clipboard.
            if (imgHosts[ImageHost.selected].inkCanvas.GetSelectedStrokes().Count == 0 && imgHosts[ImageHost.selected].inkCanvas.GetSelectedElements().Count == 0)
            {
                imgHosts[ImageHost.selected].inkCanvas.Strokes.Clear();
                imgHosts[ImageHost.selected].inkCanvas.Children.Clear();
                return;
            }
            imgHosts[ImageHost.selected].inkCanvas.CutSelection();
        }

        private void btnMove_Checked(object sender, RoutedEventArgs e)
        {
            ImageHost.objMode = 0;
            // Select mode lets the user pick and move strokes and elements on every canvas.
            inkCanvasProperty.InkMode = InkCanvasEditingMode.Select;
        }

        private void btnMove_Unchecked(object sender, RoutedEventArgs e)
        {
            inkCanvasProperty.InkMode = InkCanvasEditingMode.None;
        }

        private void btnPen1_Checked(object sender, RoutedEventArgs e)
        {
            ImageHost.objMode = 0;
            // Pen 1 and pen 2 differ only in PenType, 0 or 1; both turn ink editing on.
            inkCanvasProperty.PenType = 0;
            inkCanvasProperty.InkMode = InkCanvasEditingMode.Ink;
        }

        private void btnPen1_Unchecked(object sender, RoutedEventArgs e)
        {
            inkCanvasProperty.InkMode = InkCanvasEditingMode.None;
        }

        private void btnPen2_Checked(object sender, RoutedEventArgs e)
        {
            ImageHost.objMode = 0;
            inkCanvasProperty.PenType = 1;
            inkCanvasProperty.InkMode = InkCanvasEditingMode.Ink;
        }

        private void btnPen2_Unchecked(object sender, RoutedEventArgs e)
        {
            inkCanvasProperty.InkMode = InkCanvasEditingMode.None;
        }

        private void btnLine_Checked(object sender, RoutedEventArgs e)
        {
            // Shape tools set objMode 1 for line, 2 rectangle, 3 ellipse, 4 polygon and 5
            // triangle; ImageHost_SelectionChanged closes open polygons only when the value is 4.
            ImageHost.objMode = 1;
        }

        private void btnRect_Checked(object sender, RoutedEventArgs e)
        {
            ImageHost.objMode = 2;
        }

        private void btnEllipse_Checked(object sender, RoutedEventArgs e)
        {
            ImageHost.objMode = 3;
        }

        private void btnPolygon_Checked(object sender, RoutedEventArgs e)
        {
            ImageHost.objMode = 4;
        }

        private void btnPolygon_Unchecked(object sender, RoutedEventArgs e)
        {
            // Leaving the polygon tool closes the polygon on the selected host, if any host is
            // selected.
            if (ImageHost.selected < 0)
            {
                return;
            }
            imgHosts[ImageHost.selected].FinishPolygon();
        }

        private void btnTriangle_Checked(object sender, RoutedEventArgs e)
        {
            ImageHost.objMode = 5;
        }

        private void btnText_Click(object sender, RoutedEventArgs e)
        {
            // objMode 10 is set before the dialog and stays even if it is cancelled; the text and
            // its TextBlock template are taken only on OK.
            ImageHost.objMode = 10;
            NewTextDialog dialog = new NewTextDialog();
            if (dialog.ShowDialog().Value)
            {
                ImageHost.textString = NewTextDialog.word;
                ImageHost.textBlockPrototype = NewTextDialog.textBlock;
            }
        }

        private void btnImage_Click(object sender, RoutedEventArgs e)
        {
            // objMode 11 is set before the dialog; on OK the chosen file becomes the source of the
            // shared image brush.
            ImageHost.objMode = 11;
            if (openDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // OnLoad reads the whole image during creation so the file is not held open, and
                // IgnoreImageCache rereads it even if the same URI was loaded before.
                ImageHost.imageBrushPrototype.ImageSource = BitmapFrame.Create(new Uri(openDialog.FileName), BitmapCreateOptions.IgnoreImageCache, BitmapCacheOption.OnLoad);
            }
        }

        private void itemThick15_Click(object sender, RoutedEventArgs e)
        {
            // Each thickness item sets the preview height, the pen size through DrawLength and the
            // shape thickness to one value, here 15.
            thickSelected.Height = 15;
            inkCanvasProperty.DrawLength = 15;
            ImageHost.thick = 15;
        }

        private void itemThick11_Click(object sender, RoutedEventArgs e)
        {
            thickSelected.Height = 11;
            inkCanvasProperty.DrawLength = 11;
            ImageHost.thick = 11;
        }

        private void itemThick7_Click(object sender, RoutedEventArgs e)
        {
            thickSelected.Height = 7;
            inkCanvasProperty.DrawLength = 7;
            ImageHost.thick = 7;
        }

        private void itemThick3_Click(object sender, RoutedEventArgs e)
        {
            thickSelected.Height = 3;
            inkCanvasProperty.DrawLength = 3;
            ImageHost.thick = 3;
        }

        private void btnColor1_Click(object sender, RoutedEventArgs e)
        {
            if (colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // FromRgb keeps the dialog's red, green and blue and makes the color opaque. The
                // color goes to the shared frame brush, the remembered copy and the pen; checking
                // checkFrame turns a frame that was switched off back on.
                ImageHost.drawSolidBrush1.Color = Color.FromRgb(colorDialog.Color.R, colorDialog.Color.G, colorDialog.Color.B);
                colorBrush1.Color = Color.FromRgb(colorDialog.Color.R, colorDialog.Color.G, colorDialog.Color.B);
                inkCanvasProperty.ColorPen = Color.FromRgb(colorDialog.Color.R, colorDialog.Color.G, colorDialog.Color.B);
                checkFrame.IsChecked = true;
            }
        }

        private void btnColor2_Click(object sender, RoutedEventArgs e)
        {
            if (colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The fill color goes to the shared fill brush and the remembered copy, and
                // checkFill is checked so the fill is on.
                ImageHost.drawSolidBrush2.Color = Color.FromRgb(colorDialog.Color.R, colorDialog.Color.G, colorDialog.Color.B);
                colorBrush2.Color = Color.FromRgb(colorDialog.Color.R, colorDialog.Color.G, colorDialog.Color.B);
                checkFill.IsChecked = true;
            }
        }

        private void sliderOpacity_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // During InitializeComponent the slider can raise this before textBoxOpacity is
            // assigned, hence the null check. The value is shown with one decimal: 1 shows "1.0".
            if (textBoxOpacity != null)
            {
                textBoxOpacity.Text = string.Format("{0:0.0}", sliderOpacity.Value);
                ImageHost.drawOpacity = sliderOpacity.Value;
            }
        }

        private void textBoxOpacity_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            try
            {
                // Typed text is parsed back into the slider when focus leaves; text that is not a
                // number shows a message and leaves the slider as it was.
                sliderOpacity.Value = Convert.ToDouble(textBoxOpacity.Text);
            }
            catch (FormatException)
            {
                MessageBox.Show("不正確的數字");
            }
        }

        private void checkFrame_Checked(object sender, RoutedEventArgs e)
        {
            // Restores the remembered frame color into the shared brush; unchecking makes frames
            // transparent instead.
            ImageHost.drawSolidBrush1.Color = colorBrush1.Color;
        }

        private void checkFrame_Unchecked(object sender, RoutedEventArgs e)
        {
            ImageHost.drawSolidBrush1.Color = Colors.Transparent;
        }

        private void checkFill_Checked(object sender, RoutedEventArgs e)
        {
            ImageHost.drawSolidBrush2.Color = colorBrush2.Color;
        }

        private void checkFill_Unchecked(object sender, RoutedEventArgs e)
        {
            ImageHost.drawSolidBrush2.Color = Colors.Transparent;
        }

        private void UpdateScaleText(ImageHost imgHost)
        {
            // Shows zoom relative to the image's own resolution: ZoomScale 1.5625 on a 300 dpi
            // image gives 1.5625 / 300 * 96 * 100 = 50%. With dpi 0 the raw scale is shown, so 0.5
            // shows 50%.
            double dpi = imgHost.dpiX;
            if (dpi != 0)
            {
                labelScale.Content = string.Format("{0:0}%", imgHost.ZoomScale / dpi * 96 * 100);
                return;
            }
            labelScale.Content = string.Format("{0:0}%", imgHost.ZoomScale * 100);
        }

        private void UpdateSetPanel(ImageHost imgHost)
        {
            // A canvas with zero height or width has nothing to scale, so the zoom slider is
            // disabled; otherwise the slider takes the host's zoom as a percentage.
            if (imgHost.inkCanvas.Height == 0 || imgHost.inkCanvas.Width == 0)
            {
                sliderZoom.IsEnabled = false;
                return;
            }
            sliderZoom.IsEnabled = true;
            sliderZoom.Value = imgHost.ZoomScale * 100;
            UpdateScaleText(imgHost);
        }

        private void viewBox_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Only the selected host's viewBox is subscribed. While AutoSize is on, the slider
            // follows the fitted zoom, and sliderZoom_ValueChanged leaves the zoom alone because
            // the mouse is not over the slider.
            if (ImageHost.selected < 0)
            {
                return;
            }
            UpdateScaleText(imgHosts[ImageHost.selected]);
            if (imgHosts[ImageHost.selected].AutoSize != 0)
            {
                sliderZoom.Value = imgHosts[ImageHost.selected].ZoomScale * 100;
            }
        }

        private void btnSaveAs_Click(object sender, RoutedEventArgs e)
        {
            // Needs a selected host that has an image.
            if (ImageHost.selected < 0)
            {
                return;
            }
            if (!imgHosts[ImageHost.selected].HasImage())
            {
                return;
            }
            saveDialog.FileName = string.Empty;
            if (saveDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The dialog's 1-based FilterIndex is passed on as the format; 6, Multi-page tiff,
                // writes every page into one file instead.
                int filterIndex = saveDialog.FilterIndex;
                string fileName = saveDialog.FileName;
                // In list mode a single-page save makes the list entry point to the new file; a
                // multi-page save combines every listed file, replaces the list with the new file
                // and rebuilds the buffer at page 0. Either way AddToGallery gets the path.
                if (modeNew)
                {
                    if (filterIndex != 6)
                    {
                        photoList[SelectPhoto] = fileName;
                        imgHosts[ImageHost.selected].SaveCanvas(fileName, filterIndex, 70);
                    }
                    else
                    {
                        SaveMultiTiffBack(fileName, photoList.ToArray());
                        photoList.Clear();
                        photoList.Add(fileName);
                        RefreshBuff(0);
                    }
                    AddToGallery(fileName);
                    return;
                }
                // Canvas mode writes either the selected canvas alone or every canvas with an
                // image as TIFF frames.
                if (filterIndex != 6)
                {
                    imgHosts[ImageHost.selected].SaveCanvas(fileName, filterIndex, 70);
                }
                else
                {
                    SaveMutiTiff(fileName);
                }
            }
        }

        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            // Multiselect is on only in list mode. There every chosen file is appended without
            // display and the buffer is rebuilt around the last one; otherwise the single file
            // replaces the selected canvas's background.
            openDialog.Multiselect = modeNew;
            if (openDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (modeNew)
                {
                    int lastIndex = -1;
                    foreach (string file in openDialog.FileNames)
                    {
                        lastIndex = AddImage(file, true, false);
                    }
                    if (lastIndex >= 0)
                    {
                        RefreshBuff(lastIndex);
                    }
                }
                else if (ImageHost.selected >= 0)
                {
                    imgHosts[ImageHost.selected].SetImageBackground(openDialog.FileName);
                }
            }
        }

        private void btnFitWidth_Click(object sender, RoutedEventArgs e)
        {
            if (ImageHost.selected < 0)
            {
                return;
            }
            // AutoSize 2 fits the width, while btnFitBoth_Click uses 1.
            imgHosts[ImageHost.selected].AutoSize = 2;
        }

        private void btnFitBoth_Click(object sender, RoutedEventArgs e)
        {
            if (ImageHost.selected < 0)
            {
                return;
            }
            imgHosts[ImageHost.selected].AutoSize = 1;
        }

        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            if (ImageHost.selected < 0)
            {
                return;
            }
            // Replaces the selected canvas with a blank one of the size and background chosen in
            // NewCanvasMessage.
            NewCanvasMessage dialog = new NewCanvasMessage();
            if (dialog.ShowDialog().Value)
            {
                double height = NewCanvasMessage.height;
                double width = NewCanvasMessage.width;
                // The dialog's brush is cloned and frozen so later changes to that shared brush
                // cannot alter this canvas.
                SolidColorBrush brush = NewCanvasMessage.backBrush.Clone();
                brush.Freeze();
                NewInkCanvas(imgHosts[ImageHost.selected], height, width, brush);
            }
        }

        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            // In list mode the current entry is dropped from the list and its host removed;
            // otherwise the selected canvas is only cleared.
            if (modeNew)
            {
                if (ImageHost.selected < 0)
                {
                    return;
                }
                RemoveSelectedPhoto(SelectPhoto);
                return;
            }
            if (ImageHost.selected < 0)
            {
                return;
            }
            imgHosts[ImageHost.selected].ClearCanvas();
        }

        private void btnRemoveAll_Click(object sender, RoutedEventArgs e)
        {
            // In list mode UpdatePhotoSelected(-1) empties the list and all hosts; otherwise every
            // loaded canvas is cleared but kept.
            if (modeNew)
            {
                UpdatePhotoSelected(-1);
                return;
            }
            foreach (ImageHost host in imgHosts)
            {
                host.ClearCanvas();
            }
        }

        public void NewInkCanvas(ImageHost imgHost, double height, double width, SolidColorBrush brush)
        {
            // The old content is cleared before the new size and background are applied.
            imgHost.ClearCanvas();
            imgHost.inkCanvas.Height = height;
            imgHost.inkCanvas.Width = width;
            imgHost.inkCanvas.Background = brush;
        }

        public void RemoveAllCanvas()
        {
            // Detaches every canvas from the shared bindings, drops all hosts and marks that
            // nothing is selected.
            foreach (ImageHost host in imgHosts)
            {
                BindingOperations.ClearAllBindings(host.inkCanvas);
            }
            imgHosts.Clear();
            imgPanel.Children.Clear();
            ImageHost.selected = -1;
            // Two collect-and-wait rounds let objects released by the first round's finalizers be
            // reclaimed in the second.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        public void RemoveCanvas(ImageHost imgHost)
        {
            // Removes one host from view and list and renumbers Index to match the new positions;
            // ImageHost.selected is not changed here.
            BindingOperations.ClearAllBindings(imgHost.inkCanvas);
            imgPanel.Children.Remove(imgHost);
            imgHosts.Remove(imgHost);
            for (int i = 0; i < imgHosts.Count; i++)
            {
                imgHosts[i].Index = i;
            }
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        public void RemoveSelectCanvas()
        {
            // Expects a selection, since ImageHost.selected is used as an index without a check.
            // In list mode the selected host is removed and the last remaining one selected, or
            // "0/0" shown when none is left; photoList is not touched. Otherwise the selected
            // canvas is only cleared.
            if (modeNew)
            {
                BindingOperations.ClearAllBindings(imgHosts[ImageHost.selected].inkCanvas);
                imgPanel.Children.Remove(imgHosts[ImageHost.selected]);
                imgHosts.Remove(imgHosts[ImageHost.selected]);
                for (int i = 0; i < imgHosts.Count; i++)
                {
                    imgHosts[i].Index = i;
                }
                if (imgHosts.Count > 0)
                {
                    imgHosts.Last().IsSelected = true;
                }
                else
                {
                    ImageHost.selected = -1;
                    textCurrentPage.Text = "0/0";
                }
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
                GC.WaitForPendingFinalizers();
                return;
            }
            imgHosts[ImageHost.selected].ClearCanvas();
        }

        private void sliderZoom_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // imgHosts is still null if this runs during InitializeComponent, since it is assigned
            // afterwards.
            if (imgHosts != null && ImageHost.selected >= 0)
            {
                // A change made while the mouse is over the slider is taken as the user's and
                // turns AutoSize off, so the new value divided by 100 becomes the zoom. Changes
                // made by code while AutoSize is on leave the zoom alone, so viewBox_SizeChanged
                // can move the slider without feedback.
                if (sliderZoom.IsMouseOver && imgHosts[ImageHost.selected].AutoSize != 0)
                {
                    imgHosts[ImageHost.selected].AutoSize = 0;
                }
                if (imgHosts[ImageHost.selected].AutoSize == 0)
                {
                    imgHosts[ImageHost.selected].ZoomScale = e.NewValue / 100;
                }
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // In list mode, files that no longer exist are pruned from photoList before the rest
            // is printed.
            if (modeNew)
            {
                foreach (string path in photoList.ToArray())
                {
                    if (!File.Exists(path))
                    {
                        photoList.Remove(path);
                    }
                }
                if (photoList.Count <= 0)
                {
                    return;
                }
                WinPrintDialog printWindow = new WinPrintDialog(photoList.ToArray());
                printWindow.ShowDialog();
                return;
            }

            // Canvas mode writes each canvas with an image to its own temp file for the print
            // window; the files are deleted once the modal dialog closes.
            List<string> tempFiles = new List<string>(256);
            foreach (ImageHost host in imgHosts)
            {
                if (host.HasImage())
                {
                    string tempFile = Path.GetTempFileName();
                    host.SaveCanvas(tempFile, 0, 100);
                    tempFiles.Add(tempFile);
                }
            }
            if (tempFiles.Count <= 0)
            {
                return;
            }
            WinPrintDialog dialog = new WinPrintDialog(tempFiles.ToArray());
            dialog.ShowDialog();
            foreach (string tempFile in tempFiles)
            {
                File.Delete(tempFile);
            }
        }

        private void btnNextPage_Click(object sender, RoutedEventArgs e)
        {
            ChangePage(0);
        }

        private void btnPrePage_Click(object sender, RoutedEventArgs e)
        {
            ChangePage(1);
        }

        private void btnHomePage_Click(object sender, RoutedEventArgs e)
        {
            ChangePage(2);
        }

        private void btnFinalPage_Click(object sender, RoutedEventArgs e)
        {
            ChangePage(3);
        }

        public void ChangePage(byte mode)
        {
            // Mode 0 is next, 1 previous, 2 first and 3 last; next and previous do nothing at the
            // ends, and an empty list does nothing at all.
            if (photoList.Count <= 0)
            {
                return;
            }
            switch (mode)
            {
                case 0:
                    if (SelectPhoto + 1 < photoList.Count)
                    {
                        UpdatePhotoSelected(SelectPhoto + 1);
                    }
                    break;
                case 1:
                    if (SelectPhoto - 1 >= 0)
                    {
                        UpdatePhotoSelected(SelectPhoto - 1);
                    }
                    break;
                case 2:
                    UpdatePhotoSelected(0);
                    break;
                case 3:
                    UpdatePhotoSelected(photoList.Count - 1);
                    break;
            }
        }

        private void btnSaveSetting_Checked(object sender, RoutedEventArgs e)
        {
            (panelSaveSetting.Resources["show"] as Storyboard).Begin();
        }

        private void btnSaveSetting_Unchecked(object sender, RoutedEventArgs e)
        {
            (panelSaveSetting.Resources["hide"] as Storyboard).Begin();
        }

        private void btnSave2_Click(object sender, RoutedEventArgs e)
        {
            SaveCanvas();
        }

        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            // The chosen folder becomes the target for SaveCanvas.
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
            dialog.ShowNewFolderButton = true;
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                textFolder.Text = dialog.SelectedPath;
            }
        }

        private void btnMerge_Click(object sender, RoutedEventArgs e)
        {
            // In list mode the first two files are merged using WinMerge's direction and brush,
            // saved through SaveSource with the first file's extension, and both entries are
            // replaced by the new file at the end of the list.
            if (modeNew)
            {
                if (photoList.Count < 2)
                {
                    return;
                }
                BitmapImage first = new BitmapImage(new Uri(photoList[0]));
                BitmapImage second = new BitmapImage(new Uri(photoList[1]));
                BitmapSource merged = ImageTool.MergeImage(first, second, WinMerge.isVertical, WinMerge.GetBrush());
                string ext = Path.GetExtension(photoList[0]);
                string savedPath = SaveSource(merged, ext);
                // Both calls remove index 0 because the first removal moves the second file to 0.
                RemoveSelectedPhoto(0);
                RemoveSelectedPhoto(0);
                photoList.Add(savedPath);
                UpdatePhotoSelected(photoList.Count - 1);
                // Host Page numbers are recomputed from file names because entries moved.
                RefrashImagePage();
                return;
            }
            if (imgHosts.Count < 2)
            {
                return;
            }
            if (!imgHosts[0].HasImage() || !imgHosts[1].HasImage())
            {
                return;
            }
            BitmapSource mergedSource = ImageTool.MergeImage((BitmapSource)imgHosts[0].GetImageSoure(), (BitmapSource)imgHosts[1].GetImageSoure(), WinMerge.isVertical, WinMerge.GetBrush());
            // A host with no file name gets a .jpg extension.
            string extension = imgHosts[0].filename != string.Empty ? Path.GetExtension(imgHosts[0].filename) : ".jpg";
            string mergedPath = SaveSource(mergedSource, extension);
            // The first host takes the merged image and path, and the second host is dropped from
            // the buffer.
            imgHosts[0].SetImageBackground(mergedSource, mergedPath);
            RemoveCanvas(imgHosts[1]);
        }

        private void btnMergeSetting_Click(object sender, RoutedEventArgs e)
        {
            WinMerge dialog = new WinMerge();
            dialog.ShowDialog();
        }

        private void btnPDF_Click(object sender, RoutedEventArgs e)
        {
            // Needs at least one loaded host, even in list mode.
            if (imgHosts.Count <= 0)
            {
                return;
            }
            System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
            dialog.Filter = "PDF|*.pdf";
            dialog.FilterIndex = 0;
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (modeNew)
                {
                    // List mode hands the target path and the whole photo list to WinMessage with
                    // the byte argument 1 and waits for its dialog.
                    WinMessage message = new WinMessage(false, false, true, "Saving...", (byte)1, dialog.FileName, photoList.ToArray());
                    message.ShowDialog();
                    return;
                }
                // Canvas mode writes each canvas with an image to a temp file and joins them into
                // one PDF; each temp path is recorded before its save, so the finally block
                // deletes it even if the save or the conversion throws.
                List<string> tempFiles = new List<string>();
                try
                {
                    foreach (ImageHost host in imgHosts)
                    {
                        if (host.HasImage())
                        {
                            string tempFile = Path.GetTempFileName();
                            tempFiles.Add(tempFile);
                            host.SaveCanvas(tempFile, 0, 100);
                        }
                    }
                    ImageTool.Jpeg2PDF(dialog.FileName, tempFiles.ToArray());
                }
                finally
                {
                    foreach (string tempFile in tempFiles.ToArray())
                    {
                        File.Delete(tempFile);
                    }
                }
            }
        }

        public void SaveCanvas()
        {
            if (ImageHost.selected < 0)
            {
                return;
            }
            if (!imgHosts[ImageHost.selected].HasImage())
            {
                return;
            }
            try
            {
                // Quick save into textFolder: the folder is created if missing and the file named
                // A plus a six-digit number.
                string folder = textFolder.Text;
                if (!Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }
                DirectoryInfo folderInfo = new DirectoryInfo(folder);
                // Counting starts at the folder's file count plus one and moves past taken names:
                // a folder with 3 files gives A000004, or A000005 if that exists.
                int number = folderInfo.GetFiles().Length + 1;
                string ext = (comBoxFormat2.SelectedItem as ComboBoxItem).Tag.ToString();
                string fileName = string.Format("{0}\\A{1:000000}{2}", folder, number, ext);
                while (File.Exists(fileName))
                {
                    number++;
                    fileName = string.Format("{0}\\A{1:000000}{2}", folder, number, ext);
                }
                // Combo index 5 writes all canvases as a multi-page TIFF; indexes 0 to 4 become
                // formats 1 to 5, the same numbering as the Save As filter.
                if (comBoxFormat2.SelectedIndex != 5)
                {
                    imgHosts[ImageHost.selected].SaveCanvas(fileName, comBoxFormat2.SelectedIndex + 1, 70);
                }
                else
                {
                    SaveMutiTiff(fileName);
                }
                MessageBox.Show(fileName, this.FindResource("c_msgSaveSuccess") as string);
            }
            catch (Exception ex)
            {
                // Any failure, folder creation included, is shown as a message rather than thrown.
                MessageBox.Show(ex.Message);
            }
        }

        public void SaveMultiTiffBack(string filename, string[] fileList)
        {
            // Runs SaveMultiTiff through WinMessage's DoWork delegate with the same arguments and
            // blocks on its dialog.
            WinMessage message = new WinMessage(false, false, true, "Saving...", new WinMessage.DoWork(SaveMultiTiff), filename, fileList);
            message.ShowDialog();
        }

        public void SaveMultiTiff(string filename, string[] fileList)
        {
            // The target is created before any input is read; with no existing inputs Save is
            // skipped and the file stays empty.
            using (FileStream stream = new FileStream(filename, FileMode.Create))
            {
                TiffBitmapEncoder encoder = new TiffBitmapEncoder();
                bool hasFrame = false;
                // Each listed file that exists becomes one frame, in list order; missing files are
                // skipped.
                foreach (string file in fileList)
                {
                    if (File.Exists(file))
                    {
                        hasFrame = true;
                        BitmapImage image = new BitmapImage();
                        image.BeginInit();
                        image.UriSource = new Uri(file);
                        image.CacheOption = BitmapCacheOption.Default;
                        image.CreateOptions = BitmapCreateOptions.DelayCreation;
                        image.EndInit();
                        image.Freeze();
                        FormatConvertedBitmap converted = new FormatConvertedBitmap();
                        converted.BeginInit();
                        converted.Source = image;
                        // Rgb24 drops any alpha channel and palette so every frame has the same
                        // pixel format.
                        converted.DestinationFormat = PixelFormats.Rgb24;
                        converted.EndInit();
                        encoder.Frames.Add(BitmapFrame.Create(converted));
                    }
                }
                if (hasFrame)
                {
                    encoder.Save(stream);
                }
            }
        }

        public void SaveMutiTiff(string filename)
        {
            using (FileStream stream = new FileStream(filename, FileMode.Create))
            {
                TiffBitmapEncoder encoder = new TiffBitmapEncoder();
                // One frame per host with an image, taken from its CreatImageSoure result in
                // buffer order, so only loaded hosts are included.
                foreach (ImageHost host in imgHosts)
                {
                    if (host.HasImage())
                    {
                        BitmapFrame frame = BitmapFrame.Create((BitmapSource)host.CreatImageSoure());
                        encoder.Frames.Add(frame);
                    }
                }
                encoder.Save(stream);
            }
        }

        public void SaveMutiTiff24(string filename)
        {
            TiffBitmapEncoder encoder = new TiffBitmapEncoder();
            using (FileStream stream = new FileStream(filename, FileMode.Create))
            {
                foreach (ImageHost host in imgHosts)
                {
                    if (host.HasImage())
                    {
                        // Renders each canvas at 96 dpi and its layout size, truncated to whole
                        // pixels, then converts the result to Rgb24 for one frame.
                        RenderTargetBitmap render = new RenderTargetBitmap((int)host.inkCanvas.ActualWidth, (int)host.inkCanvas.ActualHeight, 96, 96, PixelFormats.Default);
                        render.Render(host.inkCanvas);
                        FormatConvertedBitmap converted = new FormatConvertedBitmap();
                        converted.BeginInit();
                        converted.Source = render;
                        converted.DestinationFormat = PixelFormats.Rgb24;
                        converted.EndInit();
                        encoder.Frames.Add(BitmapFrame.Create(converted));
                    }
                }
                encoder.Save(stream);
            }
        }

        public void SavePDF(string filename, string[] fileList)
        {
            // Uses tiff2pdf.exe from the application folder and shows an error without writing
            // anything if it is absent.
            string converterPath = System.Windows.Forms.Application.StartupPath + "\\tiff2pdf.exe";
            if (!File.Exists(converterPath))
            {
                MessageBox.Show("Can't find pathTiff2Pdf", "ERROR", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            // The files go into a temp multi-page TIFF first; the converter runs hidden, the
            // method waits for it to exit, then deletes the temp file.
            string tempFile = Path.GetTempFileName();
            SaveMultiTiff(tempFile, fileList);
            Process process = new Process();
            process.StartInfo.FileName = converterPath;
            process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.CreateNoWindow = true;
            // Both paths are quoted so spaces in them survive.
            process.StartInfo.Arguments = string.Format("-z -o \"{0}\" \"{1}\"", filename, tempFile);
            try
            {
                process.Start();
                process.WaitForExit();
                File.Delete(tempFile);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Tiff2Pdf error");
            }
        }

        public void SavePDF2(string filename)
        {
            string converterPath = System.Windows.Forms.Application.StartupPath + "\\tiff2pdf.exe";
            if (!File.Exists(converterPath))
            {
                MessageBox.Show("Can't find pathTiff2Pdf", "ERROR", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            // Same flow as SavePDF, but the temp TIFF is rendered from the loaded canvases through
            // SaveMutiTiff24.
            string tempFile = Path.GetTempFileName();
            SaveMutiTiff24(tempFile);
            Process process = new Process();
            process.StartInfo.FileName = converterPath;
            process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.CreateNoWindow = true;
            process.StartInfo.Arguments = string.Format("-z -o \"{0}\" \"{1}\"", filename, tempFile);
            try
            {
                process.Start();
                process.WaitForExit();
                File.Delete(tempFile);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Tiff2Pdf error");
            }
        }

        public void ConverToPDF(string filename, string[] fileList)
        {
            string[] jpegFiles = new string[fileList.Length];
            bool[] isTemp = new bool[fileList.Length];
            try
            {
                // Files whose extension is not exactly .jpg or .jpeg are re-saved as JPEG temp
                // files; the comparison is case-sensitive, so .JPG is converted too. The JPEG
                // paths keep the input order.
                for (int i = 0; i < jpegFiles.Length; i++)
                {
                    string ext = Path.GetExtension(fileList[i]);
                    if (ext != ".jpg" && ext != ".jpeg")
                    {
                        string tempFile = Path.GetTempFileName();
                        jpegFiles[i] = tempFile;
                        // Marked before saving, so a temp file whose conversion throws is still
                        // deleted in the finally block.
                        isTemp[i] = true;
                        // The using block disposes the image so its source file is released.
                        using (System.Drawing.Image image = System.Drawing.Image.FromFile(fileList[i]))
                        {
                            image.Save(tempFile, System.Drawing.Imaging.ImageFormat.Jpeg);
                        }
                    }
                    else
                    {
                        jpegFiles[i] = fileList[i];
                    }
                }
                ImageTool.Jpeg2PDF(filename, jpegFiles);
            }
            finally
            {
                for (int i = 0; i < jpegFiles.Length; i++)
                {
                    if (isTemp[i])
                    {
                        File.Delete(jpegFiles[i]);
                    }
                }
            }
        }

        private void btnMail_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).ContextMenu.IsOpen = true;
        }

        private void menuMail_Click(object sender, RoutedEventArgs e)
        {
            if (photoList.Count == 0)
            {
                return;
            }
            MailAPI mail = new MailAPI();
            // The menu item's Tag selects the mode: 1 writes all files to a chosen multi-page
            // TIFF, 2 to a chosen PDF, anything else attaches each existing file directly.
            // Cancelling a save dialog returns without opening the mail.
            int mode = Convert.ToInt16((sender as MenuItem).Tag);
            switch (mode)
            {
                case 1:
                    System.Windows.Forms.SaveFileDialog tiffDialog = new System.Windows.Forms.SaveFileDialog();
                    tiffDialog.Filter = "Multi-page tiff|*.tif;*.tiff";
                    tiffDialog.FilterIndex = 0;
                    if (tiffDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        string tiffPath = tiffDialog.FileName;
                        // SaveMultiTiffBack blocks on its dialog, so the TIFF is written before it
                        // is reported and attached.
                        SaveMultiTiffBack(tiffPath, photoList.ToArray());
                        UpdateGallery(tiffPath);
                        mail.AddAttachment(tiffPath);
                    }
                    else
                    {
                        return;
                    }
                    break;
                case 2:
                    System.Windows.Forms.SaveFileDialog pdfDialog = new System.Windows.Forms.SaveFileDialog();
                    pdfDialog.Filter = "PDF|*.pdf";
                    pdfDialog.FilterIndex = 0;
                    if (pdfDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        string pdfPath = pdfDialog.FileName;
                        WinMessage message = new WinMessage(false, false, true, "Saving...", (byte)1, pdfPath, photoList.ToArray());
                        // The PDF is attached only if the background save succeeded and produced
                        // the file.
                        if (message.ShowDialog() == true && File.Exists(pdfPath))
                        {
                            mail.AddAttachment(pdfPath);
                        }
                    }
                    else
                    {
                        return;
                    }
                    break;
                default:
                    foreach (string path in photoList)
                    {
                        if (File.Exists(path))
                        {
                            mail.AddAttachment(path);
                        }
                    }
                    break;
            }
            // Opens the mail with empty values for both arguments and whatever attachments were
            // added.
            mail.SendMailPopup("", "");
        }
    }
}
