// Stand-in for AvalonDock.Layout.LayoutContent, LayoutAnchorable and LayoutDocument, written from
// the callers in this repository (XAML layouts with Title/CanClose and a content element, the
// layout conversion and its reflected PreviousContainer/PreviousContainerId, Hide, ContentId).
using System;
using System.Linq;
using System.Windows;
using System.Windows.Markup;

namespace AvalonDock.Layout
{
    // x:Name in a layout names the content: the callers look panes up by ContentId equal to that name.
    [ContentProperty(nameof(Content))]
    [RuntimeNameProperty(nameof(ContentId))]
    public abstract class LayoutContent : LayoutElement, ILayoutPreviousContainer
    {
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register(nameof(Title), typeof(string), typeof(LayoutContent), new PropertyMetadata(null));

        private bool _isSelected;

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public object Content { get; set; }

        public string ContentId { get; set; }

        public object ToolTip { get; set; }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected == value)
                    return;
                _isSelected = value;
                RaisePropertyChanged();
            }
        }

        public bool CanClose { get; set; } = true;

        public bool CanFloat { get; set; } = true;

        public bool IsMaximized { get; set; }

        public double FloatingWidth { get; set; }

        public double FloatingHeight { get; set; }

        public double FloatingLeft { get; set; }

        public double FloatingTop { get; set; }

        public int PreviousContainerIndex { get; set; } = -1;

        public DateTime? LastActivationTimeStamp { get; set; }

        public bool IsLastFocusedDocument { get; internal set; }

        /// <summary>Whether the content sits in a floating window.</summary>
        public bool IsFloating => this.FindParent<LayoutFloatingWindow>() != null;

        ILayoutContainer ILayoutPreviousContainer.PreviousContainer
        {
            get => PreviousContainer;
            set => PreviousContainer = value;
        }

        string ILayoutPreviousContainer.PreviousContainerId
        {
            get => PreviousContainerId;
            set => PreviousContainerId = value;
        }

        internal ILayoutContainer PreviousContainer { get; set; }

        internal string PreviousContainerId { get; set; }
    }

    public class LayoutAnchorable : LayoutContent
    {
        public bool CanHide { get; set; } = true;

        public bool CanAutoHide { get; set; } = true;

        public double AutoHideWidth { get; set; }

        public double AutoHideHeight { get; set; }

        public double AutoHideMinWidth { get; set; } = 100.0;

        public double AutoHideMinHeight { get; set; } = 100.0;

        /// <summary>Whether the anchorable is in the root's hidden list.</summary>
        public bool IsHidden => Parent is LayoutRoot;

        /// <summary>Moves the anchorable to the root's hidden list, remembering where it was.</summary>
        public void Hide()
        {
            var root = Root;
            if (root == null || IsHidden || !CanHide)
                return;
            var container = Parent;
            PreviousContainer = container;
            PreviousContainerIndex = container?.Children.ToList().IndexOf(this) ?? -1;
            container?.RemoveChild(this);
            root.Hidden.Add(this);
        }

        /// <summary>Puts a hidden anchorable back into the container it came from, selected there.</summary>
        public void Show()
        {
            var root = Root;
            if (root == null || !IsHidden)
                return;
            root.Hidden.Remove(this);
            if (PreviousContainer is LayoutAnchorablePane pane)
            {
                pane.Children.Insert(Math.Max(0, Math.Min(PreviousContainerIndex, pane.Children.Count)), this);
                pane.SelectedContentIndex = pane.Children.IndexOf(this);
            }
            else if (PreviousContainer is LayoutAnchorGroup group)
                group.Children.Insert(Math.Max(0, Math.Min(PreviousContainerIndex, group.Children.Count)), this);
        }
    }

    public class LayoutDocument : LayoutContent
    {
        public string Description { get; set; }
    }
}
