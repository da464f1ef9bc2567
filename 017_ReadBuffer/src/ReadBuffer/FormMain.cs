/*
 * The main window finds the input modules through a ModuleLocator when it loads and lists them in
 * a combo box. When a module is chosen, its settings appear on the matching tab page, and the
 * actual frequency and wait time follow the user's edits. Start configures the selected module
 * from the controls, rebuilds or clears the chart, and hands the module to a BackgroundWorker;
 * DoWork reads the value buffer off the UI thread, and RunWorkerCompleted then draws the values as
 * a chart and, if the box is checked, as text. _isModuleBusy marks a running acquisition and
 * decides both what the Start/Stop button does and whether closing the form needs confirmation.
 */
using PELRERIO.Devices.Boards;
using ReadBuffer.CYNOTEC;
using ReadBuffer.Utility;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;


namespace ReadBuffer
{
  public partial class FormMain : Form
  {
    // The format of the string is the same as used by Double.ToString()
    // For instance: "{0:E3}" or "{0:G}"
    const string _fmtStringPhysValues = "{0:0.000000}";
    /// <summary>
    /// Used both for the sample frequency text box and as the Y-axis label format of digital and
    /// counter charts.
    /// </summary>
    const string _fmtStringDigitalValues = "{0}";

    readonly Color _gridLineColor = Color.DarkSlateGray;
    readonly Color _labelColor = Color.LightSkyBlue;
    /// <summary>
    /// Filled in place by the ModuleLocator. Items are added to coBoxModules in list order, so a
    /// combo box index is also an index into this list.
    /// </summary>
    readonly List<IInputModule> _inputModules = new List<IInputModule>();

    /// <summary>
    /// These indices follow the item order of coBoxChartType. Index 4 ("Point") has no constant and
    /// falls to the else branch in InitSeries.
    /// </summary>
    const int _idxChartTypeLine = 0;
    const int _idxChartTypeStepLine = 1;
    const int _idxChartTypeLineAndMarkers = 2;
    const int _idxChartTypeStepLineAndMarkers = 3;

    /// <summary>
    /// Index of "Time" in coBoxXAxisLabels; any other index labels the x axis by value index.
    /// </summary>
    const int _idxXAxisLabelsTime = 0;

    ModuleLocator _moduleLocator;
    IInputModule _selectedAdqModule;
    /// <summary>
    /// Starts at -1 so that the first Start always builds the series. It is set back to -1 whenever
    /// the chart areas are rebuilt, because the series refer to the areas by name.
    /// </summary>
    int _oldChartTypeIndex = -1;
    bool _isModuleBusy;
    bool _isFormClosing;
    /// <summary>
    /// Set when an analog chart is drawn and appended to the Y value in the tooltips.
    /// </summary>
    string _selectedUnitSymbol;
    /// <summary>
    /// Starts at 0, so the first Start always builds the chart areas. Together with
    /// _oldChartAlignmentIsAuto it decides whether AdjustChartAreasAndSeries must rebuild them.
    /// </summary>
    int _oldNumberOfChartAreas;
    bool _oldChartAlignmentIsAuto;


    public FormMain()
    {
      InitializeComponent();
    }


    #region Form event handlers

    private void FormMain_Load(object sender, EventArgs e)
    {
      // The X-axis label index must be set before InitChartXAxisTitle runs, because the title text
      // is read from this combo box.
      coBoxChartType.SelectedIndex = 0;
      coBoxXAxisLabels.SelectedIndex = 0;
      // Every control stays disabled until a module is selected. SelectFirstComboboxItem raises
      // CoBoxModules_SelectedIndexChanged, and that handler enables them; if no module is found,
      // the UI stays disabled.
      EnableUI(false);
      btnStartStop.Enabled = false;
      InitChartXAxisTitle();

      try
      {
        List<uint> moduleTypesToFind = InitModuleTypesToFind();
        // The locator fills _inputModules and reports its progress through OnInfoTextChanged,
        // which writes into textBoxInfo.
        _moduleLocator = new ModuleLocator(_inputModules, moduleTypesToFind, OnInfoTextChanged);
        _moduleLocator.FindInputModules();
        FillModuleCombobox();
        SelectFirstComboboxItem(coBoxModules);
        textBoxInfo.AppendText($"Number of input modules found: {_inputModules.Count}{Environment.NewLine}");
      }
      catch (DllNotFoundException ex)
      {
        textBoxInfo.AppendText("The device driver is not properly installed." + Environment.NewLine);
        textBoxInfo.AppendText(ex.Message + Environment.NewLine);
      }
    }

    /// <summary>
    /// Type codes handed to the locator to choose which modules it collects.
    /// </summary>
    List<uint> InitModuleTypesToFind()
    {
      return new List<uint>
      {
      196608u,
      196610u,
      196613u,
      196611u
      };
    }


    private void BtnClose_Click(object sender, EventArgs e)
    {
      Close();
    }


    void FormMain_FormClosed(object sender, FormClosedEventArgs e)
    {
      // Runs only once closing has gone ahead, so the driver is closed last, after any running
      // acquisition has been told to stop.
      CloseAdqDriver();
    }


