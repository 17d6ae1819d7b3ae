/*
 * Abstract view-model for one folder-like node in a navigation tree, holding its name, path,
 * filters, selection, expansion and error state with change notifications for binding. Child nodes
 * load lazily: reading Children calls the abstract ReadChildren once while the backing field is
 * null, whereas ChildrenReady and the IParent view return whatever is already loaded. Most
 * commands only publish a LibraryActionMessage on the UI thread through the shared event
 * aggregator. Drag-and-drop is the exception: GetConfirmation asks the user about a drop, FileDrop
 * moves files on disk, and MoveItems copies a folder and then deletes the source. The Collapse and
 * Expand captions are looked up once and cached in static fields shared by all nodes until
 * ResetTranslations clears them.
 */
using Caliburn.Micro;
using SpinFire.Common;
using SpinFire.Common.Messages;
using SpinFire.Controls.DragDropFramework;
using SpinFire.Controls.TreeListView;
using SpinFire.Controls.Utilities;
using SpinFire.IO.Utilities;
using SpinFire.Library.Interfaces;
using SpinFire.Library.Models;
using SpinFire.Library.ViewModels.Centro;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using ZetaLongPaths;

namespace SpinFire.Library.ViewModels
{
    /// <summary>
    /// Besides the public members, this type supplies explicit interface members for the tree's
    /// parent lookup, untyped child list and sorting.
    /// </summary>
    public abstract class NavTreeItemViewModel : PropertyChangedBase, INavTreeItemModel, IGroupType
    {
        private readonly IEventAggregator events;
        /// <summary>
        /// Null means the children have not been read yet. The Children getter then calls
        /// ReadChildren, and DeleteChildren sets it back to null so the next read reloads.
        /// </summary>
        protected BindableCollection<INavTreeItemModel> _children;
        private readonly ConnectionType connectionType;
        private List<ConnectionFilterModel> filters;
        private string errorMessage;
        private string name;
        /// <summary>
        /// Stays -1 until a derived class assigns it through the protected setter.
        /// </summary>
        private int id = -1;
        private bool isExpanded;
        /// <summary>
        /// Starts as true; only the second constructor sets it from its argument.
        /// </summary>
        private bool isFiltered = true;
        private bool isFilterAvailable = true;
        private bool isSelected;
        private NavTreeItemViewModel parent;
        private string path;
        private bool pasteReady;

        protected IEventAggregator Events
        {
            get
            {
                return events;
            }
        }

        public bool IsPasteReady
        {
            get
            {
                return pasteReady;
            }

            set
            {
                pasteReady = value;
                NotifyOfPropertyChange(() => IsPasteReady);
            }
        }

        public BindableCollection<INavTreeItemModel> Children
        {
            get
            {
                // Lazy load. If ReadChildren leaves _children null, every read calls it again and
                // the getter returns null.
                if (_children == null)
                {
                    ReadChildren();
                }

                return _children;
            }

            set
            {
                _children = value;
                NotifyOfPropertyChange(() => Children);
                // Raised here because IsCollapseExpandVisible is computed from the child count.
                NotifyOfPropertyChange(() => IsCollapseExpandVisible);
            }
        }

        /// <summary>
        /// Returns the loaded list without triggering ReadChildren, so it is null for a node that
        /// was never read.
        /// </summary>
        public BindableCollection<INavTreeItemModel> ChildrenReady
        {
            get
            {
                return _children;
            }
        }

        public List<ConnectionFilterModel> Filters
        {
            get
            {
                return filters;
            }

            set
            {
                filters = value;
                NotifyOfPropertyChange(() => Filters);
            }
        }

        public bool HasAllFilesFilter
        {
            get
            {
                // Ordinal, whole-string match on Extensions, so only an exact "*.*" counts. This
                // throws if Filters is null.
                return Filters.Any(a => "*.*".Equals(a.Extensions));
            }
        }

