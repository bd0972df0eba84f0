using System.Reflection;
using System.Resources;
using MisaVia;
using Xunit;

// Several test classes share the PcConfig singleton, so they run one after the other.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MD2400SA.Tests
{
    /// <summary>
    /// PcConfig reads its texts once Initialise ran, which opens windows; the tests give it the
    /// program's own resources the same way.
    /// </summary>
    internal static class ProgramTexts
    {
        internal static void Load()
        {
            Set("mResourceManager", "MD2400SA.Properties.Resources");
            Set("mResourceManagerLog", "MD2400SA.Properties.logentrytypes");
        }

        static void Set(string field, string baseName)
        {
            typeof(PcConfig).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(Singleton<PcConfig>.Instance, new ResourceManager(baseName, typeof(PcConfig).Assembly));
        }
    }
}
