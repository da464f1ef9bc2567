/*
 * Every family of part B is found by SearchI2CBoards from its factory signature on the default bus.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.ADQ_CDI_TCU_Components;
using System.Linq;
using Xunit;

namespace I2CBoardsB.Tests
{
    public class SearchTests
    {
        [Fact]
        public void EveryFamilyIsFoundWithItsClass()
        {
            ADQ_Factory f = Bus.Factory;
            Assert.Single(f.ADQ_SCU_BBs);
            Assert.Single(f.ADQ_SCU_BB_LCs);
            Assert.Single(f.ADQ_SCU_PB_50s);
            Assert.Equal(2, f.ADQ_SCU_PB_50_Rev2s.Count);   // +-20 V and +-40 V
            Assert.Single(f.ADQ_SCU_ADJs);
            Assert.Single(f.ADQ_SCU_TSs);
            Assert.Single(f.ADQ_SCU_LC_BB_TAs);
            Assert.Single(f.ADQ_CDI_BB_Rev2s);
            Assert.Single(f.ADQ_CDI_ABs);
            Assert.Single(f.ADQ_CDI_PBs);
            Assert.Equal(new[] { "1.3", "1.4", "1.3", "1.2" }, f.ADQ_CDI_TCUs.Select(t => $"{t.FactorySignature.majorRevisionNumber}.{t.FactorySignature.minorRevisionNumber}"));
            Assert.Equal(new[] { typeof(ADQ_CDI_TCU_EXT1), typeof(ADQ_CDI_TCU_EXT2), typeof(ADQ_CDI_TCU_EXT3) },
                f.ADQ_CDI_TCUs.OfType<ADQ_CDI_TCU_1_3>().Select(t => t.Extension.GetType()));
            Assert.IsType<ADQ_CDI_TCU_Legacy>(f.ADQ_CDI_TCUs[3]);
            Assert.Single(f.ADQ_CDI_TCU_LCs);
        }
    }
}
