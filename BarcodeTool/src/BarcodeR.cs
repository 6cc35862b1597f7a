/*
 * Wraps a native barcode reader in an object that owns one reader handle. The constructor creates
 * the handle and the finalizer releases it. Every public getter and setter passes that handle to a
 * matching DllImport entry, so all settings and scan results live inside the native reader, not in
 * managed fields. The usual order is: construct the object, which registers a code, sets skew
 * tolerance and enables twelve symbologies; then change any settings; then call
 * ScanBarcodeFromFile or ScanBarcodeFromHandle. After that, results are read back by index. Two
 * helper methods turn the numeric type and direction codes into display text.
 */
using System;
using System.Runtime.InteropServices;

namespace BarcodeTool
{
    /// <summary>
    /// The handle is freed only in the finalizer. The native reader and its last scan results
    /// therefore stay allocated until the garbage collector finalizes the instance.
    /// </summary>
    internal class BarcodeR
    {
        /// <summary>
        /// Symbology codes that GetBarcodeTypeStr matches by value. The values are not contiguous
        /// (0 to 8, then 12, 15, 43 and 46), so they cannot be used as array indexes. Any code not
        /// listed falls through to the same "UNKNOWN" text as code 0.
        /// </summary>
        public const int _UNKNOWN = 0;
        public const int _CODABAR = 1;
        public const int _CODE11 = 2;
        public const int _CODE128 = 3;
        public const int _CODE25_INTERLEAVED = 4;
        public const int _CODE25_INDUSTRIAL = 5;
        public const int _CODE39 = 6;
        public const int _CODE39_EXTENDED = 7;
        public const int _CODE93 = 8;
        /// <summary>
        /// The UPCA and UPCE values are larger than the EAN values declared after them. Matching is
        /// always by value, so the declaration order has no effect.
        /// </summary>
        public const int _UPCA = 43;
        public const int _UPCE = 46;
        public const int _EAN13 = 12;
        public const int _EAN8 = 15;

        /// <summary>
        /// Each direction value is a single bit (1, 2, 4, 8). GetBarcodeDirectionStr matches only
        /// these exact values, so a combined value such as 0x0005 prints as "Unknown Direction".
        /// </summary>
        public const int _LEFT2RIGHT = 0x0001;
        public const int _RIGHT2LEFT = 0x0002;
        public const int _TOP2BOTTOM = 0x0004;
        public const int _BOTTOM2TOP = 0x0008;

        /// <summary>
        /// Three checksum modes, numbered 0 to 2. Nothing else in this class refers to them.
        /// </summary>
        public const int _NO_CHECKSUM = 0;
        public const int _CHECKSUM_AND_HIDE = 1;
        public const int _CHECKSUM_AND_SHOW = 2;


        // DLL 함수 호출을 위한 임석변수
        private IntPtr m_hReader;

