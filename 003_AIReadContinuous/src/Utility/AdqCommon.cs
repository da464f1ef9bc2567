/*
 * Holds the shared static helpers for the acquisition program. It maps driver unit codes to names
 * and symbols, cuts a model name out of a board name and builds text for a module's hardware
 * trigger abilities. It also scales frequencies, times and physical values into readable strings
 * with SI prefixes, and keeps the defaults, chart colors and marker styles. The PropertyType enum
 * is the set of change notices that AnalogInputModule raises through its ModulePropertyChanged
 * event.
 */
using static PELRERIO.Devices.Boards.AdqDriver;
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace AIReadContinuous.Utility
{
	public static class AdqCommon
	{

		/// <summary>
		/// The default sample rate as a fraction of maximum rate.
		/// </summary>
		public static Double DefaultDesiredSampleFrequencyFactor = 0.5;

		public static UInt32 NotOpen = 0x40000005;

		private const Double _oneMicrosecond = 0.000001;
		private const Double _oneMillisecond = 0.001;
		private const Double _oneMinute = 60;
		private const Double _oneHour = 3600;

		/// <summary>
		/// AnalogInputModule divides this by the desired sample frequency to get its default
		/// display time, so 1000 frames at 500000 Hz gives 0.002 s.
		/// </summary>
		public static UInt32 DefaultDisplayNumberOfFrames = 1000;

		public static UInt32 DefaultTriggerTimeout = 5000;

		private static readonly System.Collections.Generic.Dictionary<UInt32, String> _physicalUnitNames =
			new System.Collections.Generic.Dictionary<UInt32, String>
			{
				{0x000A0000, "Volt"},
				{0x000A0001, "Ampere"},
				{0x000A0002, "Ohm"}
			};

		private static readonly System.Collections.Generic.Dictionary<UInt32, String> _physicalUnitSymbols =
			new System.Collections.Generic.Dictionary<UInt32, String>
			{
				{0x000A0000, "V"},
				{0x000A0001, "A"},
				{0x000A0002, "Ω"}
			};

		/// <summary>
		/// Gets Physical unit name.
		/// </summary>
		/// <param name="physicalUnit">The physical unit.</param>
		/// <returns>String.</returns>
		public static String GetPhysicalUnitName(UInt32 physicalUnit)
		{
			return GetDictionaryValue(_physicalUnitNames, physicalUnit);
		}

		/// <summary>
		/// Gets Physical unit symbol.
		/// </summary>
		/// <param name="physicalUnit">The physical unit.</param>
		/// <returns>String.</returns>
		public static String GetPhysicalUnitSymbol(UInt32 physicalUnit)
		{
			return GetDictionaryValue(_physicalUnitSymbols, physicalUnit);
		}

		/// <summary>
		/// Falls back to the key as eight uppercase hex digits when the code has no entry, so an
		/// unknown key 5 yields "0x00000005" instead of throwing.
		/// </summary>
		private static String GetDictionaryValue(System.Collections.Generic.IDictionary<UInt32, String> dictionary, UInt32 key)
		{
			String value;
			if(! dictionary.TryGetValue(key, out value))
			{
				value = $"0x{key:X8}";
			}

			return value;
		}

		/// <summary>
		/// Takes the text from the first "ADQ" up to the next space or the end of the string, so
		/// "ADQ-412 board" gives "ADQ-412". Without "ADQ" it starts at index 0, so "XY 3" gives
		/// "XY".
		/// </summary>
		public static String GetModelName(String boardName)
		{
			var index = boardName.IndexOf("ADQ");
			if(index < 0)
			{
				index = 0;
			}

			var offset = boardName.IndexOf(" ", index);
			if(offset < 0)
			{
				offset = boardName.Length;
			}

			return boardName.Substring(index, offset - index);

		}

		/// <summary>
		/// Both sources zero gives a single sentence. Otherwise it returns three lines, for start
		/// lines, stop lines and channel-list support, each ending in a newline.
		/// </summary>
		public static String GetTriggerDescription(ref ADQHWTriggerInfo triggerInfo)
		{
			var description = String.Empty;

			if((triggerInfo.HWTriggerStartSource == 0) && (triggerInfo.HWTriggerStopSource == 0))
			{
				description = "No hardware trigger supported.";
			}
			else
			{

				if(triggerInfo.HWTriggerStartSource != 0)
				{
					description = "Start trigger lines: " + GetTriggerLines(triggerInfo.HWTriggerStartSource);
				}
				else
				{
					description += "No start trigger available.";
				}

				description += Environment.NewLine;

				if(triggerInfo.HWTriggerStopSource != 0)
				{
					description += "Stop trigger lines: " + GetTriggerLines(triggerInfo.HWTriggerStopSource);
				}
				else
				{
					description += "No stop trigger available.";
				}

				description += Environment.NewLine;

				if(triggerInfo.SupportsChannelListPerTrigger)
				{
					description += "Supports channel list per trigger.";
				}
				else
				{
					description += "Channel list per trigger not supported.";
				}

				description += Environment.NewLine;
			}

			return description;
		}

		/// <summary>
		/// Collects the bit positions 0 to 31 that are set, comma separated, so a source of 10
		/// (bits 1 and 3) gives "1, 3". A source of zero gives an empty string.
		/// </summary>
		private static String GetTriggerLines(UInt32 triggerSource)
		{
			var lines = String.Empty;
			var bitMask = (UInt32)1;
			for(var i = 0; i < 32; i++)
			{
				if((triggerSource & bitMask) != 0)
				{
					if(!String.IsNullOrEmpty(lines))
					{
						lines += ", ";
					}
					lines += i;
				}

				bitMask <<= 1;
			}

			return lines;
		}

		/// <summary>
		/// Uses the current culture's decimal separator, unlike FormatSampleTime. For example,
		/// 2500000 gives "2.5MHz" and 999 stays "999Hz".
		/// </summary>
		public static String FormatFrequency(Double frequency)
		{
			String frequencyString;
			if(frequency >= 1000000)
			{
				frequencyString = $"{(frequency / 1e6):0.######}MHz";
			}
			else if(frequency >= 1000)
			{
				frequencyString = $"{(frequency / 1000):0.######}kHz";
			}
			else
			{
				frequencyString = $"{frequency:0.########}Hz";
			}

			return frequencyString;

		}

		/// <summary>
		/// At a minute and above it switches to clock style. For example, 90 s gives
		/// "1:30.0000000m", and 3725 s gives hours 1, minutes 125/60 = 2 and seconds 5, so
		/// "1:2:5.0000000h".
		/// </summary>
		public static String FormatSampleTime(Double seconds)
		{
			if(seconds == 0)
			{
				return "0";
			}

			String sampleTime;
			if(seconds < _oneMicrosecond)
			{
				sampleTime = $"{(seconds * 1e9).ToString("0.#######", System.Globalization.CultureInfo.InvariantCulture)}ns";
			}
			else if(seconds < _oneMillisecond)
			{
				sampleTime = $"{(seconds * 1e6).ToString("0.#######", System.Globalization.CultureInfo.InvariantCulture)}µs";
			}
			else if(seconds < _oneMinute)
			{
				sampleTime = $"{seconds.ToString("0.#######", System.Globalization.CultureInfo.InvariantCulture)}s";
			}
			else if(seconds < _oneHour)
			{
				var minutes = (Int32)(seconds / _oneMinute);
				var restSeconds = seconds % _oneMinute;
				sampleTime = $"{minutes}:{restSeconds.ToString("0.0000000", System.Globalization.CultureInfo.InvariantCulture)}m";
			}
			else
			{
				var hours = (Int32)(seconds / _oneHour);
				var restMinutes = (Int32)((seconds % _oneHour) / _oneMinute);
				var lastSeconds = seconds % _oneMinute;
				sampleTime = $"{hours}:{restMinutes}:{lastSeconds.ToString("0.0000000", System.Globalization.CultureInfo.InvariantCulture)}h";
			}

			return sampleTime;


		}

		public static String FormatPhysicalValue(Double physicalValue)
		{
			return FormatPhysicalValue("{0:0.##}", physicalValue);
		}

		/// <summary>
		/// The prefix is chosen from the absolute value, but the sign is kept, so -0.0025 gives
		/// "-2.5m" with the default "{0:0.##}". Values of 1 or more are not scaled, so there is no
		/// k or M prefix.
		/// </summary>
		public static String FormatPhysicalValue(String formatString, Double physicalValue)
		{

			String valueString;
			var absValue = Math.Abs(physicalValue);
			if(absValue == 0)
			{
				valueString = "0";
			}
			else if(absValue < _oneMicrosecond)
			{
				valueString = string.Format(formatString, physicalValue * 1e9) + "n";
			}
			else if(absValue < _oneMillisecond)
			{
				valueString = string.Format(formatString, physicalValue * 1e6) + "µ";
			}
			else if(absValue < 1)
			{
				valueString = string.Format(formatString, physicalValue * 1e3) + "m";
			}
			else
			{
				valueString = string.Format(formatString, physicalValue);
			}

			return valueString;
		}

		/// <summary>
		/// Avoid form flickering.
		/// </summary>
		/// <param name="control">The control.</param>
		public static void SetDoubleBuffered(this System.Windows.Forms.Control control)
		{
			// DoubleBuffered is protected on Control, so it is set through reflection. As an
			// extension method this works on any control.
			typeof(Control).InvokeMember("DoubleBuffered",
				BindingFlags.SetProperty | BindingFlags.Instance | BindingFlags.NonPublic,
				null, control, new object[] { true });
		}

		/// <summary>
		/// AnalogInputModule casts these values to Int32 as ReportProgress percentages and casts
		/// them back in Worker_ProgressChanged, so each member must survive that round trip.
		/// </summary>
		public enum PropertyType
		{
			ActualSampleFrequency,
			DisplayBuffer,
			DisplayBufferLength,
			UpdateNumberOfFrames,
			AcquisitionStarting,
			WaitingForStartTrigger,
			StartTriggerEventOccured,
			AcquisitionStarted,
			AcquisitionEnded,
			AcquisitionErrorOccurred
		};
	
	
		/// <summary>
		/// Custom color selection for channel ranges.
		/// </summary>
		public static Color[] ChannelColors =
		{
		  Color.SkyBlue,
		  Color.LimeGreen,
		  Color.MediumOrchid,
		  Color.LightCoral,
		  Color.SteelBlue,
		  Color.YellowGreen,
		  Color.Turquoise,
		  Color.HotPink,
		  Color.Khaki,
		  Color.Tan,
		  Color.DarkSeaGreen,
		  Color.CornflowerBlue,
		  Color.Plum,
		  Color.CadetBlue,
		  Color.PeachPuff,
		  Color.LightSalmon
		};


		/// <summary>
		/// Predefined marker style sequence.
		/// </summary>
		public static MarkerStyle[] MarkerStyles =
		{
		  MarkerStyle.Circle,
		  MarkerStyle.Cross,
		  MarkerStyle.Diamond,
		  MarkerStyle.Square,
		  MarkerStyle.Star10,
		  MarkerStyle.Star4,
		  MarkerStyle.Star5,
		  MarkerStyle.Star6,
		  MarkerStyle.Triangle
		};

	
	}
}