    private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
    {
      // When no acquisition is running, the form closes without asking.
      if (_isModuleBusy)
      {
        if (MessageBox.Show($"The acquisition is still running.{Environment.NewLine}" +
          "Do you want to close the program?", "Module busy", MessageBoxButtons.YesNo, MessageBoxIcon.Question)
          == DialogResult.Yes)
        {
          // Set before the stop request so that the completion handler, which may still run after
          // the stop, returns without touching the form.
          _isFormClosing = true;
          StopRunningAcquisition();
          e.Cancel = false;
        }
        else
        {
          e.Cancel = true;
        }
      }
    }


    void BtnInfo_Click(object sender, EventArgs e)
    {
      using (AboutBox aboutBox = new AboutBox())
      {
        aboutBox.ShowDialog();
      }
    }

    #endregion Form events


    #region Info text

    /// <summary>
    /// One handler serves both the locator and the ModuleInfoTextChanged event of whichever module
    /// is selected.
    /// </summary>
    void OnInfoTextChanged(object sender, InfoTextChangedEventArgs e)
    {
      textBoxInfo.AppendText(e.InfoText + Environment.NewLine);
    }

    /// <summary>
    /// The error code is printed in hexadecimal; for example, 11 appears as "0xB".
    /// </summary>
    void DisplayErrorText(string functionName, uint adqError)
    {
      textBoxInfo.AppendText($"Function {functionName} returned Error number: 0x{adqError:X}" + Environment.NewLine);
    }

    #endregion Info text


    #region COM management

    private void FillModuleCombobox()
    {
      coBoxModules.Items.Clear();
      foreach (IInputModule module in _inputModules)
      {
        coBoxModules.Items.Add(module.ModuleName);
      }
    }


    private void SelectFirstComboboxItem(ComboBox coBox)
    {
      if (coBox.Items.Count > 0)
      {
        coBox.SelectedIndex = 0;
      }
    }

    #endregion COM management


    #region Specific module access

    void CoBoxModules_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Unsubscribing from the module that was selected before keeps its messages out of the box.
      // Without it, a module selected twice would log each message twice.
      if (_selectedAdqModule != null)
      {
        _selectedAdqModule.ClearValueBuffer();
        _selectedAdqModule.ModuleInfoTextChanged -= OnInfoTextChanged;
      }

      ClearDisplayedValues();

      // SelectedIndex is -1 when nothing is selected, for example after the list has been cleared.
      bool moduleIsSelected = coBoxModules.SelectedIndex >= 0;
      EnableUI(moduleIsSelected);

      if (!moduleIsSelected)
      {
        _selectedAdqModule = null;
        btnStartStop.Enabled = false;
        return;
      }

      _selectedAdqModule = _inputModules[coBoxModules.SelectedIndex];
      _selectedAdqModule.ModuleInfoTextChanged += OnInfoTextChanged;
      // Setting this text raises TxtBoxSampleFrequency_TextChanged. Because _selectedAdqModule is
      // already set, that handler writes the parsed value back to the module; the same happens
      // with the number of values on the next line.
      textBoxSampleFrequency.Text = string.Format(_fmtStringDigitalValues, _selectedAdqModule.DesiredSampleFrequency);
      coBoxNumOfValues.Text = _selectedAdqModule.NumberOfValues.ToString();

      // Called directly as well, because TextChanged does not fire when the new text equals the
      // old one.
      UpdateActualFrequency(_selectedAdqModule);
      UpdateTimeToWait(_selectedAdqModule);

      // The tab page is chosen by the module's runtime type; every type other than analog and
      // counter, in practice digital, gets the DIO page.
      if (_selectedAdqModule is AnalogInputModule)
      {
        tabControl1.SelectedTab = tabPageAnalogInput;
        ShowAnalogInputConfiguration((AnalogInputModule)_selectedAdqModule);
      }
      else if (_selectedAdqModule is CounterModule)
      {
        tabControl1.SelectedTab = tabPageCounter;
        ShowCounterConfiguration((CounterModule)_selectedAdqModule);
      }
      else
      {
        tabControl1.SelectedTab = tabPageDigital;
      }

      btnStartStop.Enabled = true;
    }


    void ShowCounterConfiguration(CounterModule cntrModule)
    {
      // The clock source items come from the module and must be filled before the stored index is
      // selected. The counter mode list is fixed in the designer.
      FillCounterClockSources(cntrModule);
      coBoxClockSource.SelectedIndex = cntrModule.SelectedClockSourceIndex;
      coBoxCntrModes.SelectedIndex = cntrModule.SelectedCounterModeIndex;
      coBoxCntrStartValue.Text = cntrModule.SelectedStartValue.ToString();
    }


    void FillCounterClockSources(CounterModule cntrModule)
    {
      coBoxClockSource.Items.Clear();
      foreach (ClockSourceItem item in cntrModule.ClockSourceItems)
      {
        coBoxClockSource.Items.Add(item.ClockSourceName);
      }
    }


    void ShowAnalogInputConfiguration(AnalogInputModule aiModule)
    {
      FillChannels(aiModule);
      FillRanges(aiModule);
    }


    void FillChannels(AnalogInputModule aiModule)
    {
      // The channel items are rebuilt only when the channel count differs, so two modules with the
      // same count share the list.
      if (coBoxChannels.Items.Count != aiModule.NumberOfChannels)
      {
        coBoxChannels.Items.Clear();

        for (int channelIndex = 0; channelIndex < aiModule.NumberOfChannels; channelIndex++)
        {
          coBoxChannels.Items.Add(channelIndex.ToString());
        }
      }

      // The module's stored index must lie between 0 and NumberOfChannels-1, or ComboBox throws
      // ArgumentOutOfRangeException.
      coBoxChannels.SelectedIndex = (int)aiModule.SelectedChannelIndex;
    }