        /// <summary>
        /// Native options come in Get/Set pairs that take the handle. Int options take and return
        /// int. Bool options use the default bool marshalling, which is a 4-byte Win32 BOOL.
        /// </summary>
        [DllImport("BarcodeR.dll")]
        private static extern int fGetThresholdLevel(IntPtr hReader);
        [DllImport("BarcodeR.dll")]
        private static extern int fSetThresholdLevel(IntPtr hReader, int NewValue);
        [DllImport("BarcodeR.dll")]
        private static extern int fGetScanDirection(IntPtr hReader);
        [DllImport("BarcodeR.dll")]
        private static extern int fSetScanDirection(IntPtr hReader, int NewValue);
        [DllImport("BarcodeR.dll")]
        private static extern int fGetScanInterval(IntPtr hReader);
        [DllImport("BarcodeR.dll")]
        private static extern int fSetScanInterval(IntPtr hReader, int NewValue);
        [DllImport("BarcodeR.dll")]
        private static extern int fGetMinMatching(IntPtr hReader);
        [DllImport("BarcodeR.dll")]
        private static extern int fSetMinMatching(IntPtr hReader, int NewValue);
        [DllImport("BarcodeR.dll")]
        private static extern int fGetPrefMatching(IntPtr hReader);
        [DllImport("BarcodeR.dll")]
        private static extern int fSetPrefMatching(IntPtr hReader, int NewValue);
        [DllImport("BarcodeR.dll")]
        private static extern int fGetMinSeparation(IntPtr hReader);
        [DllImport("BarcodeR.dll")]
        private static extern int fSetMinSeparation(IntPtr hReader, int NewValue);
        [DllImport("BarcodeR.dll")]
        private static extern int fGetMinSpaceWidth(IntPtr hReader);
        [DllImport("BarcodeR.dll")]
        private static extern int fSetMinSpaceWidth(IntPtr hReader, int NewValue);
        [DllImport("BarcodeR.dll")]
        private static extern int fGetQuietZoneSize(IntPtr hReader);
        [DllImport("BarcodeR.dll")]
        private static extern int fSetQuietZoneSize(IntPtr hReader, int NewValue);
        [DllImport("BarcodeR.dll")]
        private static extern int fGetSkewTolerance(IntPtr hReader);
        [DllImport("BarcodeR.dll")]
        private static extern int fSetSkewTolerance(IntPtr hReader, int NewValue);
        [DllImport("BarcodeR.dll")]
        private static extern int fGetMaxLength(IntPtr hReader);
        [DllImport("BarcodeR.dll")]
        private static extern int fSetMaxLength(IntPtr hReader, int NewValue);
        [DllImport("BarcodeR.dll")]
        private static extern int fGetMinLength(IntPtr hReader);
        [DllImport("BarcodeR.dll")]
        private static extern int fSetMinLength(IntPtr hReader, int NewValue);
        [DllImport("BarcodeR.dll")]
        private static extern int fGetScanPageNo(IntPtr hReader);
        [DllImport("BarcodeR.dll")]
        private static extern int fSetScanPageNo(IntPtr hReader, int NewValue);
        /// <summary>
        /// From here to the checksum pairs, each option is a bool flag. The setters return a bool,
        /// not an int status.
        /// </summary>
        [DllImport("BarcodeR.dll")]
        private static extern bool fGetMedianFilter(IntPtr hReader);
        [DllImport("BarcodeR.dll")]
        private static extern bool fSetMedianFilter(IntPtr hReader, bool NewValue);
        [DllImport("BarcodeR.dll")]
        private static extern bool fGetOverSampling(IntPtr hReader);
        [DllImport("BarcodeR.dll")]
        private static extern bool fSetOverSampling(IntPtr hReader, bool NewValue);
        [DllImport("BarcodeR.dll")]
        private static extern bool fGetMultipleRead(IntPtr hReader);
        [DllImport("BarcodeR.dll")]
        private static extern bool fSetMultipleRead(IntPtr hReader, bool NewValue);
        [DllImport("BarcodeR.dll")]
        private static extern bool fGetOnlyNumeric(IntPtr hReader);
        [DllImport("BarcodeR.dll")]
        private static extern bool fSetOnlyNumeric(IntPtr hReader, bool NewValue);
        [DllImport("BarcodeR.dll")]
        private static extern bool fGetAllowDuplicateValues(IntPtr hReader);
        [DllImport("BarcodeR.dll")]
        private static extern bool fSetAllowDuplicateValues(IntPtr hReader, bool NewValue);
        [DllImport("BarcodeR.dll")]
        private static extern bool fGetReadCodabar(IntPtr hReader);
        [DllImport("BarcodeR.dll")]
        private static extern bool fSetReadCodabar(IntPtr hReader, bool NewValue);
        [DllImport("BarcodeR.dll")]
        private static extern bool fGetReadCode11(IntPtr hReader);
        [DllImport("BarcodeR.dll")]
        private static extern bool fSetReadCode11(IntPtr hReader, bool NewValue);
        [DllImport("BarcodeR.dll")]
        private static extern bool fGetReadCode128(IntPtr hReader);
        [DllImport("BarcodeR.dll")]
        private static extern bool fSetReadCode128(IntPtr hReader, bool NewValue);
        [DllImport("BarcodeR.dll")]
        private static extern bool fGetReadCode25Interleaved(IntPtr hReader);
        [DllImport("BarcodeR.dll")]
        private static extern bool fSetReadCode25Interleaved(IntPtr hReader, bool NewValue);
        [DllImport("BarcodeR.dll")]
        private static extern bool fGetReadCode25Industrial(IntPtr hReader);
        [DllImport("BarcodeR.dll")]
        private static extern bool fSetReadCode25Industrial(IntPtr hReader, bool NewValue);
        [DllImport("BarcodeR.dll")]
        private static extern bool fGetReadCode39(IntPtr hReader);
        [DllImport("BarcodeR.dll")]
        private static extern bool fSetReadCode39(IntPtr hReader, bool NewValue);
        [DllImport("BarcodeR.dll")]
        private static extern bool fGetReadCode39Extended(IntPtr hReader);
        [DllImport("BarcodeR.dll")]
        private static extern bool fSetReadCode39Extended(IntPtr hReader, bool NewValue);
        [DllImport("BarcodeR.dll")]
        private static extern bool fGetReadCode93(IntPtr hReader);
        [DllImport("BarcodeR.dll")]
        private static extern bool fSetReadCode93(IntPtr hReader, bool NewValue);
        [DllImport("BarcodeR.dll")]
        private static extern bool fGetReadEAN13(IntPtr hReader);
        [DllImport("BarcodeR.dll")]
        private static extern bool fSetReadEAN13(IntPtr hReader, bool NewValue);
        [DllImport("BarcodeR.dll")]
        private static extern bool fGetReadEAN8(IntPtr hReader);
        [DllImport("BarcodeR.dll")]
        private static extern bool fSetReadEAN8(IntPtr hReader, bool NewValue);
        [DllImport("BarcodeR.dll")]
        private static extern bool fGetReadUPCA(IntPtr hReader);
        [DllImport("BarcodeR.dll")]
        private static extern bool fSetReadUPCA(IntPtr hReader, bool NewValue);
        [DllImport("BarcodeR.dll")]
        private static extern bool fGetReadUPCE(IntPtr hReader);
        [DllImport("BarcodeR.dll")]
        private static extern bool fSetReadUPCE(IntPtr hReader, bool NewValue);
        /// <summary>
        /// Patch codes have a read flag like the other symbologies, but no type constant above.
        /// GetBarcodeTypeStr would show their type code only if it happened to match one of the
        /// listed values.
        /// </summary>
        [DllImport("BarcodeR.dll")]
        private static extern bool fGetReadPatchCodes(IntPtr hReader);
        [DllImport("BarcodeR.dll")]
        private static extern bool fSetReadPatchCodes(IntPtr hReader, bool NewValue);
        /// <summary>
        /// The checksum settings take an int rather than a bool. There are three of them: one for
        /// Code11, one for Code39, and one for Code25, which serves both the interleaved and
        /// industrial variants.
        /// </summary>
        [DllImport("BarcodeR.dll")]
        private static extern int fGetCode11Checksum(IntPtr hReader);
        [DllImport("BarcodeR.dll")]
        private static extern int fSetCode11Checksum(IntPtr hReader, int NewValue);
        [DllImport("BarcodeR.dll")]
        private static extern int fGetCode25Checksum(IntPtr hReader);
        [DllImport("BarcodeR.dll")]
        private static extern int fSetCode25Checksum(IntPtr hReader, int NewValue);
        [DllImport("BarcodeR.dll")]
        private static extern int fGetCode39Checksum(IntPtr hReader);
        [DllImport("BarcodeR.dll")]
        private static extern int fSetCode39Checksum(IntPtr hReader, int NewValue);
        /// <summary>
        /// These two are public, so outside code can create and destroy reader handles directly. A
        /// handle made that way belongs to no BarcodeR and is never freed by its finalizer.
        /// </summary>
        [DllImport("BarcodeR.dll")]
        public static extern IntPtr fCreateReaderInstance();
        [DllImport("BarcodeR.dll")]
        public static extern void fDestroyReaderInstance(IntPtr hReader);
        [DllImport("BarcodeR.dll")]
        private static extern int fSetRegisterCode(IntPtr hReader, string Code);
        [DllImport("BarcodeR.dll")]
        private static extern int fScanBarcodeFromFile(IntPtr hReader, string Filename);
        /// <summary>
        /// The DIB handle is declared as int, so exactly 32 bits of handle value are passed to the
        /// native call.
        /// </summary>
        [DllImport("BarcodeR.dll")]
        private static extern int fScanBarcodeFromHandle(IntPtr hReader, int hDIB);
        [DllImport("BarcodeR.dll")]
        private static extern int fSetScanRect(IntPtr hReader, int nLeft, int nTop, int nRight, int nBottom, int nMode);
        /// <summary>
        /// The marshaller converts the native ANSI string returned for nIndex into a managed
        /// string.
        /// </summary>
        [DllImport("BarcodeR.dll", CharSet = CharSet.Ansi)]
        private static extern string fGetBarcodeString(IntPtr hReader, int nIndex);
        [DllImport("BarcodeR.dll")]
        private static extern int fGetBarcodeType(IntPtr hReader, int nIndex);
        [DllImport("BarcodeR.dll")]
        private static extern int fGetBarcodeDirection(IntPtr hReader, int nIndex);
        [DllImport("BarcodeR.dll")]
        private static extern int fGetBarcodePageNo(IntPtr hReader, int nIndex);
        [DllImport("BarcodeR.dll")]
        private static extern string fConvertUPCEToEAN13(IntPtr hReader, string sUPCE);

