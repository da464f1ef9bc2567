/*
 * Holds the headphone-monitoring settings of an ADQ_SCU_BB card as bindable state. Each side, left
 * and right, has its own choice of analog input channel, gain, filter and relay value, while the
 * MAX9723 volume and the bass switch are shared by both sides. The three option lists are built
 * once per instance and handed out unchanged, so every selectable value comes from the same
 * EnumElement objects. Every setter stores its value and then reports the change by name through
 * the inherited OnPropertyChanged. It does not check the value against the lists or compare it to
 * the old value, so setting the same value again still raises a notification.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.Circuits.Chips.MAX9723;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.Models.Elements;
using System.Collections.Generic;

namespace I2CBoardApplication.Models
{
    /// <summary>
    /// Headphone model of ADQ-SCU-BB
    /// </summary>
    public class ADQ_SCU_BB_HeadphoneModel : NotifyPropertyChanged
    {
        /// <summary>
        /// Input channel choices, with None first and AI_00 through AI_31 after it. An entry's
        /// position is therefore its channel number plus one, so AI_05 sits at index 6 and the list
        /// holds 33 entries.
        /// </summary>
        private readonly List<EnumElement> aIChannels = new List<EnumElement>
        {
            new EnumElement(ADQ_SCU_BB.AIChannel.None),
            new EnumElement(ADQ_SCU_BB.AIChannel.Ch00),
            new EnumElement(ADQ_SCU_BB.AIChannel.Ch01),
            new EnumElement(ADQ_SCU_BB.AIChannel.Ch02),
            new EnumElement(ADQ_SCU_BB.AIChannel.Ch03),
            new EnumElement(ADQ_SCU_BB.AIChannel.Ch04),
            new EnumElement(ADQ_SCU_BB.AIChannel.Ch05),
            new EnumElement(ADQ_SCU_BB.AIChannel.Ch06),
            new EnumElement(ADQ_SCU_BB.AIChannel.Ch07),
            new EnumElement(ADQ_SCU_BB.AIChannel.Ch08),
            new EnumElement(ADQ_SCU_BB.AIChannel.Ch09),
            new EnumElement(ADQ_SCU_BB.AIChannel.Ch10),
            new EnumElement(ADQ_SCU_BB.AIChannel.Ch11),
            new EnumElement(ADQ_SCU_BB.AIChannel.Ch12),
            new EnumElement(ADQ_SCU_BB.AIChannel.Ch13),
            new EnumElement(ADQ_SCU_BB.AIChannel.Ch14),
            new EnumElement(ADQ_SCU_BB.AIChannel.Ch15),
            new EnumElement(ADQ_SCU_BB.AIChannel.Ch16),
            new EnumElement(ADQ_SCU_BB.AIChannel.Ch17),
            new EnumElement(ADQ_SCU_BB.AIChannel.Ch18),
            new EnumElement(ADQ_SCU_BB.AIChannel.Ch19),
            new EnumElement(ADQ_SCU_BB.AIChannel.Ch20),
            new EnumElement(ADQ_SCU_BB.AIChannel.Ch21),
            new EnumElement(ADQ_SCU_BB.AIChannel.Ch22),
            new EnumElement(ADQ_SCU_BB.AIChannel.Ch23),
            new EnumElement(ADQ_SCU_BB.AIChannel.Ch24),
            new EnumElement(ADQ_SCU_BB.AIChannel.Ch25),
            new EnumElement(ADQ_SCU_BB.AIChannel.Ch26),
            new EnumElement(ADQ_SCU_BB.AIChannel.Ch27),
            new EnumElement(ADQ_SCU_BB.AIChannel.Ch28),
            new EnumElement(ADQ_SCU_BB.AIChannel.Ch29),
            new EnumElement(ADQ_SCU_BB.AIChannel.Ch30),
            new EnumElement(ADQ_SCU_BB.AIChannel.Ch31),
        };
        /// <summary>
        /// Gain choices Gain_0 to Gain_15 in order, so Gain_n sits at index n and the list holds 16
        /// entries.
        /// </summary>
        private readonly List<EnumElement> gains = new List<EnumElement>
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
            new EnumElement(ADQ_SCU_BB.Gain.G24Dot1dB),
        };
        /// <summary>
        /// Filter choices Filter_0 to Filter_15, ordered like the gains, so Filter_n sits at index
        /// n.
        /// </summary>
        private readonly List<EnumElement> filters = new List<EnumElement>
        {
            new EnumElement(ADQ_SCU_BB.Filter.FMute),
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
            new EnumElement(ADQ_SCU_BB.Filter.F110kHz),
            new EnumElement(ADQ_SCU_BB.Filter.F120kHz),
            new EnumElement(ADQ_SCU_BB.Filter.F130kHz),
            new EnumElement(ADQ_SCU_BB.Filter.F140kHz),
            new EnumElement(ADQ_SCU_BB.Filter.F150kHz),
        };

        /// <summary>
        /// The getter returns the same list instance every time and both sides read from it. A
        /// selection picked from it is therefore the very object stored in the list.
        /// </summary>
        public List<EnumElement> AIChannels => aIChannels;
        /// <summary>
        /// No initial selection is assigned here, so this field and the other per-side selections
        /// keep their type's default until a setter runs.
        /// </summary>
        private EnumElement selectedAIChannelLeft;
        public EnumElement SelectedAIChannelLeft
        {
            get => selectedAIChannelLeft;
            set
            {
                // The value is stored without checking that it belongs to AIChannels, so any
                // EnumElement is accepted, including one taken from the gain or filter list.
                selectedAIChannelLeft = value;
                // The property is notified under its own name so listeners keyed by that name can
                // react. The other setters in this class follow the same two-step pattern.
                OnPropertyChanged(nameof(SelectedAIChannelLeft));
            }
        }
        private EnumElement selectedAIChannelRight;
        public EnumElement SelectedAIChannelRight
        {
            get => selectedAIChannelRight;
            set
            {
                selectedAIChannelRight = value;
                OnPropertyChanged(nameof(SelectedAIChannelRight));
            }
        }
        public List<EnumElement> Gains => gains;
        private EnumElement selectedGainLeft;
        public EnumElement SelectedGainLeft
        {
            get => selectedGainLeft;
            set
            {
                selectedGainLeft = value;
                OnPropertyChanged(nameof(SelectedGainLeft));
            }
        }
        private EnumElement selectedGainRight;
        public EnumElement SelectedGainRight
        {
            get => selectedGainRight;
            set
            {
                selectedGainRight = value;
                OnPropertyChanged(nameof(SelectedGainRight));
            }
        }
        public List<EnumElement> Filters => filters;
        private EnumElement selectedFilterLeft;
        public EnumElement SelectedFilterLeft
        {
            get => selectedFilterLeft;
            set
            {
                selectedFilterLeft = value;
                OnPropertyChanged(nameof(SelectedFilterLeft));
            }
        }
        private EnumElement selectedFilterRight;
        public EnumElement SelectedFilterRight
        {
            get => selectedFilterRight;
            set
            {
                selectedFilterRight = value;
                OnPropertyChanged(nameof(SelectedFilterRight));
            }
        }
        /// <summary>
        /// A single volume serves both sides, unlike the channel, gain, filter and relay settings,
        /// which are held per side. It starts at its type's default until set.
        /// </summary>
        private MAX9723.Volume selectedVolume;
        public MAX9723.Volume SelectedVolume
        {
            get => selectedVolume;
            set
            {
                selectedVolume = value;
                OnPropertyChanged(nameof(SelectedVolume));
            }
        }
        /// <summary>
        /// A single bass switch shared by both sides, false until set.
        /// </summary>
        private bool bassMax;
        public bool BassMax
        {
            get => bassMax;
            set
            {
                bassMax = value;
                OnPropertyChanged(nameof(BassMax));
            }
        }
        /// <summary>
        /// Relay state for the left side only; the right side has its own field below, and nothing
        /// here links the two.
        /// </summary>
        private GlobalEnums.RelayValue relayValueLeft;
        public GlobalEnums.RelayValue RelayValueLeft
        {
            get => relayValueLeft;
            set
            {
                relayValueLeft = value;
                OnPropertyChanged(nameof(RelayValueLeft));
            }
        }
        private GlobalEnums.RelayValue relayValueRight;
        public GlobalEnums.RelayValue RelayValueRight
        {
            get => relayValueRight;
            set
            {
                relayValueRight = value;
                OnPropertyChanged(nameof(RelayValueRight));
            }
        }
    }
}
