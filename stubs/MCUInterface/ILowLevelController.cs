// Stand-in for the outside MCUInterface library: the low-level controllers that DUTBase and
// DUTBasePin drive.

namespace MCUInterface
{
    /// <summary>
    /// Register access to a serially controlled chip.
    /// </summary>
    public interface ILowLevelController
    {
        void Open(string mcuIdentifier, int slaveAddress);
        void Close();
        void SetAddress(byte address);
        byte Read();
        void Write(byte data);
        void ReadRegisterMapFile(string fileName);
    }

    /// <summary>
    /// Port access to the pins of a pin-controlled chip.
    /// </summary>
    public interface ILowLevelControllerPin
    {
        void Open(string mcuIdentifier);
        void Close();
        void WriteReg(byte address, byte data);
        byte ReadReg(byte address);
    }
}
