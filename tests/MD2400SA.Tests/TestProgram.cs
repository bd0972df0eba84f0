using System;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using MisaVia;
using MisaVia.Detector;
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

        /// <summary>Runs PcConfig's InitData on the lists Initialise makes: the registered types and behaviours.</summary>
        internal static void InitData()
        {
            PcConfig config = Singleton<PcConfig>.Instance;
            foreach (string list in new[] { "Detectors", "Behaviour", "ControlFlags" })
            {
                PropertyInfo property = typeof(PcConfig).GetProperty(list);
                property.SetValue(config, Activator.CreateInstance(property.PropertyType));
            }
            foreach (string list in new[] { "mDetectorsEN54", "mDetectorsReach" })
            {
                typeof(PcConfig).GetField(list, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(config, new List<DetectorType>());
            }
            typeof(PcConfig).GetMethod("InitData", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(config, null);
        }

        static void Set(string field, string baseName)
        {
            typeof(PcConfig).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(Singleton<PcConfig>.Instance, new ResourceManager(baseName, typeof(PcConfig).Assembly));
        }
    }
}
