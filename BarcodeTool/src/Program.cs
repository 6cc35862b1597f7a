/*
 * Command-line entry point that scans the image file named by the first argument and prints each
 * decoded barcode string on its own line.
 */
using System;

namespace BarcodeTool
{
    class Program
    {
        static void Main(string[] args)
        {
            // With no arguments, the program exits without creating a reader and without printing
            // anything.
            if (args.Length > 0)
            {
                string ImagePath = args[0];
                BarcodeR Barcode = new BarcodeR();
                int Count = Barcode.ScanBarcodeFromFile(ImagePath);
                for (int loop = 0; loop < Count; loop++)
                {
                    Console.WriteLine(Barcode.GetBarcodeString(loop));
                }
            }
        }
    }
}
