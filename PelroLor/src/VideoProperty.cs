/*
 * Holds one camera's settings: device identity, colour depth, JPEG quality, rotation, zoom and
 * pan, source frame size, a crop rectangle in 0..1 units, a mask, and the field of view in
 * centimetres. Field of view, frame size and dpi are linked by dpi = pixels / cm * 2.54; SetFOV
 * recomputes dpi from the first two, and GetResolution goes back from dpi to pixels. The two
 * GetSrc overloads move a normalized rectangle between unrotated and rotated frame coordinates in
 * opposite directions. Quality and zoom setters clamp their input into fixed ranges.
 */
using System;
using System.Windows;

namespace PelroLor
{
    public class VideoProperty
    {
        /// <summary>
        /// WinSelectCam stores the name of one of these values as text in the camera configuration.
        /// </summary>
        public enum DeviceType
        {
            NICapUSB,
            DirectShow,
            SelectDirectShow
        }

        public int pipes;
        public string camType;
        public string vID;
        public string pID;
        public string deviceName;

        public byte fitMode;
        public int camIndex;
        public int lightDX_DebugMode;
        public int colorMode;
        private int jpgQuality;
        public int dpiMode;
        public int resIndex;
        public double rotateAngle;
        public int grabInterval;
        public DeviceType deviceType;

        public double dpi;       
        public double srcDpi;
        public Size fov;

        public Point[] pointsPerspective = new Point[4];

        private double scale;// image zoom
        private double shiftX;// image move horizontal
        private double shiftY;// image move vertical
        /// <summary>
        /// Frame size in source pixels; SetVideoSize sets only Width and Height.
        /// </summary>
        private Rect videoSrc;// video size(width, height), based on original pixel
        /// <summary>
        /// Crop in fractions of the frame; the default 0,0,1,1 covers the whole frame.
        /// </summary>
        private Rect rcSrc; // crop range

        private Rect mask;

        public VideoProperty()
        {
            fitMode = 1;
            camIndex = 0;
            // Videoenum.ColorMode values are compared with this int in Depth, which maps them to
            // bits per pixel.
            colorMode = Videoenum.ColorMode.Color;
            dpiMode = 0;
            grabInterval = 1;
            rotateAngle = 0;
            mask = new Rect(0, 0, 0, 0);
            videoSrc = new Rect(0, 0, 0, 0);
            rcSrc = new Rect(0, 0, 1, 1);
            jpgQuality = 70;
            pipes = 0;
            scale = 1;
            shiftX = 0;
            shiftY = 0;
            deviceType = DeviceType.NICapUSB;
            // Default field of view is 29.7 by 21 cm, paired with 96 dpi below.
            fov = new Size(29.7, 21);
            dpi = 96;
            lightDX_DebugMode = 0;
            deviceName = string.Empty;
            camType = "0";
            vID = "0";
            pID = "0";
            resIndex = 0;
        }

        public int Depth
        {
            get {
                // Bits per pixel for the colour mode; any unrecognised mode falls back to 24.
                switch (colorMode)
                {
                    case Videoenum.ColorMode.Color:
                        return 24;
                    case Videoenum.ColorMode.Monochrome:
                        return 8;
                    case Videoenum.ColorMode.Binary:
                        return 1;
                    default:
                        return 24;
                }
            }
        }

        public int JpgQuality
        {
            get { return jpgQuality; }
            set
            {
                // Clamped to 1..100; for example 0 becomes 1 and 150 becomes 100.
                if (value < 1)
                    jpgQuality = 1;
                else if (value > 100)
                    jpgQuality = 100;
                else
                    jpgQuality = value;
            }
        }
        public double Scale
        {
            get { return scale; }
            set
            {
                // Zoom is held between 1 and 5, so values below 1 cannot shrink the image.
                if (value < 1)
                    scale = 1;
                else if (value > 5)
                    scale = 5;
                else
                    scale = value;
            }
        }

        public double ShiftX
        {
            get { return shiftX; }
            set
            {
                shiftX = value;
            }
        }
        public double ShiftY
        {
            get { return shiftY; }
            set
            {
                shiftY = value;
            }
        }

        public Rect VideoSrc
        {
            get { return videoSrc; }
            set
            {
                videoSrc = value;
            }
        }
        /// <summary>
        /// Takes height before width.
        /// </summary>
        public void SetVideoSize(double height, double width)
        {
            videoSrc.Width = width;
            videoSrc.Height = height;
        }
        public double GetVideoSrcRatioHW()
        {
            // With a zero width the double division gives infinity, or NaN when the height is zero
            // too.
            return (videoSrc.Height / videoSrc.Width);
        }