        public bool HasError
        {
            get
            {
                // A message of only whitespace counts as no error.
                return !string.IsNullOrWhiteSpace(errorMessage);
            }
        }

        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
                NotifyOfPropertyChange(() => Name);
            }
        }

        public string ErrorMessage
        {
            get
            {
                return errorMessage;
            }

            set
            {
                // The equality guard suppresses redundant notifications. HasError is raised too
                // because it is derived from this field.
                if (value == errorMessage)
                {
                    return;
                }

                errorMessage = value;
                NotifyOfPropertyChange(() => ErrorMessage);
                NotifyOfPropertyChange(() => HasError);
            }
        }

        public int Id
        {
            get
            {
                return id;
            }

            protected set
            {
                id = value;
                NotifyOfPropertyChange(() => Id);
            }
        }

        public bool IsExpanded
        {
            get
            {
                return isExpanded;
            }

            set
            {
                if (value == isExpanded)
                {
                    return;
                }

                isExpanded = value;
                NotifyOfPropertyChange(() => IsExpanded);
                // The caption depends on IsExpanded, so it must be refreshed with it.
                NotifyOfPropertyChange(() => CollapseExpandText);
            }
        }

        public bool IsFiltered
        {
            get
            {
                return isFiltered;
            }

            set
            {
                isFiltered = value;
                NotifyOfPropertyChange(() => IsFiltered);
            }
        }

        public bool IsFilterAvailable
        {
            get
            {
                return isFilterAvailable;
            }

            set
            {
                isFilterAvailable = value;
                NotifyOfPropertyChange(() => IsFilterAvailable);
            }
        }

        public bool IsSelected
        {
            get
            {
                return isSelected;
            }

            set
            {
                isSelected = value;
                NotifyOfPropertyChange(() => IsSelected);
            }
        }

        public bool CanBeSelected
        {
            get
            {
                return true;
            }
        }

        public NavTreeItemViewModel Parent
        {
            get
            {
                return parent;
            }

            set
            {
                parent = value;
                NotifyOfPropertyChange(() => Parent);
            }
        }

        public string Path
        {
            get
            {
                return path;
            }

            set
            {
                path = value;
                NotifyOfPropertyChange(() => Path);
            }
        }

        public ConnectionType ConnectionType
        {
            get
            {
                return connectionType;
            }
        }

        public string CollapseExpandText
        {
            get
            {
                return IsExpanded ? CollapseStringTranslation : ExpandStringTranslation;
            }
        }

        public bool IsCollapseExpandVisible
        {
            get
            {
                // Reading Children here can trigger ReadChildren. When the list is null, the
                // lifted comparison null > 0 is false.
                return Children?.Count > 0;
            }
        }

        public List<string> ExistingFiles
        {
            get
            {
                // Hits the file system on every read and builds a new list of full paths of the
                // files directly in Path.
                return ZlpIOHelper.GetFiles(Path, "*.*")
                    .Select(a => a.FullName)
                    .ToList();
            }
        }

        protected static string CollapseStringTranslation
        {
            get
            {
                // The first read caches the resource text. TryFindResource returns null for a
                // missing key, so ToString would then throw.
                return collapseString ?? (collapseString = Application.Current.TryFindResource("Collapse").ToString());
            }
        }

        protected static string ExpandStringTranslation
        {
            get
            {
                return expandString ?? (expandString = Application.Current.TryFindResource("Expand").ToString());
            }
        }

        protected abstract BitmapSource CustomIcon { get; }

        /// <summary>
        /// Static, so one cached caption serves every node of every subclass.
        /// </summary>
        private static string collapseString;
        private static string expandString;

        public virtual int TypeId
        {
            get
            {
                // The enum value as an int. It is virtual so subclasses can report a different id.
                return (int)connectionType;
            }
        }

        ISelectable ISelectable.Parent
        {
            get
            {
                return Parent;
            }
        }

        System.Collections.IList IParent.Children
        {
            get
            {
                // Unlike the public Children property, this never triggers a load and may be null.
                return _children;
            }
        }

        /// <summary>
        /// Nodes built through this constructor keep id -1 and have null name, path and filters
        /// until set.
        /// </summary>
        protected NavTreeItemViewModel(IEventAggregator events, ConnectionType connectionType = ConnectionType.Folder)
        {
            this.events = events;
            this.connectionType = connectionType;
        }

        protected NavTreeItemViewModel(IEventAggregator events, string name, string path, List<ConnectionFilterModel> filters, bool isFiltered)
            : this(events, ConnectionType.Folder)
        {
            this.name = name;
            this.path = path;
            this.filters = filters;
            this.isFiltered = isFiltered;
        }

        object ITreeSort.GetSortingValue(string property)
        {
            // Looks the property up on the base type only. A name that is unknown, or declared
            // only in a subclass, yields null.
            var propertyInfo = typeof(NavTreeItemViewModel).GetProperty(property);

            return propertyInfo?.GetValue(this, null);
        }

        /// <summary>
        /// Clearing both caches makes the next caption read look the resources up again.
        /// </summary>
        public static void ResetTranslations()
        {
            collapseString = null;
            expandString = null;
        }

        public virtual void ContextMenuOpening(ContextMenuEventArgs e)
        {
        }

        /// <summary>
        /// Lets callers refresh both bindings after the children or the expansion state change
        /// without going through the setters.
        /// </summary>
        public void UpdateCollapseExpand()
        {
            NotifyOfPropertyChange(() => IsCollapseExpandVisible);
            NotifyOfPropertyChange(() => CollapseExpandText);
        }

        /// <summary>
        /// Three target kinds are handled. For a CentroItemViewModel, answering Yes publishes a
        /// download to Path plus the item's name and selects this node, but the method returns
        /// false either way. For a folder, it returns the user's answer. For a list of draggables,
        /// it returns the answer to a download or move prompt. Any other target leaves result at
        /// None and returns false.
        /// </summary>
        public virtual bool GetConfirmation(object target)
        {
            var result = MessageBoxResult.None;
            var connection = target as CentroItemViewModel;

            if (connection != null)
            {
                result = SpinFire.Controls.MessageBox.MessageBox.Show(
                    string.Format(
                        Application.Current.TryFindResource("ConfirmDownloadResources").ToString(), "'" + connection.Name + "'", Path),
                    Application.Current.TryFindResource("Download").ToString(),
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Question);

                if (result == MessageBoxResult.Yes)
                {
                    Events.PublishOnUIThread(new LibraryActionMessage(LibraryActionMessage.MessageType.DownloadResource, ZlpPathHelper.Combine(Path, connection.Name)));
                    IsSelected = true;
                }

                return false;
            }

            var folder = target as NavTreeItemViewModel;

            if (folder != null)
            {
                // Rejects a folder that is this node, or whose parent is this node. Example:
                // dragging C:\Lib\A onto C:\Lib fails the second test because the parent of
                // C:\Lib\A is C:\Lib.
                if (ZlpPathHelper.AreSameFolders(folder.Path, Path) || ZlpPathHelper.AreSameFolders(ZlpPathHelper.GetDirectoryPathNameFromFilePath(folder.Path), Path))
                {
                    SpinFire.Controls.MessageBox.MessageBox.Show(
                        string.Format(Application.Current.TryFindResource("FailedMoveFolder").ToString(), folder.Path, Path) ?? string.Empty,
                        Application.Current.TryFindResource("MoveFolder").ToString(),
                        MessageBoxImage.Error,
                        Application.Current.TryFindResource("DuplicatePathValidation").ToString());

                    return false;
                }

                result = SpinFire.Controls.MessageBox.MessageBox.Show(
                    string.Format(
                        Application.Current.TryFindResource("ConfirmMove").ToString(), folder.Path, Path),
                    Application.Current.TryFindResource("MoveFolder").ToString(),
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Question);

                return result == MessageBoxResult.Yes;
            }

            string message;
            string caption;

            var files = target as List<IFileDraggable>;

            if (files != null)
            {
                var cnt = files.Count;

                // The first item alone decides between download and move wording, so a mixed list
                // takes the wording of its first element.
                var firstFile = files.FirstOrDefault() as ResourceItemViewModel;

                if (firstFile != null)
                {
                    caption = Application.Current.TryFindResource("Download").ToString();

                    // Plural wording uses the count. A single item uses its name, and both forms
                    // name this node as the destination.
                    if (cnt > 1)
                    {
                        message = string.Format(
                            Application.Current.TryFindResource("ConfirmDownloadResources").ToString(), files.Count, Name);
                    }
                    else
                    {
                        message = string.Format(
                            Application.Current.TryFindResource("ConfirmDownloadResource").ToString(), firstFile.Name, Name);
                    }
                }
                else
                {
                    caption = Application.Current.TryFindResource("MoveFile").ToString();

                    // An empty list reaches this branch, because FirstOrDefault gives null, and
                    // then uses the multi-file text with a count of 0.
                    if (cnt == 1)
                    {
                        message = string.Format(Application.Current.TryFindResource("ConfirmMove").ToString(), files[0].Path, Name);
                    }
                    else
                    {
                        message = string.Format(Application.Current.TryFindResource("ConfirmMoveFiles").ToString(), files.Count, Name);
                    }
                }

                result = SpinFire.Controls.MessageBox.MessageBox.Show(
                    message,
                    caption,
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Question);
            }

            return result == MessageBoxResult.Yes;
        }

        /// <summary>
        /// Anything other than a list of IFileDraggable is ignored. A list headed by a
        /// ResourceItemViewModel becomes one download message for this node's path; otherwise each
        /// FileItemViewModel is moved into Path and every other item is skipped.
        /// </summary>
        public virtual void FileDrop(object data)
        {
            var draggables = data as List<IFileDraggable>;

            if (draggables == null)
            {
                return;
            }

            var firstFile = draggables.FirstOrDefault() as ResourceItemViewModel;

            if (firstFile != null)
            {
                Events.PublishOnUIThread(new LibraryActionMessage(LibraryActionMessage.MessageType.DownloadResource, Path));

                return;
            }

            foreach (var file in draggables)
            {
                var fileItemViewModel = file as FileItemViewModel;

                if (fileItemViewModel != null)
                {
                    var newPath = ZlpPathHelper.Combine(Path, fileItemViewModel.Name);

                    try
                    {
                        // The target equals the source, ignoring case, when the file already sits
                        // in this folder. In that case nothing is moved.
                        var moveFile = !string.Equals(newPath, fileItemViewModel.Path, StringComparison.OrdinalIgnoreCase);

                        // A directory occupies the file's name, so numbered names are tried until
                        // no file has that name. Example: report.pdf becomes "report (1).pdf",
                        // then "report (2).pdf" if the first exists.
                        if (ZlpIOHelper.DirectoryExists(newPath))
                        {
                            string newName;
                            var i = 0;

                            do
                            {
                                newName = $"{ZlpPathHelper.GetFileNameWithoutExtension(fileItemViewModel.Name)} ({++i}){fileItemViewModel.Extension}";
                                newPath = ZlpPathHelper.Combine(Path, newName);
                            }
                            while (ZlpIOHelper.FileExists(newPath));

                            var result = SpinFire.Controls.MessageBox.MessageBox.Show(
                                string.Format(Application.Current.TryFindResource("FolderExistsRenameFileMessage").ToString(), Environment.NewLine, newName),
                                Application.Current.TryFindResource("MoveFile").ToString(),
                                MessageBoxButton.YesNo,
                                MessageBoxImage.Question);

                            // No cancels this file. Yes keeps the current moveFile value and uses
                            // the numbered name.
                            if (result == MessageBoxResult.No)
                            {
                                moveFile = false;
                            }
                        }

                        // Yes overwrites the file by deleting it first, so MoveFile does not hit
                        // an existing target.
                        if (moveFile && ZlpIOHelper.FileExists(newPath))
                        {
                            var result = SpinFire.Controls.MessageBox.MessageBox.Show(
                                string.Format(Application.Current.TryFindResource("FileExistsMessage").ToString(), newPath, Environment.NewLine),
                                Application.Current.TryFindResource("MoveFile").ToString(),
                                MessageBoxButton.YesNo,
                                MessageBoxImage.Question);

                            if (result == MessageBoxResult.No)
                            {
                                moveFile = false;
                            }
                            else
                            {
                                ZlpIOHelper.DeleteFile(newPath);
                            }
                        }

                        if (moveFile)
                        {
                            ZlpIOHelper.MoveFile(fileItemViewModel.Path, newPath);
                        }
                    }
                    catch (Exception exception)
                    {
                        SpinFire.Controls.MessageBox.MessageBox.Show(
                            string.Format(Application.Current.TryFindResource("FailedMoveFile").ToString(), fileItemViewModel.Name, newPath),
                            Application.Current.TryFindResource("Error").ToString(),
                            MessageBoxButton.OK,
                            MessageBoxImage.Error,
                            exception.ToString());
                    }
                }
            }

            // Published after the loop whether or not anything moved.
            Events.PublishOnUIThread(new LibraryActionMessage(LibraryActionMessage.MessageType.RefreshFileList, null));
        }

        public void AddConnection()
        {
            // The only command here that sends this node's path with the message.
            Events.PublishOnUIThread(new LibraryActionMessage(LibraryActionMessage.MessageType.AddConnection, Path));
        }

        /// <summary>
        /// Keeps the external selection list in step with IsSelected, adding this node at most once
        /// and removing it only if present.
        /// </summary>
        public void SetIsSelected(System.Collections.IList selectedItems, bool value)
        {
            IsSelected = value;

            if (value)
            {
                if (!selectedItems.Contains(this))
                {
                    selectedItems.Add(this);
                }
            }
            else
            {
                if (selectedItems.Contains(this))
                {
                    selectedItems.Remove(this);
                }
            }
        }

        public void CollapseExpand()
        {
            // Publishes the opposite of the current state. The IsExpanded change itself is applied
            // elsewhere, by whatever handles the message.
            Events.PublishOnUIThread(new LibraryActionMessage(
                IsExpanded ? LibraryActionMessage.MessageType.CollapseSelected : LibraryActionMessage.MessageType.ExpandSelected, null));
        }

        /// <summary>
        /// Clears depth-first. Iterating from the end keeps the RemoveAt indices valid while the
        /// list shrinks.
        /// </summary>
        public void DeleteChildren()
        {
            if (_children != null)
            {
                for (var i = _children.Count - 1; i >= 0; i--)
                {
                    _children[i].DeleteChildren();

                    _children[i] = null;
                    _children.RemoveAt(i);
                }

                // A null list makes the next Children read call ReadChildren again.
                _children = null;
            }
        }

        public void SetFilterRecursive(bool isFiltered)
        {
            IsFiltered = isFiltered;

            // Only already loaded children are updated. Unloaded branches keep whatever isFiltered
            // their own construction gave them.
            if (ChildrenReady == null)
            {
                return;
            }

            foreach (var child in ChildrenReady)
            {
                child.SetFilterRecursive(isFiltered);
            }
        }

        public void MoveItems(NavTreeItemViewModel destItem)
        {
            // Both casts must succeed, so this node and destItem have to implement IDragDroppable.
            if (((IDragDroppable)this).CanBeDragged && ((IDragDroppable)destItem).CanBeDropped)
            {
                var oldPath = Path;

                try
                {
                    // Blocks moving a folder into itself or a descendant, with a trailing
                    // backslash appended so that siblings sharing a prefix are allowed. Example:
                    // C:\Lib\A into C:\Lib\AB gives "C:\Lib\AB\", which does not start with
                    // "C:\Lib\A\", so the move is allowed; into C:\Lib\A\Sub it is rejected.
                    if ((destItem.Path.TrimEnd('\\') + "\\").StartsWith(oldPath.TrimEnd('\\') + "\\", StringComparison.OrdinalIgnoreCase))
                    {
                        throw new InvalidOperationException(destItem.Path);
                    }

                    var newPath = ZlpPathHelper.Combine(destItem.Path, ZlpPathHelper.GetFileNameFromFilePath(oldPath));

                    // Copy comes before delete, so a failed copy leaves the source in place.
                    IOUtilities.CopyFolder(oldPath, newPath);

                    Utilities.DirectoryUtilities.Delete(oldPath);

                    // Parent and Path change only when the copy and delete both succeed.
                    Parent = destItem;
                    Path = newPath;
                }
                catch (Exception exception)
                {
                    SpinFire.Controls.MessageBox.MessageBox.Show(
                        string.Format(Application.Current.TryFindResource("FailedMoveFolder").ToString(), oldPath, destItem.Path),
                        Application.Current.TryFindResource("Error").ToString(),
                        MessageBoxButton.OK,
                        MessageBoxImage.Error,
                        exception.ToString());
                }

                // Runs after success or failure, so the tree is re-read either way.
                RefreshChildren();
            }
        }

        public void RefreshChildren()
        {
            // This and the following commands send no path, unlike AddConnection.
            Events.PublishOnUIThread(new LibraryActionMessage(LibraryActionMessage.MessageType.Refresh, null));
        }

        public void ToggleFilter()
        {
            Events.PublishOnUIThread(new LibraryActionMessage(LibraryActionMessage.MessageType.ToggleFilter, null));
        }

        public void Paste()
        {
            Events.PublishOnUIThread(new LibraryActionMessage(LibraryActionMessage.MessageType.PasteFile, null));
        }

        public void Explore()
        {
            Events.PublishOnUIThread(new LibraryActionMessage(LibraryActionMessage.MessageType.Explore, null));
        }

        public void NewFolder()
        {
            Events.PublishOnUIThread(new LibraryActionMessage(LibraryActionMessage.MessageType.NewFolder, null));
        }

        /// <summary>
        /// Called by the Children getter while _children is null. An implementation sets _children,
        /// or Children, to the node's children.
        /// </summary>
        protected abstract void ReadChildren();
    }
}
