/*
 * Rename dialog that splits a path into folder, base name and extension and lets the user edit
 * only the base name. On OK it stores the full new path in the static Result after checking that
 * the name is not blank, has no invalid file-name characters and does not match an existing file.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Text;

namespace PelroLor
{
    /// <summary>
    /// WinRename.xaml 的互動邏輯
    /// </summary>
    public partial class WinRename : Window
    {
        string folder;
        /// <summary>
        /// Result and the label strings are static: the labels are read when a dialog is built, and
        /// Result keeps the last accepted path across dialogs.
        /// </summary>
        public static string Result = string.Empty;
        public static string ok = "OK";
        public static string cancel = "CANCEL";
        public static string title = "RENAME";
        public static string illeagle = "ILLEAGLE";
        public static string hasFile = "There is already a file with the same name in the location";

        public WinRename(string filename)
        {
            InitializeComponent();
            folder = Path.GetDirectoryName(filename);
            textDstName.Text = Path.GetFileNameWithoutExtension(filename);
            textExt.Text = Path.GetExtension(filename);

            btnCancel.Content = cancel;
            btnOK.Content = ok;
            Title = title;

            try
            {
                // If reading or converting UiScale throws, the message is shown and the dialog
                // still opens unscaled.
                double scale = System.Convert.ToDouble(App.ConfigMain["UiScale"]);
                this.mainScale.ScaleX = scale;
                this.mainScale.ScaleY = scale;
            }
            catch (System.Exception exp)
            {
                MessageBox.Show(exp.Message, "CONFIG");
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            string strChk = textDstName.Text;
            StringBuilder builder = new StringBuilder(strChk.Length);
            // strip the left spaces
            bool startCnt = false;
            // Only leading spaces are dropped: "  my file " becomes "my file " with its trailing
            // space kept.
            foreach (char ch in strChk)
            {
                if (ch != ' ' || startCnt)
                {
                    startCnt = true;
                    builder.Append(ch);
                }
            }
            strChk = builder.ToString();

            if (strChk == string.Empty)
            {
                MessageBox.Show(illeagle);
                return;
            }

            // check string legality
            if (strChk.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                MessageBox.Show(illeagle);
                return;
            }

            // compose a new file name
            strChk = Path.Combine(folder, strChk + textExt.Text);
            
            // check if the file path existed
            if (File.Exists(strChk))
            {
                MessageBox.Show(hasFile);
                return;
            }
            // Result is set only on success; cancelling or a failed check leaves the previous
            // value in place.
            Result = strChk;
            DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
