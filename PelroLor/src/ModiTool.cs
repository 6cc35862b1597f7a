/*
 * Runs OCR on the first image of a file and turns the words it finds into text lines. DoOcr fills
 * the public, index-aligned word arrays and the image width and height; ParseResult needs those
 * fields, so it must run after DoOcr on the same instance, and it returns a ModiResult. The static
 * mLang is the language every instance passes to OCR. The static hasModi records that a MODI
 * document could be created, so later calls skip that check. CreateOcrLanguage fills a combo box
 * with the language choices.
 */
using MODI;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace PelroLor
{
    public class ModiTool
    {
        public static MiLANGUAGES mLang;
        /// <summary>
        /// Set true only after a MODI.Document was created once; it stays false if the first check
        /// throws.
        /// </summary>
        public static bool hasModi;
        public int numOfText;
        public string contentText, filename;
        /// <summary>
        /// One bounding box per word, in the same order as wordText, wordReigon and wordLine; after
        /// DoOcr each has numOfText entries.
        /// </summary>
        public Int32Rect[] wordRect;
        public string[] wordText;
        public int[] wordReigon, wordLine;
        /// <summary>
        /// Pixel size of the OCR'd image; ParseResult sizes its per-pixel map from these, so they
        /// must be set before it runs.
        /// </summary>
        public int width, height;
        public bool autoWrap = true;

        static ModiTool()
        {
            hasModi = false;
            mLang = MiLANGUAGES.miLANG_ENGLISH;
        }
        public ModiTool(string value)
        {
            filename = value;
        }

        /// <summary>
        /// Returns the union of all rectangles as left, top, width and height. It reads index 0
        /// first, so mRects must not be empty. Example: rects (10,5)-(20,15) and (18,2)-(30,12)
        /// give left 10, top 2, right 30, bottom 15, so the result is Int32Rect(10, 2, 20, 13).
        /// </summary>
        public static Int32Rect GetRegion(IMiRects mRects)
        {
            int left = mRects[0].Left;
            int top = mRects[0].Top;
            int right = mRects[0].Right;
            int bottom = mRects[0].Bottom;

            // The first rectangle is visited again here; the strict comparisons leave the seeded
            // bounds unchanged by it.
            foreach (IMiRect mRect in mRects)
            {
                left = (mRect.Left < left) ? mRect.Left : left;
                top = (mRect.Top < top) ? mRect.Top : top;
                right = (mRect.Right > right) ? mRect.Right : right;
                bottom = (mRect.Bottom > bottom) ? mRect.Bottom : bottom;
            }
            return new Int32Rect(left, top, right - left, bottom - top);
        }

        /// <summary>
        /// Runs OCR on the file.
        /// </summary>
        /// <returns>
        /// 0 = completed, no text found
        /// 1 = completed, text found
        /// 2 = failed, MODI is not available or OCR failed
        /// 3 = failed, OCR reported a bad language
        /// </returns>
        public byte DoOcr()
        {
            // Creates a throwaway document to check that MODI can be created at all; any exception
            // there yields result 2.
            if (!hasModi)
            {
                try
                {
                    new MODI.Document();
                }
                catch
                {
                    return 2;
                }
            }
            hasModi = true;
            MODI.Document mDoc = new MODI.Document();
            MODI.Image mImage;
            try
            {
                // Only the first image of the loaded file is read; later pages are ignored.
                mDoc.Create(filename);
                mImage = mDoc.Images[0];
            }
            catch
            {
                return 2;
            }
            try
            {
                // MODI's OCR takes the language, then whether to orient the image and whether to
                // straighten it; both are enabled here.
                mImage.OCR(mLang, true, true);
            }
            catch (System.Exception e)
            {
                mDoc.Close(false);
                // A bad language is told apart from other failures only by this exact message
                // text.
                if (e.Message.Equals("OCR: bad language"))
                    return 3;
                else
                    return 2;
            }
            numOfText = mImage.Layout.Words.Count;
            contentText = mImage.Layout.Text;
            width = mImage.PixelWidth;
            height = mImage.PixelHeight;
            // Empty arrays, not null, are stored when nothing is found. ParseResult still returns
            // null for this case because it checks numOfText.
            if (numOfText == 0)
            {
                wordRect = new Int32Rect[0];
                wordText = new string[0];
                wordReigon = new int[0];
                wordLine = new int[0];
                return 0;
            }
            wordRect = new Int32Rect[numOfText];
            wordText = new string[numOfText];
            wordReigon = new int[numOfText];
            wordLine = new int[numOfText];
            // Word i's box, text, region id and line id all go into slot i, which keeps the four
            // arrays aligned.
            for (int i = 0; i < numOfText; i++)
            {
                Word mWord = mImage.Layout.Words[i];
                wordRect[i] = GetRegion(mWord.Rects);
                wordText[i] = mWord.Text;
                wordReigon[i] = mWord.RegionId;
                wordLine[i] = mWord.LineId;
            }
            mDoc.Close(false);
            return 1;
        }

        /// <summary>
        /// Adds one item per MiLANGUAGES value except miLANG_SYSDEFAULT, sorted by enum name. The
        /// item matching App.lang is preselected: zh-CN maps to simplified Chinese and zh-TW to
        /// traditional Chinese, and anything else maps to English.
        /// </summary>
        public static void CreateOcrLanguage(System.Windows.Controls.ComboBox cb)
        {
            List<string> langs = new List<string>();
            foreach (MiLANGUAGES language in Enum.GetValues(typeof(MiLANGUAGES)))
            {
                if (language != MiLANGUAGES.miLANG_SYSDEFAULT)
                {
                    langs.Add(language.ToString());
                }
            }
            langs.Sort();

            string lang = MiLANGUAGES.miLANG_ENGLISH.ToString();
            int defaultIndex = 0;
            switch (App.lang)
            {
                case "zh-CN": lang = MiLANGUAGES.miLANG_CHINESE_SIMPLIFIED.ToString(); break;
                case "zh-TW": lang = MiLANGUAGES.miLANG_CHINESE_TRADITIONAL.ToString(); break;
            }

            foreach (string language in langs)
            {
                string[] parts = language.Split('_');
                // Drops the prefix before the first underscore and joins at most the next two
                // parts with a hyphen. Example: "miLANG_CHINESE_SIMPLIFIED" becomes
                // "CHINESE-SIMPLIFIED", which is displayed as "Chinese-simplified", and
                // "miLANG_ENGLISH" becomes "English".
                string name = (parts.Length > 2) ? string.Format("{0}-{1}", parts[1], parts[2]) : parts[1];
                var sb = new StringBuilder(name.Length);
                // Keeps the first character as it is and lowercases the rest.
                sb.Append(name[0]);
                for (int i = 1; i < name.Length; i++)
                {
                    sb.Append(char.ToLower(name[i]));
                }
                ListBoxItem cbi = new ListBoxItem();
                cbi.Content = sb.ToString();
                // The full enum name is kept in Tag, while Content holds only the display form.
                cbi.Tag = language;
                cb.Items.Add(cbi);
                // defaultIndex changes only on a match, so with no match the first sorted item
                // stays selected.
                if (language == lang)
                    defaultIndex = cb.Items.IndexOf(cbi);
            }
            cb.SelectedIndex = (defaultIndex >= 0) ? defaultIndex : 0;
        }

        /// <summary>
        /// Marks every pixel with the word that covers it, then scans rows from top to bottom. Each
        /// run of rows that contains word pixels becomes one line band, and each word joins the
        /// band in which it is first met. Within a line, words are then ordered by X, the line's
        /// bounding box is grown around them and their text is joined. Returns null when there are
        /// no words.
        /// </summary>
        public ModiResult ParseResult()
        {
            Int32Rect[] textRect = wordRect;
            int numOfText = this.numOfText;
            if (textRect == null || numOfText <= 0)
                return null;
            ModiResult result = new ModiResult();

            // Each cell holds the word index plus 1, or 0 for no word. Where words overlap, the
            // higher index wins, so a word covered entirely by later ones is never seen in the
            // scan.
            int[,] verify = new int[width, height];  //size is width & height 
            for (int index = 0; index < numOfText; index++)
            {
                Int32Rect region = textRect[index];
                // Both loops stop at the image edge, so parts of a box outside width or height are
                // clipped.
                for (int yy = region.Y; yy < region.Y + region.Height && yy < height; yy++)
                {
                    for (int xx = region.X; xx < region.X + region.Width && xx < width; xx++)
                    {
                        verify[xx, yy] = index + 1;
                    }
                }
            }
            List<Point> linePoints = new List<Point>();
            // startFlat is true while inside a band. startPoint holds row numbers, not a position:
            // X is the band's first row and Y the row after its last.
            bool startFlat = false;
            Point startPoint = new Point();
            // Counts the rows the current band has grown past its first row, because it is
            // incremented only on rows that still contain words.
            int spaceCount = 0;
            int lineCount = 1;
            int countAverageTextHeight = 0;
            double averageTextHeight = 0;
            bool[] inList = new bool[numOfText];
            // Holds a 1-based line number per word; 0 means the word was never reached.
            int[] lineIndex = new int[numOfText];
            for (int indexHeight = 0; indexHeight < height; indexHeight++)
            {
                bool haveWord = false;
                int wordIndex = 0;
                for (int indexWidth = 0; indexWidth < width; indexWidth++)
                {
                    if (verify[indexWidth, indexHeight] > 0)
                    {
                        wordIndex = verify[indexWidth, indexHeight] - 1;
                        if (!inList[wordIndex])
                        {
                            // a gap wider than the average text height ends the current line
                            if (spaceCount!=0 && countAverageTextHeight != 0 && spaceCount > averageTextHeight / countAverageTextHeight
                                && textRect[wordIndex].Height + spaceCount > 2* averageTextHeight / countAverageTextHeight )
                            {
                                // The band is closed at this row and the word stays unlisted. On
                                // the next row spaceCount is 0, so the word opens the next band.
                                // Example: with an average height of 20 and a band already 25 rows
                                // deep, a new word of height 20 gives 25 > 20 and 45 > 40, so it
                                // splits off.
                                haveWord = false;
                                break;
                            }
                            inList[wordIndex] = true;
                            lineIndex[wordIndex] = lineCount;
                            averageTextHeight += textRect[wordIndex].Height;
                            countAverageTextHeight++;
                        }
                        haveWord = true;
                    }
                }
                if (startFlat == false && haveWord != false)
                {
                    startPoint.X = indexHeight;
                    startFlat = true;
                }
                else if (startFlat == true && haveWord == false)
                {
                    // The running height sum and count restart for every band, so the split test
                    // uses only the current line's words.
                    spaceCount = 0;
                    averageTextHeight = 0;
                    countAverageTextHeight = 0;
                    startPoint.Y = indexHeight;
                    lineCount++;
                    linePoints.Add(startPoint);
                    startFlat = false;
                }
                else if (startFlat == true)
                {
                    spaceCount++;
                }
            }
            // A band still open at the bottom edge is closed at height.
            if(startFlat)
            {
                startPoint.Y = height;
                linePoints.Add(startPoint);
                lineCount++;
            }
            result.lineIndex = lineIndex;
            // lineCount starts at 1 and grows once per closed band, so this equals the number of
            // bands.
            result.numOfLine = lineCount - 1;
            Rect[] lineRect = new Rect[result.numOfLine];
            string[] lineContent = new string[result.numOfLine];
            List<int>[] lines = new List<int>[result.numOfLine];
            List<string>[] lineWords = new List<string>[result.numOfLine];
            Point[] sPoints = new Point[result.numOfLine];
            Point[] ePoints = new Point[result.numOfLine];
            for (int index = 0; index < result.numOfLine; index++)
            {
                // Starting at the far corner and at the origin lets the first word's min and max
                // replace these values.
                sPoints[index] = new Point(width, height);
                ePoints[index] = new Point();
                lines[index] = new List<int>();
                lineWords[index] = new List<string>();
            }
            for (int index = 0; index < numOfText; index++)
            {
                if (lineIndex[index] > 0)
                {
                    int nowLine = lineIndex[index] - 1;
                    string text = wordText[index];
                    if (lines[nowLine].Count == 0)
                    {
                        lineWords[nowLine].Add(text);
                        lines[nowLine].Add(index);
                    }
                    else
                    {
                        // Walks the line from its right end and inserts after the last word with a
                        // smaller X; with none, the word goes to the front. Example: existing X
                        // values [10, 50] and a new X of 30 give addIndex 1, so the order becomes
                        // [10, 30, 50]. An equal X is placed before the word it equals.
                        int addIndex = 0;
                        for (int indexLine = lines[nowLine].Count - 1; indexLine >= 0; indexLine--)
                        {
                            int nowIndex = lines[nowLine][indexLine];
                            if (textRect[index].X > textRect[nowIndex].X)
                            {
                                addIndex = indexLine + 1;
                                break;
                            }
                        }
                        lineWords[nowLine].Insert(addIndex, text);
                        lines[nowLine].Insert(addIndex, index);
                    }
                    if (textRect[index].X < sPoints[nowLine].X)
                    {
                        sPoints[nowLine].X = textRect[index].X;
                    }
                    if (textRect[index].Y < sPoints[nowLine].Y)
                    {
                        sPoints[nowLine].Y = textRect[index].Y;
                    }
                    if (textRect[index].X + textRect[index].Width > ePoints[nowLine].X)
                    {
                        ePoints[nowLine].X = textRect[index].X + textRect[index].Width;
                    }
                    if (textRect[index].Y + textRect[index].Height > ePoints[nowLine].Y)
                    {
                        ePoints[nowLine].Y = textRect[index].Y + textRect[index].Height;
                    }
                }
            }
            for (int i = 0; i < result.numOfLine; i++)
            {
                StringBuilder sb = new StringBuilder();
                for (int index = 0; index < lineWords[i].Count; index++)
                {
                    // A space goes before every word but the first only when its first
                    // character does not encode to two bytes in BIG5, so Chinese characters run
                    // on without gaps.
                    if (index > 0 &&
                        Encoding.GetEncoding("BIG5").GetBytes(lineWords[i][index].Substring(0, 1)).Length != 2)
                    {
                        sb.Append(" ");
                    }
                    sb.Append(lineWords[i][index]);
                }
                lineContent[i] = sb.ToString();
                // Builds the line box from the smallest top-left and largest bottom-right corners
                // among its words.
                lineRect[i] = new Rect(sPoints[i], ePoints[i]);
            }
            result.lineContent = lineContent;
            result.lineRect = lineRect;
            double totalHeight = 0;
            foreach (Int32Rect region in textRect)
            {
                totalHeight += region.Height;
            }
            // The average uses every word's height, including words that were never assigned a
            // line.
            result.avergeTextHeight = (numOfText != 0) ? totalHeight / numOfText : 0;
            result.textRect = textRect;
            return result;
        }
    }
    /// <summary>
    /// Holds ParseResult's output. lineRect and lineContent are indexed by line number minus 1,
    /// lineIndex maps each word to its 1-based line, and textRect is the same array as the tool's
    /// wordRect.
    /// </summary>
    public class ModiResult
    {
        public int numOfLine;
        public double avergeTextHeight;
        public Rect[] lineRect;
        public Int32Rect[] textRect;
        public string[] lineContent;
        public int[] lineIndex;
    }
}