    void FillRanges(AnalogInputModule aiModule)
    {
      // Ranges are always rebuilt, because two modules with the same number of ranges can still
      // have different range texts.
      coBoxRanges.Items.Clear();

      for (int rangeIndex = 0; rangeIndex < aiModule.NumberOfRanges; rangeIndex++)
      {
        AnalogRange range = aiModule.GetRange(rangeIndex);
        coBoxRanges.Items.Add(range.RangeText);
      }

      coBoxRanges.SelectedIndex = (int)aiModule.SelectedRangeIndex;
    }

    /// <summary>
    /// btnStartStop is left out on purpose: it must stay enabled during an acquisition so the user
    /// can press Stop.
    /// </summary>
    void EnableUI(bool enabled)
    {
      coBoxModules.Enabled = enabled;
      textBoxSampleFrequency.Enabled = enabled;
      coBoxNumOfValues.Enabled = enabled;
      btnReset.Enabled = enabled;
      chkBoxDisplayTextValues.Enabled = enabled;
      coBoxXAxisLabels.Enabled = enabled;

      coBoxChannels.Enabled = enabled;
      coBoxRanges.Enabled = enabled;

      coBoxChartType.Enabled = enabled;

      coBoxCntrModes.Enabled = enabled;
      coBoxClockSource.Enabled = enabled;
      coBoxCntrStartValue.Enabled = enabled;
    }


    void CoBoxNumOfValues_TextChanged(object sender, EventArgs e)
    {
      if (_selectedAdqModule == null) return;

      // Text that does not parse becomes 0 here and raises no error; ValidateConfigurationValues
      // is left to reject it at Start.
      _selectedAdqModule.NumberOfValues = ParseNumberOfValues(coBoxNumOfValues.Text);
      UpdateTimeToWait(_selectedAdqModule);
    }


    void TxtBoxSampleFrequency_TextChanged(object sender, EventArgs e)
    {
      if (_selectedAdqModule == null) return;

      // Text that is empty, not a number, or not positive becomes 0 (see ParseFrequency), and the
      // actual frequency and wait time are recomputed from that.
      _selectedAdqModule.DesiredSampleFrequency = ParseFrequency(textBoxSampleFrequency.Text);
      UpdateActualFrequency(_selectedAdqModule);
      UpdateTimeToWait(_selectedAdqModule);
    }


    void UpdateActualFrequency(IInputModule adqModule)
    {
      textBoxActualFrequency.Text = AdqCommon.FormatFrequency(adqModule.ActualSampleFrequency);
    }


    void UpdateTimeToWait(IInputModule adqModule)
    {
      lblDuration.Text = AdqCommon.FormatTimeToWait(adqModule.GetSecondsToWait());
    }


    /// <summary>
    /// Parses with the current culture. For example, "2.5" gives 2.5, while "abc", "0" and "-5" all
    /// give 0.
    /// </summary>
    double ParseFrequency(string sampleFrequency)
    {
      double parsedDouble;

      if (!double.TryParse(sampleFrequency, out parsedDouble) ||
        parsedDouble <= 0)
      {
        return 0;
      }

      return parsedDouble;
    }


    /// <summary>
    /// Negative or too-large text fails uint.TryParse and gives 0; for example, "-1" and
    /// "4294967296" both return 0.
    /// </summary>
    uint ParseNumberOfValues(string numberOfValues)
    {
      uint parsedUint;

      if (!uint.TryParse(numberOfValues, out parsedUint))
      {
        return 0;
      }

      return parsedUint;
    }


    void BtnReset_Click(object sender, EventArgs e)
    {
      _selectedAdqModule.Reset();
    }


