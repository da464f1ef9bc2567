/*
 * Wraps one ADQ_LB_BB card for data binding and builds the view models under it. The constructor
 * reads the card's reference voltage into URef. It then creates six BM view models with module
 * numbers 0 to 5, two fan-status view models, and one LM75A view model. The LM75A view model's
 * get, get-temperature and set commands all share the same LM75AModel instance. getActive_BMModule
 * later walks those six BM view models to find the first module with a connected load module.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.ViewModels;

namespace I2CBoardApplication.Models
{
    public class ADQ_LB_BB_Model : NotifyPropertyChanged
    {
        private readonly MainModel mainModel;
        public ADQ_LB_BB ADQ_LB_BB { get; private set; }

        private double uRef;
        private ulong serialNumber;
        private string stringSerialNumber;

        public ADQ_LB_BM_ViewModel BM_ViewModel0 { get; }

        public ADQ_LB_BM_ViewModel BM_ViewModel1 { get; }

        public ADQ_LB_BM_ViewModel BM_ViewModel2 { get; }

        public ADQ_LB_BM_ViewModel BM_ViewModel3 { get; }

        public ADQ_LB_BM_ViewModel BM_ViewModel4 { get; }

        public ADQ_LB_BM_ViewModel BM_ViewModel5 { get; }

        /// <summary>
        /// The setter writes the value through to the card object before notifying, so the
        /// constructor's assignment pushes the voltage it just read back onto ADQ_LB_BB.URef.
        /// </summary>
        public double URef { get => uRef; set { uRef = value; ADQ_LB_BB.URef = value; OnPropertyChanged(nameof(URef)); } }

        /// <summary>
        /// StringSerialNumber's private setter raises nothing, so this setter raises the change for
        /// both properties; for example, 1234 yields "1234".
        /// </summary>
        public ulong SerialNumber { get => serialNumber; set { serialNumber = value; StringSerialNumber = value.ToString(); OnPropertyChanged(nameof(SerialNumber)); OnPropertyChanged(nameof(StringSerialNumber)); } }

        public string StringSerialNumber { get => stringSerialNumber; private set { stringSerialNumber = value; } }

        public ADQ_LB_FanStatusViewModel FanStatusViewModelA { get; }

        public ADQ_LB_FanStatusViewModel FanStatusViewModelB { get; }

        public LM75AViewModel LM75AViewModel { get; }

        public ADQ_LB_BB_Model(MainModel mainModel, ADQ_LB_BB aDQ_LB_BB)
        {
            this.mainModel = mainModel;
            ADQ_LB_BB = aDQ_LB_BB;

            // URef
            aDQ_LB_BB.GetReferenceVoltage(out double refVoltage);
            // This must follow the assignment of ADQ_LB_BB, because the URef setter writes to
            // ADQ_LB_BB.URef and would hit a null reference otherwise.
            URef = refVoltage;

            // The last argument is the module number each BM view model passes down to its relay
            // and load models; it runs 0 to 5 in property order.
            BM_ViewModel0 = new ADQ_LB_BM_ViewModel(mainModel, aDQ_LB_BB, 0);
            BM_ViewModel1 = new ADQ_LB_BM_ViewModel(mainModel, aDQ_LB_BB, 1);
            BM_ViewModel2 = new ADQ_LB_BM_ViewModel(mainModel, aDQ_LB_BB, 2);
            BM_ViewModel3 = new ADQ_LB_BM_ViewModel(mainModel, aDQ_LB_BB, 3);
            BM_ViewModel4 = new ADQ_LB_BM_ViewModel(mainModel, aDQ_LB_BB, 4);
            BM_ViewModel5 = new ADQ_LB_BM_ViewModel(mainModel, aDQ_LB_BB, 5);

            FanStatusViewModelA = new ADQ_LB_FanStatusViewModel(mainModel);
            FanStatusViewModelB = new ADQ_LB_FanStatusViewModel(mainModel);

            // The view model and all three commands receive this one LM75AModel instance, so they
            // read and write the same object.
            LM75AModel lM75AModel = new LM75AModel();
            LM75AViewModel = new LM75AViewModel(
                lM75AModel,
                new ADQ_LB_BB_GetLM75ACommand(mainModel, aDQ_LB_BB, lM75AModel),
                new ADQ_LB_BB_GetLM75ATemperatureCommand(mainModel, aDQ_LB_BB, lM75AModel),
                new ADQ_LB_BB_SetLM75ACommand(mainModel, aDQ_LB_BB, lM75AModel));
        }

        /// <summary>
        /// Checks modules in index order 0 to 5 and returns the first whose two LM or two VLM
        /// models report connected. If modules 2 and 4 are both connected, module is 2. If none is
        /// connected, module is set to uint.MaxValue and the method returns false. The loop bound 6
        /// must match the array's length.
        /// </summary>
        public bool getActive_BMModule(out uint module)
        {
            ADQ_LB_BM_ViewModel[] BM_ViewModels = { BM_ViewModel0, BM_ViewModel1, BM_ViewModel2, BM_ViewModel3,
                                                              BM_ViewModel4, BM_ViewModel5};
            ADQ_LB_BM_Model aDQ_LB_BM_Model = null;
            for (int i = 0; i < 6; i++)
            {
                aDQ_LB_BM_Model = BM_ViewModels[i].ADQ_LB_BM_Model;
                if ((aDQ_LB_BM_Model.LM_ViewModel0.ADQ_LB_LM_Model.LMConnected) ||
                    (aDQ_LB_BM_Model.LM_ViewModel1.ADQ_LB_LM_Model.LMConnected) ||
                    (aDQ_LB_BM_Model.VLM_ViewModel0.ADQ_LB_VLM_Model.VLMConnected) ||
                    (aDQ_LB_BM_Model.VLM_ViewModel1.ADQ_LB_VLM_Model.VLMConnected))
                {
                    module = (uint)i;
                    return true;
                }
            }
            module = uint.MaxValue;
            return false;
        }
    }
}
