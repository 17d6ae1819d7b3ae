/*
 * Drives a dialog that renames a file within its own folder. It keeps the original full path and
 * the proposed new name, checks the name through validation attributes, and also checks that no
 * file of that name already exists beside the original. Confirming publishes a RenameFileMessage
 * and closes the dialog.
 */
using System;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using Caliburn.Micro;
using SpinFire.Common.Attributes;
using SpinFire.Common.Utilities;
using SpinFire.Library.Attributes;
using SpinFire.Library.Messages;

namespace SpinFire.Library.ViewModels;

public sealed class RenameFileViewModel : ValidatingScreen<RenameFileViewModel>
{
    private readonly IEventAggregator eventAggregator;
    private string originalPath = string.Empty;
    private string newName = string.Empty;

    /// <summary>
    /// True only when validation passes and the target path is free. For example, with original
    /// "C:\parts\a.stl" and new name "b.stl" it checks "C:\parts\b.stl". Because the dialog opens
    /// with the unchanged name, that file exists and the value starts out false.
    /// </summary>
    public bool NoValidationErrors => !base.HasErrorsByGroup() && !ZetaLongPaths.ZlpIOHelper.FileExists(ZetaLongPaths.ZlpPathHelper.Combine(ZetaLongPaths.ZlpPathHelper.GetDirectoryPathNameFromFilePath(this.originalPath), this.newName));

    [LocalizedRequired("NameRequired"), FileNameValidation("IncorrectFileName", ValidateWhileDisabled = false)]
    public string NewName
    {
        get { return this.newName; }
        set
        {
            this.newName = value;
            this.NotifyOfPropertyChange(() => this.NewName);
            // Also notifies NoValidationErrors, which depends on the new name, so anything bound
            // to it refreshes as the user types.
            this.NotifyOfPropertyChange(() => this.NoValidationErrors);
        }
    }

    /// <summary>
    /// The setter takes a full path and stores it, while the getter returns only the file-name
    /// part.
    /// </summary>
    public string OriginalName
    {
        get
        {
            return ZetaLongPaths.ZlpPathHelper.GetFileNameFromFilePath(this.originalPath);
        }
        set
        {
            this.originalPath = value;
            this.NotifyOfPropertyChange(() => this.OriginalName);
        }
    }

    public RenameFileViewModel(IEventAggregator events, string originalFile)
    {
        this.eventAggregator = events;
        this.DisplayName = Application.Current.TryFindResource("RenameFileDlgTitle").ToString();
        this.OriginalName = originalFile;
        this.NewName = ZetaLongPaths.ZlpPathHelper.GetFileNameFromFilePath(originalFile);
    }

    /// <summary>
    /// Selects the whole text on focus, so typing replaces the suggested name.
    /// </summary>
    public static void GotFocus(ActionExecutionContext sender)
    {
        var tb = sender.Source as TextBox;

        tb?.SelectAll();
    }

    /// <summary>
    /// Does not check NoValidationErrors again. The message carries the new full path first and the
    /// original second, and is sent only when an original path exists. The dialog closes in every
    /// case.
    /// </summary>
    public void Ok()
    {
        if (!string.IsNullOrWhiteSpace(this.originalPath))
        {
            this.eventAggregator.PublishOnUIThread(new RenameFileMessage(ZetaLongPaths.ZlpPathHelper.Combine(ZetaLongPaths.ZlpPathHelper.GetDirectoryPathNameFromFilePath(this.originalPath), this.newName), this.originalPath));
        }

        this.TryClose();
    }
}
