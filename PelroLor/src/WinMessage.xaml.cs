/*
 * Modal message window with optional OK and Cancel buttons and an optional looping loading
 * animation. Two constructors take a callback and its arguments, run it once the content has first
 * rendered, then close the window. Another constructor, once rendered, starts a BackgroundWorker
 * that re-encodes the files in para2 to JPEG where needed and passes them with para to
 * ImageTool.Jpeg2PDF, then ends the dialog with a result that reports success.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace PelroLor
{
    /// <summary>
    /// Interaction logic for WinMessage.xaml
    /// </summary>
    public partial class WinMessage : Window
    {
        public string DisplayText
        {
            get
            {
                return textContent.Text;
            }
            set
            {
                textContent.Text = value;
            }
        }

        public bool HasOk
        {
            get
            {
                // IsVisible is false until the window is shown, even when Visibility is Visible,
                // so reading this before showing the window returns false.
                return btnOK.IsVisible;
            }
            set
            {
                if (value)
                {
                    btnOK.Visibility = Visibility.Visible;
                }
                else
                {
                    btnOK.Visibility = Visibility.Collapsed;
                }
            }
        }

        public bool HasCancel
        {
            get
            {
                return btnCancel.IsVisible;
            }
            set
            {
                if (value)
                {
                    btnCancel.Visibility = Visibility.Visible;
                }
                else
                {
                    btnCancel.Visibility = Visibility.Collapsed;
                }
            }
        }

        // Task run once the content has been rendered
        DoWork doTask;

        /// <summary>
        /// Callback signatures for the task constructors: DoWork takes para and para2, DoWork1 only
        /// para.
        /// </summary>
        public delegate void DoWork(string para, string[] para2);

        DoWork1 doTask1;

        public delegate void DoWork1(string para);
        
        // Used to pass string to para
        string para;
        /// <summary>
        /// Set by the constructors and read later in the ContentRendered handlers and the PDF
        /// worker.
        /// </summary>
        string[] para2;

        public WinMessage()
        {
            App.LoadLanguage(this);
            InitializeComponent();
        }

        public WinMessage(bool ok, bool cancel, bool animation, string text)
        {
            App.LoadLanguage(this);
            InitializeComponent();
            HasOk = ok;
            HasCancel = cancel;
            DisplayText = text;
            if (animation)
            {
                EnableAnimation();
            }
        }

        public WinMessage(bool ok, bool cancel, bool animation,
            string text, DoWork1 doWork, string para)
        {
            App.LoadLanguage(this);
            InitializeComponent();
            HasOk = ok;
            HasCancel = cancel;
            DisplayText = text;
            if (animation)
            {
                EnableAnimation();
            }
            this.para = para;
            this.doTask1 = new DoWork1(doWork);
            // ContentRendered fires after the first render, so the text and animation are already
            // on screen before the task runs.
            this.ContentRendered += WinMessage_ContentRendered1;
        }
        
        public WinMessage(bool ok, bool cancel, bool animation, string text, DoWork doWork, string para, string[] para2)
        {
            App.LoadLanguage(this);
            InitializeComponent();
            HasOk = ok;
            HasCancel = cancel;
            DisplayText = text;
            if (animation)
            {
                EnableAnimation();
            }
            this.para = para;
            this.para2 = para2;
            this.doTask = new DoWork(doWork);
            this.ContentRendered += WinMessage_ContentRendered;
        }

        public WinMessage(bool ok, bool cancel, bool animation,
            string text, byte mode, string para, string[] para2)
        {
            App.LoadLanguage(this);
            InitializeComponent();
            HasOk = ok;
            HasCancel = cancel;
            DisplayText = text;
            if (animation)
            {
                EnableAnimation();
            }
            this.para = para;
            this.para2 = para2;
            this.ContentRendered += WinMessage_ContentRendered2;
        }

        void WinMessage_ContentRendered(object sender, EventArgs e)
        {
            // The task runs synchronously on the UI thread, so the window does not repaint or
            // respond until it returns; an exception from the task skips the Close.
            doTask(para, para2);
            this.Close();
        }

        void WinMessage_ContentRendered1(object sender, EventArgs e)
        {
            doTask1(para);
            this.Close();
        }

        void WinMessage_ContentRendered2(object sender, EventArgs e)
        {
            BackgroundWorker bgWorker = new BackgroundWorker();
            bgWorker.DoWork += new DoWorkEventHandler(createPDF_DoWork);
            bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(createPDF_RunWorkerCompleted);
            // Runs the conversion off the UI thread; the completion handler runs back on the UI
            // thread because the worker is started from it.
            bgWorker.RunWorkerAsync();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Handled is set before DragMove, which does not return until the mouse button is
            // released.
            e.Handled = true;
            DragMove();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            this.Close();
        }

        public void EnableAnimation()
        {
            rectLoading.Visibility = Visibility.Visible;
            // The storyboard is looked up by key in rectLoading's resources; DisableAnimation
            // looks up and stops the same resource.
            Storyboard story = rectLoading.Resources["loadingAnimation"] as Storyboard;
            story.Begin();
        }

        public void DisableAnimation()
        {
            Storyboard story = rectLoading.Resources["loadingAnimation"] as Storyboard;
            story.Stop();
        }

        private void createPDF_DoWork(object sender, DoWorkEventArgs e)
        {
            string[] jpgs = new string[para2.Length];
            // Marks which entries are temporary copies, so only those are deleted once the PDF is
            // written or the work fails.
            bool[] cached = new bool[para2.Length];
            try
            {
                for (int i = 0; i < jpgs.Length; i++)
                {
                    // The extension check is case-sensitive, so ".JPG" or ".png" files are
                    // re-encoded into a temporary JPEG; "a.png" becomes a temp file while "b.jpg"
                    // is passed on as is.
                    string ext = Path.GetExtension(para2[i]);
                    if (ext != ".jpg" && ext != ".jpeg")
                    {
                        // GetTempFileName creates the empty file, so it is marked cached before
                        // decoding; if Image.FromFile then throws, the finally block still deletes
                        // it.
                        string tempFile = Path.GetTempFileName();
                        jpgs[i] = tempFile;
                        cached[i] = true;
                        using (Image img = Image.FromFile(para2[i]))
                        {
                            img.Save(tempFile, ImageFormat.Jpeg);
                        }
                    }
                    else
                    {
                        jpgs[i] = para2[i];
                    }
                }
                // Any exception here reaches the completion handler as e.Error after the finally
                // block has removed the temporary files.
                ImageTool.Jpeg2PDF(para, jpgs);
            }
            finally
            {
                for (int i = 0; i < jpgs.Length; i++)
                {
                    if (cached[i])
                    {
                        File.Delete(jpgs[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Shows the worker's error, if any; DialogResult is false when the PDF was not made.
        /// </summary>
        private void createPDF_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message);
            }
            // Setting DialogResult closes the window, which requires it to have been opened with
            // ShowDialog.
            DialogResult = e.Error == null;
        }
    }
}
