/*
 * Describes an I2C bus module: read-only properties for name, speed, address widths and buffer
 * size, plus calls to set the slave address, write, read, write-then-read, and acquire or release
 * the module.
 */
using System;

namespace PELRERIO.Cards.Modules.Interfaces
{
    public interface II2CModule
    {
        String Name { get; }
        uint SpeedBitsPerSecond { get; }
        bool Supports7bitAddresses { get; }
        bool Supports10bitAddresses { get; }
        int MaxBufferSize { get; }
        void SetSlaveAddress(byte slaveAddress);
        void Write(byte[] data);
        /// <summary>
        /// The Try variants return a bool, where Write and Read return nothing.
        /// </summary>
        bool TryWrite(byte[] data);
        void Read(UInt32 nummberOfBytesToRead, out byte[] data);
        bool TryRead(UInt32 nummberOfBytesToRead, out Byte[] data);
        void WriteThenRead(byte[] writeData,UInt32 numberOfBytesToRead, out Byte[] readData);
        void Acquire();
        void Acquire(int timeout);
        void Release();
    }
}