        /// <summary>
        /// The handle must be created first, because every call after it passes m_hReader. The
        /// register code is sent before any other setting. The return values of all these setup
        /// calls are discarded, so a failure here does not stop construction.
        /// </summary>
        public BarcodeR()
        {
            m_hReader = fCreateReaderInstance();
            SetRegisterCode("XXXXXX-XXXXXX-XXXXXX-XXXXXX-XXXXXX-XXXX");

            // Skew tolerance starts at 1 for every instance. GetSkewTolerance returns that value
            // until SetSkewTolerance changes it.
            SetSkewTolerance(1);

            // Default로 사용할 코드를 선택합니다.
            SetReadCodabar(true);
            // Together with Codabar on the line above, this turns on all twelve symbologies that
            // have a type constant. Patch codes are left out, so they keep the native default
            // unless SetReadPatchCodes is called.
            SetReadCode11(true);
            SetReadCode128(true);
            SetReadCode25Interleaved(true);
            SetReadCode25Industrial(true);
            SetReadCode39(true);
            SetReadCode39Extended(true);
            SetReadCode93(true);
            SetReadEAN13(true);
            SetReadEAN8(true);
            SetReadUPCA(true);
            SetReadUPCE(true);
        }

        /// <summary>
        /// Runs on the finalizer thread at a time the garbage collector chooses. It destroys
        /// whatever handle the constructor stored, so results must be read before the object
        /// becomes unreachable.
        /// </summary>
        ~BarcodeR()
        {
            fDestroyReaderInstance(m_hReader);
        }

