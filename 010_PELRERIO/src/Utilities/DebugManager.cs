/*
 * Writes timestamped diagnostic lines to a text file through System.Diagnostics.Debug, with each
 * level gated by a TraceSwitch that falls back to Verbose when the config names no DebugLevel. The
 * first access to Debug builds the single instance. Its constructor replaces the default listener
 * with a file listener, so output goes only to a file whose name is taken from the time the class
 * was initialised. Every write method resets the indent, writes a timestamp and a tag (-U-, -E-,
 * -W-, -I-, -V-), then writes the message. All write methods carry Conditional("DEBUG"), so calls
 * to them are dropped from callers compiled without DEBUG.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Globalization;

namespace PELRERIO.Utilities
{
    /// <summary>
    /// The Singleton class defines the `Debug` getter, which
    /// serves as an alternative to constructor and allows clients
    /// to access the same instance of this class over and over.
    /// Debug print out manager.
    /// </summary>
    internal sealed class DebugManager
    {
        #region Attributes
        // Lazy instance of this class
        private static readonly Lazy<DebugManager> lazy = new Lazy<DebugManager>(() => new DebugManager());

        // Define debug switch
        static readonly TraceSwitch traceSwitch = new TraceSwitch("DebugLevel", "Debug switch.", "Verbose");

        // Define text trace listener
        static readonly TextWriterTraceListener textWriterTraceListener = new TextWriterTraceListener(string.Format("{0} {1}.{2}", "Trace", DateTime.Now.ToString("dd-MM-yyyy HH-mm-ss"), "txt"), "TextWriterTraceListener");
        #endregion

        #region Constructors
        /// <summary>
        /// Debug information.
        /// Different output levels: Off, Error, Warning, Info, Verbose.
        /// Edit app.config file XML attribute value to change the debug output level.
        /// </summary>
        /// <remarks>
        ///  <system.diagnostics>
        ///      <switches>
        ///         <add name = "DebugLevel" value ="Verbose" />
        ///      </switches>
        ///  </system.diagnostics>
        /// </remarks>
        private DebugManager()
        {
            // AutoFlush pushes each write straight to the file, so the file is current after every
            // call rather than only once Close runs.
            System.Diagnostics.Debug.AutoFlush = true;
            // Dropping the DefaultTraceListener keeps output away from an attached debugger, which
            // leaves the file as the only target unless other code adds listeners.
            System.Diagnostics.Debug.Listeners.Remove("Default");  // Remove Default DebugManager listener
            // In .NET Framework, Debug and Trace share one listener collection, so Trace output
            // also lands in this file.
            System.Diagnostics.Debug.Listeners.Add(textWriterTraceListener);
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~DebugManager()
        {
            // Closing Debug flushes and closes every registered listener, including the file.
            // Because the static Lazy keeps the instance referenced, this cannot run before
            // shutdown.
            System.Diagnostics.Debug.Close();
        }
        #endregion

        #region Properties
        public static DebugManager Debug
        {
            get
            {
                // Lazy's default mode is thread-safe, so concurrent first callers get one instance
                // and the listener setup runs once.
                return lazy.Value;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Writes environment details under a single -U- timestamp. Indent shifts the detail lines
        /// one level, and Unindent restores level zero before the closing blank line.
        /// </summary>
        [Conditional("DEBUG")]
        public void PrintInfo()
        {
            System.Diagnostics.Debug.Write(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss.fff") + " -U- ");
            System.Diagnostics.Debug.IndentLevel = 0;
            System.Diagnostics.Debug.WriteLine("Debugging Information:");
            System.Diagnostics.Debug.Indent();
            System.Diagnostics.Debug.WriteLine("Level: " + traceSwitch.Level.ToString());
            System.Diagnostics.Debug.WriteLine("DLL Name: " + Assembly.GetExecutingAssembly().GetName().FullName);
            System.Diagnostics.Debug.WriteLine("Time: " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss.fff"));
            System.Diagnostics.Debug.WriteLine("Culture Info: " + CultureInfo.CurrentCulture.ToString());
            System.Diagnostics.Debug.WriteLine("Is 64 Bit Operating System: " + Environment.Is64BitOperatingSystem.ToString());
            System.Diagnostics.Debug.WriteLine("OS Version: " + Environment.OSVersion?.ToString());
            System.Diagnostics.Debug.WriteLine("Version: " + Environment.Version?.ToString());
            System.Diagnostics.Debug.WriteLine("Machine Name: " + Environment.MachineName);
            System.Diagnostics.Debug.WriteLine("User Domain Name: " + Environment.UserDomainName);
            System.Diagnostics.Debug.WriteLine("User Name: " + Environment.UserName);
            System.Diagnostics.Debug.WriteLine("Current Directory: " + Environment.CurrentDirectory);
            System.Diagnostics.Debug.WriteLine("Command Line Arguments: " + string.Join(" ", Environment.GetCommandLineArgs()));
            System.Diagnostics.Debug.Unindent();
            System.Diagnostics.Debug.WriteLine("");
        }

        [Conditional("DEBUG")]
        public void PrintSeparator()
        {
            System.Diagnostics.Debug.IndentLevel = 0;
            System.Diagnostics.Debug.Write(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss.fff") + " -U- ");
            System.Diagnostics.Debug.WriteLine("---------------------------------------------------------------------------------------------------");
        }

        /// <summary>
        /// The -U- variants never consult the switch, so their lines appear even when DebugLevel is
        /// Off.
        /// </summary>
        [Conditional("DEBUG")]
        public void WriteLine(string message)
        {
            System.Diagnostics.Debug.IndentLevel = 0;
            System.Diagnostics.Debug.Write(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss.fff") + " -U- ");
            System.Diagnostics.Debug.WriteLine(message);
        }

        /// <summary>
        /// With a category, Debug writes "category: message" after the timestamp.
        /// </summary>
        [Conditional("DEBUG")]
        public void WriteLine(string message, string category)
        {
            System.Diagnostics.Debug.IndentLevel = 0;
            System.Diagnostics.Debug.Write(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss.fff") + " -U- ");
            System.Diagnostics.Debug.WriteLine(message, category);
        }

        /// <summary>
        /// Error lines appear whenever the switch is Error or higher. The prefix and the message
        /// use the same test, so a suppressed line leaves no stray timestamp.
        /// </summary>
        [Conditional("DEBUG")]
        public void ErrorWriteLine(string message, string category)
        {
            System.Diagnostics.Debug.IndentLevel = 0;
            System.Diagnostics.Debug.WriteIf(traceSwitch.TraceError, DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss.fff") + " -E- ");
            // Only the error methods re-indent continuation lines, so a multi-line message stays
            // aligned under the first line's text.
            System.Diagnostics.Debug.WriteLineIf(traceSwitch.TraceError, AddSpaceAfterNewLine(message), category);
        }

        [Conditional("DEBUG")]
        public void ErrorWriteLine(string message)
        {
            System.Diagnostics.Debug.IndentLevel = 0;
            System.Diagnostics.Debug.WriteIf(traceSwitch.TraceError, DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss.fff") + " -E- ");
            System.Diagnostics.Debug.WriteLineIf(traceSwitch.TraceError, AddSpaceAfterNewLine(message));
        }

        /// <summary>
        /// Warning lines appear at Warning, Info or Verbose, and their multi-line messages are not
        /// re-indented.
        /// </summary>
        [Conditional("DEBUG")]
        public void WarningWriteLine(string message, string category)
        {
            System.Diagnostics.Debug.IndentLevel = 0;
            System.Diagnostics.Debug.WriteIf(traceSwitch.TraceWarning, DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss.fff") + " -W- ");
            System.Diagnostics.Debug.WriteLineIf(traceSwitch.TraceWarning, message, category);
        }

        [Conditional("DEBUG")]
        public void WarningWriteLine(string message)
        {
            System.Diagnostics.Debug.IndentLevel = 0;
            System.Diagnostics.Debug.WriteIf(traceSwitch.TraceWarning, DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss.fff") + " -W- ");
            System.Diagnostics.Debug.WriteLineIf(traceSwitch.TraceWarning, message);
        }

        /// <summary>
        /// Info lines appear at Info or Verbose.
        /// </summary>
        [Conditional("DEBUG")]
        public void InfoWriteLine(string message, string category)
        {
            System.Diagnostics.Debug.IndentLevel = 0;
            System.Diagnostics.Debug.WriteIf(traceSwitch.TraceInfo, DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss.fff") + " -I- ");
            System.Diagnostics.Debug.WriteLineIf(traceSwitch.TraceInfo, message, category);
        }

        [Conditional("DEBUG")]
        public void InfoWriteLine(string message)
        {
            System.Diagnostics.Debug.IndentLevel = 0;
            System.Diagnostics.Debug.WriteIf(traceSwitch.TraceInfo, DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss.fff") + " -I- ");
            System.Diagnostics.Debug.WriteLineIf(traceSwitch.TraceInfo, message);
        }

        /// <summary>
        /// Verbose lines appear only when the switch is Verbose.
        /// </summary>
        [Conditional("DEBUG")]
        public void VerboseWriteLine(string message, string category)
        {
            System.Diagnostics.Debug.IndentLevel = 0;
            System.Diagnostics.Debug.WriteIf(traceSwitch.TraceVerbose, DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss.fff") + " -V- ");
            System.Diagnostics.Debug.WriteLineIf(traceSwitch.TraceVerbose, message, category);
        }

        [Conditional("DEBUG")]
        public void VerboseWriteLine(string message)
        {
            System.Diagnostics.Debug.IndentLevel = 0;
            System.Diagnostics.Debug.WriteIf(traceSwitch.TraceVerbose, DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss.fff") + " -V- ");
            System.Diagnostics.Debug.WriteLineIf(traceSwitch.TraceVerbose, message);
        }

        /// <summary>
        /// A null text throws NullReferenceException, and text without a newline comes back
        /// unchanged.
        /// </summary>
        private static string AddSpaceAfterNewLine(string text)
        {
            // The 28 spaces match the prefix width: 23 characters of timestamp plus 5 for " -E- ".
            // For example, "a\r\nb" becomes "a\r\n", then 28 spaces, then "b".
            return text.Replace(Environment.NewLine, Environment.NewLine + "                            ");
        }
        #endregion
    }
}
