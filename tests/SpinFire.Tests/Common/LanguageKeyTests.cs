using System;
using System.IO;
using System.Linq;
using Xunit;

namespace SpinFire.Tests.Common
{
    // The code looks its text up by key (TryFindResource/FindResource) and many callers throw or
    // show nothing on a missing key: the main program's start (the Home page's Getting Started
    // links), Settings > Application, the options' labels and tooltips, the measurement panel's
    // hint line. missing-keys.txt lists the keys that were missing; en-US must hold each of them.
    public class LanguageKeyTests
    {
        [Fact]
        public void EnglishHoldsEveryLookedUpKey()
        {
            var keys = EnumLabelTests.EnglishKeys();
            var lookedUp = File.ReadAllLines(Path.Combine(EnumLabelTests.RepositoryFolder(), "tests/SpinFire.Tests/Common/missing-keys.txt"))
                .Where(line => !line.StartsWith("#"))
                .SelectMany(line => line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries));

            Assert.All(lookedUp, key => Assert.Contains(key, keys));
        }
    }
}
