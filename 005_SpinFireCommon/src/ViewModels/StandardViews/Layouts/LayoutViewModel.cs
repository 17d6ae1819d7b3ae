/*
 * Builds the WPF grid for one layout and aggregates the pending-change state of its layout views.
 * When the view loads, the layout's column and row data become grid tracks, with a spacer track
 * between neighbours. Each item view is bound and placed on doubled coordinates, and GridSplitters
 * are added in the spacer tracks wherever no view spans across them. Items report changes through
 * NotifyOfLayoutViewChanged, and the result is passed up to LayoutsViewModel. Angle-mode changes
 * and Apply are forwarded from the parent to every item.
 */
using System.Linq;
using Caliburn.Micro;
using SpinFire.IO.Models.StandardViews.Layouts;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using SpinFire.Common.Views.StandardViews.Layouts;
using SpinFire.IO.Data.StandardViews.Layouts;
using SpinFire.IO.Data.Layouts;
using LayoutType = SpinFire.IO.Data.StandardViews.Layouts.LayoutType;

namespace SpinFire.Common.ViewModels.StandardViews.Layouts
{
	/// <summary>
	/// ViewModel for a single layout.
	/// </summary>
	public class LayoutViewModel : Screen
	{
		#region private fields

		private readonly LayoutsViewModel _layoutsViewModel;
		private readonly LayoutModel _layoutModel;
		/// <summary>
		/// One item viewmodel per LayoutViewItemModel, created once in the constructor with this
		/// instance as parent; the pending-change check and grid population both iterate this list.
		/// </summary>
		private readonly List<LayoutViewItemViewModel> _LayoutViewItemViewModels;
		/// <summary>
		/// Set in OnViewLoaded; PopulateLayout needs it set before it can run.
		/// </summary>
		private Grid _layoutGrid;

		private bool _hasPendingChanges;

		#endregion

		#region properties

		public string Name
		{
			get
			{
				if (_layoutModel.LayoutData.Type != LayoutType.Custom)
				{
					// Non-custom layouts store a resource key as their name, so the displayed text
					// comes from the application resources; custom names are shown as entered.
					return Application.Current.TryFindResource(_layoutModel.LayoutData.Name).ToString();
				}
				else
				{
					return _layoutModel.LayoutData.Name;
				}

			}
		}

		/// <summary>
		/// Flag to store if there are any pending changes.
		/// </summary>
		public bool HasPendingChanges
		{
			get => _hasPendingChanges;
			private set
			{
				if (_hasPendingChanges != value)
				{
					_hasPendingChanges = value;

					// The parent is told before the property change is raised, so the parent's
					// flag is already updated when bindings react.
					_layoutsViewModel.NotifyOfLayoutChanged(this);

					NotifyOfPropertyChange(() => HasPendingChanges);
				}
			}
		}

		#endregion

		#region private functions

		private void AddColumn(LayoutColumnData column)
		{
			// Star widths are proportional: widths 1 and 2 give the columns one third and two
			// thirds of the star space.
			ColumnDefinition colDef1 = new ColumnDefinition() { Width = new GridLength(column.Width, GridUnitType.Star) };
			_layoutGrid.ColumnDefinitions.Add(colDef1);
		}
		private void AddColumnSpacer()
		{
			// Spacer tracks are Auto-sized, so they take the size of the splitters placed in them.
			ColumnDefinition colDef1 = new ColumnDefinition() { Width = new GridLength(0, GridUnitType.Auto) };
			_layoutGrid.ColumnDefinitions.Add(colDef1);
		}

		private void AddRow(LayoutRowData row)
		{
			RowDefinition colDef1 = new RowDefinition() { Height = new GridLength(row.Height, GridUnitType.Star) };
			_layoutGrid.RowDefinitions.Add(colDef1);
		}

		private void AddRowSpacer()
		{
			RowDefinition colDef1 = new RowDefinition() { Height = new GridLength(0, GridUnitType.Auto) };
			_layoutGrid.RowDefinitions.Add(colDef1);
		}

		private void AddHorizontalSplitterSpan(int column, int row, int columnSpan)
		{
			var splitter = new GridSplitter()
			{
				Height = 5,
				HorizontalAlignment = HorizontalAlignment.Stretch,
				VerticalAlignment = VerticalAlignment.Center
			};
			Grid.SetColumn(splitter, column);
			Grid.SetRow(splitter, row);
			Grid.SetColumnSpan(splitter, columnSpan);
			_layoutGrid.Children.Add(splitter);
		}

