/*
 * Collects IPv4 addresses known to the operating system by running the arp command with -a and
 * scanning its text output.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Text.RegularExpressions;

namespace PELRERIO.Utilities
{
    internal class Networking
    {
        public static List<System.Net.IPAddress> GetIPAddresses()
        {
            List<System.Net.IPAddress> iPAddressList = new List<System.Net.IPAddress>();
            Process process = new Process()
            {
                StartInfo = {
                    FileName = "arp",
                    Arguments = "-a ",
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    CreateNoWindow = true
                }
            };
            process.Start();
            // ReadToEnd blocks until arp closes its output; if the arp executable cannot be found,
            // Start throws before this point.
            string str = process.StandardOutput.ReadToEnd();
            // Every address-shaped token is kept, in output order and with duplicates; TryParse
            // drops matches that are not valid addresses, such as 999.1.1.1.
            foreach (Match match in Regex.Matches(str, "(?<ip>([0-9]{1,3}\\.?){4})", RegexOptions.IgnoreCase))
            {
                System.Net.IPAddress result;
                if (System.Net.IPAddress.TryParse(match.Groups["ip"].Value, out result))
                {
                    iPAddressList.Add(result);
                }
            }
            return iPAddressList;
        }
    }
}
