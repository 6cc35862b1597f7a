// Stand-in for the interop types of the MODI OCR COM server (Microsoft Office Document Imaging),
// which PelroLor's ModiTool.cs and VideoChannel.ProcessingOptions.cs use. No OCR engine is rebuilt here:
// a document opens an image file and knows its pixel size, and recognition finds no words.
// Only the members that PelroLor calls are declared, and only the languages it names.
using System.Collections;
using System.Collections.Generic;

namespace MODI
{
    public enum MiLANGUAGES
    {
        miLANG_ENGLISH = 9,
        miLANG_SYSDEFAULT = 2048,
        miLANG_CHINESE_SIMPLIFIED = 2052,
        miLANG_CHINESE_TRADITIONAL = 1028
    }

    public interface IMiRect
    {
        int Left { get; }
        int Top { get; }
        int Right { get; }
        int Bottom { get; }
    }

    public interface IMiRects : IEnumerable
    {
        IMiRect this[int index] { get; }
    }

    public class Word
    {
        public IMiRects Rects { get; internal set; }
        public string Text { get; internal set; }
        public int RegionId { get; internal set; }
        public int LineId { get; internal set; }
    }

    public class Words
    {
        private readonly List<Word> items = new List<Word>();
        public int Count { get { return items.Count; } }
        public Word this[int index] { get { return items[index]; } }
    }

    public class Layout
    {
        public string Text { get; internal set; } = string.Empty;
        public Words Words { get; } = new Words();
    }

    public class Image
    {
        public Layout Layout { get; private set; } = new Layout();
        public int PixelWidth { get; internal set; }
        public int PixelHeight { get; internal set; }

        /// <summary>
        /// Recognition without an engine: the layout is reset and finds no words.
        /// </summary>
        public void OCR(MiLANGUAGES LangId, bool OCROrientImage, bool OCRStraightenImage)
        {
            Layout = new Layout();
        }
    }

    public class Images
    {
        private readonly List<Image> items = new List<Image>();
        public Image this[int index] { get { return items[index]; } }
        internal void Add(Image image) { items.Add(image); }
        internal void Clear() { items.Clear(); }
    }

    public class Document
    {
        public Images Images { get; } = new Images();

        /// <summary>
        /// Opens an image file as a one-page document; its pixel size is read from the file.
        /// </summary>
        public void Create(string FileOpen)
        {
            using (System.Drawing.Image bitmap = System.Drawing.Image.FromFile(FileOpen))
            {
                Images.Add(new Image { PixelWidth = bitmap.Width, PixelHeight = bitmap.Height });
            }
        }

        public void Close(bool SaveCall)
        {
            Images.Clear();
        }
    }
}