		/// <summary>
		/// Draws a splitter in spacer row splitterIndex from layout column count to layout column
		/// columnSpan - 1. Offset 0 also covers the spacer after the last column, which reaches up
		/// to a blocking view; offset 1 ends on the last layout column. A run is skipped when it
		/// would be empty.
		/// </summary>
		private void AddHorizontalSplitterSpan(int splitterIndex, int count, int columnSpan, int offset)
		{
			if (count >= columnSpan + offset)
			{
				return;
			}

			AddHorizontalSplitterSpan(count * 2, splitterIndex * 2 + 1, (columnSpan - count) * 2 + offset);
		}

		private void AddVerticalSplitterSpan(int column, int row, int rowSpan)
		{
			var splitter = new GridSplitter()
			{
				Width = 5,
				HorizontalAlignment = HorizontalAlignment.Center,
				VerticalAlignment = VerticalAlignment.Stretch
			};
			Grid.SetColumn(splitter, column);
			Grid.SetRow(splitter, row);
			Grid.SetRowSpan(splitter, rowSpan);
			_layoutGrid.Children.Add(splitter);
		}

		/// <summary>
		/// Mirror of the horizontal overload with rows and columns swapped: the splitter goes in
		/// spacer column splitterIndex and runs from layout row count downward.
		/// </summary>
		private void AddVerticalSplitterSpan(int splitterIndex, int count, int rowSpan, int offset)
		{
			if (count >= rowSpan + offset)
			{
				return;
			}

			AddVerticalSplitterSpan(splitterIndex * 2 + 1, count * 2, (rowSpan - count) * 2 + offset);
		}

		private void AddLayoutView(int column, int row, int columnSpan, int rowSpan, LayoutViewItemViewModel layoutViewItemViewModel)
		{
			var layoutView = new LayoutViewItemView();
			// Binding by hand attaches the item viewmodel to this freshly created view, because
			// the view is built in code rather than resolved by the framework.
			ViewModelBinder.Bind(layoutViewItemViewModel, layoutView, null);

			Grid.SetColumn(layoutView, column);
			Grid.SetRow(layoutView, row);
			Grid.SetColumnSpan(layoutView, columnSpan);
			Grid.SetRowSpan(layoutView, rowSpan);

			_layoutGrid.Children.Add(layoutView);

		}

		private void PopulateLayout()
		{
			// The cached view is loaded again each time its layout is chosen, so the columns, rows,
			// views and splitters built before are cleared first.
			_layoutGrid.ColumnDefinitions.Clear();
			_layoutGrid.RowDefinitions.Clear();
			_layoutGrid.Children.Clear();

			// A non-null column list must hold at least one entry, since the first column is added
			// before the loop.
			var columns = _layoutModel.LayoutData.Columns;
			int columnsCount = 0;
			int columnSpacer = 0;
			// add columns
			if (columns != null)
			{
				columnsCount = columns.Count;
				AddColumn(columns[0]);
				for (int k = 1; k < columnsCount; k++)
				{
					AddColumnSpacer();
					AddColumn(columns[k]);
				}

				columnSpacer = columnsCount - 1;
			}


			var rows = _layoutModel.LayoutData.Rows;
			int rowsCount = 0;
			int rowSpacer = 0;
			// add rows
			if (rows != null)
			{
				rowsCount = rows.Count;
				AddRow(rows[0]);
				for (int k = 1; k < rowsCount; k++)
				{
					AddRowSpacer();
					AddRow(rows[k]);
				}

				rowSpacer = rowsCount - 1;
			}

			// add splitters
			bool[,] horizontalSplit = null;
			// horizontalSplit[k, l] is true while spacer row k, below layout row k, should get a
			// splitter under layout column l. Every entry starts true and is cleared where a view
			// covers it.
			if (rowSpacer > 0 && columnsCount > 0)
			{
				horizontalSplit = new bool[rowSpacer, columnsCount];
				for (int k = 0; k < rowSpacer; k++)
				{
					for (int l = 0; l < columnsCount; l++)
					{
						horizontalSplit[k, l] = true;
					}
				}
			}

			bool[,] verticalSplit = null;
			if (columnSpacer > 0 && rowsCount > 0)
			{
				verticalSplit = new bool[columnSpacer, rowsCount];
				for (int k = 0; k < columnSpacer; k++)
				{
					for (int l = 0; l < rowsCount; l++)
					{
						verticalSplit[k, l] = true;
					}
				}
			}

			// now add the single views
			foreach (var layoutView in _LayoutViewItemViewModels)
			{
				int column = layoutView.LayoutViewItemModel.LayoutViewData.Column;
				int row = layoutView.LayoutViewItemModel.LayoutViewData.Row;
				int columnSpan = layoutView.LayoutViewItemModel.LayoutViewData.ColumnSpan;
				int rowSpan = layoutView.LayoutViewItemModel.LayoutViewData.RowSpan;

				if (horizontalSplit != null)
				{
					// Only the spacers strictly inside the view are cleared: a view at row 0 with
					// span 2 clears spacer 0 only, so the spacer below it keeps its splitter.
					for (int k = row; k < row + rowSpan - 1; k++)
					{
						for (int l = column; l < column + columnSpan; l++)
						{
							horizontalSplit[k, l] = false;
						}
					}
				}

				if (verticalSplit != null)
				{
					for (int k = column; k < column + columnSpan - 1; k++)
					{
						for (int l = row; l < row + rowSpan; l++)
						{
							verticalSplit[k, l] = false;
						}
					}
				}

				// Layout cells sit on even grid indices and spacers on odd ones. A span of n
				// covers 2n - 1 tracks, so its inner spacers are included and the trailing one is
				// not: column 1 with span 2 maps to grid column 2 with span 3.
				AddLayoutView(column * 2, row * 2, columnSpan * 2 - 1, rowSpan * 2 - 1, layoutView);
			}

			if (horizontalSplit != null)
			{
				// Each spacer row is split into runs between cleared cells. With 3 columns and
				// column 1 cleared, the run from column 0 gets grid column 0 with span 2, and the
				// closing call gives column 2 grid column 4 with span 1.
				for (int row = 0; row < rowSpacer; row++)
				{
					int start = 0;
					for (int col = 0; col < columnsCount; col++)
					{
						if (!horizontalSplit[row, col])
						{
							AddHorizontalSplitterSpan(row, start, col, 0);
							start = col + 1;
						}
					}

					AddHorizontalSplitterSpan(row, start, columnsCount - 1, 1);

				}
			}

			if (verticalSplit != null)
			{
				for (int col = 0; col < columnSpacer; col++)
				{
					int start = 0;
					for (int row = 0; row < rowsCount; row++)
					{
						if (!verticalSplit[col, row])
						{
							AddVerticalSplitterSpan(col, start, row, 0);
							start = row + 1;
						}
					}

					AddVerticalSplitterSpan(col, start, rowsCount - 1, 1);

				}
			}

		}

