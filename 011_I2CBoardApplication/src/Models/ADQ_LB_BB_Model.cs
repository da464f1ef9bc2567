/*
 * Top-level model for the whole board. It owns six module view models (0–5), two fan-status view
 * models and a temperature-sensor view model, whose get, get-temperature and set commands all
 * share one LM75AModel. Sync reads the reference voltage from the board, then refreshes each
 * module and the sensor in turn. getActive_BMModule scans the modules and returns the first one
 * that reports any attached load or variable-load hardware.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.ViewModels;

namespace I2CBoardApplication.Models
{
  public class ADQ_LB_BB_Model : NotifyPropertyChanged
  {
    #region Properties
    private readonly MainModel mainModel;
    /// <summary>
    /// The getter reports module 0 only, while the setter writes the same value to all six modules.
    /// </summary>
    public bool DebugBMAll
    {
      get
      {
        return BM_ViewModel0.ADQ_LB_BM_Model.DebugBMx;
      }
      set
      {
        BM_ViewModel0.ADQ_LB_BM_Model.DebugBMx = value;
        BM_ViewModel1.ADQ_LB_BM_Model.DebugBMx = value;
        BM_ViewModel2.ADQ_LB_BM_Model.DebugBMx = value;
        BM_ViewModel3.ADQ_LB_BM_Model.DebugBMx = value;
        BM_ViewModel4.ADQ_LB_BM_Model.DebugBMx = value;
        BM_ViewModel5.ADQ_LB_BM_Model.DebugBMx = value;
        OnPropertyChanged();
      }
    }
    public ADQ_LB_BB ADQ_LB_BB { get; private set; }
    private double uRef;
    /// <summary>
    /// The setter also writes to the board object, so the value read in Sync is pushed straight
    /// back to ADQ_LB_BB.URef.
    /// </summary>
    public double URef
    {
      get 
      { 
        return uRef; 
      }
      set 
      { 
        uRef = value;
        ADQ_LB_BB.URef = value;
        OnPropertyChanged();
      }
    }
    private ulong serialNumber;
    /// <summary>
    /// Also sets the string form and raises both notifications, because StringSerialNumber's
    /// private setter raises none of its own.
    /// </summary>
    public ulong SerialNumber
    {
      get { return serialNumber; }
      set 
      { 
        serialNumber = value;
        StringSerialNumber = value.ToString();
        OnPropertyChanged();
        OnPropertyChanged(nameof(StringSerialNumber));
      }
    }

    private string stringSerialNumber;
    public string StringSerialNumber
    {
      get { return stringSerialNumber; }
      private set { stringSerialNumber = value; }
    }


    public bool MajorRevisionNumber { get; private set; }
    private bool senseDirect;
    public bool SenseDirect
    {
      get { return senseDirect; }
      set { senseDirect = value; OnPropertyChanged();}
    }

    public ADQ_LB_BM_ViewModel BM_ViewModel0 { get; }
    public ADQ_LB_BM_ViewModel BM_ViewModel1 { get; }
    public ADQ_LB_BM_ViewModel BM_ViewModel2 { get; }
    public ADQ_LB_BM_ViewModel BM_ViewModel3 { get; }
    public ADQ_LB_BM_ViewModel BM_ViewModel4 { get; }
    public ADQ_LB_BM_ViewModel BM_ViewModel5 { get; }

    #region FanStatusViewModel
    public ADQ_LB_FanStatusViewModel FanStatusViewModelA { get; }
    public ADQ_LB_FanStatusViewModel FanStatusViewModelB { get; }

    #endregion FanStatusViewModel
    public LM75AViewModel LM75AViewModel { get; }
    #endregion Properties

    #region Constructors
    public ADQ_LB_BB_Model(MainModel mainModel, ADQ_LB_BB aDQ_LB_BB)
    {
      this.mainModel = mainModel;
      ADQ_LB_BB = aDQ_LB_BB;
      BM_ViewModel0 = new ADQ_LB_BM_ViewModel(mainModel, aDQ_LB_BB, 0);
      BM_ViewModel1 = new ADQ_LB_BM_ViewModel(mainModel, aDQ_LB_BB, 1);
      BM_ViewModel2 = new ADQ_LB_BM_ViewModel(mainModel, aDQ_LB_BB, 2);
      BM_ViewModel3 = new ADQ_LB_BM_ViewModel(mainModel, aDQ_LB_BB, 3);
      BM_ViewModel4 = new ADQ_LB_BM_ViewModel(mainModel, aDQ_LB_BB, 4);
      BM_ViewModel5 = new ADQ_LB_BM_ViewModel(mainModel, aDQ_LB_BB, 5);

      FanStatusViewModelA = new ADQ_LB_FanStatusViewModel(mainModel, this, ADQ_LB_BB.Fan.A);
      FanStatusViewModelB = new ADQ_LB_FanStatusViewModel(mainModel, this, ADQ_LB_BB.Fan.B);

      LM75AModel lM75AModel = new LM75AModel();
      LM75AViewModel = new LM75AViewModel(lM75AModel,
        new ADQ_LB_BB_GetLM75ACommand(mainModel, aDQ_LB_BB, lM75AModel),
        new ADQ_LB_BB_GetLM75ATemperatureCommand(mainModel, aDQ_LB_BB, lM75AModel),
        new ADQ_LB_BB_SetLM75ACommand(mainModel, aDQ_LB_BB, lM75AModel));
    }
    #endregion Constructors

    #region Methods
    /// <summary>
    /// The reference voltage is read first, then modules 0 to 5, then the temperature sensor.
    /// </summary>
    public void Sync()
    {
      double uRef;
      ADQ_LB_BB.GetReferenceVoltage(out uRef);
      URef = uRef;

      BM_ViewModel0.Sync();
      BM_ViewModel1.Sync();
      BM_ViewModel2.Sync();
      BM_ViewModel3.Sync();
      BM_ViewModel4.Sync();
      BM_ViewModel5.Sync();

      LM75AViewModel.Sync();

    }

    /// <summary>
    /// Returns the lowest index 0–5 whose module has either load module or either variable-load
    /// module flagged as connected. For example, if only module 2 reports a variable-load module,
    /// module is 2 and the result is true; if none report anything, module is uint.MaxValue and the
    /// result is false. The flags are set when each child model is constructed, or later through
    /// their public setters.
    /// </summary>
    public bool getActive_BMModule(out uint module)
    {
      ADQ_LB_BM_ViewModel[] arrModule = { BM_ViewModel0, BM_ViewModel1, BM_ViewModel2, BM_ViewModel3, BM_ViewModel4, BM_ViewModel5 };
      ADQ_LB_BM_Model aDQ_LB_BM_Model;
      for (int i = 0; i < 6; i++)
      {
        aDQ_LB_BM_Model = arrModule[i].ADQ_LB_BM_Model;
        if (aDQ_LB_BM_Model.LM_ViewModel0.ADQ_LB_LM_Model.LMConnected ||
             aDQ_LB_BM_Model.LM_ViewModel1.ADQ_LB_LM_Model.LMConnected ||
             aDQ_LB_BM_Model.VLM_ViewModel0.ADQ_LB_VLM_Model.VLMConnected ||
             aDQ_LB_BM_Model.VLM_ViewModel1.ADQ_LB_VLM_Model.VLMConnected)
        {
          module = (uint)i;
          return true;
        }
      }
      module = uint.MaxValue;
      return false;
    }

    #endregion Methods
  }
}
