/*
 * Builds an exception for data-acquisition driver failures that carries an optional raw error
 * code, driver function name, board index, module index and inner exception. It composes all of
 * these into Message each time Message is read. Unset numeric fields hold uint.MaxValue, so the
 * getters can tell "not given" apart from zero and skip those parts. Each constructor stores its
 * fields first and then logs the composed Message, which decodes the error code through
 * BuildErrorMessage and the static errorMessages table. BuildErrorMessage is public and static, so
 * callers can also decode a code without creating an exception.
 */
using System;
using System.Collections.Generic;
using PELRERIO.Utilities;
namespace PELRERIO.Cards.Exceptions
{
    public class AdqDriverException : Exception
    {
        #region Properties
        /// <summary>
        /// uint.MaxValue marks "no code given"; both BuildErrorMessage and Message test for this
        /// exact value and then leave the code out.
        /// </summary>
        public uint ADQErrorCode { get; private set; } = uint.MaxValue;
        /// <summary>
        /// Recomputed on every read rather than stored, so it always reflects the current code and
        /// inner exception; it is empty only when the code is unset and there is no inner
        /// exception.
        /// </summary>
        public string ADQErrorMessage { 
            get 
            { 
                string message = BuildErrorMessage(ADQErrorCode); //BuildErrorMessage returnerar ingenting om inget blev fel, redan klar hantering

                if (InnerException != null)
                {
                    // Appended after the decoded text, so an exception built only from a message
                    // and an inner exception still gets an ADQ error section, made up of the inner
                    // exception's text.
                    message += "InnerException: " + Environment.NewLine + ExceptionToString.Message(InnerException);
                }

                return message;
            } 
        }
        public string ADQDriverFunction { get; private set; }
        /// <summary>
        /// Same sentinel as the error code; ModuleIndex is printed only when this index is set.
        /// </summary>
        public uint BoardIndex { get; private set; } = uint.MaxValue;
        public uint ModuleIndex { get; private set; } = uint.MaxValue;
        /// <summary>
        /// Set only by the message-and-inner-exception constructor and read by ADQErrorMessage.
        /// </summary>
        public Exception InnerException { get; private set; }
        public override string Message
        {
            get
            {
                // Each part below is added only if it is set, and a newline goes before a part
                // only when text already precedes it, so the result never starts with a blank
                // line.
                string message = string.Empty;

                //Per adqErrorCode:
                //Needs to be checked for empty strings since the access memebers returns empty a empty string if it has not been set.
                //Check if a message has been set.
                if (!string.IsNullOrEmpty(base.Message))
                {
                    // Constructors that pass no message to the base leave base.Message at the
                    // framework's default "Exception of type ... was thrown." text, so that text
                    // leads the composed message for the code-based constructors.
                    message += base.Message;
                }
                //Check if ADQ error message has been set.
                if (!string.IsNullOrEmpty(this.ADQErrorMessage))
                {
                    if (!string.IsNullOrEmpty(message)) { message += Environment.NewLine; }
                    message += string.Format("ADQ error: {0}", this.ADQErrorMessage);
                }
                //Check if error code has been set.
                if (this.ADQErrorCode != uint.MaxValue)
                {
                    if (!string.IsNullOrEmpty(message)) { message += Environment.NewLine; }
                    // Printed in hex; for example, code 0x40020002 gives "ADQ driver error code:
                    // 0x40020002".
                    message += string.Format("ADQ driver error code: 0x{0:X}", this.ADQErrorCode);
                }

                //Per ADQ driver function:
                //Check if ADQ driver function has been set.
                if (!string.IsNullOrEmpty(this.ADQDriverFunction))
                {
                    // The function name does not depend on the code or indexes, so it is shown
                    // even when no error code was given.
                    if (!string.IsNullOrEmpty(message)) { message += Environment.NewLine; }
                    message += string.Format("ADQ driver function: {0}", this.ADQDriverFunction);
                }

                //Per Board and module index:
                //Check if board index has been set.
                if (this.BoardIndex != uint.MaxValue)
                {
                    if (!string.IsNullOrEmpty(message)) { message += Environment.NewLine; }
                    // Example: board 2 with module 1 gives "ADQ Board index: 2, Module index: 1";
                    // a module index alone, with the board left at uint.MaxValue, is never shown.
                    message += string.Format("ADQ Board index: {0}", this.BoardIndex);
                    //Check if module index has been set.
                    if (this.ModuleIndex != uint.MaxValue)
                    {
                        //Module index always needs a board index.
                        message += string.Format(", Module index: {0}", this.ModuleIndex);
                    }
                }

                return message;
            }
        }
        #endregion

