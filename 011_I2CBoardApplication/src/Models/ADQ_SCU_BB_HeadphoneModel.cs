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
            new EnumElement(ADQ_SCU_BB.AIChannel.AI_00),
            new EnumElement(ADQ_SCU_BB.AIChannel.AI_01),
            new EnumElement(ADQ_SCU_BB.AIChannel.AI_02),
            new EnumElement(ADQ_SCU_BB.AIChannel.AI_03),
            new EnumElement(ADQ_SCU_BB.AIChannel.AI_04),
            new EnumElement(ADQ_SCU_BB.AIChannel.AI_05),
            new EnumElement(ADQ_SCU_BB.AIChannel.AI_06),
            new EnumElement(ADQ_SCU_BB.AIChannel.AI_07),
            new EnumElement(ADQ_SCU_BB.AIChannel.AI_08),
            new EnumElement(ADQ_SCU_BB.AIChannel.AI_09),
            new EnumElement(ADQ_SCU_BB.AIChannel.AI_10),
            new EnumElement(ADQ_SCU_BB.AIChannel.AI_11),
            new EnumElement(ADQ_SCU_BB.AIChannel.AI_12),
            new EnumElement(ADQ_SCU_BB.AIChannel.AI_13),
            new EnumElement(ADQ_SCU_BB.AIChannel.AI_14),
            new EnumElement(ADQ_SCU_BB.AIChannel.AI_15),
            new EnumElement(ADQ_SCU_BB.AIChannel.AI_16),
            new EnumElement(ADQ_SCU_BB.AIChannel.AI_17),
            new EnumElement(ADQ_SCU_BB.AIChannel.AI_18),
            new EnumElement(ADQ_SCU_BB.AIChannel.AI_19),
            new EnumElement(ADQ_SCU_BB.AIChannel.AI_20),
            new EnumElement(ADQ_SCU_BB.AIChannel.AI_21),
            new EnumElement(ADQ_SCU_BB.AIChannel.AI_22),
            new EnumElement(ADQ_SCU_BB.AIChannel.AI_23),
            new EnumElement(ADQ_SCU_BB.AIChannel.AI_24),
            new EnumElement(ADQ_SCU_BB.AIChannel.AI_25),
            new EnumElement(ADQ_SCU_BB.AIChannel.AI_26),
            new EnumElement(ADQ_SCU_BB.AIChannel.AI_27),
            new EnumElement(ADQ_SCU_BB.AIChannel.AI_28),
            new EnumElement(ADQ_SCU_BB.AIChannel.AI_29),
            new EnumElement(ADQ_SCU_BB.AIChannel.AI_30),
            new EnumElement(ADQ_SCU_BB.AIChannel.AI_31),
        };
        /// <summary>
        /// Gain choices Gain_0 to Gain_15 in order, so Gain_n sits at index n and the list holds 16
        /// entries.
        /// </summary>
        private readonly List<EnumElement> gains = new List<EnumElement>
        {
            new EnumElement(ADQ_SCU_BB.Gain.Gain_0),
            new EnumElement(ADQ_SCU_BB.Gain.Gain_1),
            new EnumElement(ADQ_SCU_BB.Gain.Gain_2),
            new EnumElement(ADQ_SCU_BB.Gain.Gain_3),
            new EnumElement(ADQ_SCU_BB.Gain.Gain_4),
            new EnumElement(ADQ_SCU_BB.Gain.Gain_5),
            new EnumElement(ADQ_SCU_BB.Gain.Gain_6),
            new EnumElement(ADQ_SCU_BB.Gain.Gain_7),
            new EnumElement(ADQ_SCU_BB.Gain.Gain_8),
            new EnumElement(ADQ_SCU_BB.Gain.Gain_9),
            new EnumElement(ADQ_SCU_BB.Gain.Gain_10),
            new EnumElement(ADQ_SCU_BB.Gain.Gain_11),
            new EnumElement(ADQ_SCU_BB.Gain.Gain_12),
            new EnumElement(ADQ_SCU_BB.Gain.Gain_13),
            new EnumElement(ADQ_SCU_BB.Gain.Gain_14),
            new EnumElement(ADQ_SCU_BB.Gain.Gain_15),
        };
        /// <summary>
        /// Filter choices Filter_0 to Filter_15, ordered like the gains, so Filter_n sits at index
        /// n.
        /// </summary>
        private readonly List<EnumElement> filters = new List<EnumElement>
        {
            new EnumElement(ADQ_SCU_BB.Filter.Filter_0),
            new EnumElement(ADQ_SCU_BB.Filter.Filter_1),
            new EnumElement(ADQ_SCU_BB.Filter.Filter_2),
            new EnumElement(ADQ_SCU_BB.Filter.Filter_3),
            new EnumElement(ADQ_SCU_BB.Filter.Filter_4),
            new EnumElement(ADQ_SCU_BB.Filter.Filter_5),
            new EnumElement(ADQ_SCU_BB.Filter.Filter_6),
            new EnumElement(ADQ_SCU_BB.Filter.Filter_7),
            new EnumElement(ADQ_SCU_BB.Filter.Filter_8),
            new EnumElement(ADQ_SCU_BB.Filter.Filter_9),
            new EnumElement(ADQ_SCU_BB.Filter.Filter_10),
            new EnumElement(ADQ_SCU_BB.Filter.Filter_11),
            new EnumElement(ADQ_SCU_BB.Filter.Filter_12),
            new EnumElement(ADQ_SCU_BB.Filter.Filter_13),
            new EnumElement(ADQ_SCU_BB.Filter.Filter_14),
            new EnumElement(ADQ_SCU_BB.Filter.Filter_15),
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
