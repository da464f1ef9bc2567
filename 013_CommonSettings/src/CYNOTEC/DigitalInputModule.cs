/*
 * Digital input module with a choice of input filter times. It copies the available filter times,
 * in picoseconds, from the driver's module info when it is created. It then reads and sets the
 * active filter through the driver and reports failures through the inherited event.
 */
using System.Collections.Generic;
using PELRERIO.Devices.Boards;
using CommonSettings.Utility;

namespace CommonSettings.CYNOTEC
{
    public class DigitalInputModule : AdqModule
    {
        public string ModuleName { get; private set; }
        /// <summary>
        /// Filled once in the constructor and never refreshed. Values are in picoseconds, like
        /// those passed to SetDigitalFilter.
        /// </summary>
        public List<ulong> FilterTimes { get; } = new List<ulong>();

        public DigitalInputModule(string boardName, uint boardIndex, uint moduleIndex, ref AdqDriver.ADQDIModuleInfo adqDiModuleInfo)
            : base(boardIndex, moduleIndex)
        {
            BuildModuleName(boardName);
            FillFilterTimes(ref adqDiModuleInfo);
        }

        private void FillFilterTimes(ref AdqDriver.ADQDIModuleInfo adqDiModuleInfo)
        {
            // Reads only the first NumberOfFilters entries, so the driver's array must hold at
            // least that many.
            for (uint filterIndex = 0; filterIndex < adqDiModuleInfo.NumberOfFilters; ++filterIndex)
            {
                FilterTimes.Add(adqDiModuleInfo.FilterTimePicoseconds[filterIndex]);
            }
        }

        private void BuildModuleName(string boardName)
        {
            ModuleName = string.Format("{0}, Board {1}, Module {2}", AdqCommon.GetModelName(boardName), BoardIndex, ModuleIndex);
        }

        /// <summary>
        /// On failure, filterPicoseconds still holds whatever the driver wrote to it, so check the
        /// result before using the value.
        /// </summary>
        public bool GetDigitalFilter(out ulong filterPicoseconds)
        {
            var adqError = AdqDriver.adqDIOGetFilterPicoseconds(BoardIndex, ModuleIndex, out filterPicoseconds);
            if (adqError != 0)
            {
                SetFunctionErrorInfo("adqDIOGetFilterPicoseconds", adqError);
            }
            return 0 == adqError;
        }

        /// <summary>
        /// The value goes to the driver as it is. Nothing here limits it to the entries in
        /// FilterTimes.
        /// </summary>
        public bool SetDigitalFilter(ulong filterPicoseconds)
        {
            var adqError = AdqDriver.adqDIOSetFilterPicoseconds(BoardIndex, ModuleIndex, filterPicoseconds);
            if (adqError != 0)
            {
                SetFunctionErrorInfo("adqDIOSetFilterPicoseconds", adqError);
            }
            return 0 == adqError;
        }
    }
}
