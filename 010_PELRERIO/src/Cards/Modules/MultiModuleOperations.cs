/*
 * Internal class for operations that span several analog-input modules. Its only member is a
 * private synchronized continuous-read method.
 */
using System.Collections.Generic;

namespace PELRERIO.Cards.Modules
{
    internal class MultiModuleOperations
    {

        #region ADC
        private void AIReadContinuousSync(List<AIModule> lstModules,  uint numValuesToRead, bool useTrigger, double frequency, Dictionary<uint, byte> channels = null)
        {
        }
        #endregion

    }
}
