using System;
using System.Collections.Generic;
using System.Linq;
using AvalonDock.Layout;
using SpinFire.IO.Data.UI.Layouts;
using SpinFire.Controls.Utilities;

namespace SpinFire.Controls.ExtendedAvalonDock
{
    /// <summary>
    /// Provides utility methods for converting between AvalonDock layout elements and their corresponding data models.
    /// </summary>
    public static class ConversionUtilities
    {
        /// <summary>
        /// Name of the private backing field that holds a pane or group id. It is read and written
        /// through reflection on panes, anchor groups and previous containers, so it must match the
        /// field name in the AvalonDock assembly in use.
        /// </summary>
        private const string FieldName_Id = "_id";

        // Dictionary to map a data model type to a function creating the AvalonDock instance
        private static readonly Dictionary<Type, Func<LayoutElementData, ILayoutElement>>
            ToAvalonDockCreationFuncMap =
                new Dictionary<Type, Func<LayoutElementData, ILayoutElement>>
                {
                    { typeof(LayoutRootData), a => ((LayoutRootData)a).ToLayoutRoot() },
                    { typeof(LayoutAnchorSideData), a => ((LayoutAnchorSideData)a).ToLayoutAnchorSide() },
                    { typeof(LayoutPanelData), a => ((LayoutPanelData)a).ToLayoutPanel() },
                    { typeof(LayoutAnchorableData), a => ((LayoutAnchorableData)a).ToLayoutAnchorable() },
                    { typeof(LayoutAnchorGroupData), a => ((LayoutAnchorGroupData)a).ToLayoutAnchorGroup() },
                    { typeof(LayoutAnchorablePaneGroupData),
                        a => ((LayoutAnchorablePaneGroupData)a).ToLayoutAnchorablePaneGroup()
                    },
                    { typeof(LayoutAnchorablePaneData),
                        a => ((LayoutAnchorablePaneData)a).ToLayoutAnchorablePane()
                    },
                    { typeof(LayoutDocumentPaneGroupData),
                        a => ((LayoutDocumentPaneGroupData)a).ToLayoutDocumentPaneGroup()
                    },
                    { typeof(LayoutDocumentPaneData),
                        a => ((LayoutDocumentPaneData)a).ToLayoutDocumentPane()
                    },
                    { typeof(LayoutDocumentData), a => ((LayoutDocumentData)a).ToLayoutDocument() },
                    { typeof(LayoutAnchorableFloatingWindowData),
                        a => ((LayoutAnchorableFloatingWindowData)a).ToLayoutFloatingWindow()
                    },
                    { typeof(LayoutDocumentFloatingWindowData),
                        a => ((LayoutDocumentFloatingWindowData)a).ToLayoutFloatingWindow()
                    },
                };

        // Dictionary to map AvalonDock type to a function creating the data model instance
        private static readonly Dictionary<Type, Func<ILayoutElement, object>>
            ToDataModelCreationFuncMap =
                new Dictionary<Type, Func<ILayoutElement, object>>
                {
                    { typeof(LayoutRoot), a => ((LayoutRoot)a).ToLayoutRootData() },
                    { typeof(LayoutAnchorSide), a => ((LayoutAnchorSide)a).ToLayoutAnchorSideData() },
                    { typeof(LayoutPanel), a => ((LayoutPanel)a).ToLayoutPanelData() },
                    { typeof(LayoutAnchorable), a => ((LayoutAnchorable)a).ToLayoutAnchorableData() },
                    { typeof(LayoutAnchorGroup), a => ((LayoutAnchorGroup)a).ToLayoutAnchorGroupData() },
                    { typeof(LayoutAnchorablePaneGroup),
                        a => ((LayoutAnchorablePaneGroup)a).ToLayoutAnchorablePaneGroupData()
                    },
                    { typeof(LayoutAnchorablePane),
                        a => ((LayoutAnchorablePane)a).ToLayoutAnchorablePaneData()
                    },
                    { typeof(LayoutDocumentPaneGroup),
                        a => ((LayoutDocumentPaneGroup)a).ToLayoutDocumentPaneGroupData()
                    },
                    { typeof(LayoutDocumentPane),
                        a => ((LayoutDocumentPane)a).ToLayoutDocumentPaneData()
                    },
                    { typeof(LayoutDocument), a => ((LayoutDocument)a).ToLayoutDocumentData() },
                    { typeof(LayoutAnchorableFloatingWindow),
                        a => ((LayoutAnchorableFloatingWindow)a).ToLayoutFloatingWindowData()
                    },
                    { typeof(LayoutDocumentFloatingWindow),
                        a => ((LayoutDocumentFloatingWindow)a).ToLayoutFloatingWindowData()
                    },
                };

