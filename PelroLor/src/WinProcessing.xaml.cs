/*
 * Uploads one local file to an FTP location on a background worker while showing a progress bar,
 * then closes as a dialog with the outcome. The first activation starts the upload. DoWork sends
 * the file in chunks and reports a percentage after each one. The completion handler sets the
 * static dialogResultMsg and DialogResult, which callers read after the dialog closes.
 */
using System;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.ComponentModel;

namespace PelroLor
{
    /// <summary>
    /// WinProcessing.xaml 的互動邏輯
    /// </summary>
    public partial class WinProcessing : Window
    {
        #region RESOURCE
        public static string STRING_MESSAGE = "Uploading...";
        #endregion

        #region PRIVATE
        /// <summary>
        /// Holds "Success" or an error message from the last upload. It is static, so every
        /// instance shares it.
        /// </summary>
        public static string dialogResultMsg;
        private string inFTPServerAndPath;
        private string inFullPathToLocalFile;
        private string inUsername;
        private string inPassword;
        /// <summary>
        /// Activated fires each time the window regains focus, and this flag starts the upload only
        /// the first time.
        /// </summary>
        private bool uploadStarted;
        #endregion

        #region CONSTRUCTOR
        public WinProcessing(string inFTPServerAndPath, string inFullPathToLocalFile, string inUsername, string inPassword)
        {
            dialogResultMsg = string.Empty;

            this.inFTPServerAndPath = inFTPServerAndPath;
            this.inFullPathToLocalFile = inFullPathToLocalFile;
            this.inUsername = inUsername;
            this.inPassword = inPassword;
            InitializeComponent();
        }
        #endregion

        #region EVENT
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            textMessage.Text = STRING_MESSAGE;
        }
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
        private void Window_Activated(object sender, EventArgs e)
        {
            if (uploadStarted)
                return;
            uploadStarted = true;
            DoFtpUpload();
        }
        public void DoFtpUpload()
        {
            // BackgroundWorker raises ProgressChanged and RunWorkerCompleted on the thread that
            // called RunWorkerAsync, here the UI thread, so those handlers can touch controls
            // directly.
            BackgroundWorker ftpUploadWorker = new BackgroundWorker();//宣告Thread

            ftpUploadWorker.DoWork += new DoWorkEventHandler(ftpUploadWorker_DoWork);//指派DoWork事件的Function
            ftpUploadWorker.ProgressChanged += new ProgressChangedEventHandler(ftpUploadWorker_ProgressChanged);//指派ProgressChanged事件的Function
            ftpUploadWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(ftpUploadWorker_RunWorkerCompleted);//指派RunWorkerCompleted事件的Function
            ftpUploadWorker.WorkerReportsProgress = true;
            ftpUploadWorker.RunWorkerAsync();//開始執行Thread
        }
        private void ftpUploadWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            progressBar.Value = (double)e.ProgressPercentage;
        }
        private void ftpUploadWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Exceptions other than WebException and UriFormatException, such as failing to read
            // the local file, arrive here as e.Error.
            if (e.Error != null)
            {
                dialogResultMsg = e.Error.Message;
                this.DialogResult = false;
                return;
            }
            dialogResultMsg = e.Result.ToString();
            // Any result other than exactly "Success", including a caught exception message,
            // closes the dialog with false.
            if (e.Result.ToString() == "Success")
                this.DialogResult = true;
            else
                this.DialogResult = false;
        }
        #endregion

        private void ftpUploadWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            string fileName = Path.GetFileName(inFullPathToLocalFile);
            try
            {
                // Only the file name is appended, without its folder: a local C:\data\log.txt is
                // sent to inFTPServerAndPath + "/log.txt".
                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(inFTPServerAndPath + "/" + fileName);

                request.Method = WebRequestMethods.Ftp.UploadFile;
                request.Credentials = new NetworkCredential(inUsername, inPassword);
                request.UsePassive = true;
                request.UseBinary = true;
                request.KeepAlive = false;

                byte[] bytes;
                using (FileStream stream = File.OpenRead(inFullPathToLocalFile))
                {
                    // The whole file is held in memory before the connection is opened.
                    bytes = new byte[stream.Length];
                    stream.Read(bytes, 0, bytes.Length);
                }

                using (Stream requestStream = request.GetRequestStream())
                {
                    int offset = 0;
                    // Chunks are at most 2048 bytes, and the last one shrinks to what remains. A
                    // 5000-byte file goes as 2048, 2048 and 904 bytes, reporting 40, 81 and 100
                    // percent. An empty file skips the loop and still counts as Success.
                    int chunkSize = bytes.Length > 2048 ? 2048 : bytes.Length;
                    while (offset < bytes.Length)
                    {
                        requestStream.Write(bytes, offset, chunkSize);
                        offset += chunkSize;
                        chunkSize = (bytes.Length - offset) < chunkSize ? bytes.Length - offset : chunkSize;
                        (sender as BackgroundWorker).ReportProgress((int)((double)offset / (double)bytes.Length * 100.0));
                    }
                }

                e.Result = "Success";
            }
            catch (WebException ex)
            {
                // The message becomes the result instead of an error, so the caller sees it
                // through dialogResultMsg.
                e.Result = string.Format("{0}\n", ex.Message);
            }
            catch (UriFormatException ex2)
            {
                e.Result = ex2.Message;
            }
        }
    }
}
