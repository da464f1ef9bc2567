/*
 * Holds the event argument types for a module's info text or changed property, and a combo box
 * item that shows an analog range by its text.
 */
using System;

namespace AIReadContinuous.Utility
{
	public class InfoTextChangedEventArgs : EventArgs
	{
		public string InfoText { get; set; }
	}

	public class ModulePropertyChangedEventArgs : EventArgs
	{
		public AdqCommon.PropertyType ChangedProperty { get; set; }
	}


	/// <summary>
	/// Wrapper object for analog input range items.
	/// </summary>
	public class RangeComboBoxItem
	{
		private CYNOTEC.AnalogRange _range;

		public RangeComboBoxItem(CYNOTEC.AnalogRange aiRange)
		{
			_range = aiRange;
		}

		public CYNOTEC.AnalogRange Range => _range;

		public override string ToString() => _range.RangeText;
	}
}
