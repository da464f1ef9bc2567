/*
 * Reads single values from digital input modules: on load the locator finds the DI and DIO
 * modules, Read reads one value from the selected module and shows it in binary, Reset resets
 * the module, and closing the form closes the driver.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DISingle.CYNOTEC;
using DISingle.Utility;

namespace DISingle
{
    public partial class FormMain : Form
    {
        private const uint ModuleTypeDi = 0x30000;
        private const uint ModuleTypeDio = 0x30002;

        private readonly List<DigitalModule> _modules = new List<DigitalModule>();
        private ModuleLocator _moduleLocator;
        private DigitalModule _selectedModule;

        public FormMain()
        {
            InitializeComponent();
        }

        private void FormMain_Load(object sender, EventArgs e)
        {
            EnableUI(false);

            try
            {
                _moduleLocator = new ModuleLocator(_modules, new List<uint> { ModuleTypeDi, ModuleTypeDio }, OnInfoTextChanged);
                _moduleLocator.FindModules();
            }
            catch (DllNotFoundException ex)
            {
                AddInfoTextLine("The device driver is not properly installed." + Environment.NewLine + ex.Message);
                return;
            }

            foreach (var module in _modules)
            {
                coBoxModules.Items.Add(module.ModuleName);
            }

            AddInfoTextLine("Number of digital input modules found: " + _modules.Count);

            if (coBoxModules.Items.Count > 0)
            {
                coBoxModules.SelectedIndex = 0;
            }
        }

        private void FormMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            _moduleLocator?.CloseAdqDriver();
        }

        private void CoBoxModules_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_selectedModule != null)
            {
                _selectedModule.ModuleInfoTextChanged -= OnInfoTextChanged;
            }

            _selectedModule = coBoxModules.SelectedIndex < 0 ? null : _modules[coBoxModules.SelectedIndex];
            textBoxValue.Text = string.Empty;

            if (_selectedModule != null)
            {
                _selectedModule.ModuleInfoTextChanged += OnInfoTextChanged;
            }

            EnableUI(_selectedModule != null);
        }

        private void BtnRead_Click(object sender, EventArgs e)
        {
            if (_selectedModule.ReadSingle(out uint value))
            {
                textBoxValue.Text = AdqCommon.IntToBin(value, _selectedModule.PortWidthBits);
            }
            else
            {
                textBoxValue.Text = string.Empty;
            }
        }

        private void BtnReset_Click(object sender, EventArgs e)
        {
            if (_selectedModule.ResetModule())
            {
                AddInfoTextLine($"Reset board {_selectedModule.BoardIndex} module {_selectedModule.ModuleIndex}");
            }
        }

        private void EnableUI(bool enabled)
        {
            btnRead.Enabled = enabled;
            btnReset.Enabled = enabled;
        }

        private void OnInfoTextChanged(object sender, InfoTextChangedEventArgs e)
        {
            AddInfoTextLine(e.InfoText);
        }

        private void AddInfoTextLine(string text)
        {
            textBoxInfo.AppendText($"[{DateTime.Now:HH:mm:ss}] {text}{Environment.NewLine}");
        }
    }
}