        #region Constructors
        public AdqDriverException(string message) : base(message)
        {
            // Every constructor ends with this log call after assigning its fields, so the logged
            // text contains all given details; it runs at construction, whether or not the
            // exception is later thrown.
            DebugManager.Debug.ErrorWriteLine(Message, "Exception");
        }
        public AdqDriverException(string message, Exception innerException) : base(message, innerException)
        {
            // Assigned before logging so that the logged Message already contains the inner
            // exception's text.
            InnerException = innerException;
            DebugManager.Debug.ErrorWriteLine(Message, "Exception");
        }
        /// <summary>
        /// No error code is given here, so ADQErrorMessage stays empty and Message holds the text,
        /// the function, the board and the module.
        /// </summary>
        public AdqDriverException(string adqDriverFunction, uint boardIndex, uint moduleIndex, string message) : base(message)
        {
            ADQDriverFunction = adqDriverFunction;
            BoardIndex = boardIndex;
            ModuleIndex = moduleIndex;
            DebugManager.Debug.ErrorWriteLine(Message, "Exception");
        }
        /// <summary>
        /// Board and module stay at uint.MaxValue here, so Message shows neither index.
        /// </summary>
        public AdqDriverException(uint adqError, string adqDriverFunction)
        {
            ADQErrorCode = adqError;
            ADQDriverFunction = adqDriverFunction;
            DebugManager.Debug.ErrorWriteLine(Message, "Exception");
        }
        public AdqDriverException(uint adqError, string adqDriverFunction, uint boardIndex)
        {
            ADQErrorCode = adqError;
            ADQDriverFunction = adqDriverFunction;
            BoardIndex = boardIndex;
            DebugManager.Debug.ErrorWriteLine(Message, "Exception");
        }
        public AdqDriverException(uint adqError, string adqDriverFunction, uint boardIndex, uint moduleIndex)
        {
            ADQErrorCode = adqError;
            ADQDriverFunction = adqDriverFunction;
            BoardIndex = boardIndex;
            ModuleIndex = moduleIndex;
            DebugManager.Debug.ErrorWriteLine(Message, "Exception");
        }
        /// <summary>
        /// No driver function name is given, so the "ADQ driver function" line is left out.
        /// </summary>
        public AdqDriverException(uint adqError, uint boardIndex, uint moduleIndex)
        {
            ADQErrorCode = adqError;
            BoardIndex = boardIndex;
            ModuleIndex = moduleIndex;
            DebugManager.Debug.ErrorWriteLine(Message, "Exception");
        }
        #endregion

