/*
 * Bindable configuration and readings for one MCP960X thermocouple channel: thermocouple type,
 * filter, ADC resolution, hot, cold and delta temperatures, and fault flags. It owns four alert
 * sub-models supplied by the caller and wraps each, with its own command, in an
 * MCP960XAlertViewModel that also sees this model and the main model. Enum lists for the selectors
 * are built from the MCP960X enums. Device access is meant to sit between EnterPath and LeavePath
 * when an I2CPath is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELRERIO.Circuits.Chips.MCP960X;
using PELRERIO.WPF_Components.Models;
using PELRERIO.Cards.Path;
using PELRERIO.Cards;

namespace I2CBoardApplication.Models
{
    public class MCP960XModel : NotifyPropertyChanged
    {
        public ADQ_CDI_BB ADQ_CDI_BB;
        private I2CPath i2cPath {get; set;} = default;

        string strTCUnit;
        public string StrTCUnit
        {
            get => strTCUnit;
            private set 
            {
                strTCUnit = value;
                OnPropertyChanged(nameof(StrTCUnit));
            }
        }

        /// <summary>
        /// The setter also writes the caption field directly, so a DUT value named X gives "DuT X"
        /// in StrTCUnit. It raises no PropertyChanged for either property. Only code inside this
        /// class can assign it.
        /// </summary>
        public ADQ_CDI_BB.DUT Dut 
        {
            get => dut;
            private set 
            {
                dut = value;
                strTCUnit = "DuT " + dut.ToString();
            }
        }

        MCP960X.ThermoCoupleType tcType;
        public MCP960X.ThermoCoupleType TCType
        {
            get => tcType;
            set 
            { 
                tcType = value;
                OnPropertyChanged(nameof(TCType));
            }
        }

        MCP960X.FilterCoefficient filterCoefficient;
        public MCP960X.FilterCoefficient FilterCoefficient
        {
            get => filterCoefficient;
            set 
            { 
                filterCoefficient = value;
                OnPropertyChanged(nameof(FilterCoefficient));
            }
        }

        MCP960X.ADCMeasurementResolution adcMeasurementResolution;
        public MCP960X.ADCMeasurementResolution ADCMeasurementResolution
        {
            get => adcMeasurementResolution;
            set 
            { 
                adcMeasurementResolution = value;
                OnPropertyChanged(nameof(ADCMeasurementResolution));
            }
        }

        /// <summary>
        /// The temperature is stored as a double but exposed as text with one decimal, so 23.456
        /// reads back as "23.5".
        /// </summary>
        double tempHot;
        public string TempHot
        {
            get => String.Format("{0:0.0}", this.tempHot);
            set
            {
                // A failed TryParse stores 0, so text that does not parse shows as "0.0". Parsing
                // uses the current culture. TempCold and TempDelta behave the same way.
                Double.TryParse(value, out tempHot);
                OnPropertyChanged(nameof(TempHot));
            }
        }

           double tempCold;
        public string TempCold
        {
            get => String.Format("{0:0.0}", this.tempCold);
            set
            {
                Double.TryParse(value, out tempCold);
                OnPropertyChanged(nameof(TempCold));
            }
        }

        double tempDelta;
        public string TempDelta
        {
            get => String.Format("{0:0.0}", this.tempDelta);
            set
            {
                Double.TryParse(value, out tempDelta);
                OnPropertyChanged(nameof(TempDelta));
            }
        }

        string stringButtonContent;
        public string StringButtonContent
        {
            get => stringButtonContent;
            set
            {
                
                stringButtonContent = value;
                OnPropertyChanged(nameof(StringButtonContent));
            }

        }

        public MCP960XAlertModel Mcp960XAlert0Model { get; private set; }
        public MCP960XAlertModel Mcp960XAlert1Model { get; private set; }
        public MCP960XAlertModel Mcp960XAlert2Model { get; private set; }
        public MCP960XAlertModel Mcp960XAlert3Model { get; private set; }

        bool openCircuit;
        public bool OpenCircuit
        { 
            get => openCircuit;
            set 
            {
                openCircuit = value;
                OnPropertyChanged(nameof(OpenCircuit));
            } 
        }

        bool shortCircuit;
        public bool ShortCircuit
        { 
            get => shortCircuit;
            set 
            {
                shortCircuit = value;
                OnPropertyChanged(nameof(ShortCircuit));
            } 
        }

        public ViewModels.MCP960XAlertViewModel MCP960XAlert_0_ViewModel { get; }
        public ViewModels.MCP960XAlertViewModel MCP960XAlert_1_ViewModel { get; }
        public ViewModels.MCP960XAlertViewModel MCP960XAlert_2_ViewModel { get; }
        public ViewModels.MCP960XAlertViewModel MCP960XAlert_3_ViewModel { get; }

        ADQ_CDI_BB.DUT dut;

        /// <summary>
        /// The four commands and four alert models are matched by position: command N goes with
        /// alert model N. Swapping arguments would route one channel's button to another channel.
        /// </summary>
        public MCP960XModel(
            PELRERIO.WPF_Components.Models.MainModel mainModel, 
            System.Windows.Input.ICommand setAlertCommand0, 
            System.Windows.Input.ICommand setAlertCommand1,
            System.Windows.Input.ICommand setAlertCommand2,
            System.Windows.Input.ICommand setAlertCommand3,
            MCP960XAlertModel alert0Model, 
            MCP960XAlertModel alert1Model, 
            MCP960XAlertModel alert2Model, 
            MCP960XAlertModel alert3Model, 
            I2CPath i2cPath = default)
        {
            this.i2cPath = i2cPath;
            
            this.Mcp960XAlert0Model = alert0Model;
            this.Mcp960XAlert1Model = alert1Model;
            this.Mcp960XAlert2Model = alert2Model;
            this.Mcp960XAlert3Model = alert3Model;

            // The view models are built after the alert models are stored, and each receives this
            // model so it can reach the shared channel state.
            MCP960XAlert_0_ViewModel = new ViewModels.MCP960XAlertViewModel(mainModel, this, Mcp960XAlert0Model, setAlertCommand0);
            MCP960XAlert_1_ViewModel = new ViewModels.MCP960XAlertViewModel(mainModel, this, Mcp960XAlert1Model, setAlertCommand1);
            MCP960XAlert_2_ViewModel = new ViewModels.MCP960XAlertViewModel(mainModel, this, Mcp960XAlert2Model, setAlertCommand2);
            MCP960XAlert_3_ViewModel = new ViewModels.MCP960XAlertViewModel(mainModel, this, Mcp960XAlert3Model, setAlertCommand3);

        }

        /// <summary>
        /// Builds a new list on every read, ordered by the enum's underlying values, for binding a
        /// selector. FilterCoefficients and ADCMeasurementResolutions do the same for their enums.
        /// </summary>
        public List<MCP960X.ThermoCoupleType> ThermoCoupleTypes => ((MCP960X.ThermoCoupleType[])Enum.GetValues(typeof(MCP960X.ThermoCoupleType))).ToList();

        public List<MCP960X.FilterCoefficient> FilterCoefficients => ((MCP960X.FilterCoefficient[])Enum.GetValues(typeof(MCP960X.FilterCoefficient))).ToList();

        public List<MCP960X.ADCMeasurementResolution> ADCMeasurementResolutions => ((MCP960X.ADCMeasurementResolution[])Enum.GetValues(typeof(MCP960X.ADCMeasurementResolution))).ToList();

        /// <summary>
        /// Calls Enter only when a non-default I2CPath was given to the constructor. LeavePath
        /// below uses the same check.
        /// </summary>
        public void EnterPath()
        {
            if (i2cPath != default)
                i2cPath.Enter();
        }
        public void LeavePath()
        {
            if (i2cPath != default)
                i2cPath.Leave();
        }
    }
}
