using System.Windows;
using System.Windows.Controls;

namespace PelroLor
{
    /// <summary>
    /// Interaction logic for RadioCams.xaml
    /// </summary>
    public partial class RadioCams : UserControl
    {
        /// <summary>
        /// These statics are shared by every camera button; -1 means no camera has been checked
        /// yet.
        /// </summary>
        public static int currentIndex;
        
        public static int subIndex;
        
        // store a channel's main window magnitude in the format of (left, top, width, height)
        public static Rect winPos;
        
        // store a channel's sub window magnitude in the format of (left, top, width, height)
        public static Rect subPos;
        
        public static WindowState winState;

        // whether to record a channel's main window magnitude
        public static bool recordState;        
        
        // whether to record a channel's sub window magnitude
        public static bool recordSubState;
        public VideoChannel videoChannel;
        public int camIndex;
        
        static RadioCams()
        {
            recordState = false;
            recordSubState = false;
            currentIndex = -1;
            subIndex = -1;
            winPos = new Rect(0, 0, 0, 0);
            subPos = new Rect(0, 0, 0, 0);
            winState = WindowState.Normal;
        }
        
        public RadioCams(string name, int index, string deviceName)
        {
            InitializeComponent();
            radioButton.Content = name;
            radioButton.Tag = index;
            this.ToolTip = deviceName;
            camIndex = index;
        }

        /// <summary>
        /// Saves the channel window's bounds and state before hiding it, so the values stay in
        /// winPos and winState after it is hidden. videoChannel must be set before the button can
        /// be unchecked.
        /// </summary>
        private void radioButton_Unchecked(object sender, RoutedEventArgs e)
        {
            winPos.X = videoChannel.Left;
            winPos.Y = videoChannel.Top;
            winPos.Width = videoChannel.Width;
            winPos.Height = videoChannel.Height;
            winState = videoChannel.WindowState;
            recordState = true;
            videoChannel.Hide();
            videoChannel.Silence = true;
        }

        private void radioButton_Checked(object sender, RoutedEventArgs e)
        {
            currentIndex = camIndex;
        }
        
        /// <summary>
        /// Only a Normal window's bounds are recorded; a maximized or minimized window clears
        /// recordSubState instead and leaves subPos at its last values.
        /// </summary>
        public static void SetSubState(VideoChannel video)
        {
            if (video.WindowState == WindowState.Normal)
            {
                subPos.X = video.Left;
                subPos.Y = video.Top;
                subPos.Width = video.Width;
                subPos.Height = video.Height;
                recordSubState = true;
                return;
            }
            recordSubState = false;
        }
    }
}
