/*
 * Exception type carrying only a message, passed unchanged to Exception.
 */
using System;

namespace Models.BaseModels
{
    public class CustomerException : Exception
    {
        /// <summary>
        /// No inner exception is accepted or stored.
        /// </summary>
        public CustomerException(string msg) : base(msg) { }
    }
}
