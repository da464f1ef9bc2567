/*
 * Opens the ADQ driver once per process and turns what it reports into object lists: boards and
 * their modules from the driver, USB boards from a helper factory, and extension boards found by
 * walking I2C buses. The private constructor, run lazily through the Factory property, opens the
 * driver, reads the board count and fills ADQBoards and Modules; OpenRemote repeats this against
 * network hosts, and UpdateModules appends newly seen USB boards. SearchI2CBoards walks a module's
 * bus recursively through PCA9546A switches, reads each board's EEPROM signature and files a typed
 * object into one of the public lists, recording each signature so a board is created only once.
 * Two private fields carry UCM controller boards from the creation step back to the walk, where
 * pairs are merged into combined boards. RemoveI2CBoards clears those lists, wholly or for one
 * module, together with the signature record.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;

using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Cards.Exceptions;
using PELRERIO.Cards.Modules;
using PELRERIO.Cards.Modules.DriverModules;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Cards.Path;
using PELRERIO.Circuits.Chips.Exceptions;
using PELRERIO.Circuits.Chips.PCA9546A;
using PELRERIO.Devices.Boards;
using PELRERIO.Properties;
using PELRERIO.Utilities;

using Microsoft.Win32;

namespace PELRERIO.Cards
{
  /// <summary>
  /// Singleton class to provide an easy access to all modules on all boards.
  /// </summary>
  public sealed class ADQ_Factory
  {
    /// <summary>
    /// Return the singleton instance of ADQ_Factory.
    /// </summary>
    public static ADQ_Factory Factory
    {
      // The first read runs the private constructor through the Lazy wrapper, so the driver is
      // opened and the boards enumerated at that moment. Every later read returns the same
      // instance, even when the open failed, because the constructor logs its errors instead of
      // throwing.
      get { return lazy.Value; }
    }
    /// <summary>
    /// Acticvate automatic scanning of the network ad attempting of opening of eligible ADQs.
    /// </summary>
    public bool AutoSearchForNetworkDevices { get; set; } = false;
    /// <summary>
    /// Allows external programs to disable the ADQ_63_153.UseXMLFile function by setting this variable to false.
    /// </summary>
    [Obsolete("No longer supported with the default configuration.")]
    public bool ADQ63_153_UseXMLFile = true;
    /// <summary>
    /// Manages the USB counter. It is needed to call update manually whenever new modules are added.
    /// Only intended to isolate the USB specific code into its own class.
    /// </summary>
    private readonly ADQ_Factory_USB _usbFactory = new ADQ_Factory_USB();
    /// <summary>
    /// Gets the Version of the ADQ driver.
    /// </summary>
    /// <remarks>
    /// This function is not listed as a command of the ADQ driver and was implemented by reverse engineering.
    /// </remarks>
    public uint DLLVersion
    {
      // Filled from the driver's system info by the constructor and by OpenRemote; it stays 0 when
      // the driver could not be opened, since the catch blocks leave it unset.
      get;
      private set;
    }
    /// <summary>
    /// Returns the Version of the ADQ driver as string.
    /// </summary>
    public string DLLVersionAsString
    {
      get
      {
        byte[] bytes = BitConverter.GetBytes(DLLVersion);
        return String.Format("{0:X2}.{1:X2}.{2:X2}.{3:X2}", bytes[0], bytes[1], bytes[2], bytes[3]);
      }
    }
    /// <summary>
    /// Gets the number of boards connected to the ADQ driver.
    /// </summary>
    /// <remarks>
    /// The number of boards can also be found through the ADQUtility and is always greater or equal to the board index +1.
    /// </remarks>
    public uint NumberOfBoards
    {
      // Set together with DLLVersion and used as the exclusive upper bound of the board loop in
      // InitModules, and passed on to the USB factory; it stays 0 after a failed open, so no
      // driver boards are listed.
      get;
      private set;
    }
    /// <summary>
    /// Reopen and log all ADQ_63s from the XML-file.
    /// </summary>
    /// <remarks>
    /// The XML file is divided into section for each ADQ_63, this will not work for connected ADQ_63s.
    /// It is necessary to add/remove the bus key (bus0, bus1, bus2) inside the section of the affected ADQ-63.
    /// This function is a temporary fix to a problem, it is not guaranteed that this function stays in every version of the library.
    /// </remarks>
    /// <returns>Returns 0 on opening all ADQ_63s from the XML-file else the error message of the function adqOpenEX.</returns>
    [Obsolete("No longer supported with the default configuration.")]
    public uint treatAdq63PullupsAfterSearch()
    {
      // With no ADQ-63 boards found there is nothing to configure and no file name to take, since
      // the file name comes from the first listed board.
      if (ADQ_63s.Count == 0)
        return 0;
      // The file is looked up relative to the process working directory, and the name from the
      // first board is used for every board in the list.
      string filePath = System.IO.Path.Combine(Environment.CurrentDirectory, ADQ_63s.First().XMLConfigFileName);
      // Nothing happens when the flag is off or the file is missing; the method returns 0 on every
      // path, so the return value carries no error.
      if (ADQ63_153_UseXMLFile && File.Exists(filePath))
      {
        System.Xml.Linq.XDocument xDoc = System.Xml.Linq.XDocument.Load(filePath);
        foreach (var adq63 in ADQ_63s)
        {
          // Each board's section is the child element named "nr" followed by its serial-number
          // string; boards without a section are skipped and keep their current setting.
          System.Xml.Linq.XElement xSecAdq63 = xDoc.Element("ADQ63").Elements("nr" + adq63.FactorySignature.StringSerialNumber).FirstOrDefault();
          if (xSecAdq63 == null)
            continue;
          // A missing bus attribute switches that bus to I2C and a present one leaves it alone.
          // For a section holding only bus0, bus1 and bus2 are activated and bus0 is not.
          if (xSecAdq63.Attribute("bus0") == null)
          {
            adq63.Activate(ADQ_63_153.BUS.Bus0, ADQ_63_153.FUNCTION.I2C, true);
          }
          if (xSecAdq63.Attribute("bus1") == null)
          {
            adq63.Activate(ADQ_63_153.BUS.Bus1, ADQ_63_153.FUNCTION.I2C, true);
          }
          if (xSecAdq63.Attribute("bus2") == null)
          {
            adq63.Activate(ADQ_63_153.BUS.Bus2, ADQ_63_153.FUNCTION.I2C, true);
          }
        }
      }
      return 0;
    }
    /// <summary>
    /// Gets or sets the hostname or ip address of ADQ7 boards connected to the ADQ driver.
    /// </summary>
    /// <remarks>
    /// The address is optional if the ADQ cards are directly connected to the computer, will otherwise be use to locate the board.
    /// </remarks>
    public HashSet<string> HostNameOrIPAddress
    {
      get
      {
        // Returns the live set, so callers can add hosts to it directly; OpenRemote also adds
        // entries to it.
        return this.hostNameOrIPAddress;
      }
      set
      {
        // A null assignment is ignored and the previous set stays, so the backing field is never
        // null.
        if (value != null)
        {
          this.hostNameOrIPAddress = value;
        }
      }
    }
    /// <summary>
    /// Hash set of the HostNameOrIPAddress, used to connected to networked ADQ devices.
    /// Used by HostNameOrIPAddress and OpenRemote.
    /// </summary>
    private HashSet<string> hostNameOrIPAddress = new HashSet<string>();
    /// <summary>
    /// Scans the network and attempts to open any adq devices and initialize appropriate network modules before continuing with existing modules.
    /// </summary>
    public void OpenRemote()
    { 
      try
      {
        // Without addresses the warning is logged only when auto search is off, because auto
        // search adds addresses further down.
        if(HostNameOrIPAddress.Count < 1)
        {
          if (!AutoSearchForNetworkDevices)
          {
            DebugManager.Debug.WarningWriteLine("Open Remote was called without any addresses to open!", "Networking");
          }
        }
        // Stays 0 when there are neither addresses nor auto search, so the driver is not reopened
        // and the code goes straight on to query system info and build modules from the driver's
        // current state.
        uint adq_error_code = 0u;
        if (HostNameOrIPAddress.Count > 0 || AutoSearchForNetworkDevices)
        { 
          if(AutoSearchForNetworkDevices)
          {
                // Every address found is added to the shared set, so it stays there for later
                // calls.
                List<IPAddress> validIPAddresses = Networking.GetIPAddresses();
                foreach (IPAddress address in validIPAddresses) {
                    HostNameOrIPAddress.Add(address.ToString());
                }
          }
          DebugManager.Debug.InfoWriteLine("Host Names: ");
          DebugManager.Debug.InfoWriteLine(Format.ListToString(HostNameOrIPAddress.ToArray()));

          // The empty entry goes into the shared set too and therefore remains in
          // HostNameOrIPAddress after this call; the set keeps a single copy however often
          // OpenRemote runs.
          HostNameOrIPAddress.Add("");
          // Dispose of any open ADQ driver
          adq_error_code = AdqDriver.adqClose();
          //ADQ Drivers do not close up on failure to open remote addresses.
          var hostNames = HostNameOrIPAddress.ToArray();
          hostNames = hostNames.Where(h => h != "").Append("").ToArray();
          // The driver receives a copy of the hosts followed by one trailing null. For a set
          // holding "hostA" and "" the array has those two entries and then null, three entries in
          // all.
          var hostNames2 = new string[hostNames.Length+1];
          for (int i = 0; i < hostNames.Length; i++)
          {
            hostNames2[i] = hostNames[i];
          }
          hostNames2[hostNames.Length] = null;

          adq_error_code = AdqDriver.adqOpenEx(hostNames2);
        }
        if (adq_error_code == 0x40000004)
        {
          // The ADQ driver was already open (which was probably done from Custom Initialize File).
          DebugManager.Debug.VerboseWriteLine("ADQ driver was already opened, ignore the already open error.");
          adq_error_code = 0;
        }
        // Any other nonzero code becomes an AdqDriverException, which the catch at the end of this
        // method turns into a log line, so callers get no exception from here and must check the
        // counts and lists instead.
        if (adq_error_code != 0)
        {
          throw new AdqDriverException(adq_error_code, "adqOpenEX");
        }
        // Get the ADQ driver system info (DLL version, number of installed GPIB adapters, number of installed boards)
        AdqDriver.ADQSystemInfo adqSystemInfo = new AdqDriver.ADQSystemInfo(65536);
        adq_error_code = AdqDriver.adqGetSystemInfo(ref adqSystemInfo);
        if (adq_error_code != 0)
        {
          throw new AdqDriverException(adq_error_code, "adqGetSystemInfo");
        }
        // These overwrite the values taken by the constructor with what the reopened driver
        // reports.
        DLLVersion = adqSystemInfo.DLLVersion;
        NumberOfBoards = adqSystemInfo.NumberOfBoards;
        // Create the modules, since the ADQ driver opened successfully
        ADQBoards.Clear();
        Modules.Clear();
        InitModules();
        // InitModules and InitUSBModules append to ADQBoards and Modules, so both lists are cleared
        // first and entries built by the constructor are replaced by the new ones.
        InitUSBModules();
        DebugManager.Debug.InfoWriteLine("Open ADQ driver.", "Function exit");
      }
      catch (Exception e)
      {
        // Failures anywhere above, including module creation, end here and are only logged; boards
        // and modules added before the failure stay in the lists.
        DebugManager.Debug.ErrorWriteLine("Open ADQ remote driver failed." + e.Message, "Function exit");
      }
    }
    #region Search
    /// <summary>
    /// Lists for all I2C chips, which are represented as I2C device.
    /// </summary>
    public List<I2CDevice> I2CDevices = new List<I2CDevice>();
    /// <summary>
    /// List for ADQ-4X.
    /// </summary>
    public List<ADQ_4X> ADQ_4Xes = new List<ADQ_4X>();
    /// <summary>
    /// List for ADQ_CDI_BB_Rev2.
    /// </summary>
    public List<ADQ_CDI_BB_Rev2> ADQ_CDI_BB_Rev2s = new List<ADQ_CDI_BB_Rev2>();
    /// <summary>
    /// List for ADQ_CDI_AB.
    /// </summary>
    public List<ADQ_CDI_AB> ADQ_CDI_ABs = new List<ADQ_CDI_AB>();
    /// <summary>
    /// List for ADQ_CDI_TCU.
    /// </summary>
    public List<ADQ_CDI_TCU> ADQ_CDI_TCUs = new List<ADQ_CDI_TCU>();
    /// <summary>
    /// List for ADQ_CDI_TCU_LC.
    /// </summary>
    public List<ADQ_CDI_TCU_LC> ADQ_CDI_TCU_LCs = new List<ADQ_CDI_TCU_LC>();
    /// <summary>
    /// List for ADQ_SCU_BB_LC.
    /// </summary>
    public List<ADQ_SCU_BB_LC> ADQ_SCU_BB_LCs = new List<ADQ_SCU_BB_LC>();
    /// <summary>
    /// List for ADQ_SCU_BB.
    /// </summary>
    public List<ADQ_SCU_BB> ADQ_SCU_BBs = new List<ADQ_SCU_BB>();
    /// <summary>
    /// List for ADQ_SCU_PB_50.
    /// </summary>
    public List<ADQ_SCU_PB_50> ADQ_SCU_PB_50s = new List<ADQ_SCU_PB_50>();
    /// <summary>
    /// List for ADQ_SCU_PB_50_Rev2.
    /// </summary>
    public List<ADQ_SCU_PB_50_Rev2> ADQ_SCU_PB_50_Rev2s = new List<ADQ_SCU_PB_50_Rev2>();
    /// <summary>
    /// List for ADQ_31_RB_X.
    /// </summary>
    public List<ADQ_31_RB_X> ADQ_31_RB_Xes = new List<ADQ_31_RB_X>();
    /// <summary>
    /// List for ADQ_61.
    /// </summary>
    public List<ADQ_61> ADQ_61s = new List<ADQ_61>();
    /// <summary>
    /// List for ADQ_63_153.
    /// </summary>
    public List<ADQ_63_153> ADQ_63s = new List<ADQ_63_153>();
    /// <summary>
    /// List for ADQ_UCM_X.
    /// </summary>
    public List<ADQ_UCM_X> ADQ_UCM_Xes = new List<ADQ_UCM_X>();
    /// <summary>
    /// List for ADQ_LB_UCM.
    /// </summary>
    public List<ADQ_LB_UCM> ADQ_LB_UCMs = new List<ADQ_LB_UCM>();
    /// <summary>
    /// List for ADQ_SCU_ADJ.
    /// </summary>
    public List<ADQ_SCU_ADJ> ADQ_SCU_ADJs = new List<ADQ_SCU_ADJ>();
    /// <summary>
    /// List for ADQ_LB_BB.
    /// </summary>
    public List<ADQ_LB_BB> ADQ_LB_BBs = new List<ADQ_LB_BB>();
    /// <summary>
    /// List for ADQ_63_TA.
    /// </summary>
    public List<ADQ_63_TA> ADQ_63_TAs = new List<ADQ_63_TA>();
    /// <summary>
    /// List for ADQ_SCU_LC_BB_TA.
    /// </summary>
    public List<ADQ_SCU_LC_BB_TA> ADQ_SCU_LC_BB_TAs = new List<ADQ_SCU_LC_BB_TA>();
    /// <summary>
    /// List for ADQ_SCU_TS.
    /// </summary>
    public List<ADQ_SCU_TS> ADQ_SCU_TSs = new List<ADQ_SCU_TS>();
    /// <summary>
    /// List for ADQ_LB_BB_UCM_TA.
    /// </summary>
    public List<ADQ_LB_BB_UCM_TA> ADQ_LB_BB_UCM_TAs = new List<ADQ_LB_BB_UCM_TA>();
    /// <summary>
    /// List for ADQ_CDI_PB.
    /// </summary>
    public List<ADQ_CDI_PB> ADQ_CDI_PBs = new List<ADQ_CDI_PB>();
    /// <summary>
    /// List for ADQ_MCS_7102hmtd_Link.
    /// </summary>
    public List<ADQ_MCS_7102hmtd_Link> ADQ_MCS_7102hmtd_Links = new List<ADQ_MCS_7102hmtd_Link>();
    /// <summary>
    /// List for ADQ_MCS_7102usb_Link.
    /// </summary>
    public List<ADQ_MCS_7102usb_Link> ADQ_MCS_7102usb_Links = new List<ADQ_MCS_7102usb_Link>();
    /// <summary>
    /// List for ADQ_4X_MUX.
    /// </summary>
    public List<ADQ_4X_MUX> ADQ_4X_MUXs = new List<ADQ_4X_MUX>();
    /// <summary>
    /// List for ADQ_MCS_7101_Link.
    /// </summary>
    public List<ADQ_MCS_7101_Link> ADQ_MCS_7101_Links = new List<ADQ_MCS_7101_Link>();
    /// <summary>
    /// List for ADQ_MCS_1301_Link.
    /// </summary>
    public List<ADQ_MCS_1301_Link> ADQ_MCS_1301_Links = new List<ADQ_MCS_1301_Link>();
    /// <summary>
    /// List for unidentified I2C devices.
    /// </summary>
    public List<UnidentifiedDevice> UnidentifiedDevices = new List<UnidentifiedDevice>();
    /// <summary>
    /// List of the factory signatures of the boards already found.
    /// </summary>
    private readonly List<FactorySignature> factorySignatures = new List<FactorySignature>();
    /// <summary>
    /// Signature under which each created device was recorded.
    /// </summary>
    private readonly Dictionary<I2CDevice, FactorySignature> deviceSignatures = new Dictionary<I2CDevice, FactorySignature>();
    #endregion
    #region Open
    /// <summary>
    /// Private constructor.
    /// </summary>
    private ADQ_Factory()
    {
      // The constructor is private so that only the Lazy field, reached through the Factory
      // property, can run it.
      DebugManager.Debug.PrintInfo();
      DebugManager.Debug.InfoWriteLine("Open ADQ driver.", "Function call");
      // Driver open and module creation share one try: a failure at any step stops the rest of it,
      // logs the error and leaves DLLVersion and NumberOfBoards at 0 if it happened before they
      // were set.
      try
      {
        uint adq_error_code = 0;
        // Open the ADQ driver
        adq_error_code = AdqDriver.adqOpen();
        if (adq_error_code == 0x40000004)
        {
          // The ADQ driver was already open (which was probably done from Custom Initialize File).
          DebugManager.Debug.VerboseWriteLine("ADQ driver was already opened, ignore the already open error.");
          adq_error_code = 0;
        }
        // Any other nonzero result aborts the open; the exception is caught below, so the
        // singleton is still created.
        if (adq_error_code != 0)
        {
          throw new AdqDriverException(adq_error_code, "adqOpen");
        }
        // Get the ADQ driver system info (DLL version, number of installed GPIB adapters, number of installed boards)
        AdqDriver.ADQSystemInfo adqSystemInfo = new AdqDriver.ADQSystemInfo(65536);
        adq_error_code = AdqDriver.adqGetSystemInfo(ref adqSystemInfo);
        if (adq_error_code != 0)
        {
          throw new AdqDriverException(adq_error_code, "adqGetSystemInfo");
        }
        DLLVersion = adqSystemInfo.DLLVersion;
        NumberOfBoards = adqSystemInfo.NumberOfBoards;
        // Create the modules, since the ADQ driver opened successfully
        InitModules();
        DebugManager.Debug.InfoWriteLine("Open ADQ driver.", "Function exit");
      }
      catch (Exception e)
      {
        DebugManager.Debug.ErrorWriteLine("Open ADQ driver failed." + e.Message, "Function exit");
      }
      // USB setup runs in its own try so USB boards are still listed when the driver open failed;
      // in that case NumberOfBoards is 0 when handed to the USB factory.
      try
      {
        InitUSBModules();
      }
      catch (Exception e)
      {
        DebugManager.Debug.ErrorWriteLine("Open USB Modules failed." + e.Message, "Function exit");
      }

    }

    /// <summary>
    /// Lazy in its default mode runs the constructor at most once, even when several threads read
    /// Factory at the same time, and only on the first read.
    /// </summary>
    private static readonly Lazy<ADQ_Factory> lazy =
      new Lazy<ADQ_Factory>(() => new ADQ_Factory());
    #endregion

    #region Search
    /// <summary>
    /// Start search for I2C boards.
    /// </summary>
    /// <remarks>
    /// Use func SearchI2CBoards(II2CModule i2CModule, ADQ_63_153.SearchCallback delAdq63CbFunc, I2CDevice.DelegateMuxCallback delMuxCbFunc, bool searchForAdq4xMux = true) instead,
    /// because the callback method of type ADQ_63_153.SearchCallback can't receive a MUX board with the corresponding channel wich is need if the MUX is used with a ADQ-63.
    /// </remarks>
    /// <param name="i2CModule">Module where the function search for I2C boards.</param>
    public void SearchI2CBoards(II2CModule i2CModule)
    {
      // Passes no ADQ-63 callback and no mux callback, so the static ADQ-63 callback keeps
      // whatever value it had and found SCU-BB boards are not handed to any mux callback.
      this.SearchI2CBoards(i2CModule, null, null);
    }
    /// <summary>
    /// Start search for I2C boards.
    /// </summary>
    /// <remarks>
    /// Use func SearchI2CBoards(II2CModule i2CModule, ADQ_63_153.SearchCallback delAdq63CbFunc, I2CDevice.DelegateMuxCallback delMuxCbFunc, bool searchForAdq4xMux = true) instead,
    /// because the callback method of type ADQ_63_153.SearchCallback can't receive a MUX board with the corresponding channel wich is need if the MUX is used with a ADQ-63.
    /// </remarks>
    /// <param name="i2CModule">Module where the function search for I2C boards.</param>
    /// <param name="delAdq63CbFunc">[Obsolete("Use SearchI2CBoards(II2CModule i2CModule) instead.")] Callback function for an ADQ-63 board, see also ADQ_63_153.SearchCallback.</param>
    [Obsolete("Use SearchI2CBoards(II2CModule i2CModule) instead.")]
    public void SearchI2CBoards(II2CModule i2CModule, ADQ_63_153.SearchCallback delAdq63CbFunc)
    {
      // Supplies the default mux callback from I2CDevice, so SCU-BB and SCU-BB-LC boards found
      // during the search are passed to it.
      this.SearchI2CBoards(i2CModule, delAdq63CbFunc, new I2CDevice.DelegateMuxCallback(I2CDevice.cbMuxDefault));
    }

    /// <summary>
    /// Start search for I2C boards.
    /// </summary>
    /// <remarks>
    /// Here you are bringing an explicitly typed callback method which can not be changed afterwards without creating a new ADQ_63_153.
    /// As such this method call is only useful when searching for ADQ_63_153 boards so the callback can be subscribed, otherwise the callback does nothing.
    /// Furthermore if no callback is provided the function ADQ_63_153.ActivateI2C_BusGPIO_Mode() must be used to activate the board.
    /// (Because the ADQ_4X_MUX needs this information before I2C communication isn't available.)
    /// </remarks>
    /// <param name="i2CModule">Module where the function search for I2C boards.</param>
    /// <param name="delAdq63CbFunc"></param>
    /// <param name="delMuxCbFunc"></param>
    [Obsolete("Use SearchI2CBoards(II2CModule i2CModule) instead. Parameter delAdq63CbFunc is not supported.")]
    public void SearchI2CBoards(II2CModule i2CModule, ADQ_63_153.SearchCallback delAdq63CbFunc, I2CDevice.DelegateMuxCallback delMuxCbFunc)
    {
      DebugManager.Debug.InfoWriteLine("Start search for I2C boards.", "Function call");
      // The callback is stored in a static field of ADQ_63_153 and invoked for every ADQ-63 and
      // ADQ-153 created later; a null argument leaves the earlier callback in place instead of
      // removing it. This runs before the null check, so it takes effect even when the call then
      // throws.
      if (delAdq63CbFunc != null)
      {
        ADQ_63_153.CurrentSearchCallback = delAdq63CbFunc;
      }
      if (i2CModule == null)
      {
        throw new ArgumentNullException("i2CModule");
      }
      try
      {
        // Acquire and Release bracket the whole recursive walk, and the finally block releases the
        // module even when the search throws, for example on an unsupported board revision. The
        // root call passes no path and no excluded addresses, so FindI2CBoards starts at the
        // module itself.
        i2CModule.Acquire();
        FindI2CBoards(i2CModule, null, null, delMuxCbFunc);

      }
      finally
      {
        i2CModule.Release();
      }

      DebugManager.Debug.InfoWriteLine("End search for I2C boards.", "Function exit");
    }
    
    /// <summary>
    /// Checks for new USB boards and updates the lists for all USB modules.
    /// USB modules are not detected automatically like I2C boards.
    /// Needs to be called manually.
    /// </summary>
    public void UpdateModules()
    {
      // UpdateSoft returns how many boards are new, and the loop treats the last that many entries
      // of GetADQBoards as those boards. With 5 boards listed and 2 new, indices 3 and 4 are added
      // along with their modules; with 0 new the loop does not run. Existing entries in ADQBoards
      // and Modules are left as they are.
      int soft = _usbFactory.UpdateSoft();
      List<ADQBoard> adqBoards = _usbFactory.GetADQBoards();
      for (int i = adqBoards.Count - soft; i < adqBoards.Count; i++)
      {
        var adqBoard = adqBoards[i];
        ADQBoards.Add(adqBoard);
        Modules.AddRange(_usbFactory.GetUSBModules<Module>(adqBoard.BoardIndex));
      }
    }

    /// <summary>
    /// Remove any detected I2C boards, equal to clear the respective lists and dictionaries which are initialized with the first search.
    /// </summary>
    public void RemoveI2CBoards()
    {
      DebugManager.Debug.InfoWriteLine("Remove I2C boards.", "Function call");
      // Clearing the signature record lets the next search create objects again for boards already
      // seen; otherwise every board would be reported as already found.
      factorySignatures.Clear();
      deviceSignatures.Clear();
      ADQ_4Xes.Clear();
      ADQ_SCU_BB_LCs.Clear();
      ADQ_SCU_BBs.Clear();
      ADQ_SCU_LC_BB_TAs.Clear();
      ADQ_SCU_PB_50s.Clear();
      ADQ_SCU_PB_50_Rev2s.Clear();
      ADQ_31_RB_Xes.Clear();
      ADQ_61s.Clear();
      ADQ_63s.Clear();
      ADQ_UCM_Xes.Clear();
      ADQ_LB_UCMs.Clear();
      ADQ_SCU_ADJs.Clear();
      ADQ_CDI_BB_Rev2s.Clear();
      ADQ_CDI_ABs.Clear();
      ADQ_CDI_TCUs.Clear();
      ADQ_CDI_TCU_LCs.Clear();
      ADQ_LB_BBs.Clear();
      ADQ_63_TAs.Clear();
      ADQ_SCU_TSs.Clear();
      ADQ_LB_BB_UCM_TAs.Clear();
      ADQ_CDI_PBs.Clear();
      ADQ_4X_MUXs.Clear();
      ADQ_MCS_7102hmtd_Links.Clear();
      ADQ_MCS_7102usb_Links.Clear();
      ADQ_MCS_7101_Links.Clear();
      ADQ_MCS_1301_Links.Clear();
      UnidentifiedDevices.Clear();
      // I2CDevices holds every device created during a search, so it is cleared together with the
      // typed lists.
      I2CDevices.Clear();
      DebugManager.Debug.InfoWriteLine("Remove I2C boards.", "Function exit");
    }
    /// <summary>
    /// Remove any detected I2C boards, equal to clear the respective lists and dictionaries which are initialized with the first search for the given I2C module.
    /// </summary>
    /// <param name="i2cModule">I2C module that is associated with the boards that should be removed.</param>
    public void RemoveI2CBoards(II2CModule i2cModule)
    {
      DebugManager.Debug.InfoWriteLine("Remove I2C boards.", "Function call");
      // The whole signature record is cleared, and those of the devices that stay are restored at
      // the end, so a later search creates objects again only for this module's boards.
      factorySignatures.Clear();
      // ToList takes a snapshot of the matching boards before the loop, because removing from a
      // List while its Where query is being enumerated would throw InvalidOperationException. Each
      // board's ConnectedViaModule decides whether it matches; the same pattern repeats for every
      // list below.
      foreach (ADQ_4X adq4X in ADQ_4Xes.Where(m => m.ConnectedViaModule(i2cModule)).ToList())
      {
        ADQ_4Xes.Remove(adq4X);
      }
      foreach (ADQ_SCU_BB_LC adqScuBbLc in ADQ_SCU_BB_LCs.Where(m => m.ConnectedViaModule(i2cModule)).ToList())
      {
        ADQ_SCU_BB_LCs.Remove(adqScuBbLc);
      }
      foreach (ADQ_SCU_BB adqScuBb in ADQ_SCU_BBs.Where(m => m.ConnectedViaModule(i2cModule)).ToList())
      {
        ADQ_SCU_BBs.Remove(adqScuBb);
      }
      foreach (ADQ_SCU_LC_BB_TA adqScuLcBbTa in ADQ_SCU_LC_BB_TAs.Where(m => m.ConnectedViaModule(i2cModule)).ToList())
      {
        ADQ_SCU_LC_BB_TAs.Remove(adqScuLcBbTa);
      }
      foreach (ADQ_SCU_PB_50 adqScuPb50 in ADQ_SCU_PB_50s.Where(m => m.ConnectedViaModule(i2cModule)).ToList())
      {
        ADQ_SCU_PB_50s.Remove(adqScuPb50);
      }
      foreach (ADQ_SCU_PB_50_Rev2 adqScuPb50Rev2 in ADQ_SCU_PB_50_Rev2s.Where(m => m.ConnectedViaModule(i2cModule)).ToList())
      {
        ADQ_SCU_PB_50_Rev2s.Remove(adqScuPb50Rev2);
      }
      foreach (ADQ_31_RB_X adq31RbX in ADQ_31_RB_Xes.Where(m => m.ConnectedViaModule(i2cModule)).ToList())
      {
        ADQ_31_RB_Xes.Remove(adq31RbX);
      }
      foreach (ADQ_61 adq61 in ADQ_61s.Where(m => m.ConnectedViaModule(i2cModule)).ToList())
      {
        ADQ_61s.Remove(adq61);
      }
      foreach (ADQ_UCM_X adqUcmX in ADQ_UCM_Xes.Where(m => m.ConnectedViaModule(i2cModule)).ToList())
      {
        ADQ_UCM_Xes.Remove(adqUcmX);
      }
      foreach (ADQ_63_153 adq63 in ADQ_63s.Where(m => m.ConnectedViaModule(i2cModule)).ToList())
      {
        ADQ_63s.Remove(adq63);
      }
      foreach (ADQ_LB_UCM adqLbUcm in ADQ_LB_UCMs.Where(m => m.ConnectedViaModule(i2cModule)).ToList())
      {
        ADQ_LB_UCMs.Remove(adqLbUcm);
      }
      foreach (ADQ_63_TA adq63Ta in ADQ_63_TAs.Where(m => m.ConnectedViaModule(i2cModule)).ToList())
      {
        ADQ_63_TAs.Remove(adq63Ta);
      }
      foreach (ADQ_SCU_ADJ adqScuAdj in ADQ_SCU_ADJs.Where(m => m.ConnectedViaModule(i2cModule)).ToList())
      {
        ADQ_SCU_ADJs.Remove(adqScuAdj);
      }
      foreach (ADQ_CDI_BB_Rev2 adqCdiBbRev2 in ADQ_CDI_BB_Rev2s.Where(m => m.ConnectedViaModule(i2cModule)).ToList())
      {
        ADQ_CDI_BB_Rev2s.Remove(adqCdiBbRev2);
      }
      foreach (ADQ_CDI_AB adqCdiAb in ADQ_CDI_ABs.Where(m => m.ConnectedViaModule(i2cModule)).ToList())
      {
        ADQ_CDI_ABs.Remove(adqCdiAb);
      }
      foreach (ADQ_CDI_TCU adqCdiTcu in ADQ_CDI_TCUs.Where(m => m.ConnectedViaModule(i2cModule)).ToList())
      {
        ADQ_CDI_TCUs.Remove(adqCdiTcu);
      }
      foreach (ADQ_CDI_TCU_LC adqCdiTcuLc in ADQ_CDI_TCU_LCs.Where(m => m.ConnectedViaModule(i2cModule)).ToList())
      {
        ADQ_CDI_TCU_LCs.Remove(adqCdiTcuLc);
      }
      foreach (ADQ_LB_BB adqLbBb in ADQ_LB_BBs.Where(m => m.ConnectedViaModule(i2cModule)).ToList())
      {
        ADQ_LB_BBs.Remove(adqLbBb);
      }
      foreach (ADQ_SCU_TS adqScuTs in ADQ_SCU_TSs.Where(m => m.ConnectedViaModule(i2cModule)).ToList())
      {
        ADQ_SCU_TSs.Remove(adqScuTs);
      }
      foreach (ADQ_LB_BB_UCM_TA adqLbBbUcmTa in ADQ_LB_BB_UCM_TAs.Where(m => m.ConnectedViaModule(i2cModule)).ToList())
      {
        ADQ_LB_BB_UCM_TAs.Remove(adqLbBbUcmTa);
      }
      foreach (ADQ_CDI_PB adqCdiPb in ADQ_CDI_PBs.Where(m => m.ConnectedViaModule(i2cModule)).ToList())
      {
        ADQ_CDI_PBs.Remove(adqCdiPb);
      }
      foreach (ADQ_4X_MUX adq4xMux in ADQ_4X_MUXs.Where(m => m.ConnectedViaModule(i2cModule)).ToList())
      {
        ADQ_4X_MUXs.Remove(adq4xMux);
      }
      foreach (ADQ_MCS_7102hmtd_Link adqMCS_7102hmtd_Link in ADQ_MCS_7102hmtd_Links.Where(m => m.ConnectedViaModule(i2cModule)).ToList())
      {
        ADQ_MCS_7102hmtd_Links.Remove(adqMCS_7102hmtd_Link);
      }
      foreach (ADQ_MCS_7102usb_Link adqMCS_7102usb_Link in ADQ_MCS_7102usb_Links.Where(m => m.ConnectedViaModule(i2cModule)).ToList())
      {
        ADQ_MCS_7102usb_Links.Remove(adqMCS_7102usb_Link);
      }
      foreach (ADQ_MCS_7101_Link adqMCS_7101_Link in ADQ_MCS_7101_Links.Where(m => m.ConnectedViaModule(i2cModule)).ToList())
      {
        ADQ_MCS_7101_Links.Remove(adqMCS_7101_Link);
      }
      foreach (ADQ_MCS_1301_Link adqMCS_1301_Link in ADQ_MCS_1301_Links.Where(m => m.ConnectedViaModule(i2cModule)).ToList())
      {
        ADQ_MCS_1301_Links.Remove(adqMCS_1301_Link);
      }
      // I2CDevices is filtered the same way, so devices reached through other modules stay in it.
      foreach (I2CDevice device in I2CDevices.Where(m => m.ConnectedViaModule(i2cModule)).ToList())
      {
        I2CDevices.Remove(device);
        deviceSignatures.Remove(device);
      }
      factorySignatures.AddRange(I2CDevices.Where(d => deviceSignatures.ContainsKey(d)).Select(d => deviceSignatures[d]));
      DebugManager.Debug.InfoWriteLine("Remove I2C boards connected to i2c module " + i2cModule.Name + ".", "Function exit");
    }
    #endregion

    #region ForElse
    /// <summary>
    /// Gets the installation path of the ADQ SDK.
    /// </summary>
    /// <remarks>
    /// The value is read from the registry; returns null if it is not set.
    /// </remarks>
    [Obsolete("Not supported.")]
    public string GetCurrentInstallationPath()
    {
      // Registry.GetValue returns the given default, null, when the value is missing and also
      // returns null when the key does not exist; the cast to string then yields null.
      return (string)Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\CYNOTEC\\CYNOTEC-Driver", "InstallationPath", null);
    }
    /// <summary>
    /// Gets the current ADQ SDK version.
    /// </summary>
    /// <remarks>
    /// The value is read from the registry; returns null if it is not set.
    /// </remarks>
    [Obsolete("Not supported.")]
    public string GetCurrentDriverVersion()
    {
      // Same registry key as the installation path, read for the value named CurrentVersion.
      return (string)Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\CYNOTEC\\CYNOTEC-Driver", "CurrentVersion", null);
    }
    /// <summary>
    /// Gets the folder with the ADQ tools.
    /// </summary>
    /// <remarks>
    /// Combines the installation path and the driver version read from the registry.
    /// </remarks>
    [Obsolete("Not supported.")]
    public string GetCurrentToolsPath()
    {
      // Path.Combine throws ArgumentNullException when either registry value is missing, since a
      // null part is not allowed; otherwise the result is installation path, version, then
      // Software and tools.
      return System.IO.Path.Combine(GetCurrentInstallationPath(), GetCurrentDriverVersion(), "Software", "tools");
    }
    #endregion

    #region Modules
    /// <summary>
    /// List of all I2C modules.
    /// </summary>
    public List<I2CModule> I2CModules
    {
      get
      {
        // Each of these list properties builds a new list on every read by matching the module's
        // Type against the class's TypeConst, so changes to the returned list do not touch
        // Modules, and modules added later appear on the next read.
        return Modules
          .Where(module => module.Type == I2CModule.TypeConst)
          .Select(module => module as I2CModule)
          .ToList();
      }
    }
    /// <summary>
    /// List of all DIO modules.
    /// </summary>
    public List<DIOModule> DIOModules
    {
      get
      {
        // Matching is on the Type value, not the class, so DI and DO modules, which carry their
        // own distinct type constants in CreateModule, are not included here.
        return Modules
          .Where(module => module.Type == DIOModule.TypeConst)
          .Select(module => module as DIOModule)
          .ToList();
      }
    }
    /// <summary>
    /// List of all AI modules.
    /// </summary>
    public List<AIModule> AIModules
    {
      get
      {
        return Modules
          .Where(module => module.Type == AIModule.TypeConst)
          .Select(module => module as AIModule)
          .ToList();
      }
    }
    /// <summary>
    /// List of all AO modules.
    /// </summary>
    public List<AOModule> AOModules
    {
      get
      {
        return Modules
          .Where(module => module.Type == AOModule.TypeConst)
          .Select(module => module as AOModule)
          .ToList();
      }
    }
    /// <summary>
    /// List of all PWM modules.
    /// </summary>
    public List<PWMModule> PWMModules
    {
      get
      {
        return
        Modules.Where(
          module => module.Type == PWMModule.TypeConst).Select(
          module => module as PWMModule).ToList();
      }
    }
    /// <summary>
    /// List of all FIN modules.
    /// </summary>
    public List<FINModule> FINModules
    {
      get
      {
        return
        Modules.Where(
          module => module.Type == FINModule.TypeConst).Select(
          module => module as FINModule).ToList();
      }
    }
    /// <summary>
    /// List of all ADQBoards.
    /// </summary>
    public List<ADQBoard> ADQBoards = new List<ADQBoard>();
    /// <summary>
    /// List of all modules.
    /// </summary>
    public List<Module> Modules { get; } = new List<Module>();
    /// <summary>
    /// Return the I2C module of the boardIndex and moduleIndex.
    /// Throw ArgumentException if boardIndex or moduleIndex is invalid or the indexed module is not an I2C module.
    /// </summary>
    /// <param name="boardIndex">Index of ADQBoard.</param>
    /// <param name="moduleIndex">Index of indexed module on the ADQBoard.</param>
    /// <returns>Returns the indexed module which must be an I2C module else function throws an valid argument exception.</returns>
    public I2CModule GetI2CModule(uint boardIndex, uint moduleIndex)
    {
      // Delegates to GetModule with I2CModule as the type, so the same three checks and
      // ArgumentExceptions apply.
      return this.GetModule<I2CModule>(boardIndex, moduleIndex);
    }
    /// <summary>
    /// Get a module by the boardIndex and moduleIndex identifier.
    /// Note that the Type of the module is a generic Type T.
    /// </summary>
    /// <typeparam name="T">Module index to return.</typeparam>
    /// <param name="boardIndex">Index of the ADQBoard.</param>
    /// <param name="moduleIndex">Index of the module on ADQBoard.</param>
    /// <returns>Returns the indexed module else throws valid argument exception.</returns>
    public T GetModule<T>(uint boardIndex, uint moduleIndex) where T : Module
    {
      // The checks run in a fixed order: unknown board, then no module with that index on the
      // board, then a module of the wrong class, each raising an ArgumentException with its own
      // message. Asking for board 0 module 2 as I2CModule when module 2 is a DIO module passes the
      // first two checks and fails the third.
      if (!this.ADQBoards.Any(b => b.BoardIndex == boardIndex))
      {
        throw new ArgumentException(string.Format(
          "Error in Function <T>GetModule() : Board '{0}' does not exist !",
          boardIndex));
      }
      // When several entries share the board and module index, the one added earliest is returned.
      Module module = this.Modules.Where(
        m => m.BoardIndex == boardIndex && m.ModuleIndex == moduleIndex)
        .FirstOrDefault();

      if (module == null)
      {
        throw new ArgumentException(string.Format(
          "Error in Function <T>GetModule() : A module with index '{0}' on Board '{1}' does not exist !",
          moduleIndex, boardIndex));
      }
      // The is test accepts T and any class derived from T.
      if (!(module is T))
      {
        throw new ArgumentException(string.Format(
          "Error in Function <T>GetModule() : The module with index '{0}' on Board '{1}' is not a module of type {2} but of type '{3}' !",
          moduleIndex, boardIndex, typeof(T), module.TypeAsString));
      }
      return module as T;
    }
    /// <summary>
    /// Get a new list with all modules of a given type.
    /// </summary>
    /// <typeparam name="T">Module type.</typeparam>
    /// <param name="boardIndex">Select all modules with the given board index, or all boards if not set.</param>
    /// <returns>A list with all found modules.</returns>
    public List<T> GetModules<T>(uint boardIndex = uint.MaxValue) where T : Module
    {
      // uint.MaxValue serves as the "all boards" marker, so a board with that index cannot be
      // selected on its own; any other value must belong to a listed board or an ArgumentException
      // follows.
      if (boardIndex != uint.MaxValue && !this.ADQBoards.Any(b => b.BoardIndex == boardIndex))
      {
        throw new ArgumentException(string.Format(
          "Error in Function <T>GetModule() : Board '{0}' does not exist !",
          boardIndex));
      }
      // Unlike the typed list properties, the filter uses the is test, so modules of classes
      // derived from T are included; a new list is built on every call.
      return (boardIndex != uint.MaxValue ? this.Modules.Where(
        module => module.BoardIndex == boardIndex) : this.Modules)
        .Where(module => module is T)
        .Select(module => module as T)
        .ToList();
    }
    #endregion
    #region Destructor
    /// <summary>
    /// Destructor.
    /// </summary>
    ~ADQ_Factory()
    {
      // The finalizer of the singleton normally runs only at process shutdown, because the static
      // Lazy field keeps the instance reachable. Errors are logged rather than rethrown, since an
      // exception escaping a finalizer ends the process.
      try
      {
        DebugManager.Debug.InfoWriteLine("Close ADQ driver.", "Function call");
        uint adq_error_code = AdqDriver.adqClose();
        if (adq_error_code != 0)
        {
          throw new AdqDriverException(adq_error_code, "adqClose");
        }
        DebugManager.Debug.InfoWriteLine("Close ADQ driver.", "Function exit");
      }
      catch (Exception e)
      {
        DebugManager.Debug.ErrorWriteLine("Close ADQ driver failed." + e.Message, "Function exit");
      }

    }
    #endregion

    #region Private
    #region Functions
    #region Open
    /// <summary>
    /// Initialize all modules on each board.
    /// </summary>
    private void InitModules()
    {
      DebugManager.Debug.InfoWriteLine("Initialize ADQ modules.");
      // Boards are numbered from 0 to NumberOfBoards minus 1. A driver error on any board throws
      // out of the loop, leaving the boards and modules created so far in the lists and skipping
      // the rest.
      for (uint boardIndex = 0; boardIndex < NumberOfBoards; boardIndex++)
      {
        uint adq_error_code = 0;
        uint moduleCount = 0;
        adq_error_code = AdqDriver.adqGetNumberOfModules(boardIndex, out moduleCount);
        if (adq_error_code != 0)
        {
          throw new AdqDriverException(adq_error_code, "adqGetNumberOfModules", boardIndex);
        }
        // The board is listed before its modules are read, so a board with zero modules still
        // appears in ADQBoards.
        ADQBoard adqBoard = new ADQBoard(boardIndex);
        ADQBoards.Add(adqBoard);
        for (uint moduleIndex = 0; moduleIndex < moduleCount; moduleIndex++)
        {
          uint moduleType = 0;
          adq_error_code = AdqDriver.adqGetModuleType(boardIndex, moduleIndex, out moduleType);
          if (adq_error_code != 0)
          {
            throw new AdqDriverException(adq_error_code, "adqGetModuleType", boardIndex, moduleIndex);
          }
          CreateModule(adqBoard, moduleIndex, moduleType);
        }
      }
    }
    /// <summary>
    /// Create a new module based on the moduletype and store the instance to modules.
    /// </summary>
    /// <param name="board">Board the module belongs to.</param>
    /// <param name="moduleIndex">Index of the new module.</param>
    /// <param name="moduleType">One of the following values: ModuleTypeI2C, ModuleTypeDIO, ModuleTypeDI, ModuleTypeDO, ModuleTypeAI, ModuleTypeAO, ModuleTypePWM, ModuleTypeFIN.</param>
    private void CreateModule(ADQBoard board, uint moduleIndex, uint moduleType)
    {
      // The driver's module type selects the class; every created module keeps its board and
      // index, which GetModule later uses for lookup.
      switch (moduleType)
      {
        case I2CModule.TypeConst:
          DebugManager.Debug.InfoWriteLine("Found I2C module.", "New ADQ module");
          // The I2C command wait time depends on the board's DeviceID: IDs from 0xA331 to 0xA348
          // inclusive take the ADQ300 setting, the three IDs 0x7022, 0x7122 and 0x7222 take the
          // ADQ22 setting, and every other board gets the 5 ms default. A board with ID 0xA340
          // gets the first, one with 0x7122 the second.
          if (board.DeviceID >= 0xA331 && board.DeviceID <= 0xA348)
            Modules.Add(new DriverI2CModule(board, moduleIndex, Properties.Settings.Default.threadSleepI2CCommandsADQ300));
          else if (board.DeviceID == 0x7022 || board.DeviceID == 0x7122 || board.DeviceID == 0x7222)
            Modules.Add(new DriverI2CModule(board, moduleIndex, Properties.Settings.Default.threadSleepI2CCommandsADQ22));
          else
            Modules.Add(new DriverI2CModule(board, moduleIndex, DEFAULT_DRIVER_I2C_WAIT_TIME));
          break;
        case DIOModule.TypeConst:
          DebugManager.Debug.InfoWriteLine("Found DIO module.", "New ADQ module");
          Modules.Add(new DriverDIOModule(board, moduleIndex));
          break;
        case DIModule.TypeConst:
          DebugManager.Debug.InfoWriteLine("Found DI module.", "New ADQ module");
          Modules.Add(new DriverDIModule(board, moduleIndex));
          break;
        case DOModule.TypeConst:
          DebugManager.Debug.InfoWriteLine("Found DO module.", "New ADQ module");
          Modules.Add(new DriverDOModule(board, moduleIndex));
          break;
        case AIModule.TypeConst:
          DebugManager.Debug.InfoWriteLine("Found AI module.", "New ADQ module");
          Modules.Add(new AIModule(board, moduleIndex));
          break;
        case AOModule.TypeConst:
          DebugManager.Debug.InfoWriteLine("Found AO module.", "New ADQ module");
          Modules.Add(new AOModule(board, moduleIndex));
          break;
        case PWMModule.TypeConst:
          DebugManager.Debug.InfoWriteLine("Found PWM module.", "New ADQ module");
          Modules.Add(new PWMModule(board, moduleIndex));
          break;
        case FINModule.TypeConst:
          DebugManager.Debug.InfoWriteLine("Found FIN module.", "New ADQ module");
          Modules.Add(new FINModule(board, moduleIndex));
          break;
        case CNTRModule.TypeConst:
          DebugManager.Debug.InfoWriteLine("Found CNTR module.", "New ADQ module");
          // Counter modules are built through the CNTRModule.FromInfo factory rather than a
          // constructor.
          Modules.Add(CNTRModule.FromInfo(board, moduleIndex));
          break;
        case I2SOModule.TypeConst:
          DebugManager.Debug.InfoWriteLine("Found I2SO module.", "New ADQ module");
          Modules.Add(new I2SOModule(board, moduleIndex));
          break;
        default:
          // Unknown types are logged and skipped, so the module indices present in Modules can
          // have gaps for that board.
          DebugManager.Debug.WarningWriteLine(string.Format(
            "Unsupported ADQ module found. Board index: {0}, Module index: {1}, Module type: {2}",
            board.BoardIndex, moduleIndex, moduleType));
          break;
      }
    }
    /// <summary>
    /// Initialize all modules on each board.
    /// </summary>
    private void InitUSBModules()
    {
      DebugManager.Debug.InfoWriteLine("Initialize ADQ USB modules.");
      // The USB factory receives the driver's board count, and its boards and modules are appended
      // after those from the driver.
      _usbFactory.Update(NumberOfBoards);
      ADQBoards.AddRange(_usbFactory.GetADQBoards());
      Modules.AddRange(_usbFactory.GetUSBModules());
    }
    #endregion
    #region Search
    /// <summary>
    /// Find I2C boards on the given I2C module.
    /// </summary>
    /// <param name="i2CModule">Instance of the I2C module.</param>
    /// <param name="i2CPath">Current I2C path.</param>
    /// <param name="notUseAddresses">List with I2C addresses that should not be used to activate channels on APCA9546 chips.</param>
    private void FindI2CBoards(II2CModule i2CModule, I2CPath i2CPath, List<byte> notUseAddresses, I2CDevice.DelegateMuxCallback delMuxCbFunc)
    {
      // Holds the path for the channel currently being searched; each channel gets its own new
      // path object built from the parent path.
      I2CPath newI2CPath = null;
      // A null path marks the first call for a module: the path is created empty, and that empty
      // path later triggers the read of the board sitting directly on the module. Deeper calls
      // receive a path and call Enter on it first.
      if (i2CPath == null)
      {
        i2CPath = new I2CPath(i2CModule);
      }
      else
      {
        i2CPath.Enter();
      }
      if (notUseAddresses == null)
      {
        notUseAddresses = new List<byte>();
      }
      List<byte> detectedPCA9546etd = new List<byte>();
      // First search in the current path should find the PIC and other fixed chips.
      I2CDevice rootDevice;
      // Only the top level reads a signature without a switch; it passes 0 as switch address,
      // which CreateI2CBoard accepts only for an ADQ-61 board. The device found here is not used
      // further in this method.
      if (i2CPath.Count() == 0)
      {
        ReadFactorySignatureAndCreateI2CBoards(i2CModule, i2CPath, 0, delMuxCbFunc, out rootDevice);
      }
      // Search for PCA9546A chips with address 0x70, 0x71, 0x72, 0x73, 0x74, 0x75, 0x76 and 0x77.
      for (byte address = 0x70; address < 0x78; address++)
      {
        // Together with the list passed down from the parent, this makes each switch address be
        // probed at most once along a path.
        if (notUseAddresses.Contains(address))
        {
          // address is already listed as an pca9546a chip and will be ignored.
          continue;
        }
        PCA9546A pca9546A = new PCA9546A(i2CModule, address);
        // On older ADQ-300s it is off by one.
        // The usualy group zero is initialized first by our driver,
        // but older ADQ-300s seem to skip that and start at group one, thus the response is not as expected.
        // As a fix set 0x01 for checking, because for the other ADQ-3xx boards there are no I2C chips at group 1.
        bool accessible = pca9546A.TrySet(0x01);
        // A switch counts as found only when setting channel 0x01 succeeds and reading back gives
        // 0x01; a failed write, a failed read or any other value skips the address. Only a
        // mismatch on a nonempty path is logged as an error.
        if (accessible)
        {
          byte activeChannel;
          accessible = pca9546A.TryGet(out activeChannel);
          if (activeChannel != 0x01 && accessible)
          {
            // This should not happen;
            // Either there is a bug in the driver or the chip was not accessible at the moment for any reason (e.g. hardware issue, another program).
            if (i2CPath.Count() > 0)
              DebugManager.Debug.ErrorWriteLine("Corrupt answer at PCA9546A Chip" + Environment.NewLine + i2CPath.ToString());
            continue;
          }
          if (activeChannel == 0x01 && accessible)
          {
            // Chip found at current position.
          }
          else
            continue;
        }
        else
          continue;
        // Turn the switch off to have a fixed state.
        pca9546A.Set(0x00);
        // Add the new found PCA9546A as already detected so we don't use the address again.
        detectedPCA9546etd.Add(address);
      }
      // Collect UCM-40 boards that the reads at this level mark as controllers; they are merged in
      // pairs after all channels have been searched.
      List<ADQ_UCM_X> adqLbUcmList = new List<ADQ_UCM_X>();
      List<ADQ_UCM_X> adqScuLcBbTaUcmList = new List<ADQ_UCM_X>();
      // Each found switch is searched on its four channels; the mask is shifted left through 0x01,
      // 0x02, 0x04 and 0x08 and the loop stops at 0x10.
      foreach (byte i2CAddress in detectedPCA9546etd)
      {
        // Declared outside the channel loop, so the device read on channel 0x01 is still used for
        // the skip check on channels 0x02, 0x04 and 0x08.
        I2CDevice i2CDevice = null;
        // Search all 4 channels on the ADQ61
        for (byte i2cAddressMuxer = 0x01; i2cAddressMuxer < 0x10; i2cAddressMuxer <<= 1)
        {
          // The new path is the parent path followed by this switch and channel. With a parent
          // path of switch 0x70 channel 0x02 and a switch at 0x71 on channel 0x04, the path lists
          // 0x70/0x02 and then 0x71/0x04.
          newI2CPath = new I2CPath(i2CModule);
          newI2CPath.InsertFront(i2CPath);
          newI2CPath.InsertLast(i2CAddress, i2cAddressMuxer, 0x00);
          // This read passes the switch's own address, never 0, so boards found behind a switch
          // are not limited to ADQ-61.
          if (i2cAddressMuxer == 0x01)
          {
            // We only need to do this once for any channel.
            ReadFactorySignatureAndCreateI2CBoards(i2CModule, newI2CPath, i2CAddress, delMuxCbFunc, out i2CDevice);
          }
          // The two temp fields are shared by all recursion levels: CreateI2CBoard sets one when a
          // UCM-40 is marked as a controller, and the check after the read moves it into the local
          // list and clears it. When both are set, only the ADQ-UCM-X value is taken in this pass
          // and the other waits for the next channel's check.
          if (temp_ADQ_UCM_X != null)
          {
            adqLbUcmList.Add(temp_ADQ_UCM_X);
            temp_ADQ_UCM_X = null;
          }
          else if (temp_ADQ_SCU_LC_BB_TA != null)
          {
            adqScuLcBbTaUcmList.Add(temp_ADQ_SCU_LC_BB_TA);
            temp_ADQ_SCU_LC_BB_TA = null;
          }
          // Each channel gets its own copy holding the inherited exclusions plus all switches
          // found at this level, so deeper levels skip those addresses while the parent's list
          // stays unchanged.
          List<byte> tempNotUseAddresses = new List<byte>(notUseAddresses);
          tempNotUseAddresses.AddRange(detectedPCA9546etd);
          // Channels that an ADQ-SCU-BB-LC lists in ListMuxPortsToSkip are not searched further;
          // the channel mask is compared as a number, so skipping channel 0x04 needs 4 in the
          // list. The check uses the exact type, so derived classes are not matched.
          if (
            i2CDevice != null &&
            i2CDevice.GetType() == typeof(ADQ_SCU_BB_LC) &&
            i2CDevice.ListMuxPortsToSkip != null &&
            i2CDevice.ListMuxPortsToSkip.Contains((uint) i2cAddressMuxer))
          {
            continue;
          }
          // Recursion goes one switch level deeper on every channel not skipped and ends where no
          // further switch answers.
          FindI2CBoards(i2CModule, newI2CPath, tempNotUseAddresses, delMuxCbFunc);
        }
      }
      // Exactly two controllers in one branch are merged into one ADQ_LB_UCM and removed from
      // ADQ_UCM_Xes; four, six and so on are only warned about, and one, three and so on fall to
      // the second warning. With 0 nothing is logged.
      if (adqLbUcmList.Count() % 2 == 0 && adqLbUcmList.Count() > 1)
      {
        if (adqLbUcmList.Count() > 2)
        {
          DebugManager.Debug.WarningWriteLine("Not implemented, two ADQ LB UCM boards in the same 'I2C' branch.");
        }
        else
        {
          ADQ_LB_UCMs.Add(new ADQ_LB_UCM(adqLbUcmList[0], adqLbUcmList[1]));
          ADQ_UCM_Xes.Remove(adqLbUcmList[0]);
          ADQ_UCM_Xes.Remove(adqLbUcmList[1]);
        }
      }
      else if (adqLbUcmList.Count() > 0)
      {
        DebugManager.Debug.WarningWriteLine("ADQ LB UCM modules can't be combined.");
      }
      // The same pairing rule applies to the SCU-LC-BB-TA controllers, which become one
      // ADQ_SCU_LC_BB_TA; their UCM objects are likewise taken out of ADQ_UCM_Xes.
      if (adqScuLcBbTaUcmList.Count() % 2 == 0 && adqScuLcBbTaUcmList.Count() > 1)
      {
        if (adqScuLcBbTaUcmList.Count() > 2)
        {
          DebugManager.Debug.WarningWriteLine("Not implemented, two ADQ SCU LC BB TA UCM boards in the same 'I2C' branch.");
        }
        else
        {
          ADQ_SCU_LC_BB_TAs.Add(new ADQ_SCU_LC_BB_TA(adqScuLcBbTaUcmList[0], adqScuLcBbTaUcmList[1]));
          ADQ_UCM_Xes.Remove(adqScuLcBbTaUcmList[0]);
          ADQ_UCM_Xes.Remove(adqScuLcBbTaUcmList[1]);
        }
      }
      else if (adqScuLcBbTaUcmList.Count() > 0)
      {
        DebugManager.Debug.WarningWriteLine("ADQ SCU LC BB TA UCM modules can't be combined.");
      }
      i2CPath.Enter();
      i2CPath.Leave();
    }
    /// <summary>
    /// Read the factory signature from the I2C bus and create an instance of the board
    /// </summary>
    /// <param name="i2CModule">I2C module.</param>
    /// <param name="i2CPath">Path to the device.</param>
    /// <param name="i2CAddressMuxer">Address of the i2c muxer where the board is connected.</param>
    /// <param name="delMuxCbFunc">Function add any connected i2c mux to the found ADQ-SCU-BB(-LC)/MCS-7102hmtd-Link etc. board.</param>
    /// <param name="device">To be found I2C device.</param>
    private void ReadFactorySignatureAndCreateI2CBoards(
      II2CModule i2CModule, I2CPath i2CPath, byte i2CAddressMuxer, I2CDevice.DelegateMuxCallback delMuxCbFunc, out I2CDevice device)
    {
      // The out value stays null when reading or creating fails, when the board was already found,
      // or when the signature names an unknown board.
      device = null;
      // Driver errors from either step, including the final "unable to read" error and the "no
      // signature" and "invalid switch address" errors, are logged and swallowed, so the walk goes
      // on with the next channel. Other exception types, such as the NotImplementedException for
      // an old CDI-BB, pass through to the caller.
      try
      {
        // Read data from the eeprom at address 0x50
        List<ItemHeader> itemHeaders;
        ReadFactorySignature(i2CModule, i2CPath, out itemHeaders);
        CreateI2CBoard(i2CModule, i2CPath, i2CAddressMuxer, itemHeaders, delMuxCbFunc, out device);
      }
      catch (AdqDriverException e)
      {
        DebugManager.Debug.ErrorWriteLine(ExceptionToString.Message(e));
      }
      // Enter is called on the path whether or not the read succeeded, because it sits outside the
      // try.
      i2CPath.Enter();
    }
    /// <summary>
    /// Read the factory signature from the I2C bus.
    /// </summary>
    /// <param name="i2CModule">I2C module.</param>
    /// <param name="i2CPath">Path to the device.</param>
    /// <param name="data">Read factory signature.</param>
    /// <exception cref="PELRERIO.Cards.Exceptions.AdqDriverException">Exception when reading from i2c or i2c device doesn't exist.</exception>
    private void ReadFactorySignature(II2CModule i2CModule, I2CPath i2CPath, out List<ItemHeader> data)
    {
      // Two EEPROM addresses are tried in turn, 0x50 first and then 0x52, and the first successful
      // load returns. Every failure handled here ends in the AdqDriverException at the end, so
      // callers can treat that type as "no readable board here".
      DebugManager.Debug.PrintSeparator();
      DebugManager.Debug.InfoWriteLine("Exceptions can and may occur in this section. They can be ignored.", "Exception");
      // Becomes false only when the 0x50 read fails with a driver error; a chip error leaves it
      // true. It selects the state recorded for an unidentified device further down.
      bool hardwareAdrAccessible = true;
      // ADQ HW >= 3.0
      try
      {
        DebugManager.Debug.VerboseWriteLine("Try reading from EEPROM with address 0x50.");
        Components.Eeprom eeprom50 = new Components.Eeprom(i2CModule, 0x50, i2CPath);
        eeprom50.LoadData(out data);
        return;
      }
      catch (AdqDriverException)
      {
        hardwareAdrAccessible = false;
      }
      catch (ChipException)
      {
        // Do nothing
      }
      // For older HW < ADQ-61 and ADQ-63.
      try
      {
        DebugManager.Debug.VerboseWriteLine("Try reading from EEPROM with address 0x52.");

        // The 0x52 read is tried only when the last switch on the path sits at 0x70; for any other
        // last address, or an empty path, a ChipException jumps to the outer handler.
        if (i2CPath.pathElements.Count > 0 && i2CPath.pathElements[i2CPath.pathElements.Count - 1].address == 0x70)
        {
          try
          {
            Components.Eeprom eeprom52 = new Components.Eeprom(i2CModule, 0x52, i2CPath);
            eeprom52.LoadData(out data);
            return;
          }
          catch (AdqDriverException)
          {
            // A driver error at 0x52 records an unidentified device marked as unformatted at 0x52
            // and then falls through to the final throw.
            UnidentifiedDevices.Add(new UnidentifiedDevice(i2CModule, i2CPath, 0, UnidentifiedDevice.IdentificationState.Eeprom52Unformated));
          }
          catch (ChipException)
          {
            // Do nothing
          }
        }
        else
        {
          // The chip error carries the last switch address, or 0 for an empty path, and is caught
          // by the handler just below, so it never leaves the method.
          throw new ChipException("PCA9546A", i2CPath.pathElements.Count == 0 ? (byte) 0 : i2CPath.pathElements[i2CPath.pathElements.Count - 1].address,
            "ReadFactorySignature()");
        }
      }
      catch (AdqDriverException)
      {
        // Do nothing
      }
      catch (ChipException)
      {
        // Devices are recorded only for a path with at least one switch. Example: on a path ending
        // at switch 0x71 the 0x50 read fails with a driver error, so the flag is false, the 0x52
        // step is skipped because 0x71 is not 0x70, and the device is recorded as
        // Eeprom50Unformated; had 0x50 failed with a chip error, it would be recorded as
        // Eeprom50NoneDetected.
        if (i2CPath.pathElements.Count != 0)
        {
          if (!hardwareAdrAccessible)
          {
            // Found board without an valid I2C address for PCA9546A.
            // Most likely the latest executed function did not set all PCA9546A chips to 0x00.
            UnidentifiedDevices.Add(new UnidentifiedDevice(i2CModule, i2CPath, 0, UnidentifiedDevice.IdentificationState.Eeprom50Unformated));
          }
          else
          {
            UnidentifiedDevices.Add(new UnidentifiedDevice(i2CModule, i2CPath, 0, UnidentifiedDevice.IdentificationState.Eeprom50NoneDetected));
          }
        }
      }

      // These closing log lines are reached only on failure, because successful reads return
      // early.
      DebugManager.Debug.InfoWriteLine("End section where Exceptions can and may occur and can be ignored.", "Exception");
      DebugManager.Debug.PrintSeparator();
      throw new AdqDriverException("Unable to read the EEPROM. Module: " + i2CModule.Name + "; I2C path: " + i2CPath.ToString() +
        " (This message can also appear even if there is no EEPROM)");
    }
    /// <summary>
    /// Create the I2C board.
    /// </summary>
    /// <param name="i2CModule">I2C module.</param>
    /// <param name="i2CPath">Path to the device.</param>
    /// <param name="i2CAddressMuxer">Address of the i2c muxer where the board is connected.</param>
    /// <param name="data">Read factory signature.</param>
    /// <param name="device">To be found I2C device.</param>
    private void CreateI2CBoard(II2CModule i2CModule, I2CPath i2CPath, byte i2CAddressMuxer, List<ItemHeader> data, I2CDevice.DelegateMuxCallback delMuxCbFunc,
      out I2CDevice device)
    {
      device = null;
      FactorySignature factorySignature = null;
      // When the data holds several factory-signature items, the last one wins.
      foreach (ItemHeader itemHeader in data)
      {
        if (itemHeader.Header.type == ItemHeader.ItemType.FactorySignature)
        {
          factorySignature = (FactorySignature) itemHeader;
        }
      }
      if (factorySignature == null)
      {
        throw new AdqDriverException("No signature found.");
      }
      // A switch address of 0 comes only from the top-level read in FindI2CBoards; there only an
      // ADQ-61 is accepted, and any other board family raises a driver error that the caller logs.
      if (i2CAddressMuxer == 0)
      {
        if (!(factorySignature.Signature.StringProductFamily == "ADQ-61"))
        {
          // Found board without an valid I2C address for PCA9546A.
          // Most likely the latest executed function did not set all PCA9546A chips to 0x00.
          // ADQ-61 can always be done, because we don't know the correct value.
          throw new AdqDriverException("Found board without an valid I2C address for PCA9546A, most likely the latest executed function did not set all PCA9546A chips to 0x00.");
        }
      }

      // A signature already recorded, as judged by FactorySignature's equality, is only warned
      // about and no second object is created; RemoveI2CBoards empties the record.
      if (factorySignatures.Contains(factorySignature))
      {
        DebugManager.Debug.WarningWriteLine("I2C board already found.");
      }
      else
      {
        // The signature is recorded before the board object is built, so it stays recorded even
        // when construction throws.
        factorySignatures.Add(factorySignature);
        // The trimmed path is the device path one element shorter: for 0x70/0x02 then 0x71/0x04 it
        // holds only 0x70/0x02. Most boards receive this trimmed path (the SCU-BB adds its own
        // switch 0x70 to it), while SCU-BB-LC, CDI-BB, CDI-AB, CDI-TCU-LC and LB-BB receive the full path.
        I2CPath newI2CPath = new I2CPath(i2CModule);
        newI2CPath.InsertFront(i2CPath);
        newI2CPath.RemoveLast();
        // The product-family string from the signature selects the class and the typed list; after
        // the switch the object, if one was built, is also added to I2CDevices.
        switch (factorySignature.Signature.StringProductFamily)
        {
          case "ADQ-SCU-BB":
            DebugManager.Debug.InfoWriteLine("Found ADQ-SCU-BB board.", "New I2C board");
            device = new ADQ_SCU_BB(i2CModule, data, newI2CPath);
            ADQ_SCU_BBs.Add((ADQ_SCU_BB)device);
            break;
          case "ADQ-SCU-BB-LC":
            DebugManager.Debug.InfoWriteLine("Found ADQ-SCU-BB-LC board.", "New I2C board");
            device = new ADQ_SCU_BB_LC(i2CModule, data, i2CPath);
            ADQ_SCU_BB_LCs.Add((ADQ_SCU_BB_LC)device);
            break;
          case "ADQ-CDI-BB":
            // Major revision 1 throws NotImplementedException, which
            // ReadFactorySignatureAndCreateI2CBoards does not catch, so it ends the whole search;
            // a major revision other than 1 or 2 leaves device null.
            if (factorySignature.Signature.majorRevisionNumber == 1)
            {
              throw new NotImplementedException("ADQ-CDI-BB is no longer supported; please use ADQ-CDI-BB-Rev2 !");
            }
            else if (factorySignature.Signature.majorRevisionNumber == 2)
            {
              DebugManager.Debug.InfoWriteLine("Found ADQ-CDI-BB (revision 2) board.", "New I2C board");
              device = new ADQ_CDI_BB_Rev2(i2CModule, i2CAddressMuxer, data, i2CPath);
              ADQ_CDI_BB_Rev2s.Add((ADQ_CDI_BB_Rev2)device);
            }
            break;
          case "ADQ-CDI-AB":
            DebugManager.Debug.InfoWriteLine("Found ADQ-CDI-AB board.", "New I2C board");
            device = new ADQ_CDI_AB(i2CModule, i2CAddressMuxer, data, i2CPath);
            ADQ_CDI_ABs.Add((ADQ_CDI_AB)device);
            break;
          case "ADQ-CDI-TCU/1":
            DebugManager.Debug.InfoWriteLine("Found ADQ-CDI-TCU board.", "New I2C board");
            // Revisions 1.3 and 1.4 get the newer class and every other revision the legacy class,
            // so a 1.2 or 2.0 board takes the legacy path.
            if (factorySignature.Signature.majorRevisionNumber == 1 &&
              (factorySignature.Signature.minorRevisionNumber == 3 || factorySignature.Signature.minorRevisionNumber == 4))
            {
              device = new ADQ_CDI_TCU_Components.ADQ_CDI_TCU_1_3(i2CModule, i2CAddressMuxer, data, newI2CPath);
              ADQ_CDI_TCUs.Add((ADQ_CDI_TCU_Components.ADQ_CDI_TCU_1_3)device);
            }
            else
            {
              device = new ADQ_CDI_TCU_Components.ADQ_CDI_TCU_Legacy(i2CModule, i2CAddressMuxer, data, newI2CPath);
              ADQ_CDI_TCUs.Add((ADQ_CDI_TCU_Components.ADQ_CDI_TCU_Legacy)device);
            }
            break;
          case "ADQ-CDI-TCU/1-LC":
            DebugManager.Debug.InfoWriteLine("Found ADQ-CDI-TCU-LC board.", "New I2C board");
            device = new ADQ_CDI_TCU_LC(i2CModule, i2CAddressMuxer, data, i2CPath);
            ADQ_CDI_TCU_LCs.Add((ADQ_CDI_TCU_LC)device);
            break;
          case "ADQ-SCU-PB-50":
            // Revision 1 maps to ADQ_SCU_PB_50 and revision 2 to the Rev2 class with the Old
            // variant; other revisions create nothing. The /20 and /40 family names select the
            // Rev2 class with their own voltage variant instead.
            if (factorySignature.Signature.majorRevisionNumber == 1)
            {
              DebugManager.Debug.InfoWriteLine("Found ADQ-SCU-PB-50 board.", "New I2C board");
              device = new ADQ_SCU_PB_50(i2CModule, newI2CPath, i2CAddressMuxer, data);
              ADQ_SCU_PB_50s.Add((ADQ_SCU_PB_50)device);
            }
            else if (factorySignature.Signature.majorRevisionNumber == 2)
            {
              DebugManager.Debug.InfoWriteLine("Found ADQ-SCU-PB-50 (revision 2) board.", "New I2C board");
              device = new ADQ_SCU_PB_50_Rev2(i2CModule, newI2CPath, i2CAddressMuxer, ADQ_SCU_PB_50_Rev2.AdqSCUPb50Rev2BoardVersion.Old, data);
              ADQ_SCU_PB_50_Rev2s.Add((ADQ_SCU_PB_50_Rev2)device);
            }
            break;
          case "ADQ-SCU-PB-50/20":
            DebugManager.Debug.InfoWriteLine("Found ADQ-SCU-PB-50 (revision 2) board.", "New I2C board");
            device = new ADQ_SCU_PB_50_Rev2(i2CModule, newI2CPath, i2CAddressMuxer, ADQ_SCU_PB_50_Rev2.AdqSCUPb50Rev2BoardVersion.RangePlusMinus20V, data);
            ADQ_SCU_PB_50_Rev2s.Add((ADQ_SCU_PB_50_Rev2)device);
            break;
          case "ADQ-SCU-PB-50/40":
            DebugManager.Debug.InfoWriteLine("Found ADQ-SCU-PB-50 (revision 2) board.", "New I2C board");
            device = new ADQ_SCU_PB_50_Rev2(i2CModule, newI2CPath, i2CAddressMuxer, ADQ_SCU_PB_50_Rev2.AdqSCUPb50Rev2BoardVersion.RangePlusMinus40V, data);
            ADQ_SCU_PB_50_Rev2s.Add((ADQ_SCU_PB_50_Rev2)device);
            break;
          case "ADQ-48":
            DebugManager.Debug.InfoWriteLine("Found ADQ-48 board.", "New I2C board");
            device = new ADQ_4X(i2CModule, newI2CPath, i2CAddressMuxer, ADQ_4X.Adq4XBoardVersion.ChannelAmountEight, data);
            ADQ_4Xes.Add((ADQ_4X)device);
            break;
          case "ADQ-44":
            DebugManager.Debug.InfoWriteLine("Found ADQ-44 board.", "New I2C board");
            device = new ADQ_4X(i2CModule, newI2CPath, i2CAddressMuxer, ADQ_4X.Adq4XBoardVersion.ChannelAmountFour, data);
            ADQ_4Xes.Add((ADQ_4X)device);
            break;
          case "ADQ-42":
            DebugManager.Debug.InfoWriteLine("Found ADQ-42 board.", "New I2C board");
            device = new ADQ_4X(i2CModule, newI2CPath, i2CAddressMuxer, ADQ_4X.Adq4XBoardVersion.ChannelAmountTwo, data);
            ADQ_4Xes.Add((ADQ_4X)device);
            break;
          // Both the SCU and the 31 family names produce the same 32-relay object.
          case "ADQ-SCU-RB-32":
          case "ADQ-31-RB-32":
            DebugManager.Debug.InfoWriteLine("Found ADQ-31(SCU)-RB-32 board.", "New I2C board");
            device = new ADQ_31_RB_X(i2CModule, newI2CPath, i2CAddressMuxer,
              ADQ_31_RB_X.Adq31RBXBoardVersion.RelayAmountThirtyTwo, data);
            ADQ_31_RB_Xes.Add((ADQ_31_RB_X)device);
            break;
          case "ADQ-31-RB-MIX":
            DebugManager.Debug.InfoWriteLine("Found ADQ-31-RB-MIX board.", "New I2C board");
            device = new ADQ_31_RB_X(i2CModule, newI2CPath, i2CAddressMuxer,
              ADQ_31_RB_X.Adq31RBXBoardVersion.RelayAmountUnknown, data);
            ADQ_31_RB_Xes.Add((ADQ_31_RB_X)device);
            break;
          case "ADQ-SCU-RB-16/8":
          case "ADQ-31-RB-16/8":
            DebugManager.Debug.InfoWriteLine("Found ADQ-31(SCU)-RB-16/8 board.", "New I2C board");
            // Shared case for two names: the SCU name gets the sixteen-isolated variant and the 31
            // name the eight-relay variant.
            var boardVersion = factorySignature.Signature.StringProductFamily == "ADQ-SCU-RB-16/8"
              ? ADQ_31_RB_X.Adq31RBXBoardVersion.RelayAmountSixteenAndEightForSCU
              : ADQ_31_RB_X.Adq31RBXBoardVersion.RelayAmountSixteenAndEight;
            device = new ADQ_31_RB_X(i2CModule, newI2CPath, i2CAddressMuxer,
              boardVersion, data);
            ADQ_31_RB_Xes.Add((ADQ_31_RB_X)device);
            break;
          case "ADQ-61":
            DebugManager.Debug.InfoWriteLine("Found ADQ-61 board.", "New I2C board");
            device = new ADQ_61(i2CModule, newI2CPath, data);
            ADQ_61s.Add((ADQ_61)device);
            break;
          case "ADQ-63":
            DebugManager.Debug.InfoWriteLine("Found ADQ-63 board.", "New I2C board");
            device = new ADQ_63_153(i2CModule, newI2CPath, i2CAddressMuxer, data);
            ADQ_63s.Add((ADQ_63_153)device);
            // The static callback set by SearchI2CBoards is called with each new board right after
            // it is listed; with no callback set nothing happens.
            ADQ_63_153.CurrentSearchCallback?.Invoke((ADQ_63_153)device);
            break;
          case "ADQ-153":
            DebugManager.Debug.InfoWriteLine("Found ADQ-153 board.", "New I2C board");
            device = new ADQ_63_153(i2CModule, newI2CPath, i2CAddressMuxer, data);
            ADQ_63s.Add((ADQ_63_153)device);
            ADQ_63_153.CurrentSearchCallback?.Invoke((ADQ_63_153)device);
            break;
          case "ADQ-SCU-ADJ":
            DebugManager.Debug.InfoWriteLine("Found ADQ-SCU-ADJ board.", "New I2C board");
            device = new ADQ_SCU_ADJ(i2CModule, newI2CPath, i2CAddressMuxer, data);
            ADQ_SCU_ADJs.Add((ADQ_SCU_ADJ)device);
            break;
          case "ADQ-LB-BB":
            DebugManager.Debug.InfoWriteLine("Found ADQ-LB-BB board.", "New I2C board");
            device = new ADQ_LB_BB(i2CModule, i2CAddressMuxer, data, i2CPath);
            ADQ_LB_BBs.Add((ADQ_LB_BB)device);
            break;
          case "ADQ-UCM-40":
            DebugManager.Debug.InfoWriteLine("Found ADQ-UCM-40 board.", "New I2C board");
            device = new ADQ_UCM_X(i2CModule, newI2CPath, i2CAddressMuxer, ADQ_UCM_X.AdqUCMXBoardVersion.FortyOutputs, data);
            ADQ_UCM_Xes.Add((ADQ_UCM_X)device);
            // A UCM-40 may carry ADQ_UCM items stating its role, and a controller is handed to
            // FindI2CBoards through a temp field. ADQ_UCM_Xes.Last() is the board just added
            // above; if several items mark a role, the last one read wins.
            foreach (ItemHeader itemHeader in data)
            {
              if (itemHeader.Header.type == ItemHeader.ItemType.ADQ_UCM)
              {
                ADQ_UCM ucm = (ADQ_UCM) itemHeader;
                if (ucm.Data.usedAs == ADQ_UCM.UsedAs.ADQ_LB_UCM_Controller)
                {
                  DebugManager.Debug.VerboseWriteLine("ADQ-UCM-40 board is a ADQ-LB-UCM controller.");
                  temp_ADQ_UCM_X = ADQ_UCM_Xes.Last();
                }
                else if (ucm.Data.usedAs == ADQ_UCM.UsedAs.ADQ_SCU_LC_BB_TA_A_Controller ||
                  ucm.Data.usedAs == ADQ_UCM.UsedAs.ADQ_SCU_LC_BB_TA_B_Controller)
                {
                  DebugManager.Debug.VerboseWriteLine("ADQ-UCM-40 board is a ADQ-SCU-LC-BB-TA controller.");
                  temp_ADQ_SCU_LC_BB_TA = ADQ_UCM_Xes.Last();
                }
              }
            }
            break;
          case "ADQ-UCM-24/16":
            DebugManager.Debug.InfoWriteLine("Found ADQ-UCM-24/16 board.", "New I2C board");
            device = new ADQ_UCM_X(i2CModule, newI2CPath, i2CAddressMuxer, ADQ_UCM_X.AdqUCMXBoardVersion.TwentyfourOutputsAndSixteenInputs, data);
            ADQ_UCM_Xes.Add((ADQ_UCM_X)device);
            break;
          case "ADQ-UCM-40-IO":
            DebugManager.Debug.InfoWriteLine("Found ADQ-UCM-40-IO board.", "New I2C board");
            device = new ADQ_UCM_X(i2CModule, newI2CPath, i2CAddressMuxer, ADQ_UCM_X.AdqUCMXBoardVersion.FortyIOs, data);
            ADQ_UCM_Xes.Add((ADQ_UCM_X)device);
            break;
          case "ADQ-UCM-0/0":
            DebugManager.Debug.InfoWriteLine("Found ADQ-UCM-00 board.", "New I2C board");
            device = new ADQ_UCM_X(i2CModule, newI2CPath, i2CAddressMuxer, ADQ_UCM_X.AdqUCMXBoardVersion.SerialNumber, data);
            ADQ_UCM_Xes.Add((ADQ_UCM_X)device);
            break;
          case "ADQ-UCM-0/0A":
            DebugManager.Debug.InfoWriteLine("Found ADQ-UCM-00A board.", "New I2C board");
            device = new ADQ_UCM_X(i2CModule, newI2CPath, i2CAddressMuxer, ADQ_UCM_X.AdqUCMXBoardVersion.ZeroIOsThreeSerialNumbers, data);
            ADQ_UCM_Xes.Add((ADQ_UCM_X)device);
            break;
          case "ADQ-UCM-16/24-ISO":
            DebugManager.Debug.InfoWriteLine("Found ADQ-UCM-16/24-ISO board.", "New I2C board");
            device = new ADQ_UCM_X(i2CModule, newI2CPath, i2CAddressMuxer, ADQ_UCM_X.AdqUCMXBoardVersion.SixteenOutputsAndTwentyFourInputs, data);
            ADQ_UCM_Xes.Add((ADQ_UCM_X)device);
            break;
          case "ADQ-63-TA":
            DebugManager.Debug.InfoWriteLine("Found ADQ-63-TA board.", "New I2C board");
            device = new ADQ_63_TA(i2CModule, newI2CPath, i2CAddressMuxer, data);
            ADQ_63_TAs.Add((ADQ_63_TA)device);
            break;
          case "ADQ-SCU-TS":
            DebugManager.Debug.InfoWriteLine("Found ADQ-SCU-TS board.", "New I2C board");
            device = new ADQ_SCU_TS(i2CModule, newI2CPath, i2CAddressMuxer, data);
            ADQ_SCU_TSs.Add((ADQ_SCU_TS)device);
            break;
          case "ADQ-LB-BB-UCM-TA":
            DebugManager.Debug.InfoWriteLine("Found ADQ-LB-BB-UCM-TA board.", "New I2C board");
            device = new ADQ_LB_BB_UCM_TA(i2CModule, newI2CPath, i2CAddressMuxer, data);
            ADQ_LB_BB_UCM_TAs.Add((ADQ_LB_BB_UCM_TA)device);
            break;
          case "ADQ-CDI-PB/1":
            DebugManager.Debug.InfoWriteLine("Found ADQ-CDI-PB board.", "New I2C board");
            device = new ADQ_CDI_PB(i2CModule, newI2CPath, i2CAddressMuxer, data);
            ADQ_CDI_PBs.Add((ADQ_CDI_PB)device);
            break;
          case "ADQ-4X-MUX":
            DebugManager.Debug.InfoWriteLine("Found ADQ-4X-MUX board.", "New I2C board");
            device = new ADQ_4X_MUX(i2CModule, newI2CPath, i2CAddressMuxer, data);
            ADQ_4X_MUXs.Add((ADQ_4X_MUX)device);
            break;
          case "MCS-7102hmtd-Link":
            DebugManager.Debug.InfoWriteLine("Found MCS-7102hmtd-Link board.", "New I2C board");
            device = new ADQ_MCS_7102hmtd_Link(i2CModule, newI2CPath, i2CAddressMuxer, data);
            ADQ_MCS_7102hmtd_Links.Add((ADQ_MCS_7102hmtd_Link)device);
            break;
          case "MCS-7102usb-Link":
            DebugManager.Debug.InfoWriteLine("Found MCS-7102usb-Link board.", "New I2C board");
            device = new ADQ_MCS_7102usb_Link(i2CModule, newI2CPath, i2CAddressMuxer, data);
            ADQ_MCS_7102usb_Links.Add((ADQ_MCS_7102usb_Link)device);
            break;
          case "MCS-7101-Link":
            DebugManager.Debug.InfoWriteLine("Found MCS-7101-Link board.", "New I2C board");
            // The MCS-7101 and MCS-1301 links receive both the trimmed and the full path, plus the
            // signature itself.
            device = new ADQ_MCS_7101_Link(i2CModule, factorySignature, newI2CPath, i2CAddressMuxer, i2CPath, data);
            ADQ_MCS_7101_Links.Add((ADQ_MCS_7101_Link)device);
            break;
          case "MCS-1301-Link":
            DebugManager.Debug.InfoWriteLine("Found MCS-1301-Link board.", "New I2C board");
            device = new ADQ_MCS_1301_Link(i2CModule, factorySignature, newI2CPath, i2CAddressMuxer, i2CPath, data);
            ADQ_MCS_1301_Links.Add((ADQ_MCS_1301_Link)device);
            break;
          // Unknown families are only logged and device stays null.
          default:
            DebugManager.Debug.WarningWriteLine(string.Format("Found unknown I2C board. Product name: {0}", factorySignature.Signature.StringProductFamily));
            break;
        }
        if (device != null)
        {
          I2CDevices.Add(device);
          deviceSignatures[device] = factorySignature;
        }
        // For SCU-BB and SCU-BB-LC boards, matched by exact type, the full path is stored on the
        // device and then, when a mux callback was given, it runs with the device so connected
        // switches can be added to it.
        if (device != null && (device.GetType() == typeof(ADQ_SCU_BB) || device.GetType() == typeof(ADQ_SCU_BB_LC)))
        {
          device.I2CPath = i2CPath;
          if ((device.GetType() == typeof(ADQ_SCU_BB) || device.GetType() == typeof(ADQ_SCU_BB_LC)) && delMuxCbFunc != null)
          {
            delMuxCbFunc(device);
          }
        }
      }
    }
    #endregion
    #endregion
    #region Constants
    /// <summary>
    /// Default driver wait time in milli seconds.
    /// </summary>
    private const int DEFAULT_DRIVER_I2C_WAIT_TIME = 5;
    #endregion

    #region Temp
    /// <summary>
    /// Stores the current board variable to be added to list via the ReadFactorySignatureAndCreateI2CBoards function.
    /// </summary>
    private ADQ_UCM_X temp_ADQ_UCM_X = null;
    /// <summary>
    /// Stores the current board variable to be added to list via the ReadFactorySignatureAndCreateI2CBoards function.
    /// </summary>
    private ADQ_UCM_X temp_ADQ_SCU_LC_BB_TA = null;
    #endregion
    #endregion
  }
}