        /// <summary>
        /// Retrieves the ID of the previous container associated with the specified object, if available.
        /// </summary>
        private static string GetPreviousContainerId(this object container)
        {
            // PreviousContainer is not public, so it is read by name through reflection. A null
            // result means the element has no previous container.
            var previousContainer = container.GetNonPublicPropertyByName<object>("PreviousContainer");

            // A missing previous container yields a null id rather than an exception. The id is
            // the container's private "_id" field.
            return previousContainer == null ?
                null :
                previousContainer.GetNonPublicFieldByName<string>(FieldName_Id);
        }

        /// <summary>
        /// Converts a LayoutElementData instance into an AvalonDock compatible instance.
        /// </summary>
        /// <param name="layoutElementData">Layout data to use as basic for converting.</param>
        /// <typeparam name="TAvalonDockType">Type of instance to convert to. Must be a subclass of ILayoutElement.</typeparam>
        /// <returns>Returns AvalonDock instance of parameterized class TAvalonDockType.</returns>
        public static TAvalonDockType ConvertTo<TAvalonDockType>(this LayoutElementData layoutElementData)
        {
            var type = layoutElementData.GetType();
            // The lookup uses the exact runtime type, so a subclass of a registered data type is
            // not matched and ends in the exception below. Calling this on a null instance throws
            // at GetType before the lookup.
            if (ToAvalonDockCreationFuncMap.ContainsKey(type))
                return (TAvalonDockType)(object)ToAvalonDockCreationFuncMap[type](layoutElementData);
            // Any data type missing from ToAvalonDockCreationFuncMap ends here. New layout data
            // types need an entry in the map.
            throw new Exception(string.Format("Can't convert type {0}", type));
        }

        /// <summary>
        /// Converts an AvalonDock layout element into a data model instance.
        /// </summary>
        /// <param name="layoutElement">AvalonDock layout elements to use for converting.</param>
        /// <typeparam name="TDataType">The type of data instance to convert to.</typeparam>
        /// <returns>Returns data model instance of parameterized class TDataType.</returns>
        public static TDataType ConvertTo<TDataType>(this LayoutElement layoutElement)
        {
            // The match is on exact runtime type, as in the other direction. A derived AvalonDock
            // class is not converted unless it has its own map entry.
            var type = layoutElement.GetType();
            if (ToDataModelCreationFuncMap.ContainsKey(type))
                return (TDataType)ToDataModelCreationFuncMap[type](layoutElement);
            // Any AvalonDock element type missing from ToDataModelCreationFuncMap ends here.
            throw new Exception(string.Format("Can't convert type {0}", type));
        }

        // Common basic conversion for LayoutPositionableGroupData
        private static void LayoutPositionableGroupFromData<TDataType, TAvalonDockType>(
            LayoutPositionableGroupData<TDataType> from, LayoutPositionableGroup<TAvalonDockType> to)
            where TAvalonDockType : class, ILayoutElement
        {
            // These nine properties mirror LayoutPositionableGroupFromAvalordDock line for line. A
            // property added to one direction must be added to the other, or it will not survive a
            // save and load.
            to.DockWidth = from.DockWidth;
            to.DockHeight = from.DockHeight;
            to.DockMinWidth = from.DockMinWidth;
            to.DockMinHeight = from.DockMinHeight;
            to.IsMaximized = from.IsMaximized;
            to.FloatingHeight = from.FloatingHeight;
            to.FloatingWidth = from.FloatingWidth;
            to.FloatingLeft = from.FloatingLeft;
            to.FloatingTop = from.FloatingTop;
        }

        // Common basic conversion for LayoutPositionableGroupData
        private static void LayoutPositionableGroupFromAvalordDock<TAvalonDockType, TDataType>(
            LayoutPositionableGroup<TAvalonDockType> from, LayoutPositionableGroupData<TDataType> to)
            where TAvalonDockType : class, ILayoutElement
        {
            // Mirror of LayoutPositionableGroupFromData; both must copy the same property list.
            to.DockWidth = from.DockWidth;
            to.DockHeight = from.DockHeight;
            to.DockMinWidth = from.DockMinWidth;
            to.DockMinHeight = from.DockMinHeight;
            to.IsMaximized = from.IsMaximized;
            to.FloatingHeight = from.FloatingHeight;
            to.FloatingWidth = from.FloatingWidth;
            to.FloatingLeft = from.FloatingLeft;
            to.FloatingTop = from.FloatingTop;
        }

        // Common basic conversion for LayoutContentData
        private static void LayoutContentFromData(LayoutContentData from, LayoutContent to)
        {
            // This list must stay in step with LayoutContentFromAvalonDock. A property copied in
            // only one direction is lost on a round trip.
            to.IsMaximized = from.IsMaximized;
            to.FloatingHeight = from.FloatingHeight;
            to.FloatingWidth = from.FloatingWidth;
            to.FloatingLeft = from.FloatingLeft;
            to.FloatingTop = from.FloatingTop;
            to.Title = from.Title;
            to.ToolTip = from.ToolTip;
            to.IsSelected = from.IsSelected;
            to.CanClose = from.CanClose;
            to.CanFloat = from.CanFloat;
            to.PreviousContainerIndex = from.PreviousContainerIndex;
            to.LastActivationTimeStamp = from.LastActivationTimeStamp;
            to.ContentId = from.ContentId;
            // IsLastFocusedDocument is set by name through reflection. The write is skipped when
            // the value already matches, so an unchanged value causes no assignment.
            if (to.IsLastFocusedDocument != from.IsLastFocusedDocument)
                to.SetPublicPropertyByName("IsLastFocusedDocument", from.IsLastFocusedDocument);
            // A null or empty id is not written, and the new content keeps whatever previous
            // container id it already had.
            if (!string.IsNullOrEmpty(from.PreviousContainerId))
                to.SetNonPublicPropertyByName("PreviousContainerId", from.PreviousContainerId);
        }

