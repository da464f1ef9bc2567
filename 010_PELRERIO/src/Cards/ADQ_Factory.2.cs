/*
 * Builds a single, lazily created factory that opens the native acquisition driver, lists its
 * boards and the modules on each board, and sorts found I2C expansion boards into one typed list
 * per product family. At construction, or again through OpenRemote with remote hosts, the driver
 * reports its version and board count, and InitModules turns each module type code into a module
 * object. SearchI2CBoards then walks an I2C host module recursively: it probes addresses 0x70 to
 * 0x77 for PCA9546A multiplexers, builds a path through each channel, and reads the EEPROM factory
 * signature behind it. CreateI2CBoard maps the signature's product family to a device object and
 * adds it to its typed list and to I2CDevices, skipping signatures already seen. The field
 * temp_ADQ_UCM_X carries a UCM controller from CreateI2CBoard back to FindI2CBoards, which pairs
 * two such controllers into one ADQ_LB_UCM.
 */
using PELRERIO.Cards.Components;
using PELRERIO.Cards.Constants;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Cards.Exceptions;
using PELRERIO.Cards.Modules;
using PELRERIO.Cards.Path;
using PELRERIO.Circuits.Chips.PCA9546A;
using PELRERIO.Circuits.Chips.Exceptions;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using System.Net;
using PELRERIO.Utilities;
using PELRERIO.Devices.Boards;
using Microsoft.Win32;

namespace PELRERIO.Cards
{

    /// <summary>
    /// This class implements a singleton to _ADQ_Factory.
    /// </summary>
    public sealed class ADQ_Factory
    {

        #region Fields

        /// <summary>
        /// Passed to every ADQ_63_153 constructor in CreateI2CBoard, and also gates whether
        /// treatAdq63PullupsAfterSearch reads the XML file at all. It has to be set before
        /// SearchI2CBoards, because boards that were already created keep the value they were
        /// given.
        /// </summary>
        public bool ADQ63_153_UseXMLFile = true;
        /// <summary>
        /// Hands a result from CreateI2CBoard to the FindI2CBoards frame that called it.
        /// CreateI2CBoard stores the newest ADQ-UCM-40 here when its headers mark it as an
        /// ADQ_LB_UCM controller, and FindI2CBoards moves it into its local pairing list and resets
        /// it to null.
        /// </summary>
        private ADQ_UCM_X temp_ADQ_UCM_X;

        /// <summary>
        /// Host names or IP addresses of the remote systems to open.
        /// </summary>
        private HashSet<string> hostNameOrIPAddress = new HashSet<string>();
        #endregion
        #region Properties

        /// <summary>
        /// The driver version.
        /// </summary>
        public UInt32 DLLVersion { get; private set; }

        /// <summary>
        /// Driver version as a string.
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
        /// The amount of boards the driver finds active.
        /// </summary>
        public UInt32 NumberOfBoards { get; private set; }