		/// <summary>
		/// Checks all layout viewmodels for having some pending changes.
		/// </summary>
		private void CheckForPendingChanges()
		{
			// Used when an item reverts, because another item may still hold changes.
			HasPendingChanges = _LayoutViewItemViewModels.Any(a => a.HasPendingChanges);
		}

		protected override void OnViewLoaded(object view)
		{
			base.OnViewLoaded(view);

			var layoutView = view as LayoutView;
			if (layoutView == null)
			{
				return;
			}

			// The grid is found by name in the loaded view; if the view is not a LayoutView or has
			// no grid, the layout stays empty.
			_layoutGrid = layoutView.FindName("LayoutGrid") as Grid;
			if (_layoutGrid == null)
			{
				return;
			}

			PopulateLayout();
		}

		#endregion

		#region public functions

		/// <summary>
		/// Is to be called if the angle mode is changed.
		/// </summary>
		public void NotifyOfAngleModeChanged()
		{
			foreach (var layoutView in _LayoutViewItemViewModels)
			{
				layoutView.NotifyOfAngleModeChanged();
			}
		}

		/// <summary>
		/// Is to be called by the individual layout viewmodels, if they register changes
		/// or these chages are reverted.
		/// </summary>
		public void NotifyOfLayoutViewChanged(LayoutViewItemViewModel layoutViewItemViewModel)
		{
			// A single pending item is enough to set the flag, so the full scan only runs when an
			// item reports that its changes were reverted.
			if (layoutViewItemViewModel.HasPendingChanges)
			{
				HasPendingChanges = true;
				return;
			}

			CheckForPendingChanges();
		}

		/// <summary>
		/// Applies the pending changes for the layoutview viewmodels.
		/// </summary>
		public void Apply()
		{
			foreach (var layoutView in _LayoutViewItemViewModels)
			{
				layoutView.Apply();
			}
		}

		#endregion

		#region constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		public LayoutViewModel(LayoutsViewModel layoutsViewModel, LayoutModel layoutModel, StandardViewsViewModel standardViewsViewModel)
		{
			_layoutsViewModel = layoutsViewModel;
			_layoutModel = layoutModel;

			// Passing this lets each item call NotifyOfLayoutViewChanged when its own pending
			// state flips.
			_LayoutViewItemViewModels = layoutModel.LayoutViewItemModels.Select(a => new LayoutViewItemViewModel(layoutsViewModel, this, a, standardViewsViewModel)).ToList();
		}

		#endregion
	}
}
