/*
 * Builds a single-window front end over three device groups: analog modules, digital I/O boards
 * and digital input modules. On load, a ModuleLocator fills three lists. Each combo box lists its
 * group by index, and each button calls a get, set or reset method on the selected item. Every
 * message from the locator and from whichever device is currently selected goes to one shared
 * handler, which appends it with a timestamp to the log text box. Closing the form asks the
 * locator to close the driver.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CommonSettings.CYNOTEC;
using CommonSettings.Utility;

namespace CommonSettings
{
    public partial class FormMain : Form
    {
        /// <summary>
        /// Sent to SetSelectedCalibration when the Factory radio button is checked, which is its
        /// initial state.
        /// </summary>
        private const uint CalibrationIdFactory = 0x00070000;
        /// <summary>
        /// Sent to SetSelectedCalibration when the User radio button is checked.
        /// </summary>
        private const uint CalibrationIdUser1 = 0x00070001;

        /// <summary>
        /// Filled by ModuleLocator during load. Each combo box index is used directly as an index
        /// into its matching list, so a list must keep its order once its combo box has been
        /// filled.
        /// </summary>
        private readonly List<AnalogModule> _analogModules = new List<AnalogModule>();
        private readonly List<Board> _dioBoards = new List<Board>();

        private readonly List<DigitalInputModule> _diModules = new List<DigitalInputModule>();
        /// <summary>
        /// Set only if the constructor succeeds. If it throws, the field stays null, which
        /// CloseAdqDriver checks for.
        /// </summary>
        private ModuleLocator _moduleLocator;
        /// <summary>
        /// Subscribed to OnInfoTextChanged only while selected, so only the chosen device writes
        /// into the log.
        /// </summary>
        private AnalogModule _selectedAnalogModule;
        private Board _selectedDioBoard;
        private DigitalInputModule _selectedDiModule;

        public FormMain()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The order of steps matters. Locating devices fills the lists, the fills copy names into
        /// the combo boxes, and only then does selecting index 0 fire each SelectedIndexChanged
        /// handler, which reads that device's current setting.
        /// </summary>
        private void FormMain_Load(object sender, EventArgs e)
        {
            try
            {
                _moduleLocator = new ModuleLocator(_analogModules, _diModules, _dioBoards, OnInfoTextChanged);

                _moduleLocator.InitModuleLocator();

                FillAiModuleCombobox();
                FillDioBoardCombobox();
                FillDiModuleCombobox();

                AddInfoTextLine(string.Format("Number of analog input and output modules found: {0}", _analogModules.Count));
                AddInfoTextLine(string.Format("Number of digital boards with TTL-voltage switching found: {0}", _dioBoards.Count));
                AddInfoTextLine(string.Format("Number of digital input modules with digital filters found: {0}", _diModules.Count));

                SelectFirstComboboxItem(coBoxAiModules);
                SelectFirstComboboxItem(coBoxDioBoards);
                SelectFirstComboboxItem(coBoxDiModules);
            }
            catch (DllNotFoundException ex)
            {
                // These lines bypass AddInfoTextLine and so carry no timestamp. After return the
                // combo boxes stay empty, so every button handler finds a null selection and does
                // nothing.
                textBoxInfo.AppendText("The CYNOTEC device driver is not properly installed." + Environment.NewLine);
                textBoxInfo.AppendText(ex.Message + Environment.NewLine);
                return;
            }
        }

        private void FillAiModuleCombobox()
        {
            coBoxAiModules.Items.Clear();

            foreach (AnalogModule analogModule in _analogModules)
                coBoxAiModules.Items.Add(analogModule.ModuleName);
        }

        private void FillDioBoardCombobox()
        {
            coBoxDioBoards.Items.Clear();

            foreach (Board dioBoard in _dioBoards)
                coBoxDioBoards.Items.Add(dioBoard.BoardName);
        }

        private void FillDiModuleCombobox()
        {
            coBoxDiModules.Items.Clear();

            foreach (DigitalInputModule diModule in _diModules)
                coBoxDiModules.Items.Add(diModule.ModuleName);
        }

        /// <summary>
        /// On an empty list SelectedIndex stays -1, and no SelectedIndexChanged handler runs.
        /// </summary>
        private void SelectFirstComboboxItem(ComboBox coBox)
        {
            if (coBox.Items.Count > 0)
                coBox.SelectedIndex = 0;
        }

        private void CoBoxAiModule_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Unsubscribing first means that when the same module is picked again, it ends up with
            // exactly one subscription rather than two.
            if (_selectedAnalogModule != null)
                _selectedAnalogModule.OnInfoTextChanged -= OnInfoTextChanged;

            if (coBoxAiModules.SelectedIndex < 0)
            {
                _selectedAnalogModule = null;
                return;
            }

            // Captured before reassignment, so the calibration is read only when the selection
            // actually changes to a different module.
            AnalogModule prevSelectedAnalogModule = _selectedAnalogModule;

            _selectedAnalogModule = _analogModules[coBoxAiModules.SelectedIndex];
            _selectedAnalogModule.OnInfoTextChanged += OnInfoTextChanged;

            // Worked case: at load, prev is null and index 0 gives a module, so
            // GetAnalogCalibration runs once.
            if (_selectedAnalogModule != prevSelectedAnalogModule)
                GetAnalogCalibration();
        }

        private void CoBoxDioBoard_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_selectedDioBoard != null)
                _selectedDioBoard.OnInfoTextChanged -= OnInfoTextChanged;

            if (coBoxDioBoards.SelectedIndex < 0)
            {
                _selectedDioBoard = null;
                return;
            }

            Board prevSelectedDioBoard = _selectedDioBoard;

            _selectedDioBoard = _dioBoards[coBoxDioBoards.SelectedIndex];
            _selectedDioBoard.OnInfoTextChanged += OnInfoTextChanged;

            // Only a newly chosen board refills the voltage list and reads back its current level.
            if (prevSelectedDioBoard != _selectedDioBoard)
            {
                FillVoltageLevelsComboBox();
                GetConfiguredTTLVoltage();
            }
        }

        private void FillVoltageLevelsComboBox()
        {
            coBoxVoltageLevels.Items.Clear();

            // Only the text is shown. BtnSetTTLVoltage_Click later recovers the pair by combo box
            // index, so items must be added in VoltageLevels order.
            foreach (KeyValuePair<uint, string> voltageLevel in _selectedDioBoard.VoltageLevels)
                coBoxVoltageLevels.Items.Add(voltageLevel.Value);

            SelectFirstComboboxItem(coBoxVoltageLevels);
        }

        private void CoBoxDiModule_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_selectedDiModule != null)
                _selectedDiModule.OnInfoTextChanged -= OnInfoTextChanged;

            if (coBoxDiModules.SelectedIndex < 0)
            {
                _selectedDiModule = null;
                return;
            }

            DigitalInputModule prevSelectedDiModule = _selectedDiModule;

            _selectedDiModule = _diModules[coBoxDiModules.SelectedIndex];
            _selectedDiModule.OnInfoTextChanged += OnInfoTextChanged;

            if (prevSelectedDiModule != _selectedDiModule)
            {
                FillFilterCombobox();
                GetDigitalFilter();
            }
        }

        private void FillFilterCombobox()
        {
            coBoxFilters.Items.Clear();

            // Leaves the filter list empty when no module is selected.
            if (_selectedDiModule == null)
                return;

            foreach (ulong filterTime in _selectedDiModule.FilterTimes)
                coBoxFilters.Items.Add(FormatFilterTime(filterTime));

            SelectFirstComboboxItem(coBoxFilters);
        }

        private void BtnSet_Calibration_Click(object sender, EventArgs e)
        {
            if (_selectedAnalogModule == null)
                return;

            // If neither radio button is checked, nothing is sent.
            if (RbtnFactory.Checked)
                SetAnalogCalibration(CalibrationIdFactory);
            else if (RbtnUser.Checked)
                SetAnalogCalibration(CalibrationIdUser1);
        }

        private void BtnGet_Calibration_Click(object sender, EventArgs e)
        {
            if (_selectedAnalogModule == null)
                return;

            GetAnalogCalibration();
        }

        /// <summary>
        /// Callers ensure _selectedAnalogModule is not null. The log line is written only when the
        /// module call returns true; on false this method adds nothing.
        /// </summary>
        private void GetAnalogCalibration()
        {
            if (_selectedAnalogModule.GetSelectedCalibration(out uint calibrationID))
            {
                string infoText = string.Format("Board {0}, Module {1}, Get Calibration: {2}", 
                    _selectedAnalogModule.BoardIndex,
                     _selectedAnalogModule.ModuleIndex,
                     AdqCommon.GetCalibrationText(calibrationID));

                AddInfoTextLine(infoText);
            }
        }

        private void SetAnalogCalibration(uint calibrationID)
        {
            if (_selectedAnalogModule.SetSelectedCalibration(calibrationID))
            {
                string infoText = string.Format("Board {0}, Module {1}, set Calibration: {2}",
                    _selectedAnalogModule.BoardIndex,
                    _selectedAnalogModule.ModuleIndex,
                    AdqCommon.GetCalibrationText(calibrationID));

                AddInfoTextLine(infoText);
            }
        }

        private void BtnGetTTLVoltage_Click(object sender, EventArgs e)
        {
            if (_selectedDioBoard == null)
                return;

            GetConfiguredTTLVoltage();
        }

        private void BtnSetTTLVoltage_Click(object sender, EventArgs e)
        {
            if (_selectedDioBoard == null)
                return;

            // The combo box's SelectedIndex selects the key/value pair from VoltageLevels by
            // position.
            SetDigitalVoltage(_selectedDioBoard.VoltageLevels[coBoxVoltageLevels.SelectedIndex]);
        }

        private void SetDigitalVoltage(KeyValuePair<uint, string> voltageLevel)
        {
            // The Key is sent to the board, and the Value is the text written to the log.
            if (_selectedDioBoard.SetTTLVoltage(voltageLevel.Key))
                AddInfoTextLine(string.Format("Board {0}, Set TTL-Voltage: {1}", _selectedDioBoard.BoardIndex, voltageLevel.Value));
        }

        private void GetConfiguredTTLVoltage()
        {
            // The raw value read back is turned into display text by AdqCommon.GetVoltageText.
            if (_selectedDioBoard.GetTTLVoltage(out uint ttlVoltage))
                AddInfoTextLine(string.Format("Board {0}, Get TTL-Voltage: {1}", _selectedDioBoard.BoardIndex, AdqCommon.GetVoltageText(ttlVoltage)));
        }

        private void BtnGetFilter_Click(object sender, EventArgs e)
        {
            if (_selectedDiModule == null)
                return;

            GetDigitalFilter();
        }

        private void BtnSetFilter_Click(object sender, EventArgs e)
        {
            if (_selectedDiModule == null)
                return;

            // Same index mapping as the voltage levels: the combo box position selects the
            // picosecond value from FilterTimes.
            SetDigitalFilter(_selectedDiModule.FilterTimes[coBoxFilters.SelectedIndex]);
        }
        
        private void GetDigitalFilter()
        {
            if (_selectedDiModule.GetDigitalFilter(out ulong filterPicoseconds))
            {
                string infoText = string.Format("Board {0}, Module {1}, Get Filter: {2}", 
                    _selectedDiModule.BoardIndex, 
                    _selectedDiModule.ModuleIndex, 
                    FormatFilterTime(filterPicoseconds));

                AddInfoTextLine(infoText);
            }
        }

        private void SetDigitalFilter(ulong filterPicoseconds)
        {
            if (_selectedDiModule.SetDigitalFilter(filterPicoseconds))
            {
                string infoText = string.Format("Board {0}, Module {1}, Set Filter: {2}", 
                    _selectedDiModule.BoardIndex, 
                    _selectedDiModule.ModuleIndex, 
                    FormatFilterTime(filterPicoseconds));

                AddInfoTextLine(infoText);
            }
        }

        /// <summary>
        /// Converts picoseconds to seconds before formatting. For example, 1,000,000 ps / 1e12
        /// gives 1e-6, which is passed with the unit "s".
        /// </summary>
        private string FormatFilterTime(ulong filterPicoseconds)
        {
            return AdqCommon.FormatDoubleValue(filterPicoseconds / 1e12, "s");
        }

        private void BtnResetAnalogModule_Click(object sender, EventArgs e)
        {
            if (_selectedAnalogModule == null)
                return;

            // The log line is added only when Reset returns true.
            if (_selectedAnalogModule.Reset())
                AddInfoTextLine(string.Format("Reset board {0}, module {1}", _selectedAnalogModule.BoardIndex, _selectedAnalogModule.ModuleIndex));
        }

        private void BtnResetDioBoard_Click(object sender, EventArgs e)
        {
            if (_selectedDioBoard == null)
                return;

            if (_selectedDioBoard.Reset())
                AddInfoTextLine(string.Format("Reset board {0}", _selectedDioBoard.BoardIndex));
        }

        private void BtnResetDiModule_Click(object sender, EventArgs e)
        {
            if (_selectedDiModule == null)
                return;

            if (_selectedDiModule.Reset())
                AddInfoTextLine(string.Format("Reset board {0}, module {1}", _selectedDiModule.BoardIndex, _selectedDiModule.ModuleIndex));
        }

        private void AddInfoTextLine(string text)
        {
            // Prefixes each line with the local time to the millisecond, as in "[14:03:07.125]
            // text".
            textBoxInfo.AppendText(string.Format("[{0}] {1}" + Environment.NewLine, DateTime.Now.ToString("HH:mm:ss.fff"), text));
        }

        /// <summary>
        /// One handler serves both the locator and every currently selected device, so their
        /// messages share the log's format and order.
        /// </summary>
        private void OnInfoTextChanged(object sender, InfoTextChangedEventArgs e)
        {
           AddInfoTextLine(e.InfoText);
        }

        /// <summary>
        /// This handler runs for every close path, including BtnClose_Click, so the driver is
        /// closed here rather than in the button handler.
        /// </summary>
        private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            CloseAdqDriver();
        }

        private void BtnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void CloseAdqDriver()
        {
            if (_moduleLocator != null)
                _moduleLocator.CloseAdqDriver();
        }

        private void BtnInfo_Click(object sender, EventArgs e)
        {
            // Shown modally, so the main form is blocked until the box is closed.
            using (AboutBox aboutBox = new AboutBox())
                aboutBox.ShowDialog();
        }

        private void BtnClear_Click(object sender, EventArgs e)
        {
            textBoxInfo.Clear();
        }
    }
}
