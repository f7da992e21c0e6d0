/*
 * Exception thrown when the update manager is used before being configured or is given no log
 * table name.
 */
using System;

namespace SqlCEHelper.Exceptions
{
    public class SqlCEHelperException : ApplicationException
    {
        public SqlCEHelperException(string message) : 
            base(message)
        {
            
        }
    }
}
