/*
 * Holds the Alo feature's single integer parameter, a percentage, in the parameter dictionary
 * inherited from the generic view model. The model also carries an enabled flag. Construction
 * builds the dictionary first and then sets the defaults. Cloning goes through a private copy
 * constructor. Only models of this type compare equal from the device, and parameter change
 * notifications are forwarded only while events are allowed.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using FeatureGenerics;
using FeatureGenerics.ViewModel;

namespace FeatureAlo
{
    public class AloViewModelData : FeatureViewModel
    {
        private static class ParameterKeys
        {
            public static string ValueKey
            {
                get
                {
                    // The same string serves as the dictionary key and as the parameter's name, so
                    // AloValue finds its entry only while both stay in sync.
                    return Strings.LocalizedString;
                }
            }
        }

        /// <summary>
        /// Throws if InitializeParameterDictionary has not run or the entry is not a
        /// Parameter&lt;int&gt;.
        /// </summary>
        public Parameter<int> AloValue => (Parameter<int>)base.Parameters[ParameterKeys.ValueKey];

        public AloViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // Must precede the AloValue lines below, which look up the dictionary entry. New
            // models start disabled, limited to 0–100 and set to 100.
            InitializeParameterDictionary();
            _enabled = false;
            AloValue.Min = 0;
            AloValue.Max = 100;
            AloValue.Value = 100;
        }

        private AloViewModelData(AloViewModelData model)
            : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            // Calls the base Copy directly rather than this class's override, so cloning raises no
            // ViewModelChanged event.
            InitializeParameterDictionary();
            base.Copy(model);
        }

        public override object Clone()
        {
            return new AloViewModelData(this);
        }

        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            // Any other view model type is never equal. Otherwise the generic parameter comparison
            // decides, honouring the enable and configuration flags.
            if (!(other is AloViewModelData))
            {
                return false;
            }
            return EqualsWithParams(other, compareEnable, compareConfiguration);
        }

        public override void Copy(FeatureViewModel model)
        {
            base.Copy(model);
            InvokeViewModelChanged(false);
        }

        public sealed override void InitializeParameterDictionary()
        {
            base.Parameters = new Dictionary<string, Parameter>
            {
                {
                    ParameterKeys.ValueKey,
                    new Parameter<int>(ParameterKeys.ValueKey, Strings.LocalizedString)
                    {
                        Unit = FeatureGenericStrings.ViewModel_Percentage
                    }
                }
            };
        }

        protected override void ParameterChanged(object sender, ParameterChangedEventArgs eventArgs)
        {
            // Suppressing the base call while FireEvents is false keeps parameter edits from
            // raising change notifications.
            if (base.FireEvents)
            {
                base.ParameterChanged(sender, eventArgs);
            }
        }
    }
}
