using System;
using System.Collections.Generic;
using CommLayer;
using DeviceLayerInterface.FeatureProperties;
using FeatureAlo;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Xunit;

public class FeatureAloTests
{
    private readonly FeatureAlo.FeatureAlo plugin = new FeatureAlo.FeatureAlo();
    /// <summary>
    /// The driver reads and writes this very array, so the tests check its bytes directly.
    /// </summary>
    private readonly byte[] bank5 = { 0, 0, 0, 0, 42, 1, 0 };
    private readonly List<string> errors = new List<string>();
    private readonly LedDriver driver;

    public FeatureAloTests()
    {
        driver = new LedDriver(new Dictionary<ushort, byte[]> { { 5, bank5 } });
    }

    private AloViewModelData ViewModel()
    {
        var viewModel = (AloViewModelData)plugin.GetViewModel(1);
        plugin.InitializeViewModel(new PropertiesAlo { AloValueMin = 10, AloValueMax = 90 }, viewModel);
        return viewModel;
    }

    private FeatureDataHandlerBase Handler(string scriptId, FeatureViewModel viewModel)
    {
        var handler = plugin.GetDataHandler(viewModel);
        handler.Script = plugin.GetScript(scriptId, driver);
        handler.ReadNode = handler.WriteNode = new NetworkNode();
        handler.ErrorMessage += errors.Add;
        return handler;
    }

    [Fact]
    public void ViewModelTakesDriverLimitsAndReportsEdits()
    {
        var viewModel = (AloViewModelData)plugin.GetViewModel(1);
        // Before InitializeViewModel the model holds the defaults 0..100, level 100, off, in
        // percent.
        Assert.Equal((0, 100, 100, false, "%"), (viewModel.AloValue.Min, viewModel.AloValue.Max, viewModel.AloValue.Value, viewModel.FeatureEnabled, viewModel.AloValue.Unit));
        var changes = 0;
        viewModel.ViewModelChanged += (sender, edited) => changes++;

        plugin.InitializeViewModel(new PropertiesAlo { AloValueMin = 10, AloValueMax = 90 }, viewModel);
        Assert.Equal((10, 90), (viewModel.AloValue.Min, viewModel.AloValue.Max));
        viewModel.AloValue.Value = 91;
        Assert.False(viewModel.IsValid);
        viewModel.AloValue.Value = 90;
        Assert.True(viewModel.IsValid);
        // 91 is above Max 90 and so is invalid, while 90 passes because the limit check includes
        // both ends; the two edits give exactly two change events, so InitializeViewModel is
        // expected to raise none.
        Assert.Equal(2, changes);
    }

    [Fact]
    public void InitializeViewModelRefusesNullAndForeignViewModels()
    {
        Assert.Throws<ArgumentException>(() => plugin.InitializeViewModel(new PropertiesAlo(), null));
        // A null model must fail with ArgumentException, and a model of another feature with
        // InvalidCastException.
        Assert.Throws<InvalidCastException>(() => plugin.InitializeViewModel(new PropertiesAlo(), new OtherViewModel()));
    }

    [Theory]
    [InlineData("PC")]
    [InlineData("ECU")]
    public void ReadFillsTempModelFromBank5(string scriptId)
    {
        var handler = Handler(scriptId, ViewModel());
        handler.ReadEnabled();
        handler.ReadConfiguration();

        var fromDevice = (AloViewModelData)handler.TempModel;
        // The bank 5 bytes 42 and 1 read back as level 42, on.
        Assert.Equal((42, true), (fromDevice.AloValue.Value, fromDevice.FeatureEnabled));
        Assert.Empty(errors);
    }

    [Fact]
    public void UnknownScriptIdGivesNoScript()
    {
        Assert.Null(plugin.GetScript("USB", driver));
    }

    [Theory]
    [InlineData("PC")]
    [InlineData("ECU")]
    public void WriteStoresLevelAndFlagAndRefusesOutOfRange(string scriptId)
    {
        var viewModel = ViewModel();
        var handler = Handler(scriptId, viewModel);
        viewModel.AloValue.Value = 75;
        viewModel.FeatureEnabled = false;
        handler.WriteConfiguration();
        Assert.Equal(new byte[] { 75, 0 }, bank5[4..6]);
        // After the write the bank must be locked again, so a direct write to it fails.
        Assert.Throws<InvalidOperationException>(() => driver.WriteMemoryBank(5, 0, new byte[1], null));
        handler.ReadEnabled();
        handler.ReadConfiguration();
        Assert.True(viewModel.EqualsViewModelFromDevice(handler.TempModel, true, true));
        Assert.Empty(errors);

        // 101 is above 90 and -1 is below 10; each write is refused with one error, and the bytes
        // stay 75 and 0.
        foreach (var level in new[] { 101, -1 })
        {
            viewModel.AloValue.Value = level;
            handler.WriteConfiguration();
        }
        Assert.Equal(new byte[] { 75, 0 }, bank5[4..6]);
        Assert.Equal(2, errors.Count);
        handler.ReadConfiguration();
        // The model now holds -1 while the device still holds 75, so the levels differ.
        Assert.False(viewModel.EqualsViewModelFromDevice(handler.TempModel, false, true));
    }

    [Fact]
    public void SaveAndLoadKeepTheSettingsAndReportBadData()
    {
        var viewModel = ViewModel();
        var handler = (IFileDataHandler)Handler("PC", viewModel);
        viewModel.AloValue.Value = 33;
        viewModel.FeatureEnabled = true;
        Assert.True(handler.IsDataValidForSaving());
        var data = handler.GetFeatureData(true);
        var loaded = (AloViewModelData)handler.SetFeatureData(data, true, true);
        Assert.Equal((33, true), (loaded.AloValue.Value, loaded.FeatureEnabled));
        Assert.Empty(errors);

        data.ItemData.Remove("Enabled");
        // Without the Enabled table the load gives null; a level of 95 then makes the data unfit
        // to save, asking for the data gives no items, and two errors are reported in all.
        Assert.Null(handler.SetFeatureData(data, true, true));
        viewModel.AloValue.Value = 95;
        Assert.False(handler.IsDataValidForSaving());
        Assert.Empty(handler.GetFeatureData(true).ItemData);
        Assert.Equal(2, errors.Count);
    }

    private class OtherViewModel : FeatureViewModel
    {
        public OtherViewModel() : base("OTHER", "Other", 1, null) { }

        public override object Clone() => this;

        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration) => false;

        public override void InitializeParameterDictionary() { }
    }
}
