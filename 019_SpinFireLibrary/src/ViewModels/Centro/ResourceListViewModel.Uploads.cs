/*
 * Holds the upload, share-link, version-id and check-out parts of the resource list view model.
 * Dropped items are uploaded through a busy-indicator helper, and any failures are collected and
 * shown as one error dialog. The latest server version of a resource is checked before its id info
 * is saved. Check-out state is matched from the server onto each resource item. A refresh runs two
 * awaited steps and then re-raises change notifications for the properties that depend on the
 * selection.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Caliburn.Micro;
using Microsoft.Win32;
using ZetaLongPaths;
using SpinFire.Centro.Models.Catalog;
using SpinFire.Common;
using SpinFire.Common.Messages;
using SpinFire.Common.Messages.Centro;
using SpinFire.Common.Utilities;
using SpinFire.Common.ViewModels;
using SpinFire.Commons.Commands;
using SpinFire.Core.Diagnostics;
using SpinFire.IO.Centro.Enumerations.Catalog;
using SpinFire.IO.Centro.Models;
using SpinFire.IO.Centro.Models.Catalog;
using SpinFire.IO.Centro.Models.Catalog.EventArguments;
using SpinFire.IO.Centro.Results;
using SpinFire.IO.Managers;
using SpinFire.Library.Models;

namespace SpinFire.Library.ViewModels.Centro
{
	public partial class ResourceListViewModel : PropertyChangedBase, IHandle<ClosedActiveDocumentMessage>, IHandle, IHandleWithTask<CentroPartUpdatedMessage>, IHandle<GetCentroLatestVersionMessage>, IHandleWithTask<CentroVersionNumberUpdatedMessage>, IHandle<UpdateThemeMessage>, IDisposable
	{
		private async void UploadDropItems(CentroItemViewModel targetItem, List<DropItemViewModel> dropItems, string comment)
		{
			// Arguments are copied into a state object so that its sj member, which runs as the
			// busy action, can read and write them.
			g uploadState = new g();
			uploadState.z = this;
			uploadState.jg = targetItem;
			uploadState.se = dropItems;
			uploadState.si = comment;
			// A null target or null drop list makes the method return before any token source is
			// replaced or any directory is touched.
			if (uploadState.jg == null || uploadState.se == null)
			{
				return;
			}
			// sg collects a failure message for each problem and sh keeps the error data passed to
			// the dialog, so nothing is reported until the action has finished.
			uploadState.sg = new List<string>();
			uploadState.sh = default(ErrorData);
			uploadState.sf = global::k.b(qf, true);
			// Cancelling the previous source before replacing it means only the newest upload
			// holds a live token.
			qm?.Cancel();
			qm = new CancellationTokenSource();
			await TaskUtilities.ExecuteDelayedAsynchronousActionWithBusyIndicatorAsync(qg, uploadState.sj, string.Format(Application.Current.TryFindResource((object)"Upload").ToString()), true, qm, false, 0, true);
			// The directory at sf is deleted with its contents once the awaited action finishes,
			// whatever its outcome.
			if (ZlpIOHelper.DirectoryExists(uploadState.sf))
			{
				ZlpIOHelper.DeleteDirectory(uploadState.sf, true);
			}
			// One dialog lists every collected message on its own line, and it appears only when
			// at least one message was recorded.
			if (Enumerable.Any(uploadState.sg))
			{
				LibraryViewModel.ShowCentroError(string.Format("{0}{1}{2}", Application.Current.TryFindResource((object)"UploadResourceFailed"), Environment.NewLine, string.Join(Environment.NewLine, uploadState.sg)), uploadState.sh, true);
			}
		}

		private async Task ShowShareLinkAsync()
		{
			// Only the first item in kh is used, and an empty sequence shows nothing.
			ResourceItemViewModel resourceItem = Enumerable.FirstOrDefault(kh);
			if (resourceItem == null)
			{
				return;
			}
			OperationResult<TenantInfoModel> result = await ha.GetTenantInfo(new CancellationTokenSource());
			// If the tenant request returns no value, the link is built with a null tenant id.
			ShareLinkViewModel value = new ShareLinkViewModel(resourceItem.LocalPath, ResourceLinkUtilities.GetFileShareLink(resourceItem.ResourceVersionKey, result.ReturnValue?.TenantId))
			{
				WindowStartupLocation = WindowStartupLocation.CenterScreen
			};
			ch.ShowDialog(value);
		}

		private async Task<bool> SaveLatestCentroIdInfoAsync(string resourceKey, string localPath, CancellationTokenSource cancellationTokenSource)
		{
			string resourceVersionId = CentroManager.GetResourceVersionId(resourceKey);
			// This request gets its own new token source, so cancellation is only checked after it
			// returns.
			OperationResult<DataDocVersionSummaryModel> result = await ha.GetLatestResourceVersionAsync(resourceKey, new CancellationTokenSource());
			if (!result.IsSuccess || cancellationTokenSource.Token.IsCancellationRequested)
			{
				return false;
			}
			DataDocVersionSummaryModel returnValue = result.ReturnValue;
			// A latest version whose ResourceId differs from the id derived from resourceKey
			// counts as a failure, so id info is saved only for the same resource.
			if (returnValue == null || returnValue.ResourceId != resourceVersionId || cancellationTokenSource.Token.IsCancellationRequested)
			{
				return false;
			}
			string resourceVersionKey = CentroManager.GetResourceVersionKey(returnValue.ResourceId);
			return await SaveCentroIdInfoAsync(resourceVersionKey, localPath, cancellationTokenSource);
		}

		private async Task UpdateCheckOutInfoAsync(string projectKey, CancellationTokenSource cancellationTokenSource, List<ResourceItemViewModel> resourceItems, bool updateLocalCheckOut)
		{
			if (string.IsNullOrWhiteSpace(projectKey))
			{
				// A blank or whitespace key falls back to qj.
				projectKey = qj;
			}
			// Cancellation here and inside the loop throws OperationCanceledException rather than
			// returning early.
			cancellationTokenSource.Token.ThrowIfCancellationRequested();
			OperationResult<List<CheckOutInfoModel>> result = await ha.p(projectKey, cancellationTokenSource);
			if (result.IsSuccess && resourceItems != null)
			{
				foreach (ResourceItemViewModel resourceItem in resourceItems)
				{
					q itemState = new q();
					itemState.tq = resourceItem;
					cancellationTokenSource.Token.ThrowIfCancellationRequested();
					CheckOutInfoModel checkOutInfoModel = Enumerable.FirstOrDefault(result.ReturnValue, new Func<CheckOutInfoModel, bool>(itemState.tr));
					// qx runs only when the item is checked out and downloaded locally but the
					// server has no matching active check-out, and its error output is discarded.
					if (updateLocalCheckOut && itemState.tq.IsCheckedOut && itemState.tq.IsDownloaded && (checkOutInfoModel == null || !checkOutInfoModel.IsCheckedOut))
					{
						ErrorData errorData;
						qx(itemState.tq.ResourceKey, itemState.tq.LocalPath, out errorData);
					}
					// CheckOut is set even when no match was found, which clears it to null.
					itemState.tq.CheckOut = checkOutInfoModel;
					itemState.tq.Refresh();
				}
			}
		}

		private async Task<bool> RefreshResourcesAsync()
		{
			// Any earlier refresh is cancelled so only this call's token stays live.
			kn?.Cancel();
			kn = new CancellationTokenSource();
			bool succeeded = false;
			qo(true);
			try
			{
				// qv runs only after qs reports true; otherwise the result is false.
				if (await qs(kn, false, true))
				{
					await qv(kn, kh, false, null);
					succeeded = true;
				}
				else
				{
					succeeded = false;
				}
			}
			catch (Exception exception)
			{
				// Exceptions are shown as a GetResources error, so this method never rethrows.
				LibraryViewModel.ShowCentroError(new CentroErrorModel(CentroOperationError.GetResources, (ErrorData)exception));
				succeeded = false;
			}
			// These notifications run after both success and failure so that bound command states
			// are read again.
			NotifyOfPropertyChange(() => CanBeCheckedIn);
			NotifyOfPropertyChange(() => CanCheckOutBeCanceled);
			NotifyOfPropertyChange(() => CanBeOpened);
			NotifyOfPropertyChange(() => IsDownloaded);
			NotifyOfPropertyChange(() => IsSharedLinkEnabled);
			NotifyOfPropertyChange(() => IsCheckedOut);
			NotifyOfPropertyChange(() => HasWritePermission);
			qo(false);
			return succeeded;
		}
	}
}