        #region Methods
        /// <summary>
        /// This is a "help" method to assign a readable message to a raw error code from the API
        /// </summary>
        /// <param name="adqError"></param>
        /// <returns></returns>
        public static string BuildErrorMessage (uint adqError)
        {
            // Returns empty at once for the sentinel uint.MaxValue; otherwise splits the code into
            // type (bits 28-31), extra information (bits 24-25), faulty parameter (bits 16-19) and
            // code number (bits 0-15), and joins the non-empty parts with ", ". Bits 20-23 and
            // 26-27 are not examined. Example: 0x40020002 masks to type 0x40000000, parameter
            // 0x20000 and number 2, giving "Error type: Error - The operation was unsuccessful...,
            // Error parameter: The second parameter caused the error., Error code: Invalid
            // parameter. ...".
            string ret = string.Empty;

            //Check if there is any error to analyze
            if(adqError == uint.MaxValue) { return ""; }

            //Error Type
            //######################################
            //Collect the error from the error type.
            uint errorCode = (adqError & 0xF0000000);
            string errorTypeString = string.Empty;
            // Only exact top-nibble values match, so a combined value such as 0xC0000000 falls to
            // default and adds no type text.
            switch (errorCode)
            {
                case 0x00000000:
                    errorTypeString = "";
                    break;
                case 0x10000000:
                    break;
                case 0x40000000:
                    errorTypeString = "Error - The operation was unsuccessful, but the driver system is not affected.";
                    break;
                case 0x20000000:
                    errorTypeString = "Warning - The operation was only partially successful.";
                    break;
                case 0x80000000:
                    errorTypeString = "Fatal error - The driver system cannot longer be used.";
                    break;
                default:
                    break;
            }
            if (!string.IsNullOrEmpty(errorTypeString))
            {
                // The type is always the first part, so it needs no separator.
                ret += string.Format("Error type: {0}", errorTypeString);
            }


            //Additional Information
            //######################################
            uint errorInformation = (adqError & 0x03000000);
            string errorInformationString = string.Empty;

            switch (errorInformation)
            {
                case 0x02000000:
                    break;
                case 0x01000000:
                    break;
                default:
                    break;
            }
            if (!string.IsNullOrEmpty(errorInformationString))
            {
                if (!string.IsNullOrEmpty(ret)) { ret += ", "; }
                ret += string.Format("More information: {0}", errorInformationString);
            }


            //Function Parameter
            //######################################
            uint errorParameter = (adqError & 0x000F0000);
            string errorParameterString = string.Empty;
            // Nibble values 1 to 0xB name the first to eleventh parameter, matching the table's
            // "Invalid parameter" entry, which puts the parameter number in bits 16 to 19; 0 and
            // 0xC-0xF add nothing.
            switch (errorParameter)
            {
                case 0x00000:
                    errorParameterString = "";
                    break;
                case 0x10000:
                    errorParameterString = @"The first parameter caused the error.";
                    break;
                case 0x20000:
                    errorParameterString = @"The second parameter caused the error.";
                    break;
                case 0x30000:
                    errorParameterString = @"The third parameter caused the error.";
                    break;
                case 0x40000:
                    errorParameterString = @"The fourth parameter caused the error.";
                    break;
                case 0x50000:
                    errorParameterString = @"The fifth parameter caused the error.";
                    break;
                case 0x60000:
                    errorParameterString = @"The sixth parameter caused the error.";
                    break;
                case 0x70000:
                    errorParameterString = @"The seventh parameter caused the error.";
                    break;
                case 0x80000:
                    errorParameterString = @"The eighth parameter caused the error.";
                    break;
                case 0x90000:
                    errorParameterString = @"The ninth parameter caused the error.";
                    break;
                case 0xA0000:
                    errorParameterString = @"The tenth parameter caused the error.";
                    break;
                case 0xB0000:
                    errorParameterString = @"The eleventh parameter caused the error.";
                    break;
                default:
                    break;
            }

            if (!string.IsNullOrEmpty(errorParameterString))
            {
                // A ", " separator is added only when an earlier part exists, so a code with no
                // type bits starts directly with "Error parameter:".
                if (!string.IsNullOrEmpty(ret)) { ret += ", "; }
                ret += string.Format("Error parameter: {0}", errorParameterString);
            }


            //Error Code
            //######################################
            uint errorCodeNumber = (adqError & 0x0000FFFF);
            // Code number 0 maps to an empty entry in the table, so it adds nothing either.
            string errorString = string.Empty;

            //Check if a specific error code is known.
            if (!errorMessages.TryGetValue(errorCodeNumber, out errorString))
            {
                // TryGetValue leaves the out value null on a miss; an unknown code number
                // therefore adds no part instead of failing.
                errorString = string.Empty;
            }
            if (!string.IsNullOrEmpty(errorString))
            {
                if (!string.IsNullOrEmpty(ret)) { ret += ", "; }
                ret += string.Format("Error code: {0}", errorString);
            }

            // Empty when no field decodes to text, for example for 0x00000000, where the type,
            // parameter and number all map to empty strings.
            return ret;
        }
        #endregion

