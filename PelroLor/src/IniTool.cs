/*
 * Reads and writes Windows INI files through the kernel32 private-profile functions. It copies
 * whole sections to and from string dictionaries, and keeps a static key-to-success map that
 * PrintReport turns into text. LoadIni and SaveINI go key by key through Read and Write, so only
 * keys already present in the dictionary are read or written. It also declares user32
 * window-handle functions for callers to use.
 */
namespace PelroLor {
    using System;
    using System.Linq;
    using System.Text;
    using System.IO;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Windows.Controls;

    /// <summary>
    /// IniTool
    /// </summary>
    public class IniTool
    {
        /// <summary>
        /// The report
        /// </summary>
        public static Dictionary<string, bool> report = new Dictionary<string, bool>();

        #region WinAPI
        /// <summary>
        /// Returns nonzero on success; Write ignores that status.
        /// </summary>
        [DllImport("kernel32")]
        private static extern int WritePrivateProfileString(string lpAppName, string lpKeyName, string lpString, string lpFileName);
        /// <summary>
        /// Copies the stored value into lpReturnedString, or copies lpDefault when the key or
        /// section is absent. The result is cut to fit nSize characters.
        /// </summary>
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, System.Text.StringBuilder lpReturnedString, int nSize, string lpFileName);

        [DllImport("User32", EntryPoint = "GetTopWindow"), ]
        public static extern IntPtr GetTopWindow(IntPtr hWnd);
        [DllImport("User32", EntryPoint = "GetNextWindow")]
        public static extern IntPtr GetNextWindow(IntPtr hWnd, UInt32 wCmd);
        [DllImport("User32", EntryPoint = "GetDesktopWindow")]
        public static extern IntPtr GetDesktopWindow();
        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);
        [DllImport("User32.dll", EntryPoint = "SetParent")]
        public extern static IntPtr SetParent(IntPtr hWnd, IntPtr hParent);
        #endregion

        /// <summary>
        /// Prints the report.
        /// </summary>
        /// <returns>System.String.</returns>
        public static string PrintReport()
        {
            StringBuilder output = new StringBuilder();
            foreach (string key in report.Keys)
            {
                if (report[key])
                {
                    output.Append(key);
                    // Pads each passing key with dashes to 24 characters before OK. For example,
                    // the six-letter key Camera gets 18 dashes. A key of 24 or more characters
                    // gets no dashes, and a failing key is written alone without OK.
                    for (int i = 24 - key.Length; i > 0; i--)
                        output.Append("-");
                    output.AppendLine("OK");
                }
                else
                    output.AppendLine(key);
            }
            return output.ToString();
        }
        #region INI
        #region INI File Initialize/Save

        /// <summary>
        /// 從指定路徑之檔案,依Section讀其中的Dictionary清單
        /// </summary>
        /// <param name="section">The section.</param>
        /// <param name="outDictionary">The out dictionary.</param>
        /// <param name="path">The path.</param>
        public static void LoadIni(string section, Dictionary<string, string> outDictionary, string path)
        {
            // A missing file leaves every entry in outDictionary at the value it already had.
            if(!File.Exists(path))
                return;

            string value;
            // Copying the keys first lets the loop assign outDictionary[key] without changing the
            // collection it is enumerating.
            foreach (string key in outDictionary.Keys.ToArray())
            {
                value = Read(section, key, path);
                // Read passes an empty default, so an empty result means either an absent key or a
                // value stored as empty. In both cases the dictionary keeps its existing value,
                // and a value stored as empty in the file never overrides it.
                if (value != string.Empty)
                    outDictionary[key] = value;
            }
        }

        /// <summary>
        /// 依Section將Dictionary清單寫入指定路徑之檔案
        /// </summary>
        /// <param name="section">The section.</param>
        /// <param name="outDictionary">The out dictionary.</param>
        /// <param name="path">The path.</param>
        public static void SaveINI(string section, Dictionary<string, string> outDictionary, string path)
        {
            // Creates the folder that holds the file, if the path names one. CreateDirectory does
            // nothing if that folder already exists.
            if (!string.IsNullOrEmpty(Path.GetDirectoryName(path)))
                Directory.CreateDirectory(Path.GetDirectoryName(path));
            // Only keys in the dictionary are written. Other keys already in that section of the
            // file stay as they are.
            foreach (string key in outDictionary.Keys.ToArray())
                Write(section, key, outDictionary[key], path);
        }
        #endregion
        #region INI Read/Write Method
        /// <summary>
        /// 寫入INI檔
        /// </summary>
        /// <param name="Section">上層</param>
        /// <param name="Key">鍵</param>
        /// <param name="Value">值</param>
        /// <param name="iniFilePath">INI檔路徑</param>
        public static void Write(string Section, string Key, string Value, string iniFilePath)
        {
            // The API creates the file, section and key when they are missing, but not the folder,
            // which is why SaveINI creates the folder first.
            WritePrivateProfileString(Section, Key, Value, iniFilePath);
        }

        /// <summary>
        /// 從INI檔取值
        /// </summary>
        /// <param name="Section">上層</param>
        /// <param name="Key">鍵</param>
        /// <param name="iniFilePath">INI檔路徑</param>
        /// <returns></returns>
        public static string Read(string Section, string Key, string iniFilePath)
        {
            StringBuilder buffer = new StringBuilder(255);
            // The 255-character buffer includes the terminating null. Longer values come back cut
            // to 254 characters.
            GetPrivateProfileString(Section, Key, string.Empty, buffer, 255, iniFilePath);
            return buffer.ToString();
        }
        #endregion
        #endregion
    }
}
