using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands.ADQ_63_Commands;
using I2CBoardApplication.Models;
using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace I2CBoardApplication.ViewModels
{
  /// <summary>
  /// View model for the ADQ_63 control. Constructed by <seealso cref="ADQ_63_UserControl"/>
  /// Instantiates a <seealso cref="ADQ_63_Model"/> hooks in the MainModel
  /// and performs initial get operations to create a "snapshot" of a test being conducted.
  /// ViewModel also implements the all commands for the <seealso cref="ADQ_63_Model"/>
  /// </summary>
  public class ADQ_63_ViewModel
  {
    /// <summary>
    /// Controls the filling of the bitmap source to display the appropriate image depending
    /// on the control being used, sets the test title name according to the appropriate testing name.
    /// </summary>
    /// <param name="mainModel"> Needed for the various commands to be carried out </param>
    /// <param name="aDQ_63"> Needed to retrieve the attributes of the ADQ </param>
    /// <param name="skipAcquire"> Passed on to the model </param>
    public ADQ_63_ViewModel(MainModel mainModel, ADQ_63_153 aDQ_63, bool skipAcquire = false)
    {
      ADQ_63_Model = new ADQ_63_Model(aDQ_63, mainModel, skipAcquire); // gets the freq settings to display

      SerialNumber = aDQ_63.FactorySignature.StringSerialNumber;

      // Sets the appropriate images for the GUI control.
      BlockDiagramImgageSource = new BitmapImage();
      BlockDiagramImgageSource.BeginInit();
      if (aDQ_63.FactorySignature.StringProductFamily.Equals("ADQ-153"))
      {
        IsAdq153 = true;
        BlockDiagramImgageSource.UriSource = new Uri("pack://application:,,,/I2CBoardApplication;component/Images/ADQ153.png");
      }
      else
      {
        IsAdq153 = false;
        BlockDiagramImgageSource.UriSource = new Uri("pack://application:,,,/I2CBoardApplication;component/Images/ADQ63.png");
      }
      BlockDiagramImgageSource.EndInit();

      // initialize commands
      ADQ_63_GetFunctionsCommand = new ADQ_63_GetFunctionsCommand(mainModel, ADQ_63_Model);
      if (ADQ_63_GetFunctionsCommand.CanExecute(null))
      {
        ADQ_63_GetFunctionsCommand.Execute(null);
      }

      ADQ_63_SetBuffer0Command = new ADQ_63_SetBuffer0Command(mainModel, ADQ_63_Model, aDQ_63);
      ADQ_63_SetBuffer1Command = new ADQ_63_SetBuffer1Command(mainModel, ADQ_63_Model, aDQ_63);
      ADQ_63_SetBuffer2Command = new ADQ_63_SetBuffer2Command(mainModel, ADQ_63_Model, aDQ_63);
      ADQ_63_OpenSignatureCommand = new ADQ_63_OpenSignatureCommand(mainModel, aDQ_63);
    }

    #region Properties

    /// <summary>
    /// The model that we are running commands on >> the works are done in here
    /// </summary>
    public ADQ_63_Model ADQ_63_Model { get; private set; }

    /// <summary>
    /// The command to get the status of the ADQ
    /// </summary>
    public ICommand ADQ_63_GetFunctionsCommand { get; }

    /// <summary>
    /// The command to set the ADQ BUFFER 0 to its corresponding tone
    /// </summary>
    public ICommand ADQ_63_SetBuffer0Command { get; }

    /// <summary>
    /// The command to set the ADQ BUFFER 1 to its corresponding tone
    /// </summary>
    public ICommand ADQ_63_SetBuffer1Command { get; }

    /// <summary>
    /// The command to set the ADQ BUFFER 2 to its corresponding tone
    /// </summary>
    public ICommand ADQ_63_SetBuffer2Command { get; }

    /// <summary>
    /// The command to open the signature manager to create the amplifier signature
    /// </summary>
    public ICommand ADQ_63_OpenSignatureCommand { get; }

    /// <summary>
    /// Binding property that references the Bus selected currently, one at a time.
    /// </summary>
    public string SelectedBus { get; set; }

    /// <summary>
    /// Binding property that references the Serial Number of the device
    /// </summary>
    public string SerialNumber { get; private set; }

    /// <summary>
    /// The paths for the I2CPath string control
    /// </summary>
    public string I2CPath { get; private set; }

    /// <summary>
    /// The path for the image source, determines what image to show
    /// </summary>
    public BitmapImage BlockDiagramImgageSource { get; private set; }

    /// <summary>
    /// Property to determine if the device is ADQ-63 or ADQ-153
    /// </summary>
    public bool IsAdq153 { get; private set; }

    /// <summary>
    /// The command to associate the amplifier chip to the bus selected, reset and execute to update the amp selected
    /// </summary>
    public RelayCommand BusCommand0 => new RelayCommand((object _) =>
    {
      ADQ_63_Model.ExecuteBusCommand(0);
    });

    /// <summary>
    /// The command to associate the amplifier chip to the bus selected, reset and execute to update the amp selected
    /// </summary>
    public RelayCommand BusCommand1 => new RelayCommand((object _) =>
    {
      ADQ_63_Model.ExecuteBusCommand(1);
    });

    /// <summary>
    /// The command to associate the amplifier chip to the bus selected, reset and execute to update the amp selected
    /// </summary>
    public RelayCommand BusCommand2 => new RelayCommand((object _) =>
    {
      ADQ_63_Model.ExecuteBusCommand(2);
    });

    /// <summary>
    /// The command to dsiassociate the amplifier chip to the bus selected, reset and execute to update the amp selected
    /// </summary>
    public RelayCommand BusCommandNone => new RelayCommand((object _) =>
    {
      ADQ_63_Model.ExecuteBusCommand(int.MaxValue);
    });

    #endregion Properties
  }
}