        public Rect RcSrc
        {
            get { return rcSrc; }
            set { rcSrc = value; }
        }

        /// <summary>
        /// Converts edges to position and size; Rect's Width and Height setters throw if right is
        /// less than left or bottom less than top.
        /// </summary>
        public void SetRcSrc(double left, double top, double right, double bottom)
        {
            rcSrc.X = left;
            rcSrc.Y = top;
            rcSrc.Width = right - left;
            rcSrc.Height = bottom - top;
        }

        public Rect GetSrc()
        {
            Rect rcRnd = RcSrc;
            // The angle is truncated to int and only exactly 90, 180 and 270 change the rectangle;
            // any other value, such as 45 or -90, returns it unchanged.
            switch ((int)rotateAngle)
            {
                // Example: a crop at 0.1,0.2 of size 0.3 by 0.4 has right 0.4 and bottom 0.6, so
                // it becomes X 0.4, Y 0.1, width 0.4, height 0.3.
                case 90:
                    rcRnd.Width = RcSrc.Height;
                    rcRnd.Height = RcSrc.Width;
                    rcRnd.Y = RcSrc.Left;
                    rcRnd.X = 1 - RcSrc.Bottom;
                    break;
                case 180:
                    rcRnd.Y = 1 - RcSrc.Bottom;
                    rcRnd.X = 1 - RcSrc.Right;
                    break;
                case 270:
                    rcRnd.Width = RcSrc.Height;
                    rcRnd.Height = RcSrc.Width;
                    rcRnd.Y = 1 - RcSrc.Right;
                    rcRnd.X = RcSrc.Top;
                    break;
            }

            return rcRnd;
        }

        public Rect GetSrc(Rect inRect)
        {
            Rect rcRnd = inRect;
            switch ((int)rotateAngle)
            {
                // Its 90 case uses the other overload's 270 formulas, so running a rectangle
                // through both overloads at the same angle returns it unchanged.
                case 90:
                    rcRnd.Width = inRect.Height;
                    rcRnd.Height = inRect.Width;
                    rcRnd.Y = 1 - inRect.Right;
                    rcRnd.X = inRect.Top;
                    break;
                case 180:
                    rcRnd.Y = 1 - inRect.Bottom;
                    rcRnd.X = 1 - inRect.Right;
                    break;
                case 270:
                    rcRnd.Width = inRect.Height;
                    rcRnd.Height = inRect.Width;
                    rcRnd.Y = inRect.Left;
                    rcRnd.X = 1 - inRect.Bottom;
                    break;
            }
            return rcRnd;
        }

        public Rect Mask
        {
            get { return mask; }
            set { mask = value; }
        }

        public bool HasMask
        {
            get
            {
                // Only a mask of exactly 1 by 1 reports no mask; the constructor's 0 by 0 mask
                // reports true.
                if (mask.Width == 1 && mask.Height == 1)
                    return false;
                else
                    return true;
            }
        }

        /// <summary>
        /// The y argument is not read; height comes from the frame's aspect ratio. Example: a
        /// 1920x1080 frame with x = 30 gives 16.875 cm, dpi 162.56 rounded to 163, then a field of
        /// 29.92 by 16.83 cm recomputed from that rounded dpi.
        /// </summary>
        public void SetFOV(double x, double y)
        {
            fov.Width = x;
            fov.Height = x * GetVideoSrcRatioHW();
            SetFOV();
            fov.Width = videoSrc.Width / dpi * 2.54;
            fov.Height = videoSrc.Height / dpi * 2.54;
        }

        public void SetFOV()
        {
            // A zero field of view leaves dpi and srcDpi unchanged.
            if (fov.Height != 0 && fov.Width != 0)
            {
                double dpix = videoSrc.Width / fov.Width * 2.54;
                double dpiy = videoSrc.Height / fov.Height * 2.54;
                // Taking the smaller of the two axis densities keeps the whole field of view
                // inside the frame.
                dpi = dpix < dpiy ? dpix : dpiy;
                dpi = Math.Round(dpi);
                srcDpi = dpi;
            }
        }

        public Size GetResolution()
        {
            // Rounds back to pixels; at dpi 163 a 29.92 cm width gives 163 * 29.92 / 2.54 ≈ 1920.
            return new Size { Width = Math.Round(Math.Floor(dpi) * fov.Width / 2.54), Height = Math.Round(Math.Floor(dpi) * fov.Height / 2.54) };
        }
    }
}
