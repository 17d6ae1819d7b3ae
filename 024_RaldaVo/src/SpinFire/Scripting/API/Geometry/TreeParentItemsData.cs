/*
 * Holds a tree structure query result for scripts: an optional array of parent item models and the
 * operation message, which ToString uses only when the array is null or empty.
 */
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Models.Assembly;
using SpinFire.UI.Graphics.Models.Geometry;
using SpinFire.UI.Graphics.Models.Sectioning;
using System;
using System.Linq;
using System.Runtime.ExceptionServices;

namespace SpinFire.Scripting.API.Geometry;

/// <summary>
/// The tree structure items data.
/// </summary>
public sealed class TreeParentItemsData
{
    /// <summary>
    /// The tree structure items.
    /// </summary>
    public TreeParentItemModel[]? Items { get; }

    /// <summary>
    /// The operation message.
    /// </summary>
    public string? Message { get; }

    /// <inheritdoc />
    public override string ToString()
    {
        if (this.Items == null)
        {
            return this.Message!;
        }

        if (this.Items.Length == 0)
        {
            // A blank or whitespace-only message is replaced by "[]" so an empty result still
            // prints as an empty list.
            return !string.IsNullOrWhiteSpace(this.Message) ? this.Message! : "[]";
        }

        return string.Join<TreeParentItemModel>(Environment.NewLine, this.Items);
    }

    internal TreeParentItemsData(TreeParentItemModel[]? items, string message)
    {
        this.Items = items;
        this.Message = message;
    }
}