        // Common basic conversion for LayoutContentData
        private static void LayoutContentFromAvalonDock(LayoutContent from, LayoutContentData to)
        {
            to.IsMaximized = from.IsMaximized;
            to.FloatingHeight = from.FloatingHeight;
            to.FloatingWidth = from.FloatingWidth;
            to.FloatingLeft = from.FloatingLeft;
            to.FloatingTop = from.FloatingTop;
            to.Title = from.Title;
            // ToolTip is an object on the AvalonDock side but a string in the data. A non-string
            // tooltip is stored as its ToString() text, and null stays null.
            to.ToolTip = from.ToolTip?.ToString();
            to.IsSelected = from.IsSelected;
            to.CanClose = from.CanClose;
            to.CanFloat = from.CanFloat;
            to.PreviousContainerIndex = from.PreviousContainerIndex;
            to.LastActivationTimeStamp = from.LastActivationTimeStamp;
            to.ContentId = from.ContentId;
            to.IsLastFocusedDocument = from.IsLastFocusedDocument;
            // Only the id of the previous container is stored, not the container itself.
            to.PreviousContainerId = from.GetPreviousContainerId();
        }

        // Common basic conversion for LayoutAnchorableData
        private static void LayoutAnchorableFromData(LayoutAnchorableData from, LayoutAnchorable to)
        {
            // Anchorable-only properties are copied here; the properties shared with documents are
            // handled by LayoutContentFromData.
            to.CanHide = from.CanHide;
            to.CanAutoHide = from.CanAutoHide;
            to.AutoHideWidth = from.AutoHideWidth;
            to.AutoHideHeight = from.AutoHideHeight;
            to.AutoHideMinWidth = from.AutoHideMinWidth;
            to.AutoHideMinHeight = from.AutoHideMinHeight;
            // The shared content properties, including the selection and previous-container state,
            // are applied after the auto-hide sizes.
            LayoutContentFromData(from, to);
        }

        // Common basic conversion for LayoutAnchorableData
        private static void LayoutAnchorableFromAvalonDock(LayoutAnchorable from, LayoutAnchorableData to)
        {
            to.CanHide = from.CanHide;
            to.CanAutoHide = from.CanAutoHide;
            to.AutoHideWidth = from.AutoHideWidth;
            to.AutoHideHeight = from.AutoHideHeight;
            to.AutoHideMinWidth = from.AutoHideMinWidth;
            to.AutoHideMinHeight = from.AutoHideMinHeight;
            LayoutContentFromAvalonDock(from, to);
        }

        /// <summary>
        /// Converts an instance of LayoutRootData into an instance of LayoutRoot.
        /// </summary>
        /// <param name="layoutRootData">Layout root data to use as basic for converting.</param>
        /// <returns>Converted instance of LayoutRoot.</returns>
        public static LayoutRoot ToLayoutRoot(this LayoutRootData layoutRootData)
        {
            // Each side and the root panel go through ConvertTo. A null side or root panel in the
            // data therefore throws NullReferenceException at GetType rather than leaving that
            // part empty.
            var 
                layoutRoot = new LayoutRoot
                {
                    BottomSide = layoutRootData.BottomSide.ConvertTo<LayoutAnchorSide>(),
                    TopSide = layoutRootData.TopSide.ConvertTo<LayoutAnchorSide>(),
                    LeftSide = layoutRootData.LeftSide.ConvertTo<LayoutAnchorSide>(),
                    RightSide = layoutRootData.RightSide.ConvertTo<LayoutAnchorSide>(),
                    RootPanel = layoutRootData.RootPanel.ConvertTo<LayoutPanel>()
                };

            // Hidden and FloatingWindows are enumerated directly, so a null list in the data
            // throws. An empty list adds nothing.
            foreach (var layoutAnchorableData in layoutRootData.Hidden)
                layoutRoot.Hidden.Add(layoutAnchorableData.ConvertTo<LayoutAnchorable>());

            // The map holds only the concrete floating window data types. Both are routed to
            // ToLayoutFloatingWindow, which picks the window kind.
            foreach (var layoutFloatingWindowData in layoutRootData.FloatingWindows)
                layoutRoot.FloatingWindows.Add(layoutFloatingWindowData.ConvertTo<LayoutFloatingWindow>());

            return layoutRoot;
        }

