/*
 * Joins an exception's message with those of its nested inner exceptions, outermost first, one per
 * line; a null exception throws.
 */
using System;

namespace PELRERIO.Utilities
{
    public static class ExceptionToString
    {
        public static string Message(Exception e)
        {
            string message = e.Message;
            for (Exception inner = e.InnerException; inner != null; inner = inner.InnerException)
            {
                message += Environment.NewLine;
                message += inner.Message;
            }
            return message;
        }
    }
}
