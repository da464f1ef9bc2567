using System.Linq;
using PELRERIO.Cards.Constants.Structures;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PELRERIO.Tests
{
    public class PelrerioTests
    {
        [Fact]
        public void Signatures_of_one_board_are_equal_so_a_second_search_skips_it()
        {
            FactorySignature first = Signature("ADQ-SCU-BB", "00001234");
            FactorySignature again = Signature("ADQ-SCU-BB", "00001234");
            FactorySignature other = Signature("ADQ-SCU-BB", "00001235");

            Assert.Contains(again, new[] { first }.ToList());
            Assert.DoesNotContain(other, new[] { first }.ToList());
        }

        private static FactorySignature Signature(string family, string serial)
        {
            var signature = new FactorySignature();
            family.ToCharArray().CopyTo(signature.Signature.ProductFamily, 0);
            serial.ToCharArray().CopyTo(signature.Signature.SerialNumber, 0);
            signature.Signature.majorRevisionNumber = 2;
            return signature;
        }
    }
}
