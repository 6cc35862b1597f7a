/*
 * Shows one file as a clickable list entry that plays hover, click and selection animations from
 * its own resources. All entries share one static selection: selecting an entry plays "reject" on
 * the previous one, plays "select" on this one, and raises the static MovieDataClick callback. A
 * left click released over the entry selects it and opens the file. A right click opens the
 * context menu, whose item renames the file on disk. In choice mode a check box is shown so that
 * several entries can be marked.
 */
using System;
using System.Windows.Controls;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Input;

namespace PelroLor
{
    /// <summary>
    /// MovieData.xaml 的互動邏輯
    /// </summary>
    public partial class MovieData : UserControl
    {
        public delegate void DataClick();
        /// <summary>
        /// Static, so one handler set by the host is told about a selection in any entry.
        /// </summary>
        public static DataClick MovieDataClick;
        /// <summary>
        /// Shared by all entries; RemoveData clears it once the file is deleted.
        /// </summary>
        public static MovieData currentSelection;

        public string filePath;
        public int index;

        public String Fullname
        {
            get
            {
                return filePath;
            }
            // Setting the path also sets the tooltip to the full path and the label to the file
            // name alone, so a path ending in \clips\a.mp4 shows a.mp4.
            set
            {
                filePath = value;
                this.ToolTip = filePath;
                filename.Text = Path.GetFileName(filePath);
            }
        }

        public MovieData(string path, int index)
        {
            InitializeComponent();
            this.index = index;
            this.Fullname = path;
            btnRename.Header = WinRename.title;
        }

        public static void RefreshStatus()
        {
            // Plays the deselect animation on the selected entry, if there is one; the selection
            // itself is left in place.
            if (currentSelection != null)
            {
                (currentSelection.Resources["reject"] as System.Windows.Media.Animation.Storyboard).Begin();
            }
        }

        public void Select()
        {
            // The previous entry's animation starts before currentSelection moves, so the old
            // entry fades while this one highlights.
            if (currentSelection != null)
            {
                (currentSelection.Resources["reject"] as System.Windows.Media.Animation.Storyboard).Begin();
            }
            (this.Resources["select"] as System.Windows.Media.Animation.Storyboard).Begin();
            currentSelection = this;
            // Invoked after currentSelection is updated, so the callback can read the new
            // selection.
            MovieDataClick();
        }

        public void RemoveData()
        {
            // The file is deleted and the shared selection cleared only when the file exists; a
            // missing file leaves both unchanged.
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
                currentSelection = null;
            }
        }

        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Capturing the mouse makes the matching button-up arrive here even if the pointer has
            // left the control by then.
            this.CaptureMouse();
            (this.Resources["click"] as System.Windows.Media.Animation.Storyboard).Begin();
            e.Handled = true;
        }

        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.IsMouseCaptured)
            {
                this.ReleaseMouseCapture();
                // A release over the entry counts as a click; a release outside only plays the
                // leave animation.
                if (this.IsMouseOver)
                {
                    (this.Resources["mouseIn"] as System.Windows.Media.Animation.Storyboard).Begin();
                    Select();
                    // Opens the file with the application the system associates with it.
                    Process.Start(filePath);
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

        private void UserControl_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.IsMouseCaptured)
            {
                this.ReleaseMouseCapture();
                if (this.IsMouseOver)
                {
                    // The context menu opens only when the button is released over the entry.
                    this.ContextMenu.IsOpen = true;
                }
                (this.Resources["mouseOut"] as System.Windows.Media.Animation.Storyboard).Begin();
            }
            e.Handled = true;
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            WinRename window = new WinRename(filePath);
            if (window.ShowDialog().Value)
            {
                try
                {
                    String dest = WinRename.Result;
                    // An empty or unchanged name means there is nothing to move.
                    if (dest == String.Empty || dest == filePath)
                        return;
                    File.Move(filePath, dest);
                    // Runs only after the move succeeds, so the label and tooltip keep the old
                    // path if File.Move throws.
                    this.Fullname = dest;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        public void ChoiceMode(bool enable)
        {
            if (enable)
                checkBox.Visibility = System.Windows.Visibility.Visible;
            else
            {
                // The box is unchecked before it is hidden, so entries leave choice mode unmarked.
                checkBox.IsChecked = false;
                checkBox.Visibility = System.Windows.Visibility.Collapsed;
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
