/*
 * Holds one MCP960X thermocouple channel's state as bindable properties: readings (hot, cold and
 * delta temperatures plus short and open circuit flags), three configuration choices each paired
 * with a fixed option list, and four alert slots with enable, temperature, hysteresis, direction
 * and active-high members. Every setter stores the value and raises a change notification through
 * the inherited OnPropertyChanged, but the three Selected setters skip both when the new value
 * compares equal to the old one. No member here computes one value from another or validates a
 * value, so each property holds exactly what its last caller wrote.
 */
using PELRERIO.Circuits.Chips.MCP960X;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.Models.Elements;
using System.Collections.Generic;

namespace I2CBoardApplication.Models.ADQ_CDI_BB_Rev2_Models.SubModels
{
    public class CDI_Temp_MCP960XModel : NotifyPropertyChanged
    {
        #region readout
        private double temperatureHot;
        /// <summary>
        /// Raises the notification on every set, even when the same value is written again, so
        /// listeners get an event for each assignment, not only for real changes.
        /// </summary>
        public double TemperatureHot
        {
            get
            {
                return temperatureHot;
            }
            set
            {
                temperatureHot = value;
                // The name is passed as a string literal that the compiler does not check, so
                // renaming the property without updating this string leaves listeners keyed on the
                // new name without updates.
                OnPropertyChanged("TemperatureHot");
            }
        }
        private double temperatureCold;
        public double TemperatureCold
        {
            get
            {
                return temperatureCold;
            }
            set
            {
                temperatureCold = value;
                OnPropertyChanged("TemperatureCold");
            }
        }
        private double temperatureDelta;
        /// <summary>
        /// Stored on its own, not computed from TemperatureHot and TemperatureCold, so it only
        /// agrees with them if the caller writes all three consistently.
        /// </summary>
        public double TemperatureDelta
        {
            get
            {
                return temperatureDelta;
            }
            set
            {
                temperatureDelta = value;
                OnPropertyChanged("TemperatureDelta");
            }
        }
        private bool shortCircuit;
        /// <summary>
        /// ShortCircuit and OpenCircuit are separate flags; nothing here keeps them exclusive, so
        /// both can be true at once if a caller sets both.
        /// </summary>
        public bool ShortCircuit
        {
            get
            {
                return shortCircuit;
            }
            set
            {
                shortCircuit = value;
                OnPropertyChanged("ShortCircuit");
            }
        }
        private bool openCircuit;
        public bool OpenCircuit
        {
            get
            {
                return openCircuit;
            }
            set
            {
                openCircuit = value;
                OnPropertyChanged("OpenCircuit");
            }
        }
        #endregion readout
        #region ThermoCoupleType
        /// <summary>
        /// Built per instance from the chip library's enum values, in the order shown; this order
        /// is the order callers see when they enumerate ThermoCoupleTypes.
        /// </summary>
        private List<EnumElement> thermoCoupleTypes = new List<EnumElement>
        {
            new EnumElement(MCP960X.ThermoCoupleType.Type_K),
            new EnumElement(MCP960X.ThermoCoupleType.Type_J),
            new EnumElement(MCP960X.ThermoCoupleType.Type_T),
            new EnumElement(MCP960X.ThermoCoupleType.Type_N),
            new EnumElement(MCP960X.ThermoCoupleType.Type_S),
            new EnumElement(MCP960X.ThermoCoupleType.Type_E),
            new EnumElement(MCP960X.ThermoCoupleType.Type_B),
            new EnumElement(MCP960X.ThermoCoupleType.Type_R),
        };
        /// <summary>
        /// Getter only, returning the same list object each time; adding or removing items in it
        /// raises no notification, since a plain List does not report changes.
        /// </summary>
        public List<EnumElement> ThermoCoupleTypes
        {
            get
            {
                return thermoCoupleTypes;
            }
        }

        /// <summary>
        /// Starts as null and nothing in this class picks a default, so readers must handle null
        /// until a caller assigns an element.
        /// </summary>
        private EnumElement selectedThermoCoupleType;
        public EnumElement SelectedThermoCoupleType
        {
            get
            {
                return selectedThermoCoupleType;
            }
            set
            {
                // Uses != on EnumElement; when it reports no change, the field is left as is and
                // no notification is raised, which avoids redundant events when the same selection
                // is written back.
                if (value != selectedThermoCoupleType)
                {
                    selectedThermoCoupleType = value;
                    OnPropertyChanged("SelectedThermoCoupleType");
                }
                
            }
        }
        #endregion ThermoCoupleType

