/*
 * Every family of part B is found by SearchI2CBoards from its factory signature on the default bus.
 */
using PELRERIO.Cards;
using I2CBoards.Tests;
using PELRERIO.Cards.ADQ_CDI_TCU_Components;
using PELRERIO.Cards.Components;
using PELRERIO.Cards.Constants.Structures;
using System;
using System.Collections.Generic;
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
            Assert.Equal(2, f.ADQ_CDI_BB_Rev2s.Count);   // revisions 2.7 and 2.3
            Assert.Single(f.ADQ_CDI_ABs);
            Assert.Single(f.ADQ_CDI_PBs);
            Assert.Equal(new[] { "1.3", "1.4", "1.3", "1.2" }, f.ADQ_CDI_TCUs.Select(t => $"{t.FactorySignature.majorRevisionNumber}.{t.FactorySignature.minorRevisionNumber}"));
            Assert.Equal(new[] { typeof(ADQ_CDI_TCU_EXT1), typeof(ADQ_CDI_TCU_EXT2), typeof(ADQ_CDI_TCU_EXT3) },
                f.ADQ_CDI_TCUs.OfType<ADQ_CDI_TCU_1_3>().Select(t => t.Extension.GetType()));
            Assert.IsType<ADQ_CDI_TCU_Legacy>(f.ADQ_CDI_TCUs[3]);
            Assert.Single(f.ADQ_CDI_TCU_LCs);
        }

        [Fact]
        public void BoardPathsHoldTheirOwnSwitchOnce()
        {
            // the search reaches the SCU-BB's EEPROM through its switch 0x70, which the board adds itself
            Assert.Equal("path: 0x71|2->0x70|1", Assert.Single(Bus.Factory.ADQ_SCU_BBs).StringI2CPath());
            Assert.Equal("path: 0x71|8->0x75|1", Assert.Single(Bus.Factory.ADQ_SCU_PB_50s).StringI2CPath());
        }
    

        [Fact]
        public void ACdiBbOfRevision1EndsTheSearch()
        {
            // the blank EEPROM behind the SCU-BB-LC's channel 1 gets a revision-1 CDI-BB signature
            var eeprom = new Eeprom(Bus.LcModule, 0x50, Signatures.PathOf(Bus.LcModule, "/70.1/74.0"));
            Bus.LcModule.Acquire();
            try
            {
                eeprom.SaveDataAdmin(new List<ItemHeader> { Signatures.Signature("ADQ-CDI-BB", 1, 0, "CDIB0009") });
            }
            finally
            {
                Bus.LcModule.Release();
            }
            try
            {
                Bus.Factory.RemoveI2CBoards();
                Assert.Throws<NotImplementedException>(() => Bus.Factory.SearchI2CBoards(Bus.LcModule));
            }
            finally
            {
                Bus.LcModule.Acquire();
                eeprom.WriteAdmin(0x0040, Enumerable.Repeat((byte)0xFF, 12).ToArray());
                Bus.LcModule.Release();
                Bus.Search();
            }
            Assert.Single(Bus.Factory.ADQ_SCU_BB_LCs);
        }
    }
}
