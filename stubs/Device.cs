// Stand-in for the configurator's NetworkLayout, CommLayerInterface, CommLayer and DeviceLayerInterface
// libraries, and for an LED driver with memory banks: only the members that the plug-in and the example use.
using System;
using System.Collections.Generic;
using CommLayerInterface;
using NetworkLayout;

namespace NetworkLayout
{
    public class NetworkNode { }
}

namespace CommLayerInterface
{
    public class CommunicationMessage
    {
        public byte[] Data { get; set; }
    }
}

namespace CommLayer
{
    public interface ICommunicationManager
    {
        CommunicationMessage ReadMemoryBank(ushort bank, byte offset, byte length, NetworkNode node);
        void WriteMemoryBank(ushort bank, byte offset, byte[] data, NetworkNode node);
        void UnlockMemoryBank(ushort bank, NetworkNode node);
        void LockMemoryBank(ushort bank, NetworkNode node);
    }

    /// <summary>Stand-in LED driver: memory banks as byte arrays, each locked until it is unlocked.</summary>
    public class LedDriver : ICommunicationManager
    {
        private readonly Dictionary<ushort, byte[]> banks;
        private readonly HashSet<ushort> unlocked = new HashSet<ushort>();

        public LedDriver(Dictionary<ushort, byte[]> banks)
        {
            this.banks = banks;
        }

        public CommunicationMessage ReadMemoryBank(ushort bank, byte offset, byte length, NetworkNode node)
        {
            return new CommunicationMessage { Data = banks[bank].AsSpan(offset, length).ToArray() };
        }

        public void WriteMemoryBank(ushort bank, byte offset, byte[] data, NetworkNode node)
        {
            if (!unlocked.Contains(bank))
            {
                throw new InvalidOperationException($"Memory bank {bank} is locked.");
            }
            data.CopyTo(banks[bank], offset);
        }

        public void UnlockMemoryBank(ushort bank, NetworkNode node) => unlocked.Add(bank);

        public void LockMemoryBank(ushort bank, NetworkNode node) => unlocked.Remove(bank);
    }
}

namespace DeviceLayerInterface
{
    public interface IDeviceProperties { }
}

namespace DeviceLayerInterface.FeatureProperties
{
    public interface IPropertiesAlo : IDeviceProperties
    {
        int? AloValueMin { get; }
        int? AloValueMax { get; }
    }

    public class PropertiesAlo : IPropertiesAlo
    {
        public int? AloValueMin { get; set; }
        public int? AloValueMax { get; set; }
    }
}