        #region FilterCoefficient
        /// <summary>
        /// Eight elements, N_0 through N_7, in ascending order of the enum names.
        /// </summary>
        private List<EnumElement> filterCoefficients = new List<EnumElement>
        {
            new EnumElement(MCP960X.FilterCoefficient.N_0),
            new EnumElement(MCP960X.FilterCoefficient.N_1),
            new EnumElement(MCP960X.FilterCoefficient.N_2),
            new EnumElement(MCP960X.FilterCoefficient.N_3),
            new EnumElement(MCP960X.FilterCoefficient.N_4),
            new EnumElement(MCP960X.FilterCoefficient.N_5),
            new EnumElement(MCP960X.FilterCoefficient.N_6),
            new EnumElement(MCP960X.FilterCoefficient.N_7),
        };
        public List<EnumElement> FilterCoefficients
        {
            get
            {
                return filterCoefficients;
            }
        }

        private EnumElement selectedFilterCoefficient;
        public EnumElement SelectedFilterCoefficient
        {
            get
            {
                return selectedFilterCoefficient;
            }
            set
            {
                // Same guard as the thermocouple type setter: an equal value neither replaces the
                // field nor raises a notification.
                if (value != selectedFilterCoefficient)
                {
                    selectedFilterCoefficient = value;
                    OnPropertyChanged("SelectedFilterCoefficient");
                }

            }
        }
        #endregion FilterCoefficient

        #region ADCMeasurementResolution
        /// <summary>
        /// Four elements, ordered from 18 bits down to 12, so index 0 is the highest resolution
        /// listed.
        /// </summary>
        private List<EnumElement> adcMeasurementResolutions = new List<EnumElement>
        {
            new EnumElement(MCP960X.ADCMeasurementResolution.Bits18),
            new EnumElement(MCP960X.ADCMeasurementResolution.Bits16),
            new EnumElement(MCP960X.ADCMeasurementResolution.Bits14),
            new EnumElement(MCP960X.ADCMeasurementResolution.Bits12),
        };
        public List<EnumElement> ADCMeasurementResolutions
        {
            get
            {
                return adcMeasurementResolutions;
            }
        }