        /// <summary>
        /// Try to treat the pulups of the ADQ63/153 after searching.
        /// </summary>
        /// <returns>zero.</returns>
        public UInt32 treatAdq63PullupsAfterSearch()
        {
            // With no ADQ-63/153 boards found there is nothing to configure, so no file is
            // touched.
            if (ADQ_63s.Count == 0)
            {
                return 0;
            }
            // The file name comes only from the first ADQ_63s entry and is put in the directory of
            // the executing assembly. Every board is then looked up in that one document.
            string strFilePath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), ADQ_63s.First().XMLConfigFileName);
            // When the flag is off or the file does not exist, the method does nothing and still
            // returns zero.
            if (ADQ63_153_UseXMLFile && (File.Exists(strFilePath)))
            {
                XDocument doc = XDocument.Load(strFilePath);
                foreach (ADQ_63_153 adq63_153 in ADQ_63s)
                {
                    // Each board is matched by an element named "nr" followed by its serial-number
                    // string under the "ADQ63" root. A board with no such element is skipped and
                    // keeps its current bus settings.
                    XElement xEle = doc.Element("ADQ63").Elements("nr" + adq63_153.FactorySignature.StringSerialNumber).FirstOrDefault();
                    if (xEle != null)
                    {
                        // Only a missing attribute causes a change here: that bus is switched to
                        // the I2C function with true. A bus whose attribute is present, whatever
                        // its value, is not changed by this method.
                        if(xEle.Attribute("bus0") == null)
                        {
                            adq63_153.Activate(ADQ_63_153.BUS.Bus0, ADQ_63_153.FUNCTION.I2C, true);
                        }
                        if (xEle.Attribute("bus1") == null)
                        {
                            adq63_153.Activate(ADQ_63_153.BUS.Bus1, ADQ_63_153.FUNCTION.I2C, true);
                        }
                        if (xEle.Attribute("bus2") == null)
                        {
                            adq63_153.Activate(ADQ_63_153.BUS.Bus2, ADQ_63_153.FUNCTION.I2C, true);
                        }

                    }
                }
            }
            // Every path ends here with zero; the result carries no status.
            return 0;
        }

        /// <summary>
        /// Host names or IP addresses of the remote systems that OpenRemote() opens. A null value is ignored.
        /// </summary>
        public HashSet<string> HostNameOrIPAddress
        {
            get
            {
                return this.hostNameOrIPAddress;
            }
            set
            {
                // A null assignment is ignored and the current set is kept. Otherwise the caller's
                // set object itself is stored, so the Add calls made later in OpenRemote also show
                // up in the caller's set.
                if (value != null)
                {
                    this.hostNameOrIPAddress = value;
                }
            }
        }

        /// <summary>
        /// If set, OpenRemote() also adds the addresses found on the network.
        /// </summary>
        public bool AutoSearchForNetworkDevices { get; set; }

        /// <summary>
        /// Boards found by the driver.
        /// </summary>
        public List<ADQBoard> ADQBoards = new List<ADQBoard>();

        /// <summary>
        /// Each of the modules available to the user. An I2CModule is created per I2C compatible connector. A board can be see as a group of Modules.
        /// If the driver is not updated with a new board that has been plugged in, this list can be updated through the function UpdateFactory().
        /// </summary>
        public List<Module> Modules { get; } = new List<Module>();

        /// <summary>
        /// I2C boards connected to the system. If a new driver is not updated with a new board that has been plugged in, this list can be updated through the function UpdateFactory().
        /// </summary>
        public List<I2CDevice> I2CDevices = new List<I2CDevice>();

        /// <summary>
        /// Connected ADQ-4x or ADQ-SCU-P*50 boards.
        /// </summary>
        public List<ADQ_4X> ADQ_4Xes = new List<ADQ_4X>();

        /// <summary>
        /// Connected ADQ_CDI_BB boards.
        /// </summary>
        public List<ADQ_CDI_BB> ADQ_CDI_BBs = new List<ADQ_CDI_BB>();

        /// <summary>
        /// Connected ADQ_CDI_BB_Rev2 boards.
        /// </summary>
        public List<ADQ_CDI_BB_Rev2> ADQ_CDI_BB_Rev2s = new List<ADQ_CDI_BB_Rev2>();

        /// <summary>
        /// Connected ADQ_CDI_AB boards.
        /// </summary>
        public List<ADQ_CDI_AB> ADQ_CDI_ABs = new List<ADQ_CDI_AB>();

        /// <summary>
        /// Connected ADQ_CDI_TCU boards.
        /// </summary>
        public List<ADQ_CDI_TCU> ADQ_CDI_TCUs = new List<ADQ_CDI_TCU>();

        /// <summary>
        /// Connected ADQ_CDI_TCU_LC boards.
        /// </summary>
        public List<ADQ_CDI_TCU_LC> ADQ_CDI_TCU_LCs = new List<ADQ_CDI_TCU_LC>();

        /// <summary>
        /// Connected ADQ_SCU_BB_LC boards.
        /// </summary>
        public List<ADQ_SCU_BB_LC> ADQ_SCU_BB_LCs = new List<ADQ_SCU_BB_LC>();

        /// <summary>
        /// Connected ADQ_SCU_BB boards.
        /// </summary>
        public List<ADQ_SCU_BB> ADQ_SCU_BBs = new List<ADQ_SCU_BB>();

        /// <summary>
        /// Connected ADQ_SCU_PB_50s.
        /// </summary>
        public List<ADQ_SCU_PB_50> ADQ_SCU_PB_50s = new List<ADQ_SCU_PB_50>();

        /// <summary>
        /// Connected ADQ_SCU_PB_50_Rev2s.
        /// </summary>
        public List<ADQ_SCU_PB_50_Rev2> ADQ_SCU_PB_50_Rev2s = new List<ADQ_SCU_PB_50_Rev2>();

        /// <summary>
        /// Connected ADQ_31_RB_Xs.
        /// </summary>
        public List<ADQ_31_RB_X> ADQ_31_RB_Xes = new List<ADQ_31_RB_X>();

        /// <summary>
        /// Connected ADQ_61s.
        /// </summary>
        public List<ADQ_61> ADQ_61s = new List<ADQ_61>();

        /// <summary>
        /// Connected ADQ_63_153s.
        /// </summary>
        public List<ADQ_63_153> ADQ_63s = new List<ADQ_63_153>();

        /// <summary>
        /// Connected ADQ_UCM_Xs.
        /// </summary>
        public List<ADQ_UCM_X> ADQ_UCM_Xes = new List<ADQ_UCM_X>();

        /// <summary>
        /// Connected ADQ_LB_UCM.
        /// </summary>
        public List<ADQ_LB_UCM> ADQ_LB_UCMs = new List<ADQ_LB_UCM>();

        /// <summary>
        /// Connected ADQ_SCU_ADJ.
        /// </summary>
        public List<ADQ_SCU_ADJ> ADQ_SCU_ADJs = new List<ADQ_SCU_ADJ>();

        /// <summary>
        /// Connected ADQ_LB_BB.
        /// </summary>
        public List<ADQ_LB_BB> ADQ_LB_BBs = new List<ADQ_LB_BB>();

        /// <summary>
        /// I2C devices which were found with validity errors and thus could not be identified.
        /// </summary>
        public List<UnidentifiedDevice> UnidentifiedDevices = new List<UnidentifiedDevice>();

        /// <summary>
        /// List of used signature numbers.
        /// </summary>
        private List<FactorySignature> factorySignatures = new List<FactorySignature> { };

        /// <summary>
        /// Signature under which each created device was recorded.
        /// </summary>
        private Dictionary<I2CDevice, FactorySignature> deviceSignatures = new Dictionary<I2CDevice, FactorySignature>();
        #endregion Properties

        #region Constructors

        /// <summary>
        /// An instance of the class ADQ_Factory.
        /// </summary>
        private ADQ_Factory()
        {
            // Every exception in the constructor is caught and dropped. If the driver fails to
            // open, the singleton still exists, with DLLVersion and NumberOfBoards left at zero
            // and only the boards and modules created before the failure.
            try
            {
                UInt32 status = 0U;
                status = AdqDriver.adqOpen();
                // The code accepts this status as success, the same as zero; every other nonzero
                // status aborts the constructor.
                if (status == 0x40000004u) status = 0u;
                if (status != 0u) throw new AdqDriverException(status, "adqOpen");

                // The info structure is created with the value 0x10000u before it is passed by
                // reference to the driver.
                AdqDriver.ADQSystemInfo version = new AdqDriver.ADQSystemInfo(0x10000u);
                status = AdqDriver.adqGetSystemInfo(ref version);
                if (status != 0u) throw new AdqDriverException(status, "adqGetSystemInfo");
                DLLVersion = version.DLLVersion;
                NumberOfBoards = version.NumberOfBoards;

                // Must run after NumberOfBoards is set, because InitModules loops over that count.
                this.InitModules();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Singleton method to create a unique instance of the class ADQ_Factory.
        /// </summary>
        public static ADQ_Factory Factory { get { return lazy.Value; } }

        /// <summary>
        /// Opens the driver again with the remote hosts and initializes the modules.
        /// </summary>
        public void OpenRemote()
        {
            // As in the constructor, every failure is swallowed. A caller can only see the outcome
            // through DLLVersion, NumberOfBoards and the module lists.
            try
            {
                UInt32 status = 0;
                // With no hosts and no auto search, the driver is not closed or reopened. The
                // status stays zero, and the method only queries the system info again and runs
                // InitModules.
                if (this.HostNameOrIPAddress.Count > 0 || this.AutoSearchForNetworkDevices == true)
                {
                    if (this.AutoSearchForNetworkDevices)
                    {
                        // Addresses found on the network are merged into the host set. Because it
                        // is a HashSet, addresses already present are not added twice.
                        List<IPAddress> list = Networking.GetIPAddresses();
                        foreach (IPAddress hostData in list)
                        {
                            this.HostNameOrIPAddress.Add(hostData.ToString());
                        }
                    }
                    // The empty string joins the host list sent to adqOpenEx. Since the set holds
                    // it only once, repeated calls do not make the list longer.
                    this.HostNameOrIPAddress.Add("");
                    // The driver is closed before it is reopened with the hosts. The close status
                    // is overwritten at once and not checked.
                    status = AdqDriver.adqClose();
                    var addresses = this.HostNameOrIPAddress.ToArray();
                    // The array is one slot longer than the host set. The copy loop fills the
                    // front, and the last slot is set to null, so for two hosts the array holds
                    // host, host, null.
                    string[] hostAddresses = new string[addresses.Length + 1];
                    for (int i = 0; i < addresses.Length; i++)
                    {
                        hostAddresses[i] = addresses[i];
                    }
                    hostAddresses[addresses.Length] = null;
                    status = AdqDriver.adqOpenEx(hostAddresses);

                }
                // The same status that the constructor accepts as success is accepted here after
                // adqOpenEx.
                if (status == 0x40000004u) status = 0u;
                if (status != 0u) throw new AdqDriverException(status, "adqOpenEX");
                AdqDriver.ADQSystemInfo version = new AdqDriver.ADQSystemInfo(0x10000u);
                status = AdqDriver.adqGetSystemInfo(ref version);
                if (status != 0u)
                {
                    throw new AdqDriverException(status, "adqGetSystemInfo");
                }
                DLLVersion = version.DLLVersion;
                NumberOfBoards = version.NumberOfBoards;

                // Builds board and module objects from the NumberOfBoards just reported.
                this.ADQBoards.Clear();
                this.Modules.Clear();
                this.InitModules();
            }
            catch (Exception) { }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Perform an I2C address search. The output registers on the I2C board are untouched. 
        /// Hardware revision compatibility to SW, Clocking sequence hardware, 
        /// programmed sequences and hardware definitions are copied to program the acquisition process.
        /// </summary>
        public void SearchI2CBoards(Interface_I2CModule i2CModule)
        {
            // Neither callback is used: no ADQ-63/153 callback and no multiplexer callback are
            // passed on.
            this.SearchI2CBoards(i2CModule, null, null);
        }

        /// <summary>
        /// Perform an I2C address search. The output registers on the I2C board are untouched. 
        /// Hardware revision compatibility to SW, Clocking sequence hardware, 
        /// programmed sequences and hardware definitions are copied to program the acquisition process.
        /// </summary>
        public void SearchI2CBoards(Interface_I2CModule i2CModule, ADQ_63_153.DelegateADQ63Callback delAdq63CbFunc)
        {
            // Uses the library's default multiplexer callback, which runs for each ADQ-SCU-BB or
            // ADQ-SCU-BB-LC that is created.
            this.SearchI2CBoards(i2CModule, delAdq63CbFunc, I2CDevice.cbMuxDefault);
        }

        /// <summary>
        /// Perform an I2C address search. The output registers on the I2C board are untouched. 
        /// Hardware revision compatibility to SW, Clocking sequence hardware, 
        /// programmed sequences and hardware definitions are copied to program the acquisition process.
        /// </summary>
        public void SearchI2CBoards(Interface_I2CModule i2CModule, ADQ_63_153.DelegateADQ63Callback delAdq63CbFunc, I2CDevice.DelegateMuxCallback delMuxCbFunc)
        {
            // The null check comes before the try block, so a null module never reaches Release in
            // the finally block.
            if (i2CModule == null)
            {
                throw new ArgumentNullException("i2CModule");
            }
            try
            {
                // The host module is held for the whole recursive search, and the finally block
                // releases it even if the search throws.
                i2CModule.Acquire();
                // A null path marks the root call, and a null exclusion list becomes an empty one.
                // FindI2CBoards creates both itself.
                this.FindI2CBoards(i2CModule, null, null, delAdq63CbFunc, delMuxCbFunc);
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Removes all I2C boards/devices from the factory. 
        /// You can then search again for new boards/devices with SearchI2CBoards.
        /// Modules and arrays of the Factory are unaffected.
        /// </summary>
        public void RemoveI2CBoards()
        {
            // clear class attributes
            this.factorySignatures.Clear();

            // factorySignatures was emptied just above, so CreateI2CBoard treats no board as
            // already seen. The next SearchI2CBoards creates new objects for every board it finds.
            // Modules and ADQBoards keep their entries.
            this.ADQ_4Xes.Clear();
            this.ADQ_SCU_BB_LCs.Clear();
            this.ADQ_SCU_BBs.Clear();
            this.ADQ_SCU_PB_50s.Clear();
            this.ADQ_SCU_PB_50_Rev2s.Clear();
            this.ADQ_31_RB_Xes.Clear();
            this.ADQ_61s.Clear();
            this.ADQ_63s.Clear();
            this.ADQ_UCM_Xes.Clear();
            this.ADQ_LB_UCMs.Clear();
            this.ADQ_SCU_ADJs.Clear();
            this.ADQ_CDI_BBs.Clear();
            this.ADQ_CDI_BB_Rev2s.Clear();
            this.ADQ_CDI_ABs.Clear();
            this.ADQ_CDI_TCUs.Clear();
            this.ADQ_CDI_TCU_LCs.Clear();
            this.ADQ_LB_BBs.Clear();
            // Devices that could not be identified are cleared as well, so a new search starts
            // with an empty list.
            this.UnidentifiedDevices.Clear();

            // clear generic I2C container
            this.I2CDevices.Clear();
        }

        /// <summary>
        /// Removes all I2C boards/devices from the factory. 
        /// You can then search again for new boards/devices with SearchI2CBoards.
        /// Modules and arrays of the Factory are unaffected.
        /// </summary>
        public void RemoveI2CBoards(Interface_I2CModule i2cModule)
        {
            // clear class attributes
            this.factorySignatures.Clear();

            // ADQ_4X
            //
            List<ADQ_4X> lstElementsToRemove = this.ADQ_4Xes.Where(m => m.ConnectedViaModule(i2cModule)).ToList();
            // Every signature is cleared, and those of the devices that stay are restored at the
            // end; only devices connected through the given module are removed. Each list of matches is
            // built with ToList before anything is removed, because removing from a List while
            // enumerating it throws InvalidOperationException.
            foreach (ADQ_4X element in lstElementsToRemove)
            {
                this.ADQ_4Xes.Remove(element);
            }

            // ADQ_SCU_BB_LC
            //
            List<ADQ_SCU_BB_LC> lstElementsToRemove1 = this.ADQ_SCU_BB_LCs.Where(m => m.ConnectedViaModule(i2cModule)).ToList();
            foreach (ADQ_SCU_BB_LC element in lstElementsToRemove1)
            {
                this.ADQ_SCU_BB_LCs.Remove(element);
            }

            // ADQ_SCU_BB
            //
            List<ADQ_SCU_BB> lstElementsToRemove2 = this.ADQ_SCU_BBs.Where(m => m.ConnectedViaModule(i2cModule)).ToList();
            foreach (ADQ_SCU_BB element in lstElementsToRemove2)
            {
                this.ADQ_SCU_BBs.Remove(element);
            }

            // ADQ_SCU_PB_50
            //
            List<ADQ_SCU_PB_50> lstElementsToRemove3 = this.ADQ_SCU_PB_50s.Where(m => m.ConnectedViaModule(i2cModule)).ToList();
            foreach (ADQ_SCU_PB_50 element in lstElementsToRemove3)
            {
                this.ADQ_SCU_PB_50s.Remove(element);
            }

            // ADQ_SCU_PB_50_Rev2
            //
            List<ADQ_SCU_PB_50_Rev2> lstElementsToRemove4 = this.ADQ_SCU_PB_50_Rev2s.Where(m => m.ConnectedViaModule(i2cModule)).ToList();
            foreach (ADQ_SCU_PB_50_Rev2 element in lstElementsToRemove4)
            {
                this.ADQ_SCU_PB_50_Rev2s.Remove(element);
            }

            // ADQ_31_RB_X
            //
            List<ADQ_31_RB_X> lstElementsToRemove5 = this.ADQ_31_RB_Xes.Where(m => m.ConnectedViaModule(i2cModule)).ToList();
            foreach (ADQ_31_RB_X element in lstElementsToRemove5)
            {
                this.ADQ_31_RB_Xes.Remove(element);
            }

            // ADQ_61
            //
            List<ADQ_61> lstElementsToRemove6 = this.ADQ_61s.Where(m => m.ConnectedViaModule(i2cModule)).ToList();
            foreach (ADQ_61 element in lstElementsToRemove6)
            {
                this.ADQ_61s.Remove(element);
            }

            // ADQ_UCM_X
            //
            List<ADQ_UCM_X> lstElementsToRemove7 = this.ADQ_UCM_Xes.Where(m => m.ConnectedViaModule(i2cModule)).ToList();
            foreach (ADQ_UCM_X element in lstElementsToRemove7)
            {
                this.ADQ_UCM_Xes.Remove(element);
            }

            // ADQ_63_153
            //
            List<ADQ_63_153> lstElementsToRemove8 = this.ADQ_63s.Where(m => m.ConnectedViaModule(i2cModule)).ToList();
            foreach (ADQ_63_153 element in lstElementsToRemove8)
            {
                this.ADQ_63s.Remove(element);
            }

            // ADQ_LB_UCM
            //
            List<ADQ_LB_UCM> lstElementsToRemove9 = this.ADQ_LB_UCMs.Where(m => m.ConnectedViaModule(i2cModule)).ToList();
            foreach (ADQ_LB_UCM element in lstElementsToRemove9)
            {
                this.ADQ_LB_UCMs.Remove(element);
            }

            // ADQ_LB_UCM
            //
            List<ADQ_LB_UCM> lstElementsToRemove10 = this.ADQ_LB_UCMs.Where(m => m.ConnectedViaModule(i2cModule)).ToList();
            foreach (ADQ_LB_UCM element in lstElementsToRemove10)
            {
                this.ADQ_LB_UCMs.Remove(element);
            }

            // ADQ_SCU_ADJ
            //
            List<ADQ_SCU_ADJ> lstElementsToRemove11 = this.ADQ_SCU_ADJs.Where(m => m.ConnectedViaModule(i2cModule)).ToList();
            foreach (ADQ_SCU_ADJ element in lstElementsToRemove11)
            {
                this.ADQ_SCU_ADJs.Remove(element);
            }

            // ADQ_CDI_BB
            //
            List<ADQ_CDI_BB> lstElementsToRemove12 = this.ADQ_CDI_BBs.Where(m => m.ConnectedViaModule(i2cModule)).ToList();
            foreach (ADQ_CDI_BB element in lstElementsToRemove12)
            {
                this.ADQ_CDI_BBs.Remove(element);
            }

            // ADQ_CDI_BB_Rev2
            //
            List<ADQ_CDI_BB_Rev2> lstElementsToRemove13 = this.ADQ_CDI_BB_Rev2s.Where(m => m.ConnectedViaModule(i2cModule)).ToList();
            foreach (ADQ_CDI_BB_Rev2 element in lstElementsToRemove13)
            {
                this.ADQ_CDI_BB_Rev2s.Remove(element);
            }

            // ADQ_CDI_AB
            //
            List<ADQ_CDI_AB> lstElementsToRemove14 = this.ADQ_CDI_ABs.Where(m => m.ConnectedViaModule(i2cModule)).ToList();
            foreach (ADQ_CDI_AB element in lstElementsToRemove14)
            {
                this.ADQ_CDI_ABs.Remove(element);
            }

            // ADQ_CDI_TCU
            //
            List<ADQ_CDI_TCU> lstElementsToRemove15 = this.ADQ_CDI_TCUs.Where(m => m.ConnectedViaModule(i2cModule)).ToList();
            foreach (ADQ_CDI_TCU element in lstElementsToRemove15)
            {
                this.ADQ_CDI_TCUs.Remove(element);
            }

            // ADQ_CDI_TCU_LC
            //
            List<ADQ_CDI_TCU_LC> list = this.ADQ_CDI_TCU_LCs.Where(m => m.ConnectedViaModule(i2cModule)).ToList();
            foreach (ADQ_CDI_TCU_LC element in list)
            {
                this.ADQ_CDI_TCU_LCs.Remove(element);
            }

            // ADQ_LB_BB
            //
            List<ADQ_LB_BB> lstElementsToRemove16 = this.ADQ_LB_BBs.Where(m => m.ConnectedViaModule(i2cModule)).ToList();
            foreach (ADQ_LB_BB element in lstElementsToRemove16)
            {
                this.ADQ_LB_BBs.Remove(element);
            }

            // generic I2C container
            //
            List<I2CDevice> lstElementsToRemove17 = this.I2CDevices.Where(m => m.ConnectedViaModule(i2cModule)).ToList();
            // The generic I2CDevices container is filtered in the same way, so it stays in step
            // with the typed lists. UnidentifiedDevices is left unchanged by this overload.
            foreach (I2CDevice element in lstElementsToRemove17)
            {
                this.I2CDevices.Remove(element);
                this.deviceSignatures.Remove(element);
            }
            this.factorySignatures.AddRange(this.I2CDevices.Where(d => this.deviceSignatures.ContainsKey(d)).Select(d => this.deviceSignatures[d]));
        }

        /// <summary>
        /// Get the current instalation path.
        /// </summary>
        /// <returns></returns>
        public string GetCurrentInstallationPath()
        {
            // Reads a string value from the local-machine registry. Registry.GetValue returns null
            // when the key or the value is missing, and the cast fails if the stored value is not
            // a string.
            return (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\CYNOTEC\CYNOTEC-Driver", "InstallationPath", null);
        }

        /// <summary>
        /// Get the current driver version.
        /// </summary>
        /// <returns></returns>
        public string GetCurrentDriverVersion()
        {
            // Same lookup as GetCurrentInstallationPath, but for the current version value; it is
            // null when the key or the value is missing.
            return (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\CYNOTEC\CYNOTEC-Driver", "CurrentVersion", null);
        }

        /// <summary>
        /// Get the current tools path.
        /// </summary>
        /// <returns></returns>
        public string GetCurrentToolsPath()
        {
            // The result is the installation path, then the version, then "Software", then
            // "tools". For example, "D:\Drv" and "v" give "D:\Drv\v\Software\tools". Path.Combine
            // throws ArgumentNullException if either registry lookup returned null.
            return System.IO.Path.Combine(GetCurrentInstallationPath(), GetCurrentDriverVersion(), "Software", "tools");
        }

        /// <summary>
        /// Retrieves only I2C modules from the container.
        /// </summary>
        public List<I2CModule> I2CModules { get { return this.Modules.Where(module => module.Type == 0x30007u).Select(module => module as I2CModule).ToList(); } }

        /// <summary>
        /// Retrieves only _DIOModule modules from the container.
        /// </summary>
        public List<DIOModule> DIOModules { get { return this.Modules.Where(module => module.Type == 0x30002u).Select(module => module as DIOModule).ToList(); } }

        /// <summary>
        /// Retrieves only AIModule modules from the container.
        /// </summary>
        public List<AIModule> AIModules { get { return this.Modules.Where(module => module.Type == 0x30005u).Select(module => module as AIModule).ToList(); } }

        /// <summary>
        /// Retrieves only AOModule modules from the container.
        /// </summary>
        public List<AOModule> AOModules { get { return this.Modules.Where(module => module.Type == 0x30006u).Select(module => module as AOModule).ToList(); } }

        /// <summary>
        /// Retrieves only PWMModule modules from the container.
        /// </summary>
        public List<PWMModule> PWMModules { get { return this.Modules.Where(module => module.Type == 0x30008u).Select(module => module as PWMModule).ToList(); } }

        /// <summary>
        /// Retrieves only FINModule modules from the container.
        /// </summary>
        public List<FINModule> FINModules { get { return this.Modules.Where(module => module.Type == 0x30009u).Select(module => module as FINModule).ToList(); } }

        /// <summary>
        /// Retrieves a specific instance of an I2CModule from the container.
        /// </summary>
        /// <param name="boardIndex"></param>
        /// <param name="moduleIndex"></param>
        /// <returns></returns>
        public I2CModule GetI2CModule(uint boardIndex, uint moduleIndex)
        {
            // The same as GetModule with T set to I2CModule, so it throws the same
            // ArgumentExceptions.
            return this.GetModule<I2CModule>(boardIndex, moduleIndex);
        }

        /// <summary>
        /// Retrieves a specific instance of a module from the container, where T indicates the type of the module and boardIndex and moduleIndex 
        /// are the board and module indexes of the module respectively.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="boardIndex"></param>
        /// <param name="moduleIndex"></param>
        /// <returns></returns>
        public T GetModule<T>(uint boardIndex, uint moduleIndex) where T : Module
        {
            // The board is checked first, so the error message tells a missing board apart from a
            // missing module.
            if (!this.ADQBoards.Any(b => b.BoardIndex == boardIndex))
                throw new ArgumentException(String.Format("Error in Function <T>GetModule() : Board '{0}' does not exist !", boardIndex));

            // Modules are matched by board index and module index. Type codes that CreateModule
            // does not handle create no module, so such an index is reported as missing.
            Module module = this.Modules.Where(m => (m.BoardIndex == boardIndex) && (m.ModuleIndex == moduleIndex)).FirstOrDefault();
            if (module == null)
                throw new ArgumentException(String.Format("Error in Function <T>GetModule() : A module with index '{0}' on Board '{1}' does not exist !", moduleIndex, boardIndex));

            // The type must match exactly, so a module whose type derives from T is rejected here,
            // unlike in GetModules, which also accepts derived types.
            if (module.GetType() != typeof(T))
                throw new ArgumentException(String.Format("Error in Function <T>GetModule() : The module with index '{0}' on Board '{1}' is not a module of type {2} but of type '{3}' !", moduleIndex, boardIndex, typeof(T), module.TypeAsString));

            return module as T;
        }

        /// <summary>
        /// Retrieves multiple instances of modules from the container, where T indicates the type of the module and boardIndex indicates for which board the modules 
        /// will be retrieved. If this parameter is not defined, all modules of type T that are connected to the system will be contained in the output container.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="boardIndex"></param>
        /// <returns></returns>
        public List<T> GetModules<T>(uint boardIndex = System.UInt32.MaxValue) where T : Module
        {
            // UInt32.MaxValue is the default and means all boards. Because of that, a board with
            // that index can never be asked for on its own. Any other index must exist in
            // ADQBoards.
            if ((boardIndex != System.UInt32.MaxValue) && !this.ADQBoards.Any(b => b.BoardIndex == boardIndex))
                throw new ArgumentException(String.Format("Error in Function <T>GetModule() : Board '{0}' does not exist !", boardIndex));

            // The board filter applies only when an index was given. Then "is T" keeps modules of
            // type T or a type derived from it. The result is an empty list, not an error, when
            // nothing matches.
            return this.Modules
                .Where(m => (boardIndex != System.UInt32.MaxValue) ? (m.BoardIndex == boardIndex) : true)
                .Where(module => module is T)
                .Select(module => module as T)
                .ToList();
        }

        #endregion Methods

        #region Destructor & Lazy

        /// <summary>
        /// Destructor of the class.
        /// </summary>
        ~ADQ_Factory()
        {
            // Closes the driver when the object is finalized, and any error is swallowed. The
            // static Lazy keeps the singleton reachable, so this does not run before the
            // application domain is torn down.
            try
            {
                UInt32 status = AdqDriver.adqClose();
                if (status != 0u) throw new AdqDriverException(status, "adqClose");
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Lazy&lt;T&gt; created with only a factory delegate is thread-safe by default. The
        /// constructor runs once, even if several threads read Factory for the first time at the
        /// same moment.
        /// </summary>
        private static readonly Lazy<ADQ_Factory> lazy = new Lazy<ADQ_Factory>(() => new ADQ_Factory());

        #endregion Destructor & Lazy

        #region Private Methods

        /// <summary>
        /// Initializes the container with instances of the available modules.
        /// </summary>
        private void InitModules()
        {
            // With NumberOfBoards at zero, no boards or modules are created.
            for (UInt32 bIdx = 0; bIdx < this.NumberOfBoards; ++bIdx)
            {
                UInt32 status;
                UInt32 numberOfModules;
                status = AdqDriver.adqGetNumberOfModules(bIdx, out numberOfModules);
                // A driver error throws with the board index. Both callers swallow it, keeping the
                // boards and modules created up to that point.
                if (status != 0u) throw new AdqDriverException(status, "adqGetNumberOfModules", bIdx);

                // The board is added before its modules are listed, so a failure while reading
                // module types leaves the board in ADQBoards with only some of its modules.
                ADQBoard board = new ADQBoard(bIdx);
                this.ADQBoards.Add(board);

                for (UInt32 mIdx = 0; mIdx < numberOfModules; ++mIdx)
                {
                    UInt32 moduleType;
                    status = AdqDriver.adqGetModuleType(bIdx, mIdx, out moduleType);
                    if (status != 0u) throw new AdqDriverException(status, "adqGetModuleType", bIdx, mIdx);

                    // Each module gets its board object and its index within that board.
                    this.CreateModule(board, mIdx, moduleType);
                }
            }
        }

        /// <summary>
        /// Creates and initializes a specific module and adds it to the container.
        /// </summary>
        /// <param name="board"></param>
        /// <param name="moduleIndex"></param>
        /// <param name="moduleType"></param>
        private void CreateModule(ADQBoard board, UInt32 moduleIndex, UInt32 moduleType)
        {
            // These are the same type codes the filtering properties use: 0x30007u gives
            // I2CModules, 0x30002u DIOModules, and so on. Codes not listed fall to default and
            // create no module, so the module indexes of a board can have gaps.
            switch (moduleType)
            {
                case 0x30007u:
                    this.Modules.Add(new I2CModule(board, moduleIndex));
                    break;
                case 0x30002u:
                    this.Modules.Add(new DIOModule(board, moduleIndex));
                    break;
                case 0x30000u:
                    this.Modules.Add(new DIModule(board, moduleIndex));
                    break;
                case 0x30001u:
                    this.Modules.Add(new DOModule(board, moduleIndex));
                    break;
                case 0x30005u:
                    // The third constructor argument is a fixed constant given to every analog
                    // input module.
                    this.Modules.Add(new AIModule(board, moduleIndex, 0x3FFFFu));
                    break;
                case 0x30006u:
                    // Every analog output module starts with the range PLUSMINUS_10V24 and the
                    // constant 0xFFFFu.
                    this.Modules.Add(new AOModule(board, moduleIndex, GlobalEnums.ANALOG_RANGE.PLUSMINUS_10V24, 0xFFFFu));
                    break;
                case 0x30008u:
                    this.Modules.Add(new PWMModule(board, moduleIndex));
                    break;
                case 0x30009u:
                    this.Modules.Add(new FINModule(board, moduleIndex));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Recursively searches for I2C boards on a specific I2C host module. 
        /// The output registers on the I2C board are untouched. Hardware revision compatibility to SW, Clocking sequence hardware,  
        /// programmed sequences and hardware definitions are copied to program the acquisition process.
        /// </summary>
        /// <param name="i2CModule">Host module to search through.</param>
        private void FindI2CBoards(Interface_I2CModule i2CModule, I2CPath i2CPath, List<byte> notUseAddresses, ADQ_63_153.DelegateADQ63Callback delAdq63CbFunc, I2CDevice.DelegateMuxCallback delMuxCbFunc)
        {
            // Rebuilt for each multiplexer channel below and handed to both the signature read and
            // the recursive call.
            I2CPath adq4xOnAMuxerPath = null;

            // A null path marks the root of the search and starts a new path on the module. Nested
            // calls receive the channel path built by their parent and call Enter on it.
            if (i2CPath == null)
            {
                i2CPath = new I2CPath(i2CModule);
            }
            else
            {
                i2CPath.Enter();
            }

            // The exclusion list holds multiplexer addresses already found on outer levels. They
            // are not probed again, so they are not detected a second time through one of their
            // own channels.
            if (notUseAddresses == null)
            {
                notUseAddresses = new List<byte>();
            }

            List<byte> listAdd = new List<byte>();
            // Only at the root is a board read without any multiplexer. Address 0x00 is passed as
            // the multiplexer, so CreateI2CBoard accepts only an ADQ-61 here.
            if (i2CPath.Count() == 0)
            {
                I2CDevice device = null;
                this.ReadFactorySignatureAndCreateI2CBoards(i2CModule, i2CPath, 0x00, delAdq63CbFunc, delMuxCbFunc, out device);
            }
            // Probes the eight addresses 0x70 to 0x77 (112 to 119), skipping the excluded ones.
            // The rest of the search uses only addresses that behave like a PCA9546A.
            for (byte add = 0x70; add < 0x78; ++add)
            {
                // test if i2c addresses of 112..119 are PCA9546A Muxers
                if (!notUseAddresses.Contains(add))
                {
                    PCA9546A cipPca9546 = new PCA9546A(i2CModule, add);
                    // An address counts as a multiplexer only if writing 0x01 works, reading back
                    // works, and the value read back is 0x01. Setting it to 0x00 afterwards turns
                    // all its channels off, so the probes at the next addresses and the reads that
                    // follow do not pass through it by accident.
                    bool status = cipPca9546.TrySet(0x01);
                    if (status == true)
                    {
                        byte reg;
                        status = cipPca9546.TryGet(out reg);
                        if (reg == 0x01)
                        {
                            if (status == true)
                            {
                                // Set, unlike TrySet, is not guarded here, so a failure at this
                                // point ends the whole search and goes to SearchI2CBoards' finally
                                // block.
                                cipPca9546.Set(0x00);
                                listAdd.Add(add);
                            }
                        }
                    }
                }
            }

            //DEBUG ADQ-LB-UCM
            List<ADQ_UCM_X> adqLbUcmList = new List<ADQ_UCM_X>();

            // Each multiplexer found on this level is searched channel by channel.
            foreach (byte currentMuxAdd in listAdd)
            {
                // device is declared once per multiplexer, not once per channel. The board found
                // on channel 0x01 stays in device for channels 0x02, 0x04 and 0x08, which the
                // shift loop below reaches before 0x10 ends it.
                I2CDevice device = null;
                //for the four channels of a muxer
                for (byte muxPort = 0x01; muxPort < 0x10; muxPort <<= 1)
                {
                    // The channel path is built fresh each time: a copy of the parent path, then
                    // this multiplexer's address, the channel bit and 0x00. This keeps the paths
                    // of different channels from sharing elements.
                    adq4xOnAMuxerPath = new I2CPath(i2CModule);
                    adq4xOnAMuxerPath.InsertFront(i2CPath);
                    adq4xOnAMuxerPath.InsertLast(currentMuxAdd, muxPort, 0x00);
                    // The signature is read only through the first channel. Each multiplexer is
                    // expected to carry at most one identifiable board.
                    if (muxPort == 0x01)
                    {
                        this.ReadFactorySignatureAndCreateI2CBoards(i2CModule, adq4xOnAMuxerPath, currentMuxAdd, delAdq63CbFunc, delMuxCbFunc, out device);
                    }

                    //DEBUG ADQ-LB-UCM
                    //
                    if (temp_ADQ_UCM_X != null)
                    {
                        // Collects the controller that CreateI2CBoard flagged during the read
                        // above, and resets the field so it is counted only once.
                        adqLbUcmList.Add(temp_ADQ_UCM_X);
                        temp_ADQ_UCM_X = null;
                    }

                    // The child search excludes the outer levels' addresses and every multiplexer
                    // found on this level, so only multiplexers further down are probed there.
                    List<byte> notUseAdd = new List<byte>(notUseAddresses);
                    notUseAdd.AddRange(listAdd);
                    // Every channel is searched recursively, except when the board read on channel
                    // 0x01 is an ADQ-SCU-BB-LC that lists this channel as one to skip. For
                    // example, with a skip list of {0x04}, channels 0x01, 0x02 and 0x08 are
                    // searched.
                    if (device == null || device.GetType() != typeof(ADQ_SCU_BB_LC) || (device.ListMuxPortsToSkip == null || !device.ListMuxPortsToSkip.Contains(muxPort)))
                        this.FindI2CBoards(i2CModule, adq4xOnAMuxerPath, notUseAdd, delAdq63CbFunc, delMuxCbFunc);
                }
            }
            // The condition is true only for a count of exactly two: 2 is even, greater than 1 and
            // at most 2. The two controllers become one ADQ_LB_UCM and are removed from the single
            // UCM list. With one or three controllers, they all stay as separate ADQ_UCM_X
            // entries.
            if (adqLbUcmList.Count() % 2 == 0 && adqLbUcmList.Count() > 1 && adqLbUcmList.Count() <= 2)
            {
                this.ADQ_LB_UCMs.Add(new ADQ_LB_UCM(adqLbUcmList[0], adqLbUcmList[1]));
                this.ADQ_UCM_Xes.Remove(adqLbUcmList[0]);
                this.ADQ_UCM_Xes.Remove(adqLbUcmList[1]);
            }

            i2CPath.Enter();
            i2CPath.Leave();

            return;
        }
        /// <summary>
        /// Reads an EEPROM from an I2C component to identify that component and creates the matching I2C board.
        /// </summary>
        /// <param name="i2CModule"></param>
        /// <param name="i2CPath"></param>
        /// <param name="i2CAddressMuxer"></param>
        /// <param name="device"></param>
        private void ReadFactorySignatureAndCreateI2CBoards(Interface_I2CModule i2CModule, I2CPath i2CPath, byte i2CAddressMuxer, ADQ_63_153.DelegateADQ63Callback delAdq63CbFunc, I2CDevice.DelegateMuxCallback delMuxCbFunc, out I2CDevice device)
        {
            // device stays null when the read or the identification fails, and also when the
            // signature was already seen.
            device = null;
            // AdqDriverException is caught for both steps: "no EEPROM" from ReadFactorySignature,
            // and the no-signature and root-address rejections from CreateI2CBoard. All of these
            // mean the search goes on. A ChipException is not caught here and reaches the search.
            try
            {
                List<ItemHeader> factoryData = new List<ItemHeader>();
                this.ReadFactorySignature(i2CModule, i2CPath, out factoryData);
                this.CreateI2CBoard(i2CModule, i2CPath, i2CAddressMuxer, factoryData, delAdq63CbFunc, delMuxCbFunc, out device);
            }
            catch (AdqDriverException)
            {
                //nothing to do
            }
            // Enter is called on the path whether or not a board was found.
            i2CPath.Enter();
        }

        /// <summary>
        /// Reads an EEPROM from an I2C component to identify that component.
        /// </summary>
        /// <param name="i2CModule"></param>
        /// <param name="i2CPath"></param>
        /// <param name="data"></param>
        private void ReadFactorySignature(Interface_I2CModule i2CModule, I2CPath i2CPath, out List<ItemHeader> data)
        {
            // Stays true when the 0x50 read ends in a ChipException and becomes false on an
            // AdqDriverException. This later decides which unidentified state is recorded.
            bool hasEeprom50 = true;

            try
            {
                // The EEPROM at 0x50 is tried first, and if its data loads, that data is the
                // result.
                Eeprom eeprom50 = new Eeprom(i2CModule, 0x50, i2CPath);
                eeprom50.LoadData(out data);
                return;
            }
            catch (AdqDriverException)
            {
                hasEeprom50 = false;
            }
            catch (ChipException)
            {
            }

            // Try the EEPROM 52
            //
            try
            {
                /** If there is a multiplexer that has not been entered, 
                 * we treat the EEPROM as if there was no signature, except if the muxer is the DAMM-02 0x70
                 * In this case, we support deprecated A-Channel on the Split Board using the signature on the EEPROM 52.
                 */
                if (i2CPath.pathElements.Count > 0 && i2CPath.pathElements[i2CPath.pathElements.Count - 1].address == 0x70)
                {
                    try
                    {
                        // The 0x52 EEPROM is tried only when the last path element is the
                        // multiplexer at 0x70.
                        Eeprom eeprom52 = new Eeprom(i2CModule, 0x52, i2CPath);
                        eeprom52.LoadData(out data);
                        return;
                    }
                    catch (AdqDriverException)
                    {
                        // After this entry, control falls through to the throw below. The outer
                        // ChipException handler then adds an Eeprom50 entry for the same path as
                        // well.
                        this.UnidentifiedDevices.Add(new UnidentifiedDevice(i2CModule, i2CPath, 0, UnidentifiedDevice.IdentificationState.Eeprom52Unformated));
                    }
                    catch (ChipException)
                    {
                    }
                }

                // Thrown on purpose so that every failed case ends in the ChipException handler
                // below. The address is that of the last path element, or 0x00 when the path is
                // empty.
                throw new ChipException("PCA9546A", i2CPath.pathElements.Count == 0 ? (byte)0x00 : i2CPath.pathElements[i2CPath.pathElements.Count - 1].address, "ReadFactorySignature()");
            }
            catch (AdqDriverException)
            {
            }
            catch (ChipException)
            {
                // Failures at the root, with no multiplexer on the path, are not recorded.
                // Otherwise an AdqDriverException at 0x50 records Eeprom50Unformated, and a
                // ChipException at 0x50 records Eeprom50NoneDetected.
                if (i2CPath.pathElements.Count > 0)
                {
                    if (!hasEeprom50)
                        this.UnidentifiedDevices.Add(new UnidentifiedDevice(i2CModule, i2CPath, 0, UnidentifiedDevice.IdentificationState.Eeprom50Unformated));
                    else
                        this.UnidentifiedDevices.Add(new UnidentifiedDevice(i2CModule, i2CPath, 0, UnidentifiedDevice.IdentificationState.Eeprom50NoneDetected));
                }
            }
            // Reached whenever neither EEPROM returned data, so callers always get an
            // AdqDriverException and never empty data.
            throw new AdqDriverException("Unable to read the EEPROM. Module: " + i2CModule.Name + "; I2C path: " + i2CPath.ToString() + " (This message can also appear even if there is no EEPROM)");

        }
        /// <summary>
        /// Creates a specific I2CDevice object from the identified ItemHeaders.
        /// </summary>
        /// <param name="i2CModule"></param>
        /// <param name="i2CPath"></param>
        /// <param name="i2CAddressMuxer"></param>
        /// <param name="data"></param>
        private void CreateI2CBoard(Interface_I2CModule i2CModule, I2CPath i2CPath, byte i2CAddressMuxer, List<ItemHeader> data, ADQ_63_153.DelegateADQ63Callback delAdq63CbFunc, I2CDevice.DelegateMuxCallback delMuxCbFunc, out I2CDevice device)
        {
            device = null;
            FactorySignature sig = null;
            foreach (ItemHeader header in data)
            {
                // When more than one header is a factory signature, the last one wins.
                if (header.Header.type == ItemHeader.ItemType.FactorySignature)
                {
                    sig = (FactorySignature)header;
                }
            }

            if (sig == null)
            {
                throw new AdqDriverException("No signature found.");
            }

            // A board found without a multiplexer, at the root, is accepted only if it is an
            // ADQ-61. Any other family there is rejected with an exception.
            if (i2CAddressMuxer == 0x00 && sig.Signature.StringProductFamily != "ADQ-61")
            {
                throw new AdqDriverException("Found board without an valid I2C address for PCA9546A, most likely the latest executed function did not set all PCA9546A chips to 0x00.");
            }

            // This check uses List.Contains, so it relies on FactorySignature's equality. A board
            // already seen returns with device null, so in that case the caller applies no skip
            // list for it.
            if(this.factorySignatures.Contains(sig))
            {
                return;
            }
            else
            {
                // The signature is recorded before the family is matched. A family or revision
                // that creates no device is also not looked at again until the signatures are
                // cleared.
                this.factorySignatures.Add(sig);
            }

            // A copy of the channel path shortened by RemoveLast. Most families get this shortened
            // path, while the SCU-BB, CDI and LB-BB families get the full path.
            I2CPath i2CPath2GetBuffer = new I2CPath(i2CModule);
            i2CPath2GetBuffer.InsertFront(i2CPath);
            i2CPath2GetBuffer.RemoveLast();

            // Each product-family string picks the class and the board variant. A family not
            // listed falls to default and creates no device.
            switch (sig.Signature.StringProductFamily)
            {
                case "ADQ-SCU-BB":
                    device = new ADQ_SCU_BB(i2CModule, data, i2CPath);
                    this.ADQ_SCU_BBs.Add((ADQ_SCU_BB)device);
                    break;
                case "ADQ-SCU-BB-LC":
                    device = new ADQ_SCU_BB_LC(i2CModule, data, i2CPath);
                    this.ADQ_SCU_BB_LCs.Add((ADQ_SCU_BB_LC)device);
                    break;
                case "ADQ-CDI-BB":
                    {
                        // Only major revisions 1 and 2 create a device; any other revision leaves
                        // device null.
                        if (sig.Signature.majorRevisionNumber == 1)
                        {
                            device = new ADQ_CDI_BB(i2CModule, i2CAddressMuxer, data, i2CPath);
                            this.ADQ_CDI_BBs.Add((ADQ_CDI_BB)device);
                        }
                        else if (sig.Signature.majorRevisionNumber == 2)
                        {
                            device = new ADQ_CDI_BB_Rev2(i2CModule, i2CAddressMuxer, data, i2CPath);
                            this.ADQ_CDI_BB_Rev2s.Add((ADQ_CDI_BB_Rev2)device);
                        }
                        break;
                    }
                case "ADQ-CDI-AB":
                    device = new ADQ_CDI_AB(i2CModule, i2CAddressMuxer, data, i2CPath);
                    this.ADQ_CDI_ABs.Add((ADQ_CDI_AB)device);
                    break;
                case "ADQ-CDI-TCU/1":
                    {
                        device = new ADQ_CDI_TCU(i2CModule, i2CAddressMuxer, data, i2CPath);
                        this.ADQ_CDI_TCUs.Add((ADQ_CDI_TCU)device);
                        break;
                    }
                case "ADQ-CDI-TCU/1-LC":
                    device = new ADQ_CDI_TCU_LC(i2CModule, i2CAddressMuxer, data, i2CPath);
                    this.ADQ_CDI_TCU_LCs.Add((ADQ_CDI_TCU_LC)device);
                    break;
                case "ADQ-SCU-PB-50":
                    {
                        if (sig.Signature.majorRevisionNumber == 1)
                        {
                            // Revision 1 uses the original class. Revision 2 uses the Rev2 class
                            // with the Old variant, while the "/20" and "/40" families choose
                            // their voltage-range variants.
                            device = new ADQ_SCU_PB_50(i2CModule, i2CPath2GetBuffer, i2CAddressMuxer, data);
                            this.ADQ_SCU_PB_50s.Add((ADQ_SCU_PB_50)device);
                        }
                        else if (sig.Signature.majorRevisionNumber == 2)
                        {
                            device = new ADQ_SCU_PB_50_Rev2(i2CModule, i2CPath2GetBuffer, i2CAddressMuxer, ADQ_SCU_PB_50_Rev2.AdqSCUPb50Rev2BoardVersion.Old, data);
                            this.ADQ_SCU_PB_50_Rev2s.Add((ADQ_SCU_PB_50_Rev2)device);
                        }
                        break;
                    }
                case "ADQ-SCU-PB-50/20":
                    device = new ADQ_SCU_PB_50_Rev2(i2CModule, i2CPath2GetBuffer, i2CAddressMuxer, ADQ_SCU_PB_50_Rev2.AdqSCUPb50Rev2BoardVersion.RangePlusMinus20V, data);
                    this.ADQ_SCU_PB_50_Rev2s.Add((ADQ_SCU_PB_50_Rev2)device);
                    break;
                case "ADQ-SCU-PB-50/40":
                    device = new ADQ_SCU_PB_50_Rev2(i2CModule, i2CPath2GetBuffer, i2CAddressMuxer, ADQ_SCU_PB_50_Rev2.AdqSCUPb50Rev2BoardVersion.RangePlusMinus40V, data);
                    this.ADQ_SCU_PB_50_Rev2s.Add((ADQ_SCU_PB_50_Rev2)device);
                    break;
                case "ADQ-48":
                    device = new ADQ_4X(i2CModule, i2CPath2GetBuffer, i2CAddressMuxer, ADQ_4X.Adq4XBoardVersion.ChannelAmountEight, data);
                    this.ADQ_4Xes.Add((ADQ_4X)device);
                    break;
                case "ADQ-44":
                    device = new ADQ_4X(i2CModule, i2CPath2GetBuffer, i2CAddressMuxer, ADQ_4X.Adq4XBoardVersion.ChannelAmountFour, data);
                    this.ADQ_4Xes.Add((ADQ_4X)device);
                    break;
                case "ADQ-42":
                    device = new ADQ_4X(i2CModule, i2CPath2GetBuffer, i2CAddressMuxer, ADQ_4X.Adq4XBoardVersion.ChannelAmountTwo, data);
                    this.ADQ_4Xes.Add((ADQ_4X)device);
                    break;
                case "ADQ-SCU-RB-32":
                case "ADQ-31-RB-32":
                    device = new ADQ_31_RB_X(i2CModule, i2CPath2GetBuffer, i2CAddressMuxer, ADQ_31_RB_X.Adq31RBXBoardVersion.RelayAmountThirtyTwo, data);
                    this.ADQ_31_RB_Xes.Add((ADQ_31_RB_X)device);
                    break;
                case "ADQ-31-RB-MIX":
                    device = new ADQ_31_RB_X(i2CModule, i2CPath2GetBuffer, i2CAddressMuxer, ADQ_31_RB_X.Adq31RBXBoardVersion.RelayAmountUnknown, data);
                    this.ADQ_31_RB_Xes.Add((ADQ_31_RB_X)device);
                    break;
                case "ADQ-SCU-RB-16/8":
                case "ADQ-31-RB-16/8":
                    // The two 16/8 families share one case. The ADQ-SCU name gives the
                    // sixteen-and-eight variant, and the ADQ-31 name gives the sixteen-four-four
                    // variant.
                    ADQ_31_RB_X.Adq31RBXBoardVersion version = sig.Signature.StringProductFamily == "ADQ-SCU-RB-16/8" ? ADQ_31_RB_X.Adq31RBXBoardVersion.RelayAmountSixteenAndEight : ADQ_31_RB_X.Adq31RBXBoardVersion.RelayAmountSixteenAndFourAndFour;
                    device = new ADQ_31_RB_X(i2CModule, i2CPath2GetBuffer, i2CAddressMuxer, version, data);
                    this.ADQ_31_RB_Xes.Add((ADQ_31_RB_X)device);
                    break;
                case "ADQ-61":
                    device = new ADQ_61(i2CModule, i2CPath2GetBuffer, data);
                    this.ADQ_61s.Add((ADQ_61)device);
                    break;
                case "ADQ-63":
                    device = new ADQ_63_153(i2CModule, i2CPath2GetBuffer, i2CAddressMuxer, data, this.ADQ63_153_UseXMLFile);
                    this.ADQ_63s.Add((ADQ_63_153)device);
                    // The ADQ-63/153 callback runs at once, after the board has been added to
                    // ADQ_63s and before the search goes on.
                    if (delAdq63CbFunc != null)
                    {
                        delAdq63CbFunc((ADQ_63_153)device);
                    }
                    break;
                case "ADQ-153":
                    device = new ADQ_63_153(i2CModule, i2CPath2GetBuffer, i2CAddressMuxer, data, this.ADQ63_153_UseXMLFile);
                    this.ADQ_63s.Add((ADQ_63_153)device);
                    if (delAdq63CbFunc != null)
                    {
                        delAdq63CbFunc((ADQ_63_153)device);
                    }
                    break;
                case "ADQ-SCU-ADJ":
                    device = new ADQ_SCU_ADJ(i2CModule, i2CPath2GetBuffer, i2CAddressMuxer, data);
                    this.ADQ_SCU_ADJs.Add((ADQ_SCU_ADJ)device);
                    break;
                case "ADQ-LB-BB":
                    device = new ADQ_LB_BB(i2CModule, i2CAddressMuxer, data, i2CPath);
                    this.ADQ_LB_BBs.Add((ADQ_LB_BB)device);
                    break;
                case "ADQ-UCM-40":
                    device = new ADQ_UCM_X(i2CModule, i2CPath2GetBuffer, i2CAddressMuxer, ADQ_UCM_X.AdqUCMXBoardVersion.FortyOutputs, data, sig.Signature.majorRevisionNumber);
                    this.ADQ_UCM_Xes.Add((ADQ_UCM_X)device);

                    // If any ADQ_UCM header marks this board as an ADQ_LB_UCM controller, the
                    // board just added is put into temp_ADQ_UCM_X for FindI2CBoards to pair.
                    foreach (ItemHeader header2 in data)
                    {
                        if (header2.Header.type == ItemHeader.ItemType.ADQ_UCM && ((ADQ_UCM)header2).Data.usedAs == ADQ_UCM.UsedAs.ADQ_LB_UCM_Controller)
                        {
                            this.temp_ADQ_UCM_X = ADQ_UCM_Xes.Last();
                        }
                    }

                    break;
                case "ADQ-UCM-24/16":
                    device = new ADQ_UCM_X(i2CModule, i2CPath2GetBuffer, i2CAddressMuxer, ADQ_UCM_X.AdqUCMXBoardVersion.TwentyfourOutputsAndSixteenInputs, data, sig.Signature.majorRevisionNumber);
                    this.ADQ_UCM_Xes.Add((ADQ_UCM_X)device);
                    break;
                case "ADQ-UCM-40-IO":
                    device = new ADQ_UCM_X(i2CModule, i2CPath2GetBuffer, i2CAddressMuxer, ADQ_UCM_X.AdqUCMXBoardVersion.FortyIOs, data, sig.Signature.majorRevisionNumber);
                    this.ADQ_UCM_Xes.Add((ADQ_UCM_X)device);
                    break;
                case "ADQ-UCM-0/0":
                    device = new ADQ_UCM_X(i2CModule, i2CPath2GetBuffer, i2CAddressMuxer, ADQ_UCM_X.AdqUCMXBoardVersion.SerialNumber, data, sig.Signature.majorRevisionNumber);
                    this.ADQ_UCM_Xes.Add((ADQ_UCM_X)device);
                    break;
                case "ADQ-UCM-16/24-ISO":
                    device = new ADQ_UCM_X(i2CModule, i2CPath2GetBuffer, i2CAddressMuxer, ADQ_UCM_X.AdqUCMXBoardVersion.SixteenOutputsAndTwentyFourInputs, data, sig.Signature.majorRevisionNumber);
                    this.ADQ_UCM_Xes.Add((ADQ_UCM_X)device);
                    break;

                // Unknown families leave device null, so nothing is added to I2CDevices.
                default:
                    break;
            }

            // Every created device also goes into the generic I2CDevices list, which
            // RemoveI2CBoards empties together with the typed lists.
            if (device != null)
            {
                this.I2CDevices.Add(device);
                this.deviceSignatures[device] = sig;
                if (device.GetType() == typeof(ADQ_SCU_BB) || device.GetType() == typeof(ADQ_SCU_BB_LC))
                {
                    // For these two families the full channel path is assigned, and the
                    // multiplexer callback then runs, if one was given, with the finished device.
                    device.I2CPath = i2CPath;
                    if (device.GetType() == typeof(ADQ_SCU_BB) || device.GetType() == typeof(ADQ_SCU_BB_LC))
                    {
                        if (delMuxCbFunc != null)
                        {
                            delMuxCbFunc(device);
                        }
                    }
                }
            }


            return;
        }
        #endregion Private Methods
    }
}
