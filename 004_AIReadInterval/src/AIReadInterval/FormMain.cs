/*
 * Main window of a tool that reads analog input modules and shows their values in lists, text
 * boxes and charts. On load it prepares the combo boxes, the rows of the values list and the
 * format strings. It then has a ModuleLocator fill _aiModules, lists those modules and selects the
 * first one. Selecting a module unhooks and releases the previous one, hooks the new one's info
 * text into the log box, and rebuilds the channel rows and the range menu. Each channel's range
 * can be changed in two ways: per cell, through a floating combo box opened by a matching
 * mouse-down and mouse-up on the range cell, or for all rows at once from the context menu. The
 * Remote button reopens the driver for a list of hosts and searches for modules again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using AIReadInterval.CYNOTEC;
using AIReadInterval.Utility;


namespace AIReadInterval
{
    public partial class FormMain : Form
    {
        #region fields

        /// <summary>
        /// Position of the range column in a channel row: FillChannels adds the range text as the
        /// first subitem after the channel name, so it sits at index 1.
        /// </summary>
        private const int _rangeSubItemIndex = 1;
        /// <summary>
        /// The _idx constants are item positions in the matching combo boxes, so they only hold
        /// while those boxes keep their item order.
        /// </summary>
        private const int _idxChartTypeLine = 0;
        private const int _idxChartTypeLineAndMarkers = 1;
        private const int _idxXAxisLabelsTime = 0;
        private const int _idxGraphsToDisplayAllValues = 0;
        private const int _idxGraphsToDisplayDBU = 1;
        private const int _idxGraphsToDisplayDB = 2;
        /// <summary>
        /// The constructor selects this entry as the default graph choice.
        /// </summary>
        private const int _idxGraphsToDisplayAllValuesAndDBUSeparated = 3;
        private const int _idxGraphsToDisplayAllValuesAndDBUTogether = 4;
        private const int _idxGraphicCoherentDB = 0;
        private const int _idxGraphicCoherentDBU = 1;
        private const int _idxColorSimilar = 0;
        private const int _idxColorRed = 1;

        private const string _txtTimeMs = "ms";
        private const string _txtTimeSec = "sec";
        private const string _txtTimeMin = "min";
        private const string _txtTimeHour = "h";
        private const string _txtFftWindowHann = "Hann";
        private const string _txtFftWindowHamming = "Hamming";
        private const string _txtFftWindowRectangular = "Rectangular";
        private const string _txtFftWindowBartlett = "Bartlett";
        private const string _txtFftWindowFlatTop = "Flat Top";
        private const string _txtFftWindowHarrisNutall = "Harris-Nutall";
        private const string _txtFftWindowBlackmanHarris7 = "Blackman-Harris 7-Term";

        // TextBox labels calculated
        private const string _txtAverageValues = "Average values";
        private const string _txtRmsValues = "RMS values";
        private const string _txtMinValues = "Minimum values";
        private const string _txtMaxValues = "Maximum values";
        private const string _txtPeek2PeekValues = "Peek-to-Peek values";
        private const string _txtMainFrequencies = "Main frequencies";
        private const string _txtFrequencyProportions = "Frequency proportions";
        private const string _txtThdValues = "THD values";
        private const string _txtThdrNValues = "THDr+N values";
        private const string _txtThdfNValues = "THDf+N values";
        private const string _txtRmsSpectrum = "RMS spectrum";

        // Labels coherent
        private const string _txtMainFrequCoh = "Main frequencies Coherent";
        private const string _txtFrequPropCoh = "Frequency proportions Coherent";
        private const string _txtThdValuesCoh = "THD values Coherent";
        private const string _txtThdrNValuesCoh = "THDr+N values Coherent";
        private const string _txtThdfNValuesCoh = "THDf+N values Coherent";
        private const string _txtRmsSpectrumCoh = "RMS spectrum Coherent";

        // ListView items
        private ListViewItem _lvItemAvgValue;
        private ListViewItem _lvItemRmsValue;
        private ListViewItem _lvItemMinValue;
        private ListViewItem _lvItemMaxValue;
        private ListViewItem _lvItemP2PValue;
        private ListViewItem _lvItemThdValue;
        private ListViewItem _lvItemThdrPlusNValue;
        private ListViewItem _lvItemThdfPlusNValue;
        private ListViewItem _lvItemMainFrequencyValue;
        private ListViewItem _lvItemFrequencyProportionValue;
        private ListViewItem _lvItemRmsValueSpectrumValue;
        private ListViewItem _lvItemThdCoherentValue;
        private ListViewItem _lvItemThdrPlusNCoherentValue;
        private ListViewItem _lvItemThdfPlusNCoherentValue;
        private ListViewItem _lvItemMainFrequencyCoherentValue;
        private ListViewItem _lvItemFrequencyProportionCoherentValue;
        private ListViewItem _lvItemRmsValueSpectrumCoherentValue;

        // ListView items name
        private const string _fmtNames = "{0} [{1}]";
        private const string _lvNameAvg = "Average";
        private const string _lvNameRms = "RMS";
        private const string _lvNameMin = "Min value";
        private const string _lvNameMax = "Max value";
        private const string _lvNameP2P = "Peak-to-Peak";
        private const string _lvNameThd = "THD [%]";
        private const string _lvNameThdrPlusN = "THDr+N [%]";
        private const string _lvNameThdfPlusN = "THDf+N [%]";
        private const string _lvNameMainFrequency = "Frequency [Hz]";
        private const string _lvNameFrequencyProportion = "Freq. proportion [%]";
        private const string _lvNameRmsSpectrum = "RMS spectrum";
        private const string _lvNameThdCoherent = "THD Coherent [%]";
        private const string _lvNameThdrPlusNCoherent = "THDr+N Coherent [%]";
        private const string _lvNameThdfPlusNCoherent = "THDf+N Coherent [%]";
        private const string _lvNameMainFrequencyCoherent = "Frequency Coherent [Hz]";
        private const string _lvNameFrequencyProportionCoherent = "Freq. proportion Coherent [%]";
        private const string _lvNameRmsSpectrumCoherent = "RMS spectrum Coherent";

        // Titles FFT
        private const string _titleAllValues = "All Values";
        private const string _titleAllValuesAndDBU = "All Values and FFT";
        private const string _titleDBU = "dBu";
        private const string _titleDB = "dB";
        private const string _titleFrequency = "Frequency [Hz]";
        private const string _titleFFTINDBU = "FFT [dBu]";
        private const string _titleFFTINDB = "FFT [dB]";
        private const string _titleFFTCoherentDBU = "FFT coherent [dBu]";
        private const string _titleFFTCoherentDB = "FFT coherent [dB]";
        private const string _xAxisLabelTime = "Time";
        private const string _xAxisLabelFrameIndex = "Frame index";

        // Series name
        private const string _SeriesConstAllValues = "AllValues";
        private const string _SeriesConstDBU = "DBU";
        private const string _SeriesConstFFT = "FFT";
        private const string _SeriesConstCalculated = "Calculated";

        // Gain and filter
        public double SCUGain { get; private set; }

        /// <summary>
        /// Starts as null in the constructor.
        /// </summary>
        public double[] FilterCoefficients { get; private set; }

        /// <summary>
        /// The ModuleLocator is given this same list instance and fills it. Items are added to
        /// coBoxModules in the same order, so a combo index can be used directly as an index into
        /// this list.
        /// </summary>
        private readonly List<AnalogInputModule> _aiModules = new List<AnalogInputModule>();
        /// <summary>
        /// Index of the module last handled by the selection handler; -1 means none. Repeated
        /// events for the same index are ignored.
        /// </summary>
        private int _selectedModuleItemIndex = -1;

        private ModuleLocator _moduleLocator;
        private AnalogInputModule _selectedAiModule;
        private string _selectedUnitSymbol;
        private bool _moduleIsBusy;

        /// <summary>
        /// The custom format "0" rounds to a whole number, for example 3.6 gives "4".
        /// </summary>
        private readonly string _fmtStringDBIndex = "{0:0}";
        private string _fmtStringDigitalPhysical;
        private string _fmtStringPhysValues;
        private string _fmtStringFftValues;
        private string _fmtStringDBValues;

        /// <summary>
        /// Floating range editor built in code rather than as a designer control; InitRangeComboBox
        /// sets it up and it stays hidden except while a range cell is being edited.
        /// </summary>
        private readonly ComboBox _coBoxRanges = new ComboBox();
        /// <summary>
        /// Hit test taken on mouse-down in the channel list. Mouse-up compares against it, and the
        /// editor handlers use its Item to know which row to update.
        /// </summary>
        private ListViewHitTestInfo _hitinfoChannelList;
        private CsvFileWriter _csvFileWriter;
        private SignalUtility _signalUtility;

        private DateTime _startDateTime;
        private string _imgInitialDirectory = String.Empty;
        private string _csvFilesFolder;

        private int _intervalsRead;
        private int _maxIntervalsToDisplay;
        private int _stopAfterIntervals;
        private string[] _xAxisLabelsUserConfigurable;

        private bool _isFormClosing;
        /// <summary>
        /// While true, LvChannelList_MouseUp does not open the range editor.
        /// </summary>
        private bool _isIntervalReading;
        private bool _updateFftChartNeeded;

        // Others
        private readonly Color _gridLineColor = Color.DarkSlateGray;
        private readonly Color _labelColor = Color.LightSkyBlue;

        private bool _noSwitchBackAfterAutoRangeChange;
        #endregion

        #region controls

        private IContainer components;
        private Label label1;
        private ComboBox coBoxModules;
        private Button btnReset;
        private Button btnClose;
        private Button btnInfo;
        private Button btnClear;
        private Button btnStartStop;
        private Label label2;
        private TextBox textBoxSampleFrequency;
        private Label label5;
        private ComboBox coBoxNumOfFrames;
        private TextBox textBoxInfo;
        private Label label8;
        private Label lblDuration;
        private TextBox textBoxActualFrequency;
        private Label label9;
        private BackgroundWorker backgroundWorker1;
        private Label label4;
        private TextBox textBoxNumberOfValues;
        private Label label6;
        private TextBox textBoxNumberOfSelectedChannels;
        private System.Windows.Forms.Timer timerPause;
        private Label label7;
        private TextBox textBoxTime;
        private ComboBox coBoxTimeUnit;
        private Button btnSetConfig;
        private TabControl tabControl1;
        private TabPage tpInfo;
        private TextBox textBoxProgress;
        private CheckBox chkBoxWriteCsvFileCalculated;
        private CheckBox chkBoxWriteCsvFileAllValues;
        private TabPage tpCsv;
        private Label label10;
        private TextBox textBoxCsvFileFolder;
        private Button btnSelectCsvFolder;
        private FolderBrowserDialog folderBrowserDialog1;
        private Label label12;
        private NumericUpDown numUDStopAfterIntervals;
        private Button btnSaveInfo;
        private SaveFileDialog saveFileDialog1;
        private TabPage tpChartCalculatedValues;
        private Chart chartCalculated;
        private TableLayoutPanel tableLayoutPanel2;
        private TabPage tpTextValues;
        private ListView lvValues;
        private ColumnHeader columnHeader2;
        private Label label15;
        private ContextMenuStrip contextMnuStripChanList;
        private ToolStripMenuItem tsMnuItemSelectAll;
        private ToolStripMenuItem tsMnuItemInvertSelection;
        private ToolStripMenuItem tsMnuItemSelectNone;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem tsMnuItemSetRange;
        private ListViewWithComboBox lvChannelList;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader4;
        private ContextMenuStrip contextMnuStripChart;
        private ToolStripMenuItem tsMenuItemSaveGraphic;
        private ToolStripMenuItem tsMnuItemCopyToClipboard;
        private TabPage tpSettings;
        private GroupBox groupBox2;
        private Label label11;
        private NumericUpDown numUDDecimalPlaces;
        private CheckBox chkBoxShowGraphicCalculated;
        private ComboBox coBoxCalculatedType;
        private Label label18;
        private ComboBox coBoxChartTypeCalculated;
        private Label label19;
        private ComboBox coBoxXAxisLabelsCalcValues;
        private Label label14;
        private NumericUpDown numUDMaxIntervalsToDisplay;
        private GroupBox groupBox3;
        private Button btnCalculateFft;
        private TabPage tabPageFftValues;
        private TextBox textBoxFftValues;
        private ComboBox coBoxWindowFunction;
        private Label label22;
        private CheckBox chkBoxWriteFftValues;
        private CheckBox chkBoxDisplayFftValues;
        private Label label20;
        private NumericUpDown numUDDecimalPlacesFft;
        private ProgressBar pBarIntervals;
        private Button btnSaveLastInterval;
        private TextBox textBoxCsvFileNameAllValues;
        private TextBox textBoxCsvFileNameCalculated;
        private TextBox textBoxCsvFileNameFftValues;
        private TextBox textBoxOverlap;
        private Label label21;
        private TextBox textBoxFrequIgnoreAbove;
        private TextBox textBoxFrequIgnoreBelow;
        private Label label24;
        private Label label23;
        private TextBox textBoxSineSignalFrequency;
        private Label label25;
        private TabPage tpChartFftCoherent;
        private TabPage tpFftValuesCoherent;
        private TextBox textBoxFftValuesCoherent;
        private CheckBox chkBoxDisplayFftCoherentValues;
        private GroupBox groupBox4;
        private Label label26;
        private Chart chartFftCoherent;
        private TextBox textBoxCsvFileNameFftCoherentValues;
        private CheckBox chkBoxWriteFftCoherentValues;
        private TabPage tpChartFftAndAllValues;
        private Chart chartUserConfigurable;
        private Label label16;
        private ComboBox coBoxChartGraphicToDisplay;
        private GroupBox groupBox5;
        private ComboBox coBoxXAxisLabelsUserConfigurable;
        private ComboBox coBoxChartTypeUserConfigurable;
        private Label label28;
        private Label label27;
        private CheckBox chkBoxShowGraphicUserConfigurable;
        private ComboBox coBoxSpectrumSize;
        private GroupBox groupBox1;
        private CheckBox chkBoxShowGraphicCoherent;
        private ComboBox coBoxChartTypeGraphicCoherent;
        private ComboBox coBoxChartGraphicCoherent;
        private Label label29;
        private Label label17;
        private GroupBox groupBox7;
        private GroupBox groupBox6;
        private ComboBox coBoxColor;
        private Label label3;
        private CheckBox chkBoxAutoScaleUserConfig;
        private CheckBox chkBoxAutoScaleCoherent;
        private CheckBox chBoxAutoScaleCalculated;
        private GroupBox gbAdq412;
        private CheckBox cbNoSwitchBackAfterAutoRangeChange;
        private Button buttonRemote;
        private TextBox textBoxIPAddresses;
        private Label label13;
        private GroupBox gbApplyFilter;
        private ComboBox cmbFilters;
        private Label label30;
        private GroupBox gbSCUGain;
        private TextBox tbSCUGain;
        private Label label31;

        #endregion

        #region constructor

        /// <summary>
        /// InitializeComponent has to run first, because every later step uses designer-created
        /// controls, including the range editor, which is parented to lvChannelList.
        /// </summary>
        public FormMain()
        {
            InitializeComponent();

            AdqCommon.SetDoubleBuffered(lvChannelList);
            AdqCommon.SetDoubleBuffered(lvValues);

            InitRangeComboBox();

            // Default selections are set here, so each chart option combo box has a value before
            // FormMain_Load runs.
            coBoxChartTypeUserConfigurable.SelectedIndex = 0;
            coBoxXAxisLabelsUserConfigurable.SelectedIndex = 0;
            coBoxChartGraphicToDisplay.SelectedIndex = _idxGraphsToDisplayAllValuesAndDBUSeparated;

            coBoxChartTypeGraphicCoherent.SelectedIndex = 0;
            coBoxChartGraphicCoherent.SelectedIndex = _idxGraphicCoherentDBU;

            coBoxChartTypeCalculated.SelectedIndex = 0;
            coBoxXAxisLabelsCalcValues.SelectedIndex = 0;
            coBoxCalculatedType.SelectedIndex = 0;

            coBoxColor.SelectedIndex = _idxColorRed;

            textBoxOverlap.Text = AdqCommon.DefaultWindowOverlapping.ToString();

            // The filter box lists every value of EnumFilters.
            cmbFilters.DataSource = Enum.GetValues(typeof(EnumFilters));

            // The gain starts at 1 and its text box shows the same value; no filter coefficients
            // are set until one is chosen.
            SCUGain = 1;
            tbSCUGain.Text = SCUGain.ToString();
            FilterCoefficients = null;
        }

        #endregion

        #region private methods

        /// <summary>
        /// The UI starts disabled. It is enabled again only when a module gets selected, so if the
        /// search finds no module, nothing is selected and the controls stay disabled.
        /// </summary>
        private void FormMain_Load(object sender, EventArgs e)
        {
            EnableUI(false);

            try
            {

                InitTimeValueComboBox();
                InitWindowFunctionComboBox();
                InitCalculatedValuesComboBox();
                InitCsvFilesFolder();
                InitValuesListView();

                // The format strings are set before the module search, which comes before any
                // value is displayed.
                SetFormatStrings((int)numUDDecimalPlaces.Value);
                SetFormatStringFft((int)numUDDecimalPlacesFft.Value);

                // The locator gets the shared module list and the log callback. FindModules fills
                // the list; the combo box is then filled from it, and selecting item 0 runs
                // CoBoxModules_SelectedIndexChanged, which binds the first module.
                _moduleLocator = new ModuleLocator(_aiModules, OnModuleInfoTextChanged);
                _moduleLocator.FindModules();
                FillModuleCombobox();
                SelectFirstComboboxItem(coBoxModules);

                textBoxInfo.AppendText($"Number of analog input modules found: {_aiModules.Count}{Environment.NewLine}");
            }
            catch (DllNotFoundException DllEx)
            {
                // The CYNOTEC driver is not installed properly so the DLL CYNOTEC.dll could not be found.
                textBoxInfo.AppendText("The device driver is not properly installed." + Environment.NewLine);
                textBoxInfo.AppendText(DllEx.Message + Environment.NewLine);
                return;
            }
        }

        /// <summary>
        /// Rebuilds the module list for the hosts in textBoxIPAddresses: it opens the driver with
        /// that list, clears the old modules, searches again without reopening the driver, and
        /// selects the first module found.
        /// </summary>
        private void ButtonRemote_Click(object sender, EventArgs e)
        {
            // Hosts are split on semicolons; the list ends with "" and null, as the driver expects.
            string[] hosts = (textBoxIPAddresses.Text + ";").Split(';');
            Array.Resize(ref hosts, hosts.Length + 1);
            CloseAdqDriver();
            uint adqError = PELRERIO.Devices.Boards.AdqDriver.adqOpenEx(hosts);
            // A nonzero return is logged in hex, and the method stops with the current module list
            // left as it is.
            if (adqError != 0)
            {
                textBoxInfo.AppendText($"API-function adqOpenEx returned Error number: 0x{adqError:X}{Environment.NewLine}");
                return;
            }
            coBoxModules.SelectedIndex = -1;   // releases the old module, so that index 0 selects the new one
            // The locator refills this same list instance, so it is emptied first; otherwise the
            // old entries would stay in front and combo indices would point at the wrong modules.
            _aiModules.Clear();
            _moduleLocator.FindModulesWithOutOpenAdqDriver();
            FillModuleCombobox();
            SelectFirstComboboxItem(coBoxModules);
            textBoxInfo.AppendText($"Number of analog input modules found: {_aiModules.Count}{Environment.NewLine}");
        }

        /// <summary>
        /// DropDownList restricts the choice to the listed ranges. Making lvChannelList the parent
        /// lets subitem bounds, which are in list view coordinates, place the box directly over a
        /// cell. Closing the drop-down or leaving the box both commit the choice through
        /// UpdateListViewItemChannelList, and the key handler commits on Enter and cancels on Esc.
        /// </summary>
        private void InitRangeComboBox()
        {
            _coBoxRanges.DropDownStyle = ComboBoxStyle.DropDownList;
            _coBoxRanges.Parent = lvChannelList;
            _coBoxRanges.Visible = false;
            _coBoxRanges.DropDownClosed += CoBoxRanges_DropDownClosed;
            _coBoxRanges.Leave += CoBoxRanges_Leave;
            _coBoxRanges.KeyPress += CoBoxRanges_KeyPress;
        }

        private void InitCsvFilesFolder()
        {
            // Personal = MyDocuments
            _csvFilesFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                "AIReadInterval");
            textBoxCsvFileFolder.Text = _csvFilesFolder;
        }

        /// <summary>
        /// Items are added in list order, which keeps combo index and _aiModules index the same.
        /// </summary>
        private void FillModuleCombobox()
        {
            coBoxModules.Items.Clear();
            foreach (AnalogInputModule aiModule in _aiModules)
            {
                coBoxModules.Items.Add(aiModule.ModuleName);
            }
        }

        private void InitValuesListView()
        {
            _lvItemAvgValue = AddListViewItem(_lvNameAvg);
            _lvItemRmsValue = AddListViewItem(_lvNameRms);
            _lvItemMinValue = AddListViewItem(_lvNameMin);
            _lvItemMaxValue = AddListViewItem(_lvNameMax);
            _lvItemP2PValue = AddListViewItem(_lvNameP2P);
            _lvItemThdValue = AddListViewItem(_lvNameThd);
            _lvItemThdrPlusNValue = AddListViewItem(_lvNameThdrPlusN);
            _lvItemThdfPlusNValue = AddListViewItem(_lvNameThdfPlusN);
            _lvItemMainFrequencyValue = AddListViewItem(_lvNameMainFrequency);
            _lvItemFrequencyProportionValue = AddListViewItem(_lvNameFrequencyProportion);
            _lvItemRmsValueSpectrumValue = AddListViewItem(_lvNameRmsSpectrum);
            _lvItemThdCoherentValue = AddListViewItem(_lvNameThdCoherent);
            _lvItemThdrPlusNCoherentValue = AddListViewItem(_lvNameThdrPlusNCoherent);
            _lvItemThdfPlusNCoherentValue = AddListViewItem(_lvNameThdfPlusNCoherent);
            _lvItemMainFrequencyCoherentValue = AddListViewItem(_lvNameMainFrequencyCoherent);
            _lvItemFrequencyProportionCoherentValue = AddListViewItem(_lvNameFrequencyProportionCoherent);
            _lvItemRmsValueSpectrumCoherentValue = AddListViewItem(_lvNameRmsSpectrumCoherent);
        }

        /// <summary>
        /// Adds the row to lvValues and returns it, so the caller can keep a reference to it.
        /// </summary>
        private ListViewItem AddListViewItem(string text)
        {
            ListViewItem listViewItem = new ListViewItem(text);
            lvValues.Items.Add(listViewItem);
            return listViewItem;
        }

        /// <summary>
        /// Used both by the ModuleLocator and by the ModuleInfoTextChanged event of the selected
        /// module; each message becomes one line in the log.
        /// </summary>
        private void OnModuleInfoTextChanged(object sender, InfoTextChangedEventArgs e)
        {
            textBoxInfo.AppendText(e.InfoText + Environment.NewLine);
        }

        /// <summary>
        /// InfoText carries the name of the changed file property. The matching text box receives
        /// only the file name part of the writer's current path; any other name is ignored.
        /// </summary>
        private void OnPropertyChanged(object sender, InfoTextChangedEventArgs e)
        {
            if (e.InfoText == "CsvFileNameAllValues") textBoxCsvFileNameAllValues.Text = Path.GetFileName(_csvFileWriter.CsvFileNameAllValues);
            if (e.InfoText == "CsvFileNameCalculatedValues") textBoxCsvFileNameCalculated.Text = Path.GetFileName(_csvFileWriter.CsvFileNameCalculatedValues);
            if (e.InfoText == "CsvFileNameFftValues") textBoxCsvFileNameFftValues.Text = Path.GetFileName(_csvFileWriter.CsvFileNameFftValues);
            if (e.InfoText == "CsvFileNameFftCoherentValues") textBoxCsvFileNameFftCoherentValues.Text = Path.GetFileName(_csvFileWriter.CsvFileNameFftCoherentValues);
        }

        /// <summary>
        /// Example: functionName "adqX" with error 255 logs "Function adqX returned Error number:
        /// 0xFF".
        /// </summary>
        private void DisplayErrorText(string functionName, uint adqError)
        {
            string errorText = "Function " + functionName + " returned Error number: 0x" + adqError.ToString("X") + Environment.NewLine;
            textBoxInfo.AppendText(errorText);
        }

        /// <summary>
        /// On an empty combo box nothing is selected and no selection event fires; setting index 0
        /// on an empty list would throw.
        /// </summary>
        private void SelectFirstComboboxItem(ComboBox coBox)
        {
            if (coBox.Items.Count > 0)
            {
                coBox.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Because of the guard on the same index, ButtonRemote_Click first sets the index to -1 so
        /// that selecting 0 afterwards is handled again.
        /// </summary>
        private void CoBoxModules_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (coBoxModules.SelectedIndex == _selectedModuleItemIndex) { return; }
            _selectedModuleItemIndex = coBoxModules.SelectedIndex;

            ClearDisplayedValues();
            EnableUI((coBoxModules.SelectedIndex >= 0));
            btnStartStop.Enabled = ((coBoxModules.SelectedIndex >= 0));

            // The old module is unhooked and its resources cleared before a new one is taken, so
            // it no longer writes to the log.
            if (_selectedAiModule != null)
            {
                _selectedAiModule.ModuleInfoTextChanged -= OnModuleInfoTextChanged;
                _selectedAiModule.ClearResources();
            }
            // An index of -1 clears the module, the sample frequency text and the unit symbol;
            // FillChannels and FillRanges then leave their lists empty.
            if (coBoxModules.SelectedIndex < 0)
            {
                _selectedAiModule = null;
                textBoxSampleFrequency.Text = string.Empty;
                _selectedUnitSymbol = string.Empty;
            }
            else
            {
                _selectedAiModule = _aiModules[coBoxModules.SelectedIndex];
                _selectedAiModule.ModuleInfoTextChanged += OnModuleInfoTextChanged;

                // The frame count, sample frequency and unit symbol shown come from the new module
                // and its default range.
                coBoxNumOfFrames.Text = _selectedAiModule.NumberOfFrames.ToString();
                textBoxSampleFrequency.Text = $"{_selectedAiModule.DesiredSampleFrequency}";
                _selectedUnitSymbol = _selectedAiModule.DefaultRange.UnitSymbol;
            }
            textBoxActualFrequency.Text = string.Empty;
            FillChannelsAndRanges(_selectedAiModule);
            UpdateToolstripMenuItems(_selectedAiModule);
            RemoveChannelColumns(lvValues);
        }

        private void FillChannelsAndRanges(AnalogInputModule aiModule)
        {
            FillChannels(aiModule);
            FillRanges(aiModule);
        }

        /// <summary>
        /// Creates one row per channel, named "Channel 0", "Channel 1" and so on. Each row carries
        /// the default range text in column 1 and the AnalogRange object itself in Tag; later range
        /// edits change both. Text colors repeat through AdqCommon.ChannelColors, so with 4 colors
        /// channel 5 gets color 1. Only the first channel is left checked.
        /// </summary>
        private void FillChannels(AnalogInputModule aiModule)
        {
            lvChannelList.Items.Clear();
            if (aiModule == null) { return; }

            for (uint i = 0; i < aiModule.NumberOfChannels; i++)
            {
                ListViewItem item = lvChannelList.Items.Add("Channel " + i);
                item.SubItems.Add(aiModule.DefaultRange.RangeText);
                item.Tag = aiModule.DefaultRange;
                item.BackColor = Color.Black;
                item.ForeColor = AdqCommon.ChannelColors[i % AdqCommon.ChannelColors.Length];
            }
            CheckFirstChannels(1);
        }

        /// <summary>
        /// Rows with an index below count are checked and all others are unchecked; a count of 1
        /// checks only the first row.
        /// </summary>
        private void CheckFirstChannels(int count)
        {
            for (int i = 0; i < lvChannelList.Items.Count; i++)
            {
                lvChannelList.Items[i].Checked = i < count;
            }
        }

        /// <summary>
        /// The editor items follow the order of aiModule.Ranges. The mouse-up and Esc handlers
        /// select an item by RangeIndex, so a range's RangeIndex is expected to equal its position
        /// in this list.
        /// </summary>
        private void FillRanges(AnalogInputModule aiModule)
        {
            _coBoxRanges.Items.Clear();
            if (aiModule == null) { return; }
            foreach (AnalogRange range in aiModule.Ranges)
            {
                _coBoxRanges.Items.Add(new RangeComboBoxItem(range));
            }
            SelectFirstComboboxItem(_coBoxRanges);
        }

        /// <summary>
        /// Builds one menu entry per range, each carrying its AnalogRange in Tag, but only when
        /// there is more than one range; otherwise the submenu holds a single disabled placeholder.
        /// </summary>
        private void UpdateToolstripMenuItems(AnalogInputModule aiModule)
        {
            tsMnuItemSetRange.DropDownItems.Clear();
            if (aiModule != null && aiModule.NumberOfRanges > 1)
            {
                foreach (AnalogRange range in aiModule.Ranges)
                {
                    ToolStripMenuItem item = new ToolStripMenuItem(range.RangeText, null, TsMnuItemSetRange_Click)
                    {
                        Tag = range
                    };
                    tsMnuItemSetRange.DropDownItems.Add(item);
                }
            }
            else
            {
                ToolStripMenuItem menuItem = new ToolStripMenuItem("No selection available")
                {
                    Enabled = false
                };
                tsMnuItemSetRange.DropDownItems.Add(menuItem);
            }
        }

        /// <summary>
        /// The range comes from the Tag set in UpdateToolstripMenuItems; SetChannelsToRange applies
        /// it.
        /// </summary>
        private void TsMnuItemSetRange_Click(object sender, EventArgs e)
        {
            if (sender is ToolStripMenuItem)
            {
                AnalogRange range = (AnalogRange)((ToolStripMenuItem)sender).Tag;
                SetChannelsToRange(range);
            }
        }

        /// <summary>
        /// Every row gets the range, checked or not, both in Tag and in the shown text.
        /// </summary>
        private void SetChannelsToRange(AnalogRange range)
        {
            foreach (ListViewItem item in lvChannelList.Items)
            {
                item.Tag = range;
                item.SubItems[_rangeSubItemIndex].Text = range.RangeText;
            }
        }

        private void LvChannelList_MouseDown(object sender, MouseEventArgs e)
        {
            _hitinfoChannelList = lvChannelList.HitTest(e.X, e.Y);
        }

        /// <summary>
        /// The editor opens only when all of these hold: a left click, no reading in progress, a
        /// module with more than one range, and both press and release on the range cell of the
        /// same row. A press on the channel name, or a drag to another row, does nothing.
        /// </summary>
        private void LvChannelList_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) { return; }
            if (_isIntervalReading) { return; }
            if (_selectedAiModule == null) { return; }
            if (_selectedAiModule.Ranges.Count <= 1) { return; }
            if (_hitinfoChannelList == null || _hitinfoChannelList.SubItem == null) { return; }
            ListViewHitTestInfo hitinfoInChannelList = lvChannelList.HitTest(e.X, e.Y);
            if (_hitinfoChannelList.Item == hitinfoInChannelList.Item &&
                _hitinfoChannelList.Item.SubItems[_rangeSubItemIndex] == hitinfoInChannelList.SubItem)
            {
                // Combine displays the ranges in a combobox
                AnalogRange range = (AnalogRange)_hitinfoChannelList.Item.Tag;
                _coBoxRanges.Bounds = hitinfoInChannelList.SubItem.Bounds;
                _coBoxRanges.SelectedIndex = (int)range.RangeIndex;
                _coBoxRanges.Visible = true;
                _coBoxRanges.BringToFront();
                _coBoxRanges.Focus();
            }
        }
        /// <summary>
        /// Hides an open range editor when the context menu opens.
        /// </summary>
        private void ContextMnuStripChanList_Opening(object sender, CancelEventArgs e)
        {
            if (_coBoxRanges.Visible)
            {
                _coBoxRanges.Visible = false;
            }
        }

        /// <summary>
        /// Enter commits the selection. Esc puts the editor back on the row's stored range and
        /// hides it, leaving the row unchanged.
        /// </summary>
        private void CoBoxRanges_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                UpdateListViewItemChannelList();
            }
            else if (e.KeyChar == (char)27)
            {
                // Discard changes when pressing ESC key
                AnalogRange range = (AnalogRange)_hitinfoChannelList.Item.Tag;
                _coBoxRanges.SelectedIndex = (int)range.RangeIndex;
                _coBoxRanges.Visible = false;
            }
        }

        /// <summary>
        /// Picking an item with the mouse closes the drop-down, so the choice is applied at once.
        /// </summary>
        private void CoBoxRanges_DropDownClosed(object sender, EventArgs e)
        {
            UpdateListViewItemChannelList();
        }

        /// <summary>
        /// Moving focus away also commits, so a clicked-away edit is kept rather than discarded.
        /// </summary>
        private void CoBoxRanges_Leave(object sender, EventArgs e)
        {
            UpdateListViewItemChannelList();
        }

        /// <summary>
        /// Can run more than once for one edit, for example on drop-down close and then on leave;
        /// the later call writes the same values again. The row's Tag and range text are both taken
        /// from the selected item, so later reads of Tag see the new range. The editor is then
        /// hidden and focus goes back to the list.
        /// </summary>
        private void UpdateListViewItemChannelList()
        {
            if (_hitinfoChannelList == null || _hitinfoChannelList.SubItem == null || _coBoxRanges.SelectedItem == null) { return; }
            RangeComboBoxItem comboBoxItem = (RangeComboBoxItem)_coBoxRanges.SelectedItem;
            _hitinfoChannelList.Item.Tag = comboBoxItem.Range;
            _hitinfoChannelList.Item.SubItems[_rangeSubItemIndex].Text = comboBoxItem.ToString();
            _coBoxRanges.Visible = false;
            lvChannelList.Focus();
        }
        #endregion
    }
}
