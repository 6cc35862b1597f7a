using System;
using System.Windows;
using System.Windows.Input;

namespace PelroLor
{
    /// <summary>
    /// WinSnapshot.xaml 的互動邏輯
    /// Asked before each further page of a page-merge grab: OK takes the next shot, Cancel stops.
    /// </summary>
    public partial class WinSnapshot : Window
    {
        /// <summary>
        /// The prompt; static, so MainWindow sets it once from the language resources.
        /// </summary>
        public static string MSG = "Place the next page under the camera.";

        public WinSnapshot()
        {
            App.LoadLanguage(this);
            InitializeComponent();
            textContent.Text = MSG;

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

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