        /// <summary>
        /// Converts an instance of LayoutAnchorSideData into an instance of LayoutAnchorSide.
        /// </summary>
        /// <param name="layoutAnchorSideData">Layout anchor side data to use as basic for converting.</param>
        /// <returns>Converted instance of LayoutAnchorSide.</returns>
        public static LayoutAnchorSide ToLayoutAnchorSide(this LayoutAnchorSideData layoutAnchorSideData)
        {
            var layoutAnchorSide = new LayoutAnchorSide();

            foreach (var layoutAnchorGroupData in layoutAnchorSideData.Children)
                layoutAnchorSide.Children.Add(layoutAnchorGroupData.ConvertTo<LayoutAnchorGroup>());

            return layoutAnchorSide;
        }

        /// <summary>
        /// Converts an instance of LayoutPanelData into an instance of LayoutPanel.
        /// </summary>
        /// <param name="layoutPanelData">Layout panel data to use as basic for converting.</param>
        /// <returns>Converted instance of LayoutPanel.</returns>
        public static LayoutPanel ToLayoutPanel(this LayoutPanelData layoutPanelData)
        {
            var layoutPanel = new LayoutPanel
            {
                Orientation = layoutPanelData.Orientation
            };
            // The generic arguments have to match the two base classes: LayoutPanelData derives
            // from LayoutPositionableGroupData<LayoutElementData>, and LayoutPanel from
            // LayoutPositionableGroup<ILayoutPanelElement>.
            LayoutPositionableGroupFromData<LayoutElementData, ILayoutPanelElement>(layoutPanelData,
                layoutPanel);

            // Children are added in stored order, and each child goes through the type map. A
            // panel can therefore hold nested panels, pane groups or panes.
            foreach (var layoutPanelElementData in layoutPanelData.Children)
                layoutPanel.Children.Add(layoutPanelElementData.ConvertTo<ILayoutPanelElement>());

            return layoutPanel;
        }

        /// <summary>
        /// Converts an instance of LayoutAnchorableData into an instance of LayoutAnchorable.
        /// </summary>
        /// <param name="layoutAnchorableData">Layout anchorable data to use as basic for converting.</param>
        /// <returns>Converted instance of LayoutAnchorable.</returns>
        public static LayoutAnchorable ToLayoutAnchorable(this LayoutAnchorableData layoutAnchorableData)
        {
            // The data carries no Content, so only layout state, title, flags and ContentId are
            // restored on the new anchorable.
            var layoutAnchorable = new LayoutAnchorable();
            LayoutAnchorableFromData(layoutAnchorableData, layoutAnchorable);

            return layoutAnchorable;
        }

        /// <summary>
        /// Converts an instance of LayoutFloatingWindowData into an instance of LayoutFloatingWindow.
        /// </summary>
        /// <param name="layoutFloatingWindowData">Layout floating window data to use as basic for converting.</param>
        /// <returns>Converted instance of LayoutFloatingWindow.</returns>
        public static LayoutFloatingWindow ToLayoutFloatingWindow(
            this LayoutFloatingWindowData layoutFloatingWindowData)
        {
            // Dispatch is on the concrete data type. Each window kind gets the matching pane group
            // type as its RootPanel.
            switch (layoutFloatingWindowData)
            {
                case LayoutAnchorableFloatingWindowData data:
                    return new LayoutAnchorableFloatingWindow
                    {
                        RootPanel = data.RootPanel.ConvertTo<LayoutAnchorablePaneGroup>()
                    };
                case LayoutDocumentFloatingWindowData data:
                    return new LayoutDocumentFloatingWindow
                    {
                        RootPanel = data.RootPanel.ConvertTo<LayoutDocumentPaneGroup>()
                    };
            }

            // Any other floating window data subtype yields null. Through the type map this is not
            // reached, because only the two handled types are registered.
            return null;
        }

        /// <summary>
        /// Converts an instance of LayoutAnchorGroupData into an instance of LayoutAnchorGroup.
        /// </summary>
        /// <param name="layoutAnchorGroupData">Layout anchor group data to use as basic for converting.</param>
        /// <returns>Converted instance of LayoutAnchorGroup.</returns>
        public static LayoutAnchorGroup ToLayoutAnchorGroup(this LayoutAnchorGroupData layoutAnchorGroupData)
        {
            var layoutAnchorGroup = new LayoutAnchorGroup();

            foreach (var layoutAnchorableData in layoutAnchorGroupData.Children)
                layoutAnchorGroup.Children.Add(layoutAnchorableData.ConvertTo<LayoutAnchorable>());

            // These members are explicit interface implementations. C# gives them the private name
            // "Namespace.Interface.Member", so that full string is the only name reflection can
            // set them by. It must match the interface names exactly.
            layoutAnchorGroup.SetNonPublicPropertyByName("AvalonDock.Layout.ILayoutPaneSerializable.Id",
                layoutAnchorGroupData.Id);
            // The string is split across two lines but forms one explicit interface member name.
            // The value is written even when null, unlike the pane ids, which are only written
            // when non-empty.
            layoutAnchorGroup.SetNonPublicPropertyByName("AvalonDock.Layout.ILayoutPreviousContainer." +
                                                         "PreviousContainerId",
                layoutAnchorGroupData.PreviousContainerId);

            return layoutAnchorGroup;
        }

