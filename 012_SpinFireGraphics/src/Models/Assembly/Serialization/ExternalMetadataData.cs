using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using SpinFire.Graphics.Models.Assembly;
using HPS;

namespace SpinFire.Graphics.Models.Assembly.Serialization
{
    /// <summary>
    /// The external metadata data.
    /// </summary>
    [XmlRoot("ExternalMetadata")]
    public class ExternalMetadataData
    {
        /// <summary>
        /// All external metadata descriptions
        /// </summary>
        /// <value>
        /// The external metadata
        /// </value>
        [XmlElement(Type = typeof(ExternalMetadataAssemblyData), ElementName = "ExternalMetadataAssembly")]
        public ExternalMetadataAssemblyData[] ExternalMetadataAssembliesData { get; set; }
    }

    /// <summary>
    /// The external metadata item data.
    /// </summary>
    [XmlType("ExternalMetadataItem")]
    public class ExternalMetadataItemData
    {
        /// <summary>
        /// The the metadata name
        /// </summary>
        /// <value>
        /// The metadata name
        /// </value>
        [XmlAttribute("Name")]
        public string Name { get; set; } 

        /// <summary>
        /// The metadata value
        /// </summary>
        /// <value>
        /// The metadata value
        /// </value>
        [XmlAttribute("Value")]
        public string Value { get; set; } 
    }


    /// <summary>
    /// The external metadata description.
    /// </summary>
    [XmlType("ExternalMetadataAssembly")]
    public class ExternalMetadataAssemblyData : IComparable
    {
        /// <summary>
        /// Makes Initialize run only once, so later calls cannot overwrite the IDs or name that
        /// were derived the first time.
        /// </summary>
        bool _isInitialized;

        /// <summary>
        /// The assembly ID
        /// </summary>
        /// <value>
        /// The assembly ID
        /// </value>
        [XmlAttribute("AssemblyID")]
        public string AssemblyID { get; set; }

        /// <summary>
        /// The CAD model ID
        /// </summary>
        [XmlIgnore]
        public string CADModelID { get; private set; }

        /// <summary>
        /// The assembly name
        /// </summary>
        /// <value>
        /// The assembly name
        /// </value>
        [XmlIgnore]
        public string AssemblyName { get; set; }

        /// <summary>
        /// Flag to indicate that part is subassembly 
        /// </summary>
        [XmlIgnore]
        public bool IsSubassembly { get; private set; }

        /// <summary>
        /// The metadata
        /// </summary>
        /// <value>
        /// The metadata
        /// </value>
        [XmlElement(Type = typeof(ExternalMetadataItemData), ElementName = "ExternalMetadataItem")]
        public ExternalMetadataItemData[] ExternalMetadataItems
        {
            // The getter makes a new array on every read. Changing that array does not change the
            // list.
            get { return ExternalMetadataList.ToArray(); }
            // A null array sets an empty list, so ExternalMetadataList is never null after
            // assignment.
            set { ExternalMetadataList = value == null ? new List<ExternalMetadataItemData>() : value.ToList(); }
        }

        /// <summary>
        /// Generic object properties
        /// </summary>
        [XmlIgnore]
        public List<ExternalMetadataItemData> ExternalMetadataList { get; private set; }

        /// <summary>
        /// The metadata
        /// </summary>
        /// <value>
        /// The internal metadata
        /// </value>
        [XmlElement(Type = typeof(ExternalMetadataItemData), ElementName = "PrivateExternalMetadataItem")]
        public ExternalMetadataItemData[] PrivateExternalMetadataItems
        {
            // A dictionary's enumeration order is not defined, so the order of the serialised
            // elements may differ from the order that was read in.
            get { return PrivateExternalMetadataByName.Select(x => x.Value).ToArray(); }
            // Duplicate Name values make ToDictionary throw ArgumentException, and a null Name
            // throws too. Either one fails deserialisation.
            set { PrivateExternalMetadataByName = value == null ? new Dictionary<string, ExternalMetadataItemData>() : value.ToDictionary(x => x.Name, x => x); }
        }

        /// <summary>
        /// Generic object properties
        /// </summary>
        [XmlIgnore]
        public Dictionary<string, ExternalMetadataItemData> PrivateExternalMetadataByName { get; private set; }

        /// <summary>
        /// Initializes the specified assembly item model.
        /// </summary>
        /// <param name="assemblyItemModel">The assembly item model.</param>
        public void Initialize(AssemblyItemModel assemblyItemModel)
        {
            if (_isInitialized)
            {
                return;
            }

            // CADModelItemModel must not be null. A subassembly takes its ID from the item itself
            // and its name from its parent.
            IsSubassembly = assemblyItemModel.CADModelItemModel.Type == AssemblyItemModel.AssemblyItemType.SubassemblyItem;
            //Only set AssemblyID if not already set.
            if (string.IsNullOrEmpty(AssemblyID))
            {
                // If an AssemblyID was read from XML it is kept, so saved metadata stays tied to
                // the assembly it was written for.
                AssemblyID = IsSubassembly ? assemblyItemModel.Id : assemblyItemModel.UniqueAssemblyId;
            }
            CADModelID = assemblyItemModel.CADModelItemModel.Id;

            // For a subassembly, Parent must not be null.
            AssemblyName = IsSubassembly ? assemblyItemModel.Parent.UniqueAssemblyName : assemblyItemModel.UniqueAssemblyName;
            _isInitialized = true;
        }

        /// <summary>
        /// Compare Current instance with another object of same type and return an integer that indicates
        /// whether the current instance precedes, follows, or occurs in the same position in the sort order as the other object.
        /// </summary>
        /// <returns>
        /// A value that indicates the relative order of the objects being compared. The return value has these meanings: Value Meaning Less than zero This instance precedes <paramref>obj</paramref> in the sort order. Zero This instance occurs in the same position in the sort order as <paramref>obj</paramref>. Greater than zero This instance follows <paramref>obj</paramref> in the sort order.
        /// </returns>
        /// <param name="obj">An object to compare with this instance. </param><exception cref="T:System.ArgumentException"><paramref>obj</paramref> is not the same type as this instance. </exception><filterpriority>2</filterpriority>
        public int CompareTo(object obj)
        {
            // Any object that is not an ExternalMetadataAssemblyData, null included, sorts first.
            // No ArgumentException is thrown here.
            var objToCompare = obj as ExternalMetadataAssemblyData;
            if (objToCompare == null)
            {
                return -1;
            }
            if (objToCompare == this)
            {
                return 0;
            }
            // An ordinal compare with null names taken as empty, so a null name sorts the same as
            // "" and comes before any non-empty name.
            return string.Compare(AssemblyName ?? string.Empty, objToCompare.AssemblyName ?? string.Empty, StringComparison.Ordinal);
        }

        /// <summary>
        /// The XML serializer needs this parameterless constructor. Both collections begin empty,
        /// so they are never null even when the XML leaves out their elements.
        /// </summary>
        public ExternalMetadataAssemblyData()
        {
            ExternalMetadataList = new List<ExternalMetadataItemData>();
            PrivateExternalMetadataByName = new Dictionary<string, ExternalMetadataItemData>();
        }
    }
}
