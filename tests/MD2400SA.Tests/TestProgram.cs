using System;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using MisaVia;
using MisaVia.Protocol;
using Xunit;

// Several test classes share the PcConfig singleton, so they run one after the other.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MD2400SA.Tests
{
    /// <summary>The parts of PcConfig the tests reach without running Initialise, which opens windows.</summary>
    internal static class TestProgram
    {
        /// <summary>PcConfig's own reply check, as it hands it to the serial link.</summary>
        internal static readonly Func<List<byte>, SendValue, bool> CheckPacket = (Func<List<byte>, SendValue, bool>)Delegate.CreateDelegate(
            typeof(Func<List<byte>, SendValue, bool>), Singleton<PcConfig>.Instance,
            typeof(PcConfig).GetMethod("CheckPacket", BindingFlags.NonPublic | BindingFlags.Instance));

        /// <summary>Gives PcConfig the program's own texts, as Initialise does.</summary>
        internal static void LoadTexts()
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
