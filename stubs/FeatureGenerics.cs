// Stand-in for the configurator's FeatureGenerics library: only the members that the plug-in and the example use.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility;
using Utility.Types;

namespace FeatureGenerics
{
    public static class FeatureGenericStrings
    {
        public const string DataHandler_Error_FeatureDataIsInvalid = "The data of feature {0} is invalid.";
        public const string DataHandler_Error_WhileLoadingFeatureValues = "Error while loading the values of feature {0}.";
        public const string Validator_ViewModelIsNull = "The view model is null.";
        public const string Validator_ViewModelTypeIncorrect = "The view model of feature {0} has the wrong type.";
        public const string ViewModel_Percentage = "%";
        public const string Script_FeatureValueNotWithinRange = "Feature {0}: {1} is not within its range.";
    }
}

namespace FeatureGenerics.ViewModel
{
    public class ParameterChangedEventArgs : EventArgs { }

    public abstract class Parameter
    {
        protected Parameter(string key, string name)
        {
            Key = key;
            Name = name;
        }

        public string Key { get; }
        public string Name { get; }
        public string Unit { get; set; }

        public event EventHandler<ParameterChangedEventArgs> ValueChanged;

        public abstract bool IsWithinLimits { get; }

        protected void OnValueChanged() => ValueChanged?.Invoke(this, new ParameterChangedEventArgs());

        internal abstract void CopyFrom(Parameter other);

        internal abstract bool ValueEquals(Parameter other);
    }

    public class Parameter<T> : Parameter where T : IComparable<T>
    {
        private T value;

        public Parameter(string key, string name) : base(key, name) { }

        public T Min { get; set; }
        public T Max { get; set; }

        public T Value
        {
            get => value;
            set
            {
                this.value = value;
                OnValueChanged();
            }
        }

        public override bool IsWithinLimits => Value.CompareTo(Min) >= 0 && Value.CompareTo(Max) <= 0;

        internal override void CopyFrom(Parameter other)
        {
            var parameter = (Parameter<T>)other;
            Min = parameter.Min;
            Max = parameter.Max;
            Value = parameter.Value;
        }

        internal override bool ValueEquals(Parameter other) => EqualityComparer<T>.Default.Equals(Value, ((Parameter<T>)other).Value);
    }

    public abstract class FeatureViewModel
    {
        protected bool _enabled;

        protected FeatureViewModel(string featureId, string readableName, int featureVersion, int? featureIdExtension)
        {
            FeatureId = featureId;
            ReadableName = readableName;
            FeatureVersion = featureVersion;
            FeatureIdExtension = featureIdExtension;
        }

        public string FeatureId { get; }
        public string ReadableName { get; }
        public int FeatureVersion { get; }
        public int? FeatureIdExtension { get; }
        public Dictionary<string, Parameter> Parameters { get; protected set; }
        public bool FireEvents { get; set; } = true;
        public bool IsValid { get; private set; } = true;

        public bool FeatureEnabled
        {
            get => _enabled;
            set
            {
                _enabled = value;
                InvokeViewModelChanged(true);
            }
        }

        /// <summary>Raised when the model changes; the flag tells whether it was an edit rather than a copy.</summary>
        public event EventHandler<bool> ViewModelChanged;

        public void Validate() => IsValid = Parameters.Values.All(parameter => parameter.IsWithinLimits);

        public abstract object Clone();

        public abstract bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration);

        public abstract void InitializeParameterDictionary();

        public virtual void Copy(FeatureViewModel model)
        {
            _enabled = model.FeatureEnabled;
            foreach (var parameter in Parameters)
            {
                parameter.Value.CopyFrom(model.Parameters[parameter.Key]);
            }
            Validate();
        }

        protected void SubscribeEvents()
        {
            foreach (var parameter in Parameters.Values)
            {
                parameter.ValueChanged += ParameterChanged;
            }
        }

        protected void UnsubscribeEvents()
        {
            foreach (var parameter in Parameters.Values)
            {
                parameter.ValueChanged -= ParameterChanged;
            }
        }

        protected virtual void ParameterChanged(object sender, ParameterChangedEventArgs eventArgs)
        {
            Validate();
            InvokeViewModelChanged(true);
        }

        protected void InvokeViewModelChanged(bool edited) => ViewModelChanged?.Invoke(this, edited);

        protected bool EqualsWithParams(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            return (!compareEnable || FeatureEnabled == other.FeatureEnabled)
                && (!compareConfiguration || Parameters.All(parameter => parameter.Value.ValueEquals(other.Parameters[parameter.Key])));
        }
    }
}

