/*
 * Opens the data-acquisition driver, walks every board and module it reports, writes each answer
 * as a node in the tree view, and then closes the driver again. Both the Shown handler and the
 * remote-open button follow the same order: open, GetSystemInfo, expand, close. GetSystemInfo
 * passes the board count to GetBoardInfo, which passes each module count to GetModuleInfo, which
 * in turn picks a reader by module type. Most readers fetch a general module block plus a
 * type-specific payload through an unmanaged buffer, then add shared sections such as clock,
 * trigger and interrupt details. Every failed driver call becomes a text node naming the function
 * and its hex error code. The field _adqOpenError carries the open state between opening, the
 * close after a scan and the close on form exit; CloseAdqDriver calls adqClose only while it holds
 * the success code and then sets it to AdqCommon.NotOpen.
 */
using PELRERIO.Devices.Boards;
using ADQInfo.Utility;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ADQInfo
{
    public partial class FormMain : Form
    {
        /// <summary>
        /// Divisor that turns the driver's picosecond filter times into seconds for display. For
        /// example, 2,000,000 ps / 1e12 gives 2e-6 s, which FormatDoubleValue then shows with the
        /// "s" unit.
        /// </summary>
        private const double _picoSecondsPerSecond = 1e12;

        /// <summary>
        /// Status the driver returns on success. Every call's result is compared against it, and
        /// any other value is shown as a hex error node.
        /// </summary>
        private const uint AdqNoError = 0;
        /// <summary>
        /// Driver code that AddCurrentHardwareRange treats as the end of the channel list: it stops
        /// listing current ranges without adding an error node.
        /// </summary>
        private const uint AdqErrorUnsupported = 0x4002000B;

        /// <summary>
        /// Version values passed to each info structure's constructor before the matching driver
        /// call. Keep each constant paired with the structure it is given to. DIO and DO payloads
        /// share DigitalModuleInfoVersion, while DI payloads use DIModuleInfoVersion.
        /// </summary>
        private const uint SystemInfoVersion = 0x10000;
        private const uint BoardInfoVersion = 0x20001;
        private const uint GeneralModuleInfoVersion = 0x30001;
        private const uint DigitalModuleInfoVersion = 0x40000;
        private const uint DIModuleInfoVersion = 0x40001;
        private const uint CounterModuleInfoVersion = 0x50000;
        private const uint AIModuleInfoVersion = 0x60000;
        private const uint IrqInfoVersion = 0x70001;
        private const uint AOModuleInfoVersion = 0xA0000;
        private const uint HWTriggerInfoVersion = 0xB0000;
        private const uint PciInfoVersion = 0xD0000;
        private const uint I2CModuleInfoVersion = 0xE0000;
        private const uint PWMModuleInfoVersion = 0xF0000;

        /// <summary>
        /// Bus-type value for which GetBoardInfo also queries and lists the PCI bus, device and
        /// function numbers.
        /// </summary>
        private const uint BusTypePcie = 0xB0000;

        /// <summary>
        /// Bit flags tested one at a time against the board's TTLVoltageLevel mask. A mask of 3
        /// lists both levels; a mask of 2 lists only the second.
        /// </summary>
        private const uint TTLVoltageLevel1 = 1;
        private const uint TTLVoltageLevel2 = 2;

        /// <summary>
        /// Values returned by adqGetModuleType. GetModuleInfo compares the type against each of
        /// these to pick the per-type reader, and a type matching none gets only its "Module type"
        /// line.
        /// </summary>
        private const uint ModuleTypeDI = 0x30000;
        private const uint ModuleTypeDO = 0x30001;
        private const uint ModuleTypeDIO = 0x30002;
        private const uint ModuleTypeCNTR = 0x30003;
        private const uint ModuleTypeIRQ = 0x30004;
        private const uint ModuleTypeAI = 0x30005;
        private const uint ModuleTypeAO = 0x30006;
        private const uint ModuleTypeI2C = 0x30007;
        private const uint ModuleTypePWM = 0x30008;
        private const uint ModuleTypeFIN = 0x30009;
        private const uint ModuleTypeI2SO = 0x3000A;

        /// <summary>
        /// The two clock types IsClockControlledModule accepts. Only modules with one of them get
        /// the clock base frequency, divider, buffer size and maximum sample frequency lines.
        /// </summary>
        private const uint ClockInternalMaster = 0x80001;
        private const uint ClockInternalFollowBoard = 0x80002;

        /// <summary>
        /// Masks tested against a counter module's ClockSources. All three share the upper bits, so
        /// a source is listed only when the whole constant is present. For example, 0x50003 lists
        /// the first two but not the clock bus, because 0x50003 &amp; 0x50004 is 0x50000.
        /// </summary>
        private const uint CounterClockSourcePM = 0x50001;
        private const uint CounterClockSourceSystemClock = 0x50002;
        private const uint CounterClockSourceClockBus = 0x50004;

        /// <summary>
        /// Result of the most recent open, shared by both scan entry points and CloseAdqDriver.
        /// After a failed open it keeps the error code, so no close is attempted; after a close it
        /// goes back to AdqCommon.NotOpen.
        /// </summary>
        private uint _adqOpenError = AdqCommon.NotOpen;

        /// <summary>
        /// Only builds the controls; no driver call happens until the window has been shown.
        /// </summary>
        public FormMain()
        {
            System.Environment.GetEnvironmentVariables();
            InitializeComponent();
        }

        /// <summary>
        /// Runs once after the window is first displayed: opens the local driver, fills the tree
        /// and closes the driver again.
        /// </summary>
        private void FormMain_Shown(object sender, EventArgs e)
        {
            try
            {
                // The root node is added before opening, so it appears even when the open fails.
                // In that case it stays empty and OpenAdqDriver adds the open error as a separate
                // root node.
                TreeNode systemInfoTN = new TreeNode("CYNOTEC hardware");
                tvInfo.Nodes.Add(systemInfoTN);
                _adqOpenError = OpenAdqDriver();
                if (_adqOpenError != AdqNoError)
                {
                    // The driver did not open, so nothing is closed here. _adqOpenError keeps the
                    // error code, which also makes CloseAdqDriver skip adqClose on form exit.
                    return;
                }
                GetSystemInfo(systemInfoTN);
                // ExpandAll opens every node so the full report can be read without clicking. The
                // first root is then scrolled into view so the list starts at the top.
                tvInfo.ExpandAll();
                tvInfo.Nodes[0].EnsureVisible();
                // Reached only after a successful open. If GetSystemInfo throws, this line is
                // skipped and FormMain_FormClosing closes the driver later, because _adqOpenError
                // still holds the success code.
                CloseAdqDriver();
            }
            catch (DllNotFoundException dllex)
            {
                // Only a native library that cannot be loaded is handled here; its message becomes
                // a root node so the window still opens. Any other exception is not caught by this
                // handler.
                tvInfo.Nodes.Add(new TreeNode(string.Format("DllNotFoundException: {0}", dllex.Message)));
            }
        }

        /// <summary>
        /// Opens the driver for local boards. On failure it adds a root-level error node and
        /// returns the code so the caller can stop before any further query.
        /// </summary>
        private uint OpenAdqDriver()
        {
            uint adqError = PELRERIO.Devices.Boards.AdqDriver.adqOpen();
            if(adqError != AdqNoError)
            {
                tvInfo.Nodes.Add(new TreeNode(FormatErrorText("adqOpen", adqError)));
            }
            return adqError;
        }

        /// <summary>
        /// Works like OpenAdqDriver, but passes the array of remote host names or addresses to
        /// adqOpenEx and labels errors with that function name.
        /// </summary>
        private uint OpenExAdqDriver(string[] hostNameOrIpAddress)
        {
            uint adqError = PELRERIO.Devices.Boards.AdqDriver.adqOpenEx(hostNameOrIpAddress);
            if (adqError != AdqNoError)
            {
                tvInfo.Nodes.Add(new TreeNode(FormatErrorText("adqOpenEx", adqError)));
            }
            return adqError;
        }

        /// <summary>
        /// Scans the hosts typed into the address box. The tree is not cleared first, so each click
        /// appends another "CYNOTEC hardware" root below the results already shown.
        /// </summary>
        private void buttonOpenExtern_Click(object sender, EventArgs e)
        {
            // Entries are split on semicolons and not trimmed. "hostA;hostB" gives two entries,
            // "hostA; hostB" gives a second entry with a leading space. The list ends with "" and
            // null, as the driver expects; an empty box gives just that end.
            string[] hosts = (textBoxIPAddresses.Text + ";").Split(';');
            Array.Resize(ref hosts, hosts.Length + 1);
            try
            {
                TreeNode systemInfoTN = new TreeNode("CYNOTEC hardware");
                tvInfo.Nodes.Add(systemInfoTN);
                // Stores the result in the same field as the local scan, so CloseAdqDriver and the
                // closing handler treat a remote open exactly like a local one.
                _adqOpenError = OpenExAdqDriver(hosts);
                if (_adqOpenError != AdqNoError)
                {
                    return;
                }
                GetSystemInfo(systemInfoTN);
                // ExpandAll also re-expands the roots left by earlier scans.
                tvInfo.ExpandAll();
                tvInfo.Nodes[0].EnsureVisible();
                // Closes right after the scan. A later click therefore opens the driver again with
                // whatever hosts are in the box at that time.
                CloseAdqDriver();
            }
            catch (DllNotFoundException dllex)
            {
                tvInfo.Nodes.Add(new TreeNode(string.Format("DllNotFoundException: {0}", dllex.Message)));
            }
        }


        /// <summary>
        /// Reads the driver-wide system block: the library version and the board count. The count
        /// drives GetBoardInfo, so when this call fails only an error node is added and no boards
        /// are listed.
        /// </summary>
        private void GetSystemInfo(TreeNode parentTreeNode)
        {
            // The structure is built with SystemInfoVersion and passed by ref; the driver fills
            // its fields in place.
            PELRERIO.Devices.Boards.AdqDriver.ADQSystemInfo adqSystemInfo =
                new PELRERIO.Devices.Boards.AdqDriver.ADQSystemInfo(SystemInfoVersion);

            uint adqError = PELRERIO.Devices.Boards.AdqDriver.adqGetSystemInfo(ref adqSystemInfo);
            if(adqError == AdqNoError)
            {
                TreeNode dllversionTN = new TreeNode("Library version: " + AdqCommon.FormatVersion(adqSystemInfo.DLLVersion));
                parentTreeNode.Nodes.Add(dllversionTN);

                dllversionTN = new TreeNode(string.Format("Number of boards: {0}", adqSystemInfo.NumberOfBoards));
                parentTreeNode.Nodes.Add(dllversionTN);

                // Board nodes are added as siblings of the version and count lines, directly under
                // the root.
                GetBoardInfo(adqSystemInfo.NumberOfBoards, parentTreeNode);
            }
            else
            {
                AddFunctionErrorTreeNode(parentTreeNode, "adqGetSystemInfo", adqError);
            }
        }


        /// <summary>
        /// Lists boards by index from 0 to numberOfBoards − 1. One ADQBoardInfo instance is reused
        /// for all boards, and each adqGetBoardInfo call overwrites it, so a board's values are
        /// only read within its own iteration. A failed board gets one error node at the same level
        /// as the board nodes, and the loop continues with the next index.
        /// </summary>
        private void GetBoardInfo(uint numberOfBoards, TreeNode parentTreeNode)
        {
            PELRERIO.Devices.Boards.AdqDriver.ADQBoardInfo adqBoardInfo =
                new PELRERIO.Devices.Boards.AdqDriver.ADQBoardInfo(BoardInfoVersion);
            for (uint boardIndex = 0; boardIndex < numberOfBoards; boardIndex++)
            {
                uint adqError = PELRERIO.Devices.Boards.AdqDriver.adqGetBoardInfo(boardIndex, ref adqBoardInfo);
                if (adqError == AdqNoError)
                {
                    // The model name is derived from BoardName by AdqCommon and shown in the
                    // board's title line. The raw name follows as its own child line.
                    string modelName = AdqCommon.GetModelName(adqBoardInfo.BoardName);

                    TreeNode boardTN = new TreeNode(string.Format("Board number: {0} - {1}", boardIndex, modelName));
                    parentTreeNode.Nodes.Add(boardTN);

                    TreeNode propertyTN = new TreeNode(string.Format("Name: {0}", adqBoardInfo.BoardName));
                    boardTN.Nodes.Add(propertyTN);

                    // IDs are printed as four hex digits and the serial number as eight. For
                    // example, 0x{0:X4} formats 4660 as 0x1234 and 10 as 0x000A.
                    propertyTN = new TreeNode(string.Format("Vendor ID: 0x{0:X4}", adqBoardInfo.VendorID));
                    boardTN.Nodes.Add(propertyTN);

                    propertyTN = new TreeNode(string.Format("Device ID: 0x{0:X4}", adqBoardInfo.DeviceID));
                    boardTN.Nodes.Add(propertyTN);

                    propertyTN = new TreeNode(string.Format("Serial number: 0x{0:X8}", adqBoardInfo.SerialNumber));
                    boardTN.Nodes.Add(propertyTN);

                    // The firmware version is printed as the driver gives it, whereas the driver
                    // version below goes through AdqCommon.FormatVersion.
                    propertyTN = new TreeNode(string.Format("Firmware version: {0}", adqBoardInfo.FirmwareVersion));
                    boardTN.Nodes.Add(propertyTN);

                    propertyTN = new TreeNode(string.Format("Description: {0}", adqBoardInfo.BoardDescription));
                    boardTN.Nodes.Add(propertyTN);

                    propertyTN = new TreeNode(string.Format("Driver name: {0}", adqBoardInfo.DriverName));
                    boardTN.Nodes.Add(propertyTN);

                    propertyTN = new TreeNode("Driver version: " + AdqCommon.FormatVersion(adqBoardInfo.DriverVersion));
                    boardTN.Nodes.Add(propertyTN);

                    // TTLVoltageLevel is a mask of supported levels. Zero skips both the supported
                    // list and the current-level query.
                    if(adqBoardInfo.TTLVoltageLevel > 0)
                    {
                        AddTTLVoltageLevels(boardTN, adqBoardInfo.TTLVoltageLevel);
                        AddCurrentTTLVoltageLevel(boardIndex, boardTN);
                    }

                    // propertyTN now holds the bus-type line, and the PCI details below are
                    // attached under it rather than directly under the board.
                    propertyTN = new TreeNode("Bus type: " + AdqCommon.GetBusTypeName(adqBoardInfo.BusType));
                    boardTN.Nodes.Add(propertyTN);

                    // PCI location is queried only for PCIe boards; every other bus type shows
                    // just its name.
                    if(adqBoardInfo.BusType == BusTypePcie)
                    {
                        AddBoardPCIInfo(boardIndex, propertyTN);
                    }

                    propertyTN = new TreeNode("Installed location: " + (adqBoardInfo.Remote ? "Remote" : "Local"));
                    boardTN.Nodes.Add(propertyTN);

                    // The remote host is listed only for boards the driver marks as remote; local
                    // boards show only "Local".
                    if (adqBoardInfo.Remote)
                    {
                        propertyTN = new TreeNode(string.Format("Remote IP address: {0}", adqBoardInfo.RemoteIPAddressOrHostName));
                        boardTN.Nodes.Add(propertyTN);
                    }

                    propertyTN = new TreeNode(string.Format("Number of modules: {0}", adqBoardInfo.NumberOfModules));
                    boardTN.Nodes.Add(propertyTN);

                    // Modules are read with the same board index used above, so module queries
                    // address the board whose lines were just added.
                    GetModuleInfo(boardIndex, adqBoardInfo.NumberOfModules, boardTN);
                }
                else
                {
                    // The error line starts with the board index, followed by the function name
                    // and the hex code from FormatErrorText.
                    TreeNode errorTN = new TreeNode(string.Format("Board {0} - ", boardIndex) + 
                        FormatErrorText("adqGetBoardInfo", adqError));
                    parentTreeNode.Nodes.Add(errorTN);
                }
            }
        }

        /// <summary>
        /// Adds a "TTL voltage levels" heading and, under it, one line per flag set in
        /// voltageLevels. A mask of 1 shows only the first level. A non-zero mask with neither bit
        /// set, such as 4, leaves the heading empty.
        /// </summary>
        private void AddTTLVoltageLevels(TreeNode parentTreeNode, uint voltageLevels)
        {
            TreeNode levelTN = new TreeNode("TTL voltage levels");
            parentTreeNode.Nodes.Add(levelTN);

            AddTTLVoltageLevelTreeNode(levelTN, voltageLevels, TTLVoltageLevel1);
            AddTTLVoltageLevelTreeNode(levelTN, voltageLevels, TTLVoltageLevel2);

        }

        /// <summary>
        /// For these single-bit constants, the test is the same as checking that the bit is
        /// non-zero. For example, mask 3 &amp; 2 == 2 adds the text for level 2.
        /// </summary>
        private void AddTTLVoltageLevelTreeNode(TreeNode parentTreeNode, uint voltageLevels, uint voltageConstant)
        {
            if ((voltageLevels & voltageConstant) == voltageConstant)
            {
                TreeNode levelTN = new TreeNode(AdqCommon.GetTTLVoltageLevelText(voltageConstant));
                parentTreeNode.Nodes.Add(levelTN);
            }
        }

        /// <summary>
        /// Reads the level the board currently uses and maps it with the same text function as the
        /// supported list. A failed read becomes an error node under the board.
        /// </summary>
        private void AddCurrentTTLVoltageLevel(uint boardIndex, TreeNode parentTreeNode)
        {
            uint adqError;
            uint ttlVoltage;

            adqError = PELRERIO.Devices.Boards.AdqDriver.adqGetBoardTTLVoltage(boardIndex, out ttlVoltage);
            if(adqError == AdqNoError)
            {
                TreeNode ttlLevelTN = new TreeNode(string.Format("Current TTL voltage level: {0}", AdqCommon.GetTTLVoltageLevelText(ttlVoltage)));
                parentTreeNode.Nodes.Add(ttlLevelTN);
            }
            else
            {
                AddFunctionErrorTreeNode(parentTreeNode, "adqGetBoardTTLVoltage", adqError);
            }
        }

        /// <summary>
        /// Reads the board's PCI location. The bus, device and function numbers are added as three
        /// siblings under the node passed in, which is the bus-type line.
        /// </summary>
        private void AddBoardPCIInfo(uint boardIndex, TreeNode parentTreeNode)
        {
            PELRERIO.Devices.Boards.AdqDriver.ADQBoardPCIInfo pciInfo = 
                new PELRERIO.Devices.Boards.AdqDriver.ADQBoardPCIInfo(PciInfoVersion);

            uint adqError = PELRERIO.Devices.Boards.AdqDriver.adqGetBoardPCIInfo(boardIndex, ref pciInfo);
            if (adqError == AdqNoError)
            {
                TreeNode pciInfoTN = new TreeNode(string.Format("PCI-Bus number: {0}", pciInfo.BusNumber));
                parentTreeNode.Nodes.Add(pciInfoTN);

                pciInfoTN = new TreeNode(string.Format("PCI Device number: {0}", pciInfo.DeviceNumber));
                parentTreeNode.Nodes.Add(pciInfoTN);

                pciInfoTN = new TreeNode(string.Format("PCI Function number: {0}", pciInfo.FunctionNumber));
                parentTreeNode.Nodes.Add(pciInfoTN);
            }
            else
            {
                AddFunctionErrorTreeNode(parentTreeNode, "adqGetBoardPCIInfo", adqError);
            }
        }


        /// <summary>
        /// For each module, adds a "Module number: n" node, asks the driver for the module type,
        /// appends the type name to that title, and hands the node to the reader for that type. If
        /// adqGetModuleType fails, the title keeps only the number and the error is its only child;
        /// later modules are still read.
        /// </summary>
        private void GetModuleInfo(uint boardIndex, uint numberOfModules, TreeNode parentTreeNode)
        {
            for (uint moduleIndex = 0; moduleIndex < numberOfModules; moduleIndex++)
            {
                TreeNode moduleTN = new TreeNode(string.Format("Module number: {0}", moduleIndex));
                parentTreeNode.Nodes.Add(moduleTN);

                uint adqError, moduleType;

                adqError = PELRERIO.Devices.Boards.AdqDriver.adqGetModuleType(boardIndex, moduleIndex, out moduleType);
                if (adqError == AdqNoError)
                {
                    string modelTypeName = AdqCommon.GetModuleTypeName(moduleType);
                    // The type name is appended to the existing title, giving "Module number: 0 -
                    // " followed by the name.
                    moduleTN.Text += " - " + modelTypeName;

                    TreeNode moduleTypeTN = new TreeNode(string.Format("Module type: {0}", modelTypeName));
                    moduleTN.Nodes.Add(moduleTypeTN);

                    // Exact value comparisons. A type not listed falls through, and that module
                    // shows only its type line.
                    if (moduleType == ModuleTypeDIO)
                    {
                        GetDIOModuleInfo(boardIndex, moduleIndex, moduleTN);
                    }
                    else if (moduleType == ModuleTypeDO)
                    {
                        GetDOModuleInfo(boardIndex, moduleIndex, moduleTN);
                    }
                    else if (moduleType == ModuleTypeDI)
                    {
                        GetDIModuleInfo(boardIndex, moduleIndex, moduleTN);
                    }
                    else if (moduleType == ModuleTypeCNTR)
                    {
                        GetCounterModuleInfo(boardIndex, moduleIndex, moduleTN);
                    }
                    else if (moduleType == ModuleTypeIRQ)
                    {
                        GetExternalIrqInfo(boardIndex, moduleIndex, moduleTN);
                    }
                    else if (moduleType == ModuleTypeAI)
                    {
                        GetAIModuleInfo(boardIndex, moduleIndex, moduleTN);
                    }
                    else if (moduleType == ModuleTypeAO)
                    {
                        GetAOModuleInfo(boardIndex, moduleIndex, moduleTN);
                    }
                    else if (moduleType == ModuleTypeI2C)
                    {
                        GetI2CModuleInfo(boardIndex, moduleIndex, moduleTN);
                    }
                    else if (moduleType == ModuleTypePWM)
                    {
                        GetPWMModuleInfo(boardIndex, moduleIndex, moduleTN);
                    }
                    else if (moduleType == ModuleTypeFIN)
                    {
                        GetFINModuleInfo(boardIndex, moduleIndex, moduleTN);
                    }
                    else if (moduleType == ModuleTypeI2SO)
                    {
                        GetI2SOModuleInfo(boardIndex, moduleIndex, moduleTN);
                    }
                }
                else
                {
                    AddFunctionErrorTreeNode(moduleTN, "adqGetModuleType", adqError);
                }
            }
        }

        /// <summary>
        /// Reads a DIO module with one adqGetModuleInfo call. The call fills the general block by
        /// ref and the type-specific payload through an unmanaged buffer. The method then adds
        /// general info, port attributes, current direction, trigger info, maximum sample frequency
        /// and, for interrupt sources, interrupt info.
        /// </summary>
        private void GetDIOModuleInfo(uint boardIndex, uint moduleIndex, TreeNode parentTreeNode)
        {
            PELRERIO.Devices.Boards.AdqDriver.ADQGeneralModuleInfo adqGeneralModuleInfo = 
                new PELRERIO.Devices.Boards.AdqDriver.ADQGeneralModuleInfo(
                    GeneralModuleInfoVersion);

            PELRERIO.Devices.Boards.AdqDriver.ADQDIOModuleInfo adqDIOModuleInfo = 
                new PELRERIO.Devices.Boards.AdqDriver.ADQDIOModuleInfo(
                    DigitalModuleInfoVersion);

            // The buffer is sized from the payload's own Size field. StructureToPtr copies the
            // newly constructed structure into it, so the driver sees the values set by the
            // constructor. fDeleteOld is false because a freshly allocated buffer holds nothing to
            // release.
            IntPtr payloadPtr = Marshal.AllocHGlobal((int)adqDIOModuleInfo.Size);
            Marshal.StructureToPtr(adqDIOModuleInfo, payloadPtr, false);

            uint adqError, payloadInformationSize;
            // payloadInformationSize is an out value from the driver that this method never reads.
            adqError = PELRERIO.Devices.Boards.AdqDriver.adqGetModuleInfo(
                boardIndex, 
                moduleIndex,
                ref adqGeneralModuleInfo,
                adqDIOModuleInfo.Size,
                payloadPtr,
                out payloadInformationSize);

            // The buffer is copied back into the managed structure before the error check and
            // before freeing it, because reading it after FreeHGlobal would access released
            // memory. The copied fields are only used when the call succeeded.
            adqDIOModuleInfo = (PELRERIO.Devices.Boards.AdqDriver.ADQDIOModuleInfo)Marshal.PtrToStructure(
                payloadPtr, typeof(PELRERIO.Devices.Boards.AdqDriver.ADQDIOModuleInfo));
            Marshal.FreeHGlobal(payloadPtr);

            if (adqError == AdqNoError)
            {
                AddGeneralModuleInfo(parentTreeNode, ref adqGeneralModuleInfo);

                AddDigitalModuleCommonAttributes(parentTreeNode,
                    adqDIOModuleInfo.PortWidthBits, adqDIOModuleInfo.IsOptoIsolated, adqDIOModuleInfo.IsTTL);

                // The direction is read live from the driver, not taken from the payload.
                AddCurrentDioDirection(boardIndex, moduleIndex, parentTreeNode);

                AddHardwareTriggerInfo(boardIndex, moduleIndex, parentTreeNode);

                // Adds a line only when the module's clock type counts as clock-controlled.
                AddMaximumSampleFrequency(boardIndex, moduleIndex, adqGeneralModuleInfo.ClockType, parentTreeNode);

                if (adqGeneralModuleInfo.IsIRQSource)
                {
                    AddInterruptInfo(boardIndex, moduleIndex, parentTreeNode);
                }
            }
            else
            {
                AddFunctionErrorTreeNode(parentTreeNode, "adqGetModuleInfo", adqError);
            }
        }


        /// <summary>
        /// Reads the module's current direction and shows it through GetDioDirectionText. A failed
        /// read becomes an error node under the module.
        /// </summary>
        private void AddCurrentDioDirection(uint boardIndex, uint moduleIndex, TreeNode parentTreeNode)
        {
            uint adqError;
            uint direction;

            adqError = PELRERIO.Devices.Boards.AdqDriver.adqDIOGetDirection(boardIndex, moduleIndex, out direction);
            if (adqError == AdqNoError)
            {
                TreeNode ttlLevelTN = new TreeNode(string.Format("Current DIO direction: {0}", 
                    AdqCommon.GetDioDirectionText(direction)));
                parentTreeNode.Nodes.Add(ttlLevelTN);
            }
            else
            {
                AddFunctionErrorTreeNode(parentTreeNode, "adqDIOGetDirection", adqError);
            }
        }

 
        /// <summary>
        /// Reads a DO module using the same buffer steps as the DIO reader. It shows no current
        /// direction and no maximum sample frequency, only general info, port attributes, trigger
        /// info and interrupt info.
        /// </summary>
        private void GetDOModuleInfo(uint boardIndex, uint moduleIndex, TreeNode parentTreeNode)
        {
            PELRERIO.Devices.Boards.AdqDriver.ADQGeneralModuleInfo adqGeneralModuleInfo =
                new PELRERIO.Devices.Boards.AdqDriver.ADQGeneralModuleInfo(
                    GeneralModuleInfoVersion);

            PELRERIO.Devices.Boards.AdqDriver.ADQDOModuleInfo adqDOModuleInfo =
                new PELRERIO.Devices.Boards.AdqDriver.ADQDOModuleInfo(
                    DigitalModuleInfoVersion);

            IntPtr payloadPtr = Marshal.AllocHGlobal((int)adqDOModuleInfo.Size);
            Marshal.StructureToPtr(adqDOModuleInfo, payloadPtr, false);

            uint adqError, payloadInformationSize;
            adqError = PELRERIO.Devices.Boards.AdqDriver.adqGetModuleInfo(
                boardIndex,
                moduleIndex,
                ref adqGeneralModuleInfo,
                adqDOModuleInfo.Size,
                payloadPtr,
                out payloadInformationSize);

            // Copied back before freeing, as in the DIO reader.
            adqDOModuleInfo = (PELRERIO.Devices.Boards.AdqDriver.ADQDOModuleInfo)Marshal.PtrToStructure(
                payloadPtr, typeof(PELRERIO.Devices.Boards.AdqDriver.ADQDOModuleInfo));
            Marshal.FreeHGlobal(payloadPtr);

            if (adqError == AdqNoError)
            {
                AddGeneralModuleInfo(parentTreeNode, ref adqGeneralModuleInfo);

                AddDigitalModuleCommonAttributes(parentTreeNode,
                    adqDOModuleInfo.PortWidthBits, adqDOModuleInfo.IsOptoIsolated, adqDOModuleInfo.IsTTL);

                AddHardwareTriggerInfo(boardIndex, moduleIndex, parentTreeNode);

                if (adqGeneralModuleInfo.IsIRQSource)
                {
                    AddInterruptInfo(boardIndex, moduleIndex, parentTreeNode);
                }
            }
            else
            {
                AddFunctionErrorTreeNode(parentTreeNode, "adqGetModuleInfo", adqError);
            }
        }

        /// <summary>
        /// Reads a DI module with its own payload type and DIModuleInfoVersion. Beyond the digital
        /// port attributes, it lists the filter count, each filter time, the current filter,
        /// trigger info, maximum sample frequency and interrupt info.
        /// </summary>
        private void GetDIModuleInfo(uint boardIndex, uint moduleIndex, TreeNode parentTreeNode)
        {
            PELRERIO.Devices.Boards.AdqDriver.ADQGeneralModuleInfo adqGeneralModuleInfo =
                new PELRERIO.Devices.Boards.AdqDriver.ADQGeneralModuleInfo(
                    GeneralModuleInfoVersion);

            PELRERIO.Devices.Boards.AdqDriver.ADQDIModuleInfo adqDIModuleInfo =
                new PELRERIO.Devices.Boards.AdqDriver.ADQDIModuleInfo(
                    DIModuleInfoVersion);

            IntPtr payloadPtr = Marshal.AllocHGlobal((int)adqDIModuleInfo.Size);
            Marshal.StructureToPtr(adqDIModuleInfo, payloadPtr, false);

            uint adqError, payloadInformationSize;
            adqError = PELRERIO.Devices.Boards.AdqDriver.adqGetModuleInfo(
                boardIndex,
                moduleIndex,
                ref adqGeneralModuleInfo,
                adqDIModuleInfo.Size,
                payloadPtr,
                out payloadInformationSize);

            // Copied back before freeing, as in the DIO reader; the filter fields used below come
            // from this copy.
            adqDIModuleInfo = (PELRERIO.Devices.Boards.AdqDriver.ADQDIModuleInfo)Marshal.PtrToStructure(
                payloadPtr, typeof(PELRERIO.Devices.Boards.AdqDriver.ADQDIModuleInfo));
            Marshal.FreeHGlobal(payloadPtr);

            if (adqError == AdqNoError)
            {
                AddGeneralModuleInfo(parentTreeNode, ref adqGeneralModuleInfo);

                AddDigitalModuleCommonAttributes(parentTreeNode,
                    adqDIModuleInfo.PortWidthBits, adqDIModuleInfo.IsOptoIsolated, adqDIModuleInfo.IsTTL);

                TreeNode moduleAttTN = new TreeNode(string.Format("Number of digital filters: {0}", adqDIModuleInfo.NumberOfFilters));
                parentTreeNode.Nodes.Add(moduleAttTN);

                // With no filters, both the filter list and the current-filter query are skipped,
                // but the count line still shows 0.
                if(adqDIModuleInfo.NumberOfFilters > 0)
                {
                    AddDigitalFilters(parentTreeNode, ref adqDIModuleInfo);
                    AddCurrentDigitalFilter(boardIndex, moduleIndex, parentTreeNode);
                }

                AddHardwareTriggerInfo(boardIndex, moduleIndex, parentTreeNode);

                AddMaximumSampleFrequency(boardIndex, moduleIndex, adqGeneralModuleInfo.ClockType, parentTreeNode);

                if (adqGeneralModuleInfo.IsIRQSource)
                {
                    AddInterruptInfo(boardIndex, moduleIndex, parentTreeNode);
                }
            }
            else
            {
                AddFunctionErrorTreeNode(parentTreeNode, "adqGetModuleInfo", adqError);
            }
        }

        /// <summary>
        /// Three lines shared by the DI, DO and DIO readers. The two booleans print as True or
        /// False through string.Format.
        /// </summary>
        private void AddDigitalModuleCommonAttributes(TreeNode parentTreeNode, uint portWidthBits, 
            bool isOptoIsolated, bool isTTL)
        {
            TreeNode moduleAttTN = new TreeNode(string.Format("Port width: {0} Bit", portWidthBits));
            parentTreeNode.Nodes.Add(moduleAttTN);

            moduleAttTN = new TreeNode(string.Format("Is optoisolated: {0}", isOptoIsolated));
            parentTreeNode.Nodes.Add(moduleAttTN);

            moduleAttTN = new TreeNode(string.Format("Is TTL: {0}", isTTL));
            parentTreeNode.Nodes.Add(moduleAttTN);

        }

        /// <summary>
        /// Adds one line per filter index from 0 to NumberOfFilters − 1, converted from picoseconds
        /// to seconds. For example, a value of 2,000,000 ps becomes 2e-6 before FormatDoubleValue
        /// adds the "s" unit.
        /// </summary>
        private void AddDigitalFilters(TreeNode parentTreeNode, 
            ref PELRERIO.Devices.Boards.AdqDriver.ADQDIModuleInfo diModuleInfo)
        {
            TreeNode filterTN = new TreeNode("Digital filters");
            parentTreeNode.Nodes.Add(filterTN);

            for (uint index = 0; index < diModuleInfo.NumberOfFilters;  index++)
            {
                TreeNode filterValueTN = new TreeNode(string.Format("Digital filter {0}: {1}", 
                    index, AdqCommon.FormatDoubleValue(diModuleInfo.FilterTimePicoseconds[index] / _picoSecondsPerSecond, "s")));
                filterTN.Nodes.Add(filterValueTN);
            }

        }

        /// <summary>
        /// The ulong picosecond value is divided by the double constant, giving seconds as a double
        /// for FormatDoubleValue.
        /// </summary>
        private void AddCurrentDigitalFilter(uint boardIndex ,uint moduleIndex, TreeNode parentTreeNode)
        {
            uint adqError;
            ulong currentFilter;

            adqError = PELRERIO.Devices.Boards.AdqDriver.adqDIOGetFilterPicoseconds(boardIndex, moduleIndex, out currentFilter);
            if (adqError == AdqNoError)
            {
                TreeNode filterValueTN = new TreeNode(string.Format("Current filter value: {0}",
                    AdqCommon.FormatDoubleValue(currentFilter / _picoSecondsPerSecond, "s")));
                parentTreeNode.Nodes.Add(filterValueTN);
            }
            else
            {
                AddFunctionErrorTreeNode(parentTreeNode, "adqDIOGetFilterPicoseconds", adqError);
            }
        }

        /// <summary>
        /// Adds the description, the clock type, the four clock lines (only for clock-controlled
        /// modules) and the interrupt-source flag. Every module reader calls this method, so a
        /// change here shows up under every module type.
        /// </summary>
        private void AddGeneralModuleInfo(TreeNode parentTreeNode, 
            ref PELRERIO.Devices.Boards.AdqDriver.ADQGeneralModuleInfo adqGeneralModuleInfo)
        {
            TreeNode moduleGeneralTN = new TreeNode(string.Format("Description: {0}", adqGeneralModuleInfo.ModuleDescription));
            parentTreeNode.Nodes.Add(moduleGeneralTN);

            moduleGeneralTN = new TreeNode(string.Format("Clock type: {0}", AdqCommon.GetClockType(adqGeneralModuleInfo.ClockType))); 
            parentTreeNode.Nodes.Add(moduleGeneralTN);

            if (IsClockControlledModule(adqGeneralModuleInfo.ClockType))
            {
                moduleGeneralTN = new TreeNode(string.Format("Clock base frequency: {0}", 
                    AdqCommon.FormatDoubleValue(adqGeneralModuleInfo.ClockBaseFrequencyHz, "Hz")));
                parentTreeNode.Nodes.Add(moduleGeneralTN);

                moduleGeneralTN = new TreeNode(string.Format("Clock minimum divider: {0}", adqGeneralModuleInfo.ClockMinimumDivider));
                parentTreeNode.Nodes.Add(moduleGeneralTN);

                // The maximum frequency here is computed, not queried: a base of 40,000,000 Hz
                // with a minimum divider of 4 gives 10,000,000 Hz. The sample-frequency lines
                // elsewhere come from a separate driver call.
                moduleGeneralTN = new TreeNode(string.Format("Maximum frequency: {0}",
                    AdqCommon.FormatDoubleValue(
                        adqGeneralModuleInfo.ClockBaseFrequencyHz / adqGeneralModuleInfo.ClockMinimumDivider, "Hz")));
                parentTreeNode.Nodes.Add(moduleGeneralTN);

                moduleGeneralTN = new TreeNode(string.Format("Internal data buffer size: {0} values", adqGeneralModuleInfo.InternalDataBufferSizeValues));
                parentTreeNode.Nodes.Add(moduleGeneralTN);
            }

            moduleGeneralTN = new TreeNode(string.Format("Is interrupt source: {0}", adqGeneralModuleInfo.IsIRQSource));
            parentTreeNode.Nodes.Add(moduleGeneralTN);
        }


        /// <summary>
        /// Reads interrupt capabilities into an "Interrupt info" subtree. Most readers call this
        /// only when the general block reports IsIRQSource, while the IRQ-module reader always
        /// calls it. The last three fields are shown as 8-digit hex values, not as yes or no.
        /// </summary>
        private void AddInterruptInfo(uint boardIndex, uint moduleIndex, TreeNode parentNode)
        {
            PELRERIO.Devices.Boards.AdqDriver.ADQIRQInfo adqIrqInfo =
                new PELRERIO.Devices.Boards.AdqDriver.ADQIRQInfo(
                    IrqInfoVersion);

            uint adqError = PELRERIO.Devices.Boards.AdqDriver.adqGetIRQInfo(boardIndex, moduleIndex, ref adqIrqInfo);

            if (adqError == AdqNoError)
            {
                TreeNode irqTN = new TreeNode("Interrupt info");
                parentNode.Nodes.Add(irqTN);

                TreeNode irqInfoTN = new TreeNode(string.Format("Description: {0}", adqIrqInfo.IRQDescription));
                irqTN.Nodes.Add(irqInfoTN);

                irqInfoTN = new TreeNode(string.Format("Supports bit change: {0}", adqIrqInfo.SupportsBitChange));
                irqTN.Nodes.Add(irqInfoTN);

                irqInfoTN = new TreeNode(string.Format("Supports bit pattern compare: {0}", adqIrqInfo.SupportsBitPatternCompare));
                irqTN.Nodes.Add(irqInfoTN);

                irqInfoTN = new TreeNode(string.Format("Port status error: 0x{0:X8}", adqIrqInfo.SupportsPortStatusError));
                irqTN.Nodes.Add(irqInfoTN);

                irqInfoTN = new TreeNode(string.Format("Fault recovery: 0x{0:X8}", adqIrqInfo.SupportsFaultRecovery));
                irqTN.Nodes.Add(irqInfoTN);

                irqInfoTN = new TreeNode(string.Format("External interrupt: 0x{0:X8}", adqIrqInfo.SupportsExternal));
                irqTN.Nodes.Add(irqInfoTN);
            }
            else
            {
                AddFunctionErrorTreeNode(parentNode, "adqGetIRQInfo", adqError);
            }
        }

        /// <summary>
        /// Reads a counter module using the same buffer steps as the DIO reader. It adds the
        /// counter type and width, then interrupt info before trigger info (the reverse of the
        /// digital readers), then maximum sample frequency and clock sources.
        /// </summary>
        private void GetCounterModuleInfo(uint boardIndex, uint moduleIndex, TreeNode parentTreeNode)
        {
            PELRERIO.Devices.Boards.AdqDriver.ADQGeneralModuleInfo adqGeneralModuleInfo =
                new PELRERIO.Devices.Boards.AdqDriver.ADQGeneralModuleInfo(
                    GeneralModuleInfoVersion);

            PELRERIO.Devices.Boards.AdqDriver.ADQCNTRModuleInfo adqCntrModuleInfo =
                new PELRERIO.Devices.Boards.AdqDriver.ADQCNTRModuleInfo(
                    CounterModuleInfoVersion);

            IntPtr payloadPtr = Marshal.AllocHGlobal((int)adqCntrModuleInfo.Size);
            Marshal.StructureToPtr(adqCntrModuleInfo, payloadPtr, false);

            uint adqError, payloadInformationSize;
            adqError = PELRERIO.Devices.Boards.AdqDriver.adqGetModuleInfo(
                boardIndex,
                moduleIndex,
                ref adqGeneralModuleInfo,
                adqCntrModuleInfo.Size,
                payloadPtr,
                out payloadInformationSize);

            // Copied back before freeing; CounterType, WidthBits and ClockSources below are read
            // from this copy.
            adqCntrModuleInfo = (PELRERIO.Devices.Boards.AdqDriver.ADQCNTRModuleInfo)Marshal.PtrToStructure(
                payloadPtr, typeof(PELRERIO.Devices.Boards.AdqDriver.ADQCNTRModuleInfo));
            Marshal.FreeHGlobal(payloadPtr);

            if (adqError == AdqNoError)
            {
                AddGeneralModuleInfo(parentTreeNode, ref adqGeneralModuleInfo);

                TreeNode currentTN = new TreeNode(string.Format("Counter type: {0}", AdqCommon.GetCounterTypeName(adqCntrModuleInfo.CounterType)));
                parentTreeNode.Nodes.Add(currentTN);

                // Argument {1} appears twice, once in decimal and once in hex. A width of 16 gives
                // "max. start value: 65535, hex 0xFFFF".
                currentTN = new TreeNode(string.Format("Counter width: {0} Bit, max. start value: {1}, hex 0x{1:X}", 
                    adqCntrModuleInfo.WidthBits, 
                    GetCounterMaxStartValue(adqCntrModuleInfo.WidthBits)));
                parentTreeNode.Nodes.Add(currentTN);

                if (adqGeneralModuleInfo.IsIRQSource)
                {
                    AddInterruptInfo(boardIndex, moduleIndex, parentTreeNode);
                }

                AddHardwareTriggerInfo(boardIndex, moduleIndex, parentTreeNode);

                AddMaximumSampleFrequency(boardIndex, moduleIndex, adqGeneralModuleInfo.ClockType, parentTreeNode);

                AddCounterClockSources(parentTreeNode, adqCntrModuleInfo.ClockSources);

            }
            else
            {
                AddFunctionErrorTreeNode(parentTreeNode, "adqGetModuleInfo", adqError);
            }
        }

        /// <summary>
        /// The shift is done on a 64-bit long, so a width of 32 yields 4,294,967,295 (0xFFFFFFFF).
        /// A 32-bit int shift by 32 would use a shift count of 0 and give 0. A width of 16 gives
        /// 65,535, and a width of 0 gives 0.
        /// </summary>
        private uint GetCounterMaxStartValue(uint widthBits)
        {
            return (uint)((1L << (int)widthBits) - 1L);
        }

        /// <summary>
        /// Asks the driver for the maximum sample frequency with 1 as the third argument.
        /// AddAiMaximumSampleFrequencyList steps through that same argument as a channel count, so
        /// this is the single-channel value. Modules that are not clock-controlled get no line.
        /// </summary>
        private void AddMaximumSampleFrequency(uint boardIndex, uint moduleIndex, uint clockType, TreeNode parentTreeNode)
        {
            if (!IsClockControlledModule(clockType))
            {
                return;
            }

            uint adqError;
            double maxSampleFrequency;

            adqError = PELRERIO.Devices.Boards.AdqDriver.adqGetMaximumSampleFrequency(boardIndex, moduleIndex, 1, out maxSampleFrequency);
            if (adqError == AdqNoError)
            {
                TreeNode maxSampleFreqTN = new TreeNode(string.Format("Maximum sample frequency: {0}",
                    AdqCommon.FormatDoubleValue(maxSampleFrequency, "Hz")));
                parentTreeNode.Nodes.Add(maxSampleFreqTN);
            }
            else
            {
                AddFunctionErrorTreeNode(parentTreeNode, "adqGetMaximumSampleFrequency", adqError);
            }
        }

        /// <summary>
        /// Returns true for an internal-master or follow-board clock. Every other clock type,
        /// including unknown values, counts as not clock-controlled. The non-short-circuit | on two
        /// plain comparisons gives the same result as ||.
        /// </summary>
        private bool IsClockControlledModule(uint clockType)
        {
            return clockType == ClockInternalFollowBoard |
                   clockType == ClockInternalMaster;
        }

        /// <summary>
        /// Always adds the heading but lists only the matching sources, so a counter reporting none
        /// shows an empty "Counter clock sources" node.
        /// </summary>
        private void AddCounterClockSources(TreeNode parentTreeNode, uint clockSources)
        {
            TreeNode clockSourceTN = new TreeNode("Counter clock sources");
            parentTreeNode.Nodes.Add(clockSourceTN);

            AddCounterClockSourceTreeNode(clockSourceTN, clockSources, CounterClockSourcePM);
            AddCounterClockSourceTreeNode(clockSourceTN, clockSources, CounterClockSourceSystemClock);
            AddCounterClockSourceTreeNode(clockSourceTN, clockSources, CounterClockSourceClockBus);
        }

        /// <summary>
        /// Example: with sources 0x50005, the PM and clock-bus names are added, but the system
        /// clock is not, because 0x50005 &amp; 0x50002 is 0x50000.
        /// </summary>
        private void AddCounterClockSourceTreeNode(TreeNode parentTreeNode, uint clockSources, uint clockSourceConstant)
        {
            if ((clockSources & clockSourceConstant) == clockSourceConstant)
            {
                TreeNode clockTN = new TreeNode(AdqCommon.GetCounterClockSourceName(clockSourceConstant));
                parentTreeNode.Nodes.Add(clockTN);
            }
        }


        /// <summary>
        /// IRQ modules carry no payload here, so a size of 0 and IntPtr.Zero are passed and only
        /// the general block is filled. Interrupt info is added without checking IsIRQSource.
        /// </summary>
        private void GetExternalIrqInfo(uint boardIndex, uint moduleIndex, TreeNode parentTreeNode)
        {
            PELRERIO.Devices.Boards.AdqDriver.ADQGeneralModuleInfo adqGeneralModuleInfo =
                new PELRERIO.Devices.Boards.AdqDriver.ADQGeneralModuleInfo(
                    GeneralModuleInfoVersion);

            uint adqError, payloadInformationSize;

            adqError = PELRERIO.Devices.Boards.AdqDriver.adqGetModuleInfo(
                boardIndex,
                moduleIndex,
                ref adqGeneralModuleInfo,
                0,
                IntPtr.Zero,
                out payloadInformationSize);

            if (adqError == AdqNoError)
            {
                AddGeneralModuleInfo(parentTreeNode, ref adqGeneralModuleInfo);

                AddHardwareTriggerInfo(boardIndex, moduleIndex, parentTreeNode);

                AddInterruptInfo(boardIndex, moduleIndex, parentTreeNode);
            }
            else
            {
                AddFunctionErrorTreeNode(parentTreeNode, "adqGetModuleInfo", adqError);
            }
        }


        /// <summary>
        /// Reads an analog-input module using the same buffer steps as the DIO reader. It adds
        /// general and interrupt info, the shared-rate flag, the channel count with each channel's
        /// current range, the selected calibration, trigger info, the per-channel-count sample
        /// frequencies and the range table.
        /// </summary>
        private void GetAIModuleInfo(uint boardIndex, uint moduleIndex, TreeNode parentTreeNode)
        {
            PELRERIO.Devices.Boards.AdqDriver.ADQGeneralModuleInfo adqGeneralModuleInfo =
                new PELRERIO.Devices.Boards.AdqDriver.ADQGeneralModuleInfo(
                    GeneralModuleInfoVersion);

            PELRERIO.Devices.Boards.AdqDriver.ADQAIModuleInfo adqAiModuleInfo =
                new PELRERIO.Devices.Boards.AdqDriver.ADQAIModuleInfo(
                    AIModuleInfoVersion);

            IntPtr payloadPtr = Marshal.AllocHGlobal((int)adqAiModuleInfo.Size);
            Marshal.StructureToPtr(adqAiModuleInfo, payloadPtr, false);

            uint adqError, payloadInformationSize;
            adqError = PELRERIO.Devices.Boards.AdqDriver.adqGetModuleInfo(
                boardIndex, 
                moduleIndex,
                ref adqGeneralModuleInfo,
                adqAiModuleInfo.Size,
                payloadPtr,
                out payloadInformationSize);

            // Copied back before freeing; Ranges, NumberOfRanges and the channel fields below come
            // from this copy.
            adqAiModuleInfo = (PELRERIO.Devices.Boards.AdqDriver.ADQAIModuleInfo)Marshal.PtrToStructure(
                payloadPtr, typeof(PELRERIO.Devices.Boards.AdqDriver.ADQAIModuleInfo));
            Marshal.FreeHGlobal(payloadPtr);

            if (adqError == AdqNoError)
            {
                AddGeneralModuleInfo(parentTreeNode, ref adqGeneralModuleInfo);

                if(adqGeneralModuleInfo.IsIRQSource)
                {
                    AddInterruptInfo(boardIndex, moduleIndex, parentTreeNode);
                }

                // Shown as Yes or No rather than the True or False that string.Format gives for
                // booleans.
                TreeNode currentTN = new TreeNode(string.Format("Shared data rate: {0}",  
                    (adqAiModuleInfo.SharedDataRate ? "Yes" : "No")));
                parentTreeNode.Nodes.Add(currentTN);

                currentTN = new TreeNode(string.Format("Number of channels: {0}", adqAiModuleInfo.NumberOfChannels));
                parentTreeNode.Nodes.Add(currentTN);

                // The current ranges are attached under the "Number of channels" node, not
                // directly under the module.
                AddCurrentHardwareRange(boardIndex, moduleIndex, adqAiModuleInfo.NumberOfChannels, currentTN);

                AddSelectedCalibration(boardIndex, moduleIndex, parentTreeNode);

                AddHardwareTriggerInfo(boardIndex, moduleIndex, parentTreeNode);

                // Built only for clock-controlled modules. It reports the maximum frequency when
                // 1, 2, … up to NumberOfChannels channels are sampled.
                AddAiMaximumSampleFrequencyList(boardIndex, moduleIndex, adqAiModuleInfo.NumberOfChannels, adqGeneralModuleInfo.ClockType, parentTreeNode);

                // When the driver reports range info per channel, only a notice line is shown and
                // the shared Ranges array is not read.
                if (adqAiModuleInfo.RangeInfoPerChannel)
                {
                    currentTN = new TreeNode("Variable ranges per channel encountered; Please use a newer version of this program.");
                    parentTreeNode.Nodes.Add(currentTN);
                }
                else
                {
                    AddAiRangesInfo(parentTreeNode, ref adqAiModuleInfo);
                }
            }
            else
                AddFunctionErrorTreeNode(parentTreeNode, "adqGetModuleInfo", adqError);
        }

        /// <summary>
        /// Shows which calibration the analog module currently uses, through GetCalibrationText.
        /// The analog-input and analog-output readers both call it.
        /// </summary>
        private void AddSelectedCalibration(uint boardIndex, uint moduleIndex, 
            TreeNode parentTreeNode)
        {
            uint calibration;

            uint adqError;

            adqError = PELRERIO.Devices.Boards.AdqDriver.adqAnalogGetSelectedCalibration(
                boardIndex, moduleIndex, out calibration);

            if (adqError == AdqNoError)
            {
                TreeNode moduleTN = new TreeNode(string.Format("Selected calibration: {0}", AdqCommon.GetCalibrationText(calibration)));
                parentTreeNode.Nodes.Add(moduleTN);
            }
            else
            {
                AddFunctionErrorTreeNode(parentTreeNode, "adqAnalogGetSelectedCalibration", adqError);
            }

        }

        /// <summary>
        /// Reads trigger capabilities into a "Hardware trigger info" subtree. When both source
        /// masks are zero and channel lists per trigger are unsupported, a single "No hardware
        /// trigger supported" line replaces the details. When the call fails, no node is added.
        /// </summary>
        private void AddHardwareTriggerInfo(uint boardIndex, uint moduleIndex,
            TreeNode parentTreeNode)
        {
            PELRERIO.Devices.Boards.AdqDriver.ADQHWTriggerInfo adqHWTriggerInfo =
                new PELRERIO.Devices.Boards.AdqDriver.ADQHWTriggerInfo(
                    HWTriggerInfoVersion);

            uint adqError = PELRERIO.Devices.Boards.AdqDriver.adqGetHWTriggerInfo(
                boardIndex, moduleIndex, ref adqHWTriggerInfo);

            if (adqError == AdqNoError)
            {
                TreeNode infoTN = new TreeNode("Hardware trigger info");
                parentTreeNode.Nodes.Add(infoTN);

                if (adqHWTriggerInfo.HWTriggerStartSource == 0 && adqHWTriggerInfo.HWTriggerStopSource == 0 && !adqHWTriggerInfo.SupportsChannelListPerTrigger)
                {
                    TreeNode noSupportTN = new TreeNode("No hardware trigger supported");
                    infoTN.Nodes.Add(noSupportTN);
                    return;
                }

                // The source values are shown as raw 8-digit hex masks; no name mapping is applied
                // to them.
                TreeNode attributeTN = new TreeNode(string.Format("Hardware trigger start source: 0x{0:X8}", adqHWTriggerInfo.HWTriggerStartSource));
                infoTN.Nodes.Add(attributeTN);

                attributeTN = new TreeNode(string.Format("Hardware trigger stop source: 0x{0:X8}", adqHWTriggerInfo.HWTriggerStopSource));
                infoTN.Nodes.Add(attributeTN);

                attributeTN = new TreeNode(string.Format("Supports channel list per trigger: {0}", 
                    (adqHWTriggerInfo.SupportsChannelListPerTrigger ? "Yes" : "No")));
                infoTN.Nodes.Add(attributeTN);
            }
        }

        /// <summary>
        /// Channel counts start at 1, and each count gets its own line, such as "1 channel: …" and
        /// "2 channels: …". A failed count adds an error node inside the list, and the loop
        /// continues with the next count.
        /// </summary>
        private void AddAiMaximumSampleFrequencyList(uint boardIndex, uint moduleIndex, uint numberOfChannels, uint clockType, 
            TreeNode parentTreeNode)
        {
            if(!IsClockControlledModule(clockType))
            {
                return;
            }

            TreeNode freqQuotaTN = new TreeNode("Maximum sample frequencies");
            parentTreeNode.Nodes.Add(freqQuotaTN);

            for (uint channel = 1; channel <= numberOfChannels; channel++)
            {
                uint adqError;
                double maxSampleFrequency;

                adqError = PELRERIO.Devices.Boards.AdqDriver.adqGetMaximumSampleFrequency(boardIndex, moduleIndex, channel, out maxSampleFrequency);
                if (adqError == AdqNoError)
                {
                    string channelStr = (channel == 1 ? "channel" : "channels");

                    TreeNode maxSampleFreqTN = new TreeNode(string.Format("{0} {1}: {2}", channel, channelStr,
                        AdqCommon.FormatDoubleValue(maxSampleFrequency, "Hz")));
                    freqQuotaTN.Nodes.Add(maxSampleFreqTN);
                }
                else
                {
                    AddFunctionErrorTreeNode(freqQuotaTN, "adqGetMaximumSampleFrequency", adqError);
                }
            }
        }

        /// <summary>
        /// Adds one "Range n" subtree for each entry of the payload's Ranges array, indices 0 to
        /// NumberOfRanges − 1. The subtrees sit directly under the module, after the count line.
        /// </summary>
        private void AddAiRangesInfo(TreeNode parentTreeNode,
            ref PELRERIO.Devices.Boards.AdqDriver.ADQAIModuleInfo adqAiModuleInfo)
        {
            TreeNode moduleAttTN = new TreeNode(string.Format("Number of Ranges: {0}", adqAiModuleInfo.NumberOfRanges));
            parentTreeNode.Nodes.Add(moduleAttTN);

            for (int index = 0; index < adqAiModuleInfo.NumberOfRanges; index++)
            {
                PELRERIO.Devices.Boards.AdqDriver.ADQAIRange aiRange = adqAiModuleInfo.Ranges[index];
                AddRangeInfo(parentTreeNode, index,
                    aiRange.DigitalMin, aiRange.DigitalMax,
                    aiRange.PhysicalUnit, aiRange.PhysicalMin, aiRange.PhysicalMax);
            }
        }

        /// <summary>
        /// Channels are 0-based here, unlike the 1-based channel counts in the frequency list. The
        /// loop stops at the first failure: the unsupported code stops it silently, and any other
        /// code adds one error node and stops it, so later channels are not queried.
        /// </summary>
        private void AddCurrentHardwareRange(uint boardIndex,uint moduleIndex, uint numberOfChannels, TreeNode parentTreeNode)
        {
            for (uint channel = 0; channel < numberOfChannels; channel++)
            {
                uint adqError;
                uint rangeIndex;

                adqError = PELRERIO.Devices.Boards.AdqDriver.adqAIGetChannelHardwareRange(boardIndex, moduleIndex, channel, out rangeIndex);
                if (adqError == AdqNoError)
                {
                    TreeNode valueTN = new TreeNode(string.Format("Channel {0} current range: {1}", channel, rangeIndex));
                    parentTreeNode.Nodes.Add(valueTN);
                }
                else
                {
                    if (IsErrorUnsuppored(adqError))
                    {
                        break;
                    }

                    AddFunctionErrorTreeNode(parentTreeNode, "adqAIGetChannelHardwareRange", adqError);
                    break;
                }
            }
        }

        /// <summary>
        /// True only for AdqErrorUnsupported; every other non-zero code is treated as a real error
        /// by the caller.
        /// </summary>
        private bool IsErrorUnsuppored(uint adqError)
        {
            return adqError == AdqErrorUnsupported;
        }

        /// <summary>
        /// Reads an analog-output module using the same buffer steps as the DIO reader. It adds
        /// general info, the selected calibration, interrupt info, trigger info and the output
        /// ranges, but no sample-frequency lines.
        /// </summary>
        private void GetAOModuleInfo(uint boardIndex, uint moduleIndex, TreeNode parentTreeNode)
        {
            PELRERIO.Devices.Boards.AdqDriver.ADQGeneralModuleInfo adqGeneralModuleInfo =
                new PELRERIO.Devices.Boards.AdqDriver.ADQGeneralModuleInfo(
                    GeneralModuleInfoVersion);

            PELRERIO.Devices.Boards.AdqDriver.ADQAOModuleInfo adqAoModuleInfo =
                new PELRERIO.Devices.Boards.AdqDriver.ADQAOModuleInfo(
                    AOModuleInfoVersion);

            IntPtr payloadPtr = Marshal.AllocHGlobal((int)adqAoModuleInfo.Size);
            Marshal.StructureToPtr(adqAoModuleInfo, payloadPtr, false);

            uint adqError, payloadInformationSize;
            adqError = PELRERIO.Devices.Boards.AdqDriver.adqGetModuleInfo(
                boardIndex,
                moduleIndex,
                ref adqGeneralModuleInfo,
                adqAoModuleInfo.Size,
                payloadPtr,
                out payloadInformationSize);

            // Copied back before freeing; the range table used by AddAoRangesInfo comes from this
            // copy.
            adqAoModuleInfo = (PELRERIO.Devices.Boards.AdqDriver.ADQAOModuleInfo)Marshal.PtrToStructure(
                payloadPtr, typeof(PELRERIO.Devices.Boards.AdqDriver.ADQAOModuleInfo));
            Marshal.FreeHGlobal(payloadPtr);

            if (adqError == AdqNoError)
            {
                AddGeneralModuleInfo(parentTreeNode, ref adqGeneralModuleInfo);

                AddSelectedCalibration(boardIndex, moduleIndex, parentTreeNode);

                if (adqGeneralModuleInfo.IsIRQSource)
                {
                    AddInterruptInfo(boardIndex, moduleIndex, parentTreeNode);
                }

                AddHardwareTriggerInfo(boardIndex, moduleIndex, parentTreeNode);

                AddAoRangesInfo(parentTreeNode, ref adqAoModuleInfo);
            }
            else
                AddFunctionErrorTreeNode(parentTreeNode, "adqGetModuleInfo", adqError);
        }

        /// <summary>
        /// Works like AddAiRangesInfo for the output payload: one "Range n" subtree per entry,
        /// indices 0 to NumberOfRanges − 1, placed under the module after the count line.
        /// </summary>
        private void AddAoRangesInfo(TreeNode parentTreeNode,
            ref PELRERIO.Devices.Boards.AdqDriver.ADQAOModuleInfo adqAoModuleInfo)
        {
            TreeNode aoRangesTN = new TreeNode(string.Format("Number of ranges: {0}", adqAoModuleInfo.NumberOfRanges));
            parentTreeNode.Nodes.Add(aoRangesTN);

            for (int index = 0; index < adqAoModuleInfo.NumberOfRanges; index++)
            {
                PELRERIO.Devices.Boards.AdqDriver.ADQAORange aoRange = adqAoModuleInfo.Ranges[index];
                AddRangeInfo(parentTreeNode, index, 
                    aoRange.DigitalMin, aoRange.DigitalMax,
                    aoRange.PhysicalUnit, aoRange.PhysicalMin, aoRange.PhysicalMax);
            }
        }

        /// <summary>
        /// Builds one range subtree: the unit name, the physical span, the digital span in decimal
        /// and hex, and the derived resolution. It is static because it uses only its arguments and
        /// AdqCommon.
        /// </summary>
        private static void AddRangeInfo(TreeNode parentTreeNode, int rangeIndex, uint digitalMin, uint digitalMax,
            uint physicalUnit, double physicalMin, double physicalMax)
        {
            TreeNode chanelTN = new TreeNode(string.Format("Range {0}", rangeIndex));
            parentTreeNode.Nodes.Add(chanelTN);

            string physicalUnitStr = AdqCommon.GetPhysicalUnitName(physicalUnit);
            TreeNode chanelAttributesTN = new TreeNode(string.Format("Physical unit: {0}", physicalUnitStr));
            chanelTN.Nodes.Add(chanelAttributesTN);

            // The physical minimum keeps up to six decimals and the maximum up to seven; '#' drops
            // trailing zeros, so 10.0 prints as 10.
            chanelAttributesTN = new TreeNode(string.Format("Physical range: {0:0.######} ... {1:0.#######} {2}", 
                physicalMin, physicalMax, physicalUnitStr));
            chanelTN.Nodes.Add(chanelAttributesTN);

            // Arguments {0} and {1} are reused for the hex part: 0 and 65535 give "0 ... 65535,
            // hex 0x0 ... 0xFFFF".
            chanelAttributesTN = new TreeNode(string.Format("Digital range: {0} ... {1}, hex 0x{0:X} ... 0x{1:X}",
                digitalMin, digitalMax));
            chanelTN.Nodes.Add(chanelAttributesTN);

            // Resolution is the physical span per digital step. For example, (10 − (−10)) / (65535
            // − 0) gives about 0.000305 per code, which is shown with the unit symbol. The
            // denominator is a uint subtraction, converted to double by the division.
            double physicalResolution = (physicalMax - physicalMin) / (digitalMax - digitalMin);
            chanelAttributesTN = new TreeNode("Physical resolution: " + AdqCommon.FormatDoubleValue(
                physicalResolution, AdqCommon.GetPhysicalUnitSymbol(physicalUnit)));
            chanelTN.Nodes.Add(chanelAttributesTN);

        }


        /// <summary>
        /// Reads an I2C module using the same buffer steps as the DIO reader. It adds general info,
        /// the transfer rate through FormatBitsPerSecond, 7-bit and 10-bit address support as Yes
        /// or No, and interrupt info for interrupt sources.
        /// </summary>
        private void GetI2CModuleInfo(uint boardIndex, uint moduleIndex, TreeNode parentTreeNode)
        {
            PELRERIO.Devices.Boards.AdqDriver.ADQGeneralModuleInfo adqGeneralModuleInfo =
                new PELRERIO.Devices.Boards.AdqDriver.ADQGeneralModuleInfo(
                    GeneralModuleInfoVersion);

            PELRERIO.Devices.Boards.AdqDriver.ADQI2CModuleInfo adqI2CModuleInfo =
                new PELRERIO.Devices.Boards.AdqDriver.ADQI2CModuleInfo(
                    I2CModuleInfoVersion);

            IntPtr payloadPtr = Marshal.AllocHGlobal((int)adqI2CModuleInfo.Size);
            Marshal.StructureToPtr(adqI2CModuleInfo, payloadPtr, false);

            uint adqError, payloadInformationSize;
            adqError = PELRERIO.Devices.Boards.AdqDriver.adqGetModuleInfo(
                boardIndex,
                moduleIndex,
                ref adqGeneralModuleInfo,
                adqI2CModuleInfo.Size,
                payloadPtr,
                out payloadInformationSize);

            // Copied back before freeing; the speed and address flags below come from this copy.
            adqI2CModuleInfo = (PELRERIO.Devices.Boards.AdqDriver.ADQI2CModuleInfo)Marshal.PtrToStructure(
                payloadPtr, typeof(PELRERIO.Devices.Boards.AdqDriver.ADQI2CModuleInfo));
            Marshal.FreeHGlobal(payloadPtr);

            if (adqError == AdqNoError)
            {
                AddGeneralModuleInfo(parentTreeNode, ref adqGeneralModuleInfo);

                TreeNode moduleSpecificInfoTN = new TreeNode(string.Format("Data transfer rate: {0}", AdqCommon.FormatBitsPerSecond(adqI2CModuleInfo.SpeedBitsPerSecond)));
                parentTreeNode.Nodes.Add(moduleSpecificInfoTN);

                moduleSpecificInfoTN = new TreeNode(string.Format("Supports 7-bit addresses: {0}",  (adqI2CModuleInfo.Supports7BitAddresses ? "Yes" : "No")));
                parentTreeNode.Nodes.Add(moduleSpecificInfoTN);

                moduleSpecificInfoTN = new TreeNode(string.Format("Supports 10-bit addresses: {0}", (adqI2CModuleInfo.Supports10BitAddresses ? "Yes" : "No")));
                parentTreeNode.Nodes.Add(moduleSpecificInfoTN);

                if(adqGeneralModuleInfo.IsIRQSource)
                {
                    AddInterruptInfo(boardIndex, moduleIndex, parentTreeNode);
                }
            }
            else
                AddFunctionErrorTreeNode(parentTreeNode, "adqGetModuleInfo", adqError);
        }


        /// <summary>
        /// Reads a PWM module using the same buffer steps as the DIO reader. The base frequency and
        /// minimum divider come from the payload, while the maximum frequency comes from a separate
        /// driver call.
        /// </summary>
        private void GetPWMModuleInfo(uint boardIndex, uint moduleIndex, TreeNode parentTreeNode)
        {
            PELRERIO.Devices.Boards.AdqDriver.ADQGeneralModuleInfo adqGeneralModuleInfo =
                new PELRERIO.Devices.Boards.AdqDriver.ADQGeneralModuleInfo(
                    GeneralModuleInfoVersion);

            PELRERIO.Devices.Boards.AdqDriver.ADQPWMModuleInfo adqPwmModuleInfo =
                new PELRERIO.Devices.Boards.AdqDriver.ADQPWMModuleInfo(
                    PWMModuleInfoVersion);

            IntPtr payloadPtr = Marshal.AllocHGlobal((int)adqPwmModuleInfo.Size);
            Marshal.StructureToPtr(adqPwmModuleInfo, payloadPtr, false);

            uint adqError, payloadInformationSize;
            adqError = PELRERIO.Devices.Boards.AdqDriver.adqGetModuleInfo(
                boardIndex,
                moduleIndex,
                ref adqGeneralModuleInfo,
                adqPwmModuleInfo.Size,
                payloadPtr,
                out payloadInformationSize);

            // Copied back before freeing; BaseFrequencyHz and MinimumDivider below come from this
            // copy.
            adqPwmModuleInfo = (PELRERIO.Devices.Boards.AdqDriver.ADQPWMModuleInfo)Marshal.PtrToStructure(
                payloadPtr, typeof(PELRERIO.Devices.Boards.AdqDriver.ADQPWMModuleInfo));
            Marshal.FreeHGlobal(payloadPtr);

            if (adqError == AdqNoError)
            {
                AddGeneralModuleInfo(parentTreeNode, ref adqGeneralModuleInfo);

                TreeNode moduleSpecificInfoTN = new TreeNode(string.Format("Base frequency: {0}", AdqCommon.FormatDoubleValue(adqPwmModuleInfo.BaseFrequencyHz, "Hz")));
                parentTreeNode.Nodes.Add(moduleSpecificInfoTN);

                moduleSpecificInfoTN = new TreeNode(string.Format("Minimum divider: {0}", adqPwmModuleInfo.MinimumDivider));
                parentTreeNode.Nodes.Add(moduleSpecificInfoTN);

                AddPWMMaximumFrequency(boardIndex, moduleIndex, parentTreeNode);

                if (adqGeneralModuleInfo.IsIRQSource)
                {
                    AddInterruptInfo(boardIndex, moduleIndex, parentTreeNode);
                }
            }
            else
                AddFunctionErrorTreeNode(parentTreeNode, "adqGetModuleInfo", adqError);
        }

        /// <summary>
        /// Asks the driver for the maximum PWM frequency instead of deriving it from the base
        /// frequency and divider. A failed call becomes an error node under the module.
        /// </summary>
        private void AddPWMMaximumFrequency(uint boardIndex, uint moduleIndex, TreeNode parentTreeNode)
        {
            uint adqError;
            double maximumFrequency;

            adqError = PELRERIO.Devices.Boards.AdqDriver.adqPWMGetMaximumFrequency(boardIndex, moduleIndex, out maximumFrequency);
            if (adqError == AdqNoError)
            {
                TreeNode valueTN = new TreeNode(string.Format("Max frequency: {0}", AdqCommon.FormatDoubleValue(maximumFrequency, "Hz")));
                parentTreeNode.Nodes.Add(valueTN);
            }
            else
            {
                AddFunctionErrorTreeNode(parentTreeNode, "adqPWMGetMaximumFrequency", adqError);
            }

        }

        /// <summary>
        /// FIN and I2SO modules have no payload reader, so both show only the general block.
        /// </summary>
        private void GetFINModuleInfo(uint boardIndex, uint moduleIndex, TreeNode parentTreeNode)
        {
            GetGeneralModuleInfo(boardIndex, moduleIndex, parentTreeNode);
        }

        private void GetI2SOModuleInfo(uint boardIndex, uint moduleIndex, TreeNode parentTreeNode)
        {
            GetGeneralModuleInfo(boardIndex, moduleIndex, parentTreeNode);
        }

        /// <summary>
        /// Fills only the general block, using the same zero-size, null-buffer call as the IRQ
        /// reader. Errors become an error node under the module.
        /// </summary>
        private void GetGeneralModuleInfo(uint boardIndex, uint moduleIndex, TreeNode parentTreeNode)
        {
            PELRERIO.Devices.Boards.AdqDriver.ADQGeneralModuleInfo adqGeneralModuleInfo =
                new PELRERIO.Devices.Boards.AdqDriver.ADQGeneralModuleInfo(
                    GeneralModuleInfoVersion);

            uint adqError, payloadInformationSize;

            adqError = PELRERIO.Devices.Boards.AdqDriver.adqGetModuleInfo(
                boardIndex,
                moduleIndex,
                ref adqGeneralModuleInfo,
                0,
                IntPtr.Zero,
                out payloadInformationSize);

            if (adqError == AdqNoError)
            {
                AddGeneralModuleInfo(parentTreeNode, ref adqGeneralModuleInfo);
            }
            else
            {
                AddFunctionErrorTreeNode(parentTreeNode, "adqGetModuleInfo", adqError);
            }

        }


        /// <summary>
        /// Every driver failure below the root level goes through here, so the error text format is
        /// set in one place, by FormatErrorText.
        /// </summary>
        private void AddFunctionErrorTreeNode(TreeNode parentTreeNode, string functionName, uint adqError)
        {
            parentTreeNode.Nodes.Add(new TreeNode(FormatErrorText(functionName, adqError)));
        }

        private string FormatErrorText(string functionName, uint adqError)
        {
            // The code is printed in uppercase hex without padding, after the text "API-function",
            // the function name and "returned error number 0x".
            return string.Format("API-function {0} returned error number 0x{1:X}", functionName, adqError);
        }

        /// <summary>
        /// Called after each scan and again when the form closes. adqClose runs only while
        /// _adqOpenError holds the success code. Resetting the field afterwards keeps the closing
        /// handler from closing a second time after a scan already closed the driver.
        /// </summary>
        private void CloseAdqDriver()
        {
            if(_adqOpenError == AdqNoError)
            {
                PELRERIO.Devices.Boards.AdqDriver.adqClose();
                _adqOpenError = AdqCommon.NotOpen;
            }
        }

        /// <summary>
        /// Close raises FormClosing, which closes the driver if it is still open.
        /// </summary>
        private void BtnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Closes a driver left open when a scan stopped on an exception; after a normal scan this
        /// does nothing.
        /// </summary>
        private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            CloseAdqDriver();
        }

        /// <summary>
        /// Shows the dialog modally, so the main window stays blocked until it is closed.
        /// </summary>
        private void BtnInfo_Click(object sender, EventArgs e)
        {
            using (AboutBox info = new AboutBox())
            {
                info.ShowDialog();
            }
        }

        /// <summary>
        /// Copies only the selected node's own text, not its children. Does nothing when no node is
        /// selected.
        /// </summary>
        private void CopyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if(tvInfo.SelectedNode == null)
            {
                return;
            }
            Clipboard.SetText(tvInfo.SelectedNode.Text);
        }

        /// <summary>
        /// A right-click first selects the node under the pointer, so Copy acts on the clicked node
        /// rather than on the earlier selection. Right-clicks on empty space show no menu.
        /// </summary>
        private void TvInfo_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
            {
                return;
            }
            TreeNode curNode = tvInfo.GetNodeAt(e.X, e.Y);
            if (curNode == null)
            {
                return;
            }
            tvInfo.SelectedNode = curNode;
            // The menu is shown at the click point, given in the tree view's own coordinates.
            contextMenuStrip1.Show(tvInfo, new Point(e.X, e.Y));
        }
    }
}
