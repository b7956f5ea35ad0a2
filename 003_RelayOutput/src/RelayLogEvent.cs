using System;
using System.Diagnostics;

namespace RelayOutput
{
    public static class RelayLogEvent
    {
        private const string Source = "ObsaDex Relay Output";

        /// <summary>
        /// Writes the exception to the Application event log; where the log can't be written,
        /// to the trace listeners instead. Never throws.
        /// </summary>
        public static void SendToEventLog(Exception exception, EventLogEntryType entryType)
        {
            try
            {
                EventLog.WriteEntry(Source, exception.ToString(), entryType);
            }
            catch (Exception)
            {
                Trace.WriteLine(entryType + ": " + exception);
            }
        }
    }
}
