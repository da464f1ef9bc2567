/*
 * Single analog input read: on load the AI modules are located and listed; a channel and a range
 * of the selected module are chosen, and Read takes one value, shown converted to the range's
 * physical unit next to the raw value.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AISingle.CYNOTEC;
using AISingle.Utility;

namespace AISingle
{
    public partial class FormMain : Form
    {
        private const uint _aiModuleType = 0x30005;

        private readonly List<AnalogInputModule> _aiModules = new List<AnalogInputModule>();
        private ModuleLocator _moduleLocator;
        private AnalogInputModule _selectedAiModule;

        public FormMain()
        {
            InitializeComponent();
        }

        private void FormMain_Load(object sender, EventArgs e)
        {
            try
            {
                _moduleLocator = new ModuleLocator(_aiModules, _aiModuleType, OnInfoTextChanged);
                _moduleLocator.FindModules();
                foreach (var module in _aiModules)
                {
                    coBoxModules.Items.Add(module.ModuleName);
                }
                if (coBoxModules.Items.Count > 0)
                {
                    coBoxModules.SelectedIndex = 0;
                }
                AddInfoTextLine("Number of analog input modules found: " + _aiModules.Count);
            }
            catch (DllNotFoundException ex)
            {
                AddInfoTextLine("The device driver is not properly installed." + Environment.NewLine + ex.Message);
            }
            btnRead.Enabled = _selectedAiModule != null;
        }

        private void CoBoxModules_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_selectedAiModule != null)
            {
                _selectedAiModule.ModuleInfoTextChanged -= OnInfoTextChanged;
            }
            _selectedAiModule = _aiModules[coBoxModules.SelectedIndex];
            _selectedAiModule.ModuleInfoTextChanged += OnInfoTextChanged;

            coBoxChannels.Items.Clear();
            for (uint i = 0; i < _selectedAiModule.NumberOfChannels; i++)
            {
                coBoxChannels.Items.Add("Channel " + i);
            }
            coBoxRanges.Items.Clear();
            for (int i = 0; i < _selectedAiModule.NumberOfRanges; i++)
            {
                coBoxRanges.Items.Add(_selectedAiModule.GetRange(i).RangeText);
            }
            coBoxChannels.SelectedIndex = 0;
            coBoxRanges.SelectedIndex = 0;
            textBoxValue.Text = String.Empty;
            textBoxDigitalValue.Text = String.Empty;
        }

        private void BtnRead_Click(object sender, EventArgs e)
        {
            if (_selectedAiModule == null) return;

            uint adqError = _selectedAiModule.ReadSingleValue((uint)coBoxChannels.SelectedIndex,
                (uint)coBoxRanges.SelectedIndex, out uint value);
            if (adqError != 0)
            {
                textBoxValue.Text = String.Empty;
                textBoxDigitalValue.Text = String.Empty;
                return;
            }

            AnalogRange range = _selectedAiModule.SelectedRange;
            textBoxValue.Text = AdqCommon.FormatPhysicalValue(range.DigitalToPhysical(value)) + range.UnitSymbol;
            textBoxDigitalValue.Text = value.ToString();
            AddInfoTextLine($"{coBoxChannels.Text}, range {range.RangeText}: {textBoxValue.Text} (digital {value})");
        }

        private void OnInfoTextChanged(object sender, InfoTextChangedEventArgs e)
        {
            AddInfoTextLine(e.InfoText);
        }

        private void AddInfoTextLine(string text)
        {
            textBoxInfo.AppendText(String.Format("[{0}] {1}" + Environment.NewLine,
                DateTime.Now.ToString("HH:mm:ss.fff"), text));
        }

        private void BtnClear_Click(object sender, EventArgs e)
        {
            textBoxInfo.Clear();
        }

        private void BtnInfo_Click(object sender, EventArgs e)
        {
            var aboutBox = new AboutBox();
            aboutBox.ShowDialog();
        }

        private void BtnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void FormMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            _moduleLocator?.CloseAdqDriver();
        }
    }
}
