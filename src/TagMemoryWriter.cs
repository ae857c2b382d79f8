/*
 * Writes a two-byte enable flag and value to offset 0x0004 of a node's memory bank 0x0005,
 * unlocking the bank first and relocking it afterward.
 */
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
        byte[] data = new byte[2];

        // Byte 1 holds the flag as 1 or 0, and byte 0 holds the value.
        data[1] = Convert.ToByte(enabled);
        data[0] = (byte)value;

        UnlockMemoryBank(0x0005, node);
        WriteMemoryBank(0x0005, 0x0004, data, node);
        LockMemoryBank(0x0005, node);
    }
}
