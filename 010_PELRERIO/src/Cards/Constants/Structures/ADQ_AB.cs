using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace PELRERIO.Cards.Constants.Structures
{
    // Data structure for the calibration of an ADQ-CDI-AB, stored raw at 0x3FC1:
    // one factory and four user calibrations with their dates.
    public class ADQ_AB : ItemHeader
    {
        public StructADQ_AB Data;

        public static CalibrationData Default_CalibrationData()
        {
            CalibrationData cd = new CalibrationData();

            cd.corrFactor_HPL_Slope = 1.0;
            cd.corrFactor_HPL_Intercept = 0.0;

            return cd;
        }

        internal ADQ_AB()
        {
            Init();
            Header.size += (UInt16)Marshal.SizeOf(typeof(StructADQ_AB));
        }

        internal ADQ_AB(byte[] data)
            : base(data)
        {
            Init();
            data = data.Skip(Marshal.SizeOf(typeof(StructItemHeader))).ToArray();
            Data = FromBytes<StructADQ_AB>(data);
        }

        internal override byte[] GetBytes()
        {
            return base.GetBytes().Concat(GetBytes(Data)).ToArray();
        }

        private void Init()
        {
            Data = new StructADQ_AB();
            Header.type = ItemType.ADQ_AB;
        }

        public struct StructADQ_AB
        {
            public CalibrationData factoryCalibrationData;
            public CalibrationData user1CalibrationData;
            public CalibrationData user2CalibrationData;
            public CalibrationData user3CalibrationData;
            public CalibrationData user4CalibrationData;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            private byte[] byteArrDateFactory;
            public string dateFactory { get { return Encoding.ASCII.GetString(byteArrDateFactory); } set { byteArrDateFactory = Encoding.ASCII.GetBytes(value); } }
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            private byte[] byteArrDateUser1;
            public string dateUser1 { get { return Encoding.ASCII.GetString(byteArrDateUser1); } set { byteArrDateUser1 = Encoding.ASCII.GetBytes(value); } }
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            private byte[] byteArrDateUser2;
            public string dateUser2 { get { return Encoding.ASCII.GetString(byteArrDateUser2); } set { byteArrDateUser2 = Encoding.ASCII.GetBytes(value); } }
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            private byte[] byteArrDateUser3;
            public string dateUser3 { get { return Encoding.ASCII.GetString(byteArrDateUser3); } set { byteArrDateUser3 = Encoding.ASCII.GetBytes(value); } }
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            private byte[] byteArrDateUser4;
            public string dateUser4 { get { return Encoding.ASCII.GetString(byteArrDateUser4); } set { byteArrDateUser4 = Encoding.ASCII.GetBytes(value); } }
        }

        public struct CalibrationData
        {
            public double corrFactor_HPL_Slope;
            public double corrFactor_HPL_Intercept;
        }
    }
}
