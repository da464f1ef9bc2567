/*
 * Holds one calibration record as an item: a header followed by a marshalled calibration struct.
 * The parameterless constructor fills in default data and grows Header.size by the struct's
 * marshalled size. The byte constructor lets the base parse the header, skips those header bytes
 * and unmarshals the rest. GetBytes writes the same layout back: header bytes, then struct bytes.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using PELRERIO.Utilities;
using static PELRERIO.Cards.ADQ_CDI_TCU;
using static PELRERIO.Cards.ADQ_CDI_TCU_Components.ADQ_CDI_TCU_1_3;

namespace PELRERIO.Cards.Constants.Structures
{
	public class ADQ_CDI_TCU_Calibration : ItemHeader
	{
		/// <summary>
		/// A public struct field: reading it gives a copy, and changes take effect only when
		/// written back to this field.
		/// </summary>
		public CDI_TCU_1_3_CalibrationData Data;

		#region constructors
		internal ADQ_CDI_TCU_Calibration()
		{
			Init();
			// The size is raised by the payload size, so it covers the header plus
			// CDI_TCU_1_3_CalibrationData and matches what GetBytes emits.
			Header.size += (ushort)Marshal.SizeOf<CDI_TCU_1_3_CalibrationData>();
			Header.type = ItemType.ADQ_TCU_Calibration;
		}

		internal ADQ_CDI_TCU_Calibration(byte[] data) : base(data)
		{
			// Init runs first, which also forces Header.type to ADQ_TCU_Calibration whatever type
			// the parsed header held. FromBytes then replaces the default Data.
			Init();
			// Drops exactly the marshalled header size, so the payload bytes must start right
			// after the header.
			data = data.Skip(Marshal.SizeOf<StructItemHeader>()).ToArray();
			Data = FromBytes<CDI_TCU_1_3_CalibrationData>(data);
		}
		#endregion

		#region methods
		internal override byte[] GetBytes()
		{
			// Header bytes come before payload bytes, the same order the byte constructor reads
			// them in.
			return base.GetBytes().Concat(GetBytes(Data)).ToArray();
		}

		private void Init()
		{
			Data = CDI_TCU_1_3_CalibrationData.Default();
			Header.type = ItemType.ADQ_TCU_Calibration;
		}
		#endregion
		#region overrides
		public override string ToString()
		{
			var ret = $"{base.ToString()}{Environment.NewLine}" +
				$"ADQ-CDI-TCU/1 Calibration Data{Environment.NewLine}" +
				$"{Data }";
			return ret;
		}
		#endregion
		#region subclasses + structs
		/// <summary>
		/// Calibration Data Struct for ADQ-CDI-TCU/1
		/// </summary>
		public struct CDI_TCU_1_3_CalibrationData
		{
			public GlobalEnums.CalibrationId CalibrationId;
			/// <summary>
			/// Marshalled as exactly 8 bytes, which matches the 8 ASCII characters produced by the
			/// "yyyyMMdd" format.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
			private byte[] byteArrDate;
			public ADQ_Calibration_MXT UVBus0Correction;
			public ADQ_Calibration_MXT UVBus1Correction;
			public ADQ_Calibration_MXT UIn1_RangeHighCorrection;
			public ADQ_Calibration_MXT UIn1_RangeLowCorrection;
			public ADQ_Calibration_MXT IN1LCorrection;
			public ADQ_Calibration_MXT IN2LCorrection;
			public ADQ_Calibration_MXT IN3LCorrection;
			public ADQ_Calibration_MXT IN1RCorrection;
			public ADQ_Calibration_MXT IN2RCorrection;
			public ADQ_Calibration_MXT IN3RCorrection;
			public ADQ_Calibration_MXT HPLCorrection;
			public ADQ_Calibration_MXT HPRCorrection;
			public ADQ_Calibration_MXT LOLCorrection;
			public ADQ_Calibration_MXT LORCorrection;

			/// <summary>
			/// Exposes the 8 date bytes as ASCII text. When the array is null, for example in a
			/// default(CDI_TCU_1_3_CalibrationData), it returns default(DateTime) formatted, which
			/// is "00010101". The setter stores the ASCII bytes of any string as given; only an
			/// 8-character value fills the marshalled field.
			/// </summary>
			public string Date
			{
				get
				{
					var ret = byteArrDate is null ? default(DateTime).ToString("yyyyMMdd") : Encoding.ASCII.GetString(byteArrDate);
					return ret;
				}
				set
				{
					byteArrDate = Encoding.ASCII.GetBytes(value);
				}
			}

			/// <summary>
			/// Gives CalibrationId NONE, the date "00010101" and every correction built as (1, 0).
			/// </summary>
			public static CDI_TCU_1_3_CalibrationData Default() => new CDI_TCU_1_3_CalibrationData(GlobalEnums.CalibrationId.NONE);

			/// <summary>
			/// When no date is passed, the default DateTime is used, so Date reads "00010101".
			/// </summary>
			internal CDI_TCU_1_3_CalibrationData(GlobalEnums.CalibrationId profile, DateTime date = default)
			{
				CalibrationId = profile;
				byteArrDate = Encoding.ASCII.GetBytes(date.ToString("yyyyMMdd"));
				UVBus0Correction = new ADQ_Calibration_MXT(1d, 0d);
				UVBus1Correction = new ADQ_Calibration_MXT(1d, 0d);
				UIn1_RangeHighCorrection = new ADQ_Calibration_MXT(1d, 0d);
				UIn1_RangeLowCorrection = new ADQ_Calibration_MXT(1d, 0d);
				IN1LCorrection = new ADQ_Calibration_MXT(1d, 0d);
				IN2LCorrection = new ADQ_Calibration_MXT(1d, 0d);
				IN3LCorrection = new ADQ_Calibration_MXT(1d, 0d);
				IN1RCorrection = new ADQ_Calibration_MXT(1d, 0d);
				IN2RCorrection = new ADQ_Calibration_MXT(1d, 0d);
				IN3RCorrection = new ADQ_Calibration_MXT(1d, 0d);
				HPLCorrection = new ADQ_Calibration_MXT(1d, 0d);
				HPRCorrection = new ADQ_Calibration_MXT(1d, 0d);
				LOLCorrection = new ADQ_Calibration_MXT(1d, 0d);
				LORCorrection = new ADQ_Calibration_MXT(1d, 0d);
			}

			/// <summary>
			/// Only the corrections come from the arguments, assigned in field order. CalibrationId
			/// is always NONE and the date is always "00010101"; set them afterwards if needed.
			/// </summary>
			public CDI_TCU_1_3_CalibrationData(
				ADQ_Calibration_MXT uVBus0Correction,
				ADQ_Calibration_MXT uVBus1Correction,
				ADQ_Calibration_MXT uIn1_RangeHighCorrection,
				ADQ_Calibration_MXT uIn1_RangeLowCorrection,
				ADQ_Calibration_MXT iN1LCorrection,
				ADQ_Calibration_MXT iN2LCorrection,
				ADQ_Calibration_MXT iN3LCorrection,
				ADQ_Calibration_MXT iN1RCorrection,
				ADQ_Calibration_MXT iN2RCorrection,
				ADQ_Calibration_MXT iN3RCorrection,
				ADQ_Calibration_MXT hPLCorrection,
				ADQ_Calibration_MXT hPRCorrection,
				ADQ_Calibration_MXT lOLCorrection,
				ADQ_Calibration_MXT lORCorrection)
			{
				this.CalibrationId = GlobalEnums.CalibrationId.NONE;
				this.byteArrDate = Encoding.ASCII.GetBytes(default(DateTime).ToString("yyyyMMdd"));
				this.UVBus0Correction = uVBus0Correction;
				this.UVBus1Correction = uVBus1Correction;
				this.UIn1_RangeHighCorrection = uIn1_RangeHighCorrection;
				this.UIn1_RangeLowCorrection = uIn1_RangeLowCorrection;
				this.IN1LCorrection = iN1LCorrection;
				this.IN2LCorrection = iN2LCorrection;
				this.IN3LCorrection = iN3LCorrection;
				this.IN1RCorrection = iN1RCorrection;
				this.IN2RCorrection = iN2RCorrection;
				this.IN3RCorrection = iN3RCorrection;
				this.HPLCorrection = hPLCorrection;
				this.HPRCorrection = hPRCorrection;
				this.LOLCorrection = lOLCorrection;
				this.LORCorrection = lORCorrection;
			}

			public override string ToString()
			{
				// Prints one line per field, with the enum description for the ID. There is no
				// newline after the last correction.
				var ret = $"Calibration ID: \t\t{EnumDescription.GetDescription(CalibrationId)}{Environment.NewLine}" +
						  $"Date: \t\t\t{Date}{Environment.NewLine}" +
						  $"UVBus0Correction: {UVBus0Correction.ToString()}{Environment.NewLine}" +
						  $"UVBus1Correction: {UVBus1Correction.ToString()}{Environment.NewLine}" +
						  $"UIn1_RangeHighCorrection: {UIn1_RangeHighCorrection.ToString()}{Environment.NewLine}" +
						  $"UIn1_RangeLowCorrection: {UIn1_RangeLowCorrection.ToString()}{Environment.NewLine}" +
						  $"IN1LCorrection: {IN1LCorrection.ToString()}{Environment.NewLine}" +
						  $"IN2LCorrection: {IN2LCorrection.ToString()}{Environment.NewLine}" +
						  $"IN3LCorrection: {IN3LCorrection.ToString()}{Environment.NewLine}" +
						  $"IN1RCorrection: {IN1RCorrection.ToString()}{Environment.NewLine}" +
						  $"IN2RCorrection: {IN2RCorrection.ToString()}{Environment.NewLine}" +
						  $"IN3RCorrection: {IN3RCorrection.ToString()}{Environment.NewLine}" +
						  $"HPLCorrection: {HPLCorrection.ToString()}{Environment.NewLine}" +
						  $"HPRCorrection: {HPRCorrection.ToString()}{Environment.NewLine}" +
						  $"LOLCorrection: {LOLCorrection.ToString()}{Environment.NewLine}" +
						  $"LORCorrection: {LORCorrection.ToString()}";
				return ret;
			}
		}
		#endregion
	}
}
