/*
 * Converts the Alo view model to and from FeatureData for file storage, using one single-row table
 * per item. It also issues device reads and writes through an AloScript. Read results arrive via
 * HandleFeatureDataReceived and are written into TempModel, not the live Model.
 */
using FeatureAlo;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using System.Data;
using System.Runtime.CompilerServices;
using Utility;

internal class AloDataHandler : FeatureDataHandlerBase, IFileDataHandler
{
    /// <summary>
    /// Typed views of the base models. The cast throws if the base holds another view model type.
    /// </summary>
    private AloViewModelData Model => (AloViewModelData)base.Model;

    private AloViewModelData TempModel => (AloViewModelData)base.TempModel;

    public AloDataHandler(AloViewModel model)
        : base(model, FeatureSet.Alo)
    {
    }

    public bool IsDataValidForSaving()
    {
        return base.Model.IsValid;
    }

    public FeatureData GetFeatureData(bool allowSaving)
    {
        DataTable dataTable = null;
        FeatureItemData itemData = null;
        FeatureData featureData = new FeatureData(base.FeatureId, base.Model.FeatureIdExtension, base.Model.FeatureVersion);
        // An invalid model reports an error and returns a FeatureData with no items, rather than
        // null.
        if (!base.Model.IsValid)
        {
            string message = string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, base.FeatureId);
            base.InvokeErrorMessage(message, null);
            return featureData;
        }
        // Each item is a one-column, one-row table named after the item and stored under that same
        // name, which SetFeatureData relies on when reading it back.
        DataTable valueTable = new DataTable(FeatureSet.Alo.Value);
        valueTable.Columns.Add(FeatureSet.Alo.Value, typeof(int));
        itemData = new FeatureItemData();
        itemData.ItemName = FeatureSet.Alo.Value;
        itemData.FeatureData = valueTable;
        valueTable.Rows.Add(Model.AloValue.Value);
        featureData.ItemData.Add(itemData.ItemName, itemData);
        dataTable = new DataTable(FeatureSet.Alo.Enabled);
        dataTable.Columns.Add(FeatureSet.Alo.Enabled, typeof(bool));
        itemData = new FeatureItemData();
        itemData.ItemName = FeatureSet.Alo.Enabled;
        itemData.FeatureData = dataTable;
        dataTable.Rows.Add(Model.FeatureEnabled);
        featureData.ItemData.Add(itemData.ItemName, itemData);
        return featureData;
    }

    public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        FeatureItemData itemData = null;
        // Both items must be present. Otherwise an error is reported and null is returned, leaving
        // the model untouched.
        if (!data.ItemData.ContainsKey(FeatureSet.Alo.Enabled) || !data.ItemData.ContainsKey(FeatureSet.Alo.Value))
        {
            string message = string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, base.FeatureId);
            base.InvokeErrorMessage(message, null);
            return null;
        }
        // Values are loaded into a clone so the current model only changes if the caller adopts
        // the returned object.
        AloViewModelData aloViewModelData = (AloViewModelData)base.Model.Clone();
        itemData = data.ItemData[FeatureSet.Alo.Value];
        // Only row 0 is read. An empty table or a value of another type throws here.
        aloViewModelData.AloValue.Value = (int)itemData.FeatureData.Rows[0][FeatureSet.Alo.Value];
        itemData = data.ItemData[FeatureSet.Alo.Enabled];
        aloViewModelData.FeatureEnabled = (bool)itemData.FeatureData.Rows[0][FeatureSet.Alo.Enabled];
        // The clone is validated after both values are set, so its validity reflects the loaded
        // data.
        aloViewModelData.Validate();
        return aloViewModelData;
    }

    public override void ReadEnabled()
    {
        AloScript aloScript = (AloScript)base.Script;
        ExecuteReadWriteFunction(() => aloScript.ReadEnabled(ReadNode), FeatureSet.Alo.Enabled);
    }

    public override void ReadConfiguration()
    {
        AloScript aloScript = (AloScript)base.Script;
        ExecuteReadWriteFunction(() => aloScript.ReadValue(ReadNode), FeatureSet.Alo.Value);
    }

    public override void WriteConfiguration()
    {
        AloScript aloScript = (AloScript)base.Script;
        // Values are captured now so that model edits made before the queued action runs do not
        // change what is written.
        bool enabled = Model.FeatureEnabled;
        int aloValue = Model.AloValue.Value;
        // Enabled and value go to the device in one call, tracked under the Value item name.
        ExecuteReadWriteFunction(() => aloScript.WriteConfiguration(enabled, aloValue, WriteNode), FeatureSet.Alo.Value);
    }

    public override void HandleFeatureDataReceived(string featureName)
    {
        DataTable featureData = base.Script.GetData(featureName);
        if (featureName == FeatureSet.Alo.Enabled)
        {
            // Each item name updates only its own field; any other name is ignored.
            TempModel.FeatureEnabled = (bool)featureData.Rows[0][FeatureSet.Alo.Enabled];
        }
        else if (featureName == FeatureSet.Alo.Value)
        {
            TempModel.AloValue.Value = (int)featureData.Rows[0][FeatureSet.Alo.Value];
        }
    }
}
