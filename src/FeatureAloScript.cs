/*
 * Abstract base for Alo device scripts. It keeps two one-column result tables in FeatureData,
 * keyed by the Enabled and Value item names. Read and write requests clear the matching table and
 * queue a derived-class device operation. Derived classes report results by adding rows through
 * AddEnabledRow and AddValueRow.
 */
using System;
using System.Data;
using System.Runtime.CompilerServices;
using CommLayer;
using CommLayerInterface;
using FeatureGenerics;
using FeatureGenerics.Scripts;
using NetworkLayout;
using Utility;
using Utility.Types;

internal abstract class AloScript : FeatureScript
{
    protected AloScript(ICommunicationManager commManager)
        : base(commManager, (CancellationToken)null)
    {
        // Both tables are named with the feature id but differ in their single column, bool for
        // Enabled and int for Value.
        DataTable dataTable = new DataTable(FeatureSet.Alo.FeatureId);
        DataTable enabledTable = new DataTable(FeatureSet.Alo.FeatureId);
        enabledTable.Columns.Add(FeatureSet.Alo.Enabled, typeof(bool));
        base.FeatureData.Add(FeatureSet.Alo.Enabled, enabledTable);
        dataTable.Columns.Add(FeatureSet.Alo.Value, typeof(int));
        base.FeatureData.Add(FeatureSet.Alo.Value, dataTable);
    }

    internal void ReadValue(NetworkNode node)
    {
        // Clearing first means a later GetData returns only this read's row, not one left from an
        // earlier request.
        base.FeatureData[FeatureSet.Alo.Value].Clear();
        QueueAction(() => ReadValueDevice(node), FeatureSet.Alo.Value, ReadWriteStatus.Reading, node);
    }

    internal void WriteConfiguration(bool enabled, int value, NetworkNode node)
    {
        // Accepts 0 through 100 inclusive. For example, 101 or -1 throws before the table is
        // cleared or anything is queued.
        if (value >= 0)
        {
            if (value <= 100)
            {
                base.FeatureData[FeatureSet.Alo.Value].Clear();
                QueueAction(() => WriteConfigDevice(enabled, value, node), FeatureSet.Alo.Value, ReadWriteStatus.Writing, node);
                return;
            }
            throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, FeatureSet.Alo.FeatureId, FeatureSet.Alo.Value));
        }
        throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, FeatureSet.Alo.FeatureId, FeatureSet.Alo.Value));
    }

    internal void ReadEnabled(NetworkNode node)
    {
        base.FeatureData[FeatureSet.Alo.Enabled].Clear();
        QueueAction(() => ReadEnabledDevice(node), FeatureSet.Alo.Enabled, ReadWriteStatus.Reading, node);
    }

    /// <summary>
    /// Adds a one-column row, so a handler reading row 0 sees the first result added since the last
    /// clear.
    /// </summary>
    protected void AddEnabledRow(bool enabled)
    {
        base.FeatureData[FeatureSet.Alo.Enabled].Rows.Add(new object[] { enabled });
    }

    protected void AddValueRow(int value)
    {
        base.FeatureData[FeatureSet.Alo.Value].Rows.Add(new object[] { value });
    }

    /// <summary>
    /// Device hooks implemented per script; the queued read and write actions call the *Device
    /// methods.
    /// </summary>
    protected abstract void ReadEnabledDevice(NetworkNode node);

    protected abstract void ReadValueMessage(CommunicationMessage message);

    protected abstract void ReadValueDevice(NetworkNode node);

    protected abstract void ReadEnabledMessage(CommunicationMessage message);

    protected abstract void WriteConfigDevice(bool enabled, int value, NetworkNode node);
}
