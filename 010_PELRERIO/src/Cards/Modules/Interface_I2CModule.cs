/*
 * Declares an I2C module contract: identity, speed and supported address widths, plus frequency
 * and slave-address setup, read, write, write-then-read, acquire/release calls and bool-returning
 * try variants.
 */
using System;

namespace PELRERIO.Cards.Modules
{
    public interface Interface_I2CModule
    {
        string Name { get; }
        uint SpeedBitsPerSecond { get; }
        bool Supports7bitAddresses { get; }
        bool Supports10bitAddresses { get; }

        void SetFrequency(double nominalFrequency, out double actualFrequency);
        /// <summary>
        /// A byte holds only eight bits, so this parameter fits a 7-bit address but not a full
        /// 10-bit one.
        /// </summary>
        void SetSlaveAddress(byte slaveAddress);
        void Write(Byte[] data);
        void Read(UInt32 nummberOfBytesToRead, out Byte[] data);
        void WriteThenRead(Byte[] writeData, UInt32 nummberOfBytesToRead, out Byte[] readData);
        void Acquire();
        void Acquire(int timeout);
        void Release();
        void AcquireAsync();
        void ReleaseAsync();
        bool TryWrite(Byte[] data);
        bool TryRead(UInt32 nummberOfBytesToRead, out Byte[] data);
    }
}
