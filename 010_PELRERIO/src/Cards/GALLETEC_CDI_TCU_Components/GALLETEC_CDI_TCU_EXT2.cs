/*
 * Tells the parent TCU card which numbered functions this extension board provides. The
 * constructor hands the I2C path, the item headers and the parent TCU to the base class, which
 * stores them and reads the factory signature from the headers. The private enum lists the
 * supported function IDs, and GetFunctionState answers ENABLED for an ID only when it is one of
 * those values.
 */
using PELRERIO.Cards.Constants;
using static PELRERIO.Cards.Constants.GlobalEnums;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Cards.Path;
using PELRERIO.Circuits.Chips.INA226;
using PELRERIO.Utilities;
using System;
using System.Collections.Generic;

namespace PELRERIO.Cards.ADQ_CDI_TCU_Components
{

    public class ADQ_CDI_TCU_EXT2 : ADQ_CDI_TCU_Extension
    {
        /// <summary>
        /// Only the numeric values matter and the member order does not, so IDs such as 65 and 76
        /// can sit anywhere in the list.
        /// </summary>
        private enum EXT2Functions
        {
            F68_TERMINATE_AB   = 68,
            F69_TERMINATE_CD   = 69,
            F65_TERMINATE_EF   = 65,
            F75_TERMINATE_G    = 75,
            F70_TOGGLE_A_MX1_8 = 70,
            F71_TOGGLE_B_MX1_8 = 71,
            F67_TOGGLE_C_MX1_8 = 67,
            F66_TOGGLE_D_MX1_8 = 66,
            F64_TOGGLE_E_MX1_8 = 64,
            F74_TOGGLE_F_MX1_8 = 74,
            F76_TOGGLE_G_MX1_8 = 76,
            F31_TOGGLE_FUSE_UBAT = 31,
            F38_TOGGLE_R1_UBAT   = 38,
            F28_TOGGLE_R2_MX1_8  = 28,
            F39_TOGGLE_R3_MX1_8  = 39,
            F26_TOGGLE_R4_MX1_8  = 26,
            F29_TOGGLE_R5_MX1_8  = 29,
            F30_TOGGLE_R6_MX1_8  = 30,
            F27_TOGGLE_R7_MX1_8  = 27,
            F45_TOGGLE_R8_MX1_8  = 45,
            F81_TOGGLE_R9_MX1_8  = 81,
            F80_TOGGLE_R10_MX1_8  = 80
        };

        public ADQ_CDI_TCU_EXT2(I2CPath path, List<ItemHeader> data, ADQ_CDI_TCU_1_3 galleTec_CDI_TCU)
            : base(path, data, galleTec_CDI_TCU)
        {

        }

        /// <summary>
        /// Check if a function is available on the extension board or not
        /// </summary>
        /// <param name="functionID">Register value of the function checked</param>
        /// <returns>Function status</returns>
        public override ADQ_CDI_TCU.FunctionState GetFunctionState(int functionID)
        {
            // IsDefined compares the integer against the enum's values: 70 gives ENABLED, while 72
            // or any negative ID gives DISABLED.
            if (Enum.IsDefined(typeof(EXT2Functions), functionID))
                return ADQ_CDI_TCU.FunctionState.ENABLED;
            return ADQ_CDI_TCU.FunctionState.DISABLED;
        }
    }
}
