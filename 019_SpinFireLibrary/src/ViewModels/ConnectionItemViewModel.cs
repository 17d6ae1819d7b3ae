/*
 * Represents a connection as a navigation-tree node whose children are the non-hidden
 * subdirectories of its path, sorted alphanumerically by name. Filter state set on the node is
 * pushed down to any children already loaded. User actions and state changes are published on the
 * UI thread through the shared event aggregator rather than handled here.
 */
namespace SpinFire.Library.ViewModels
{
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
	using ZetaLongPaths;
	using ZetaLongPaths.Native;

	public class ConnectionItemViewModel : NavTreeItemViewModel, IDragDroppable, IFileDroppable
	{
		protected override BitmapSource CustomIcon => null;
		public override int TypeId => 1;
		public bool CanBeDropped => true;
		public bool CanBeDragged => true;
		public Type DataType => typeof(INavTreeItemModel);
		public string Key { get; } = null;

		public bool IsFiltered
		{
			get { return base.IsFiltered; }
			set
			{
				base.IsFiltered = value;

				// Children that are not loaded yet are skipped; ReadChildren passes the current
				// IsFiltered to each folder it creates.
				if (ChildrenReady != null)
					foreach (INavTreeItemModel folder in ChildrenReady)
						folder.SetFilterRecursive(base.IsFiltered);

				NotifyOfPropertyChange(() => IsFiltered);

				Events.PublishOnUIThread(new LibraryActionMessage(LibraryActionMessage.MessageType.FolderFilteredChanged, this));
			}
		}


		protected override void ReadChildren()
		{
			ErrorMessage = null;
			List<INavTreeItemModel> children = new List<INavTreeItemModel>();

			try
			{
				// A missing or inaccessible path returns before Children is reassigned, so the
				// previous children remain and only the localized error is set.
				if (!(ZlpIOHelper.DirectoryExists(Path)))
				{
					ErrorMessage = Application.Current.TryFindResource("PathInaccessible").ToString();
					return;
				}
				foreach (ZlpDirectoryInfo directory in new ZlpDirectoryInfo(Path).GetDirectories())
				{
					// Hidden directories are excluded from the tree.
					if ((directory.Attributes & FileAttributes.Hidden) == 0)
						children.Add(new FolderItemViewModel(this, directory.Name, ZlpPathHelper.Combine(Path, directory.Name), Filters, Events, IsFiltered));
				}
			}
			catch (UnauthorizedAccessException) { }
			catch (OperationCanceledException) { }

			// An access or cancellation exception while listing falls through to here, so the
			// folders collected before it are still sorted and shown.
			this.Children = NavTreeViewModel.GetSortedCollection(children.OrderBy(a => a.GetSortingValue("Name"), AlphanumericComparer.Default), "Name");
		}

		public override void ContextMenuOpening(ContextMenuEventArgs e)
		{
			// For a missing path, the menu is suppressed and a SelectedConnectionMessage for this
			// connection is published.
			if (!(ZlpIOHelper.DirectoryExists(Path)))
			{
				e.Handled = true;
				ErrorMessage = Application.Current.TryFindResource("PathInaccessible").ToString();
				Events.PublishOnUIThread(new SelectedConnectionMessage(Id, Path, Filters, false, true, 1));
			}
			else
			{
				ErrorMessage = null;
			}
		}

		public void GetProperties()
		{
			Events.PublishOnUIThread(new LibraryActionMessage(LibraryActionMessage.MessageType.GetProperties, null));
		}

		public void Delete()
		{
			Events.PublishOnUIThread(new LibraryActionMessage(LibraryActionMessage.MessageType.Delete, null));
		}

		/// <summary>
		/// The base receives true only when no filter's Extensions equals "*.*".
		/// </summary>
		public ConnectionItemViewModel(string name, string path, List<ConnectionFilterModel> filters, int id, IEventAggregator events)
			: base(events, name, path, filters, filters.Any(a => "*.*".Equals(a.Extensions)) == false)
		{
			this.Id = id;
		}

	}
}
