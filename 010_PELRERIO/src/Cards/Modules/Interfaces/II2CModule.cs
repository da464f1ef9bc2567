/*
 * Contract for an I2C bus master with address-width, speed and buffer-size properties, throwing
 * and Try forms of write and read, and an Acquire/Release pair.
 */
namespace PELRERIO.Cards.Modules.Interfaces
{
    public interface II2CModule
    {
        #region Properties

        string Name { get; }

        uint SpeedBitsPerSecond { get; }

        bool Supports7bitAddresses { get; }

        bool Supports10bitAddresses { get; }

        int MaxBufferSize { get; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// No transfer method takes an address, so SetSlaveAddress is the only way to choose the
        /// target.
        /// </summary>
        void SetSlaveAddress(byte slaveAddress);

        void Write(byte[] data);

        bool TryWrite(byte[] data);

        void Read(uint nummberOfBytesToRead, out byte[] data);

        bool TryRead(uint nummberOfBytesToRead, out byte[] data);

        void WriteThenRead(byte[] writeData, uint numberOfBytesToRead, out byte[] readData);

        void Acquire();

        void Acquire(int timeout);

        void Release();

        void AcquireAsync();

        void ReleaseAsync();

        #endregion Methods
    }
}
