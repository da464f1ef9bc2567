/*
 * Reads a board's PCI bus, device and function numbers once from the driver when constructed and
 * exposes them as read-only properties.
 */
using PELRERIO.Cards.Constants;
using PELRERIO.Cards.Exceptions;
using static PELRERIO.Devices.Boards.AdqDriver;

namespace PELRERIO.Cards.Modules
{
    public sealed class PCIInfo
    {
        #region Properties

        public uint BusNumber { get; private set; }

        public uint DeviceNumber { get; private set; }

        public uint FunctionNumber { get; private set; }

        #endregion

        internal PCIInfo(uint boardIndex)
        {
            // The struct starts with its API marker before the driver fills it. A failing call
            // throws AdqDriverException with the call name and board index, so no object is
            // created.
            ADQBoardPCIInfo pciInfo = new ADQBoardPCIInfo(ApiMarkers.ADQ_BOARDPCIINFO_MARKER);
            uint ret = global::PELRERIO.Devices.Boards.AdqDriver.adqGetBoardPCIInfo(boardIndex, ref pciInfo);
            if (ret != AdqReturnCodes.ADQ_EOK)
            {
                throw new AdqDriverException(ret, "adqGetBoardPCIInfo", boardIndex);
            }
            BusNumber = pciInfo.BusNumber;
            DeviceNumber = pciInfo.DeviceNumber;
            FunctionNumber = pciInfo.FunctionNumber;
        }
    }
}
