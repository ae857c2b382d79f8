/// <summary>
/// Reads an enabled flag and a value from one memory bank of a network node, and writes both back
/// as a command entry, using base-class read and write helpers. Each read passes a callback that
/// takes one byte from the reply data and adds it as a row.
/// </summary>
internal class MemoryBankPoller : AloScript
{
    public MemoryBankPoller(CommLayer.ICommunicationManager commManager)
        : base(commManager)
    {
    }

    public override System.Collections.Generic.List<ushort> UsedMemoryBanks()
    {
        return new System.Collections.Generic.List<ushort>() { (ushort)p.bl(5) };
    }

    protected override void ReadEnabledDevice(NetworkLayout.NetworkNode node)
    {
        // The reply goes to ReadEnabledMessage, which turns one data byte into the enabled row.
        base.ReadMemoryBank((ushort)p.bl(5), (byte)p.bl(4), (byte)p.bl(0), ReadEnabledMessage, node);
    }

    protected override void ReadEnabledMessage(CommLayerInterface.CommunicationMessage message)
    {
        byte flag = message.Data[p.bl(1)];
        // The row is true only when the byte equals p.bl(0).
        AddEnabledRow(flag == p.bl(0));
    }

    protected override void ReadValueDevice(NetworkLayout.NetworkNode node)
    {
        base.ReadMemoryBank((ushort)p.bl(5), (byte)p.bl(6), (byte)p.bl(0), ReadValueMessage, node);
    }

    protected override void ReadValueMessage(CommLayerInterface.CommunicationMessage message)
    {
        byte value = message.Data[p.bl(1)];
        AddValueRow(value);
    }

    protected override void WriteConfigDevice(bool enabled, int value, NetworkLayout.NetworkNode node)
    {
        byte[] data = new byte[p.bl(2)];
        data[p.bl(1)] = System.Convert.ToByte(enabled);
        // The cast keeps only the low eight bits of value, so 300 would be sent as 44.
        data[p.bl(0)] = (byte)value;
        // The buffer is reversed after filling, so each byte moves to its mirrored index before
        // the write.
        System.Array.Reverse(data);
        base.WriteCommandEntry((ushort)p.bl(7), (byte)p.bl(8), data, node, p.bl(0) != 0);
    }
}
