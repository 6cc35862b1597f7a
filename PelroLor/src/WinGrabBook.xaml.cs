/*
 * Drives a two-pass book scan through the TakePicture delegate. The first pass shoots odd pages
 * upward from 1, and the second shoots even pages either upward from 2 or downward from the page
 * after the last odd one. Each shot is saved as P plus a four-digit page number in Folder and
 * listed in listImg, and that list feeds both preview and retake. numOfPage counts odd shots, then
 * counts down the even shots still owed, and reaching zero ends the book. Window_Closing stores
 * the pass, folder and next page in the per-camera config so that Window_Loaded can resume.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using System.Windows.Threading;
using System.Collections.Generic;

namespace PelroLor
{
    public partial class WinGrabBook : Window
    {
        /// <summary>
        /// Holds a page's full path and number; because ToString returns the path,
        /// item.Tag.ToString() gives the file path wherever a list item is read. The name hides
        /// System.IO.FileInfo, so LoadFiles has to qualify both types.
        /// </summary>
        private struct FileInfo { public string filename; public int index; public override string ToString() { return this.filename; } }

        /// <summary>
        /// Takes a path without extension and a rotate flag, then reports the path actually written
        /// through outname; returning false aborts the session.
        /// </summary>
        public delegate bool GrabImage(string fileName, bool rotate, out string outname, bool doFingerRemove);
        public delegate void ShowBook(string[] folder);
        ShowBook ShowResult;
        GrabImage TakePicture;

        /// <summary>
        /// Backing field for Folder. The directory need not exist yet, because it is only created
        /// by the first capture.
        /// </summary>
        string folder;

        /// <summary>
        /// Setting the folder also puts its last path segment into textFolder, which
        /// btnRename_Click reads back as the new name.
        /// </summary>
        private string Folder
        {
            get { return folder; }
            set { folder = value; this.textFolder.Text = System.IO.Path.GetFileName(folder); }
        }

        /// <summary>
        /// Page number of the next capture; setting it updates textIndex.
        /// </summary>
        private int Index
        {
            get { return this.indexPage; }
            set { this.indexPage = value; this.textIndex.Text = indexPage.ToString(); }
        }
        /// <summary>
        /// Press point in imgView coordinates, kept for the whole drag.
        /// </summary>
        Point currentPoint;
        /// <summary>
        /// True during the odd-page pass; false rotates captures and makes each shot count down
        /// numOfPage.
        /// </summary>
        bool isOdd = true;
        /// <summary>
        /// Zoom as a fraction (slider percent / 100), used to turn image-space mouse deltas into
        /// scroll offsets.
        /// </summary>
        double scale = 1.0;
        /// <summary>
        /// Set once the last even page is shot; the next Grab click then hands the pages over and
        /// closes.
        /// </summary>
        bool finish = false;
        bool isReverse = false;
        bool doFingerRemove = false;

        int indexPage = 1;
        /// <summary>
        /// Counts odd pages shot during the first pass, then the even pages still to shoot during
        /// the second.
        /// </summary>
        int numOfPage;
        int camIndex;

        /// <summary>
        /// LoadLanguage runs before InitializeComponent. A missing or non-numeric UiScale only
        /// shows a message and keeps the default scale.
        /// </summary>
        public WinGrabBook(string dirPath, GrabImage Snapshot, WinGrabBook.ShowBook toViewer, int camIndex)
        {
            App.LoadLanguage(this);
            InitializeComponent();
            TakePicture = new GrabImage(Snapshot);
            ShowResult = new ShowBook(toViewer);
            this.Folder = dirPath;
            this.camIndex = camIndex;
            try
            {
                double value = Convert.ToDouble(App.ConfigMain["UiScale"]);
                mainScale.ScaleX = value;
                mainScale.ScaleY = value;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "CONFIG");
            }
        }

        /// <summary>
        /// Resumes a saved session: mode 0 means none, 1 the odd pass, 2 the even pass upward, 3
        /// the even pass downward. Any config read failure forces mode 0.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            byte mode = 0;
            int lastPage = 0;
            string lastFolder = "";
            try
            {
                mode = Convert.ToByte(App.ConfigCam[camIndex]["BookMode"]);
                lastPage = Convert.ToInt32(App.ConfigCam[camIndex]["BookPage"]);
                lastFolder = App.ConfigCam[camIndex]["BookFolder"];
            }
            catch
            {
                mode = 0;
            }

            // Nothing is restored when no session was saved or its folder is gone, so the window
            // starts fresh at page 1.
            if (mode == 0) { return; }
            if (!Directory.Exists(lastFolder)) { return; }
            this.Folder = lastFolder;
            this.LoadFiles(lastFolder);
            this.Index = lastPage;
            if (mode == 1)
            {
                // Index was left two past the last odd page. For example, after pages 1, 3 and 5
                // it is 7, and (7-1)/2 = 3 odd pages shot.
                numOfPage = (lastPage - 1) / 2;
                return;
            }

            isOdd = false;
            this.btnGrabEven.IsEnabled = false;
            this.panelRadio.IsEnabled = false;
            this.textMessage.Text = (this.FindResource("b_textGrabEven") as string) + " " + (this.FindResource("b_textEvenTip") as string);

            // In the downward pass the even pages left are Index, Index-2 … 2. For example, Index
            // 4 gives 4/2 = 2 pages.
            if (mode == 3)
            {
                this.isReverse = true;
                numOfPage = lastPage / 2;
                return;
            }

            // In the upward pass, pages still owed equal odd files minus even files. For example,
            // P0001, P0003, P0005 and P0002 give 3*2-4 = 2.
            int oddCount = 0;
            foreach (ListBoxItem item in this.listImg.Items)
            {
                if (((FileInfo)item.Tag).index % 2 != 0) { oddCount++; }
            }
            numOfPage = (oddCount * 2) - this.listImg.Items.Count;
            this.radioSeq.IsChecked = true;
        }

        /// <summary>
        /// After each successful shot the page number steps by 2, up or down by pass. Each even
        /// shot lowers numOfPage, and when it reaches zero the label shows FIN.
        /// </summary>
        private void btnGrab_Click(object sender, RoutedEventArgs e)
        {
            if (this.finish) { this.Finish(); this.Close(); return; }
            this.btnGrab.IsEnabled = false;
            if (!Directory.Exists(this.Folder)) { Directory.CreateDirectory(this.Folder); }
            string pathout;
            // Zero-padding to four digits keeps the list's text sort in page order for pages below
            // 10000.
            string filepath = string.Format("P{0:0000}", this.Index);
            filepath = System.IO.Path.Combine(this.Folder, filepath);
            // Even pages ask for rotation. A failed capture closes the window, and Window_Closing
            // then still saves progress.
            if (!TakePicture(filepath, !this.isOdd, out pathout, this.doFingerRemove))
            {
                MessageBox.Show("Null IPictureDisp", "ERROR");
                this.Close();
                return;
            }
            this.btnGrab.IsEnabled = true;
            this.FileAdd(pathout, this.Index);
            if (this.isReverse) { this.Index -= 2; }
            else { this.Index += 2; }

            if (this.isOdd) { numOfPage++; }
            else
            {
                numOfPage--;
                if (numOfPage <= 0)
                {
                    finish = true;
                    this.textIndex.Text = "FIN";
                }
            }
        }

        /// <summary>
        /// Reshoots the selected page under its existing base name in the current Folder. It only
        /// refreshes the preview, since the list item is already present. It needs a selection,
        /// which listImg_SelectionChanged enforces by enabling the button.
        /// </summary>
        private void btnRetake_Click(object sender, RoutedEventArgs e)
        {
            this.btnGrab.IsEnabled = false;
            if (!Directory.Exists(this.Folder)) { Directory.CreateDirectory(this.Folder); }
            string pathout;
            ListBoxItem item = this.listImg.SelectedItem as ListBoxItem;
            string filepath = item.Tag.ToString();
            int index = ((FileInfo)item.Tag).index;
            filepath = System.IO.Path.GetFileNameWithoutExtension(filepath);
            filepath = System.IO.Path.Combine(this.Folder, filepath);

            // Rotation follows the stored page's parity, not the current pass.
            if (!TakePicture(filepath, index % 2 == 0, out pathout, this.doFingerRemove))
            {
                MessageBox.Show("Null IPictureDisp", "ERROR");
                this.Close();
                return;
            }
            this.CreateImage(pathout);
            this.btnGrab.IsEnabled = true;
        }

        /// <summary>
        /// Starts the even pass. Reverse turns, for example, Index 7 (after 1, 3, 5) into 6, so it
        /// shoots 6, 4, 2. Sequential restarts at 2. The pass choice is then locked.
        /// </summary>
        private void btnGrabEven_Click(object sender, RoutedEventArgs e)
        {
            if (this.radioReverse.IsChecked.Value)
            {
                this.isReverse = true;
                this.Index--;
            }
            else
            {
                this.isReverse = false;
                Index = 2;
            }
            this.textMessage.Text = (this.FindResource("b_textGrabEven") as string) + " " + (this.FindResource("b_textEvenTip") as string);
            this.isOdd = false;
            (sender as Button).IsEnabled = false;
            this.panelRadio.IsEnabled = false;
        }

        private void btnEnd_Click(object sender, RoutedEventArgs e)
        {
            this.Finish();
            this.Close();
        }

        /// <summary>
        /// Passes the full paths of all listed pages to ShowResult; nothing is sent when the list
        /// is empty.
        /// </summary>
        private void Finish()
        {
            if (this.listImg.Items.Count > 0)
            {
                List<string> list = new List<string>();
                foreach (ListBoxItem item in this.listImg.Items)
                {
                    if (item.Tag != null) { list.Add(item.Tag.ToString()); }
                }
                this.ShowResult(list.ToArray());
            }
        }

        /// <summary>
        /// A finished book clears the saved mode and keeps the old folder and page. Otherwise the
        /// pass, the folder and the next page number are stored for Window_Loaded.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.finish) { App.ConfigCam[camIndex]["BookMode"] = "0"; return; }
            if (this.isOdd) { App.ConfigCam[camIndex]["BookMode"] = "1"; }
            else if (this.isReverse) { App.ConfigCam[camIndex]["BookMode"] = "3"; }
            else { App.ConfigCam[camIndex]["BookMode"] = "2"; }
            App.ConfigCam[camIndex]["BookFolder"] = this.Folder;
            App.ConfigCam[camIndex]["BookPage"] = this.Index.ToString();
        }

        /// <summary>
        /// Returns to the start of the odd pass with an empty list; the caller sets Folder.
        /// </summary>
        private void Reset()
        {
            this.finish = false;
            this.isReverse = false;
            this.isOdd = true;
            this.Index = 1;
            this.numOfPage = 0;
            this.listImg.Items.Clear();
            this.textMessage.Text = this.FindResource("b_textGrabOdd") as string;
            this.btnGrabEven.IsEnabled = true;
            this.panelRadio.IsEnabled = true;
        }

        /// <summary>
        /// Renames Folder to the name typed into textFolder within the same parent. If the folder
        /// does not exist yet, only the target changes. An existing target is refused.
        /// </summary>
        private void btnRename_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string newfolder = this.textFolder.Text;
                string dir = System.IO.Path.GetDirectoryName(this.Folder);
                newfolder = System.IO.Path.Combine(dir, newfolder);
                if (!Directory.Exists(this.Folder))
                {
                    this.Folder = newfolder;
                    return;
                }
                if (Directory.Exists(newfolder))
                {
                    // Reassigning the same value restores the old name in textFolder.
                    this.Folder = this.Folder;
                    MessageBox.Show(this.FindResource("c_msgFolderExists") as string);
                    return;
                }
                Directory.Move(this.Folder, newfolder);
                this.Folder = newfolder;
                FileInfo item_file;
                string filename;
                // Tags are boxed structs, so each one is copied, given the new path and stored
                // back; editing the copy alone would leave the list pointing at the old folder.
                foreach (ListBoxItem _item in this.listImg.Items)
                {
                    item_file = ((FileInfo)_item.Tag);
                    filename = item_file.filename;
                    filename = System.IO.Path.GetFileName(filename);
                    item_file.filename = System.IO.Path.Combine(newfolder, filename);
                    _item.Tag = item_file;
                }
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        /// <summary>
        /// The new book folder is named from the current time as yyyyMMddHHmmss beside the current
        /// one; it is only created on the first capture.
        /// </summary>
        private void btnNewBook_Click(object sender, RoutedEventArgs e)
        {
            DateTime _now = DateTime.Now;
            string format = "{0:0000}{1:00}{2:00}{3:00}{4:00}{5:00}";
            string name = string.Format(format, _now.Year, _now.Month, _now.Day, _now.Hour, _now.Minute, _now.Second);
            string dir = System.IO.Path.GetDirectoryName(this.Folder);
            this.Folder = System.IO.Path.Combine(dir, name);
            this.Reset();
        }

        /// <summary>
        /// Lists files starting with P whose remaining base name parses as a 16-bit integer; other
        /// matches are skipped silently. Items are added in file system order.
        /// </summary>
        private void LoadFiles(string dir)
        {
            DirectoryInfo diri = new DirectoryInfo(dir);
            foreach (System.IO.FileInfo fi in diri.GetFiles("P*"))
            {
                try
                {
                    var stringnum = System.IO.Path.GetFileNameWithoutExtension(fi.FullName).Substring(1);
                    int pageNumber = Convert.ToInt16(stringnum);
                    PelroLor.WinGrabBook.FileInfo tag;
                    tag.index = pageNumber;
                    tag.filename = fi.FullName;
                    ListBoxItem item = new ListBoxItem();
                    item.Content = System.IO.Path.GetFileNameWithoutExtension(fi.FullName);
                    item.Tag = tag;
                    this.listImg.Items.Add(item);
                }
                catch { }
            }
        }

        /// <summary>
        /// Adds the page and selects it, which through listImg_SelectionChanged loads it into the
        /// preview.
        /// </summary>
        private void FileAdd(string path, int index)
        {
            PelroLor.WinGrabBook.FileInfo tag;
            tag.index = index;
            tag.filename = path;
            string name = System.IO.Path.GetFileNameWithoutExtension(path);
            ListBoxItem item = new ListBoxItem();
            item.Content = name;
            item.Tag = tag;
            this.listImg.Items.Add(item);
            // Sorting on Content (the file name) places new even pages between the odd ones.
            this.listImg.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("Content", System.ComponentModel.ListSortDirection.Ascending));
            this.listImg.SelectedItem = item;
        }

        private void listImg_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.listImg.SelectedIndex < 0) { this.btnRetake.IsEnabled = false; return; }
            this.btnRetake.IsEnabled = true;
            this.CreateImage((this.listImg.SelectedItem as ListBoxItem).Tag.ToString());
        }

        /// <summary>
        /// Shows the file and fits it to the scroll viewport by setting the slider, whose handler
        /// resizes viewBox. For example, a 2000x1500 image in an 800-wide viewport gives 40%.
        /// </summary>
        public void CreateImage(string filename)
        {
            BitmapImage btmi = new BitmapImage();
            btmi.BeginInit();
            btmi.UriSource = new Uri(filename);
            // OnLoad reads the whole file at EndInit and releases it, so a retake can overwrite it
            // and a rename can move the folder. IgnoreImageCache makes a retaken file at the same
            // path be reread.
            btmi.CacheOption = BitmapCacheOption.OnLoad;
            btmi.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
            btmi.EndInit();
            btmi.Freeze();
            this.imgView.Height = btmi.Height;
            this.imgView.Width = btmi.Width;
            this.imgView.Source = btmi;
            this.viewBox.Height = this.scroll.ActualHeight;
            this.viewBox.Width = this.scroll.ActualWidth;

            // Landscape images fit the viewport width, and portrait or square ones fit its height.
            if (this.imgView.Height != 0 && this.imgView.Width != 0)
            {
                if (this.imgView.Height < this.imgView.Width)
                {
                    this.sliderSize.Value = (this.viewBox.Width / this.imgView.Width) * 100;
                }
                else
                {
                    this.sliderSize.Value = (this.viewBox.Height / this.imgView.Height) * 100;
                }

            }
            // Forces a collection so the previous full-size bitmap is reclaimed promptly.
            GC.Collect();
        }

        public void ClearImage()
        {
            this.imgView.Source = null;
            this.viewBox.Height = 0;
            this.viewBox.Width = 0;
            GC.Collect();
        }

        /// <summary>
        /// Keeps the percent label, the scale used by dragging and the viewBox size in step with
        /// the slider.
        /// </summary>
        private void sliderSize_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            this.textSize.Text = string.Format("{0:0}%", this.sliderSize.Value);
            this.scale = sliderSize.Value / 100;
            this.SetScale(this.sliderSize.Value);
        }
        private void SetScale(double value)
        {
            this.viewBox.Height = this.imgView.Height * value / 100;
            this.viewBox.Width = this.imgView.Width * value / 100;
        }

        /// <summary>
        /// Capturing the mouse keeps move and release events coming to the image even when the
        /// pointer leaves it.
        /// </summary>
        private void DragMove_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            (sender as Image).CaptureMouse();
            this.currentPoint = e.GetPosition(this.imgView);
            Mouse.OverrideCursor = Cursors.ScrollAll;
        }

        /// <summary>
        /// Because the position is measured relative to the image, which moves as it scrolls,
        /// scrolling by the delta brings the press point back under the cursor, so currentPoint
        /// needs no update.
        /// </summary>
        private void DragMove_MouseMove(object sender, MouseEventArgs e)
        {
            if ((sender as Image).IsMouseCaptured)
            {
                Point np = e.GetPosition(imgView);
                double ox, oy;
                ox = np.X - currentPoint.X;
                oy = e.GetPosition(this.imgView).Y - currentPoint.Y;
                scroll.ScrollToHorizontalOffset(scroll.HorizontalOffset - ox * scale);
                scroll.ScrollToVerticalOffset(scroll.VerticalOffset - oy * scale);
            }
        }

        private void DragMove_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if ((sender as Image).IsMouseCaptured)
            {
                (sender as Image).ReleaseMouseCapture();
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Alt+Enter arrives as Key.System while Alt is held. It triggers Grab only when
        /// RadioCams.currentIndex is not negative and the button is enabled, so it cannot start a
        /// second capture during one.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.System://Alt
                    if (Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt))//Alt + 
                    {
                        if (Keyboard.IsKeyDown(Key.Return))//Alt + Enter
                        {
                            if (RadioCams.currentIndex < 0) { return; }
                            if (!this.btnGrab.IsEnabled) { return; }
                            this.btnGrab_Click(null, null);
                            e.Handled = true;
                        }
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
