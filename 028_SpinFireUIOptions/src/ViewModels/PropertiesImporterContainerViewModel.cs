/*
 * Exposes importer option view models to a property grid through a custom type descriptor whose
 * properties are the options themselves, not the class's own members. The constructor orders
 * Options by ImporterOptionsViewModel.GetOptionOrderIndex on each option name. It then calls
 * UpdateDependencies on each option model and wraps each option in an
 * ImporterOptionPropertyDescriptor carrying its zero-based position. GetProperties hands back that
 * fixed collection, and every other descriptor query falls through to the default reflection-based
 * TypeDescriptor lookup. The CategoryOrder attributes set the order in which the grid shows
 * categories.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Caliburn.Micro;
using SpinFire.Graphics.Models;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.ViewModels;
using SpinFire.UI.Options.Descriptors;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace SpinFire.UI.Options.ViewModels
{
    /// <summary>
    /// Lower numbers come first; Misc uses 200 so it sorts after all the other listed categories.
    /// </summary>
    [CategoryOrderAttribute("General", 1)]
    [CategoryOrderAttribute("Tessellation", 2)]
    [CategoryOrderAttribute("Filter", 3)]
    [CategoryOrderAttribute("Assemblies", 4)]
    [CategoryOrderAttribute("Drawings", 5)]
    [CategoryOrderAttribute("ParallelImport", 6)]
    [CategoryOrderAttribute("Performance", 7)]
    [CategoryOrderAttribute("ACIS Specific", 8)]
    [CategoryOrderAttribute("Autodesk AutoCAD Specific", 9)]
    [CategoryOrderAttribute("Autodesk Inventor Specific", 10)]
    [CategoryOrderAttribute("CATIA V4 Specific", 11)]
    [CategoryOrderAttribute("CATIA V5 Specific", 12)]
    [CategoryOrderAttribute("Industry Foundation Classes (IFC) Specific", 13)]
    [CategoryOrderAttribute("3D Manufacturing Format Specific", 14)]
    [CategoryOrderAttribute("PDF Specific", 15)]
    [CategoryOrderAttribute("PRC Specific", 16)]
    [CategoryOrderAttribute("Pro/Engineer & Creo Parametric Specific", 17)]
    [CategoryOrderAttribute("Rhino Specific", 18)]
    [CategoryOrderAttribute("Siemens PLM Software's NX Specific", 19)]
    [CategoryOrderAttribute("SpinFire Professional Specific", 20)]
    [CategoryOrderAttribute("STEP Specific", 21)]
    [CategoryOrderAttribute("TIFF Specific", 22)]
    [CategoryOrderAttribute("Misc", 200)]
    public class PropertiesImporterContainerViewModel : PropertiesContainerViewModel, ICustomTypeDescriptor
    {
        #region Methods

        AttributeCollection ICustomTypeDescriptor.GetAttributes() => GetAttributes();
        /// <summary>
        /// The true argument (noCustomTypeDesc) makes TypeDescriptor skip this class's
        /// ICustomTypeDescriptor implementation; without it each of these calls would route back
        /// here and recurse.
        /// </summary>
        protected AttributeCollection GetAttributes() => TypeDescriptor.GetAttributes(this, true);
        string ICustomTypeDescriptor.GetClassName() => GetClassName();
        protected string GetClassName() => TypeDescriptor.GetClassName(this, true);
        string ICustomTypeDescriptor.GetComponentName() => GetComponentName();
        protected string GetComponentName() => TypeDescriptor.GetComponentName(this, true);
        TypeConverter ICustomTypeDescriptor.GetConverter() => GetConverter();
        protected TypeConverter GetConverter() => TypeDescriptor.GetConverter(this, true);
        EventDescriptor ICustomTypeDescriptor.GetDefaultEvent() => GetDefaultEvent();
        protected EventDescriptor GetDefaultEvent() => TypeDescriptor.GetDefaultEvent(this, true);
        PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty() => GetDefaultProperty();
        protected PropertyDescriptor GetDefaultProperty() => TypeDescriptor.GetDefaultProperty(this, true);
        object ICustomTypeDescriptor.GetEditor(Type type) => GetEditor(type);
        protected object GetEditor(Type editorBaseType) => TypeDescriptor.GetEditor(this, editorBaseType, true);
        EventDescriptorCollection ICustomTypeDescriptor.GetEvents() => GetEvents();
        protected EventDescriptorCollection GetEvents() => TypeDescriptor.GetEvents(this, true);
        EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes) => TypeDescriptor.GetEvents(this, attributes, true);
        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties() => GetProperties();
        /// <summary>
        /// An empty attribute array funnels the parameterless query into the filtered overload
        /// below.
        /// </summary>
        protected PropertyDescriptorCollection GetProperties() => ((ICustomTypeDescriptor) this).GetProperties(Array.Empty<Attribute>());
        /// <summary>
        /// Ignores the attribute filter and returns the collection built in the constructor, so the
        /// grid sees one descriptor per option whatever filter it asks for.
        /// </summary>
        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes) => _propertyDescriptorCollection;
        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd) => GetPropertyOwner(pd);
        /// <summary>
        /// Every option descriptor reports this container as its owner, whatever descriptor is
        /// passed in.
        /// </summary>
        protected object GetPropertyOwner(PropertyDescriptor pd) => this;
        public override void ApplySettings()
        {
        }

        #endregion

        #region Constructors

        public PropertiesImporterContainerViewModel(IEventAggregator events,
                                                    IWindowManager windowManager,
                                                    ImportExportModel importExportModel,
                                                    IOptionPanelViewModel optionPanelViewModel,
                                                    List<OptionViewModel> options = null) : base(events, windowManager, importExportModel, optionPanelViewModel, options)
        {
            // Passing null gives an empty, writable collection that the loop below fills.
            _propertyDescriptorCollection = new PropertyDescriptorCollection(null);

            var currentPosition = 0;
            // OrderBy is stable, so options with equal order indexes keep their Options order.
            // Example: options with indexes 5, 1 and 3 receive positions 2, 0 and 1.
            foreach (var optionViewModel in Options.OrderBy(x => ImporterOptionsViewModel.GetOptionOrderIndex(x.OptionModel.OptionName)))
            {
                // Each option model updates its dependencies as it is added, in the sorted order.
                optionViewModel.OptionModel.UpdateDependencies();
                _propertyDescriptorCollection.Add(new ImporterOptionPropertyDescriptor(optionViewModel, currentPosition));
                currentPosition++;
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Built once in the constructor; options added to Options later get no descriptor.
        /// </summary>
        private readonly PropertyDescriptorCollection _propertyDescriptorCollection;

        #endregion
    }
}
