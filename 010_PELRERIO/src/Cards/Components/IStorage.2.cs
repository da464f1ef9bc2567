/*
 * Contract for addressable byte storage with a start address, a size, and byte-array save and
 * load.
 */
namespace PELRERIO.Cards.Components
{
    public interface IStorage
    {
        uint FirstAddress();
        uint Size();
        void Save(uint address, byte[] data);
        void Load(uint address, uint bytesToRead, out byte[] data);
    }
}
