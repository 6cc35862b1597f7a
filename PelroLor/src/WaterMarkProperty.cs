using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace PelroLor
{
    /// <summary>
    /// Settings of the text watermark drawn on grabbed images; edited by WinWatermark. An empty
    /// TextContent means no watermark.
    /// </summary>
    public class WaterMarkProperty
    {
        /// <summary>
        /// Placeholders in TextContent that ParseContent replaces with the time of the grab.
        /// </summary>
        internal const string DATE = "{date}";
        internal const string TIME = "{time}";

        public WaterMarkProperty()
        {
            TextContent = string.Empty;
            FontFamilyValue = SystemFonts.MessageFontFamily;
            TextSize = 32;
            IsBold = false;
            IsItalic = false;
            HorAlignment = HorizontalAlignment.Right;
            VerAlignment = VerticalAlignment.Bottom;
            // In image pixels; the margins are not scaled with the text size.
            TextMargin = new Thickness(20);
            TextColor = Colors.White;
            Opacity = 0.5;
        }

        public string TextContent { get; set; }

        public FontFamily FontFamilyValue { get; set; }

        /// <summary>
        /// Font size in device-independent units; the grab multiplies it by the screen scale.
        /// </summary>
        public double TextSize { get; set; }

        public bool IsBold { get; set; }

        public bool IsItalic { get; set; }

        /// <summary>
        /// Left, Center or Right; Left (and Stretch) place the text at TextMargin.Left.
        /// </summary>
        public HorizontalAlignment HorAlignment { get; set; }

        /// <summary>
        /// Top, Center or Bottom; Top (and Stretch) place the text at TextMargin.Top.
        /// </summary>
        public VerticalAlignment VerAlignment { get; set; }

        /// <summary>
        /// Distance from the image edge the text is aligned to; Center ignores it.
        /// </summary>
        public Thickness TextMargin { get; set; }

        /// <summary>
        /// Text colour without opacity; see GetColorWithOpacity.
        /// </summary>
        public Color TextColor { get; set; }

        /// <summary>
        /// 0 (invisible) to 1 (opaque).
        /// </summary>
        public double Opacity { get; set; }

        /// <summary>
        /// The text to draw: TextContent with {date} and {time} replaced by the current date
        /// (yyyy/MM/dd) and time (HH:mm:ss).
        /// </summary>
        public string ParseContent()
        {
            DateTime now = DateTime.Now;
            return TextContent.Replace(DATE, now.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture))
                              .Replace(TIME, now.ToString("HH:mm:ss", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// TextColor with Opacity as its alpha, e.g. white at 0.5 gives #80FFFFFF.
        /// </summary>
        public Color GetColorWithOpacity()
        {
            return Color.FromArgb((byte)Math.Round(Opacity * 255), TextColor.R, TextColor.G, TextColor.B);
        }
    }
}
