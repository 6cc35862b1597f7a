/*
 * Print dialog for a list of image files that previews one image at a time on a page sized like
 * the chosen paper, then prints the selected images one per sheet. Loading the window fills the
 * printer list. Choosing a printer fills the paper list and reads the printable margins, duplex
 * support and color support. Every change of paper, orientation or scaling recalculates the
 * preview through UpdateImage. PrintImage applies these settings to a PrintDocument and marks
 * pages from the range text, and pd_PrintPage draws each marked image and moves on to the next.
 * The chosen printer is kept in a static field so later dialogs start with it.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Media;

namespace PelroLor
{
    /// <summary>
    /// WinPrintDialog.xaml 的互動邏輯
    /// </summary>
    public partial class WinPrintDialog : Window
    {
        /// <summary>
        /// Static, so the printer picked in one dialog is preselected in the next; Window_Closing
        /// writes it.
        /// </summary>
        static String defultPrinterName;
        /// <summary>
        /// Index into filenames of the image pd_PrintPage draws next; PrintImage sets it to the
        /// first marked page.
        /// </summary>
        int currentPage;
        /// <summary>
        /// -1 means no page has been shown yet.
        /// </summary>
        int _selectPage = -1;
        int SelectedPage
        {
            get
            {
                return _selectPage;
            }
            set
            {
                _selectPage = value;
                // Shown to the user counting from 1, so index 0 is displayed as 1.
                if (_selectPage >= 0)
                {
                    textCurrentPage.Text = (_selectPage + 1).ToString();
                    SetImage(filenames[_selectPage]);
                }
            }
        }
        public System.Windows.Controls.Image[] images;
        public int intViewPage;

        private PrintProperty printSupport;
        private PrintDocument printDoc;
        private String[] filenames;
        /// <summary>
        /// One flag per file, true when that file is to be printed.
        /// </summary>
        private bool[] printPage;
        /// <summary>
        /// WPF measures in device-independent pixels, 96 per inch, while printer sizes come in
        /// hundredths of an inch, so printer values are scaled by dpi / 100.
        /// </summary>
        private double dpi = 96;

        public WinPrintDialog(String[] fileList)
        {
            App.LoadLanguage(this);
            InitializeComponent();

            this.filenames = fileList;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            textTotalPages.Text = String.Format("/{0}", filenames.Length);
            // Loads the first image before the printers are listed; the preview is fitted again
            // once a paper is chosen.
            SelectedPage = 0;
            // Attached before SelectedItem is set below, so that assignment runs
            // comboPrinter_SelectionChanged, which fills the paper list.
            comboPrinter.SelectionChanged += new SelectionChangedEventHandler(comboPrinter_SelectionChanged);

            printDoc = new PrintDocument();
            printSupport = new PrintProperty();

            // With no printers installed, the dialog is given a false result.
            if (PrinterSettings.InstalledPrinters.Count <= 0)
                this.DialogResult = false;

            foreach (String item in PrinterSettings.InstalledPrinters)
                comboPrinter.Items.Add(item);

            // Uses the system default printer when no earlier dialog has stored a choice.
            if (defultPrinterName != null)
                comboPrinter.SelectedItem = defultPrinterName;
            else
                comboPrinter.SelectedItem = printDoc.PrinterSettings.PrinterName;

            printDoc.PrintPage += new PrintPageEventHandler(pd_PrintPage);
            comboPage.SelectionChanged += new SelectionChangedEventHandler(combo_SelectionChanged);
            btnDirectionH.Checked += new RoutedEventHandler(radioButton_Checked);
            btnDirectionV.Checked += new RoutedEventHandler(radioButton_Checked);
            btnDirectionRL.Checked += new RoutedEventHandler(radioButton_Checked);
            btnDirectionUD.Checked += new RoutedEventHandler(radioButton_Checked);
            btnOriginalSize.Checked += new RoutedEventHandler(radioButton_Checked);

            btnResize.Checked += new RoutedEventHandler(radioButton_Checked);
            btnResize.Checked += new RoutedEventHandler(btnResize_Checked);
            btnResize.Unchecked += new RoutedEventHandler(btnResize_Unchecked);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // printDoc is created only in Window_Loaded.
            if (printDoc != null)
                defultPrinterName = printDoc.PrinterSettings.PrinterName;
        }

        private void comboPrinter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            printDoc.PrinterSettings.PrinterName = comboPrinter.SelectedItem.ToString();

            // The paper handler is detached while the list is cleared and refilled, so UpdateImage
            // does not run while no paper is selected.
            comboPaper.SelectionChanged -= combo_SelectionChanged;
            comboPaper.Items.Clear();
            foreach (PaperSize item in printDoc.PrinterSettings.PaperSizes)
            {
                var cbi = new ComboBoxItem();
                cbi.Content = item.PaperName;
                cbi.Tag = item;
                comboPaper.Items.Add(cbi);
                // A4 is preselected when the printer offers it; if not, the first paper is.
                if (item.PaperName == "A4")
                    comboPaper.SelectedItem = cbi;
            }
            // A printer without A4 gets its first paper; a printer with no papers is left with
            // nothing selected.
            if (comboPaper.SelectedItem == null && comboPaper.Items.Count > 0)
                comboPaper.SelectedIndex = 0;
            comboPaper.SelectionChanged += new SelectionChangedEventHandler(combo_SelectionChanged);

            RectangleF area = printDoc.PrinterSettings.DefaultPageSettings.PrintableArea;
            // Example: a printable width of 800 hundredths of an inch becomes 800 * 96 / 100 = 768
            // pixels.
            System.Windows.Size size = new System.Windows.Size(area.Width * dpi / 100, area.Height * dpi / 100);
            System.Windows.Point margin = new System.Windows.Point(area.X * dpi / 100, area.Y * dpi / 100);

            double temp;
            // Horizontal means landscape, so sizes and margins are swapped to make the longer side
            // run across; otherwise the longer side runs down.
            if (btnDirectionH.IsChecked.Value)
            {
                if (size.Width < size.Height)
                {
                    temp = size.Height;
                    size.Height = size.Width;
                    size.Width = temp;
                    temp = margin.Y;
                    margin.Y = margin.X;
                    margin.X = temp;
                }
            }
            else
            {
                if (size.Width > size.Height)
                {
                    temp = size.Height;
                    size.Height = size.Width;
                    size.Width = temp;
                    temp = margin.Y;
                    margin.Y = margin.X;
                    margin.X = temp;
                }
            }

            // The printable area's offset is used on both opposite sides, so the margins are
            // symmetric around the canvas.
            canvas.Margin = new Thickness(margin.X, margin.Y, margin.X, margin.Y);
            // Duplex can be chosen only on printers that support it, and then starts from the
            // printer's current setting.
            printSupport.duplexing = printDoc.PrinterSettings.CanDuplex;
            checkDuplex.IsEnabled = printSupport.duplexing;
            if (printSupport.duplexing)
                checkDuplex.IsChecked = printDoc.PrinterSettings.Duplex != Duplex.Simplex;
            // Color is offered only when the printer supports it; the starting choice follows the
            // document's default color setting.
            printSupport.color[0] = printDoc.PrinterSettings.SupportsColor;
            radioColor.IsEnabled = printSupport.color[0];
            if (printDoc.DefaultPageSettings.Color)
                radioColor.IsChecked = true;
            else
                radioGray.IsChecked = true;

            // The margins must be set first, because UpdateImage subtracts them from the page size
            // to size the canvas.
            UpdateImage();
        }

        private void radioButton_Checked(object sender, RoutedEventArgs e)
        {
            UpdateImage();
        }

        private void btnResize_Unchecked(object sender, RoutedEventArgs e)
        {
            panelResize.IsEnabled = false;
        }

        private void btnResize_Checked(object sender, RoutedEventArgs e)
        {
            panelResize.IsEnabled = true;
        }

        private void combo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateImage();
        }

        private void Window_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            PrintImage();
            this.DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void btnRange_Checked(object sender, RoutedEventArgs e)
        {
            textPage.IsEnabled = true;
        }

        private void btnRange_Unchecked(object sender, RoutedEventArgs e)
        {
            textPage.IsEnabled = false;
        }

        private void btnPagePre_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The press is handled and the mouse captured so the release comes back here; a shadow
            // depth of 0 shows the button pressed.
            e.Handled = true;
            btnPagePre.CaptureMouse();
            (btnPagePre.Effect as System.Windows.Media.Effects.DropShadowEffect).ShadowDepth = 0;
        }

        private void btnPagePre_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (btnPagePre.IsMouseCaptured)
            {
                // Stops at the first page.
                if (SelectedPage > 0)
                    SelectedPage--;
                btnPagePre.ReleaseMouseCapture();
                (btnPagePre.Effect as System.Windows.Media.Effects.DropShadowEffect).ShadowDepth = 1;
            }
        }

        private void btnPageNext_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Same pressed-button handling as the previous-page button.
            e.Handled = true;
            btnPageNext.CaptureMouse();
            (btnPageNext.Effect as System.Windows.Media.Effects.DropShadowEffect).ShadowDepth = 0;
        }

        private void btnPageNext_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (btnPageNext.IsMouseCaptured)
            {
                // Stops at the last file.
                if (SelectedPage < filenames.Length - 1)
                    SelectedPage++;
                btnPageNext.ReleaseMouseCapture();
                (btnPageNext.Effect as System.Windows.Media.Effects.DropShadowEffect).ShadowDepth = 1;
            }
        }

        private void SetImage(String path)
        {
            BitmapImage BI = new BitmapImage();
            BI.BeginInit();
            BI.UriSource = new Uri(path);
            // OnLoad reads the whole file during EndInit, so the file is not held open afterwards,
            // and IgnoreImageCache forces a fresh read of it.
            BI.CacheOption = BitmapCacheOption.OnLoad;
            BI.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
            BI.EndInit();
            BI.Freeze();

            img.Source = BI;
            img.Height = BI.Height;
            img.Width = BI.Width;

            // Fits the image inside the canvas while keeping its aspect ratio, checking width
            // first and then height. Example: 1600 x 1200 in a 700 x 1000 canvas becomes 700 x
            // 525, and the height check then changes nothing.
            if (img.Width > canvas.Width)
            {
                img.Height = img.Height / img.Width * canvas.Width;
                img.Width = canvas.Width;
            }
            if (img.Height > canvas.Height)
            {
                img.Width = img.Width / img.Height * canvas.Height;
                img.Height = canvas.Height;
            }
        }

        private void UpdateImage()
        {
            // Each paper item carries its PaperSize in Tag, set when the paper list was filled.
            PaperSize paperSize = (comboPaper.SelectedItem as ComboBoxItem).Tag as PaperSize;
            // Example: a paper of 827 x 1169 hundredths of an inch becomes about 794 x 1122
            // pixels.
            System.Windows.Size pageSize = new System.Windows.Size(paperSize.Width * dpi / 100, paperSize.Height * dpi / 100);
            double temp;
            // Orientation only swaps the sides, so the example above becomes about 1122 x 794 in
            // landscape.
            if (btnDirectionH.IsChecked.Value)
            {
                if (pageSize.Width < pageSize.Height)
                {
                    temp = pageSize.Height;
                    pageSize.Height = pageSize.Width;
                    pageSize.Width = temp;
                }
            }
            else
            {
                if (pageSize.Width > pageSize.Height)
                {
                    temp = pageSize.Height;
                    pageSize.Height = pageSize.Width;
                    pageSize.Width = temp;
                }
            }


            // border shows the whole sheet; canvas is the sheet minus the printable margins.
            border.Height = pageSize.Height;
            border.Width = pageSize.Width;
            canvas.Height = pageSize.Height - canvas.Margin.Top - canvas.Margin.Bottom;
            canvas.Width = pageSize.Width - canvas.Margin.Left - canvas.Margin.Right;

            // Fitting restarts from the bitmap's own size, so a larger page can enlarge the
            // preview again, up to the bitmap's natural size.
            img.Height = img.Source.Height;
            img.Width = img.Source.Width;

            if (img.Width > canvas.Width)
            {
                img.Height = img.Height / img.Width * canvas.Width;
                img.Width = canvas.Width;
            }
            if (img.Height > canvas.Height)
            {
                img.Width = img.Width / img.Height * canvas.Height;
                img.Height = canvas.Height;
            }
        }

        private void PrintImage()
        {
            ComboBoxItem item = comboPaper.SelectedItem as ComboBoxItem;
            // These go to DefaultPageSettings, which every printed page starts from.
            printDoc.DefaultPageSettings.PaperSize = item.Tag as PaperSize;
            printDoc.DefaultPageSettings.Landscape = btnDirectionH.IsChecked.Value;

            if (printSupport.duplexing)
                printDoc.PrinterSettings.Duplex = checkDuplex.IsChecked.Value ? Duplex.Horizontal : Duplex.Simplex;
            printDoc.DefaultPageSettings.Color = radioColor.IsChecked.Value;

            // A fresh array each time, one flag per file, all false to begin with.
            printPage = new bool[filenames.Length];
            if (btnRangeAll.IsChecked.Value)
            {
                for (int i = 0; i < printPage.Length; i++)
                    printPage[i] = true;
            }
            else
            {
                String[] parts;
                String[] items;
                // The page text is split on spaces and commas, and each piece is a page number
                // counted from 1 or an inclusive range such as 2-4. Example: with 4 files, "1-2, 4
                // 7" marks indexes 0, 1 and 3; 7 is past the list and is ignored.
                parts = textPage.Text.Split(' ', ',');
                foreach (String part in parts)
                {
                    if (part == String.Empty)
                        continue;
                    if (part.Contains('-'))
                    {
                        // Only the first two pieces are used, so 1-2-3 reads as 1-2, and a
                        // reversed range such as 4-2 marks nothing.
                        items = part.Split('-');
                        if (items.Length >= 2)
                        {
                            // Text that is not a number, or that lies outside the Int16 range,
                            // throws here and the whole piece is skipped.
                            try
                            {
                                Int16 lef = Convert.ToInt16(items[0]);
                                Int16 rit = Convert.ToInt16(items[1]);
                                for (int j = lef; j <= rit; j++)
                                    if (j <= printPage.Length && j > 0)
                                        printPage[j - 1] = true;
                            }
                            catch { }
                        }
                    }
                    else
                    {
                        // A bad single number is skipped in the same way.
                        try
                        {
                            Int16 page = Convert.ToInt16(part);
                            if (page <= printPage.Length && page > 0)
                                printPage[page - 1] = true;
                        }
                        catch { }
                    }
                }
            }

            // Finds the first marked page; if no page is marked, nothing is printed.
            currentPage = -1;
            for (int i = 0; i < printPage.Length; i++)
            {
                if (printPage[i])
                {
                    currentPage = i;
                    break;
                }
            }
            if (currentPage < 0)
                return;
            try
            {
                // Print raises PrintPage once per sheet until a handler sets HasMorePages to
                // false.
                printDoc.Print();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString(), "列印失敗");
            }
        }

        private void pd_PrintPage(object sender, PrintPageEventArgs e)
        {
            // This rectangle and the size below are both in hundredths of an inch, the default
            // unit for printer graphics.
            RectangleF rect = e.Graphics.VisibleClipBounds;
            System.Drawing.Image img = System.Drawing.Image.FromFile(filenames[currentPage]);
            // Pixels divided by the image's DPI give inches, and times 100 give hundredths.
            // Example: 3000 x 2400 pixels at 300 DPI is 1000 x 800, which a 780-wide area shrinks
            // to 780 x 624.
            SizeF size = new SizeF(img.Width / img.HorizontalResolution * 100, img.Height / img.VerticalResolution * 100);
            if (size.Width > rect.Width)
            {
                size.Height = size.Height / size.Width * rect.Width;
                size.Width = rect.Width;
            }
            if (size.Height > rect.Height)
            {
                size.Width = size.Width / size.Height * rect.Height;
                size.Height = rect.Height;
            }

            // Drawn from the top-left corner of the graphics area, not centered.
            RectangleF drawRect = new RectangleF(new PointF(0, 0), size);
            try
            {
                // A failed draw is reported, and the job still moves on to the next page.
                e.Graphics.DrawImage(img, drawRect);
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message);
            }
            // Disposing releases the image file that Image.FromFile keeps open.
            img.Dispose();

            // Searches past the page just printed for the next marked one; when none is left, the
            // job ends.
            currentPage++;
            bool hasPage = false;
            for (int i = currentPage; i < printPage.Length; i++)
            {
                if (printPage[i])
                {
                    hasPage = true;
                    currentPage = i;
                    break;
                }
            }
            e.HasMorePages = hasPage;
        }
    }
}
