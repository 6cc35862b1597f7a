using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace PelroLor
{
    /// <summary>
    /// WinWatermark.xaml 的互動邏輯
    /// </summary>
    public partial class WinWatermark : Window
    {
        WaterMarkProperty waterMarkProperty;
        System.Windows.Forms.ColorDialog colorDialog;
        /// <summary>
        /// Colour picked in this dialog; written to the property only on OK.
        /// </summary>
        Color textColor;

        /// <summary>
        /// Shows the current settings; OK writes them back into property, Cancel leaves it as it
        /// was.
        /// </summary>
        public WinWatermark(WaterMarkProperty property)
        {
            App.LoadLanguage(this);
            InitializeComponent();

            waterMarkProperty = property;
            colorDialog = new System.Windows.Forms.ColorDialog();

            comboFont.ItemsSource = Fonts.SystemFontFamilies.Select(f => f.Source).OrderBy(s => s).ToList();
            // A font that is not installed shows no selection and is kept unless another is picked.
            comboFont.SelectedItem = property.FontFamilyValue.Source;
            textContent.Text = property.TextContent;
            textSize.Text = property.TextSize.ToString();
            checkBold.IsChecked = property.IsBold;
            checkItalic.IsChecked = property.IsItalic;
            textColor = property.TextColor;
            rectColor.Fill = new SolidColorBrush(textColor);
            sliderOpacity.Value = property.Opacity * 100;
            // The combo items are in enum order, so the index is the alignment value.
            comboHor.SelectedIndex = (int)property.HorAlignment;
            comboVer.SelectedIndex = (int)property.VerAlignment;
            textMargin.Text = property.TextMargin.Left.ToString();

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
        /// Inserts a placeholder at the caret; ParseContent replaces it when the image is grabbed.
        /// </summary>
        private void InsertPlaceholder(string placeholder)
        {
            int start = textContent.SelectionStart;
            textContent.SelectedText = placeholder;
            textContent.Select(start + placeholder.Length, 0);
            textContent.Focus();
        }

        private void btnDate_Click(object sender, RoutedEventArgs e)
        {
            InsertPlaceholder(WaterMarkProperty.DATE);
        }

        private void btnTime_Click(object sender, RoutedEventArgs e)
        {
            InsertPlaceholder(WaterMarkProperty.TIME);
        }

        private void btnColor_Click(object sender, RoutedEventArgs e)
        {
            colorDialog.Color = System.Drawing.Color.FromArgb(textColor.R, textColor.G, textColor.B);
            if (colorDialog.ShowDialog().Equals(System.Windows.Forms.DialogResult.OK))
            {
                // Only RGB is taken; the slider gives the opacity.
                textColor = Color.FromRgb(colorDialog.Color.R, colorDialog.Color.G, colorDialog.Color.B);
                rectColor.Fill = new SolidColorBrush(textColor);
            }
        }

        /// <summary>
        /// A size that is not a positive number, or a margin that is not a number, is reset to the
        /// current value and the dialog stays open.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (!double.TryParse(textSize.Text, out double size) || size <= 0)
            {
                textSize.Text = waterMarkProperty.TextSize.ToString();
                return;
            }
            if (!double.TryParse(textMargin.Text, out double margin))
            {
                textMargin.Text = waterMarkProperty.TextMargin.Left.ToString();
                return;
            }

            waterMarkProperty.TextContent = textContent.Text;
            if (comboFont.SelectedItem != null)
                waterMarkProperty.FontFamilyValue = new FontFamily((string)comboFont.SelectedItem);
            waterMarkProperty.TextSize = size;
            waterMarkProperty.IsBold = checkBold.IsChecked.Value;
            waterMarkProperty.IsItalic = checkItalic.IsChecked.Value;
            waterMarkProperty.TextColor = textColor;
            waterMarkProperty.Opacity = sliderOpacity.Value / 100;
            waterMarkProperty.HorAlignment = (HorizontalAlignment)comboHor.SelectedIndex;
            waterMarkProperty.VerAlignment = (VerticalAlignment)comboVer.SelectedIndex;
            // One margin for all four sides.
            waterMarkProperty.TextMargin = new Thickness(margin);
            DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