        private EnumElement selectedADCMeasurementResolution;
        /// <summary>
        /// Like the other Selected properties it starts as null, and nothing here checks that the
        /// assigned element comes from ADCMeasurementResolutions.
        /// </summary>
        public EnumElement SelectedADCMeasurementResolution
        {
            get
            {
                return selectedADCMeasurementResolution;
            }
            set
            {
                if (value != selectedADCMeasurementResolution)
                {
                    selectedADCMeasurementResolution = value;
                    OnPropertyChanged("SelectedADCMeasurementResolution");
                }

            }
        }
        #endregion ADCMeasurementResolution
        #region Alert0
        /// <summary>
        /// Defaults to false, so alert 0 reads as disabled until a caller sets it.
        /// </summary>
        private bool alert0Enable;
        public bool Alert0Enable
        {
            get
            {
                return alert0Enable;
            }
            set
            {
                alert0Enable = value;
                OnPropertyChanged("Alert0Enable");
            }
        }
        private double alert0Temp;
        /// <summary>
        /// Taken as any double with no range check or rounding here, so values outside what the
        /// chip can hold are stored unchanged.
        /// </summary>
        public double Alert0Temp
        {
            get
            {
                return alert0Temp;
            }
            set
            {
                alert0Temp = value;
                OnPropertyChanged("Alert0Temp");
            }
        }
        private double alert0Hys;
        /// <summary>
        /// Stored independently of Alert0Temp; nothing here relates the two values or limits the
        /// hysteresis.
        /// </summary>
        public double Alert0Hys
        {
            get
            {
                return alert0Hys;
            }
            set
            {
                alert0Hys = value;
                OnPropertyChanged("Alert0Hys");
            }
        }
        private EnumElement alert0Dir;
        /// <summary>
        /// Typed as EnumElement like the items of TempDirections, the only direction option list in
        /// this class; the field starts as null.
        /// </summary>
        public EnumElement Alert0Dir
        {
            get
            {
                return alert0Dir;
            }
            set
            {
                alert0Dir = value;
                OnPropertyChanged("Alert0Dir");
            }
        }
        #endregion Alert0
        #region Alert1
        private bool alert0ActiveHi;
        /// <summary>
        /// Starts false; like the other alert members it always notifies on set, even when the
        /// value is unchanged.
        /// </summary>
        public bool Alert0ActiveHi
        {
            get
            {
                return alert0ActiveHi;
            }
            set
            {
                alert0ActiveHi = value;
                OnPropertyChanged("Alert0ActiveHi");
            }
        }
        private bool alert1Enable;
        /// <summary>
        /// Follows the same pattern as alert 0: enable, temperature, hysteresis, direction and
        /// active-high flag, each stored and notified independently.
        /// </summary>
        public bool Alert1Enable
        {
            get
            {
                return alert1Enable;
            }
            set
            {
                alert1Enable = value;
                OnPropertyChanged("Alert1Enable");
            }
        }
        private double alert1Temp;
        /// <summary>
        /// No range check, as with Alert0Temp.
        /// </summary>
        public double Alert1Temp
        {
            get
            {
                return alert1Temp;
            }
            set
            {
                alert1Temp = value;
                OnPropertyChanged("Alert1Temp");
            }
        }
        private double alert1Hys;
        public double Alert1Hys
        {
            get
            {
                return alert1Hys;
            }
            set
            {
                alert1Hys = value;
                OnPropertyChanged("Alert1Hys");
            }
        }
        private EnumElement alert1Dir;
        /// <summary>
        /// Starts as null until a caller assigns an element.
        /// </summary>
        public EnumElement Alert1Dir
        {
            get
            {
                return alert1Dir;
            }
            set
            {
                alert1Dir = value;
                OnPropertyChanged("Alert1Dir");
            }
        }
        #endregion Alert1
        #region Alert2
        private bool alert1ActiveHi;
        public bool Alert1ActiveHi
        {
            get
            {
                return alert1ActiveHi;
            }
            set
            {
                alert1ActiveHi = value;
                OnPropertyChanged("Alert1ActiveHi");
            }
        }
        private bool alert2Enable;
        /// <summary>
        /// Starts false, as with the other alert enables.
        /// </summary>
        public bool Alert2Enable
        {
            get
            {
                return alert2Enable;
            }
            set
            {
                alert2Enable = value;
                OnPropertyChanged("Alert2Enable");
            }
        }
        private double alert2Temp;
        /// <summary>
        /// No range check, as with the other alert temperatures.
        /// </summary>
        public double Alert2Temp
        {
            get
            {
                return alert2Temp;
            }
            set
            {
                alert2Temp = value;
                OnPropertyChanged("Alert2Temp");
            }
        }
        private double alert2Hys;
        public double Alert2Hys
        {
            get
            {
                return alert2Hys;
            }
            set
            {
                alert2Hys = value;
                OnPropertyChanged("Alert2Hys");
            }
        }
        private EnumElement alert2Dir;
        /// <summary>
        /// Starts as null until a caller assigns an element.
        /// </summary>
        public EnumElement Alert2Dir
        {
            get
            {
                return alert2Dir;
            }
            set
            {
                alert2Dir = value;
                OnPropertyChanged("Alert2Dir");
            }
        }
        #endregion Alert2
        #region Alert3
        private bool alert2ActiveHi;
        public bool Alert2ActiveHi
        {
            get
            {
                return alert2ActiveHi;
            }
            set
            {
                alert2ActiveHi = value;
                OnPropertyChanged("Alert2ActiveHi");
            }
        }
        private bool alert3Enable;
        /// <summary>
        /// Starts false, as with the other alert enables.
        /// </summary>
        public bool Alert3Enable
        {
            get
            {
                return alert3Enable;
            }
            set
            {
                alert3Enable = value;
                OnPropertyChanged("Alert3Enable");
            }
        }
        private double alert3Temp;
        /// <summary>
        /// No range check, as with the other alert temperatures.
        /// </summary>
        public double Alert3Temp
        {
            get
            {
                return alert3Temp;
            }
            set
            {
                alert3Temp = value;
                OnPropertyChanged("Alert3Temp");
            }
        }
        private double alert3Hys;
        public double Alert3Hys
        {
            get
            {
                return alert3Hys;
            }
            set
            {
                alert3Hys = value;
                OnPropertyChanged("Alert3Hys");
            }
        }
        private EnumElement alert3Dir;
        /// <summary>
        /// Starts as null until a caller assigns an element.
        /// </summary>
        public EnumElement Alert3Dir
        {
            get
            {
                return alert3Dir;
            }
            set
            {
                alert3Dir = value;
                OnPropertyChanged("Alert3Dir");
            }
        }
        #endregion Alert3
        /// <summary>
        /// Two elements, Falling then Rising, built per instance; the getter below exposes this
        /// same list object without a setter.
        /// </summary>
        private List<EnumElement> tempDirections = new List<EnumElement>
        {
            new EnumElement(MCP960X.TemperatureDirection.Falling),
            new EnumElement(MCP960X.TemperatureDirection.Rising),
        };
        public List<EnumElement> TempDirections
        {
            get
            {
                return tempDirections;
            }
        }
        private bool alert3ActiveHi;
        /// <summary>
        /// Starts false like the other active-high flags and notifies on every set.
        /// </summary>
        public bool Alert3ActiveHi
        {
            get
            {
                return alert3ActiveHi;
            }
            set
            {
                alert3ActiveHi = value;
                OnPropertyChanged("Alert3ActiveHi");
            }
        }
    }
}