        #region Backend
        /// <summary>
        /// Keyed only by the low 16 bits of a driver code, so type and parameter bits must be
        /// masked off before lookup, as BuildErrorMessage does; a new code needs only a new entry
        /// here.
        /// </summary>
        private static Dictionary<uint, string> errorMessages = new Dictionary<uint, string>() {
            {0x00000, ""},
            {0x00001, "Internal error."},
            {0x00002, "Invalid parameter. The number of the parameter (starting with 1) which caused the error is in bits 16 to 19."},
            {0x00003, "Not a single CYNOTEC device was found."},
            {0x00004, "Function adqOpen or adqOpenEx was called more than once."},
            {0x00005, "Function adqClose was called although neither adqOpen or adqOpenEx had been called."},
            {0x00006, "The board index does not exist."},
            {0x00007, "The internal function to open the device driver failed."},
            {0x00008, "The board does not have a module with the given index."},
            {0x00009, "The ID passed to the function adqQuery does not exist."},
            {0x0000A, "The size of the buffer is to small to hold the data."},
            {0x0000B, "The function is not supported by this module."},
            {0x0000C, "Function adqEnableIRQ was called, but the Interrupt is already enabled."},
            {0x0000D, "Function adqDisableIRQ was called, but the Interrupt is not enabled."},
            {0x0000E, "The function did not respond within the given timeout value."},
            {0x0000F, "The module is performing an operation, e.g. a timer controlled acquisition or output."},
            {0x00010, "The buffer in kernel space cannot store any more data."},
            {0x00011, "The AI module does not have a channel with this index."},
            {0x00012, "The AI channel does not have a range with this index."},
            {0x00013, "The given frame length does not correspond to the channel list passed in the last call to function adqAISetChannelList."},
            {0x00014, "Function adqWriteContinuous has been called, but a write operation is not currently running."},
            {0x00015, "The buffer in kernel space is empty."},
            {0x00016, "The size or ID of a structure passed to the routine was incorrect."},
            {0x00017, "The structure ID passed to a routine was incorrect."},
            {0x00018, "A general network error occurred on calling a routine on a remote system."},
            {0x00019, "A remote system did not reply within a reasonable period of time."},
            {0x0001A, "A valid frequency was not set for this module before starting a continuous operation."},
            {0x0001B, "The synchronous start group index is not valid for this board."},
            {0x0001C, "One or more of the modules in the module map for a synchronous start does not support a synchronous start."},
            {0x0001D, "Too many modules have been included in a group for a synchronous start."},
            {0x0001E, "At least one of the selected rising edges cannot be used to start the operation on this module."},
            {0x0001F, "At least one of the selected falling edges cannot be used to start the operation on this module."},
            {0x00020, "At least one of the selected rising edges cannot be used to stop the operation on this module."},
            {0x00021, "At least one of the selected falling edges cannot be used to stop the operation on this module."},
            {0x00022, "This module does not support a channel list per trigger acquisition."},
            {0x00023, "To automatically rearm a hardware trigger a start trigger and a stop trigger must be selected."},
            {0x00024, "A counter must be enabled with adqCNTREnable before it can be read."},
            {0x00025, "The counter cannot be read when the Null count bit is set. The new counter value has not yet been added. See documentation for Intel 8254."},
            {0x00026, "The module cannot be used for continuous operations."},
            {0x00027, "A routine has been called which is only valid for input modules, but this module is NOT an input module."},
            {0x00028, "The frequency for this module must be set before starting the operation."},
            {0x00029, "The acquisition is not (or no longer) running and there is no additional data from the last acquisition."},
            {0x0002A, "There is an existing read request for this module which has not yet been satisfied."},
            {0x0002B, "A routine has been called which is only valid for output modules, but this module is NOT an output module."},
            {0x0002C, "The output is not (or no longer) running."},
            {0x0002D, "There is an existing write request for this module which has not yet been satisfied."},
            {0x0002E, "adqGetNumberOfValuesTransferred - The information could not be obtained with the required precision."},
            {0x0002F, "A routine has been called which is only valid for interrupt sources, but this module is NOT an interrupt source."},
            {0x00030, "A calibration ID was used which is not valid for this module."},
            {0x00031, "The module cannot send all the data which has been requested."},
            {0x00032, "The module cannot process all the data which has been sent."},
            {0x00033, "The hardware served by this module returned an error."},
            {0x00034, "There is an existing PWM enable request for this module which has not yet been satisfied."},
            {0x00035, "There is an existing IRQWait request for this module which has not yet been satisfied."},
            {0x00036, "The averaging factor for adqAISetHardwareAveragingFactor must be a power of two between 1 and 65536."},
            {0x00037, "The averaging factor requested in adqAISetHardwareAveragingFactor is not available at the current sampling frequency."},
            {0x00038, "A required user-mode thread could not be started."},
            {0x00039, "The I2C slave address used is reserved for internal use."},
            {0x0003A, "The calibration ID is valid for this module, but has never been calibrated (default calibration)."},
            {0x0003B, "The operation has too few data."}
        };
        #endregion
    }
}
