// Stand-in for the outside MCUInterface library: the exceptions the project catches and throws.
using System;

namespace MCUInterface
{
    /// <summary>
    /// A failed exchange with the board. Status carries the board's status code, 0 when none was given.
    /// </summary>
    public class CommunicationException : Exception
    {
        private int _status;

        public CommunicationException(string message)
            : base(message) { }

        public CommunicationException(int status, string message)
            : base(message)
        {
            _status = status;
        }

        public int Status
        {
            get { return _status; }
        }
    }

    /// <summary>
    /// A request the device or its control map cannot carry out.
    /// </summary>
    public class DUTException : Exception
    {
        public DUTException(string message)
            : base(message) { }

        /// <summary>
        /// Writes the message to the status log.
        /// </summary>
        public void Log()
        {
            StatusLogFile.WriteLine(Message);
        }
    }
}
