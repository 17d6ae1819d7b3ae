/*
 * Backs a folder node that lists its subfolders lazily when the tree asks for its children. Each
 * child is another FolderItemViewModel that shares this node's filters, event aggregator and
 * filtering flag. When the folder has gone missing, the node shows a localized error instead of
 * children and tells listeners through the event aggregator. Properties and delete requests are
 * not handled here; they go out as LibraryActionMessage events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Controls.Comparers;
using SpinFire.Controls.DragDropFramework;
using SpinFire.Controls.TreeListView;
using SpinFire.Library.Interfaces;
using SpinFire.Library.Messages;
using SpinFire.Library.Models;
using SpinFire.Library.Utilities;
using ZetaLongPaths;

namespace SpinFire.Library.ViewModels;

public class FolderItemViewModel : NavTreeItemViewModel, IDragDroppable, IFileDroppable
{
    public static DateTime? CreationDate => null;

    public bool CanBeDropped => true;
    public bool CanBeDragged => true;
    public Type DataType => typeof(INavTreeItemModel);

    public string Key => null;

    /// <summary>
    /// The selection kind the library's toolbar reads as a folder.
    /// </summary>
    public override int TypeId => 16;

    protected override BitmapSource CustomIcon
    {
        get
        {
            var icon = GetIconFromFile.GetIconDll(Path, 16, 16);
            icon?.Freeze();
            return icon;
        }
    }

    public FolderItemViewModel(NavTreeItemViewModel parent, string name, string path, List<ConnectionFilterModel> filters, IEventAggregator events, bool isFiltered = true) : base(events, name, path, filters, isFiltered)
    {
        Parent = parent;
    }

    /// <summary>
    /// Rebuilds the children from disk each time it is called, clearing any earlier error first.
    /// </summary>
    protected override void ReadChildren()
    {
        ErrorMessage = null;
        var children = new List<INavTreeItemModel>();

        try
        {
            // A missing or unreachable path returns before Children is assigned, so whatever
            // children were there before stay in place.
            if (!ZlpIOHelper.DirectoryExists(Path))
            {
                ErrorMessage = Application.Current.TryFindResource("PathInaccessible").ToString();
                return;
            }

            foreach (var directory in new ZlpDirectoryInfo(Path).GetDirectories())
            {
                // Hidden subfolders are skipped. Files are never added, so the tree shows folders
                // only.
                if ((directory.Attributes & ZetaLongPaths.Native.FileAttributes.Hidden) != ZetaLongPaths.Native.FileAttributes.Hidden)
                {
                    children.Add(new FolderItemViewModel(this, directory.Name, ZlpPathHelper.Combine(Path, directory.Name), Filters, Events, IsFiltered));
                }
            }
        }
        catch (UnauthorizedAccessException)
        {
            //do nothing
        }
        catch (OperationCanceledException)
        {
            //do nothing
        }

        // Orders the children with AlphanumericComparer on their "Name" value (for example "Part2"
        // before "Part10") before building the sorted collection.
        Children = NavTreeViewModel.GetSortedCollection(children.OrderBy(a => a.GetSortingValue("Name"), AlphanumericComparer.Default), "Name");
    }

    /// <summary>
    /// Runs before the context menu opens. Setting Handled suppresses the menu for a folder that no
    /// longer exists.
    /// </summary>
    public override void ContextMenuOpening(ContextMenuEventArgs e)
    {
        if (!ZlpIOHelper.DirectoryExists(Path))
        {
            e.Handled = true;
            ErrorMessage = Application.Current.TryFindResource("PathInaccessible").ToString();
            // Sends a SelectedFolderMessage for this path with its flag set to false, together
            // with the error set on the line above.
            Events.PublishOnUIThread(new SelectedFolderMessage(Path, Filters, false));
        }
        else
        {
            ErrorMessage = null;
        }
    }

    /// <summary>
    /// GetProperties and Delete publish messages with a null payload, so only the message type is
    /// sent.
    /// </summary>
    public void GetProperties()
    {
        Events.PublishOnUIThread(new LibraryActionMessage(LibraryActionMessage.MessageType.GetProperties, null));
    }

    public void Delete()
    {
        Events.PublishOnUIThread(new LibraryActionMessage(LibraryActionMessage.MessageType.Delete, null));
    }
}
