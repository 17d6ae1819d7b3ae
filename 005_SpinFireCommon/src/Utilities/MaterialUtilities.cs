using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using SpinFire.Common.ViewModels;
using SpinFire.Core.Diagnostics;

namespace SpinFire.Common.Utilities
{
    /// <summary>
    /// The materials list: built-in materials, the user's materials file (Materials.xml in the
    /// local application data folder) and a shared settings folder's file. The default material
    /// (key DefaultMaterial) always stays last; the others are sorted by name.
    /// </summary>
    public static class MaterialUtilities
    {
        public const string DefaultMaterialKey = "DefaultMaterial";
        public const string MaterialsFileName = "Materials.xml";
        private static List<MaterialViewModel> defaultMaterials;

        private static string DefaultPathToMaterialsFile => Path.Combine(ApplicationProperties.LocalApplicationDataPath, MaterialsFileName);

        private static MaterialViewModel Create(string key, double density)
        {
            return new MaterialViewModel(key, Application.Current?.TryFindResource(key)?.ToString() ?? key, density);
        }

        /// <summary>
        /// The built-in materials in the current language (densities in g/cm³).
        /// </summary>
        public static List<MaterialViewModel> GetDefaultMaterials()
        {
            var materials = new List<MaterialViewModel>
            {
                Create("Aluminum", 2.70),
                Create("Brass", 8.50),
                Create("Copper", 8.96),
                Create("Steel", 7.85),
                Create("StainlessSteel", 8.00),
                Create("Titanium", 4.51),
                Create("Plastic", 1.05),
                Create("Wood", 0.70),
                Create(DefaultMaterialKey, 1.00)
            };
            SortMaterialListWithoutDefault(materials);
            return materials;
        }

        /// <summary>
        /// Rebuilds the cached built-in materials, e.g. after the language changed.
        /// </summary>
        public static void ReloadDefaults()
        {
            defaultMaterials = GetDefaultMaterials();
        }

        /// <summary>
        /// Sorts the list in place by name, keeping the default material last.
        /// </summary>
        public static List<MaterialViewModel> SortMaterialListWithoutDefault(List<MaterialViewModel> materials)
        {
            if (materials == null)
            {
                return null;
            }

            var defaultMaterial = materials.FirstOrDefault(m => m.Key == DefaultMaterialKey);
            materials.Remove(defaultMaterial);
            materials.Sort((a, b) => string.Compare(a.Name, b.Name, StringComparison.CurrentCultureIgnoreCase));
            if (defaultMaterial != null)
            {
                materials.Add(defaultMaterial);
            }

            return materials;
        }

        /// <summary>
        /// Overwrites the user file with freshly built defaults; a failed save is reported only
        /// through errorData.
        /// </summary>
        public static void ResetDefaults(out ErrorData errorData)
        {
            ReloadDefaults();
            string fileName = null;
            Save(defaultMaterials, ref fileName, out errorData);
        }

        /// <summary>
        /// The user's materials; the built-in ones when the user file is missing or unreadable.
        /// </summary>
        public static List<MaterialViewModel> Load(out ErrorData errorData)
        {
            string fileName = null;
            return Load(ref fileName, out var materials, out errorData) ? materials : GetDefaultMaterials();
        }

        /// <summary>
        /// A blank name means the user file, and the path used is returned. True when the file
        /// gave at least one material; a missing file gives the built-in ones.
        /// </summary>
        public static bool Load(ref string fileName, out List<MaterialViewModel> materials, out ErrorData errorData)
        {
            materials = new List<MaterialViewModel>();
            errorData = new ErrorData();
            if (string.IsNullOrWhiteSpace(fileName))
            {
                fileName = DefaultPathToMaterialsFile;
            }

            try
            {
                if (File.Exists(fileName))
                {
                    var root = XDocument.Load(fileName).Root;
                    if (root?.Name == "Materials")
                    {
                        materials.AddRange(root.Elements("Material").Select(element =>
                        {
                            var key = element.Attribute("Key")?.Value;
                            var name = string.IsNullOrWhiteSpace(key) ? element.Attribute("Name")?.Value : Application.Current?.TryFindResource(key)?.ToString() ?? element.Attribute("Name")?.Value;
                            return new MaterialViewModel(key, name, double.Parse(element.Attribute("Density")?.Value ?? "0", CultureInfo.InvariantCulture));
                        }));
                    }
                }
                else
                {
                    materials.AddRange(GetDefaultMaterials());
                }
            }
            catch (Exception ex)
            {
                errorData = ex;
                materials.Clear();
            }

            SortMaterialListWithoutDefault(materials);
            return materials.Count > 0;
        }

        /// <summary>
        /// The materials of a shared settings folder's file; null when it has none.
        /// </summary>
        public static List<MaterialViewModel> FindLoadMaterials(string directoryName)
        {
            if (string.IsNullOrEmpty(directoryName))
            {
                return null;
            }

            var fileName = Path.Combine(directoryName, MaterialsFileName);
            return File.Exists(fileName) && Load(ref fileName, out var materials, out _) ? materials : null;
        }

        /// <summary>
        /// A blank name means the user file, and the path used is returned.
        /// </summary>
        public static bool Save(IEnumerable<MaterialViewModel> materials, ref string fileName, out ErrorData errorData)
        {
            errorData = new ErrorData();
            if (string.IsNullOrWhiteSpace(fileName))
            {
                fileName = DefaultPathToMaterialsFile;
            }

            try
            {
                new XDocument(new XElement("Materials",
                    materials.Select(m => new XElement("Material",
                        m.Key == null ? null : new XAttribute("Key", m.Key),
                        new XAttribute("Name", m.Name ?? string.Empty),
                        new XAttribute("Density", m.Density.ToString(CultureInfo.InvariantCulture))))))
                    .Save(fileName);
                return true;
            }
            catch (Exception ex)
            {
                errorData = ex;
                return false;
            }
        }

    }
}