        /// <summary>
        /// Converts an instance of LayoutAnchorablePaneGroupData into an instance of LayoutAnchorablePaneGroup.
        /// </summary>
        /// <param name="layoutAnchorablePaneGroupData">Layout anchorable group data to use as basic for converting.</param>
        /// <returns>Converted instance of LayoutAnchorablePaneGroup.</returns>
        public static LayoutAnchorablePaneGroup ToLayoutAnchorablePaneGroup(
            this LayoutAnchorablePaneGroupData layoutAnchorablePaneGroupData)
        {
            var layoutAnchorablePaneGroup = new LayoutAnchorablePaneGroup
            {
                Orientation = layoutAnchorablePaneGroupData.Orientation
            };
            // As with panels, the generic arguments follow the base classes of both sides:
            // LayoutElementData children on the data side and ILayoutAnchorablePane children on
            // the AvalonDock side.
            LayoutPositionableGroupFromData<LayoutElementData, ILayoutAnchorablePane>(
                layoutAnchorablePaneGroupData, layoutAnchorablePaneGroup);

            foreach (var layoutAnchorablePaneData in layoutAnchorablePaneGroupData.Children)
                layoutAnchorablePaneGroup.Children.Add(layoutAnchorablePaneData.ConvertTo<ILayoutAnchorablePane>());

            return layoutAnchorablePaneGroup;
        }

        /// <summary>
        /// Converts an instance of LayoutAnchorablePaneData into an instance of LayoutAnchorablePane.
        /// </summary>
        /// <param name="layoutAnchorablePaneData">Layout anchorable pane data to use as basic for converting.</param>
        /// <returns>Converted instance of LayoutAnchorablePane.</returns>
        public static LayoutAnchorablePane ToLayoutAnchorablePane(
            this LayoutAnchorablePaneData layoutAnchorablePaneData)
        {
            var layoutAnchorablePane = new LayoutAnchorablePane
            {
                Name = layoutAnchorablePaneData.Name
            };

            // Only a non-empty stored id overwrites "_id". A pane saved without an id keeps
            // whatever id the new instance already holds.
            if (!string.IsNullOrEmpty(layoutAnchorablePaneData.Id))
                layoutAnchorablePane.SetNonPublicFieldByName(FieldName_Id,
                    layoutAnchorablePaneData.Id);

            // Auto-fixing of the selected content is turned off while the children are added. The
            // flag is turned back on and the fix-up is run once only after every child is in
            // place, each with its IsSelected restored from the data.
            layoutAnchorablePane.SetNonPublicFieldByName("_autoFixSelectedContent", false);
            LayoutPositionableGroupFromData
                <LayoutAnchorableData, LayoutAnchorable>(layoutAnchorablePaneData,
                    layoutAnchorablePane);

            foreach (var layoutAnchorableData in layoutAnchorablePaneData.Children)
                layoutAnchorablePane.Children.Add(layoutAnchorableData.ConvertTo<LayoutAnchorable>());

            // This must stay after the loop. Turning the flag back on before all children are
            // added would let the additions run the fix-up against a partial child list.
            layoutAnchorablePane.SetNonPublicFieldByName("_autoFixSelectedContent", true);
            // The fix-up runs once over the complete child list, since the adds above happened
            // with the flag off.
            layoutAnchorablePane.InvokeNonPublicMethodByName("AutoFixSelectedContent", null);

            return layoutAnchorablePane;
        }

        /// <summary>
        /// Converts an instance of LayoutDocumentPaneGroupData into an instance of LayoutDocumentPaneGroup.
        /// </summary>
        /// <param name="layoutDocumentPaneGroupData">Layout document group data to use as basic for converting.</param>
        /// <returns>Converted instance of LayoutDocumentPaneGroup.</returns>
        public static LayoutDocumentPaneGroup ToLayoutDocumentPaneGroup(
            this LayoutDocumentPaneGroupData layoutDocumentPaneGroupData)
        {
            var layoutDocumentPaneGroup = new LayoutDocumentPaneGroup
            {
                Orientation = layoutDocumentPaneGroupData.Orientation
            };
            LayoutPositionableGroupFromData<LayoutElementData, ILayoutDocumentPane>(
                layoutDocumentPaneGroupData, layoutDocumentPaneGroup);

            foreach (var layoutDocumentPaneData in layoutDocumentPaneGroupData.Children)
                layoutDocumentPaneGroup.Children.Add(layoutDocumentPaneData.ConvertTo<ILayoutDocumentPane>());

            return layoutDocumentPaneGroup;
        }

