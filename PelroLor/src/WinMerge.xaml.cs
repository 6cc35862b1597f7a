using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace PelroLor
{
    /// <summary>
    /// WinMerge.xaml 的互動邏輯
    /// Settings for merging two pages in the viewer; OK stores them, Cancel keeps the old ones.
    /// </summary>
    public partial class WinMerge : Window
    {
        /// <summary>
        /// True stacks the second page below the first; false puts it to the right.
        /// </summary>
        public static bool isVertical = false;

        /// <summary>
        /// Fills the part of the merged page that the smaller image leaves uncovered.
        /// </summary>
        static Color backColor = Colors.White;

        System.Windows.Forms.ColorDialog colorDialog;
        /// <summary>
        /// Colour picked in this dialog; stored only on OK.
        /// </summary>
        Color pickedColor;

        public WinMerge()
        {
            App.LoadLanguage(this);
            InitializeComponent();

            colorDialog = new System.Windows.Forms.ColorDialog();
            radioVer.IsChecked = isVertical;
            radioHor.IsChecked = !isVertical;
            pickedColor = backColor;
            rectBack.Fill = new SolidColorBrush(pickedColor);

            try
            {
                // A missing or non-numeric UiScale leaves the scale at 1 after the message.
                double scale = System.Convert.ToDouble(App.ConfigMain["UiScale"]);
                this.mainScale.ScaleX = scale;
                this.mainScale.ScaleY = scale;
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message, "CONFIG");
            }
        }

        /// <summary>
        /// A new brush of the stored background colour, for ImageTool.MergeImage.
        /// </summary>
        public static Brush GetBrush()
        {
            return new SolidColorBrush(backColor);
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void btnBackColor_Click(object sender, RoutedEventArgs e)
        {
            colorDialog.Color = System.Drawing.Color.FromArgb(pickedColor.R, pickedColor.G, pickedColor.B);
            if (colorDialog.ShowDialog().Equals(System.Windows.Forms.DialogResult.OK))
            {
                // Only RGB is copied, so the background is always opaque.
                pickedColor = Color.FromRgb(colorDialog.Color.R, colorDialog.Color.G, colorDialog.Color.B);
                rectBack.Fill = new SolidColorBrush(pickedColor);
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            isVertical = radioVer.IsChecked.Value;
            backColor = pickedColor;
            DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
