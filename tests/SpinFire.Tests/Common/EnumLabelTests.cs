using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.IO.Options.Visualization;
using SpinFire.Library.Models;
using SpinFire.Viewer.Interfaces;
using Xunit;

namespace SpinFire.Tests.Common
{
    // A combo box of an enum's values (SavingComboBoxPropertyViewModel) labels each value with the
    // English string keyed by its name plus a postfix; a missing one stops the dialog: the Centro
    // connection dialog's catalog views, the standard views dialog's projections. The part
    // properties charts window labels its chart types by their bare names the same way, and the
    // measurement panel titles a physical properties markup by its property's bare name.
    public class EnumLabelTests
    {
        [Theory]
        [InlineData(typeof(CatalogViewType), "CatalogView")]
        [InlineData(typeof(CameraProjection), "Mode")]
        [InlineData(typeof(PhysicalProperty), "")]
        public void EveryValueHasItsEnglishLabel(Type enumType, string postfix)
        {
            var keys = EnglishKeys();

            Assert.All(Enum.GetNames(enumType), name => Assert.Contains(name + postfix, keys));
        }

        // The repository's root folder, above the test's output folder.
        internal static string RepositoryFolder()
        {
            var folder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(folder.FullName, "005_SpinFireCommon")))
            {
                folder = folder.Parent;
            }

            return folder.FullName;
        }

        // The keys of en-US, the dictionary every language falls back to.
        internal static List<string> EnglishKeys() => EnglishTexts().Keys.ToList();

        // en-US's texts by key.
        internal static Dictionary<string, string> EnglishTexts()
        {
            XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
            return XDocument.Load(Path.Combine(RepositoryFolder(), "005_SpinFireCommon/src/Resources/Languages/en-US.xaml"))
                .Root.Elements().ToDictionary(e => (string)e.Attribute(x + "Key"), e => e.Value);
        }

        // Not a row above: under Mono the theory's discovery drops a row typed from the viewer.
        [Fact]
        public void EveryChartTypeHasItsEnglishLabel() => EveryValueHasItsEnglishLabel(typeof(ChartType), "");
    }
}