        /// <summary>
        /// Converts an instance of LayoutDocumentPaneData into an instance of LayoutDocumentPane.
        /// </summary>
        /// <param name="layoutDocumentPaneData">Layout document pane data to use as basic for converting.</param>
        /// <returns>Converted instance of LayoutDocumentPane.</returns>
        public static LayoutDocumentPane ToLayoutDocumentPane(
            this LayoutDocumentPaneData layoutDocumentPaneData)
        {
            // ShowHeader is set in the initializer, before the id and the child documents are
            // applied.
            var layoutDocumentPane = new LayoutDocumentPane
            {
                ShowHeader = layoutDocumentPaneData.ShowHeader
            };

            // Same rule as for anchorable panes: a null or empty id leaves the new pane's own
            // "_id" in place.
            if (!string.IsNullOrEmpty(layoutDocumentPaneData.Id))
                layoutDocumentPane.SetNonPublicFieldByName(FieldName_Id,
                    layoutDocumentPaneData.Id);

            LayoutPositionableGroupFromData
                <LayoutContentData, LayoutContent>(layoutDocumentPaneData,
                    layoutDocumentPane);

            // Each child is built from its own data type, so a document pane can receive
            // LayoutDocument or LayoutAnchorable instances as LayoutContent.
            foreach (var layoutDocumentData in layoutDocumentPaneData.Children)
                layoutDocumentPane.Children.Add(layoutDocumentData.ConvertTo<LayoutContent>());

            return layoutDocumentPane;
        }

        /// <summary>
        /// Converts an instance of LayoutDocumentData into an instance of LayoutDocument.
        /// </summary>
        /// <param name="layoutDocumentData">Layout document data to use as basic for converting.</param>
        /// <returns>Converted instance of LayoutDocument.</returns>
        public static LayoutDocument ToLayoutDocument(this LayoutDocumentData layoutDocumentData)
        {
            // Description is specific to documents. The remaining properties are shared with
            // anchorables and come from LayoutContentFromData.
            var layoutDocument = new LayoutDocument
            {
                Description = layoutDocumentData.Description
            };
            LayoutContentFromData(layoutDocumentData, layoutDocument);

            return layoutDocument;
        }

        /// <summary>
        /// Converts an instance of LayoutRoot into an instance of LayoutRootData.
        /// </summary>
        /// <param name="layoutRoot">Layout root to use as basic for converting.</param>
        /// <returns>Converted instance of LayoutRootData.</returns>
        public static LayoutRootData ToLayoutRootData(this LayoutRoot layoutRoot)
        {
            // Hidden and FloatingWindows are created here, so the saved data always has both
            // lists, empty when there is nothing to store.
            var layoutRootData =
                new LayoutRootData
                {
                    BottomSide = layoutRoot.BottomSide.ConvertTo<LayoutAnchorSideData>(),
                    TopSide = layoutRoot.TopSide.ConvertTo<LayoutAnchorSideData>(),
                    LeftSide = layoutRoot.LeftSide.ConvertTo<LayoutAnchorSideData>(),
                    RightSide = layoutRoot.RightSide.ConvertTo<LayoutAnchorSideData>(),
                    RootPanel = layoutRoot.RootPanel.ConvertTo<LayoutPanelData>(),
                    Hidden = new List<LayoutAnchorableData>(),
                    FloatingWindows = new List<LayoutFloatingWindowData>()
                };

            // Hidden anchorables are stored separately from the sides and panels, so their state
            // is kept even though they are not placed in the visible tree.
            foreach (var layoutAnchorable in layoutRoot.Hidden)
                layoutRootData.Hidden.Add(layoutAnchorable.ConvertTo<LayoutAnchorableData>());

            // A floating window of any type other than the two mapped ones throws in ConvertTo.
            foreach (var layoutFloatingWindow in layoutRoot.FloatingWindows)
                layoutRootData.FloatingWindows.Add(layoutFloatingWindow.ConvertTo<LayoutFloatingWindowData>());

            return layoutRootData;
        }

        /// <summary>
        /// Converts an instance of LayoutAnchorSide into an instance of LayoutAnchorSideData.
        /// </summary>
        /// <param name="layoutAnchorSide">Layout anchor side to use as basic for converting.</param>
        /// <returns>Converted instance of LayoutAnchorSideData.</returns>
        public static LayoutAnchorSideData ToLayoutAnchorSideData(this LayoutAnchorSide layoutAnchorSide)
        {
            var layoutAnchorSideData = new LayoutAnchorSideData();

            foreach (var layoutAnchorGroup in layoutAnchorSide.Children)
                layoutAnchorSideData.Children.Add(layoutAnchorGroup.ConvertTo<LayoutAnchorGroupData>());

            return layoutAnchorSideData;
        }

