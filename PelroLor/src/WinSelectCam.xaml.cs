/*
 * Shows a dialog listing camera names, lets the user name a new camera, and on confirm appends a
 * camera entry to the app's configuration. The new entry gets the name, list index and device
 * name. It is marked NICapUSB only when no existing camera already has that type and the chosen
 * name matches the configured default.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PelroLor
{
    public partial class WinSelectCam : Window
    {
        public WinSelectCam(string[] cams, string ok)
        {
            App.LoadLanguage(this);
            InitializeComponent();
            foreach (var item in cams)
            {
                // Empty names are skipped, so a list index can differ from the position in the
                // cams array; CamIndex later stores the list index.
                if (item != string.Empty)
                {
                    ListBoxItem lbItem = new ListBoxItem();
                    lbItem.Content = item;
                    listCam.Items.Add(lbItem);
                }
            }
            // Suggested name counts existing cameras; with two configured this shows "Cam3".
            textName.Text = string.Format("Cam{0}", (App.ConfigCam.Count + 1));
            btnAdd.Content = ok;
        }
        
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            ListBoxItem item = listCam.SelectedItem as ListBoxItem;
            // Assumes an item is selected; listCam_SelectionChanged disables the button when none
            // is.
            string selected = item.Content as string;
            string defaultAlive = App.ConfigMain["NICapUsbName"];
            int indexSelect = listCam.SelectedIndex;
            bool aliveDefaultCam = true;
            foreach (var iDic in App.ConfigCam)
            {
                if (iDic["DeviceType"] == VideoProperty.DeviceType.NICapUSB.ToString())
                    aliveDefaultCam = false;
            }
            // The entry must be added before the lines below, because they write into whatever
            // entry is last.
            App.AddCam();
            App.ConfigCam.Last()["Name"] = textName.Text;
            App.ConfigCam.Last()["CamIndex"] = indexSelect.ToString();
            App.ConfigCam.Last()["DeviceName"] = selected;
            if (aliveDefaultCam && selected == defaultAlive)
                App.ConfigCam.Last()["DeviceType"] = VideoProperty.DeviceType.NICapUSB.ToString();
            this.DialogResult = true;
        }

        private void textName_LostFocus(object sender, RoutedEventArgs e)
        {
            if (textName.Text == string.Empty)
            {
                textName.Text = string.Format("Cam{0}", (App.ConfigCam.Count + 1));
            }
        }

        private void listCam_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (listCam.SelectedItem == null)
                btnAdd.IsEnabled = false;
            else
                btnAdd.IsEnabled = true;
        }
    }
}
