/*
 * Dialog that asks for a new canvas's width, height and background colour. The values live in
 * static fields, so each new dialog opens showing the last accepted size and colour, and callers
 * read the result from those fields after the dialog returns true.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace PelroLor
{
    /// <summary>
    /// NewCanvasMessage.xaml 的互動邏輯
    /// </summary>
    public partial class NewCanvasMessage : Window
    {
        public System.Windows.Forms.ColorDialog colorDialog;

        public static double width = 1024;

        public static double height = 768;

        /// <summary>
        /// One shared brush is used for the preview rectangle and changed by the colour button, so
        /// setting its Color updates the preview at once.
        /// </summary>
        public static SolidColorBrush backBrush = new SolidColorBrush(Colors.White);

        public NewCanvasMessage()
        {
            App.LoadLanguage(this);
            InitializeComponent();

            colorDialog = new System.Windows.Forms.ColorDialog();
            textHeight.Text = string.Format("{0:0}", height);
            textWidth.Text = string.Format("{0:0}", width);
            rectBack.Fill = backBrush;
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // If height parses but width does not, the new height stays in the static field
                // while both boxes are reset to 768 and 1024 after the error message.
                height = System.Convert.ToDouble(textHeight.Text);
                width = System.Convert.ToDouble(textWidth.Text);
                DialogResult = true;
            }
            catch (System.FormatException)
            {
                MessageBox.Show("不正確的數字");
                textHeight.Text = "768";
                textWidth.Text = "1024";
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void btnBackColor_Click(object sender, RoutedEventArgs e)
        {
            if (colorDialog.ShowDialog().Equals(System.Windows.Forms.DialogResult.OK))
            {
                backBrush.Color = System.Windows.Media.Color.FromRgb(colorDialog.Color.R, colorDialog.Color.G,
                    colorDialog.Color.B);
            }
        }
    }
}