namespace FeatureGenerics.Interfaces
{
    public interface IFeatures { }

    public interface IFeaturePlugin
    {
        string FeatureId { get; }
        FeatureScript GetScript(string scriptId, ICommunicationManager commManager, object specialParametersObject = null);
        FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null, object specialParametersObject = null);
        void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null);
        FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null);
    }
}

namespace FeatureGenerics.Scripts
{
    public abstract class FeatureScript
    {
        private readonly ICommunicationManager commManager;

        protected FeatureScript(ICommunicationManager commManager, CancellationToken cancellationToken)
        {
            this.commManager = commManager;
        }

        public Dictionary<string, DataTable> FeatureData { get; } = new Dictionary<string, DataTable>();

        /// <summary>Raised with the feature name when data read from the device has arrived.</summary>
        public event Action<string> FeatureDataReceived;

        public DataTable GetData(string featureName) => FeatureData[featureName];

        public virtual List<ushort> UsedMemoryBanks() => new List<ushort>();

        protected void QueueAction(Action action, string featureName, ReadWriteStatus status, NetworkNode node)
        {
            action();
            if (status == ReadWriteStatus.Reading)
            {
                FeatureDataReceived?.Invoke(featureName);
            }
        }

        protected void ReadMemoryBank(ushort bank, byte offset, byte length, Action<CommunicationMessage> callback, NetworkNode node)
        {
            callback(commManager.ReadMemoryBank(bank, offset, length, node));
        }

        protected void WriteMemoryBank(ushort bank, byte offset, byte[] data, NetworkNode node) => commManager.WriteMemoryBank(bank, offset, data, node);

        protected void UnlockMemoryBank(ushort bank, NetworkNode node) => commManager.UnlockMemoryBank(bank, node);

        protected void LockMemoryBank(ushort bank, NetworkNode node) => commManager.LockMemoryBank(bank, node);

        /// <summary>One command that writes the data, unlocking the bank for it and locking it again when asked.</summary>
        protected void WriteCommandEntry(ushort bank, byte offset, byte[] data, NetworkNode node, bool unlockForWriting)
        {
            if (unlockForWriting)
            {
                UnlockMemoryBank(bank, node);
            }
            WriteMemoryBank(bank, offset, data, node);
            if (unlockForWriting)
            {
                LockMemoryBank(bank, node);
            }
        }
    }
}

namespace FeatureGenerics.DataHandler
{
    public class FeatureItemData
    {
        public string ItemName { get; set; }
        public DataTable FeatureData { get; set; }
    }

    public class FeatureData
    {
        public FeatureData(string featureId, int? featureIdExtension, int featureVersion)
        {
            FeatureId = featureId;
            FeatureIdExtension = featureIdExtension;
            FeatureVersion = featureVersion;
        }

        public string FeatureId { get; }
        public int? FeatureIdExtension { get; }
        public int FeatureVersion { get; }
        public Dictionary<string, FeatureItemData> ItemData { get; } = new Dictionary<string, FeatureItemData>();
    }

    public interface IFileDataHandler
    {
        bool IsDataValidForSaving();
        FeatureData GetFeatureData(bool allowSaving);
        FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration);
    }

    public abstract class FeatureDataHandlerBase
    {
        private FeatureScript script;

        protected FeatureDataHandlerBase(FeatureViewModel model, Feature feature)
        {
            Model = model;
            TempModel = (FeatureViewModel)model.Clone();
            FeatureId = feature.FeatureId;
        }

        public FeatureViewModel Model { get; }
        public FeatureViewModel TempModel { get; }
        public string FeatureId { get; }
        public NetworkNode ReadNode { get; set; }
        public NetworkNode WriteNode { get; set; }

        public FeatureScript Script
        {
            get => script;
            set
            {
                script = value;
                script.FeatureDataReceived += HandleFeatureDataReceived;
            }
        }

        public event Action<string> ErrorMessage;

        public abstract void ReadEnabled();

        public abstract void ReadConfiguration();

        public abstract void WriteConfiguration();

        public abstract void HandleFeatureDataReceived(string featureName);

        protected void ExecuteReadWriteFunction(Action function, string featureName)
        {
            try
            {
                function();
            }
            catch (Exception exception)
            {
                InvokeErrorMessage(exception.Message, exception);
            }
        }

        protected void InvokeErrorMessage(string message, Exception exception) => ErrorMessage?.Invoke(message);
    }
}
