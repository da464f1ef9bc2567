/*
 * Implemented by the commands here to reload view state from the card.
 */
namespace I2CBoardApplication.Interfaces
{
    public interface ISync
    {
        void Sync();
    }
}
