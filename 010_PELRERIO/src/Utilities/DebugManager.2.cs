#region using

using System;
using System.Diagnostics;

#endregion

namespace PELRERIO.Utilities
{
    /// <summary>
    /// a central manager for debug output
    /// </summary>
    internal sealed class DebugManager
    {
        private static readonly Lazy<DebugManager> lazy = new Lazy<DebugManager>(() => new DebugManager());
        static readonly TraceSwitch traceSwitch = new TraceSwitch("DebugLevel", "Debug switch.", "Verbose");
        static readonly TextWriterTraceListener textWriterTraceListener = new TextWriterTraceListener($"{"Trace"} {DateTime.Now.ToString("dd-MM-yyyy HH-mm-ss")}.{"txt"}", "TextWriterTraceListener");
        public static DebugManager Debug
        {
            get { return lazy.Value; }
        }

        private DebugManager()
        {
            System.Diagnostics.Debug.AutoFlush = true;
            System.Diagnostics.Debug.Listeners.Remove("Default");
            System.Diagnostics.Debug.Listeners.Add(textWriterTraceListener);
        }

        ~DebugManager()
        {
        }

        /// <summary>
        /// Writes info to the debugger
        /// </summary>
        [Conditional("DEBUG")]
        public void PrintInfo()
        {
            System.Diagnostics.Debug.IndentLevel = 0;
        }

        /// <summary>
        /// Writes a separator to the debugger
        /// </summary>
        [Conditional("DEBUG")]
        public void PrintSeparator()
        {
            System.Diagnostics.Debug.IndentLevel = 0;
        }

        /// <summary>
        /// Writes a string to the debugger
        /// </summary>
        /// <param name="message"></param>
        [Conditional("DEBUG")]
        public void WriteLine(string message)
        {
            System.Diagnostics.Debug.IndentLevel = 0;
        }

        /// <summary>
        /// Writes a string with category header to the debugger
        /// </summary>
        /// <param name="message"></param>
        /// <param name="category"></param>
        [Conditional("DEBUG")]
        public void WriteLine(string message, string category)
        {
            System.Diagnostics.Debug.IndentLevel = 0;
        }

        /// <summary>
        /// Writes an error with category header to the debugger
        /// </summary>
        /// <param name="message"></param>
        /// <param name="category"></param>
        [Conditional("DEBUG")]
        public void ErrorWriteLine(string message, string category)
        {
            System.Diagnostics.Debug.IndentLevel = 0;
        }

        /// <summary>
        /// Writes an error to the debugger
        /// </summary>
        /// <param name="message"></param>
        [Conditional("DEBUG")]
        public void ErrorWriteLine(string message)
        {
            System.Diagnostics.Debug.IndentLevel = 0;
        }

        /// <summary>
        /// Writes a warning with category header to the debugger
        /// </summary>
        /// <param name="message"></param>
        /// <param name="category"></param>
        [Conditional("DEBUG")]
        public void WarningWriteLine(string message, string category)
        {
            System.Diagnostics.Debug.IndentLevel = 0;
        }

        /// <summary>
        /// Writes a warning to the debugger
        /// </summary>
        /// <param name="message"></param>
        [Conditional("DEBUG")]
        public void WarningWriteLine(string message)
        {
            System.Diagnostics.Debug.IndentLevel = 0;
        }

        /// <summary>
        /// Writes an information message with category header to the debugger
        /// </summary>
        /// <param name="message"></param>
        /// <param name="category"></param>
        [Conditional("DEBUG")]
        public void InfoWriteLine(string message, string category)
        {
            System.Diagnostics.Debug.IndentLevel = 0;
        }

        /// <summary>
        /// Writes an information message with category header to the debugger. 
        /// </summary>
        /// <param name="message"></param>
        [Conditional("DEBUG")]
        public void InfoWriteLine(string message)
        {
            System.Diagnostics.Debug.IndentLevel = 0;
        }

        /// <summary>
        /// Writes a detailed trace message with category header to the debugger
        /// </summary>
        /// <param name="message"></param>
        /// <param name="category"></param>
        [Conditional("DEBUG")]
        public void VerboseWriteLine(string message, string category)
        {
            System.Diagnostics.Debug.IndentLevel = 0;
        }

        /// <summary>
        /// Writes a detailed trace message with category header to the debugger
        /// </summary>
        /// <param name="message"></param>
        [Conditional("DEBUG")]
        public void VerboseWriteLine(string message)
        {
            System.Diagnostics.Debug.IndentLevel = 0;
        }
        
        private static string AddSpaceAfterNewLine(string text)
        {
            return (text.Replace(Environment.NewLine, Environment.NewLine + "                            "));
        }
    }
}
