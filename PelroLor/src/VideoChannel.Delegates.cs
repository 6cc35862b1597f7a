/*
 * Declares the callback signatures nested in VideoChannel. They cover grabbing a combined image,
 * handing images to a viewer and forwarding key presses, plus OCR, barcode, gallery-deletion and
 * image-listing requests by file name.
 */
using Microsoft.Win32;

using MODI;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

using Point = System.Windows.Point;
using Size = System.Drawing.Size;

namespace PelroLor
{
    /// <summary>
    /// VideoChannel.xaml 的互動邏輯
    /// </summary>
    public partial class VideoChannel : Window
    {
        public delegate System.Drawing.Image GrabAllImage(bool isVertical);
        public delegate void ToViewer(System.Drawing.Image image, bool serial, string path);
        /// <summary>
        /// Passes the receiving channel along with the key, and the Ctrl, Alt and Shift states as
        /// separate flags.
        /// </summary>
        public delegate void DelFormKeyDown(VideoChannel channel, Key key, bool ctrl, bool alt, bool shift);
        public delegate void DoOcr(string filename);
        public delegate void DoBarcode(PhotoData data, string filename);
        public delegate void DeleteGallery(string[] fileList);
        public delegate void ListImage(string[] filelist);
    }
}