        /// <summary>
        /// Converts an instance of LayoutPanel into an instance of LayoutPanelData.
        /// </summary>
        /// <param name="layoutPanel">Layout panel to use as basic for converting.</param>
        /// <returns>Converted instance of LayoutPanelData.</returns>
        public static LayoutPanelData ToLayoutPanelData(this LayoutPanel layoutPanel)
        {
            var layoutPanelData = new LayoutPanelData
            {
                Orientation = layoutPanel.Orientation
            };
            LayoutPositionableGroupFromAvalordDock<ILayoutPanelElement, LayoutElementData>(layoutPanel,
                layoutPanelData);

            foreach (var layoutPanelElement in layoutPanel.Children)
            {
                // Only children that derive from LayoutElement are converted. Any other
                // ILayoutPanelElement is skipped, with no error, and is missing from the saved
                // layout.
                if (layoutPanelElement is LayoutElement layoutElement)
                    layoutPanelData.Children.Add(layoutElement.ConvertTo<LayoutElementData>());
            }

            return layoutPanelData;
        }

        /// <summary>
        /// Converts an instance of LayoutAnchorable into an instance of LayoutAnchorableData.
        /// </summary>
        /// <param name="layoutAnchorable">Layout anchorable to use as basic for converting.</param>
        /// <returns>Converted instance of LayoutAnchorableData.</returns>
        public static LayoutAnchorableData ToLayoutAnchorableData(this LayoutAnchorable layoutAnchorable)
        {
            var layoutAnchorableData = new LayoutAnchorableData();
            LayoutAnchorableFromAvalonDock(layoutAnchorable, layoutAnchorableData);

            return layoutAnchorableData;
        }

        /// <summary>
        /// Converts an instance of LayoutFloatingWindow into an instance of LayoutFloatingWindowData.
        /// </summary>
        /// <param name="layoutFloatingWindow">Layout floating window to use as basic for converting.</param>
        /// <returns>Converted instance of LayoutFloatingWindowData.</returns>
        public static LayoutFloatingWindowData ToLayoutFloatingWindowData(
            this LayoutFloatingWindow layoutFloatingWindow)
        {
            // Dispatch on the concrete window type. Each branch stores the matching pane group
            // data as RootPanel.
            switch (layoutFloatingWindow)
            {
                case LayoutAnchorableFloatingWindow layoutAnchorableFloatingWindow:
                    return new LayoutAnchorableFloatingWindowData
                    {
                        RootPanel =
                            layoutAnchorableFloatingWindow.RootPanel
                                .ConvertTo<LayoutAnchorablePaneGroupData>()
                    };
                case LayoutDocumentFloatingWindow layoutDocumentFloatingWindow:
                    return new LayoutDocumentFloatingWindowData
                    {
                        RootPanel =
                            layoutDocumentFloatingWindow.RootPanel.ConvertTo<LayoutDocumentPaneGroupData>()
                    };
            }

            // Other floating window types give null here. Through the type map only the two
            // handled types reach this method.
            return null;
        }

        /// <summary>
        /// Converts an instance of LayoutAnchorGroup into an instance of LayoutAnchorGroupData.
        /// </summary>
        /// <param name="layoutAnchorGroup">Layout anchor group to use as basic for converting.</param>
        /// <returns>Converted instance of LayoutAnchorGroupData.</returns>
        public static LayoutAnchorGroupData ToLayoutAnchorGroupData(this LayoutAnchorGroup layoutAnchorGroup)
        {
            // The id is read straight from the private "_id" field, while ToLayoutAnchorGroup
            // writes it through the explicit ILayoutPaneSerializable.Id member. Both sides must
            // refer to the same stored value for a round trip to keep the id.
            var layoutAnchorGroupData = new LayoutAnchorGroupData
            {
                Id = layoutAnchorGroup.GetNonPublicFieldByName<string>(FieldName_Id),
                PreviousContainerId = layoutAnchorGroup.GetPreviousContainerId()
            };

            foreach (var layoutAnchorable in layoutAnchorGroup.Children)
                layoutAnchorGroupData.Children.Add(layoutAnchorable.ConvertTo<LayoutAnchorableData>());

            return layoutAnchorGroupData;
        }

        /// <summary>
        /// Converts an instance of LayoutAnchorablePaneGroup into an instance of LayoutAnchorablePaneGroupData.
        /// </summary>
        /// <param name="layoutAnchorablePaneGroup">Layout anchorable pane group to use as basic for converting.</param>
        /// <returns>Converted instance of LayoutAnchorablePaneGroupData.</returns>
        public static LayoutAnchorablePaneGroupData ToLayoutAnchorablePaneGroupData(
            this LayoutAnchorablePaneGroup layoutAnchorablePaneGroup)
        {
            var layoutAnchorablePaneGroupData = new LayoutAnchorablePaneGroupData
            {
                Orientation = layoutAnchorablePaneGroup.Orientation
            };
            LayoutPositionableGroupFromAvalordDock<ILayoutAnchorablePane, LayoutElementData>(
                layoutAnchorablePaneGroup,
                layoutAnchorablePaneGroupData);

            foreach (var layoutAnchorablePaneElement in layoutAnchorablePaneGroup.Children)
            {
                // As in ToLayoutPanelData, a child that is not a LayoutElement is dropped from the
                // data with no error.
                if (layoutAnchorablePaneElement is LayoutElement layoutElement)
                    layoutAnchorablePaneGroupData.Children.Add(layoutElement.ConvertTo<LayoutElementData>());
            }

            return layoutAnchorablePaneGroupData;
        }

