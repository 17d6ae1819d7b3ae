using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;

namespace SpinFire.IO.Data.UI.Layouts
{
    /// <summary>
    /// Saved form of one element of the docking layout; the derived types are listed so that lists
    /// of elements keep their concrete types in XML.
    /// </summary>
    [XmlInclude(typeof(LayoutRootData))]
    [XmlInclude(typeof(LayoutAnchorSideData))]
    [XmlInclude(typeof(LayoutAnchorGroupData))]
    [XmlInclude(typeof(LayoutPanelData))]
    [XmlInclude(typeof(LayoutAnchorablePaneGroupData))]
    [XmlInclude(typeof(LayoutAnchorablePaneData))]
    [XmlInclude(typeof(LayoutDocumentPaneGroupData))]
    [XmlInclude(typeof(LayoutDocumentPaneData))]
    [XmlInclude(typeof(LayoutAnchorableData))]
    [XmlInclude(typeof(LayoutDocumentData))]
    [XmlInclude(typeof(LayoutAnchorableFloatingWindowData))]
    [XmlInclude(typeof(LayoutDocumentFloatingWindowData))]
    public abstract class LayoutElementData
    {
    }

    public class LayoutRootData : LayoutElementData
    {
        public LayoutAnchorSideData TopSide { get; set; }
        public LayoutAnchorSideData RightSide { get; set; }
        public LayoutAnchorSideData LeftSide { get; set; }
        public LayoutAnchorSideData BottomSide { get; set; }
        public LayoutPanelData RootPanel { get; set; }
        public List<LayoutAnchorableData> Hidden { get; set; } = new List<LayoutAnchorableData>();
        public List<LayoutFloatingWindowData> FloatingWindows { get; set; } = new List<LayoutFloatingWindowData>();
    }

    public class LayoutAnchorSideData : LayoutElementData
    {
        public List<LayoutAnchorGroupData> Children { get; set; } = new List<LayoutAnchorGroupData>();
    }

    public class LayoutAnchorGroupData : LayoutElementData
    {
        [XmlAttribute] public string Id { get; set; }
        [XmlAttribute] public string PreviousContainerId { get; set; }
        public List<LayoutAnchorableData> Children { get; set; } = new List<LayoutAnchorableData>();
    }

    /// <summary>
    /// A group with a docked and a floating size. Grid lengths have no settable members, so they are
    /// written in their text form ("Auto", "2*", "120").
    /// </summary>
    public abstract class LayoutPositionableGroupData<T> : LayoutElementData
    {
        private static readonly GridLengthConverter GridLengthConverter = new GridLengthConverter();

        public List<T> Children { get; set; } = new List<T>();

        [XmlIgnore] public GridLength DockWidth { get; set; } = new GridLength(1.0, GridUnitType.Star);
        [XmlIgnore] public GridLength DockHeight { get; set; } = new GridLength(1.0, GridUnitType.Star);

        [XmlAttribute("DockWidth")]
        public string DockWidthText
        {
            get => GridLengthConverter.ConvertToInvariantString(DockWidth);
            set => DockWidth = (GridLength)GridLengthConverter.ConvertFromInvariantString(value);
        }

        [XmlAttribute("DockHeight")]
        public string DockHeightText
        {
            get => GridLengthConverter.ConvertToInvariantString(DockHeight);
            set => DockHeight = (GridLength)GridLengthConverter.ConvertFromInvariantString(value);
        }

        [XmlAttribute] public double DockMinWidth { get; set; }
        [XmlAttribute] public double DockMinHeight { get; set; }
        [XmlAttribute] public bool IsMaximized { get; set; }
        [XmlAttribute] public double FloatingHeight { get; set; }
        [XmlAttribute] public double FloatingWidth { get; set; }
        [XmlAttribute] public double FloatingLeft { get; set; }
        [XmlAttribute] public double FloatingTop { get; set; }
    }

    public class LayoutPanelData : LayoutPositionableGroupData<LayoutElementData>
    {
        [XmlAttribute] public Orientation Orientation { get; set; }
    }

    public class LayoutAnchorablePaneGroupData : LayoutPositionableGroupData<LayoutElementData>
    {
        [XmlAttribute] public Orientation Orientation { get; set; }
    }

    public class LayoutDocumentPaneGroupData : LayoutPositionableGroupData<LayoutElementData>
    {
        [XmlAttribute] public Orientation Orientation { get; set; }
    }

    public class LayoutAnchorablePaneData : LayoutPositionableGroupData<LayoutAnchorableData>
    {
        [XmlAttribute] public string Name { get; set; }
        [XmlAttribute] public string Id { get; set; }
    }

    public class LayoutDocumentPaneData : LayoutPositionableGroupData<LayoutContentData>
    {
        [XmlAttribute] public bool ShowHeader { get; set; }
        [XmlAttribute] public string Id { get; set; }
    }

    public abstract class LayoutContentData : LayoutElementData
    {
        [XmlAttribute] public bool IsMaximized { get; set; }
        [XmlAttribute] public double FloatingHeight { get; set; }
        [XmlAttribute] public double FloatingWidth { get; set; }
        [XmlAttribute] public double FloatingLeft { get; set; }
        [XmlAttribute] public double FloatingTop { get; set; }
        [XmlAttribute] public string Title { get; set; }
        [XmlAttribute] public string ToolTip { get; set; }
        [XmlAttribute] public bool IsSelected { get; set; }
        [XmlAttribute] public bool CanClose { get; set; }
        [XmlAttribute] public bool CanFloat { get; set; }
        [XmlAttribute] public int PreviousContainerIndex { get; set; }
        public DateTime? LastActivationTimeStamp { get; set; }
        [XmlAttribute] public string ContentId { get; set; }
        [XmlAttribute] public bool IsLastFocusedDocument { get; set; }
        [XmlAttribute] public string PreviousContainerId { get; set; }
    }

    public class LayoutAnchorableData : LayoutContentData
    {
        [XmlAttribute] public bool CanHide { get; set; }
        [XmlAttribute] public bool CanAutoHide { get; set; }
        [XmlAttribute] public double AutoHideWidth { get; set; }
        [XmlAttribute] public double AutoHideHeight { get; set; }
        [XmlAttribute] public double AutoHideMinWidth { get; set; }
        [XmlAttribute] public double AutoHideMinHeight { get; set; }
    }

    public class LayoutDocumentData : LayoutContentData
    {
        [XmlAttribute] public string Description { get; set; }
    }

    public abstract class LayoutFloatingWindowData : LayoutElementData
    {
    }

    public class LayoutAnchorableFloatingWindowData : LayoutFloatingWindowData
    {
        public LayoutAnchorablePaneGroupData RootPanel { get; set; }
    }

    public class LayoutDocumentFloatingWindowData : LayoutFloatingWindowData
    {
        public LayoutDocumentPaneGroupData RootPanel { get; set; }
    }
}
