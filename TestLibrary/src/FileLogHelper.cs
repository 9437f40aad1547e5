/*
 * Implements the logging interface by writing plain messages, and exceptions with their message,
 * to one file inside a folder that is made on demand.
 */
namespace TestLibrary
{
    using System;
    using System.IO;

    /// <summary>
    /// Appends time-stamped lines to one file; a failed write is dropped, so logging never stops
    /// the caller.
    /// </summary>
    public class FileLogHelper : ILogHelper
    {
        /// <summary>
        /// Static, so every instance in the process takes turns writing, even instances that write
        /// to different files.
        /// </summary>
        private static readonly object writeLock = new object();

        private string directoryPath;
        private string filePath;

        public FileLogHelper(string directoryPath, string fileName)
        {
            this.directoryPath = directoryPath;
            this.filePath = Path.Combine(directoryPath, fileName);
        }

        public void WriteLog(string message)
        {
            try
            {
                lock (writeLock)
                {
                    // Runs on every write, so a folder deleted between writes comes back; it does
                    // nothing if the folder exists.
                    Directory.CreateDirectory(this.directoryPath);
                    // The stamp is local time with milliseconds and a trailing space, and each
                    // line ends with the platform's line break.
                    File.AppendAllText(this.filePath, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff ") + message + Environment.NewLine);
                }
            }
            catch (Exception)
            {
            }
        }

        public void WriteErrorLog(Exception exception, string message)
        {
            // The exception's ToString adds its type, message and stack trace after the caller's
            // text.
            this.WriteLog(message + " : " + exception);
        }
    }
}
