/*
 * Exposes native screen-capture entry points from CatchScreen.dll, and converts between
 * System.Drawing images and OLE picture objects. InitializeCatchScreen returns an IntPtr, and the
 * start, stop and release calls each take an IntPtr hScreen handle of that kind.
 */
namespace PelroLor {
    using System;
    using System.Collections.Concurrent;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using System.Windows.Media;

    /// <summary>
    /// CatchScreen
    /// </summary>
    public class CatchScreen
    {
        [DllImport("CatchScreen.dll", EntryPoint = "InitializeCatchScreen")]
        public static extern IntPtr InitializeCatchScreen();
        [DllImport("CatchScreen.dll", EntryPoint = "StartCaptureScreen")]
        public static extern void StartCaptureScreen(IntPtr hScreen, int frameRate, string filename);
        [DllImport("CatchScreen.dll", EntryPoint = "StopCaptureScreen")]
        public static extern void StopCaptureScreen(IntPtr hScreen);
        [DllImport("CatchScreen.dll", EntryPoint = "ReleaseCatchScreen")]
        public static extern void ReleaseCatchScreen(IntPtr hScreen);
    }

    /// <summary>
    /// Derives from AxHost so that AxHost's protected static converters GetIPictureDispFromPicture
    /// and GetPictureFromIPicture can be called. The private constructor keeps instances from being
    /// made.
    /// </summary>
    internal class AxHostConverter : System.Windows.Forms.AxHost
    {
        private AxHostConverter() : base("") { }

        public static stdole.IPictureDisp ImageToPictureDisp(System.Drawing.Image image)
        {
            return (stdole.IPictureDisp)System.Windows.Forms.AxHost.GetIPictureDispFromPicture(image);
        }

        public static System.Drawing.Image PictureDispToImage(stdole.IPictureDisp pictureDisp)
        {
            return System.Windows.Forms.AxHost.GetPictureFromIPicture(pictureDisp);
        }
    }
}
