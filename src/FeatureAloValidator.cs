/*
 * Applies device-reported minimum and maximum limits to an Alo view model after checking that the
 * model exists and has the right type.
 */
using System;
using DeviceLayerInterface;
using DeviceLayerInterface.FeatureProperties;
using FeatureAlo;
using FeatureGenerics;
using FeatureGenerics.ViewModel;

internal static class AloPropertyValidator
{
    internal static void ApplyDeviceProperties(IDeviceProperties properties, FeatureViewModel model)
    {
        // A null model throws ArgumentException, and a model of another type throws
        // InvalidCastException.
        if (model == null)
        {
            throw new ArgumentException(FeatureGenericStrings.Validator_ViewModelIsNull);
        }
        if (!(model is AloViewModelData viewModel))
        {
            throw new InvalidCastException(string.Format(FeatureGenericStrings.Validator_ViewModelTypeIncorrect, model.FeatureId));
        }
        // Properties that do not implement IPropertiesAlo arrive as null and change nothing.
        ApplyDeviceProperties(properties as IPropertiesAlo, viewModel);
    }

    private static void ApplyDeviceProperties(IPropertiesAlo properties, AloViewModelData model)
    {
        if (properties == null)
        {
            return;
        }
        // Each bound is applied independently. A missing value keeps the model's current bound,
        // such as the default 0 or 100.
        if (properties.AloValueMin.HasValue)
        {
            model.AloValue.Min = properties.AloValueMin.Value;
        }
        if (properties.AloValueMax.HasValue)
        {
            model.AloValue.Max = properties.AloValueMax.Value;
        }
    }
}
