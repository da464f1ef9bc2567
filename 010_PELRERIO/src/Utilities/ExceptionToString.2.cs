#region using

using System;

#endregion

namespace PELRERIO.Utilities
{
    /// <summary>
    /// public class for helper functions for exceptions
    /// </summary>
    public static class ExceptionToString
    {
        /// <summary>
        /// Reads out the exception message and all inner exception messages in depth.
        /// </summary>
        /// <returns>
        /// The message.
        /// </returns>
        /// <param name="e">
        /// The exception.
        /// </param>
        public static string Message(Exception e)
        {
            string errorMessage = e.Message;
            for (Exception temp_e = e.InnerException; temp_e != null; temp_e = temp_e.InnerException)
            {
                errorMessage += Environment.NewLine + temp_e.Message;
            }

            return errorMessage;
        }
    }
}
