/*
 * Window that fills its text fields from an array of image details read by position: width,
 * height, horizontal and vertical DPI, depth, name, format, directory, creation date, modification
 * date and file size.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace PelroLor
{
    /// <summary>
    /// WinPhotoDetail.xaml 的互動邏輯
    /// </summary>
    public partial class WinPhotoDetail : Window
    {
        public WinPhotoDetail(String[] values)
        {
            // With fewer than 11 values the constructor returns before InitializeComponent.
            if (values.Length < 11)
                return;
            InitializeComponent();
            textWidth.Text = values[0];
            textHeight.Text = values[1];
            textHorDPI.Text = values[2];
            textVerDPI.Text = values[3];
            textDepth.Text = values[4];
            textName.Text = values[5];
            textFormat.Text = values[6];
            textDirectory.Text = values[7];
            textCreateDate.Text = values[8];
            textModifyDate.Text = values[9];
            textFileSize.Text = values[10];
        }
    }
}