        // 바코드 인식 관련 함수들
        public int GetThresholdLevel() { return fGetThresholdLevel(m_hReader); }
        /// <summary>
        /// Each wrapper below is a one-line pass-through. The value returned is exactly what the
        /// native call returns, and no range or status check is done here.
        /// </summary>
        public int SetThresholdLevel(int NewValue) { return fSetThresholdLevel(m_hReader, NewValue); }

        public int GetScanDirection() { return fGetScanDirection(m_hReader); }
        public int SetScanDirection(int NewValue) { return fSetScanDirection(m_hReader, NewValue); }

        public int GetScanInterval() { return fGetScanInterval(m_hReader); }
        public int SetScanInterval(int NewValue) { return fSetScanInterval(m_hReader, NewValue); }

        public int GetMinMatching() { return fGetMinMatching(m_hReader); }
        public int SetMinMatching(int NewValue) { return fSetMinMatching(m_hReader, NewValue); }

        public int GetPrefMatching() { return fGetPrefMatching(m_hReader); }
        public int SetPrefMatching(int NewValue) { return fSetPrefMatching(m_hReader, NewValue); }

        public int GetMinSeparation() { return fGetMinSeparation(m_hReader); }
        public int SetMinSeparation(int NewValue) { return fSetMinSeparation(m_hReader, NewValue); }

        public int GetMinSpaceWidth() { return fGetMinSpaceWidth(m_hReader); }
        public int SetMinSpaceWidth(int NewValue) { return fSetMinSpaceWidth(m_hReader, NewValue); }

        public int GetQuietZoneSize() { return fGetQuietZoneSize(m_hReader); }
        public int SetQuietZoneSize(int NewValue) { return fSetQuietZoneSize(m_hReader, NewValue); }

        /// <summary>
        /// The constructor has already set this to 1. A getter called before any other change sees
        /// that default.
        /// </summary>
        public int GetSkewTolerance() { return fGetSkewTolerance(m_hReader); }
        public int SetSkewTolerance(int NewValue) { return fSetSkewTolerance(m_hReader, NewValue); }

        public int GetMaxLength() { return fGetMaxLength(m_hReader); }
        public int SetMaxLength(int NewValue) { return fSetMaxLength(m_hReader, NewValue); }

        public int GetMinLength() { return fGetMinLength(m_hReader); }
        public int SetMinLength(int NewValue) { return fSetMinLength(m_hReader, NewValue); }