    void BtnStartStop_Click(object sender, EventArgs e)
    {
      if (_isModuleBusy)
      {
        // This only asks the module to stop. _isModuleBusy stays true until RunWorkerCompleted
        // clears it and re-enables the UI.
        textBoxInfo.AppendText("Acquisition stopped by user.");
        StopRunningAcquisition();
        btnStartStop.Text = "Start";
        btnStartStop.Enabled = false;
      }
      else
      {
        // The chart is rebuilt or cleared before configuration, so old values disappear even when
        // configuration then fails.
        UpdateChart(coBoxChartType.SelectedIndex, _selectedAdqModule);

        try
        {
          // It may throw; the catch below puts the form back in its idle state and shows the
          // message.
          _selectedAdqModule.ValidateConfigurationValues();

          uint adqError = ConfigureModule(_selectedAdqModule);
          // When configuration returns an error code, the method returns quietly; the UI is still
          // enabled and the button still reads "Start".
          if (adqError != AdqErrors.ADQ_ERROR_NONE)
          {
            return;
          }

          EnableUI(false);

          btnStartStop.Text = "Stop";
          _isModuleBusy = true;
          // The buffer is prepared and the error code reset before the worker starts. The worker
          // only fills the buffer and sets AdqError, and the completion handler checks that code.
          _selectedAdqModule.InitValueBuffer();
          _selectedAdqModule.AdqError = AdqErrors.ADQ_ERROR_NONE;
          // The module goes to the worker as its argument, so DoWork never reads form fields.
          backgroundWorker1.RunWorkerAsync(_selectedAdqModule);
        }
        catch (Exception ex)
        {
          _isModuleBusy = false;
          EnableUI(true);
          btnStartStop.Text = "Start";
          MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
      }
    }


    uint ConfigureModule(IInputModule adqModule)
    {
      // The sample frequency is set first. An error there skips the type-specific configuration
      // and is returned as it is.
      uint adqError = adqModule.SetSampleFrequency();
      if (adqError != AdqErrors.ADQ_ERROR_NONE)
      {
        return adqError;
      }

      switch (adqModule)
      {
        case AnalogInputModule aiModule:
          adqError = ConfigureAiModule(aiModule);
          break;

        case DigitalInputModule diModule:
          adqError = ConfigureDiModule(diModule);
          break;

        case CounterModule cntrModule:
          adqError = ConfigureCounterModule(cntrModule);
          break;

        default:
          // Any other module type gets the nonzero code 11, which the caller treats as a failed
          // configuration.
          adqError = 11u;
          break;
      }

      return adqError;
    }

    uint ConfigureAiModule(AnalogInputModule aiModule)
    {
      return aiModule.ConfigureModule((uint)coBoxChannels.SelectedIndex, (uint)coBoxRanges.SelectedIndex);
    }


    uint ConfigureDiModule(DigitalInputModule diModule)
    {
      return diModule.ConfigureModule();
    }


    uint ConfigureCounterModule(CounterModule cntrModule)
    {
      // The start value is parsed with the same uint parser, so text that does not parse is sent
      // as 0.
      uint startValue = ParseNumberOfValues(coBoxCntrStartValue.Text);
      return cntrModule.ConfigureModule(coBoxClockSource.SelectedIndex, coBoxCntrModes.SelectedIndex, startValue);
    }


    /// <summary>
    /// Digital values are charted bit by bit in separate areas, counter values are charted raw, and
    /// analog values are converted to physical units first.
    /// </summary>
    void DisplayValues(IInputModule adqModule)
    {
      if (adqModule is DigitalInputModule diModule)
      {
        DisplayDigitalValuesAsText(adqModule);
        DisplayBitValuesAsChart(diModule);
      }
      else if (adqModule is CounterModule)
      {
        DisplayDigitalValuesAsText(adqModule);
        DisplayDigitalValuesAsChart(adqModule);
      }
      else if (adqModule is AnalogInputModule aiModule)
      {
        DisplayAnalogValuesAsText(aiModule);
        DisplayAnalogValuesAsChart(aiModule);
      }
    }


    /// <summary>
    /// Each row holds the index, a time summed from SampleTime, the decimal value and 8 hex digits.
    /// For example, value 255 at index 2 with a 0.001 s sample time gives "002, 0.0020000sec,
    /// Digital: 255 --&gt; 0x000000FF". The time column uses SampleTime whatever x-axis label is
    /// chosen.
    /// </summary>
    void DisplayDigitalValuesAsText(IInputModule adqModule)
    {
      if (!chkBoxDisplayTextValues.Checked) return;

      // The finally block resets the wait cursor even if building the text throws.
      UseWaitCursor = true;

      try
      {
        double timeStamp = 0;
        StringBuilder stringBuilder = new StringBuilder();

        for (int valueIndex = 0; valueIndex < adqModule.NumberOfValuesRead; valueIndex++)
        {
          stringBuilder.AppendLine($"{valueIndex:000}, {timeStamp:0.0000000}sec, Digital: {adqModule.Values[valueIndex]} --> 0x{adqModule.Values[valueIndex]:X8}");
          timeStamp += adqModule.SampleTime;
        }

        textBoxInfo.AppendText(stringBuilder.ToString());
      }
      finally
      {
        UseWaitCursor = false;
      }
    }


    /// <summary>
    /// Each digital value is converted through the selected range, and the range's unit symbol is
    /// appended to it.
    /// </summary>
    void DisplayAnalogValuesAsText(AnalogInputModule aiModule)
    {
      if (!chkBoxDisplayTextValues.Checked) return;

      UseWaitCursor = true;

      try
      {
        double timeStamp = 0;
        StringBuilder stringBuilder = new StringBuilder();

        for (int valueIndex = 0; valueIndex < aiModule.NumberOfValuesRead; valueIndex++)
        {
          uint digitalValue = aiModule.Values[valueIndex];
          double physicalValue = aiModule.SelectedRange.DigitalToPhysical(digitalValue);
          stringBuilder.AppendLine($"{valueIndex:000}, {timeStamp:0.0000000}sec: {digitalValue} --> {physicalValue:0.00000000}{aiModule.SelectedRange.UnitSymbol}");
          timeStamp += aiModule.SampleTime;
        }

        textBoxInfo.AppendText(stringBuilder.ToString());
      }
      finally
      {
        UseWaitCursor = false;
      }
    }

    #endregion Specific module access


    #region Chart management

    /// <summary>
    /// The title serves as the x-axis caption. Its position is in percent of the chart, so Y 95
    /// with height 5 puts it in the bottom 5%, and X 3 with width 94 leaves equal margins. Its text
    /// is refreshed before every chart is drawn.
    /// </summary>
    void InitChartXAxisTitle()
    {
      chart1.Titles.Clear();

      Title xAxisTitle = new Title(coBoxXAxisLabels.Text);
      xAxisTitle.Position.Auto = false;
      xAxisTitle.Position.X = 3;
      xAxisTitle.Position.Y = 95;
      xAxisTitle.Position.Width = 94;
      xAxisTitle.Position.Height = 5;
      xAxisTitle.Alignment = ContentAlignment.BottomCenter;
      xAxisTitle.Docking = Docking.Bottom;
      xAxisTitle.IsDockedInsideChartArea = false;
      xAxisTitle.ForeColor = _labelColor;
      chart1.Titles.Add(xAxisTitle);
    }


    /// <summary>
    /// A digital module gets one chart area per port bit, so an 8-bit port gives 8 areas; all other
    /// modules get a single area.
    /// </summary>
    void UpdateChart(int chartTypeIndex, IInputModule adqModule)
    {
      if (adqModule is DigitalInputModule)
      {
        AdjustChartAreasAndSeries(chartTypeIndex, (int)((DigitalInputModule)adqModule).PortWidthBits);
      }
      else
      {
        AdjustChartAreasAndSeries(chartTypeIndex, 1);
      }
    }


    void AdjustChartAreasAndSeries(int chartTypeIndex, int numberOfChartAreas)
    {
      // A change of the alignment radio buttons sets the stored area count to 0, which forces the
      // areas to be rebuilt below.
      if (_oldChartAlignmentIsAuto != rbAlignAuto.Checked)
      {
        _oldChartAlignmentIsAuto = rbAlignAuto.Checked;
        _oldNumberOfChartAreas = 0;
      }

      // Rebuilding the areas also resets the chart type index, because the old series refer to
      // areas that no longer exist. For example, the first analog Start with "Line" sees 0≠1,
      // builds one area, then sees -1≠0 and builds the series; a second identical Start only
      // clears the values.
      if (_oldNumberOfChartAreas != numberOfChartAreas)
      {
        _oldChartTypeIndex = -1;
        _oldNumberOfChartAreas = numberOfChartAreas;
        InitChartAreas(numberOfChartAreas);
      }

      if (_oldChartTypeIndex != chartTypeIndex)
      {
        _oldChartTypeIndex = chartTypeIndex;
        // New series start empty, so only the text box has to be cleared here; the else branch
        // clears both the points and the text.
        textBoxInfo.Clear();

        InitSeries(chartTypeIndex, numberOfChartAreas);
      }
      else
      {
        ClearDisplayedValues();
      }
    }


    void InitChartAreas(int numberOfChartAreas)
    {
      chart1.BackColor = Color.Black;
      chart1.ChartAreas.Clear();

      if (numberOfChartAreas > 1)
      {
        // For example, 8 areas are each 12.5% tall, placed at Y = 0, 12.5, 25 and so on.
        float verticalSize = 100.0f / numberOfChartAreas;
        float yPos = 0;

        for (int areaIndex = 0; areaIndex < numberOfChartAreas; areaIndex++)
        {
          ChartArea ca = new ChartArea("ChartArea" + areaIndex);
          InitChartArea(ca);
          // With Auto checked, the chart lays out the areas itself and the vertical positions
          // below are not assigned.
          ca.Position.Auto = rbAlignAuto.Checked;

          if (rbAlignVertical.Checked)
          {
            ca.Position.X = 0;
            ca.Position.Width = 99;
            ca.Position.Y = yPos;
            ca.Position.Height = verticalSize;
            yPos += verticalSize;
          }

          // With the axis running from -0.05 to 1.05, interval 1 and offset 0.05, labels and grid
          // lines fall on 0 and 1, and points at 0 or 1 are not clipped at the edge.
          ca.AxisY.Minimum = -0.05;
          ca.AxisY.Maximum = 1.05;
          ca.AxisY.Interval = 1.0;
          ca.AxisY.IntervalOffset = 0.05;

          chart1.ChartAreas.Add(ca);
        }
      }
      else
      {
        ChartArea ca = new ChartArea("ChartArea0");
        InitChartArea(ca);
        ca.Position.Auto = false;
        ca.Position.X = 0;
        ca.Position.Width = 99;
        ca.Position.Y = .25f;
        ca.Position.Height = 99.5f;

        // NaN lets the chart scale the Y axis from the data.
        ca.AxisY.Maximum = double.NaN;
        ca.AxisY.Minimum = double.NaN;

        chart1.ChartAreas.Add(ca);
      }
    }


    void InitChartArea(ChartArea chartArea)
    {
      chartArea.BackColor = Color.Black;
      chartArea.AxisX.MajorGrid.LineColor = _gridLineColor;
      chartArea.AxisX.MajorTickMark.LineColor = _gridLineColor;
      chartArea.AxisX.MinorGrid.LineColor = _gridLineColor;
      chartArea.AxisX.MinorTickMark.LineColor = _gridLineColor;
      chartArea.AxisX.LineColor = _gridLineColor;
      chartArea.AxisX.LineWidth = 1;
      chartArea.AxisX.LabelStyle.ForeColor = _labelColor;
      chartArea.AxisX.TitleForeColor = _labelColor;
      chartArea.AxisX.ScrollBar.ButtonColor = Color.DarkGray;
      chartArea.AxisX.ScrollBar.BackColor = Color.Gray;
      // Lets the user drag a selection on the X axis; UpdateChartArea later sets the matching Y
      // step.
      chartArea.CursorX.IsUserSelectionEnabled = true;

      chartArea.AxisY.MajorGrid.LineColor = _gridLineColor;
      chartArea.AxisY.MajorTickMark.LineColor = _gridLineColor;
      chartArea.AxisY.MinorGrid.LineColor = _gridLineColor;
      chartArea.AxisY.MinorTickMark.LineColor = _gridLineColor;
      chartArea.AxisY.LineColor = _gridLineColor;
      chartArea.AxisY.LineWidth = 1;
      chartArea.AxisY.LabelStyle.ForeColor = _labelColor;
      chartArea.AxisY.TitleForeColor = _labelColor;
      chartArea.AxisY.ScrollBar.ButtonColor = Color.DarkGray;
      chartArea.AxisY.ScrollBar.BackColor = Color.Gray;
      chartArea.CursorY.IsUserSelectionEnabled = true;
    }


    void InitSeries(int chartTypeIndex, int numberOfChartAreas)
    {
      // The tooltip handler is detached while the series are rebuilt and attached again at the
      // end, so it is never registered twice.
      chart1.GetToolTipText -= Chart1_GetToolTipText;
      chart1.Series.Clear();
      chart1.Legends.Clear();

      for (int seriesIndex = 0; seriesIndex < numberOfChartAreas; seriesIndex++)
      {
        // There is one series and one legend per area. Series i is bound to area i by name, so
        // InitChartAreas must already have built at least numberOfChartAreas areas.
        Series s = new Series("Series" + seriesIndex);

        if (chartTypeIndex == _idxChartTypeLine)
        {
          s.ChartType = SeriesChartType.Line;
        }
        else if (chartTypeIndex == _idxChartTypeStepLine)
        {
          s.ChartType = SeriesChartType.StepLine;
        }
        else if (chartTypeIndex == _idxChartTypeLineAndMarkers)
        {
          s.ChartType = SeriesChartType.Line;
          s.MarkerStyle = MarkerStyle.Circle;
        }
        else if (chartTypeIndex == _idxChartTypeStepLineAndMarkers)
        {
          s.ChartType = SeriesChartType.StepLine;
          s.MarkerStyle = MarkerStyle.Circle;
        }
        else
        {
          s.ChartType = SeriesChartType.Point;
        }

        // X values are value indices. With IsXValueIndexed false the points are placed by XValue,
        // while the visible labels come from each point's AxisLabel.
        s.XValueType = ChartValueType.UInt32;
        s.IsXValueIndexed = false;
        s.ChartArea = chart1.ChartAreas[seriesIndex].Name;

        Legend legend = new Legend("Legend" + seriesIndex)
        {
          ForeColor = Color.BlanchedAlmond,
          BackColor = Color.Transparent,
          DockedToChartArea = s.ChartArea
        };

        chart1.Legends.Add(legend);
        s.Legend = legend.Name;

        chart1.Series.Add(s);
      }

      chart1.GetToolTipText += Chart1_GetToolTipText;
    }


    private void Chart1_GetToolTipText(object sender, ToolTipEventArgs e)
    {
      // Hovering a point shows its values directly.
      if ((e.HitTestResult.ChartElementType == ChartElementType.DataPoint))
      {
        Series s = e.HitTestResult.Series;
        if (s != null)
        {
          DataPoint dp = s.Points[e.HitTestResult.PointIndex];
          e.Text = FormatTooltipText(dp);
        }
      }
      else if ((e.HitTestResult.ChartElementType == ChartElementType.Axis) ||
        (e.HitTestResult.ChartElementType == ChartElementType.TickMarks))
      {
        Chart chart = sender as Chart;
        if (chart != null)
        {
          // Over an axis or its tick marks, the chart is hit-tested again at the mouse position,
          // this time looking only for data points.
          HitTestResult result = chart.HitTest(e.X, e.Y, ChartElementType.DataPoint);
          if (result.ChartElementType == ChartElementType.DataPoint)
          {
            DataPoint dp = result.Series.Points[result.PointIndex];
            e.Text = FormatTooltipText(dp);
          }
        }
      }
    }


    string FormatTooltipText(DataPoint dp)
    {
      // Analog Y values get six decimals and the unit symbol saved when the chart was drawn; other
      // modules show the raw value.
      if (_selectedAdqModule is AnalogInputModule aiModule)
      {
        return $"X={dp.XValue}, Y={AdqCommon.FormatPhysicalValue(_fmtStringPhysValues, dp.YValues[0]) + _selectedUnitSymbol}";
      }
      else
      {
        return $"X={dp.XValue}, Y={dp.YValues[0]}";
      }
    }


    /// <summary>
    /// Chart1.Series and ChartAreas must hold at least PortWidthBits entries; UpdateChart builds
    /// them at Start.
    /// </summary>
    void DisplayBitValuesAsChart(DigitalInputModule diModule)
    {
      UseWaitCursor = true;

      try
      {
        DataPointCollection firstPointsCollection = null;
        chart1.Titles[0].Text = coBoxXAxisLabels.Text;

        for (int bitIndex = 0; bitIndex < diModule.PortWidthBits; bitIndex++)
        {
          Series series = chart1.Series[bitIndex];
          ChartArea chartArea = chart1.ChartAreas[bitIndex];
          UpdateChartArea(chartArea, 0.25, string.Empty, _fmtStringDigitalValues);
          UpdateLegendText(series, "Bit " + bitIndex);
          // SuspendUpdates holds off redrawing until ResumeUpdates, so thousands of points do not
          // each cause a redraw.
          series.Points.SuspendUpdates();

          double timeStamp = 0;
          double xValueDelta = GetXValueDelta();

          for (int valueIndex = 0; valueIndex < diModule.NumberOfValuesRead; valueIndex++)
          {
            DataPoint dp = new DataPoint
            {
              XValue = valueIndex,
              YValues = new double[] { (diModule.Values[valueIndex] >> bitIndex) & 0x01 }
            };

            // Labels are computed only for bit 0; the later series copy them from bit 0's points,
            // so the timestamps are summed once.
            if (firstPointsCollection == null)
            {
              dp.AxisLabel = GetXAsixLabel(timeStamp);
              timeStamp += xValueDelta;
            }
            else
            {
              dp.AxisLabel = firstPointsCollection[valueIndex].AxisLabel;
            }

            series.Points.Add(dp);
          }

          if (firstPointsCollection == null)
          {
            firstPointsCollection = series.Points;
          }

          series.Points.ResumeUpdates();
        }
      }
      finally
      {
        UseWaitCursor = false;
      }
    }


    void DisplayDigitalValuesAsChart(IInputModule adqModule)
    {
      UseWaitCursor = true;

      try
      {
        Series s = chart1.Series[0];
        ChartArea ca = chart1.ChartAreas[0];
        chart1.Titles[0].Text = coBoxXAxisLabels.Text;
        UpdateChartArea(ca, 0.25, "Digital value", _fmtStringDigitalValues);
        UpdateLegendText(s, "Module " + adqModule.ModuleIndex);
        s.Points.SuspendUpdates();

        double timeStamp = 0;
        double xValueDelta = GetXValueDelta();

        for (int valueIndex = 0; valueIndex < adqModule.NumberOfValuesRead; valueIndex++)
        {
          DataPoint dp = new DataPoint
          {
            XValue = valueIndex,
            YValues = new double[] { adqModule.Values[valueIndex] },
            AxisLabel = GetXAsixLabel(timeStamp)
          };

          s.Points.Add(dp);
          timeStamp += xValueDelta;
        }

        // Recalculated before updates resume, so the axes fit the new values when the chart next
        // redraws.
        ca.RecalculateAxesScale();
        s.Points.ResumeUpdates();
      }
      finally
      {
        UseWaitCursor = false;
      }
    }


    void DisplayAnalogValuesAsChart(AnalogInputModule aiModule)
    {
      UseWaitCursor = true;

      try
      {
        Series s = chart1.Series[0];
        ChartArea ca = chart1.ChartAreas[0];
        chart1.Titles[0].Text = coBoxXAxisLabels.Text;
        AnalogRange range = aiModule.SelectedRange;
        _selectedUnitSymbol = range.UnitSymbol;
        // For example, a resolution of 0.001 gives a Y scroll step of 0.00025.
        double yValueDelta = range.PhysicalResolution / 4;
        UpdateChartArea(ca, yValueDelta, range.UnitName, _fmtStringPhysValues);

        UpdateLegendText(s, "Channel " + aiModule.SelectedChannelIndex);
        double timeStamp = 0;
        double xValueDelta = GetXValueDelta();

        s.Points.SuspendUpdates();

        for (int valueIndex = 0; valueIndex < aiModule.NumberOfValuesRead; valueIndex++)
        {
          DataPoint dp = new DataPoint
          {
            XValue = valueIndex,
            YValues = new double[] { range.DigitalToPhysical(aiModule.Values[valueIndex]) },
            AxisLabel = GetXAsixLabel(timeStamp)
          };

          s.Points.Add(dp);
          timeStamp += xValueDelta;
        }

        ca.RecalculateAxesScale();
        s.Points.ResumeUpdates();
      }
      finally
      {
        UseWaitCursor = false;
      }
    }


    /// <summary>
    /// yScrollSize is both the snap interval of the Y cursor and the smallest Y scroll step.
    /// </summary>
    void UpdateChartArea(ChartArea ca, double yScrollSize, string yAxisTitle, string yAxisLabelFormat)
    {
      ca.CursorY.Interval = yScrollSize;
      ca.AxisY.ScaleView.SmallScrollMinSize = yScrollSize;
      ca.AxisY.ScaleView.SmallScrollSize = yScrollSize;
      ca.AxisY.Title = yAxisTitle;
      ca.AxisY.LabelStyle.Format = yAxisLabelFormat;
    }


    void UpdateLegendText(Series series, string legendText)
    {
      series.LegendText = legendText;
      series.IsVisibleInLegend = true;
    }


    /// <summary>
    /// Paired with GetXValueDelta: in time mode it receives multiples of SampleTime, otherwise 0,
    /// 1, 2 and so on, which are printed as integers.
    /// </summary>
    string GetXAsixLabel(double xValue)
    {
      if (coBoxXAxisLabels.SelectedIndex == _idxXAxisLabelsTime)
      {
        return AdqCommon.FormatSampleTime(xValue);
      }

      return ((int)xValue).ToString();
    }


    double GetXValueDelta()
    {
      if (coBoxXAxisLabels.SelectedIndex == _idxXAxisLabelsTime)
      {
        return _selectedAdqModule.SampleTime;
      }

      return 1;
    }

    
    void RemoveAllSeriesPoints()
    {
      for (int seriesIndex = 0; seriesIndex < chart1.Series.Count; seriesIndex++)
      {
        RemovePoints(chart1.Series[seriesIndex]);
      }
    }


    /// <summary>
    /// Hides the legend entry so that an empty series shows nothing. Points are removed from the
    /// end while updates are suspended, and then the collection is cleared.
    /// </summary>
    void RemovePoints(Series series)
    {
      series.IsVisibleInLegend = false;
      series.Points.SuspendUpdates();

      while (series.Points.Count > 0)
      {
        series.Points.RemoveAt(series.Points.Count - 1);
      }

      series.Points.ResumeUpdates();
      series.Points.Clear();
    }


    /// <summary>
    /// Runs on the worker thread and works only on the module passed in; no control is touched
    /// here.
    /// </summary>
    void BackgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
    {
      IInputModule adqModule = e.Argument as IInputModule;
      adqModule.ReadValuesFromModule();
      e.Result = adqModule;
    }


    /// <summary>
    /// Runs on the UI thread once the read has returned, whether it completed or was stopped.
    /// </summary>
    void BackgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      // This is to avoid an exception when the program is closed while the 
      // acquisition is still running.
      if (_isFormClosing) return;

      // A read that threw has no result; its message is shown instead.
      IInputModule adqModule = e.Error == null ? e.Result as IInputModule : null;
      _isModuleBusy = false;

      if (adqModule == null)
      {
        textBoxInfo.AppendText(e.Error.Message);
      }
      // Values are drawn only when the read reported success; otherwise the error code is written
      // out under the read function's name.
      else if (adqModule.AdqError == AdqErrors.ADQ_ERROR_NONE)
      {
        DisplayValues(adqModule);
      }
      else
      {
        DisplayErrorText("adqReadBuffer", adqModule.AdqError);
      }

      EnableUI(true);
      btnStartStop.Text = "Start";
      btnStartStop.Enabled = true;
    }


