// Does the configurator's part: loads the ALO plug-in and runs its four jobs on the stand-in LED driver.
// Usage: dotnet run --project example -- <PC|ECU> <level> <true|false> <file>
using System;
using System.Collections.Generic;
using System.Data;
using CommLayer;
using DeviceLayerInterface.FeatureProperties;
using FeatureAlo;
using FeatureGenerics.DataHandler;
using NetworkLayout;

// Fewer than four arguments throw IndexOutOfRangeException here, and text that int.Parse or
// bool.Parse cannot read throws FormatException, all before the plug-in is loaded.
string scriptId = args[0];
int level = int.Parse(args[1]);
bool enabled = bool.Parse(args[2]);
string file = args[3];

// View model
var plugin = new FeatureAlo.FeatureAlo();
Console.WriteLine($"Feature {plugin.FeatureId}");
var viewModel = (AloViewModelData)plugin.GetViewModel(1);
// The limits 10 and 90 replace the model's default range, so a level outside 10..90 later makes
// the model invalid.
plugin.InitializeViewModel(new PropertiesAlo { AloValueMin = 10, AloValueMax = 90 }, viewModel);
var aloValue = viewModel.AloValue;
Console.WriteLine($"{aloValue.Name}: {aloValue.Min}..{aloValue.Max} {aloValue.Unit}, level {aloValue.Value}, on {viewModel.FeatureEnabled}");

// The driver: bank 5 holds the level at offset 4 and the on/off flag at offset 5.
byte[] bank5 = { 0, 0, 0, 0, 50, 1, 0, 0 };
// The driver keeps this very array as bank 5, so its writes show in the dump printed after
// writing.
var script = plugin.GetScript(scriptId, new LedDriver(new Dictionary<ushort, byte[]> { { 5, bank5 } }));
// An id other than PC or ECU gives no script, and the run then ends with exit code 1.
if (script == null)
{
    Console.WriteLine($"Unknown script id {scriptId}: use PC or ECU");
    return 1;
}
Console.WriteLine($"Script {scriptId} uses memory banks {string.Join(", ", script.UsedMemoryBanks())}");
var handler = plugin.GetDataHandler(viewModel);
handler.Script = script;
handler.ReadNode = handler.WriteNode = new NetworkNode();
handler.ErrorMessage += message => Console.WriteLine($"Error: {message}");

// Read
handler.ReadEnabled();
handler.ReadConfiguration();
var fromDevice = (AloViewModelData)handler.TempModel;
Console.WriteLine($"Read: level {fromDevice.AloValue.Value}, on {fromDevice.FeatureEnabled}");
// The view model takes over the values just read, so the edits below start from the device's
// state.
viewModel.Copy(fromDevice);

// Write, then read back to verify
aloValue.Value = level;
viewModel.FeatureEnabled = enabled;
// The tests expect a level outside 10..90 to be refused with an error event, leaving bank 5
// unchanged.
handler.WriteConfiguration();
Console.WriteLine($"Bank 5: {string.Join(" ", bank5)}");
handler.ReadEnabled();
handler.ReadConfiguration();
// Reading again refreshes TempModel, which is then compared with the edited model on both the
// on/off flag and the level.
Console.WriteLine($"Verified: {viewModel.EqualsViewModelFromDevice(handler.TempModel, true, true)}");

// Save and load
var fileHandler = (IFileDataHandler)handler;
Console.WriteLine($"Valid for saving: {fileHandler.IsDataValidForSaving()}");
var saved = new DataSet(plugin.FeatureId);
foreach (var item in fileHandler.GetFeatureData(true).ItemData.Values)
{
    saved.Tables.Add(item.FeatureData);
}
// WriteSchema stores the column types with the rows, so ReadXml can rebuild typed tables.
saved.WriteXml(file, XmlWriteMode.WriteSchema);

var read = new DataSet();
read.ReadXml(file);
var data = new FeatureData(plugin.FeatureId, null, 1);
foreach (DataTable table in read.Tables)
{
    data.ItemData.Add(table.TableName, new FeatureItemData { ItemName = table.TableName, FeatureData = table });
}
// Each table name becomes the item key; the tests expect a missing item such as Enabled to make
// this return null.
var loaded = (AloViewModelData)fileHandler.SetFeatureData(data, true, true);
Console.WriteLine(loaded == null ? $"Nothing loaded from {file}" : $"Loaded from {file}: level {loaded.AloValue.Value}, on {loaded.FeatureEnabled}");
return 0;
