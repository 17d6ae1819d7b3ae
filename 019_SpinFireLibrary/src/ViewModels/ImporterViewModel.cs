/*
 * Wraps an import plug-in's description for a selectable list. The constructor copies the display
 * fields from an ImportModel and compiles its extension pattern. Each property raises a change
 * notification so bound views update. Items start selected.
 */
using System;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using Caliburn.Micro;
using SpinFire.Graphics.Models.Import;

namespace SpinFire.Library.ViewModels;

/// <summary>
/// Every setter except IsSelected notifies even when the value does not change.
/// </summary>
public class ImporterViewModel : PropertyChangedBase
{
    private string name;
    private string description;
    private string version;
    private string extensions;
    private Regex expression;
    public string Name
    {
        get
        {
            return name;
        }
        set
        {
            name = value;
            this.NotifyOfPropertyChange(() => Name);
        }
    }

    public string Description
    {
        get
        {
            return description;
        }
        set
        {
            description = value;
            this.NotifyOfPropertyChange(() => Description);
        }
    }

    public string Version
    {
        get
        {
            return version;
        }
        set
        {
            version = value;
            this.NotifyOfPropertyChange(() => Version);
        }
    }

    /// <summary>
    /// Holds the compiled extension pattern. It stays null when the item was built without an
    /// importer, so callers must check it before matching.
    /// </summary>
    public Regex Expression
    {
        get
        {
            return expression;
        }
        set
        {
            expression = value;
            this.NotifyOfPropertyChange(() => Expression);
        }
    }

    public string Extensions
    {
        get
        {
            return extensions;
        }
        set
        {
            extensions = value;
            this.NotifyOfPropertyChange(() => Extensions);
        }
    }

    private bool isSelected = true;
    /// <summary>
    /// Notifies only on a real change, which avoids redundant updates when a whole list is toggled.
    /// </summary>
    public bool IsSelected
    {
        get
        {
            return isSelected;
        }
        set
        {
            if (isSelected != value)
            {
                isSelected = value;
                this.NotifyOfPropertyChange(() => IsSelected);
            }
        }
    }

    public ImporterViewModel(ImportModel importer)
    {
        // A null importer leaves every field null and IsSelected true rather than throwing.
        if (importer != null)
        {
            Name = importer.DisplayName;
            Description = importer.Description;
            Version = importer.Version;
            Extensions = importer.Extensions;
            // Compiled case-insensitive, so a pattern written for ".stl" also matches "a.STL". An
            // invalid pattern makes the Regex constructor throw, which escapes this constructor.
            Expression = new Regex(importer.ExtensionRegexPattern, RegexOptions.IgnoreCase);
        }
    }
}
