/*
 * Backs a dialog that adds or edits a folder connection. It holds a name, a folder path and a file
 * filter, and validates them through attributes. On Ok it publishes a ConnectionMessage on the UI
 * thread and closes. The filter is either the selected importers' expressions (CAD-only mode) or
 * one custom pattern, and the Filters setter maps a stored filter list back into one of those
 * modes. Every other constructor chains to the first, which loads importers, then browses for a
 * folder, takes a given path or copies an existing tree item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Windows;

using Caliburn.Micro;

using SpinFire.Common.Attributes;
using SpinFire.Common.Utilities;
using SpinFire.Controls.FileFolderPicker;
using SpinFire.Controls.Utilities;
using SpinFire.Library.Attributes;
using SpinFire.Library.Messages;
using SpinFire.Library.Models;
using SpinFire.Library.Utilities;
using SpinFire.UI.Graphics.Utilities;

using ZetaLongPaths;

using EventAggregatorExtensions = Caliburn.Micro.EventAggregatorExtensions;

namespace SpinFire.Library.ViewModels
{
	public sealed class ConnectionViewModel
	    : ValidatingScreen<ConnectionViewModel>
	{

	    #region - Fields -

		private readonly IEventAggregator _events;
		/// <summary>
		/// Stays -1 unless built from an existing tree item, and is sent with the message.
		/// </summary>
		private readonly Int32 _id;
	    private String _connectionName;
		private String _connectionPath;
		private String _connectionFilter;
		private Boolean _isCanceled;
		private Boolean _showCADOnly;
		private List<ImporterViewModel> _importers;

		#endregion - Fields -


		#region - Properties -

		/// <summary>
		/// Validated setters raise this property's change so that bindings re-read the error state.
		/// </summary>
		public Boolean NoValidationErrors => !HasErrorsByGroup();

		public List<ImporterViewModel> Importers
		{
			get { return _importers; }
			set {
				_importers = value;
				NotifyOfPropertyChange(() => Importers);
			}
		}

		[LocalizedRequired("ConnectionNameRequired")]
		public String ConnectionName
		{
			get { return _connectionName; }
			set {
				_connectionName = value;
				NotifyOfPropertyChange(() => ConnectionName);
				NotifyOfPropertyChange(() => NoValidationErrors);
			}
		}

		[LocalizedRequired("ConnectionFolderRequired")]
		[FolderExistenceValidation("FolderDoesNotExist", ValidateWhileDisabled = false)]
		public String ConnectionPath
		{
			get { return _connectionPath; }
			set {
				_connectionPath = value;
				NotifyOfPropertyChange(() => ConnectionPath);
				NotifyOfPropertyChange(() => NoValidationErrors);
			}
		}

		public Boolean ShowCADOnly
		{
			get { return _showCADOnly; }
			set {
				_showCADOnly = value;
				// Turning CAD-only mode on resets the custom pattern to "*.*", and turning it off
				// leaves the pattern unchanged.
				if (_showCADOnly) CustomFilter = "*.*";
				NotifyOfPropertyChange(() => ShowCADOnly);
			}
		}

		[LocalizedRequired("ConnectionFileFilterRequired")]
		[FileFilterValidation("ConnectionFileFilterValidation", ValidateWhileDisabled = false, Pattern = "([*?\\w]{1,}.[*?\\w]{1,})")]
		public String CustomFilter
		{
			get { return _connectionFilter; }
			set {
				_connectionFilter = value;
				NotifyOfPropertyChange(() => CustomFilter);
				NotifyOfPropertyChange(() => NoValidationErrors);
			}
		}

		/// <summary>
		/// In CAD-only mode this yields one filter per selected importer, or an empty list if none
		/// is selected. Otherwise it yields a single filter built from the custom pattern.
		/// </summary>
		public List<ConnectionFilterModel> Filters
		{
			get
			{
				var result = new List<ConnectionFilterModel>();

				if (_showCADOnly)
				{
					result.AddRange(_importers
					    .Where(a => a.IsSelected)
					    .Select(a => new ConnectionFilterModel(a.Name, a.Expression)));
				}
				else
				{
					result.Add(new ConnectionFilterModel(_connectionFilter));
				}

				return result;
			}
			set
			{
				// The field is written directly so that the ShowCADOnly setter does not reset
				// CustomFilter. For example, if the value holds two importer expressions, those
				// importers keep their selection, all others are deselected, and the mode becomes
				// CAD-only.
				_showCADOnly = false;

				foreach (var importer in Importers)
				{
					// Matching compares the text form of the expressions.
					if (value.Any(a => a.Expression.ToString().Equals(importer.Expression.ToString())))
					{
						_showCADOnly = true;
					}
					else
					{
						importer.IsSelected = false;
					}
				}

				if (!_showCADOnly)
				{
					// If nothing matched, the first filter's extensions become the custom pattern
					// and every importer is selected again.
					if (value != null && value.Count > 0)
					{
						CustomFilter = value[0].Extensions;
					}

					foreach (var importer in Importers)
					{
						importer.IsSelected = true;
					}
				}

				// These notifications are raised by hand because the fields were set without their
				// property setters.
				NotifyOfPropertyChange(() => CustomFilter);
				NotifyOfPropertyChange(() => Filters);
				NotifyOfPropertyChange(() => ShowCADOnly);
			}
		}

		public Boolean IsCanceled
		{
			get { return _isCanceled; }
			set
			{
				_isCanceled = value;
				NotifyOfPropertyChange(() => IsCanceled);
			}
		}

		#endregion - Properties -


		#region - Methods -

		public void Ok()
		{
			// Sends the name, path, filters and id with the Folder type, leaving the two unused
			// slots null.
			_events.PublishOnUIThread(new ConnectionMessage(
				ConnectionName,
				null,
				ConnectionPath,
				null,
				Filters,
				_id,
				ConnectionType.Folder,
				true
			));

			TryClose();
		}

		public void Browse()
		{
            // The picker returns null on cancel, and only the first picked folder is used.
            var results = FileFolderPicker.OpenFolder(false, null);
			if (results != null)
			{
				var result = results[0];

				IsCanceled = false;
				var name = String.Empty;

				result = ZlpPathHelper.GetFullPath(result);

				// Drive roots are named from DriveInfo. An unlabelled "D:\" gives "Fixed (D:)", a
				// labelled CD gives "CDRom Disk1 (D:)", and other labelled drives give "Data
				// (D:)".
				if (Utilities.DirectoryUtilities.IsDrive(result))
				{
					var info = new DriveInfo(result);

					if (info.IsReady)
					{
						name = info.Name.Replace("\\", String.Empty);
						if (String.IsNullOrEmpty(info.VolumeLabel))
						{
							name = String.Format("{0} ({1})", info.DriveType, name);
						}
						else
						{
							name = info.DriveType == DriveType.CDRom
							           ? String.Format("{0} {1} ({2})", info.DriveType, info.VolumeLabel, name)
							           : info.VolumeLabel + " (" + name + ")";
						}
					}
				}
				else
				{
					// For a plain folder, the name is its last path segment.
					name = ZlpPathHelper.GetFileNameFromFilePath(result);
				}

				// Convert into case-sensitive path format.
			    ConnectionPath = IOUtilities.GetLongPathName(result);
			    // A drive that is not ready leaves the name empty, so the full path becomes the
			    // name.
			    ConnectionName = (String.IsNullOrWhiteSpace(name)) ? result : name;
			}
			else
			{
				IsCanceled = true;
			}
		}

		#endregion - Methods -


		#region - Constructors -

	    public ConnectionViewModel(IEventAggregator events)
	    {
		    _events = events;
		    _id = -1;
		    _connectionFilter = "*.*";
		    _showCADOnly = true;

		    Importers = ImportUtilities
			    .GetImportModels()
			    .Select(a => new ImporterViewModel(a))
			    .ToList();
	    }

	    /// <summary>
	    /// With no path given, the folder picker opens at once and a cancel is recorded in
	    /// IsCanceled.
	    /// </summary>
	    public ConnectionViewModel(IEventAggregator events, Object data = null) : this(events)
	    {
			DisplayName = Application.Current.TryFindResource("AddConnection").ToString();

		    var path = data as String;
		    if (String.IsNullOrWhiteSpace(path))
		    {
			    Browse();
		    }
		    else
		    {
			    // A non-empty path is used as given, and its last segment without extension
			    // becomes the name.
			    var name = ZlpPathHelper.GetFileNameWithoutExtension(path);
			    ConnectionName = (String.IsNullOrWhiteSpace(name)) ? path : name;
			    ConnectionPath = path;
		    }
		}
		public ConnectionViewModel(IEventAggregator events, ConnectionItemViewModel selectedTree) : this(events)
		{
			DisplayName = Application.Current.TryFindResource("UpdateConnection").ToString();

			// A null item leaves the defaults in place and the id at -1.
			if (selectedTree == null) return;

			_id = selectedTree.Id;
			ConnectionName = selectedTree.Name;
			ConnectionPath = selectedTree.Path;
			// This must run after the chained constructor has loaded Importers, because the setter
			// iterates over them.
			Filters = selectedTree.Filters;
		}

		#endregion - Constructors -
	}
}
