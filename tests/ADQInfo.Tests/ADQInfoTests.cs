// ADQInfo's device-tree report, local and remote, through its own form (created, not shown), on
// the simulated board driver (stubs/adqdevice) with a state file of this test assembly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ADQInfo.Tests
{
    public class ADQInfoTests : IDisposable
    {
        private static readonly string StateFile = Path.Combine(Path.GetTempPath(), "ADQInfo.Tests.adqsim.state");

        static ADQInfoTests()
        {
            File.Delete(StateFile);
            Environment.SetEnvironmentVariable("ADQSIM_STATE", StateFile);
        }

        private readonly FormMain _form = new FormMain();

        public void Dispose() => _form.Dispose();

        private object Field(string name) =>
            typeof(FormMain).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_form);

        private void Call(string handler) =>
            typeof(FormMain).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(_form, new object[] { _form, EventArgs.Empty });

        private List<string> TreeLines()
        {
            var lines = new List<string>();
            void Walk(TreeNodeCollection nodes) { foreach (TreeNode n in nodes) { lines.Add(n.Text); Walk(n.Nodes); } }
            Walk(((TreeView)Field("tvInfo")).Nodes);
            return lines;
        }

        [Fact]
        public void LocalTreeShowsSystemBoardsAndEveryModuleType()
        {
            Call("FormMain_Shown");
            List<string> lines = TreeLines();
            Assert.Contains("Board number: 0 - ADQ-SIM-1", lines);
            Assert.Contains("Board number: 1 - ADQ-SIM-2", lines);
            Assert.DoesNotContain(lines, l => l.EndsWith("ADQ-SIM-3"));   // served to remote hosts only
            foreach (string type in new[] { "DI", "DO", "DIO", "Counter", "External Interrupt", "AI", "AO", "I2C", "PWM", "FIN", "I2SO" })
                Assert.Contains("Module type: " + type, lines);
            Assert.Contains("Installed location: Local", lines);
            Assert.DoesNotContain(lines, l => l.Contains("returned error number"));
        }

        [Fact]
        public void RemoteTreeShowsTheBoardsOfTheTypedHost()
        {
            ((TextBox)Field("textBoxIPAddresses")).Text = "simhost";
            Call("buttonOpenExtern_Click");
            List<string> lines = TreeLines();
            Assert.Contains(lines, l => l.StartsWith("Board number: ") && l.EndsWith(" - ADQ-SIM-3"));
            Assert.Contains("Remote IP address: simhost", lines);
            Assert.DoesNotContain("Installed location: Local", lines);
            Assert.DoesNotContain(lines, l => l.Contains("returned error number"));
        }
    }
}
