/*
 * Plugin entry point for the Alo feature. It hands the framework a view model, a device script
 * chosen by id, a data handler bound to the view model, and applies device property limits to a
 * view model.
 */
using FeatureGenerics.Interfaces;
using FeatureGenerics.ViewModel;
using System.Runtime.CompilerServices;
using CommLayer;
using FeatureGenerics.Scripts;
using NetworkLayout;
using Utility;
using FeatureGenerics.DataHandler;

namespace FeatureAlo
{
    public class FeatureAlo : IFeaturePlugin
    {
        public string FeatureId => FeatureSet.Alo.FeatureId;

        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager, object specialParametersObject = null)
        {
            // Only the ids "PC" and "ECU" yield a script, each bound to the given communication
            // manager. Any other id returns null.
            if (scriptId == "PC")
            {
                return new MemoryBankPoller(commManager);
            }
            if (scriptId == "ECU")
            {
                return new TagMemoryWriter(commManager);
            }
            return null;
        }

        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null, object specialParametersObject = null)
        {
            // The featureId and readableName arguments are ignored. Id and short name always come
            // from FeatureSet.Alo.
            return new AloViewModel(FeatureSet.Alo.FeatureId, FeatureSet.Alo.ShortName, featureVersion);
        }

        public void InitializeViewModel(DeviceLayerInterface.IDeviceProperties properties, FeatureViewModel viewModel, NetworkLayout.NetworkNode readNode = null)
        {
            AloPropertyValidator.ApplyDeviceProperties(properties, viewModel);
        }

        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
        {
            // The "as" cast passes null to the handler when the view model is not an AloViewModel.
            return new AloDataHandler(viewModel as AloViewModel);
        }
    }
}
