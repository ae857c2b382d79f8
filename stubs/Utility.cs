// Stand-in for the configurator's Utility library: only the members that the plug-in and the example use.
namespace Utility
{
    public class Feature
    {
        public Feature(string featureId, string shortName)
        {
            FeatureId = featureId;
            ShortName = shortName;
        }

        public string FeatureId { get; }
        public string ShortName { get; }
    }

    public static class FeatureSet
    {
        public static readonly AloFeature Alo = new AloFeature();

        public sealed class AloFeature : Feature
        {
            public AloFeature() : base("ALO", "ALO") { }

            public string Value => "Value";
            public string Enabled => "Enabled";
        }
    }

    public class PrivilegesData { }
}

namespace Utility.Types
{
    public class CancellationToken { }

    public enum ReadWriteStatus { Reading, Writing }
}
