/*
 * Holds a tree items query result for scripts, formatted in three cases: no array gives the
 * message, an empty array gives the message or "[]", otherwise numbered items.
 */
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Models.Assembly;
using SpinFire.UI.Graphics.Models.Geometry;
using System;
using System.Linq;
using System.Runtime.ExceptionServices;

namespace SpinFire.Scripting.API.Geometry;

/// <summary>
/// The tree model items data.
/// </summary>
public sealed class TreeItemsData
{
    /// <summary>
    /// The total tree items.
    /// </summary>
    public TreeItemModel[]? Items { get; }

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
            return !string.IsNullOrWhiteSpace(this.Message) ? this.Message! : "[]";
        }

        // Each item is prefixed by its zero-based position, so two items A and B print as "0. A"
        // and "1. B" on separate lines.
        return string.Join(Environment.NewLine, this.Items.Select((a, b) => $"{b}. {a}"));
    }

    internal TreeItemsData(TreeItemModel[]? items, string message)
    {
        this.Items = items;
        this.Message = message;
    }
}
