/*
 * Discovers MCP2221-based boards for each known USBBoardType and caches one USBBoard per serial
 * number. For each type it asks the MCP library for the VID/PID device count, then opens each
 * device by index to read its serial number and descriptors. For each serial not seen before, it
 * builds an ADQBoard record and its I/O modules. Update rebuilds the whole cache from a start
 * index, while UpdateSoft keeps existing boards and only adds new ones. The lookup methods read
 * from that cache. A named mutex is held while devices are enumerated, and the same mutex is
 * handed by reference to every I2C module created here.
 */
using PELRERIO.Cards.Modules;
using PELRERIO.Cards.Modules.USB_Modules;
using static PELRERIO.Cards.Modules.USBBoardUtil;
using PELRERIO.Utilities;
using PELRERIO.mcp_dll;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace PELRERIO.Cards
{
    /// <summary>
    /// Singleton class ADQ_Factory_USB
    /// </summary>
    public sealed class ADQ_Factory_USB
    {

        #region Singleton
        /// <summary>
        /// Because the mutex is named, other code or processes that open a mutex with this name get
        /// the same system object, so their work is serialized with this factory's enumeration.
        /// </summary>
        private const string GLOBAL_MUTEX_NAME = "adq_factory_usb_mutex";
        /// <summary>
        /// Held by UpdateType for the whole per-device loop and passed by ref into every I2C module
        /// the Create methods build, so all of them lock on this one object.
        /// </summary>
        private Mutex usbFactoryMutex;
        /// <summary>
        /// Create instance of ADQ_Factory_USB using lazy initialization
        /// </summary>
        private static readonly Lazy<ADQ_Factory_USB> lazy = new Lazy<ADQ_Factory_USB>(() => new ADQ_Factory_USB());

        /// <summary>
        /// Retrieve instance of ADQ_Factory_USB
        /// </summary>
        public static ADQ_Factory_USB Factory
        {
            get
            {
                // Lazy creates the factory on first access and returns that same instance on every
                // later call.
                return lazy.Value;
            }
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        internal ADQ_Factory_USB()
        {
            // Not initially owned, so construction takes no lock; the discarded out value only
            // tells whether the named mutex already existed, and either way this instance opens
            // it.
            usbFactoryMutex = new Mutex(false, GLOBAL_MUTEX_NAME, out _);
        }
        #endregion

        #region Variables
        /// <summary>
        /// Index given to the next board created; only Update resets it, so boards added by
        /// UpdateSoft continue numbering after the existing ones.
        /// </summary>
        uint nextBoardIndex = 0U;

        /// <summary>
        /// Stores all adq boards created by the factory
        /// Key is the serial number to avoid duplicates of boards in the struct
        /// </summary>
        Dictionary<string, USBBoard> usbBoards = new Dictionary<string, USBBoard>();

        #endregion

        #region Methods


        /// <summary>
        /// Reads all connected devices from the MCP-library and 
        /// creates (if necessary) new modules for those identified via the VID and PID.
        /// Already created adq-boards are ignored (checked via the serial number).
        /// Information about new created modules are added to the adq-boards.
        /// </summary>
        /// <param name="start_index">Offset for board index to avoid multiple board with the same index if more than one usb-source is generated</param>
        public void Update(uint start_index = 0)
        {
            // Example: Update(10) with two boards of the first type and one of a later type
            // numbers them 10, 11, 12, following enum order.
            nextBoardIndex = start_index;
            // All cached boards are dropped, so every device is reopened and gets a new board and
            // new module objects.
            usbBoards.Clear();
            uint count = 0U;
            uint num_devices = 0U;
            // Enum.GetValues yields members in value order, which fixes both the scan order and
            // the board index sequence across types.
            foreach (USBBoardType type in Enum.GetValues(typeof(USBBoardType)))
            {
                if (type == USBBoardType.UNKNOWN) continue;
                // connected_deivces counts every device the library reports for the type, while
                // added counts only boards created in this pass.
                UpdateType(type, out int added, out int skipped, out uint connected_deivces);
                count += connected_deivces;
                num_devices += (uint)added;
                // skipped counts devices whose serial number or descriptor read failed inside
                // UpdateType.
                if (skipped > 0)
                {
                    DebugManager.Debug.InfoWriteLine("Skipped " +
                                              skipped.ToString() +
                                              " devices of type " +
                                              type.ToString() +
                                              " because the handles were reserved by another process.");
                }

            }
            DebugManager.Debug.InfoWriteLine("Found " + num_devices.ToString() + " out of " +
                                             count.ToString() + " devices.");
            // Counts modules across all cached boards, using the same path as GetUSBModules.
            DebugManager.Debug.InfoWriteLine("Found " + GetUSBModules().Count.ToString() + " Modules.");
        }


        public int UpdateSoft()
        {
            int changed = 0;
            int added = 0;
            foreach (USBBoard entry in usbBoards.Values)
            {
                // Only boards whose I2C module is an McpI2CModule get a connection status refresh;
                // others are left as they are.
                if (!(entry.I2C is McpI2CModule cast)) continue;

                if (cast.UpdateConnectionStatus()) changed++;
            }

            // Unlike Update, the cache is not cleared, so UpdateType skips serials already present
            // and creates boards only for newly attached devices.
            foreach (USBBoardType type in Enum.GetValues(typeof(USBBoardType)))
            {
                if (type == USBBoardType.UNKNOWN) continue;
                UpdateType(type, out int tmp_added, out _, out _);
                added += tmp_added;
                if (tmp_added > 0)
                {
                    DebugManager.Debug.InfoWriteLine("Added " + tmp_added.ToString() +
                                                     " new devices of type " + type);
                }
            }

            // Returns only the number of boards added in this call; connection status changes
            // found above are not part of the result.
            return added;
        }

        /// <summary>
        /// Reads all connected devices of the given type via the MCP-library and 
        /// creates (if necessary) new modules for those identified via the VID and PID.
        /// Already created adq-boards are ignored (checked via the serial number).
        /// Information about new created modules are added to the adq-boards.
        /// </summary>
        private void UpdateType(USBBoardType type, out int num_added, out int num_skipped, out uint num_connected_devices)
        {
            num_added = 0;
            num_skipped = 0;
            num_connected_devices = 0U;

            // UNKNOWN has no VID/PID pair, so all outputs stay zero.
            if (type == USBBoardType.UNKNOWN) return;

            // GetVIDandPIDfrom supplies the USB vendor and product IDs used to count and open the
            // devices of this type.
            GetVIDandPIDfrom(type, out uint VID, out uint PID);


            // The device count is read before the mutex is taken; the loop below then opens
            // devices by indices 0 through count minus one.
            MCP2221.GetConnectedDevices(VID, PID, ref num_connected_devices);
            // WaitOne blocks until no other holder has the named mutex; the finally block releases
            // it even if CreateBoard throws.
            usbFactoryMutex.WaitOne();
            try
            {
            for (uint mcp_index = 0U; mcp_index < num_connected_devices; mcp_index++)
            {
                // Each device is opened twice, first here for its serial number and then in
                // GetInfofromIndex for its descriptors, and each open closes its handle again.
                int error_code = GetSNfromIndex(mcp_index, VID, PID, out string serial);
                if (error_code != 0)
                {
                    num_skipped++;
                    DebugManager.Debug.ErrorWriteLine("Could not open MCP2221-Device: " +
                                                      MCP2221.MCPErrorAsString(error_code) +
                                                      ". Skipping device at index " + mcp_index.ToString());
                    continue;
                }

                // A serial already in the cache is neither added nor counted as skipped, which
                // keeps one board per physical device.
                if (usbBoards.ContainsKey(serial)) continue;

                // The index is only reserved here and advanced after a successful add, so devices
                // that fail their info read do not use up an index.
                uint boardIndex = nextBoardIndex;
                error_code = GetInfofromIndex(mcp_index, VID, PID, serial, out USBBoardUtil.USBInfo usb_info);


                if (error_code != 0)
                {
                    num_skipped++;
                    DebugManager.Debug.ErrorWriteLine("Could not open MCP2221-Device: " +
                                                      MCP2221.MCPErrorAsString(error_code) +
                                                      ". Skipping device at index " + mcp_index.ToString());
                    continue;
                }
                USBBoard board = CreateBoard(type, boardIndex, usb_info);
                // usb_info.SerialNumber is the serial passed into GetInfofromIndex, so this key
                // matches the ContainsKey check above.
                usbBoards.Add(usb_info.SerialNumber, board);
                nextBoardIndex++;
                num_added++;
            }
            }
            finally
            {
                usbFactoryMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Opens the device at this index, reads its serial number descriptor, and closes the
        /// handle. It returns 0 only when the open, the read and the close all succeed.
        /// </summary>
        private int GetSNfromIndex(uint mcp_index, uint vid, uint pid, out string serial_number)
        {
            serial_number = null;
            IntPtr tmp_handle = MCP2221.OpenByIndex(vid, pid, mcp_index);
            // Failure is detected from the library's last error or from an invalid handle; either
            // one returns the status without opening anything further.
            int MCPstatus = MCP2221.GetLastError();
            if (MCPstatus != (int)MCP2221.MCP2221_Error.SUCCESS || tmp_handle == USBBoardUtil.INVALID_HANDLE_VALUE)
            {
                DebugManager.Debug.ErrorWriteLine("Could not open MCP-Module", "New ADQ module");
                return MCPstatus;
            }

            int SNstatus = MCP2221.GetSerialNumberDescriptor(tmp_handle, out string serial);
            // The handle is closed before the read result is checked, so it is released on both
            // the success path and the failure path.
            int MCPstatus2 = MCP2221.Close(tmp_handle);

            // A failed or null serial read is reported as SN_READ_FAILURE, whatever the library's
            // own code was.
            if (SNstatus != 0 || serial == null)
            {
                serial_number = serial;
                DebugManager.Debug.ErrorWriteLine("Could not read Serialnumber of MCP-Module. Error " + SNstatus.ToString() +
                                                  ": " + MCP2221.MCPErrorAsString(SNstatus), "New ADQ module");
                return (int)MCP2221.MCP2221_Error.SN_READ_FAILURE;
            }
            serial_number = serial;
            // On success the result is the Close status, so a failing close makes UpdateType skip
            // the device.
            return MCPstatus2;


        }

        /// <summary>
        /// Opens the device again to read hardware and firmware revisions and the manufacturer and
        /// product descriptors, then packs them with the known serial into a USBInfo.
        /// </summary>
        private int GetInfofromIndex(uint mcp_index, uint vid, uint pid, string sn, out USBBoardUtil.USBInfo info)
        {
            // Assigns the out parameter first, so callers get a default USBInfo on the
            // early-return path.
            info = new USBBoardUtil.USBInfo();
            IntPtr tmp_handle = MCP2221.OpenByIndex(vid, pid, mcp_index);
            int MCPstatus = MCP2221.GetLastError();
            if (MCPstatus != (int)MCP2221.MCP2221_Error.SUCCESS || tmp_handle == USBBoardUtil.INVALID_HANDLE_VALUE)
            {
                DebugManager.Debug.ErrorWriteLine("Could not open MCP-Module", "New ADQ module");
                return MCPstatus;
            }

            // Read status codes are gathered here and checked in order by PrintErr.
            int[] errors = new int[4];

            errors[0] = MCP2221.GetHardwareFirmwareRevisions(tmp_handle, out string hw, out string fr);
            // The hardware revision is parsed as hex and the firmware revision as decimal, with 0
            // when parsing fails; e.g. "1A" gives hardware 26 but firmware 0.
            uint hardware_revision = (uint)(uint.TryParse(hw, NumberStyles.HexNumber, CultureInfo.CurrentCulture, out uint Val) ? Val : 0);
            uint firmware_revision = (uint)(uint.TryParse(fr, out uint Val2) ? Val2 : 0);


            errors[1] = MCP2221.GetManufacturerDescriptor(tmp_handle, out string man);
            errors[2] = MCP2221.GetProductDescriptor(tmp_handle, out string product);

            // The info is built even if some reads failed; UpdateType discards it whenever the
            // returned status is nonzero.
            info = new USBBoardUtil.USBInfo(sn, man, product, hardware_revision, firmware_revision);


            // The return value comes only from the descriptor reads; the Close status does not
            // change it.
            int USBstatus = PrintErr(errors);
            int MCPstatus2 = MCP2221.Close(tmp_handle);
            return USBstatus;
        }

        /// <summary>
        /// Logs and returns the first nonzero code in array order, without checking the rest; it
        /// returns SUCCESS when all codes are zero.
        /// </summary>
        private int PrintErr(int[] errors)
        {
            foreach (int err in errors)
            {
                if (err != 0)
                {
                    DebugManager.Debug.ErrorWriteLine("Could not read Serialnumber of MCP-Module. Error " + err.ToString() +
                                                      ": " + MCP2221.MCPErrorAsString(err), "New ADQ module");
                    return err;
                }
            }
            return (int)MCP2221.MCP2221_Error.SUCCESS;
        }
        private USBBoard CreateBoard(USBBoardType type, uint board_index, USBBoardUtil.USBInfo info)
        {
            // The serial must parse as a hex uint, e.g. "00A1" gives 161. If it does not, the
            // exception leaves UpdateType after the mutex is released and stops Update or
            // UpdateSoft for the remaining devices.
            bool parse_success = uint.TryParse(info.SerialNumber, NumberStyles.HexNumber, new CultureInfo("de-DE"), out uint sn);
            if (!parse_success)
            {
                throw new ArgumentException("serial_number is not a valid hex-number: " +
                                             info.SerialNumber);
            }
            switch (type)
            {
                case USBBoardType.ADQ153:
                    return Create153Modules(board_index, sn, info);
                case USBBoardType.ADQ151:
                    return Create151Modules(board_index, sn, info);
                case USBBoardType.ADQ51:
                    return Create51Modules(board_index, sn, info);
                // Types without a builder here get a parameterless USBBoard with no board data or
                // modules.
                default:
                    return new USBBoard();
            }
        }

        /// <summary>
        /// Fills the board record with fixed values; only the firmware revision comes from the
        /// device. The single I2C module is both the board's I2C link and its only listed module.
        /// </summary>
        private USBBoard Create153Modules(uint boardIndex, uint sn, USBBoardUtil.USBInfo info)
        {
            uint vid = 0x04D8U;
            uint pid = 0xEC18U;
            string name = "ADQ-BOX-I2C-MUX";
            string description = "ADQ-153 - I2C";
            string driver = "usbser.sys";
            uint driver_version = 0x1010C00U;
            uint hardware = 2U;
            uint mcu = 0xB0001U;
            bool registered = false;
            string asset_nr = "";
            uint fw_rev = info.FirmwareRevision;
            uint features = 1U;

            ADQBoard board = new ADQBoard(boardIndex, (ushort)vid, (ushort)pid, sn, name, description, driver,
                                          driver_version, hardware, mcu, registered, asset_nr, fw_rev, features);


            // The factory mutex is passed by ref, so this module locks on the same object as the
            // enumeration.
            MCP_ADQ153_I2CModule i2c_module = new MCP_ADQ153_I2CModule(board, ref usbFactoryMutex);

            USBBoard usbBoard = new USBBoard(USBBoardType.ADQ153, board, i2c_module, new List<Module>() { i2c_module });
            return usbBoard;
        }

        private USBBoard Create151Modules(uint boardIndex, uint sn, USBBoardUtil.USBInfo info)
        {
            uint vid = 0x04D8U;
            uint pid = 0xEDCEU;
            string name = "ADQ-BOX-I2C-UART-ISO";
            string description = "ADQ-151 - 4 x 1 bit DIO 5V, I2C";
            string driver = "usbser.sys";
            uint driver_version = 0x1010C00U;
            uint hardware = 2U;
            uint mcu = 0xB0001U;
            bool registered = false;
            string asset_nr = "";
            uint fw_rev = info.FirmwareRevision;
            uint features = 5U;

            ADQBoard board = new ADQBoard(boardIndex, (ushort)vid, (ushort)pid, sn, name, description, driver,
                                          driver_version, hardware, mcu, registered, asset_nr, fw_rev, features);


            // The 4U argument matches the four DIO modules created below, which all share this I2C
            // module.
            MCP_ADQ151_I2CModule i2c_module = new MCP_ADQ151_I2CModule(board, 4U, ref usbFactoryMutex);

            List<Module> adq_modules = new List<Module>();
            // DIO modules receive indices 0 to 3, and the I2C module is then appended as the fifth
            // list entry.
            for (uint i = 0U; i < 4U; i++)
            {
                adq_modules.Add(new MCP_ADQ151_DIOModule(board, i2c_module, i));
            }
            adq_modules.Add(i2c_module);

            USBBoard usbBoard = new USBBoard(USBBoardType.ADQ151, board, i2c_module, adq_modules);
            return usbBoard;
        }

        private USBBoard Create51Modules(uint boardIndex, uint sn, USBBoardUtil.USBInfo info)
        {
            uint vid = 0x04D8U;
            uint pid = 0xED93U;
            string name = "ADQ-BOX-IN-OUT-ISO";
            string description = "ADQ-51 - 1 x 8 bit DI 5V, 1 x 8 bit DO 5V";
            string driver = "usbser.sys";
            uint driver_version = 0x1010C00U;
            uint hardware = 2U;
            uint mcu = 0xB0001U;
            bool registered = false;
            string asset_nr = "";
            uint fw_rev = info.FirmwareRevision;
            uint features = 5U;

            ADQBoard board = new ADQBoard(boardIndex, (ushort)vid, (ushort)pid, sn, name, description, driver,
                                          driver_version, hardware, mcu, registered, asset_nr, fw_rev, features);


            // The 2U argument matches the two modules listed below. This I2C module is not in the
            // module list, so module queries do not return it for this board type, but it is still
            // held as the board's I2C link.
            MCP_ADQ51_I2CModule i2c_module = new MCP_ADQ51_I2CModule(board, 2U, ref usbFactoryMutex);

            List<Module> adq_modules = new List<Module>()
            {
                new MCP_ADQ51_DIModule(board, i2c_module, 0U),
                new MCP_ADQ51_DOModule(board, i2c_module, 1U)
            };
            USBBoard usbBoard = new USBBoard(USBBoardType.ADQ51, board, i2c_module, adq_modules);
            return usbBoard;
        }


        /// <summary>
        /// Get the version of the mcp-library
        /// </summary>
        /// <returns></returns>
        public string GetMCPLibraryVersion()
        {
            // The library writes its version string through the out parameter.
            MCP2221.GetLibraryVersion(out string version);
            return version;
        }
        /// <summary>
        /// Get the current number of boards created by the factory
        /// </summary>
        /// <returns>Integer</returns>
        public int GetNumberUSBBoards(bool ignoreDisconnected = false) => usbBoards.Values
                                                                  .Sum(b => ignoreDisconnected && !b.I2C.IsConnected
                                                                            ? 0 : 1);

        /// <summary>
        /// Get the current number of connected modules created by the factory by iterating over all adq-boards
        /// </summary>
        /// <returns>Integer</returns>
        public int GetNumberUSBModules(bool ignoreDisconnected = false) => usbBoards.Values
                                                    .Sum(b => ignoreDisconnected && !b.I2C.IsConnected
                                                              ? 0 : b.Modules.Count);

        /// <summary>
        /// Get all instances of the created modules by the factory by iterating over all adq-boards
        /// </summary>
        public List<Module> GetUSBModules() => GetUSBModules<Module>();

        /// <summary>
        /// Get all instances of the created modules by the factory by iterating over all adq-boards with type T
        /// </summary>
        public List<Module> GetUSBModules<T>() where T : Module
        {
            // Builds a new list on each call, in dictionary enumeration order; with T as Module
            // every module of every board is included.
            List<Module> all_modules = new List<Module>();
            foreach (USBBoard board in usbBoards.Values)
            {
                all_modules.AddRange(board.Modules.Where(m => m is T));
            }
            return all_modules;
        }

        public List<Module> GetConnectedUSBModules<T>() where T : Module
        {
            List<Module> all_modules = new List<Module>();
            foreach (USBBoard board in usbBoards.Values)
            {
                // Also requires each module's own IsConnected, so connected boards can still
                // contribute fewer modules.
                all_modules.AddRange(board.Modules.Where(m => m is T && m.IsConnected));
            }
            return all_modules;
        }

        /// <summary>
        /// Get all instances of the created modules with type T of the adq-board with the given serial number
        /// </summary>
        public List<Module> GetUSBModules<T>(string sn) where T : Module => usbBoards[sn].Modules.Where(m => m is T).ToList();

        /// <summary>
        /// Get all instances of the created modules with type T of the adq-board with the given board index
        /// </summary>
        public List<Module> GetUSBModules<T>(uint board_index) where T : Module
        {
            // Looks up a board by the index assigned in UpdateType rather than by serial; when the
            // found board's Type is UNKNOWN, an empty list is returned.
            USBBoard tmp = usbBoards.Values.FirstOrDefault(b => b.Board.BoardIndex == board_index);
            return tmp.Type == USBBoardType.UNKNOWN
                   ? new List<Module>()
                   : tmp.Modules.Where(m => m is T).ToList();
        }

        /// <summary>
        /// Get a specific module of the adq-boards by board index and module index
        /// </summary>
        public Module GetUSBModule(uint board_index, uint module_index)
        {
            USBBoard board = usbBoards.Values.FirstOrDefault(b => b.Board.BoardIndex == board_index);

            // A board of UNKNOWN type or one without a module list yields null.
            if (board.Type == USBBoardType.UNKNOWN || board.Modules == null) return null;

            // The bound is the list size, but the match below is on ModuleIndex rather than list
            // position. For example, ADQ151 DIO module 2 is found by its index 2, while any
            // module_index of 2 or more returns null on an ADQ51 board.
            if (module_index >= board.Modules.Count) return null;

            int i = board.Modules.FindIndex((Module m) => m.ModuleIndex == module_index);
            return i >= 0 ? board.Modules[i] : null;

        }

        public List<ADQBoard> GetADQBoards()
        {
            // One ADQBoard per cached board, in dictionary enumeration order.
            return usbBoards.Values.Select(b => b.Board).ToList();
        }

        #endregion
    }
}