    void StopRunningAcquisition()
    {
      // The module status is queried first, and a stop is sent only while the module reports that
      // it is running.
      _selectedAdqModule.GetModuleStatus(out bool isRunning);

      if (isRunning)
      {
        _selectedAdqModule.StopAcquisition();
      }
    }

    #endregion Chart management


    #region Misc events

    void CloseAdqDriver()
    {
      if (_moduleLocator != null)
      {
        _moduleLocator.CloseAdqDriver();
      }
    }


    void BtnClear_Click(object sender, EventArgs e)
    {
      ClearDisplayedValues();
    }


    void ClearDisplayedValues()
    {
      RemoveAllSeriesPoints();
      textBoxInfo.Clear();
    }


    void TextBoxInfo_KeyDown(object sender, KeyEventArgs e)
    {
      // Ctrl+A selects all the text in the info box.
      if (e.Modifiers == Keys.Control && e.KeyCode == Keys.A)
      {
        textBoxInfo.SelectionStart = 0;
        textBoxInfo.SelectionLength = textBoxInfo.Text.Length;
      }
    }


    void TsMenuItemSaveGraphic_Click(object sender, EventArgs e)
    {
      // Only a file name is proposed here; the file is written in SaveFileDialog1_FileOk once the
      // user confirms.
      saveFileDialog1.FileName = GetImageFileName(_selectedAdqModule, ".png");
      saveFileDialog1.DefaultExt = "png";
      saveFileDialog1.ShowDialog();
    }


