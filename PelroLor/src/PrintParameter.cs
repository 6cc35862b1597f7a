/*
 * Holds shared print settings: paper sizes in centimetres, page-range text, a page count and two
 * layout flags. It also converts centimetres to pixels at a given dpi and turns range text into a
 * sorted list of page numbers. The static constructor sets the defaults before any member is used,
 * so the "All" range and the seven paper sizes are in place from the start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace PelroLor
{
    public static class PrintParameter
    {
        const double cmPerInch = 2.54;

        /// <summary>
        /// Maps a paper name to width by height in centimetres; lookups use the default
        /// case-sensitive string comparer, so "a4" is not found.
        /// </summary>
        public static Dictionary<string, Size> paperType;
        static string printRange;
        public static int numOfPage;
        public static bool orderUpDown;
        public static bool directVertical;

        static PrintParameter()
        {
            printRange = "All";
            numOfPage = 1;
            orderUpDown = true;
            directVertical = true;
            paperType = new Dictionary<string, Size>();
            paperType.Add("A3", new Size(29.7, 42.0));
            paperType.Add("A4", new Size(21.0, 29.7));
            paperType.Add("A5", new Size(14.8, 21.0));
            paperType.Add("A6", new Size(10.5, 14.8));
            paperType.Add("B4", new Size(25.7, 36.4));
            paperType.Add("B5", new Size(18.2, 25.7));
            paperType.Add("Letter", new Size(21.6, 27.9));
        }

        public static double GetResolutionFromCm(double cm, double dpi)
        {
            // Inches times dots per inch; for example 21.0 cm at 96 dpi gives 21.0 * 96 / 2.54 ≈
            // 793.7 pixels.
            return cm * dpi / cmPerInch;
        }

        public static Size GetPaperResolution(double dpi, string typeName)
        {
            if (!paperType.ContainsKey(typeName))
            {
                // An unknown name returns WPF's Size.Empty instead of throwing, so callers must
                // check IsEmpty before using the size.
                return Size.Empty;
            }
            // Size is a struct, so scaling this copy leaves the centimetre entry in the dictionary
            // unchanged.
            Size size = paperType[typeName];
            size.Height = GetResolutionFromCm(size.Height, dpi);
            size.Width = GetResolutionFromCm(size.Width, dpi);
            return size;
        }

        public static string PrintRange
        {
            get { return printRange; }
            set { printRange = value; }
        }

        public static int[] GetNumOfPage()
        {
            List<int> pageList = new List<int>();
            // The literal "All" returns an empty array, as does text in which no item parses.
            if (PrintRange == "All")
            {
                return pageList.ToArray();
            }

            // Items are split on commas and duplicates are dropped; for example "3,1-4,x,2" yields
            // 3, then 1, 2 and 4, skips "x", ignores the repeated 2 and sorts to 1,2,3,4.
            var arStrRange = printRange.Split(',');
            foreach (var item in arStrRange)
            {
                if (item.Contains('-'))
                {
                    var range = item.Split('-');
                    // Text such as "1-2-3" has three parts and is skipped; a negative page like
                    // "-5" splits into an empty part that fails to convert and is skipped too.
                    if (range.Length != 2)
                        continue;
                    int iStart, iEnd;
                    try
                    {
                        // Convert.ToInt16 throws on non-numeric text or values outside
                        // -32768..32767, and the catch drops the whole item.
                        iStart = Convert.ToInt16(range[0]);
                        iEnd = Convert.ToInt16(range[1]);
                    }
                    catch
                    {
                        continue;
                    }

                    int n = iEnd - iStart;
                    // A reversed range such as "5-3" gives a negative n and adds nothing.
                    if (n >= 0)
                    {
                        for (int i = 0; i <= n; ++i)
                        {
                            if (!pageList.Contains(iStart + i))
                            {
                                pageList.Add(iStart + i);
                            }
                        }
                    }
                }
                else
                {
                    try
                    {
                        int iPage = Convert.ToInt16(item);
                        if (!pageList.Contains(iPage))
                        {
                            pageList.Add(iPage);
                        }

                    }
                    catch { }
                }
            }
            // Pages are kept in insertion order while parsing, so sorting here makes the result
            // ascending whatever order the ranges were typed in.
            pageList.Sort();
            return pageList.ToArray();
        }
    }
}
