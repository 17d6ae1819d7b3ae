/*
 * Extends TreeView into a multi-column tree with rubber-band multi-selection, drag-and-drop with
 * cursor and between-item drop feedback, auto-scrolling and in-place editing. A left press may arm
 * a border selection; OnMouseMove then either starts it, with extra MouseMove and ScrollChanged
 * handlers and mouse capture, or runs the drag-drop logic. The left release performs the drop
 * through TreeListViewItem, and ClearStates resets all gesture state. Template parts are found by
 * name on first use and cached until the style changes. The selection model comes from the
 * DataContext on each Loaded. Scrolling to a nested item walks its ancestor path one level per
 * dispatcher pass.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using SpinFire.Controls.Utilities;

namespace SpinFire.Controls.TreeListView
{
    /// <summary>
    /// Items are generated as TreeListViewItem containers. The control template must supply parts
    /// named content and innerScrollViewer, and the scroll viewer's template must supply Canvas,
    /// selectionBorder and Rectangle, all looked up by name on first use.
    /// </summary>
    public class TreeListView : TreeView
    {
        /// <summary>
        /// The default value is null, and the constructor assigns a fresh collection, so each
        /// instance starts with its own.
        /// </summary>
        public static readonly DependencyProperty ColumnsProperty =
            DependencyProperty.Register( "Columns", typeof(GridViewColumnCollection), typeof(TreeListView),
                new UIPropertyMetadata(null));

        public static readonly DependencyProperty CanMultiSelectProperty =
            DependencyProperty.Register( "CanMultiSelect", typeof(bool), typeof(TreeListView),
                new UIPropertyMetadata(false));

        public static readonly DependencyProperty ConfirmDropProperty =
            DependencyProperty.Register( "ConfirmDrop", typeof(bool), typeof(TreeListView),
                new UIPropertyMetadata(false));

        public static readonly DependencyProperty ShowAdornerProperty =
            DependencyProperty.Register( "ShowAdorner", typeof(bool), typeof(TreeListView),
                new UIPropertyMetadata(true));

        public static readonly DependencyProperty AllowsColumnReorderProperty =
            DependencyProperty.Register( "AllowsColumnReorder", typeof(bool), typeof(TreeListView),
                new UIPropertyMetadata(false));

        /// <summary>
        /// Set only from OnSelectionModelCollectionChanged, which mirrors the selection model so
        /// templates can bind to whether one or several items are selected.
        /// </summary>
        public static readonly DependencyProperty IsSingleSelectedProperty =
            DependencyProperty.Register( "IsSingleSelected", typeof(bool), typeof(TreeListView));

        public static readonly DependencyProperty IsMultiSelectedProperty =
            DependencyProperty.Register( "IsMultiSelected", typeof(bool), typeof(TreeListView));

        public static readonly DependencyProperty ItemAdornerVisualBrushProperty =
            DependencyProperty.Register( "ItemAdornerVisualBrush", typeof(VisualBrush), typeof(TreeListView));

        /// <summary>
        /// Read by SetEditingState: if it is unset or returns no style for an item, editing is not
        /// entered for that item.
        /// </summary>
        public static readonly DependencyProperty EditingTextBoxStyleSelectorProperty =
            DependencyProperty.RegisterAttached("EditingTextBoxStyleSelector", typeof(StyleSelector), typeof(TreeListView));

        /// <summary>
        /// Direct routing means only handlers attached to this control itself receive it;
        /// FireDoDropRoutedEvent raises it with the drag source and drop target.
        /// </summary>
        public static readonly RoutedEvent DoDropRoutedEvent = EventManager.RegisterRoutedEvent(
            "DoDropEvent", RoutingStrategy.Direct, typeof(DropEventArgs), typeof(TreeListView));

        /// <summary>
        /// Raised by the IsDragDropNow setter each time the flag actually flips, both when a drag
        /// starts and when it ends.
        /// </summary>
        public static readonly RoutedEvent DoDragRoutedEvent = EventManager.RegisterRoutedEvent(
            "DoDragEvent", RoutingStrategy.Direct, typeof(RoutedEventArgs), typeof(TreeListView));
        
        public static readonly RoutedEvent EnterDropRoutedEvent;

        /// <summary>
        /// Copied from the selection model's ContextMenuId whenever the model's collection changes.
        /// </summary>
        public static readonly DependencyProperty ContextMenuIDProperty =
            DependencyProperty.Register( "ContextMenuID", typeof(int), typeof(TreeListView));

        /// <summary>
        /// Registered as attached but read through the instance wrapper; HandleAutoScroll returns
        /// at once while it is false, which is the default.
        /// </summary>
        public static readonly DependencyProperty AutoScrollProperty =
            DependencyProperty.RegisterAttached("AutoScroll", typeof(bool), typeof(TreeListView));

        /// <summary>
        /// Serves both as the thickness in pixels of the edge zones that trigger drag auto-scroll
        /// and as the distance scrolled per mouse move.
        /// </summary>
        private const double autoScrollDelta = 10;
        private const double autoScrollStepAmount = 10;

        private Border selectionBorder;
        private ItemsPresenter itemsPresenter;
        private ScrollViewer scrollViewer;
        private Canvas canvas;
        /// <summary>
        /// Resolved inside the inner ScrollViewer's template rather than this control's, so that
        /// template must already be applied; a null lookup is not cached and is retried on the next
        /// access.
        /// </summary>
        private Canvas Canvas
        {
            get
            {
                return canvas ?? ( canvas = ScrollViewer.Template.FindName( "Canvas", ScrollViewer ) as Canvas );
            }
        }

        private Rectangle rectangle;
        private bool isDragDropNow;
        /// <summary>
        /// Measured on Loaded and subtracted in HandleAutoScroll, so the top scroll zone begins
        /// below the column headers instead of overlapping them.
        /// </summary>
        private double columnHeaderRowHeight;
        /// <summary>
        /// Created on first access and shared by every item; SetEditingState moves it into and out
        /// of an item's grid.
        /// </summary>
        private TextBox editingTextBox;

        /// <summary>
        /// Holds an item whose scroll request arrived before the control was loaded;
        /// TreeListViewLoaded replays the request once and then clears this field.
        /// </summary>
        private ISelectable searchStartAnchorItem;

        /// <summary>
        /// Null until TreeListViewLoaded assigns it, which happens again on every load.
        /// </summary>
        private ITreeListViewSelectionModel selectionModel;
        public ITreeListViewSelectionModel SelectionModel
        {
            get { return selectionModel; }
            private set { selectionModel = value; }
        }

        public VisualBrush ItemAdornerVisualBrush
        {
            get { return (VisualBrush) GetValue( ItemAdornerVisualBrushProperty ); }
            set { SetValue( ItemAdornerVisualBrushProperty, value ); }
        }

        public int ContextMenuID
        {
            get { return (int) GetValue( ContextMenuIDProperty ); }
            set { SetValue( ContextMenuIDProperty, value ); }
        }

        /// <summary>
        /// The setter ignores assignments of the current value, so OnMouseMove can set the flag on
        /// every move while DoDrag fires only on real transitions.
        /// </summary>
        public bool IsDragDropNow
        {
            get
            {
                return isDragDropNow;
            }

            private set
            {
                if (value == isDragDropNow) return;
                
                isDragDropNow = value;
                FireDoDragRoutedEvent();
            }
        }

        public bool ConfirmDrop
        {
            get { return (bool) GetValue( ConfirmDropProperty ); }
            set { SetValue( ConfirmDropProperty, value ); }
        }

        public bool CanMultiSelect
        {
            get { return (bool) GetValue( CanMultiSelectProperty ); }
            set { SetValue( CanMultiSelectProperty, value ); }
        }

        public bool ShowAdorner
        {
            get { return (bool) GetValue( ShowAdornerProperty ); }
            set { SetValue( ShowAdornerProperty, value ); }
        }

        /// <summary>
        /// The item that last received drop-position flags. ItemMouseMove clears its adorner when
        /// the pointer reaches another item, and ClearStates clears it when the gesture ends.
        /// </summary>
        private TreeListViewItem lastDraggedItem;
        public TreeListViewItem LastDraggedItem
        {
            get { return lastDraggedItem; }
            set { lastDraggedItem = value; }
        }

        private SortDescriptionCollection sortDescriptions;
        public SortDescriptionCollection SortDescriptions
        {
            get { return sortDescriptions; }
            set { sortDescriptions = value; }
        }

        /// <summary>
        /// The rubber-band rectangle, which the border-selection handlers size and position on the
        /// Canvas in ScrollViewer coordinates.
        /// </summary>
        public Border SelectionBorder
        {
            get
            {
                return selectionBorder ?? ( selectionBorder = ScrollViewer.Template.FindName( "selectionBorder", ScrollViewer ) as Border );
            }
        }

        public ItemsPresenter ItemsPresenter
        {
            get
            {
                return itemsPresenter ?? ( itemsPresenter = Template.FindName( "content", this ) as ItemsPresenter );
            }
        }

        public ScrollViewer ScrollViewer
        {
            get
            {
                return scrollViewer ?? ( scrollViewer = Template.FindName( "innerScrollViewer", this ) as ScrollViewer );
            }
        }

        /// <summary>
        /// Drag indicator that OnMouseMove centres under the pointer; it is shown while dragging
        /// over an item other than the last focused one.
        /// </summary>
        public Rectangle Rectangle
        {
            get
            {
                return rectangle ?? ( rectangle = ScrollViewer.Template.FindName( "Rectangle", ScrollViewer ) as Rectangle );
            }
        }

        /// <summary>
        /// True from the moment the drag thresholds are crossed until ClearStates. While it is
        /// true, the extra MouseMove and ScrollChanged handlers are attached and the mouse is
        /// captured.
        /// </summary>
        private bool isBorderSelectionNow;
        public bool IsBorderSelectionNow
        {
            get { return isBorderSelectionNow; }
            set { isBorderSelectionNow = value; }
        } 
        
        /// <summary>
        /// Anchor corner of the rubber band in ScrollViewer coordinates, set by a left press in
        /// multi-select mode. Null means OnMouseMove may treat the press as a drag-drop instead.
        /// The scroll handler shifts the anchor so it stays pinned to the content.
        /// </summary>
        private Point? startBorderSelectionPoint;
        public Point? StartBorderSelectionPoint
        {
            get { return startBorderSelectionPoint; }
            set { startBorderSelectionPoint = value; }
        }

        private bool betweenShiftingItems;
        public bool BetweenShiftingItems
        {
            get { return betweenShiftingItems; }
            set { betweenShiftingItems = value; }
        }

        /// <summary>
        /// Items gathered during a border selection; ClearStates hands any it contains to the
        /// selection model as selected and then empties the list.
        /// </summary>
        private System.Collections.Generic.List<ISelectable> tempSelection;
        public System.Collections.Generic.List<ISelectable> TempSelection
        {
            get { return tempSelection; }
            set { tempSelection = value; }
        }

        public GridViewColumnCollection Columns
        {
            get { return (GridViewColumnCollection) GetValue( ColumnsProperty ); }
            set { SetValue( ColumnsProperty, value ); }
        }

        public bool AllowsColumnReorder
        {
            get { return (bool) GetValue( AllowsColumnReorderProperty ); }
            set { SetValue( AllowsColumnReorderProperty, value ); }
        }

        private readonly TextBuffer searchTextBuffer;

        public TextBuffer SearchTextBuffer
        {
            get { return searchTextBuffer; }
        }

        public bool AutoScroll
        {
            get { return (bool) GetValue( AutoScrollProperty ); }
            set { SetValue( AutoScrollProperty, value ); }
        }

        public StyleSelector EditingTextBoxStyleSelector
        {
            get { return (StyleSelector) GetValue( EditingTextBoxStyleSelectorProperty ); }
            set { SetValue( EditingTextBoxStyleSelectorProperty, value ); }
        }

        public TextBox EditingTextBox
        {
            get { return editingTextBox ?? (editingTextBox = new TextBox()); }
        }

        public event RoutedEventHandler DoDropEvent
        {
            add { AddHandler( DoDropRoutedEvent, value ); }
            remove { RemoveHandler( DoDropRoutedEvent, value ); }
        }

        public event RoutedEventHandler DoDragEvent
        {
            add { AddHandler( DoDragRoutedEvent, value ); }
            remove { RemoveHandler( DoDragRoutedEvent, value ); }
        }

        /// <summary>
        /// Points the default style key at this type, so the look, including the named template
        /// parts, comes from the theme style for TreeListView.
        /// </summary>
        static TreeListView()
        {
            DefaultStyleKeyProperty.OverrideMetadata( typeof ( TreeListView ),
                new FrameworkPropertyMetadata(typeof ( TreeListView )) );
        }

        /// <summary>
        /// Appends the ancestors of selectable nearest first, up to and including the topmost one,
        /// whose Parent is null; a null selectable appends nothing. Example: for C under B under A,
        /// B is appended and then A.
        /// </summary>
        private static void GetParentsList( System.Collections.Generic.List<ISelectable> list, ISelectable selectable )
        {
            while ( selectable?.Parent != null )
            {
                list.Add( selectable.Parent );
                selectable = selectable.Parent;
            }
        }

        /// <summary>
        /// Each instance gets its own column, sort and temporary-selection collections; the
        /// selection model is wired up later in the Loaded handler, not here.
        /// </summary>
        public TreeListView()
        {
            searchTextBuffer = new TextBuffer();

            Loaded += TreeListViewLoaded;
            Unloaded += TreeListViewUnloaded;

            Columns = new GridViewColumnCollection();
            SortDescriptions = new SortDescriptionCollection();
            TempSelection = new System.Collections.Generic.List<ISelectable>();
        }

        /// <summary>
        /// Sets an item's top or bottom drop flag when the pointer is within 2 pixels of the
        /// matching edge of its Bd border; OnPreviewMouseLeftButtonUp reads these flags to drop
        /// between items. Flags are set only for siblings of the last focused item, never for that
        /// item itself. Example: with a border 20 pixels high, Y of 1 sets top, 19 sets bottom and
        /// 10 sets neither.
        /// </summary>
        private void ItemMouseMove( TreeListViewItem item, MouseEventArgs e )
        {
            Border itemBorder = item.Template.FindName( "Bd", item ) as Border;

            if ( LastDraggedItem == null )
            {
                LastDraggedItem = item;
            }

            // Moving onto a different item wipes the previous item's adorner before the new flags
            // are computed.
            if ( !LastDraggedItem.Equals( item ) )
            {
                LastDraggedItem.ClearAdorner();
            }

            ISelectable selectable = item.DataContext as ISelectable;

            // Returning early leaves LastDraggedItem on the previous item, because the update
            // happens only at the end of this method.
            if ( selectable == null || selectable.Parent == null ||
                !selectable.Parent.Equals( SelectionModel.LastFocusedItem.Parent ) )
            {
                return;
            }

            if ( item.DataContext.Equals( SelectionModel.LastFocusedItem ) )
            {
                return;
            }

            if ( itemBorder == null )
            {
                return;
            }

            item.IsTopAdorner = e.GetPosition( itemBorder ).Y < 2;
            item.IsBottomAdorner = e.GetPosition( itemBorder ).Y > itemBorder.ActualHeight - 2;

            // Outside the edge bands, the cursor chosen by OnMouseMove is left as it was.
            if ( item.IsTopAdorner || item.IsBottomAdorner )
            {
                Cursor = Cursors.Hand;
            }

            LastDraggedItem = item;
        }

        /// <summary>
        /// Ends whatever gesture is in progress, drag-drop or border selection, and resets every
        /// visual cue. It runs on every left-button release and when Escape is pressed during a
        /// drag.
        /// </summary>
        private void ClearStates()
        {
            StartBorderSelectionPoint = null;
            IsDragDropNow = false;
            Cursor = Cursors.Arrow;

            // If the border selection was present
            if ( IsBorderSelectionNow )
            {
                // Undoes the subscriptions and capture made when the border selection started in
                // OnMouseMove, so later moves go back to the normal drag logic.
                MouseMove -= TreeListViewBorderSelectionMouseMove;
                ScrollViewer.ScrollChanged -= ScrollViewerBorderSelectionScrollChanged;
                IsBorderSelectionNow = false;
                Mouse.Capture( null );

                // The rubber-band result is committed only now, when the gesture ends.
                if ( TempSelection.Count > 0 )
                {
                    SelectionModel.SetIsSelected( TempSelection, true );
                    TempSelection.Clear();
                }
            }

            // Hidden whether or not a gesture was active.
            SelectionBorder.Visibility = Visibility.Collapsed;
            Rectangle.Fill = null;
            Rectangle.Visibility = Visibility.Collapsed;
            if ( LastDraggedItem != null ) LastDraggedItem.ClearAdorner();
        }

        /// <summary>
        /// Escape cancels only a drag-drop; a border selection in progress is not ended here, and
        /// the key still reaches the base TreeView.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape && IsDragDropNow)
            {
                ClearStates();
            }

            base.OnKeyDown( e );
        }

        protected override void OnMouseMove( MouseEventArgs e )
        {
            // Состояние выделения областью: нельзя перетаскивать элементы, даже если ЛКМ нажата
            if ( IsBorderSelectionNow )
            {
                // In this state, the border selection's own MouseMove handler does the work.
                return;
            }

            // Uses the same coordinate space as StartBorderSelectionPoint, so the distances below
            // are comparable.
            Point treeListMousePosition = e.GetPosition( ScrollViewer );

            // Only allow dragging with left button
            if (!IsDragDropNow && Mouse.LeftButton == MouseButtonState.Pressed)
            {
                // Определение начала перетаскивания области выделения по прямоугольнику
                if ( StartBorderSelectionPoint != null )
                {
                    // Both axes must exceed the system drag distances before the rubber band
                    // appears. If both distances were 4, a move of 10 right and 2 down would not
                    // start it.
                    if ( Math.Abs( StartBorderSelectionPoint.Value.X - treeListMousePosition.X )
                            > SystemParameters.MinimumHorizontalDragDistance )
                    {
                        if ( Math.Abs( StartBorderSelectionPoint.Value.Y - treeListMousePosition.Y )
                                > SystemParameters.MinimumVerticalDragDistance )
                        {
                            // Capturing the mouse keeps move and release events arriving after the
                            // pointer leaves the control, which the edge auto-scroll relies on.
                            SelectionBorder.Visibility = Visibility.Visible;
                            IsBorderSelectionNow = true;
                            MouseMove += TreeListViewBorderSelectionMouseMove;
                            ScrollViewer.ScrollChanged += ScrollViewerBorderSelectionScrollChanged;
                            Mouse.Capture( this, CaptureMode.Element );

                            return;
                        }
                    }
                }
            }

            // Определение начала операции Drag-Drop
            if (StartBorderSelectionPoint == null &&
                    Mouse.LeftButton == MouseButtonState.Pressed)
            {
                // Reached only when no border selection is armed, that is when the press landed on
                // an Image, TextBlock or CheckBox or multi-select is off. The indicator is centred
                // on the pointer in Canvas coordinates.
                Canvas.SetLeft(Rectangle, e.GetPosition(Canvas).X - Rectangle.Width / 2);
                Canvas.SetTop(Rectangle, e.GetPosition(Canvas).Y - Rectangle.Height / 2);

                TreeListViewItem item = TreeListViewItem.FindTreeListViewItemParent( e.OriginalSource as DependencyObject );

                if ( item == null )
                {
                    return;
                }

                // Drag mode switches on only while the pointer is over the container of the last
                // focused item; over other items only the indicator is shown. Once on, the flag
                // stays on until the button is released or the final else branch turns it off.
                if ( !item.DataContext.Equals( SelectionModel.LastFocusedItem ) )
                {
                    Rectangle.Visibility = Visibility.Visible;
                }
                else
                {
                    IsDragDropNow = true;
                }

                IDragDroppable drop = item.DataContext as IDragDroppable;
                IDragDroppable drag = SelectionModel.LastFocusedItem as IDragDroppable;

                // Auto-scroll runs once per mouse move, so scrolling continues only while the
                // pointer keeps moving near an edge.
                if ( IsDragDropNow )
                {
                    HandleAutoScroll( e );
                }

                // Cursor feedback: Arrow over the dragged item itself; Hand where the target
                // accepts drops, is not the dragged item's current parent and IsAncestor(drop,
                // drag) is false; No everywhere else.
                if ( IsDragDropNow && drop != null && drag != null && drag.CanBeDragged )
                {
                    if ( SelectionModel.LastFocusedItem.Equals( drop ) )
                    {
                        Cursor = Cursors.Arrow;
                    }
                    else if ( drop.CanBeDropped && !drop.Equals( SelectionModel.LastFocusedItem.Parent ) &&
                         !TreeListViewItem.IsAncestor( drop, drag ) )
                    {
                        Cursor = Cursors.Hand;
                    }

                    else
                    {
                        Cursor = Cursors.No;
                    }

                    if ( ShowAdorner )
                    {
                        ItemMouseMove( item, e );
                    }
                }
                else
                {
                    Cursor = Cursors.Arrow;

                    if ( LastDraggedItem != null && !(e.OriginalSource is Grid) )
                    {
                        LastDraggedItem.ClearAdorner();
                    }
                }
            }

            else
            {
                // Releasing the button, or having an armed border selection, ends drag mode and
                // fires DoDrag if the mode was on.
                IsDragDropNow = false;
                Rectangle.Visibility = Visibility.Collapsed;
            }
        }

        protected override void OnMouseLeftButtonDown( MouseButtonEventArgs e )
        {
            if ( CanMultiSelect )
            {
                // In multi-select mode, a press anywhere except on an Image, TextBlock or CheckBox
                // arms a border selection. The types are compared exactly, so a press on a
                // subclass of one of these arms it too.
                if ( e.OriginalSource.GetType() != typeof ( Image ) &&
                    e.OriginalSource.GetType() != typeof ( TextBlock ) &&
                    e.OriginalSource.GetType() != typeof ( CheckBox ) )
                {
                    // Zero size keeps the previous rubber band from flashing before the first move
                    // resizes it.
                    SelectionBorder.Width = 0;
                    SelectionBorder.Height = 0;

                    StartBorderSelectionPoint = e.GetPosition( ScrollViewer );

                    // Without Ctrl, the rubber band replaces the current selection; with either
                    // Ctrl key held, it adds to it.
                    if ( !Keyboard.IsKeyDown( Key.LeftCtrl ) && !Keyboard.IsKeyDown( Key.RightCtrl ) )
                    {
                        if ( SelectionModel.IsSelect )
                        {
                            SelectionModel.ClearSelection();
                        }
                    }
                }
            }

            base.OnMouseLeftButtonDown( e );
        }

        /// <summary>
        /// As a Preview handler, the drop runs while the release tunnels down, before child
        /// elements handle it. If ItemMouseMove set the item's top or bottom flag, the drop goes
        /// between items; otherwise it targets the element under the pointer.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            if ( e.OriginalSource != null )
            {
                if ( LastDraggedItem != null )
                {
                    if ( LastDraggedItem.IsBottomAdorner || LastDraggedItem.IsTopAdorner )
                    {
                        TreeListViewItem.DoDropBetween( this );
                    }
                    else
                    {
                        TreeListViewItem.DoDrop( e.OriginalSource as DependencyObject, this );
                    }
                }

                else
                {
                    TreeListViewItem.DoDrop( e.OriginalSource as DependencyObject, this );
                }
            }

            // Must follow the drop, because it clears the adorner whose flags were just read.
            ClearStates();

            base.OnPreviewMouseLeftButtonUp( e );
        }

        /// <summary>
        /// Скроллинг при операции перетаскивания, длина скроллинга: autoScrollDelta = 10 пикселей.
        /// Для работы также необходимо установить атач-свойство AutoScroll в true
        /// </summary>
        /// <param name="mouse"></param>
        private void HandleAutoScroll( MouseEventArgs mouse )
        {
            // The mouse is measured against the whole control, header included, which is why the
            // top zone is offset by the header height. Example: with a header of 25, Y of 30 gives
            // 5, which is under 10, so the view scrolls up 10; with ActualHeight 400, Y of 395
            // exceeds 390, so it scrolls down 10.
            if ( !AutoScroll )
            {
                return;
            }

            Point mousePoint = mouse.GetPosition( this );
            double mouseY = mousePoint.Y;

            if ( ( mouseY - columnHeaderRowHeight ) < autoScrollDelta )
            {
                ScrollViewer.ScrollToVerticalOffset( ScrollViewer.VerticalOffset - autoScrollDelta );
            }

            else if ( mouseY > this.ActualHeight - autoScrollDelta )
            {
                ScrollViewer.ScrollToVerticalOffset( ScrollViewer.VerticalOffset + autoScrollDelta );
            }
        }

        /// <summary>
        /// A new style may bring a new template, so the cached parts are dropped and looked up
        /// again on next access.
        /// </summary>
        protected override void OnStyleChanged(Style oldStyle, Style newStyle)
        {
            base.OnStyleChanged( oldStyle, newStyle );

            selectionBorder = null;
            scrollViewer = null;
            itemsPresenter = null;
            canvas = null;
            rectangle = null;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new TreeListViewItem();
        }

        /// <summary>
        /// Items that are already TreeListViewItem are used directly as their own containers.
        /// </summary>
        protected override bool IsItemItsOwnContainerOverride( object item )
        {
            return ( item is TreeListViewItem );
        }

        /// <summary>
        /// Raised on this control with Direct routing, so handlers must be attached to it directly.
        /// </summary>
        public void FireDoDropRoutedEvent( object dragSource, object dropTarget )
        {
            var eventArg = new DropEventArgs
            {
                DragSource = dragSource, DropTarget = dropTarget, RoutedEvent = DoDropRoutedEvent
            };

            RaiseEvent( eventArg );
        }

        public void FireDoDragRoutedEvent()
        {
            RaiseEvent( new RoutedEventArgs( DoDragRoutedEvent, this ) );
        }

        /// <summary>
        /// Keeps the rubber band pinned to the content while it scrolls. The anchor moves opposite
        /// to the scroll, and the test compares the pointer with the pre-scroll anchor. Example:
        /// with the anchor at 100 and a scroll down of 20, the anchor becomes 80; a pointer at 150
        /// is below it, so the height grows by 20 with the top at 80.
        /// </summary>
        private void ScrollViewerBorderSelectionScrollChanged( object sender, ScrollChangedEventArgs e )
        {
            if ( StartBorderSelectionPoint == null )
            {
                return;
            }

            StartBorderSelectionPoint = new Point( StartBorderSelectionPoint.Value.X,
                StartBorderSelectionPoint.Value.Y - e.VerticalChange );
            Point mousePos = Mouse.GetPosition( ScrollViewer );

            if ( mousePos.Y - StartBorderSelectionPoint.Value.Y + e.VerticalChange > 0 )
            {
                SelectionBorder.Height += e.VerticalChange;
                Canvas.SetTop( SelectionBorder, StartBorderSelectionPoint.Value.Y );
            }
            else
            {
                // With the pointer above the anchor, the height changes the other way, and the top
                // is recomputed as anchor minus height so the band's lower edge stays on the
                // anchor.
                SelectionBorder.Height -= e.VerticalChange;
                Canvas.SetTop( SelectionBorder, StartBorderSelectionPoint.Value.Y - SelectionBorder.Height );
            }

            TreeListViewItem.ItemMouseMove( this );

            // Marks the ScrollChanged event as handled so it stops routing past this handler.
            e.Handled = true;
        }

        /// <summary>
        /// Attached to MouseMove only while a border selection is active. It stretches the band
        /// from the anchor to the pointer and auto-scrolls near the viewport edges.
        /// </summary>
        private void TreeListViewBorderSelectionMouseMove( object sender, MouseEventArgs e )
        {
            if ( !CanMultiSelect || StartBorderSelectionPoint == null )
            {
                base.OnMouseMove( e );
                return;
            }

            Point treeListMousePosition = e.GetPosition( ScrollViewer );

            // 2) Отрисовка границы взависимости от положения мыши
            double dResX = treeListMousePosition.X - StartBorderSelectionPoint.Value.X;
            // Negative deltas mean the pointer is left of or above the anchor, so the band takes
            // the absolute size and starts at the pointer. Example: anchor (50,50) and pointer
            // (30,80) give width 20 at left 30 and height 30 at top 50.
            double dResY = treeListMousePosition.Y - StartBorderSelectionPoint.Value.Y;

            if ( dResX > 0 )
            {
                SelectionBorder.Width = dResX;
                Canvas.SetLeft( SelectionBorder, StartBorderSelectionPoint.Value.X );
            }
            else
            {
                SelectionBorder.Width = Math.Abs( dResX );
                Canvas.SetLeft( SelectionBorder, treeListMousePosition.X );
            }

            if ( dResY > 0 )
            {
                SelectionBorder.Height = dResY;
                Canvas.SetTop( SelectionBorder, StartBorderSelectionPoint.Value.Y );
            }
            else
            {
                SelectionBorder.Height = Math.Abs( dResY );
                Canvas.SetTop( SelectionBorder, treeListMousePosition.Y );
            }

            // Within 16 pixels of the bottom or top of the viewport, the view scrolls by one line;
            // this fires ScrollChanged, and that handler then grows the band.
            if ( treeListMousePosition.Y > ScrollViewer.ActualHeight - 16 && IsBorderSelectionNow )
            {
                ScrollViewer.LineDown();
            }

            if ( treeListMousePosition.Y < 16 && IsBorderSelectionNow )
            {
                ScrollViewer.LineUp();
            }

            TreeListViewItem.ItemMouseMove( this );
        }

        /// <summary>
        /// Runs on each change to the selection model's collection once Loaded has subscribed, and
        /// mirrors the model's state into the bindable properties.
        /// </summary>
        private void OnSelectionModelCollectionChanged()
        {
            ContextMenuID = SelectionModel.ContextMenuId;
            SetValue( IsSingleSelectedProperty, SelectionModel.IsSingleSelect );
            SetValue( IsMultiSelectedProperty, SelectionModel.IsMultiSelect );
        }

        /// <summary>
        /// Prefers the last focused item, scrolling to it and focusing it. Otherwise it focuses the
        /// first top-level container, and does nothing if virtualization has not generated that
        /// container.
        /// </summary>
        private void FocusFirstTreeListViewItem()
        {
            if ( SelectionModel.LastFocusedItem != null )
            {
                ScrollItemToView( SelectionModel.LastFocusedItem, true );
                return;
            }

            TreeListViewItem firstTreeListViewItem =
                ItemContainerGenerator.ContainerFromIndex(0) as TreeListViewItem;

            if ( firstTreeListViewItem != null )
            {
                firstTreeListViewItem.SetFocus();
            }
        }

        /// <summary>
        /// Runs on every load. The selection model comes from the DataContext when it is an
        /// ISelectionModel; otherwise a fresh model is created. The model stays subscribed until
        /// Unloaded.
        /// </summary>
        private void TreeListViewLoaded(object sender, RoutedEventArgs e)
        {
            var source = DataContext as ISelectionModel;
            SelectionModel = source == null ? new TreeListViewSelectionModel<ISelectable>() : source.SelectionModel;

            SelectionModel.SubscribeToCollectionChanged( OnSelectionModelCollectionChanged );

            // Определение высоты заголовка с названиями колонок для скроллинга во время отображения Adorner-a
            var columnHeaderRows = VisualUtilities.FindVisualChildren<TreeListViewGridViewHeaderRowPresenter>( ScrollViewer?.Parent );
            // Searches the visual subtree of the ScrollViewer's parent. With no header row, the
            // height stays 0 and the top scroll zone starts at the control's top.
            var firstColumnHeaderRowPresenter = columnHeaderRows.FirstOrDefault();

            columnHeaderRowHeight = 0;

            if (firstColumnHeaderRowPresenter != null)
            {
                columnHeaderRowHeight = firstColumnHeaderRowPresenter?.ActualHeight ?? 0;
            }

            // Only the item was stored, so a request made before loading is replayed without
            // setting focus.
            if ( searchStartAnchorItem != null )
            {
                ScrollItemToView( searchStartAnchorItem );
                searchStartAnchorItem = null;
            }
        }

        private void TreeListViewUnloaded(object sender, RoutedEventArgs e)
        {
            SelectionModel?.UnsubscribeFromCollectionChanged( OnSelectionModelCollectionChanged );
        }

        #region Editable items

        /// <summary>
        /// One-shot handler: it detaches itself, then retries enabling editing now that the item's
        /// template, and so its ItemGrid, exists.
        /// </summary>
        private void OnTreeListViewItemLoaded(object sender, RoutedEventArgs e)
        {
            var treeListViewItem = (TreeListViewItem)sender;
            treeListViewItem.Loaded -= OnTreeListViewItemLoaded;
            SetEditingState( treeListViewItem, true );
        }

        #endregion

        #region Focus search

        /// <summary>
        /// When keyboard focus is elsewhere, the first click into the control moves focus onto an
        /// item before normal handling runs.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            if (!IsKeyboardFocusWithin)
            {
                FocusFirstTreeListViewItem();
            }

            base.OnMouseDown(e);
        }

        /// <summary>
        /// When Tab moves focus from another element onto the control itself, focus is passed on to
        /// an item; a null OldFocus excludes the initial focus.
        /// </summary>
        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            if (e.OldFocus != null && Equals(e.NewFocus) && e.KeyboardDevice.IsKeyDown(Key.Tab))
            {
                FocusFirstTreeListViewItem();
            }

            base.OnGotKeyboardFocus(e);
        }

        #endregion

        #region ISelectable items scrolling

        /// <summary>
        /// Scrolls without focusing the item.
        /// </summary>
        public void ScrollItemToView( ISelectable item )
        {
            ScrollItemToView( item, false );
        }

        /// <summary>
        /// Скроллинг до элемента по рекурсии вверх по списку
        /// </summary>
        /// <param name="item">Элемент, до которого необходимо промотать</param>
        /// <param name="setFocusToTargetElement">Задать фокус на элемент при его показе</param>
        public void ScrollItemToView( ISelectable item, bool setFocusToTargetElement )
        {
            // Before the control is loaded or templated, the request is parked and replayed later
            // by TreeListViewLoaded.
            if ( !IsLoaded || ItemsPresenter == null )
            {
                searchStartAnchorItem = item;
                return;
            }

            // Builds the path from root to item: for C under B under A, the list is C, B, A, and
            // reversing it gives A, B, C.
            var parentsList = new System.Collections.Generic.List<ISelectable> { item };

            GetParentsList( parentsList, item );
            parentsList.Reverse();

            // Assumes the items presenter's first visual child is a VirtualizingStackPanel; if it
            // is not, this is null and the recursive step returns at once.
            var stackPanel = VisualTreeHelper.GetChild( ItemsPresenter, 0 ) as VirtualizingStackPanel;
            // Deferred to the dispatcher so pending layout runs first; the walk starts at the top
            // level with path index 0.
            Dispatcher.BeginInvoke(
                new Action( () => ScrollItemToViewRecursively( (System.Collections.IList) ItemsSource, stackPanel, 0, parentsList, ItemContainerGenerator, setFocusToTargetElement ) ) );
        }

        /// <summary>
        /// Рекурсивный скроллинг до указанного списка вложенных элементов
        /// </summary>
        /// <param name="selectables">Отображаемые значения, в которых ишем необходимый</param>
        /// <param name="stackPanel">Панель с элементами для скроллинга</param>
        /// <param name="argument">Текущий порядковый номер вложенного элемента из списка необходимых</param>
        /// <param name="parentsList">Список вложенных необходимых элементов, до которых нужно проскроллить</param>
        /// <param name="generator">Генератор виртуальных элементов для поиск визуальных абстракций</param>
        /// <param name="setFocusToTargetElement">Установить фокус на найденом элементе</param>
        private void ScrollItemToViewRecursively( System.Collections.IList selectables, VirtualizingStackPanel stackPanel, int argument, System.Collections.Generic.List<ISelectable> parentsList, ItemContainerGenerator generator, bool setFocusToTargetElement )
        {
            // A missing panel, generator or item list ends the walk silently.
            if ( stackPanel?.ItemContainerGenerator == null || selectables == null )
            {
                return;
            }

            // The path element must be in this level's items; if it is not, scrolling stops at the
            // deepest level reached.
            if ( selectables.IndexOf( parentsList[argument] ) == -1 )
            {
                return;
            }

            // Realizes the container even when it is virtualized, and UpdateLayout lets the
            // generator return it right away.
            stackPanel.BringIndexIntoViewPublic( selectables.IndexOf( parentsList[argument] ) );
            UpdateLayout();

            DependencyObject container =
                generator.ContainerFromItem( parentsList[argument] );

            TreeListViewItem treeListViewItem = container as TreeListViewItem;

            if ( treeListViewItem != null )
            {
                // The pre-increment both advances to the next path element and detects that this
                // item was the last one.
                if ( ++argument == parentsList.Count )
                {
                    // Makes visible a region that starts at the item's top and spans half the
                    // viewport height, so rows below the item are shown too.
                    treeListViewItem.BringIntoView( new Rect( 0, 0, (int) ScrollViewer.ViewportWidth,
                        (int) (ScrollViewer.ViewportHeight / 2.0) ) );

                    if ( setFocusToTargetElement )
                    {
                        treeListViewItem.SetFocus();
                    }
                }

                if ( argument < parentsList.Count )
                {
                    // The child level runs on a later dispatcher pass, so the child's panel and
                    // generator can be built first.
                    Dispatcher.BeginInvoke(
                        new Action( () => ScrollItemToViewRecursively( (System.Collections.IList) treeListViewItem.ItemsSource,
                            treeListViewItem.VirtualizingStackPanel, argument, parentsList,
                            treeListViewItem.ItemContainerGenerator, setFocusToTargetElement ) ) );
                }
            }
        }

        /// <summary>
        /// Lets outside code run this control's left-press handling, including arming a border
        /// selection.
        /// </summary>
        public void InvokeOnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            OnMouseLeftButtonDown(e);
        }

        #endregion

        /// <summary>
        /// Позволяет переключаться между режимами отображения элемента и его редактирования
        /// </summary>
        /// <param name="treeListViewItem">Элемент списка, к которому относится редактирование</param>
        /// <param name="isEditingEnabled">Флаг активации редактирования</param>
        public void SetEditingState(TreeListViewItem treeListViewItem, bool isEditingEnabled)
        {
            // A null ItemGrid means the item's template is not applied yet. Enabling editing on an
            // unloaded item is deferred to its Loaded event, and disabling does nothing.
            if (treeListViewItem?.ItemGrid == null)
            {
                if (treeListViewItem != null && !treeListViewItem.IsLoaded && isEditingEnabled)
                {
                    treeListViewItem.Loaded += OnTreeListViewItemLoaded;
                }

                return;
            }

            if (isEditingEnabled)
            {
                // A missing selector or a null style means the item is not edited and the text box
                // is not moved.
                var selectedStyle = EditingTextBoxStyleSelector?.SelectStyle(treeListViewItem.DataContext, EditingTextBox);

                if (selectedStyle == null)
                {
                    return;
                }

                EditingTextBox.DataContext = treeListViewItem.DataContext;
                EditingTextBox.Style = selectedStyle;

                Grid.SetColumn(EditingTextBox, 3);

                // The shared box must have no current parent when it is added here, so any
                // previous item must have been switched out of editing first.
                treeListViewItem.ItemGrid.Children.Add(EditingTextBox);
            }
            else
            {
                // Style and DataContext are reset even if this item does not host the box.
                EditingTextBox.Style = null;
                EditingTextBox.DataContext = null;

                // When this item never hosted the box, the box is left where it is.
                if (treeListViewItem.ItemGrid.Children.Contains(EditingTextBox))
                {
                    treeListViewItem.ItemGrid.Children.Remove(EditingTextBox);
                }
            }
        }

    }
}
