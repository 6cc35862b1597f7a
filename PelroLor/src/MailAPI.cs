using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PelroLor
{
    /// <summary>
    /// Opens the system mail program's new-message window with files attached, through Simple
    /// MAPI (MAPISendMail in mapi32.dll). The user picks the recipients and sends.
    /// </summary>
    public class MailAPI
    {
        #region MAPI
        /// <summary>
        /// MapiMessage of mapi.h; strings are ANSI.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiMessage
        {
            public int reserved;
            public string subject;
            public string noteText;
            public string messageType;
            public string dateReceived;
            public string conversationID;
            public int flags;
            public IntPtr originator;
            public int recipCount;
            public IntPtr recips;
            public int fileCount;
            public IntPtr files;
        }

        /// <summary>
        /// MapiFileDesc of mapi.h.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiFileDesc
        {
            public int reserved;
            public int flags;
            public int position;
            public string path;
            public string name;
            public IntPtr type;
        }

        [DllImport("mapi32.dll", CharSet = CharSet.Ansi)]
        private static extern int MAPISendMail(IntPtr session, IntPtr hwnd, MapiMessage message, int flags, int reserved);

        private const int MAPI_LOGON_UI = 0x00000001;
        private const int MAPI_DIALOG = 0x00000008;
        #endregion

        private List<string> attachments = new List<string>();

        /// <summary>
        /// Adds a file by full path; it is attached when SendMailPopup opens the message.
        /// </summary>
        public void AddAttachment(string path)
        {
            attachments.Add(path);
        }

        /// <summary>
        /// Opens the message window with the subject, body and attachments, logging on first if the
        /// mail program asks for it, and returns when that window closes. Returns the MAPI result:
        /// 0 when sent, 1 when the user cancelled, other values on errors (e.g. 2 when no mail
        /// program is set up).
        /// </summary>
        public int SendMailPopup(string subject, string body)
        {
            MapiMessage message = new MapiMessage();
            message.subject = subject;
            message.noteText = body;
            message.fileCount = attachments.Count;
            message.files = GetFileDescs();

            int result = MAPISendMail(IntPtr.Zero, IntPtr.Zero, message, MAPI_LOGON_UI | MAPI_DIALOG, 0);

            FreeFileDescs(message.files);
            return result;
        }

        /// <summary>
        /// Lays the attachments out as a native MapiFileDesc array; IntPtr.Zero when there are none.
        /// </summary>
        private IntPtr GetFileDescs()
        {
            if (attachments.Count == 0)
            {
                return IntPtr.Zero;
            }
            int size = Marshal.SizeOf(typeof(MapiFileDesc));
            IntPtr array = Marshal.AllocHGlobal(size * attachments.Count);
            for (int i = 0; i < attachments.Count; i++)
            {
                MapiFileDesc file = new MapiFileDesc();
                // -1: the mail program places the attachment itself.
                file.position = -1;
                file.path = attachments[i];
                file.name = System.IO.Path.GetFileName(attachments[i]);
                Marshal.StructureToPtr(file, IntPtr.Add(array, i * size), false);
            }
            return array;
        }

        /// <summary>
        /// Frees the strings StructureToPtr allocated, then the array.
        /// </summary>
        private void FreeFileDescs(IntPtr array)
        {
            if (array == IntPtr.Zero)
            {
                return;
            }
            int size = Marshal.SizeOf(typeof(MapiFileDesc));
            for (int i = 0; i < attachments.Count; i++)
            {
                Marshal.DestroyStructure(IntPtr.Add(array, i * size), typeof(MapiFileDesc));
            }
            Marshal.FreeHGlobal(array);
        }
    }
}