        /// <summary>
        /// Converts an instance of LayoutAnchorablePane into an instance of LayoutAnchorablePaneData.
        /// </summary>
        /// <param name="layoutAnchorablePane">Layout anchorable pane to use as basic for converting.</param>
        /// <returns>Converted instance of LayoutAnchorablePaneData.</returns>
        public static LayoutAnchorablePaneData ToLayoutAnchorablePaneData(
            this LayoutAnchorablePane layoutAnchorablePane)
        {
            // The pane id comes from the private "_id" field. ToLayoutAnchorablePane writes it
            // back only when it is non-empty.
            var layoutAnchorablePaneData = new LayoutAnchorablePaneData
            {
                Name = layoutAnchorablePane.Name,
                Id = layoutAnchorablePane.GetNonPublicFieldByName<string>(FieldName_Id)
            };
            // The generic arguments follow the base classes: LayoutAnchorablePane holds
            // LayoutAnchorable children and its data holds LayoutAnchorableData.
            LayoutPositionableGroupFromAvalordDock<LayoutAnchorable, LayoutAnchorableData>(layoutAnchorablePane,
                layoutAnchorablePaneData);

            foreach (var layoutAnchorables in layoutAnchorablePane.Children)
                layoutAnchorablePaneData.Children.Add(layoutAnchorables.ConvertTo<LayoutAnchorableData>());

            return layoutAnchorablePaneData;
        }

        /// <summary>
        /// Converts an instance of LayoutDocumentPaneGroup into an instance of LayoutDocumentPaneGroupData.
        /// </summary>
        /// <param name="layoutDocumentPaneGroup">Layout document pane group to use as basic for converting.</param>
        /// <returns>Converted instance of LayoutDocumentPaneGroupData.</returns>
        public static LayoutDocumentPaneGroupData ToLayoutDocumentPaneGroupData(
            this LayoutDocumentPaneGroup layoutDocumentPaneGroup)
        {
            var layoutDocumentPaneGroupData = new LayoutDocumentPaneGroupData
            {
                Orientation = layoutDocumentPaneGroup.Orientation
            };
            LayoutPositionableGroupFromAvalordDock<ILayoutDocumentPane, LayoutElementData>(
                layoutDocumentPaneGroup,
                layoutDocumentPaneGroupData);

            foreach (var layoutDocumentPaneElement in layoutDocumentPaneGroup.Children)
            {
                // Same filtering as the other group conversions: a child that is not a
                // LayoutElement is not saved.
                if (layoutDocumentPaneElement is LayoutElement layoutElement)
                    layoutDocumentPaneGroupData.Children.Add(layoutElement.ConvertTo<LayoutElementData>());
            }

            return layoutDocumentPaneGroupData;
        }

        /// <summary>
        /// Converts an instance of LayoutDocumentPane into an instance of LayoutDocumentPaneData.
        /// </summary>
        /// <param name="layoutDocumentPane">Layout document pane to use as basic for converting.</param>
        /// <returns>Converted instance of LayoutDocumentPaneData.</returns>
        public static LayoutDocumentPaneData ToLayoutDocumentPaneData(
            this LayoutDocumentPane layoutDocumentPane)
        {
            // Id and ShowHeader are captured here; ToLayoutDocumentPane sets ShowHeader first and
            // restores the id only when it is non-empty.
            var layoutDocumentPaneData = new LayoutDocumentPaneData
            {
                ShowHeader = layoutDocumentPane.ShowHeader,
                Id = layoutDocumentPane.GetNonPublicFieldByName<string>(FieldName_Id)
            };
            LayoutPositionableGroupFromAvalordDock
                <LayoutContent, LayoutContentData>(layoutDocumentPane, layoutDocumentPaneData);

            // Children are converted by their own runtime type, so anchorables docked in a
            // document pane are saved as LayoutAnchorableData.
            foreach (var layoutContent in layoutDocumentPane.Children)
                layoutDocumentPaneData.Children.Add(layoutContent.ConvertTo<LayoutContentData>());

            return layoutDocumentPaneData;
        }

        /// <summary>
        /// Converts an instance of LayoutDocument into an instance of LayoutDocumentData.
        /// </summary>
        /// <param name="layoutDocument">Layout document to use as basic for converting.</param>
        /// <returns>Converted instance of LayoutDocumentData.</returns>
        public static LayoutDocumentData ToLayoutDocumentData(this LayoutDocument layoutDocument)
        {
            // Only Description is document-specific; the rest comes from
            // LayoutContentFromAvalonDock.
            var layoutDocumentData = new LayoutDocumentData
            {
                Description = layoutDocument.Description
            };
            LayoutContentFromAvalonDock(layoutDocument, layoutDocumentData);

            return layoutDocumentData;
        }
    }
}
