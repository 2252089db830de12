using System;
using System.Windows.Forms;

namespace MelsaTor
{
    /// <summary>
    /// A text box that shows Logging's messages: those already held when it is created, then each
    /// new one as a line.
    /// </summary>
    public class MessageTextBox : RichTextBox
    {
        public MessageTextBox()
        {
            lock (Logging.Messages)
                foreach (string message in Logging.Messages)
                    AppendText(message + Environment.NewLine);
            Logging.MessageLogged += OnMessageLogged;
        }

        void OnMessageLogged(string message)
        {
            if (InvokeRequired)
            {
                // Without a handle there is no UI thread to marshal to; the message stays in
                // Logging.Messages.
                if (IsHandleCreated)
                    BeginInvoke(new Action<string>(OnMessageLogged), message);
                return;
            }
            AppendText(message + Environment.NewLine);
        }

        protected override void Dispose(bool disposing)
        {
            Logging.MessageLogged -= OnMessageLogged;
            base.Dispose(disposing);
        }
    }
}
