/*
 * Converts between GDI+ images and WPF bitmaps, merges images, saves them in a chosen format and
 * depth, and wraps native routines for PDF building and deskewing. The GDI+ SaveImage turns the
 * image into a frozen BitmapSource for the Bmp, Png, Jpeg, Gif and Tiff branches and passes it to
 * WPF encoders; other formats are saved by GDI+. Merging places images side by side or top to
 * bottom on a new canvas, using GDI+ drawing or a WPF DrawingVisual. The PDF and deskew helpers
 * fix page size, paths and parameters, then pass file names to the native calls.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Media.Imaging;

namespace PelroLor
{
    class ImageTool
    {
        /// <summary>
        /// Bitmap.GetHbitmap creates a GDI object that the garbage collector does not free, so
        /// CreateBitmapSource96FromBitmap releases it through this call.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);
        /// <summary>
        /// Jpeg2PDF uses these entry points in order: jpeg2pdf_jpegsize for the page size,
        /// jpeg2pdf_create for a handle, jpeg2pdf_insert per file, then jpeg2pdf_close with the
        /// output path and metadata.
        /// </summary>
        [DllImport("jpeg2pdf.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr jpeg2pdf_create(double pageWidth, double pageHeight, double pageMargins);
        [DllImport("jpeg2pdf.dll", CharSet = CharSet.Unicode)]
        public static extern bool jpeg2pdf_close(IntPtr hPdf, String szPdfFile, String szTitle, String szAuthor, String szKeyword, String szSubject, String szCreator);
        [DllImport("jpeg2pdf.dll", CharSet = CharSet.Unicode)]
        public static extern bool jpeg2pdf_insert(IntPtr hPdf, String szJpegFile);
        [DllImport("jpeg2pdf.dll", CharSet = CharSet.Unicode)]
        public static extern bool jpeg2pdf_jpegsize(String szJpegFile, out int width, out int height, out double dpiX, out double dpiY);
        [DllImport("ImTool.dll", CharSet = CharSet.Unicode)]
        public static extern bool RemoveFinger(string szInFile, string szOutFile, float x, float y, float w, float h, int color, int binValue, int minArea, bool binarize, float quality);
        [DllImport("ImTool.dll", CharSet = CharSet.Unicode)]
        public static extern int HoughDeskewF(string srcFile, string dstFile,
        bool bGrayscale, int nMergeDist,
        int nLargeSize, int nSmallSize,
        int nDownSize, int nGaussKernel, int nDilateKernel,
        int nReservX, int nReservY,
        int nCannyLow, int nCannyHigh
         , float nExclL
         , float nExclT
         , float nExclR
         , float nExclB
         );
        [DllImport("ImTool.dll", CharSet = CharSet.Unicode)]
        public static extern int CalcFovF(string fileName, out float fovX, out float fovY, bool binarize, float quality);

        [DllImport("ImTool.dll")]
        public static extern int CalcFovF(byte[] data, int width, int height, int channels, int step, out float fovX, out float fovY);
        /// <summary>
        /// DrawingImage를 BitmapSource로 변환
        /// </summary>
        public static BitmapSource CreateBitmapSourceFromBitmap(System.Drawing.Image dImg)
        {
            // Working on a new Bitmap leaves dImg untouched, so this copy can be locked and
            // disposed here.
            System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(dImg);
            float rx = dImg.HorizontalResolution;
            float ry = dImg.VerticalResolution;
            bmp.SetResolution(rx, ry);
            System.Drawing.Imaging.BitmapData data = bmp.LockBits(new System.Drawing.Rectangle(0, 0, bmp.Width, bmp.Height), System.Drawing.Imaging.ImageLockMode.ReadOnly, bmp.PixelFormat);
            // BitmapSource.Create copies the buffer, whose length is Stride times height, so the
            // bits can be unlocked and the copy disposed right after. ConvertPixelFormat maps only
            // three GDI+ formats and returns a default PixelFormat value for any other.
            BitmapSource bmpSrc = System.Windows.Media.Imaging.BitmapSource.Create(bmp.Width, bmp.Height, rx, ry, ConvertPixelFormat(bmp.PixelFormat), null, data.Scan0, data.Stride * bmp.Height, data.Stride);
            bmp.UnlockBits(data);
            bmp.Dispose();
            // Freezing makes the result read-only and usable from threads other than the one that
            // built it.
            bmpSrc.Freeze();
            return bmpSrc;
        }
        public static BitmapSource CreateBitmapSource96FromBitmap(System.Drawing.Image dImg)
        {
            System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(dImg);
            float rx = dImg.HorizontalResolution;
            float ry = dImg.VerticalResolution;
            bmp.SetResolution(rx, ry);

            // GetHbitmap allocates a GDI bitmap. It is deleted only after the BitmapSource built
            // from it has been created and frozen.
            IntPtr imgPtr = bmp.GetHbitmap();
            var bmpSrc = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(imgPtr, IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            bmpSrc.Freeze();
            bmp.Dispose();
            DeleteObject(imgPtr);
            return bmpSrc;
        }
        /// <summary>
        /// BitmapImage로 이미지 로드
        /// </summary>
        public static BitmapImage LoadImage(string filename)
        {
            BitmapImage image = new BitmapImage();
            image.BeginInit();
            image.UriSource = new Uri(filename);
            // OnLoad decodes the whole file during EndInit and then releases it, so the file can
            // be overwritten or deleted while the image is in use. IgnoreImageCache makes a second
            // load of the same path read the file again. A relative filename makes new Uri throw
            // UriFormatException.
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
            image.EndInit();
            return image;
        }
        /// <summary>
        /// Image 합치기
        /// </summary>
        public static void MergeImage(System.Drawing.Image[] imageArray, bool isHor)
        {
            // The result reaches the caller by overwriting imageArray[0]. The old first image is
            // not disposed here, so a caller that must free it keeps its own reference, as the
            // file-name overload does. An empty array throws at imageArray[0].
            if (isHor)
            {
                int nHeight = imageArray[0].Height;
                int Width = 0;
                foreach (var img in imageArray)
                {
                    // Example: widths 100 and 200 with heights 50 and 80 give a 300 by 80 canvas.
                    // The second image starts at x = 100, and the 30 rows below the first image
                    // keep the new bitmap's initial pixels.
                    Width += img.Width;

                    if (img.Height > nHeight)
                        nHeight = img.Height;
                }

                System.Drawing.Bitmap imgMerge = new System.Drawing.Bitmap(Width, nHeight);
                // The canvas takes the first image's resolution, so DrawImage at a Point draws
                // images of that same resolution one pixel per pixel.
                imgMerge.SetResolution(imageArray[0].HorizontalResolution, imageArray[0].VerticalResolution);

                System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(imgMerge);
                System.Drawing.Point ptStart = new System.Drawing.Point(0, 0);

                foreach (System.Drawing.Image img in imageArray)
                {
                    g.DrawImage(img, ptStart);
                    ptStart.X += img.Width;
                }

                imageArray[0] = imgMerge;
                g.Dispose();
            }
            else
            {
                int nHeight = 0;
                // The vertical case mirrors the horizontal one: heights add up, the widest image
                // sets the width, and each image is drawn below the previous one at x = 0.
                int Width = imageArray[0].Width;
                foreach (var img in imageArray)
                {
                    nHeight += img.Height;

                    if (img.Width > Width)
                        Width = img.Width;
                }

                System.Drawing.Bitmap imgMerge = new System.Drawing.Bitmap(Width, nHeight);
                imgMerge.SetResolution(imageArray[0].HorizontalResolution, imageArray[0].VerticalResolution);

                System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(imgMerge);
                System.Drawing.Point ptStart = new System.Drawing.Point(0, 0);

                foreach (System.Drawing.Image img in imageArray)
                {
                    g.DrawImage(img, ptStart);
                    ptStart.Y += img.Height;
                }

                imageArray[0] = imgMerge;
                g.Dispose();
            }
        }
        /// <summary>
        /// Image Filename으로 Image 합치기
        /// </summary>
        public static System.Drawing.Image MergeImage(string[] fileNames, bool isHor)
        {
            // The loaded images are disposed once merged, which frees their files; the merged
            // result is returned, and the caller disposes it.
            System.Drawing.Image[] imageArray = new System.Drawing.Image[fileNames.Length];
            for (int i = 0; i < imageArray.Length; i++)
                imageArray[i] = System.Drawing.Image.FromFile(fileNames[i]);

            // MergeImage replaces imageArray[0] with the merged bitmap, so this reference is the
            // only way to dispose the first loaded image.
            System.Drawing.Image first = imageArray[0];
            MergeImage(imageArray, isHor);
            first.Dispose();
            for (int i = 1; i < imageArray.Length; i++)
                imageArray[i].Dispose();
            return imageArray[0];
        }

        public static BitmapSource MergeImage(BitmapSource img1, BitmapSource img2, bool isVertical, System.Windows.Media.Brush brush)
        {
            System.Windows.Size resSize;
            resSize = new System.Windows.Size();
            // Sizes come from pixel counts. Stacking takes the wider width and the summed height;
            // side by side takes the summed width and the taller height.
            if (isVertical)
            {
                resSize.Width = (img1.PixelWidth > img2.PixelWidth) ? img1.PixelWidth : img2.PixelWidth;
                resSize.Height = img1.PixelHeight + img2.PixelHeight;
            }
            else
            {
                resSize.Width = img1.PixelWidth + img2.PixelWidth;
                resSize.Height = (img1.PixelHeight > img2.PixelHeight) ? img1.PixelHeight : img2.PixelHeight;
            }

            // for rendering
            // with drawingVisual/drawingContext,you can draw anything
            System.Windows.Media.DrawingVisual drawingVisual = new System.Windows.Media.DrawingVisual();

            // drawingContext to draw in drawingVisual
            using (System.Windows.Media.DrawingContext dc = drawingVisual.RenderOpen())
            {
                // The brush fills the whole canvas first, so any area that neither image covers
                // shows the brush.
                dc.DrawRectangle(
                    brush,
                    null,
                    new System.Windows.Rect(new System.Windows.Point(), resSize));
                // Each image is placed in units equal to its pixel counts. With the 96 DPI render
                // target, one unit is one pixel, so each image is drawn at its pixel size whatever
                // its own DPI.
                dc.DrawImage(
                    img1,
                    new System.Windows.Rect(
                    new System.Windows.Point(0, 0),
                    new System.Windows.Size(img1.PixelWidth, img1.PixelHeight)));

                if (isVertical)
                {
                    // Example: img1 at 100 by 50 stacked with img2 at 80 by 70 gives a 100 by 120
                    // result. img2 starts at y = 50, and the 20-pixel strip to its right shows the
                    // brush.
                    dc.DrawImage(
                        img2,
                        new System.Windows.Rect(
                        new System.Windows.Point(0, img1.PixelHeight),
                        new System.Windows.Size(img2.PixelWidth, img2.PixelHeight)));
                }
                else
                {
                    dc.DrawImage(
                        img2,
                        new System.Windows.Rect(
                        new System.Windows.Point(img1.PixelWidth, 0),
                        new System.Windows.Size(img2.PixelWidth, img2.PixelHeight)));
                }
            }

            // creates a new RenderTargetBitmap based on info from a DrawingVisual
            System.Windows.Media.Imaging.RenderTargetBitmap resBitmap = new System.Windows.Media.Imaging.RenderTargetBitmap((int)resSize.Width, (int)resSize.Height, 96, 96, System.Windows.Media.PixelFormats.Default);
            resBitmap.Render(drawingVisual);

            // make bitmapFrame from RenderTargetBitmap to return
            System.Windows.Media.Imaging.BitmapSource resImg = BitmapFrame.Create(resBitmap);
            resImg.Freeze();
            return resImg;
        }


        /// <summary>
        /// Bitmap의 PixelFormat에 맞게 BitmapSource의 PixelFormat 변환
        /// </summary>
        public static System.Windows.Media.PixelFormat ConvertPixelFormat(System.Drawing.Imaging.PixelFormat sourceFormat)
        {
            // Any format outside the three cases returns this default value unchanged.
            System.Windows.Media.PixelFormat pixelFormats = new System.Windows.Media.PixelFormat();

            switch (sourceFormat)
            {
                case System.Drawing.Imaging.PixelFormat.Format24bppRgb:
                    pixelFormats = System.Windows.Media.PixelFormats.Bgr24;
                    break;
                case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
                    pixelFormats = System.Windows.Media.PixelFormats.Bgra32;
                    break;
                case System.Drawing.Imaging.PixelFormat.Format32bppRgb:
                    pixelFormats = System.Windows.Media.PixelFormats.Bgr32;
                    break;
            }
            return pixelFormats;
        }
        /// <summary>
        /// 타입별 인코더 추출
        /// </summary>
        public static System.Drawing.Imaging.ImageCodecInfo GetEncoderInfo(String mimeType)
        {
            int j;
            System.Drawing.Imaging.ImageCodecInfo[] encoders;
            encoders = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();
            for (j = 0; j < encoders.Length; ++j)
            {
                // The MIME type must match exactly, including case, as in "image/jpeg". Null is
                // returned when no encoder has it.
                if (encoders[j].MimeType == mimeType)
                    return encoders[j];
            }
            return null;
        }
        public static System.Drawing.Imaging.ImageCodecInfo GetEncoder(System.Drawing.Imaging.ImageFormat format)
        {


            // The search runs over the installed decoders, comparing each FormatID with the
            // format's Guid, and returns null when none matches.
            System.Drawing.Imaging.ImageCodecInfo[] codecs = System.Drawing.Imaging.ImageCodecInfo.GetImageDecoders();


            foreach (System.Drawing.Imaging.ImageCodecInfo codec in codecs)
            {
                if (codec.FormatID == format.Guid)
                {
                    return codec;
                }
            }
            return null;
        }
        /// <summary>
        /// Image 저장(이미지형식, 색상깊이)
        /// </summary>
        public static void SaveImage(System.Drawing.Image img, string filename, System.Drawing.Imaging.ImageFormat imgFormat, int depth, int jpgQuality)
        {
            //====시작 : System.Windows.Media.Imaging 이용
            switch (imgFormat.ToString())
            {
                // ImageFormat.ToString gives names such as "Bmp" or "Jpeg" for the built-in
                // formats. Those five names pick a WPF encoder; any other format goes to the
                // default branch.
                case "Bmp":
                    BitmapSource bSource = CreateBitmapSourceFromBitmap(img);
                    BmpBitmapEncoder bbeSaver = new BmpBitmapEncoder();

                    FormatConvertedBitmap fcbitmap_bmp = new FormatConvertedBitmap();
                    fcbitmap_bmp.BeginInit();
                    fcbitmap_bmp.Source = bSource;
                    // Depth picks the saved pixel format. 1 gives black and white, 8 gives 8-bit
                    // gray, and any other value, 24 and 32 included, gives 24-bit BGR with no
                    // alpha.
                    switch (depth)
                    {
                        case 1:
                            fcbitmap_bmp.DestinationFormat = System.Windows.Media.PixelFormats.BlackWhite;
                            break;
                        case 8:
                            fcbitmap_bmp.DestinationFormat = System.Windows.Media.PixelFormats.Gray8;
                            break;
                        default:
                            fcbitmap_bmp.DestinationFormat = System.Windows.Media.PixelFormats.Bgr24;
                            break;
                    }
                    fcbitmap_bmp.EndInit();
                    using (System.IO.FileStream bSaver = new FileStream(filename, FileMode.Create))
                    {
                        bbeSaver.Frames.Add(BitmapFrame.Create(fcbitmap_bmp));
                        bbeSaver.Save(bSaver);
                    }
                    break;

                case "Png":
                    BitmapSource bmsource = CreateBitmapSourceFromBitmap(img);
                    PngBitmapEncoder pbeSaver = new PngBitmapEncoder();
                    FormatConvertedBitmap fcbitmap_png = new FormatConvertedBitmap();
                    fcbitmap_png.BeginInit();
                    fcbitmap_png.Source = bmsource;
                    switch (depth)
                    {
                        case 1:
                            fcbitmap_png.DestinationFormat = System.Windows.Media.PixelFormats.BlackWhite;
                            break;
                        case 8:
                            fcbitmap_png.DestinationFormat = System.Windows.Media.PixelFormats.Gray8;
                            break;
                        default:
                            fcbitmap_png.DestinationFormat = System.Windows.Media.PixelFormats.Bgr24;
                            break;
                    }
                    fcbitmap_png.EndInit();
                    using (System.IO.FileStream pSaver = new FileStream(filename, FileMode.Create))
                    {
                        pbeSaver.Frames.Add(BitmapFrame.Create(fcbitmap_png));
                        pbeSaver.Save(pSaver);
                    }
                    break;

                case "Jpeg":
                    BitmapSource jbsource = CreateBitmapSourceFromBitmap(img);
                    JpegBitmapEncoder jbeSaver = new JpegBitmapEncoder();
                    // QualityLevel accepts 1 to 100. A jpgQuality outside that range throws here,
                    // before the file is opened.
                    jbeSaver.QualityLevel = jpgQuality;

                    using (System.IO.FileStream jSaver = new FileStream(filename, FileMode.Create))
                    {
                        jbeSaver.Frames.Add(BitmapFrame.Create(jbsource));
                        jbeSaver.Save(jSaver);
                    }
                    break;

                case "Gif":
                    // GIF, like JPEG, is saved from the converted source without using depth.
                    BitmapSource gbsource = CreateBitmapSourceFromBitmap(img);
                    GifBitmapEncoder gbeSaver = new GifBitmapEncoder();
                    using (System.IO.FileStream gSaver = new FileStream(filename, FileMode.Create))
                    {
                        gbeSaver.Frames.Add(BitmapFrame.Create(gbsource));
                        gbeSaver.Save(gSaver);
                    }
                    break;

                case "Tiff":
                    BitmapSource tbsource = CreateBitmapSourceFromBitmap(img);
                    TiffBitmapEncoder tbeSaver = new TiffBitmapEncoder();
                    FormatConvertedBitmap fcbitmap_tif = new FormatConvertedBitmap();
                    fcbitmap_tif.BeginInit();
                    fcbitmap_tif.Source = tbsource;
                    switch (depth)
                    {
                        case 1:
                            fcbitmap_tif.DestinationFormat = System.Windows.Media.PixelFormats.BlackWhite;
                            break;
                        case 8:
                            fcbitmap_tif.DestinationFormat = System.Windows.Media.PixelFormats.Gray8;
                            break;
                        default:
                            fcbitmap_tif.DestinationFormat = System.Windows.Media.PixelFormats.Bgr24;
                            break;
                    }
                    fcbitmap_tif.EndInit();
                    using (System.IO.FileStream tSaver = new FileStream(filename, FileMode.Create))
                    {
                        tbeSaver.Frames.Add(BitmapFrame.Create(fcbitmap_tif));
                        tbeSaver.Save(tSaver);
                    }
                    break;

                default:
                    // Formats without a WPF branch are saved by GDI+ with the given ImageFormat.
                    img.Save(filename, imgFormat);
                    break;
            }
            //====종료 : System.Windows.Media.Imaging 이용
        }

        public static void SaveImage(BitmapSource image, string filename, string format, int jpgQuality)
        {
            using (System.IO.FileStream stream = new System.IO.FileStream(filename, System.IO.FileMode.Create))
            {
                BitmapEncoder encoder;
                // format is matched as a lower-case extension with its leading dot. ".jpg",
                // ".jpeg" and any unmatched value, such as ".PNG" or ".tif", fall to the JPEG
                // default.
                switch (format)
                {
                    case ".bmp":
                        encoder = new BmpBitmapEncoder();
                        FormatConvertedBitmap fcbitmap_bmp = new FormatConvertedBitmap();
                        fcbitmap_bmp.BeginInit();
                        fcbitmap_bmp.Source = image;
                        // BMP output is always converted to 24-bit BGR, so any alpha is dropped.
                        // This case saves and returns inside the using block, and the stream is
                        // still closed.
                        fcbitmap_bmp.DestinationFormat = System.Windows.Media.PixelFormats.Bgr24;
                        fcbitmap_bmp.EndInit();
                        encoder.Frames.Add(BitmapFrame.Create(fcbitmap_bmp));
                        encoder.Save(stream);
                        return;

                    case ".png":
                        encoder = new PngBitmapEncoder();
                        break;
                    case ".tiff":
                        encoder = new TiffBitmapEncoder();
                        break;
                    case ".gif":
                        encoder = new GifBitmapEncoder();
                        break;
                    default:
                        encoder = new JpegBitmapEncoder();
                        (encoder as JpegBitmapEncoder).QualityLevel = jpgQuality;
                        break;
                }
                encoder.Frames.Add(BitmapFrame.Create(image));
                encoder.Save(stream);
            }
        }

        public static void Jpeg2PDF(string filePDF, string[] filename)
        {
            if (filename.Length <= 0)
                return;

            int iWidth, iHeight;
            double dbpx, dbpy;
            jpeg2pdf_jpegsize(filename[0], out iWidth, out iHeight, out dbpx, out dbpy);

            // The page size is the first file's pixel count divided by its dots per inch. For
            // example, 2480 by 3508 pixels at 300 DPI gives about 8.27 by 11.69.
            double dbWidth = iWidth / dbpx;
            double dbHeight = iHeight / dbpy;

            // The swap keeps the page portrait: a first image of 3508 by 2480 at 300 DPI still
            // gives 8.27 wide and 11.69 high. The handle is created once with this size and zero
            // margins, whatever the sizes of later files.
            if (dbWidth > dbHeight)
            {
                double dbExchange = dbWidth;
                dbWidth = dbHeight;
                dbHeight = dbExchange;
            }

            IntPtr handle = jpeg2pdf_create(dbWidth, dbHeight, 0);

            foreach (var item in filename)
            {
                // Names that do not exist are skipped silently, so the PDF can hold fewer images
                // than the array has names.
                if (File.Exists(item))
                    jpeg2pdf_insert(handle, item);
            }

            // The PDF is written to filePDF with empty title, author, keyword, subject and creator
            // strings.
            jpeg2pdf_close(handle, filePDF, "", "", "", "", "");
        }

        public static string HoughDeskew(string srcName)
        {
            // Output always goes to the same DeskewTempFolder under the system temp path, using
            // method 0. Files from earlier runs are not removed. The native return code is
            // discarded and the folder path is returned.
            string tempFolder = System.IO.Path.GetTempPath();
            tempFolder = System.IO.Path.Combine(tempFolder, "DeskewTempFolder");
            HoughDeskew(srcName, tempFolder, 0);
            return tempFolder;
        }

        public static int HoughDeskew(string srcName,string dstName,int method)
        {
            if (!Directory.Exists(dstName))
                Directory.CreateDirectory(dstName);

            // The destination is the folder, a backslash and a fixed name pattern, followed by the
            // source's extension; for srcName "scan.jpg" the text ends in ".jpg".
            string dstFile = dstName + "\\P|%03d+1|" + Path.GetExtension(srcName);
            int nRet = 0;

            // method 1 selects one fixed argument set and every other value selects the other.
            // Both pass the same paths and set the last four float arguments to 0.
            switch(method)
            {
                case 1:
                    nRet = HoughDeskewF(srcName, dstFile, false, 0, 0, 20000, 2, 0, 2, 10, 10, 50, 200, 0, 0, 0, 0);
                    break;
                default:
                    nRet = HoughDeskewF(srcName, dstFile, false, 0, 0, 20000, 0, 0, 0, 10, 10, 0, 0, 0, 0, 0, 0);
                    break;
            }

            return nRet;
        }
    }
}
