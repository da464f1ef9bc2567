/*
 * Holds one saved configuration for an ADQ_63_153 card: its serial number and the FUNCTION chosen
 * for each of its three buses. The load and save commands match entries by SerialNumber, and
 * ToString gives the one-line form they log.
 */
using PELRERIO.Cards;

namespace PELRERIO.Settings
{
	public class ADQ_63_153_Settings
	{
		/// <summary>
		/// Without arguments, all three buses start as I2CWithPullup.
		/// </summary>
		public ADQ_63_153_Settings()
		{
			this.SerialNumber = "00000000";
			this.FunctionBus0 = ADQ_63_153.FUNCTION.I2CWithPullup;
			this.FunctionBus1 = ADQ_63_153.FUNCTION.I2CWithPullup;
			this.FunctionBus2 = ADQ_63_153.FUNCTION.I2CWithPullup;
		}
		public ADQ_63_153_Settings(string serialNumber, ADQ_63_153.FUNCTION functionBus0, ADQ_63_153.FUNCTION functionBus1, ADQ_63_153.FUNCTION functionBus2)
		{
			this.SerialNumber = serialNumber;
			this.FunctionBus0 = functionBus0;
			this.FunctionBus1 = functionBus1;
			this.FunctionBus2 = functionBus2;
		}
		public string SerialNumber { get; set; }
		public ADQ_63_153.FUNCTION FunctionBus0 { get; set; }
		public ADQ_63_153.FUNCTION FunctionBus1 { get; set; }
		public ADQ_63_153.FUNCTION FunctionBus2 { get; set; }
		public override string ToString()
		{
			// Produces, for example, "[ AdqLink, AdqLink, AdqLink ] SN: " followed by the serial.
			return $"[ {FunctionBus0}, {FunctionBus1}, {FunctionBus2} ] SN: {SerialNumber}";
		}
	}
}