        /// <summary>
        /// Like every setting, the page number is kept per reader handle. A value set here applies
        /// to every later scan made by this instance.
        /// </summary>
        public int GetScanPageNo() { return fGetScanPageNo(m_hReader); }
        public int SetScanPageNo(int NewValue) { return fSetScanPageNo(m_hReader, NewValue); }

        /// <summary>
        /// The bool setters return the native result unchanged, so callers that need to know
        /// whether a setting took effect must check it themselves.
        /// </summary>
        public bool GetMedianFilter() { return fGetMedianFilter(m_hReader); }
        public bool SetMedianFilter(bool NewValue) { return fSetMedianFilter(m_hReader, NewValue); }

        public bool GetOverSampling() { return fGetOverSampling(m_hReader); }
        public bool SetOverSampling(bool NewValue) { return fSetOverSampling(m_hReader, NewValue); }

        public bool GetMultipleRead() { return fGetMultipleRead(m_hReader); }
        public bool SetMultipleRead(bool NewValue) { return fSetMultipleRead(m_hReader, NewValue); }

        public bool GetOnlyNumeric() { return fGetOnlyNumeric(m_hReader); }
        public bool SetOnlyNumeric(bool NewValue) { return fSetOnlyNumeric(m_hReader, NewValue); }

        public bool GetAllowDuplicateValues() { return fGetAllowDuplicateValues(m_hReader); }
        public bool SetAllowDuplicateValues(bool NewValue) { return fSetAllowDuplicateValues(m_hReader, NewValue); }

        /// <summary>
        /// Each symbology has its own read flag. Turning a flag off here overrides the true value
        /// that the constructor set.
        /// </summary>
        public bool GetReadCodabar() { return fGetReadCodabar(m_hReader); }
        public bool SetReadCodabar(bool NewValue) { return fSetReadCodabar(m_hReader, NewValue); }

        public bool GetReadCode11() { return fGetReadCode11(m_hReader); }
        public bool SetReadCode11(bool NewValue) { return fSetReadCode11(m_hReader, NewValue); }

        public bool GetReadCode128() { return fGetReadCode128(m_hReader); }
        public bool SetReadCode128(bool NewValue) { return fSetReadCode128(m_hReader, NewValue); }

        public bool GetReadCode25Interleaved() { return fGetReadCode25Interleaved(m_hReader); }
        public bool SetReadCode25Interleaved(bool NewValue) { return fSetReadCode25Interleaved(m_hReader, NewValue); }

        public bool GetReadCode25Industrial() { return fGetReadCode25Industrial(m_hReader); }
        public bool SetReadCode25Industrial(bool NewValue) { return fSetReadCode25Industrial(m_hReader, NewValue); }

        public bool GetReadCode39() { return fGetReadCode39(m_hReader); }
        public bool SetReadCode39(bool NewValue) { return fSetReadCode39(m_hReader, NewValue); }

        public bool GetReadCode39Extended() { return fGetReadCode39Extended(m_hReader); }
        public bool SetReadCode39Extended(bool NewValue) { return fSetReadCode39Extended(m_hReader, NewValue); }

        public bool GetReadCode93() { return fGetReadCode93(m_hReader); }
        public bool SetReadCode93(bool NewValue) { return fSetReadCode93(m_hReader, NewValue); }

        public bool GetReadEAN13() { return fGetReadEAN13(m_hReader); }
        public bool SetReadEAN13(bool NewValue) { return fSetReadEAN13(m_hReader, NewValue); }

        public bool GetReadEAN8() { return fGetReadEAN8(m_hReader); }
        public bool SetReadEAN8(bool NewValue) { return fSetReadEAN8(m_hReader, NewValue); }

        public bool GetReadUPCA() { return fGetReadUPCA(m_hReader); }
        public bool SetReadUPCA(bool NewValue) { return fSetReadUPCA(m_hReader, NewValue); }

        public bool GetReadUPCE() { return fGetReadUPCE(m_hReader); }
        public bool SetReadUPCE(bool NewValue) { return fSetReadUPCE(m_hReader, NewValue); }

        /// <summary>
        /// This is the only read flag the constructor does not touch.
        /// </summary>
        public bool GetReadPatchCodes() { return fGetReadPatchCodes(m_hReader); }
        public bool SetReadPatchCodes(bool NewValue) { return fSetReadPatchCodes(m_hReader, NewValue); }

        /// <summary>
        /// The checksum getters and setters pass plain ints. Callers usually give 0 to 2, the
        /// values of the checksum constants above, but nothing here enforces that.
        /// </summary>
        public int GetCode11Checksum() { return fGetCode11Checksum(m_hReader); }
        public int SetCode11Checksum(int NewValue) { return fSetCode11Checksum(m_hReader, NewValue); }

