/*
 * Lets the user rename each configured camera and choose its capture device, then writes the
 * choices back into App.ConfigCam on Finish. The constructor builds one row per ConfigCam entry
 * with a non-empty Name. listName, listCombo and listConfigIndex grow together, so position i in
 * each refers to the same row and the same entry. Finish saves names, device names and indexes,
 * then reassigns every listed entry's DeviceType. Default instead deletes the settings files and
 * restarts the app.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;

namespace PelroLor
{
    /// <summary>
    /// WinEditCam.xaml 的互動邏輯
    /// </summary>
    public partial class WinEditCam : Window
    {
        private List<TextBox> listName;
        private List<ComboBox> listCombo;
        /// <summary>
        /// Maps each row back to its ConfigCam position, because entries with an empty Name or an
        /// unreadable CamIndex get no row.
        /// </summary>
        private List<int> listConfigIndex;

        public WinEditCam(string[] listDevice)
        {
            App.LoadLanguage(this);

            InitializeComponent();

            listName = new List<TextBox>();
            listCombo = new List<ComboBox>();
            listConfigIndex = new List<int>();

            for (int i = 0; i < App.ConfigCam.Count; i++)
            {
                string name = App.ConfigCam[i]["Name"];
                if (name != string.Empty)
                {
                    string devName = App.ConfigCam[i]["DeviceName"];
                    try
                    {
                        // A CamIndex that is not an Int16 number throws here before NewItem runs,
                        // so that entry is skipped and none of the three lists grows.
                        int index = System.Convert.ToInt16(App.ConfigCam[i]["CamIndex"]);
                        panelCam.Children.Add(NewItem(name, listDevice, index, devName));
                        listConfigIndex.Add(i);
                    }
                    catch(Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }
            }

            try
            {
                // If UiScale is not a number, the message is shown and the window keeps its
                // current scale.
                double ui_scale = System.Convert.ToDouble(App.ConfigMain["UiScale"]);
                mainScale.ScaleX = ui_scale;
                mainScale.ScaleY = ui_scale;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "CONFIG");
            }
        }

        private StackPanel NewItem(string value, string[] deviceNames, int select, string deviceName)
        {
            StackPanel panel = new StackPanel();
            TextBox textBox = new TextBox();
            ComboBox comboBox = NewComboBox(deviceNames, select, deviceName);

            textBox.Width = 80;
            textBox.VerticalAlignment = VerticalAlignment.Center;
            textBox.Text = value;
            listName.Add(textBox);
            listCombo.Add(comboBox);

            panel.Orientation = Orientation.Horizontal;
            panel.Children.Add(textBox);
            panel.Children.Add(comboBox);

            return panel;
        }

        /// <summary>
        /// Only non-empty device names are listed and counted, so select is an index among the
        /// listed names, not into deviceNames.
        /// </summary>
        private ComboBox NewComboBox(string[] deviceNames, int select, string deviceName)
        {
            ComboBox comboBox = new ComboBox();
            comboBox.Width = 120;

            int count = 0;
            foreach (string name in deviceNames)
            {
                if (name != string.Empty)
                {
                    comboBox.Items.Add(name);
                    // Both checks must hold: with deviceNames {"A", "", "B"}, select 1 and
                    // deviceName "B", "B" is selected because the empty entry is not counted,
                    // while select 0 with the same name selects nothing.
                    if (name == deviceName && count == select)
                    {
                        comboBox.SelectedItem = name;
                    }
                    count++;
                }
            }

            return comboBox;
        }

        private void btnFinish_Click(object sender, RoutedEventArgs e)
        {
            int i;
            //save label name
            for (i = 0; i < listName.Count; ++i)
            {
                string str = listName[i].Text;
                // An emptied text box keeps the stored name, so the entry still gets a row next
                // time.
                if (str != string.Empty)
                {
                    App.ConfigCam[listConfigIndex[i]]["Name"] = str;
                }
            }

            //save comboBox
            int j;
            string select;
            for (j = 0; j < listCombo.Count; j++)
            {
                // SelectedIndex counts only the non-empty names in the combo, as NewComboBox
                // counts select, so the saved CamIndex reselects the same item. With nothing
                // selected, DeviceName gets null and CamIndex "0".
                select = listCombo[j].SelectedItem as string;
                App.ConfigCam[listConfigIndex[j]]["DeviceName"] = select;
                App.ConfigCam[listConfigIndex[j]]["CamIndex"] = listCombo[j].SelectedIndex < 0 ? "0" : listCombo[j].SelectedIndex.ToString();
            }
            //merge重複命名
            bool first = true;
            string nMName = App.ConfigMain["NICapUsbName"];
            int k;
            string strName;
            // Only the first row whose device name equals ConfigMain["NICapUsbName"] becomes
            // NICapUSB, and every other row becomes DirectShow. This reads the names saved just
            // above, so it must run after them.
            for (k = 0; k < listCombo.Count; ++k)
            {
                strName = App.ConfigCam[listConfigIndex[k]]["DeviceName"];
                if(first && strName == nMName)
                {
                    App.ConfigCam[listConfigIndex[k]]["DeviceType"] = VideoProperty.DeviceType.NICapUSB.ToString();
                    first = false;
                }
                else
                {
                    App.ConfigCam[listConfigIndex[k]]["DeviceType"] = VideoProperty.DeviceType.DirectShow.ToString();
                }
            }

            DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void btnDefault_Click(object sender, RoutedEventArgs e)
        {
            string restore = (FindResource("m_msgDefaultSetting") as string) + "\n\n" +
                                    (FindResource("m_msgRestore") as string);
            MessageBoxResult result = MessageBox.Show(restore, "", MessageBoxButton.OKCancel, MessageBoxImage.Warning);

            // Any answer other than OK leaves both files untouched.
            if (result == MessageBoxResult.OK)
            {
                // Both the main settings file and the camera parameter file live in App.iniFolder
                // and are removed before App.RestartApp is called.
                string iniPath = Path.Combine(App.iniFolder, App.iniPath);
                string camparmPath = Path.Combine(App.iniFolder, VideoChannel.CAM_INI);

                if (File.Exists(iniPath))
                {
                    File.Delete(iniPath);
                }
                if (File.Exists(camparmPath))
                {
                    File.Delete(camparmPath);
                }

                App.RestartApp();
            }
        }
    }
}
