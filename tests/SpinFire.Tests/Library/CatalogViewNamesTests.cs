using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using SpinFire.Library.Models;
using Xunit;

namespace SpinFire.Tests.Library
{
    // The Centro connection dialog labels each catalog view with the English string keyed by the
    // view's name plus "CatalogView" (SavingComboBoxPropertyViewModel); a missing one stops the dialog.
    public class CatalogViewNamesTests
    {
        [Fact]
        public void EveryCatalogViewHasItsEnglishLabel()
        {
            var folder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(folder.FullName, "005_SpinFireCommon")))
            {
                folder = folder.Parent;
            }

            XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
            var keys = XDocument.Load(Path.Combine(folder.FullName, "005_SpinFireCommon/src/Resources/Languages/en-US.xaml"))
                .Root.Elements().Select(e => (string)e.Attribute(x + "Key")).ToList();

            Assert.All(Enum.GetNames(typeof(CatalogViewType)), name => Assert.Contains(name + "CatalogView", keys));
        }
    }
}
