using System;
using System.IO;

namespace QuadeTo
{
    /// <summary>
    /// Keeps the connection history: each user action and comms result is appended, with its time,
    /// to ConnectionLog.txt (the file the About box can attach to an error report).
    /// </summary>
    public class ConnectionLogger
    {
        /// <summary>
        /// One entry of the connection history
        /// </summary>
        public class ConnectionLogEvent
        {
            public DateTime Time { get; }
            public MenuStructure.MenuEvents Event { get; }
            public string Details { get; }

            public ConnectionLogEvent(MenuStructure.MenuEvents TheEvent, string details)
            {
                Time = DateTime.Now;
                Event = TheEvent;
                Details = details;
            }

            public override string ToString()
            {
                return Time.ToString("yyyy-MM-dd HH:mm:ss") + "\t" + Event + "\t" + Details;
            }
        }

        private readonly string LogFile;
        private readonly object LogLock = new object();

        public ConnectionLogger(string logfile = "ConnectionLog.txt")
        {
            LogFile = logfile;
        }

        /// <summary>
        /// Appends the entry to the log file; comms threads call this too, hence the lock.
        /// </summary>
        public void Add(ConnectionLogEvent TheEvent)
        {
            lock (LogLock)
            {
                File.AppendAllText(LogFile, TheEvent + Environment.NewLine);
            }
        }
    }
}
