namespace PelroLor
{
    /// <summary>
    /// What the selected printer supports; WinPrintDialog fills it from PrinterSettings each time
    /// a printer is chosen and enables the duplex and colour controls from it.
    /// </summary>
    public class PrintProperty
    {
        /// <summary>
        /// True when the printer can print on both sides.
        /// </summary>
        public bool duplexing;

        /// <summary>
        /// [0] is true when the printer can print in colour.
        /// </summary>
        public bool[] color;

        public PrintProperty()
        {
            duplexing = false;
            color = new bool[1];
        }
    }
}
