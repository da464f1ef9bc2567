/*
 * Top-level aggregate for one ADQ_CDI_BB card. It builds eight view models, one each for the
 * general, relays, DO, DI, HAT, TEMP, power and UBusUDiff areas, and passes the same MainModel and
 * card instance to each. Nothing here raises change notifications, and every property is fixed
 * once the constructor returns.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.ViewModels;

namespace I2CBoardApplication.Models
{
    public class ADQ_CDI_BB_Model
    {
        public ADQ_CDI_BB ADQ_CDI_BB { get; private set; }


        #region Public properties

        public ADQ_CDI_BB_GeneralViewModel ADQ_CDI_BB_GeneralViewModel { get; }
        public ADQ_CDI_BB_RelaysViewModel ADQ_CDI_BB_RelaysViewModel { get; }
        public ADQ_CDI_BB_DOViewModel ADQ_CDI_BB_DOViewModel { get; }
        public ADQ_CDI_BB_DIViewModel ADQ_CDI_BB_DIViewModel { get; }
        public ADQ_CDI_BB_HATViewModel ADQ_CDI_BB_HATViewModel { get; }
        public ADQ_CDI_BB_TEMPViewModel ADQ_CDI_BB_TEMPViewModel { get; }
        public ADQ_CDI_BB_PowerViewModel ADQ_CDI_BB_PowerViewModel { get; }
        public ADQ_CDI_BB_UBusUDiffViewModel ADQ_CDI_BB_UBusUDiffViewModel { get; }

        #endregion


        #region Constructors

        public ADQ_CDI_BB_Model(MainModel mainModel, ADQ_CDI_BB aDQ_CDI_BB)
        {
            // The view models are built one after another in this order. If one constructor
            // throws, the ones after it are never built and no ADQ_CDI_BB_Model is produced.
            ADQ_CDI_BB = aDQ_CDI_BB;
            ADQ_CDI_BB_GeneralViewModel = new ADQ_CDI_BB_GeneralViewModel(mainModel, aDQ_CDI_BB);
            ADQ_CDI_BB_RelaysViewModel = new ADQ_CDI_BB_RelaysViewModel(mainModel, aDQ_CDI_BB);
            ADQ_CDI_BB_DOViewModel = new ADQ_CDI_BB_DOViewModel(mainModel, aDQ_CDI_BB);
            ADQ_CDI_BB_DIViewModel = new ADQ_CDI_BB_DIViewModel(mainModel, aDQ_CDI_BB);
            ADQ_CDI_BB_HATViewModel = new ADQ_CDI_BB_HATViewModel(mainModel, aDQ_CDI_BB);
            ADQ_CDI_BB_TEMPViewModel = new ADQ_CDI_BB_TEMPViewModel(mainModel, aDQ_CDI_BB);
            ADQ_CDI_BB_PowerViewModel = new ADQ_CDI_BB_PowerViewModel(mainModel, aDQ_CDI_BB);
            ADQ_CDI_BB_UBusUDiffViewModel = new ADQ_CDI_BB_UBusUDiffViewModel(mainModel, aDQ_CDI_BB);
        }

        #endregion
    }
}
