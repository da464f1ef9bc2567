using PELRERIO.Cards.Components;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Cards.Path;
using System.Collections.Generic;

namespace PELRERIO.Cards.ADQ_CDI_TCU_Components
{
    public abstract class ADQ_CDI_TCU_Extension : I2CDevice
    {
        protected readonly ADQ_CDI_TCU_1_3 tcu;

        public ADQ_CDI_TCU_Extension(I2CPath path, List<ItemHeader> data, ADQ_CDI_TCU_1_3 tcu)
        {
            I2CPath = path;
            this.data = data;
            this.tcu = tcu;
            FactorySignature = ItemDataUtility.GetFactorySignature(data);
        }

        /// <summary>
        /// Check if a function is available on the extension board or not
        /// </summary>
        /// <param name="functionID">Register value of the function checked</param>
        /// <returns>Function status</returns>
        public abstract ADQ_CDI_TCU.FunctionState GetFunctionState(int functionID);
    }
}
