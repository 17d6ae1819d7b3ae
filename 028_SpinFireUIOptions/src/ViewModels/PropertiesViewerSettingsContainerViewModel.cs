/*
 * Exposes viewer setting option view models to a property grid through a custom type descriptor,
 * in the same way as the importer container but without reordering. The constructor passes the
 * viewer settings model's ImportExportModel to the base class. It then wraps each option, in the
 * order Options yields them, in a ViewerSettingPropertyDescriptor carrying its zero-based
 * position. GetProperties returns that fixed collection, and every other descriptor query goes to
 * the default TypeDescriptor lookup for this type. The CategoryOrder attributes set the grid's
 * category order, from Performance first to TreeManagement last.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Caliburn.Micro;
using SpinFire.UI.Graphics.ViewModels;
using SpinFire.UI.Options.Descriptors;
using SpinFire.UI.Options.Models;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace SpinFire.UI.Options.ViewModels
{
    /// <summary>
    /// Positions run 1 to 16 with no gaps; a new category needs its own number to be placed among
    /// them.
    /// </summary>
    [CategoryOrderAttribute("Performance", 1)]
    [CategoryOrderAttribute("Graphics", 2)]
    [CategoryOrderAttribute("Colors", 3)]
    [CategoryOrderAttribute("Bloom", 4)]
    [CategoryOrderAttribute("SimpleShadow", 5)]
    [CategoryOrderAttribute("ShadowMap", 6)]
    [CategoryOrderAttribute("SimpleReflection", 7)]
    [CategoryOrderAttribute("Rendering", 8)]
    [CategoryOrderAttribute("Animations", 9)]
    [CategoryOrderAttribute("ViewsAndViewports", 10)]
    [CategoryOrderAttribute("Orientation", 11)]
    [CategoryOrderAttribute("Measurements", 12)]
    [CategoryOrderAttribute("LabelFontsAndColors", 13)]
    [CategoryOrderAttribute("SaveACT3D", 14)]
    [CategoryOrderAttribute("ShortcutToolBar", 15)]
    [CategoryOrderAttribute("TreeManagement", 16)]
    public class PropertiesViewerSettingsContainerViewModel : PropertiesContainerViewModel, ICustomTypeDescriptor
    {
        #region Methods

        AttributeCollection ICustomTypeDescriptor.GetAttributes() => GetAttributes();
        /// <summary>
        /// Passing true (noCustomTypeDesc) bypasses this class's ICustomTypeDescriptor, which would
        /// otherwise send each query back into these methods without end.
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
        /// Routes the parameterless query through the filtered overload with an empty attribute
        /// array.
        /// </summary>
        protected PropertyDescriptorCollection GetProperties() => ((ICustomTypeDescriptor) this).GetProperties(Array.Empty<Attribute>());
        /// <summary>
        /// The attribute filter is not applied; the grid gets the full set built in the
        /// constructor.
        /// </summary>
        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes) => _propertyDescriptorCollection;
        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd) => GetPropertyOwner(pd);
        /// <summary>
        /// This container is reported as the owner of every option descriptor.
        /// </summary>
        protected object GetPropertyOwner(PropertyDescriptor pd) => this;
        public override void ApplySettings()
        {
            
        }

        #endregion

        #region Constructors

        public PropertiesViewerSettingsContainerViewModel(IEventAggregator events,
                                                          IWindowManager windowManager,
                                                          ViewerSettingsModel viewerSettingsModel,
                                                          TabSettingsViewModel optionPanelViewModel,
                                                          List<OptionViewModel> optionViewModels) : base(events,
                                                                                                         windowManager,
                                                                                                         viewerSettingsModel.ImportExportModel,
                                                                                                         optionPanelViewModel,
                                                                                                         optionViewModels)
        {
            // A null array yields an empty collection for the loop to fill.
            _propertyDescriptorCollection = new PropertyDescriptorCollection(null);

            var currentPosition = 0;
            // Unlike the importer container, there is no sorting and no UpdateDependencies call.
            // Positions follow Options as passed in, so the first option gets 0, the second 1, and
            // so on.
            foreach (var optionViewModel in Options)
            {
                _propertyDescriptorCollection.Add(new ViewerSettingPropertyDescriptor(optionViewModel, currentPosition));
                currentPosition++;
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Fixed after construction; later changes to Options add no descriptors.
        /// </summary>
        private readonly PropertyDescriptorCollection _propertyDescriptorCollection;

        #endregion
    }
}
