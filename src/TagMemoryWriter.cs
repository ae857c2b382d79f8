using System;
using NetworkLayout;
using CommLayerInterface;

internal class TagMemoryWriter : MemoryBankPoller
{
    public TagMemoryWriter(CommLayer.ICommunicationManager commManager)
        : base(commManager)
    { }

    protected override void WriteConfigDevice(bool enabled, int value, NetworkNode node)
    {
        byte[] data = new byte[7 - 5];

        data[1] = Convert.ToByte(enabled);
        data[0] = (byte)value;

        UnlockMemoryBank(((ushort)0x0005), node);
        WriteMemoryBank(((ushort)0x0005), ((byte)0x0004), data, node);
        LockMemoryBank(((ushort)0x0005), node);
    }
}
