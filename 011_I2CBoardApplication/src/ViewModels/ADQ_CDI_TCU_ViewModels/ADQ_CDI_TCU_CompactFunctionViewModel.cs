/*
 * Builds a fixed set of 80 function entries, IDs 8 through 87, for a TCU card and keeps them in
 * step with the card. The constructor creates each Function once and puts that same object into
 * the list, the ID-keyed dictionary and the ID list, so a change made through one collection shows
 * in the others. Sync reads the toggled map and each function's state from the card and pushes
 * them into the matching Function. The Function setters then raise change notices so StatusColor
 * and IsEnabled refresh.
 */
using I2CBoardApplication.Commands.ADQ_CDI_TCU_Commands._1_3;
using System.Collections.Generic;
using PELRERIO.Cards;
using I2CBoardApplication.Interfaces;
using PELRERIO.WPF_Components.Models;
using System.Windows.Media;

namespace I2CBoardApplication.ViewModels.ADQ_CDI_TCU_ViewModels
{
    public class ADQ_CDI_TCU_CompactFunctionViewModel: ISync
    {
        public List<Function> Functions { get; set; } = new List<Function>();
        public Dictionary<int, Function> FunctionsDict { get; set; } = new Dictionary<int, Function>();
        public List<int> FunctionIds { get; set; } = new List<int>();

        private int selectedIndex;
        public int SelectedIndex
        {
            get
            {
                return selectedIndex;
            }
            set
            {
                selectedIndex = value;
            }
        }

        private readonly MainModel mainModel;
        private readonly ADQ_CDI_TCU tcu;
        public ADQ_CDI_TCU_CompactFunctionViewModel(MainModel mainModel, ADQ_CDI_TCU tcu)
        {
            // The bounds are inclusive, giving 87 - 8 + 1 = 80 entries. Sync walks the same range,
            // so both loops must change together.
            for (int i = 8; i <= 87; i++)
            {
                Function function = new Function(mainModel, tcu){ ID = i, IsToggledOn = false, IsEnabled = false };
                Functions.Add(function);
                FunctionsDict.Add(i, function);
                FunctionIds.Add(i);
            }
            this.mainModel = mainModel;
            this.tcu = tcu;
        }

        public void Sync()
        {
            // The returned map must hold every key from 8 to 87. A missing key makes the dict[i]
            // lookup throw KeyNotFoundException and stops the loop partway through.
            Dictionary<int, bool> dict = tcu.GetAllFunctionsToggled();
            for (int i = 8; i <= 87; i++)
            {
                Function function= FunctionsDict[i];
                function.IsToggledOn = dict[i];
                function.State = tcu.GetFunctionState(i);
            }
        }

        public class Function: NotifyPropertyChanged
        {
            public int ID { get; set; }
            
            public string StringID
            {
                // Pads to at least two digits: ID 8 gives "08" and ID 87 gives "87".
                get { return ID.ToString("00");}
                set { }
            }
            public SolidColorBrush StatusColor
            {
                get
                {
                    // Green when toggled on and Red when off, then Transparent overrides both
                    // whenever the state is anything but ENABLED. For example, a toggled-on
                    // function in any other state shows Transparent. A new brush is built on each
                    // read.
                    Color color;
                    if(IsToggledOn)
                        color = Colors.Green;
                    else
                        color = Colors.Red;
                    if(state != ADQ_CDI_TCU.FunctionState.ENABLED)
                        color = Colors.Transparent;
                    return new SolidColorBrush(color);
                }
                set { }
            }

            private ADQ_CDI_TCU.FunctionState state;
            public ADQ_CDI_TCU.FunctionState State
            {
                get
                {
                    return this.state;
                }
                set
                {
                    this.state = value;
                    // Writes the backing field rather than going through the IsEnabled setter,
                    // then raises the IsEnabled notice here because that setter raises none.
                    this.isEnabled = this.state == ADQ_CDI_TCU.FunctionState.ENABLED;
                    this.OnPropertyChanged(nameof(IsEnabled));
                    this.OnPropertyChanged(nameof(StatusColor));
                }
            }

            private bool isToggledOn;
            public bool IsToggledOn
            {
                get
                {
                    return this.isToggledOn;
                }
                set
                {
                    this.isToggledOn = value;
                    this.OnPropertyChanged(nameof(IsToggledOn));
                    this.OnPropertyChanged(nameof(StatusColor));
                }
            }

            private bool isEnabled;
            public bool IsEnabled
            {
                get
                {
                    return this.isEnabled;
                }
                set
                {
                    this.isEnabled = value;
                }
            }

            public ADQ_CDI_TCU_ToggleFunctionIdCommand ToggleFunctionID { get; set; }

            public Function(MainModel mainModel, ADQ_CDI_TCU tcu)
            {
                ToggleFunctionID = new ADQ_CDI_TCU_ToggleFunctionIdCommand(mainModel, tcu, this);
            }
        }
    }
}
