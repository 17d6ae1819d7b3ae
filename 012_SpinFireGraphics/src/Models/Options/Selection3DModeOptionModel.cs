/*
 * Narrows the selection mode option for 3D use by removing the Drawing item, leaving Surface and
 * Part.
 */
using System.Collections.Generic;
using SpinFire.Graphics.Interfaces;

namespace SpinFire.Graphics.Models.Options;

public class Selection3DModeOptionModel : SelectionModeOptionModel {
    private Dictionary<object, string> _enumItemByObject;
    public override Dictionary<object, string> EnumItemByObject {
        get => _enumItemByObject;
        // Drawing is removed from the assigned dictionary instance itself, so whoever passed it in
        // sees the removal too.
        protected set {
            _enumItemByObject = value;
            // Drop the 2D part selection mode
            _enumItemByObject.Remove(SelectionMode.Drawing);
        }
    }

    public Selection3DModeOptionModel(IImportExportModel importExportModel) : base(importExportModel) { }
}
