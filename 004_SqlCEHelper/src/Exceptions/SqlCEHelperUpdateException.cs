/*
 * Wraps an error raised by one update command; ErroredCommand holds the SQL text that failed.
 */
using System;

namespace SqlCEHelper.Exceptions
{
    public class SqlCEHelperUpdateException : ApplicationException
    {
        public SqlCEHelperUpdateException(string message,Exception innerException) : base(message,innerException)
        {
            
        }

        public string ErroredCommand { get; set; }
    }
}
