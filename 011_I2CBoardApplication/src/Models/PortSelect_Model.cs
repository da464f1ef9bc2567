/*
 * Describes one differential-to-single-ended input for display. The constructor fixes the input,
 * builds the header from it, resets the port to zero and sets a background colour name. Every
 * setter raises a change notification, even when the value is the same.
 */
using PELRERIO.WPF_Components.Models;
using PELRERIO.Cards;

namespace I2CBoardApplication.Models
{
    public class PortSelect_Model : NotifyPropertyChanged
    {
        private uint port;
        private ADQ_CDI_AB.DiffToSEInput input;
        private string headerText;
        private string backColour;

        public PortSelect_Model(ADQ_CDI_AB.DiffToSEInput diffToSEInput)
        {
            Input = diffToSEInput;
            // Built from the enum member's name, so it reads "Input " followed by that name.
            HeaderText = "Input " + diffToSEInput.ToString();
            Port = 0;
            BackColour = "AliceBlue";
        }

        public uint Port
        {
            get => port;
            set
            {
                port = value;
                OnPropertyChanged(nameof(Port));
            }
        }

        public ADQ_CDI_AB.DiffToSEInput Input
        {
            get => input;
            set
            {
                input = value;
                OnPropertyChanged(nameof(Input));
            }
        }

        public string HeaderText
        {
            get => headerText;
            // Private, so the header is fixed at construction and does not follow later
            // reassignments of Input.
            private set
            {
                headerText = value;
                OnPropertyChanged(nameof(HeaderText));
            }
        }

        public string BackColour
        {
            get => backColour;
            set
            {
                backColour = value;
                OnPropertyChanged(nameof(BackColour));
            }
        }
    }
}
