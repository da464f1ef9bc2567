/*
 * Holds the settings of one or several analog input channels of an ADQ_SCU_BB card as properties
 * that raise change notifications, and derives gain and maximum input values from them. The Sync
 * methods read the per-channel arrays of the shared ADQ_SCU_BB_AIModel at the positions listed in
 * Indexes. When those channels disagree, a Sync method clears both flags or sets the selection to
 * null. Setting coupling, attenuation, AI gain or the selected gain starts a chain of setters. The
 * chain asks the card for the overall gain, stores it in dB, and then updates the maximum input
 * voltage and its display strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.Models.Elements;

namespace I2CBoardApplication.Models
{
    public class ADQ_SCU_BB_AIChannelModel : NotifyPropertyChanged
    {
        /// <summary>
        /// Parent model whose Couplings, Attenuations, AIGains, Gains and Filters arrays are
        /// indexed by the entries of Indexes in every Sync method.
        /// </summary>
        private readonly ADQ_SCU_BB_AIModel aDQ_SCU_BB_AIModel;

        public ADQ_SCU_BB.AIChannel AIChannel { get; }
        private double maxInput;
        public double MaxInput
        {
            get { return maxInput; }
            // The setter also builds the display text. Values below 0.5 are shown as whole
            // millivolts, so 0.25 gives (int)250 and becomes "250 mV". Larger values are shown in
            // volts with one optional decimal, so 3.1 becomes "3.1 V" and 5.0 becomes "5 V".
            set
            {
                maxInput = value;
                StringMaxInput = value < 0.5 ? ((int)(value * 1000)).ToString() + " mV" : value.ToString("0.#") + " V";
                OnPropertyChanged(nameof(MaxInput));
            }
        }

        private string stringMaxInput;
        public string StringMaxInput
        {
            get { return stringMaxInput; }
            set
            {
                stringMaxInput = value;
                OnPropertyChanged(nameof(StringMaxInput));
            }
        }
        /// <summary>
        /// Card object that CalculateOverallGainDB and CalculateGainToDiffSEOutput query for gain
        /// factors.
        /// </summary>
        private readonly ADQ_SCU_BB aDQ_SCU_BB;

        private bool couplingDC;
        public bool CouplingDC
        {
            get { return couplingDC; }
            // Only this flag triggers recalculation; CouplingAC just stores its value.
            // OverallGainDB is set before GainToDiffSEOutput. The MaxInput computed inside the
            // first setter still uses the old diff gain, but the second setter recomputes MaxInput
            // with both values current.
            set
            {
                couplingDC = value;
                // An empty string for DC coupling and "RMS" otherwise, including the mixed state
                // where both coupling flags are false.
                StringCoupling = couplingDC ? "" : "RMS";
                OverallGainDB = CalculateOverallGainDB();
                GainToDiffSEOutput = CalculateGainToDiffSEOutput();
                OnPropertyChanged(nameof(CouplingDC));
            }
        }
        private bool couplingAC;
        public bool CouplingAC
        {
            get { return couplingAC; }
            set
            {
                couplingAC = value;
                OnPropertyChanged(nameof(CouplingAC));
            }
        }
        private string stringCoupling;
        public string StringCoupling { get { return stringCoupling; } set { stringCoupling = value; OnPropertyChanged(nameof(StringCoupling)); } }

        private bool attenuationLow;
        public bool AttenuationLow
        {
            get { return attenuationLow; }
            // When false, the gain calculations pass Attenuation.High, even in the mixed state
            // where AttenuationHigh is also false.
            set
            {
                attenuationLow = value;
                OverallGainDB = CalculateOverallGainDB();
                GainToDiffSEOutput = CalculateGainToDiffSEOutput();
                OnPropertyChanged(nameof(AttenuationLow));
            }
        }

        private bool attenuationHigh;
        public bool AttenuationHigh { get { return attenuationHigh; } set { attenuationHigh = value; OnPropertyChanged(nameof(AttenuationHigh)); } }

        private bool aIGainLow;
        public bool AIGainLow
        {
            get { return aIGainLow; }
            // When false, the gain calculations pass AIGain.High. AIGainHigh itself is never read
            // by any calculation.
            set
            {
                aIGainLow = value;
                OverallGainDB = CalculateOverallGainDB();
                GainToDiffSEOutput = CalculateGainToDiffSEOutput();
                OnPropertyChanged(nameof(AIGainLow));
            }
        }

        private bool aIGainHigh;
        public bool AIGainHigh { get { return aIGainHigh; } set { aIGainHigh = value; OnPropertyChanged(nameof(AIGainHigh)); } }

        private double overallGain;
        public double OverallGainDB
        {
            get { return overallGain; }
            // Updating the gain refreshes the factor text (up to three decimals), the dB text, and
            // then MaxInput. MaxInput therefore always reflects the gain that was just stored.
            set
            {
                overallGain = value;
                StringOverallGain = Tools.GetFactorFromdBV(OverallGainDB).ToString("0.###") ?? "";
                StringOverallGainDb = OverallGainDB.ToString() + " dB";
                MaxInput = CalculateMaxInputVoltage();
                OnPropertyChanged(nameof(OverallGainDB));
            }
        }

        private double gainToDiffSEOutput;
        public double GainToDiffSEOutput
        {
            get { return gainToDiffSEOutput; }
            // Setting this value also recomputes MaxInput, because the maximum voltage takes the
            // smaller of the single-ended and differential limits.
            set
            {
                gainToDiffSEOutput = value;
                MaxInput = CalculateMaxInputVoltage();
                OnPropertyChanged(nameof(GainToDiffSEOutput));
            }
        }

        private string stringOverallGain;
        public string StringOverallGain
        {
            get { return stringOverallGain; }
            set { stringOverallGain = value; OnPropertyChanged(nameof(StringOverallGain)); }
        }

        private string stringOverallGainDb;
        public string StringOverallGainDb
        {
            get { return stringOverallGainDb; }
            set { stringOverallGainDb = value; OnPropertyChanged(nameof(StringOverallGainDb)); }
        }

        /// <summary>
        /// Passes the current attenuation, AI gain and selected gain to the card and receives a
        /// linear factor through the out parameter. The factor is turned into dB with
        /// Tools.getdBVFromFactor. With no selected gain, the gain argument is 0 cast to the Gain
        /// enum.
        /// </summary>
        private double CalculateOverallGainDB()
        {
            aDQ_SCU_BB.GetAIOverallGain(AttenuationLow ? ADQ_SCU_BB.Attenuation.Low : ADQ_SCU_BB.Attenuation.High, AIGainLow ? ADQ_SCU_BB.AIGain.Low : ADQ_SCU_BB.AIGain.High, SelectedGain != null ? (ADQ_SCU_BB.Gain)SelectedGain.EnumValue : 0, out double gain);
            return Tools.getdBVFromFactor(gain);
        }

        /// <summary>
        /// Makes the same card call as CalculateOverallGainDB but always passes 0 as the gain, so
        /// the result depends only on attenuation and AI gain. That is why the SelectedGain setter
        /// does not recompute this value.
        /// </summary>
        private double CalculateGainToDiffSEOutput()
        {
            aDQ_SCU_BB.GetAIOverallGain(AttenuationLow ? ADQ_SCU_BB.Attenuation.Low : ADQ_SCU_BB.Attenuation.High, AIGainLow ? ADQ_SCU_BB.AIGain.Low : ADQ_SCU_BB.AIGain.High, 0, out double gain);
            return Tools.getdBVFromFactor(gain);
        }

        /// <summary>
        /// Returns the smallest of three limits: a fixed 51.2, 5.12 divided by the overall gain
        /// factor, and 3.1 divided by the diff gain factor. Without DC coupling, 3 dB is added to
        /// both gains before they are converted back to factors. Example: with DC coupling and both
        /// factors equal to 1, the limits are 51.2, 5.12 and 3.1, so the result is 3.1.
        /// </summary>
        private double CalculateMaxInputVoltage()
        {
            double maxCardVoltage = 51.2;
            double maxSE = 5.12 / (CouplingDC ? Tools.GetFactorFromdBV(OverallGainDB) : Tools.GetFactorFromdBV(OverallGainDB + 3));
            double maxDiff = 3.1 / (CouplingDC ? Tools.GetFactorFromdBV(GainToDiffSEOutput) : Tools.GetFactorFromdBV(GainToDiffSEOutput + 3));
            return Math.Min(maxCardVoltage, Math.Min(maxSE, maxDiff));
        }

        /// <summary>
        /// Maps a gain element to its dB number. A null element, or a value not listed in the
        /// switch, yields 0.
        /// </summary>
        private double getGainValueFromEnum(EnumElement el)
        {
            if (el == null)
                return 0;
            switch (el.EnumValue)
            {
                case ADQ_SCU_BB.Gain.G0Dot0dB:
                    return 0;
                case ADQ_SCU_BB.Gain.G6Dot0dB:
                    return 6;
                case ADQ_SCU_BB.Gain.G9Dot5dB:
                    return 9.5;
                case ADQ_SCU_BB.Gain.G12Dot0dB:
                    return 12;
                case ADQ_SCU_BB.Gain.G14Dot0dB:
                    return 14;
                case ADQ_SCU_BB.Gain.G15Dot6dB:
                    return 15.6;
                case ADQ_SCU_BB.Gain.G16Dot9dB:
                    return 16.9;
                case ADQ_SCU_BB.Gain.G18Dot1dB:
                    return 18.1;
                case ADQ_SCU_BB.Gain.G19Dot1dB:
                    return 19.1;
                case ADQ_SCU_BB.Gain.G20Dot0dB:
                    return 20.0;
                case ADQ_SCU_BB.Gain.G20Dot8dB:
                    return 20.8;
                case ADQ_SCU_BB.Gain.G21Dot6dB:
                    return 21.6;
                case ADQ_SCU_BB.Gain.G22Dot3dB:
                    return 22.3;
                case ADQ_SCU_BB.Gain.G22Dot9dB:
                    return 22.9;
                case ADQ_SCU_BB.Gain.G23Dot5dB:
                    return 23.5;
                case ADQ_SCU_BB.Gain.G24Dot1dB:
                    return 24.1;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Static list shared by every instance. SyncGains picks an entry from it by comparing enum
        /// values, so SelectedGain is always one of these shared objects or null.
        /// </summary>
        private static List<EnumElement> gains = new List<EnumElement>
        {
            new EnumElement(ADQ_SCU_BB.Gain.G0Dot0dB),
            new EnumElement(ADQ_SCU_BB.Gain.G6Dot0dB),
            new EnumElement(ADQ_SCU_BB.Gain.G9Dot5dB),
            new EnumElement(ADQ_SCU_BB.Gain.G12Dot0dB),
            new EnumElement(ADQ_SCU_BB.Gain.G14Dot0dB),
            new EnumElement(ADQ_SCU_BB.Gain.G15Dot6dB),
            new EnumElement(ADQ_SCU_BB.Gain.G16Dot9dB),
            new EnumElement(ADQ_SCU_BB.Gain.G18Dot1dB),
            new EnumElement(ADQ_SCU_BB.Gain.G19Dot1dB),
            new EnumElement(ADQ_SCU_BB.Gain.G20Dot0dB),
            new EnumElement(ADQ_SCU_BB.Gain.G20Dot8dB),
            new EnumElement(ADQ_SCU_BB.Gain.G21Dot6dB),
            new EnumElement(ADQ_SCU_BB.Gain.G22Dot3dB),
            new EnumElement(ADQ_SCU_BB.Gain.G22Dot9dB),
            new EnumElement(ADQ_SCU_BB.Gain.G23Dot5dB),
            new EnumElement(ADQ_SCU_BB.Gain.G24Dot1dB)
        };
        public List<EnumElement> Gains
        {
            get { return gains; }
        }

        private EnumElement selectedgain;
        /// <summary>
        /// Recomputes only OverallGainDB, because the diff gain ignores the selected gain. Setting
        /// null makes the calculation use gain value 0.
        /// </summary>
        public EnumElement SelectedGain { get { return selectedgain; } set { selectedgain = value; OverallGainDB = CalculateOverallGainDB(); OnPropertyChanged(nameof(SelectedGain)); } }

        /// <summary>
        /// Static list shared by every instance, in the order written here rather than sorted by
        /// frequency. SyncFilters selects from it by enum equality.
        /// </summary>
        private static List<EnumElement> filters = new List<EnumElement>
        {
            new EnumElement(ADQ_SCU_BB.Filter.FMute),
            new EnumElement(ADQ_SCU_BB.Filter.F130kHz),
            new EnumElement(ADQ_SCU_BB.Filter.F140kHz),
            new EnumElement(ADQ_SCU_BB.Filter.F150kHz),
            new EnumElement(ADQ_SCU_BB.Filter.F120kHz),
            new EnumElement(ADQ_SCU_BB.Filter.F10kHz),
            new EnumElement(ADQ_SCU_BB.Filter.F20kHz),
            new EnumElement(ADQ_SCU_BB.Filter.F30kHz),
            new EnumElement(ADQ_SCU_BB.Filter.F40kHz),
            new EnumElement(ADQ_SCU_BB.Filter.F50kHz),
            new EnumElement(ADQ_SCU_BB.Filter.F60kHz),
            new EnumElement(ADQ_SCU_BB.Filter.F70kHz),
            new EnumElement(ADQ_SCU_BB.Filter.F80kHz),
            new EnumElement(ADQ_SCU_BB.Filter.F90kHz),
            new EnumElement(ADQ_SCU_BB.Filter.F100kHz),
            new EnumElement(ADQ_SCU_BB.Filter.F110kHz)

        };
        public List<EnumElement> Filters
        {
            get { return filters; }
        }

        /// <summary>
        /// Changing the filter triggers no recalculation; filters play no part in the gain or
        /// voltage values.
        /// </summary>
        private EnumElement selectedfilter;
        public EnumElement SelectedFilter { get { return selectedfilter; } set { selectedfilter = value; OnPropertyChanged(nameof(SelectedFilter)); } }

        private List<int> indexes;
        /// <summary>
        /// The list must not be null, because Count() is called on it. ShowDetails is true only for
        /// exactly one index, so a multi-channel selection hides the details.
        /// </summary>
        public List<int> Indexes { get { return indexes; } set { indexes = value; ShowDetails = indexes.Count() == 1; OnPropertyChanged(nameof(Indexes)); } }


        private bool showDetails;
        public bool ShowDetails { get { return showDetails; } set { showDetails = value; OnPropertyChanged(nameof(ShowDetails)); } }

        /// <summary>
        /// Neither constructor computes any derived value. Coupling, gains and MaxInput keep their
        /// defaults until the Sync methods are called.
        /// </summary>
        public ADQ_SCU_BB_AIChannelModel(ADQ_SCU_BB_AIModel aDQ_SCU_BB_AIModel, ADQ_SCU_BB aDQ_SCU_BB, ADQ_SCU_BB.AIChannel aIChannel, List<int> indexes)
        {
            this.aDQ_SCU_BB_AIModel = aDQ_SCU_BB_AIModel;
            AIChannel = aIChannel;
            Indexes = indexes;
            this.aDQ_SCU_BB = aDQ_SCU_BB;
        }
        /// <summary>
        /// Single-channel form: wraps the index in a one-element list, so ShowDetails becomes true.
        /// </summary>
        public ADQ_SCU_BB_AIChannelModel(ADQ_SCU_BB_AIModel aDQ_SCU_BB_AIModel, ADQ_SCU_BB aDQ_SCU_BB, ADQ_SCU_BB.AIChannel aIChannel, int index)
        {
            this.aDQ_SCU_BB_AIModel = aDQ_SCU_BB_AIModel;
            AIChannel = aIChannel;
            Indexes = new List<int>() { index };
            this.aDQ_SCU_BB = aDQ_SCU_BB;
        }

        public void SyncCoupling()
        {
            // One channel copies its coupling directly. Several channels copy it only if all of
            // them agree; otherwise both flags are cleared to mark a mixed selection. CouplingDC
            // is assigned last because its setter recomputes the gains.
            if (Indexes.Count() == 1)
            {
                CouplingAC = aDQ_SCU_BB_AIModel.Couplings[Indexes.First()] == ADQ_SCU_BB.Coupling.Ac;
                CouplingDC = !CouplingAC;
            }
            else if (AllSame(Indexes.Select(i => aDQ_SCU_BB_AIModel.Couplings[i]).ToArray()))
            {
                CouplingAC = aDQ_SCU_BB_AIModel.Couplings[Indexes.First()] == ADQ_SCU_BB.Coupling.Ac;
                CouplingDC = !CouplingAC;
            }
            else
            {
                CouplingAC = false;
                CouplingDC = false;
            }

            OnPropertyChanged(nameof(CouplingAC));
            OnPropertyChanged(nameof(CouplingDC));
        }

        public void SyncAttenuation()
        {
            // Follows the same rule as SyncCoupling. Setting AttenuationLow recomputes both gains,
            // and in the mixed case the calculations treat the attenuation as High.
            if (Indexes.Count() == 1)
            {
                AttenuationLow = aDQ_SCU_BB_AIModel.Attenuations[Indexes.First()] == ADQ_SCU_BB.Attenuation.Low;
                AttenuationHigh = !AttenuationLow;
            }
            else if (AllSame(Indexes.Select(i => aDQ_SCU_BB_AIModel.Attenuations[i]).ToArray()))
            {
                AttenuationLow = aDQ_SCU_BB_AIModel.Attenuations[Indexes.First()] == ADQ_SCU_BB.Attenuation.Low;
                AttenuationHigh = !AttenuationLow;
            }
            else
            {
                AttenuationLow = false;
                AttenuationHigh = false;
            }
            OnPropertyChanged(nameof(AttenuationLow));
            OnPropertyChanged(nameof(AttenuationHigh));
        }

        public void SyncAIGain()
        {

            // Follows the same rule as SyncCoupling. Only the AIGainLow assignment triggers gain
            // recalculation.
            if (Indexes.Count() == 1)
            {
                AIGainLow = aDQ_SCU_BB_AIModel.AIGains[Indexes.First()] == ADQ_SCU_BB.AIGain.Low;
                AIGainHigh = !AIGainLow;
            }
            else if (AllSame(Indexes.Select(i => aDQ_SCU_BB_AIModel.AIGains[i]).ToArray()))
            {
                AIGainLow = aDQ_SCU_BB_AIModel.AIGains[Indexes.First()] == ADQ_SCU_BB.AIGain.Low;
                AIGainHigh = !AIGainLow;
            }
            else
            {
                AIGainLow = false;
                AIGainHigh = false;
            }
            OnPropertyChanged(nameof(AIGainLow));
            OnPropertyChanged(nameof(AIGainHigh));
        }

        public void SyncGains()
        {
            // Looks up the matching shared element by enum value. If no element matches,
            // SelectedGain keeps its previous value and no recalculation happens. If the channels
            // differ, SelectedGain becomes null and the overall gain is computed with gain 0.
            if (Indexes.Count == 1)
            {
                foreach (var gain in Gains)
                    if ((ADQ_SCU_BB.Gain)gain.EnumValue == aDQ_SCU_BB_AIModel.Gains[Indexes.First()])
                    {
                        SelectedGain = gain;
                        break;
                    }
            }
            else if (AllSame(Indexes.Select(i => aDQ_SCU_BB_AIModel.Gains[i]).ToArray())) //All same
            {
                foreach (var gain in Gains)
                    if ((ADQ_SCU_BB.Gain)gain.EnumValue == aDQ_SCU_BB_AIModel.Gains[Indexes.First()])
                    {
                        SelectedGain = gain;
                        break;
                    }
            }
            else
            {
                SelectedGain = null;
            }
            OnPropertyChanged(nameof(SelectedGain));          
        }

        public void SyncFilters()
        {
            // Same lookup as SyncGains but for filters. A value missing from Filters leaves
            // SelectedFilter unchanged, and differing channels set it to null.
            if (Indexes.Count == 1)
            {
                foreach (var filter in Filters)
                    if ((ADQ_SCU_BB.Filter)filter.EnumValue == aDQ_SCU_BB_AIModel.Filters[Indexes.First()])
                    {
                        SelectedFilter = filter;
                        break;
                    }
            }
            else if (AllSame(Indexes.Select(i => aDQ_SCU_BB_AIModel.Filters[i]).ToArray())) //All same
            {
                foreach (var filter in Filters)
                    if ((ADQ_SCU_BB.Filter)filter.EnumValue == aDQ_SCU_BB_AIModel.Filters[Indexes.First()])
                    {
                        SelectedFilter = filter;
                        break;
                    }
            }
            else
            {
                SelectedFilter = null;
            }
            OnPropertyChanged(nameof(SelectedFilter));
        }
        /// <summary>
        /// Compares every element with the first using the default equality comparer for the type.
        /// For example, [Ac, Ac, Dc] returns false at the third element. A null array throws
        /// ArgumentNullException. An empty array throws ArgumentException, so an empty Indexes list
        /// fails in every Sync method that reaches this call.
        /// </summary>
        private static bool AllSame<TEnum>(TEnum[] values)
        {
            if (values == null) throw new ArgumentNullException(nameof(values));
            if (values.Length < 1) throw new ArgumentException(nameof(values));

            var first = values[0];
            foreach (var value in values) if (!EqualityComparer<TEnum>.Default.Equals(value, first)) return false;
            return true;
        }
    }
}
