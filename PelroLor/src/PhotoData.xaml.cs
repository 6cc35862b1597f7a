using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace PelroLor
{
    /// <summary>
    /// PhotoData.xaml 的互動邏輯
    /// </summary>
    public partial class PhotoData : UserControl
    {
        public delegate void DataClick(string path);
        public delegate void DataMenu(PhotoData data);
        /// <summary>
        /// Shared by all entries and called without a null check, so both must be set before the
        /// gallery is clicked.
        /// </summary>
        public static DataClick ImageDataClick;
        public static DataMenu DataRightClick;
        /// <summary>
        /// Only one entry at a time shows the selected border.
        /// </summary>
        public static PhotoData currentSelection;

        /// <summary>
        /// Texts of the copy entry and of the tool tip lines; set from the language strings.
        /// </summary>
        public static string STRING_COPY = "Copy";
        public static string STRING_FILEPATH = "Path";
        public static string STRING_SIZE = "Size";
        public static string STRING_CREATE_TIME = "Created";
        public static string STRING_WHITE_TIME = "Modified";

        /// <summary>
        /// One thumbnail queue per camera, in the order the cameras were added; each has its own
        /// background thread.
        /// </summary>
        private static List<Queue<PhotoData>> photoRenders = new List<Queue<PhotoData>>();

        public string filePath;
        public int index;
        private int thumbSize;
        private int camIndex;

        /// <summary>
        /// Same value as filePath; the display follows only with UpdateInformation.
        /// </summary>
        public String Fullname
        {
            get
            {
                return filePath;
            }
            set
            {
                filePath = value;
            }
        }

        public PhotoData(string path, int thumbSize, int index, int camIndex)
        {
            Initialize(path, thumbSize, index, camIndex);
        }

        /// <summary>
        /// Saves a grabbed image first (depth in bits per pixel: 24 colour, 8 grey, 1 binary; JPEG
        /// at jpgQuality), then shows it. A failed save is shown and leaves no file, so
        /// AddPhotoData drops the entry. The image is not disposed here.
        /// </summary>
        public PhotoData(string path, System.Drawing.Image image, System.Drawing.Imaging.ImageFormat format, int thumbSize, int index, int depth, int jpgQuality, int camIndex)
        {
            try
            {
                ImageTool.SaveImage(image, path, format, depth, jpgQuality);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            Initialize(path, thumbSize, index, camIndex);
        }

        private void Initialize(string path, int thumbSize, int index, int camIndex)
        {
            InitializeComponent();
            this.thumbSize = thumbSize;
            this.index = index;
            this.camIndex = camIndex;
            imageThumb.Width = thumbSize;
            imageThumb.Height = thumbSize;
            filename.MaxWidth = thumbSize;
            btnRename.Header = WinRename.title;
            btnCopy.Header = STRING_COPY;
            this.Fullname = path;
            // A missing file leaves the entry empty; AddPhotoData drops it.
            if (File.Exists(path))
                UpdateInformation();
        }

        /// <summary>
        /// Starts the thumbnail queue of one more camera; called once per camera added.
        /// </summary>
        public static void AddPhotoRender()
        {
            Queue<PhotoData> queue = new Queue<PhotoData>();
            photoRenders.Add(queue);
            Thread thread = new Thread(() => RenderThumbnails(queue));
            thread.IsBackground = true;
            thread.Priority = ThreadPriority.BelowNormal;
            thread.Start();
        }

        /// <summary>
        /// Drops the thumbnails still waiting for a camera whose gallery is being rebuilt.
        /// </summary>
        public static void ClearPhotoRender(int camIndex)
        {
            Queue<PhotoData> queue = photoRenders[camIndex];
            lock (queue)
            {
                queue.Clear();
            }
        }

        /// <summary>
        /// Decodes the queued thumbnails one by one off the UI thread and hands each to its entry
        /// through the dispatcher, so a large gallery fills without blocking the window.
        /// </summary>
        private static void RenderThumbnails(Queue<PhotoData> queue)
        {
            while (true)
            {
                PhotoData data;
                lock (queue)
                {
                    while (queue.Count == 0)
                        Monitor.Wait(queue);
                    data = queue.Dequeue();
                }

                BitmapImage thumb;
                try
                {
                    thumb = LoadThumbnail(data.filePath, data.thumbSize);
                }
                catch (Exception)
                {
                    // An unreadable picture keeps an empty thumbnail.
                    continue;
                }
                data.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => data.imageThumb.Source = thumb));
            }
        }

        /// <summary>
        /// Decodes the picture at the thumbnail width only; the file is shared for writing and
        /// deleting while it is read and closed at once, so it can still be renamed or deleted.
        /// </summary>
        private static BitmapImage LoadThumbnail(string path, int size)
        {
            BitmapImage image = new BitmapImage();
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            {
                image.BeginInit();
                image.StreamSource = stream;
                image.DecodePixelWidth = size;
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.EndInit();
            }
            image.Freeze();
            return image;
        }

        /// <summary>
        /// Shows the name and file details of the current path and queues its thumbnail again.
        /// </summary>
        public void UpdateInformation()
        {
            FileInfo info = new FileInfo(filePath);
            filename.Text = info.Name;
            this.ToolTip = String.Format("{0}: {1}\n{2}: {3}\n{4}: {5}\n{6}: {7}",
                STRING_FILEPATH, filePath,
                STRING_SIZE, FileSize(info.Length),
                STRING_CREATE_TIME, info.CreationTime,
                STRING_WHITE_TIME, info.LastWriteTime);

            Queue<PhotoData> queue = photoRenders[camIndex];
            lock (queue)
            {
                queue.Enqueue(this);
                Monitor.Pulse(queue);
            }
        }

        /// <summary>
        /// File size in whole kilobytes, rounded up, for example "1,234 KB".
        /// </summary>
        private static string FileSize(long length)
        {
            return String.Format("{0:N0} KB", (length + 1023) / 1024);
        }

        public void Select()
        {
            if (currentSelection != null)
            {
                (currentSelection.Resources["reject"] as System.Windows.Media.Animation.Storyboard).Begin();
            }
            (this.Resources["select"] as System.Windows.Media.Animation.Storyboard).Begin();
            currentSelection = this;
        }

        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.CaptureMouse();
            (this.Resources["click"] as System.Windows.Media.Animation.Storyboard).Begin();
            e.Handled = true;
        }

        /// <summary>
        /// Only a click that is released over the entry counts; it selects the entry, then opens
        /// the picture.
        /// </summary>
        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.IsMouseCaptured)
            {
                this.ReleaseMouseCapture();
                if (this.IsMouseOver)
                {
                    (this.Resources["mouseIn"] as System.Windows.Media.Animation.Storyboard).Begin();
                    Select();
                    ImageDataClick(filePath);
                }
                else
                {
                    (this.Resources["mouseOut"] as System.Windows.Media.Animation.Storyboard).Begin();
                }
            }
        }

        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
            (this.Resources["mouseIn"] as System.Windows.Media.Animation.Storyboard).Begin();
        }

        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            (this.Resources["mouseOut"] as System.Windows.Media.Animation.Storyboard).Begin();
        }

        private void UserControl_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.CaptureMouse();
            (this.Resources["click"] as System.Windows.Media.Animation.Storyboard).Begin();
            e.Handled = true;
        }

        /// <summary>
        /// The context menu opens only when the right button is released over the entry.
        /// </summary>
        private void UserControl_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.IsMouseCaptured)
            {
                this.ReleaseMouseCapture();
                if (this.IsMouseOver)
                {
                    this.ContextMenu.IsOpen = true;
                }
                (this.Resources["mouseOut"] as System.Windows.Media.Animation.Storyboard).Begin();
            }
            e.Handled = true;
        }

        /// <summary>
        /// Renaming is left to the owner, which also updates the viewer and this entry.
        /// </summary>
        private void btnRename_Click(object sender, RoutedEventArgs e)
        {
            DataRightClick(this);
        }

        /// <summary>
        /// Puts the whole picture on the clipboard.
        /// </summary>
        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Clipboard.SetImage(ImageTool.LoadImage(filePath));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Shows the picture's details in the order WinPhotoDetail expects: width, height,
        /// horizontal and vertical DPI, bit depth, name, format, folder, created, modified, size.
        /// </summary>
        private void btnDetail_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                FileInfo info = new FileInfo(filePath);
                string[] values;
                // The header is read without decoding the pixels, and the file is closed again
                // before the window opens.
                using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                using (System.Drawing.Image img = System.Drawing.Image.FromStream(stream, false, false))
                {
                    values = new string[]
                    {
                        img.Width.ToString(),
                        img.Height.ToString(),
                        img.HorizontalResolution.ToString(),
                        img.VerticalResolution.ToString(),
                        System.Drawing.Image.GetPixelFormatSize(img.PixelFormat).ToString(),
                        info.Name,
                        img.RawFormat.ToString(),
                        info.DirectoryName,
                        info.CreationTime.ToString(),
                        info.LastWriteTime.ToString(),
                        FileSize(info.Length)
                    };
                }
                WinPhotoDetail window = new WinPhotoDetail(values);
                window.Owner = Window.GetWindow(this);
                window.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        public bool IsChecked
        {
            get
            {
                return checkBox.IsChecked.Value;
            }
            set
            {
                checkBox.IsChecked = value;
            }
        }
    }
}
