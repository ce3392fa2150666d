/*
 * Opens the user's mail client on a new, pre-filled message through Simple MAPI. Paths given to
 * AddAttachment build up in a list. SendMailPopup copies them into one unmanaged block of
 * MapiFileDesc records, points the MapiMessage at that block and calls MAPISendMail. Afterwards it
 * frees the marshaled strings and the block, whether the call returned or threw.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ArchiveManager.Models
{
    /// <summary>
    /// Simple MAPI wrapper: MAPISendMail from MAPI32.DLL opens a new message in the user's mail
    /// client with the attached files.
    /// </summary>
    public class MAPI
    {
        /// <summary>
        /// MAPI_LOGON_UI lets MAPI prompt for a logon when needed; MAPI_DIALOG makes it show the
        /// message window rather than sending at once.
        /// </summary>
        private const int MAPI_LOGON_UI = 0x00000001;
        private const int MAPI_DIALOG = 0x00000008;

        private readonly List<string> _attachments = new List<string>();

        /// <summary>
        /// The marshaler lays these fields out in declaration order, so their order and types must
        /// match the native structure.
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

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiFileDesc
        {
            public int reserved;
            public int flags;
            /// <summary>
            /// A position of -1 tells MAPI not to place the attachment inside the body text.
            /// </summary>
            public int position = -1;
            public string path;
            public string name;
            public IntPtr type;
        }

        [DllImport("MAPI32.DLL", CharSet = CharSet.Ansi)]
        private static extern int MAPISendMail(IntPtr session, IntPtr hwnd, MapiMessage message, int flags, int reserved);

        public void AddAttachment(string path)
        {
            _attachments.Add(path);
        }

        /// <summary>
        /// Shows the mail client's new-message window; returns the MAPI result code (0 is
        /// success).
        /// </summary>
        public int SendMailPopup(string subject, string body)
        {
            MapiMessage message = new MapiMessage { subject = subject, noteText = body };
            int size = Marshal.SizeOf(typeof(MapiFileDesc));
            // Records sit back to back, so record i starts i * size bytes into the block. With no
            // attachments, no memory is taken and files stays zero, which also skips the cleanup
            // below.
            IntPtr files = _attachments.Count == 0 ? IntPtr.Zero : Marshal.AllocHGlobal(size * _attachments.Count);
            try
            {
                for (int i = 0; i < _attachments.Count; i++)
                {
                    MapiFileDesc file = new MapiFileDesc
                    {
                        path = _attachments[i],
                        name = System.IO.Path.GetFileName(_attachments[i])
                    };
                    Marshal.StructureToPtr(file, new IntPtr(files.ToInt64() + i * size), false);
                }
                message.fileCount = _attachments.Count;
                message.files = files;
                // A zero session and a zero window handle mean no existing MAPI session and no
                // parent window.
                return MAPISendMail(IntPtr.Zero, IntPtr.Zero, message, MAPI_LOGON_UI | MAPI_DIALOG, 0);
            }
            finally
            {
                if (files != IntPtr.Zero)
                {
                    for (int i = 0; i < _attachments.Count; i++)
                        Marshal.DestroyStructure(new IntPtr(files.ToInt64() + i * size), typeof(MapiFileDesc));
                    Marshal.FreeHGlobal(files);
                }
            }
        }
    }
}
