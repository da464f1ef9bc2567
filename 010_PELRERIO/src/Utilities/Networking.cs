/*
 * Lists neighbour IP addresses by running the system arp command with -a and pulling every
 * address-shaped token out of its text output. It runs synchronously and returns the parsed
 * addresses in order of appearance.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Net;
using System.Diagnostics;

namespace PELRERIO.Utilities
{
    internal class Networking
    {
        public static List<IPAddress> GetIPAddresses()
        {
            List<IPAddress> lst = new List<IPAddress>();

            // Execute the arp -a command
            Process pProcess = new Process();

            pProcess.StartInfo.FileName = "arp";
            pProcess.StartInfo.Arguments = "-a ";
            pProcess.StartInfo.UseShellExecute = false;
            pProcess.StartInfo.RedirectStandardOutput = true;
            pProcess.StartInfo.CreateNoWindow = true;
            pProcess.Start();
            //Get result
            string result = pProcess.StandardOutput.ReadToEnd();
            pProcess.Dispose();

            // Four groups of one to three digits, each optionally followed by a dot.
            // IPAddress.TryParse below is what actually filters out tokens that are not valid
            // addresses.
            string regexString = @"(?<ip>([0-9]{1,3}\.?){4})"; //regex matches ip-addresses

            foreach (Match match in Regex.Matches(result, regexString, RegexOptions.IgnoreCase))
            {
                // Every valid match is added, with no de-duplication, so an address that appears
                // more than once in the output appears more than once in the list.
                if (IPAddress.TryParse(match.Groups["ip"].Value, out IPAddress ip))
                {
                    lst.Add(ip);
                }
                else
                {
                    DebugManager.Debug.WarningWriteLine($"Invalid IP address in match: {match.ToString()}", "Networking");
                }
            }

            return lst;
        }
    }
}