        public int GetCode25Checksum() { return fGetCode25Checksum(m_hReader); }
        public int SetCode25Checksum(int NewValue) { return fSetCode25Checksum(m_hReader, NewValue); }

        public int GetCode39Checksum() { return fGetCode39Checksum(m_hReader); }
        public int SetCode39Checksum(int NewValue) { return fSetCode39Checksum(m_hReader, NewValue); }

        // Register Code
        public int SetRegisterCode(string Code) { return fSetRegisterCode(m_hReader, Code); }

        // Decoder functions
        public int ScanBarcodeFromFile(string Filename) { return fScanBarcodeFromFile(m_hReader, Filename); }
        /// <summary>
        /// Like ScanBarcodeFromFile, this returns the native result as is. Program treats that
        /// result from a file scan as the number of barcodes that can be read by index.
        /// </summary>
        public int ScanBarcodeFromHandle(int hDIB) { return fScanBarcodeFromHandle(m_hReader, hDIB); }
        /// <summary>
        /// All four edges and the mode are forwarded as given. There is no check that left is less
        /// than right or top less than bottom.
        /// </summary>
        public int SetScanRect(int nLeft, int nTop, int nRight, int nBottom, int nMode) { return fSetScanRect(m_hReader, nLeft, nTop, nRight, nBottom, nMode); }

        /// <summary>
        /// This is the only wrapper that catches exceptions. Other calls let errors such as
        /// DllNotFoundException or EntryPointNotFoundException propagate to the caller.
        /// </summary>
        public string GetBarcodeString(int nIndex)
        {
            try
            {
                // If the native call returns a null pointer, it marshals to null, and that null is
                // returned as is because no exception is raised.
                return fGetBarcodeString(m_hReader, nIndex);
            }
            catch (Exception)
            {
                // An empty string here cannot be told apart from a barcode that decoded to empty
                // text. A failed read and a blank result look the same to the caller.
                return "";
            }
        }

        /// <summary>
        /// These getters use the same index as GetBarcodeString. Program reads indexes from 0 up to
        /// one less than the scan count.
        /// </summary>
        public int GetBarcodeType(int nIndex) { return fGetBarcodeType(m_hReader, nIndex); }
        public int GetBarcodeDirection(int nIndex) { return fGetBarcodeDirection(m_hReader, nIndex); }
        public int GetBarcodePageNo(int nIndex) { return fGetBarcodePageNo(m_hReader, nIndex); }

        /// <summary>
        /// The conversion is done by the native reader through the handle, so it needs a live
        /// instance even though no scan is involved.
        /// </summary>
        public string ConvertUPCEToEAN13(string sUPCE) { return fConvertUPCEToEAN13(m_hReader, sUPCE); }

        // Support functions
        public string GetBarcodeTypeStr(int Code)
        {
            // The switch matches by value. For example, GetBarcodeType returning 12 gives "EAN13"
            // and 46 gives "UPCE".
            switch (Code)
            {
                case _UNKNOWN: return "UNKNOWN";
                case _CODABAR: return "CODABAR";
                case _CODE11: return "CODE11";
                case _CODE128: return "CODE128";
                case _CODE25_INTERLEAVED: return "CODE25_INTERLEAVED";
                case _CODE25_INDUSTRIAL: return "CODE25_INDUSTRIAL";
                case _CODE39: return "CODE39";
                case _CODE39_EXTENDED: return "CODE39_EXTENDED";
                case _CODE93: return "CODE93";
                case _EAN13: return "EAN13";
                case _EAN8: return "EAN8";
                case _UPCA: return "UPCA";
                case _UPCE: return "UPCE";
            }
            // Reached for any code that is not listed, such as 9 or 44. It gives the same text as
            // _UNKNOWN.
            return "UNKNOWN";
        }

        public string GetBarcodeDirectionStr(int Code)
        {
            // Only single-bit values match. For example, 3, with both the left and right bits set,
            // falls through.
            switch (Code)
            {
                case _LEFT2RIGHT: return "Left to Right";
                case _RIGHT2LEFT: return "Right to Left";
                case _TOP2BOTTOM: return "Top to Bottom";
                case _BOTTOM2TOP: return "Bottom to Top";
            }
            // Also returned for 0 and for any negative value.
            return "Unknown Direction";
        }
    }
}
