using System;
using System.Collections.Generic;

namespace MelsaTor
{
    /// <summary>
    /// Collects the messages the code reports. Each message is kept in Messages and announced
    /// through MessageLogged, so an output view can show it.
    /// </summary>
    public static class Logging
    {
        public static List<string> Messages = new List<string>();

        /// <summary>
        /// Raised with each new message, on the thread that reported it.
        /// </summary>
        public static event Action<string> MessageLogged;

        /// <summary>
        /// Reports an error that the program recovers from.
        /// </summary>
        public static void RecoverableError(string message)
        {
            lock (Messages)
                Messages.Add(message);
            MessageLogged?.Invoke(message);
        }
    }
}
