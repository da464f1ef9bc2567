/*
 * Writes single values to digital output modules: on load the locator finds the DO and DIO
 * modules, the three preset buttons write the module's OutputValue1-3, Write writes the typed
 * hexadecimal value (at most MaxPortValue), Reset resets the module, and closing the form
 * closes the driver.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using DOSingle.CYNOTEC;
using DISingle.Utility;

namespace DOSingle
{
    public partial class FormMain : Form
    {
        private const uint ModuleTypeDo = 0x30001;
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
                _moduleLocator = new ModuleLocator(_modules, new List<uint> { ModuleTypeDo, ModuleTypeDio }, OnInfoTextChanged);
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

            AddInfoTextLine("Number of digital output modules found: " + _modules.Count);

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
                _selectedModule.InfoTextChanged -= OnInfoTextChanged;
            }

            _selectedModule = coBoxModules.SelectedIndex < 0 ? null : _modules[coBoxModules.SelectedIndex];

            if (_selectedModule != null)
            {
                _selectedModule.InfoTextChanged += OnInfoTextChanged;
                btnWriteValue1.Text = $"0x{_selectedModule.OutputValue1:X}";
                btnWriteValue2.Text = $"0x{_selectedModule.OutputValue2:X}";
                btnWriteValue3.Text = $"0x{_selectedModule.OutputValue3:X}";
                lblMaxValue.Text = $"(max. 0x{_selectedModule.MaxPortValue:X})";
            }

            EnableUI(_selectedModule != null);
        }

        private void BtnWriteValue1_Click(object sender, EventArgs e)
        {
            Write(_selectedModule.OutputValue1);
        }

        private void BtnWriteValue2_Click(object sender, EventArgs e)
        {
            Write(_selectedModule.OutputValue2);
        }

        private void BtnWriteValue3_Click(object sender, EventArgs e)
        {
            Write(_selectedModule.OutputValue3);
        }

        private void BtnWrite_Click(object sender, EventArgs e)
        {
            string text = textBoxValue.Text.Trim();

            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                text = text.Substring(2);
            }

            if (!uint.TryParse(text, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out uint value)
                || value > _selectedModule.MaxPortValue)
            {
                AddInfoTextLine($"Please enter a hexadecimal value from 0 to 0x{_selectedModule.MaxPortValue:X}.");
                return;
            }

            Write(value);
        }

        private void Write(uint value)
        {
            if (_selectedModule.WriteSingle(value))
            {
                AddInfoTextLine($"Written: 0x{value:X}");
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
            btnWriteValue1.Enabled = enabled;
            btnWriteValue2.Enabled = enabled;
            btnWriteValue3.Enabled = enabled;
            btnWrite.Enabled = enabled;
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
