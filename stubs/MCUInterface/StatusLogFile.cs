// Stand-in for the outside MCUInterface library: the status log that every low-level call writes to.
using System;
using System.IO;

namespace MCUInterface
{
    /// <summary>
    /// Appends lines to one status log file in the temporary folder. Calls from several threads
    /// take turns, so lines never interleave.
    /// </summary>
    public static class StatusLogFile
    {
        private static readonly string _fileName = Path.Combine(Path.GetTempPath(), "MCUInterfaceStatus.log");
        private static readonly object _lock = new object();

        public static void WriteLine(string message)
        {
            lock (_lock)
            {
                File.AppendAllText(_fileName, DateTime.Now.ToString("s") + " " + message + Environment.NewLine);
            }
        }
    }
}
