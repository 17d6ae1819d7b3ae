using System;
using SpinFire.LinearAlgebra.Utilities;
using Xunit;

namespace SpinFire.Tests.LinearAlgebra
{
    public class AngleUtilitiesTests
    {
        [Fact]
        public void ProtectedAcosClampsRoundingOverflowInsteadOfGivingNaN()
        {
            Assert.Equal(0.0, AngleUtilities.ProtectedAcos(1.0000000002));
            Assert.Equal(Math.PI, AngleUtilities.ProtectedAcos(-1.0000000002));
            Assert.Equal(Math.PI / 2, AngleUtilities.ProtectedAcos(0.0), 12);
        }
    }
}
