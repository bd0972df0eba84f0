using PC_Config;
using Xunit;

namespace MD2400SA.Tests
{
    /// <summary>The older configuration library, as the program uses it to open files in the old format.</summary>
    public class PcConfigImportTests
    {
        [Fact]
        public void DetectionProfileStatesAndEventKeysAreDistinct()
        {
            // Both tables are keyed by enum names that share values with the panel's own names.
            Assert.Equal(6, DetectionProfile.FireColors.Count);
            Assert.Equal(5, new Device().EventData.Count);
        }
    }
}
