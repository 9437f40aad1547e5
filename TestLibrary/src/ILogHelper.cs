/*
 * Logging contract for plain messages and exceptions; FileLogHelper writes both to a file.
 */
namespace TestLibrary
{
    using System;

    public interface ILogHelper
    {
        void WriteLog(string message);

        void WriteErrorLog(Exception exception, string message);
    }
}