    string GetImageFileName(IInputModule adqModule, string fileExt)
    {
      string modStr = String.Empty;

      if (adqModule != null)
      {
        modStr = $"{adqModule.ModelName}, Board {adqModule.BoardIndex}, Module {adqModule.ModuleIndex}, ";
      }

      // The time is written with dots instead of colons, because Windows file names may not
      // contain colons.
      return modStr + DateTime.Now.ToString("yyyy-MM-dd HH.mm.ss") + fileExt;
    }


    /// <summary>
    /// FilterIndex starts at 1 and follows the order of the dialog's Filter string: 1 PNG, 2 GIF, 3
    /// BMP, 4 TIFF, 5 JPEG. Any other value falls back to PNG.
    /// </summary>
    ChartImageFormat GetImageFormat(int filterIndex)
    {
      ChartImageFormat retval;

      switch (filterIndex)
      {
        case 1:
          retval = ChartImageFormat.Png;
          break;
        case 2:
          retval = ChartImageFormat.Gif;
          break;
        case 3:
          retval = ChartImageFormat.Bmp;
          break;
        case 4:
          retval = ChartImageFormat.Tiff;
          break;
        case 5:
          retval = ChartImageFormat.Jpeg;
          break;
        default:
          retval = ChartImageFormat.Png;
          break;
      }

      return retval;
    }


    void SaveFileDialog1_FileOk(object sender, CancelEventArgs e)
    {
      // The format follows the filter the user picked, not the extension typed in the file name.
      ChartImageFormat imgFormat = GetImageFormat(saveFileDialog1.FilterIndex);
      chart1.SaveImage(saveFileDialog1.FileName, imgFormat);
    }


    void TsMnuItemCopyToClipboard_Click(object sender, EventArgs e)
    {
      using (MemoryStream ms = new MemoryStream())
      {
        // The chart is rendered as PNG into memory, and a Bitmap built from that stream is put on
        // the clipboard before the stream is disposed.
        chart1.SaveImage(ms, ChartImageFormat.Png);
        using (Bitmap bitmap = new Bitmap(ms))
        {
          Clipboard.SetImage(bitmap);
        }
      }
    }

    #endregion Misc event handling
  }
}
