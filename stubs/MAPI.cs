// Stand-in for the mail library the error report (AboutBox) sends its logs with: Simple MAPI's MAPISendMail
// from the system's mapi32.dll, so it works where Windows has a mail client and fails with its MAPI code elsewhere.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace SendFileTo
{
    public class MAPI
    {
        const int MAPI_LOGON_UI = 0x00000001;
        const int MAPI_DIALOG = 0x00000008;
        const int MAPI_TO = 1, MAPI_CC = 2, MAPI_BCC = 3;

        readonly List<string> attachments = new List<string>();
        readonly List<MapiRecipDesc> recipients = new List<MapiRecipDesc>();

        public void AddAttachment(string strAttachmentFileName)
        {
            attachments.Add(strAttachmentFileName);
        }

        public void AddRecipientTo(string email) { AddRecipients(email, MAPI_TO); }
        public void AddRecipientCC(string email) { AddRecipients(email, MAPI_CC); }
        public void AddRecipientBCC(string email) { AddRecipients(email, MAPI_BCC); }

        /// <summary>Sends at once, without showing the mail client.</summary>
        public int SendMailDirect(string strSubject, string strBody) { return SendMail(strSubject, strBody, MAPI_LOGON_UI); }

        /// <summary>Opens the mail client's window with the message filled in, for the user to edit and send.</summary>
        public int SendMailPopup(string strSubject, string strBody) { return SendMail(strSubject, strBody, MAPI_LOGON_UI | MAPI_DIALOG); }

        // The callers hand on addresses as "a; b; " lists.
        void AddRecipients(string email, int howTo)
        {
            foreach (var address in email.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (address.Trim().Length > 0)
                    recipients.Add(new MapiRecipDesc { recipClass = howTo, name = address.Trim() });
            }
        }

        int SendMail(string strSubject, string strBody, int how)
        {
            var msg = new MapiMessage { subject = strSubject, noteText = strBody };
            msg.recips = Marshal(recipients, out msg.recipCount);
            var files = attachments.ConvertAll(a => new MapiFileDesc { position = -1, path = Path.GetFullPath(a), name = Path.GetFileName(a) });
            msg.files = Marshal(files, out msg.fileCount);
            try
            {
                return MAPISendMail(IntPtr.Zero, IntPtr.Zero, msg, how, 0);
            }
            finally
            {
                Free<MapiRecipDesc>(msg.recips, msg.recipCount);
                Free<MapiFileDesc>(msg.files, msg.fileCount);
            }
        }

        static IntPtr Marshal<T>(List<T> items, out int count)
        {
            count = items.Count;
            if (count == 0)
                return IntPtr.Zero;
            int size = System.Runtime.InteropServices.Marshal.SizeOf(typeof(T));
            IntPtr block = System.Runtime.InteropServices.Marshal.AllocHGlobal(size * count);
            for (int i = 0; i < count; i++)
                System.Runtime.InteropServices.Marshal.StructureToPtr(items[i], block + i * size, false);
            return block;
        }

        static void Free<T>(IntPtr block, int count)
        {
            if (block == IntPtr.Zero)
                return;
            int size = System.Runtime.InteropServices.Marshal.SizeOf(typeof(T));
            for (int i = 0; i < count; i++)
                System.Runtime.InteropServices.Marshal.DestroyStructure(block + i * size, typeof(T));
            System.Runtime.InteropServices.Marshal.FreeHGlobal(block);
        }

        [DllImport("MAPI32.DLL")]
        static extern int MAPISendMail(IntPtr sess, IntPtr hwnd, MapiMessage message, int flg, int rsv);

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        class MapiMessage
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
        struct MapiFileDesc
        {
            public int reserved;
            public int flags;
            public int position;
            public string path;
            public string name;
            public IntPtr type;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        struct MapiRecipDesc
        {
            public int reserved;
            public int recipClass;
            public string name;
            public string address;
            public int eIDSize;
            public IntPtr entryID;
        }
    }
}
