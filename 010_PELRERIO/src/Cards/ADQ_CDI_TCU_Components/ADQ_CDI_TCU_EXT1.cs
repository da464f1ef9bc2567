/*
 * Classifies function IDs for this extension: an ID equal to one of the enum values below is a
 * switchable function, and any other ID is missing. The constructor only forwards its arguments to
 * the base extension.
 */
using System;
using System.Collections.Generic;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Cards.Path;
using static PELRERIO.Cards.ADQ_CDI_TCU;

namespace PELRERIO.Cards.ADQ_CDI_TCU_Components
{
    public class ADQ_CDI_TCU_EXT1 : ADQ_CDI_TCU_Extension
	{
		public ADQ_CDI_TCU_EXT1(I2CPath path, List<ItemHeader> data, ADQ_CDI_TCU_1_3 aDQ_CDI_TCU) : base(path, data, aDQ_CDI_TCU)
		{
		}

		private enum EXT1Functions
		{
			F31_TOGGLE_FUSE_UBAT = 31,
			F38_TOGGLE_R1_UBAT = 38,
			F28_TOGGLE_R2_MX1_8 = 28,
			F39_TOGGLE_R3_MX1_8 = 39,
			F26_TOGGLE_R4_MX1_8 = 26,
			F29_TOGGLE_R5_MX1_8 = 29,
			F30_TOGGLE_R6_MX1_8 = 30,
			F27_TOGGLE_R7_MX1_8 = 27,
			F45_TOGGLE_R8_MX1_8 = 45,
			F81_TOGGLE_R9_MX1_8 = 81,
			F80_TOGGLE_R10_MX1_8 = 80
		}


		public override FunctionState GetFunctionState(int functionID)
		{
			// IsDefined checks the integer against the enum's numeric values, so 38 yields Switch
			// and 40 yields Missing.
			return Enum.IsDefined(typeof(EXT1Functions), functionID)
				? FunctionState.Switch
				: FunctionState.Missing;
		}
	}
}
