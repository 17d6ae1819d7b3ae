/*
 * The root node of the assembly tree, built with no parent. Its display name is a resource looked
 * up by the node's Name, its show-only command text is the show-all-parts translation, and it
 * can't be dragged, dropped, edited or collapsed all at once. It subscribes to the event
 * aggregator at construction. On each language-change message it raises change notifications, so
 * bound labels read their text again.
 */
using System.Windows;
using Caliburn.Micro;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Messages;
using SpinFire.Controls.TreeListView;
using SpinFire.Graphics;
using SpinFire.Graphics.Models.Assembly;

namespace SpinFire.Viewer.ViewModels.Assembly
{
    public class SceneItemViewModel : AssemblyBranchItemViewModel, IDragDroppable, IHandle<UpdateLanguageMessage>
    {
        /// <summary>
        /// Looked up once and then cached in a static field that every scene node shares.
        /// </summary>
        public static string ShowAllPartsTranslation { get { return _showAllPartsTranslation ?? (_showAllPartsTranslation = Application.Current.TryFindResource("ShowAllParts").ToString()); } }
        public bool CanBeDropped { get { return false; } }
        public bool CanBeDragged { get { return false; } }
        /// <summary>
        /// The node's Name is used as a resource key, so the shown text follows the current
        /// resource dictionary.
        /// </summary>
        public override string DisplayName { get { return Application.Current.TryFindResource(Name).ToString(); } }
        /// <summary>
        /// Uses the "show" word when IsChecked is false and the "hide" word otherwise, and inserts
        /// it together with DisplayName into the HideShowItemTranslation format.
        /// </summary>
        public override string ShowOrHideText { get { return string.Format(HideShowItemTranslation, IsChecked == false ? ShowTranslation : HideTranslation, DisplayName); } }
        public override string ShowOnlyText { get { return ShowAllPartsTranslation; } }
        public override bool IsEditing { get { return false; } }
        public override bool CanCollapseAll { get { return false; } }

        public void Handle(UpdateLanguageMessage message)
        {
            NotifyOfPropertyChange(() => DisplayName);
            NotifyOfPropertyChange(() => CollapseExpandText);
            NotifyOfPropertyChange(() => ShowOnlyText);
            NotifyOfPropertyChange(() => ShowOrHideText);
        }

        public SceneItemViewModel(ICustomMainWindowManager windowManager, IEventAggregator events, Graphics3DModel graphics3DModel, AssemblyItemModel assemblyItem, Browser3DAssemblyViewModel browser3DAssemblyViewModel)
            : base(windowManager, events, graphics3DModel, assemblyItem, null, browser3DAssemblyViewModel)
        {
            events.Subscribe(this);
        }
    }
}
