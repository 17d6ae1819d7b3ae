// Stand-in for the HOOPS Visualize renderer (HPS), members the subassembly loading of Graphics3DModel calls:
// product occurrences (their placement and assembly paths), a placement matrix built from a matrix, a
// translation and a scale, a segment's own matrix, and a window's update handlers. The stand-in loads no
// file, so a product occurrence is only the component tree that callers built.
using System;
using System.Collections.Generic;
using System.Linq;

namespace HPS
{
    public partial class MatrixKit
    {
        /// <summary>The matrix, then scaled by in_scale and translated by in_translation.</summary>
        public MatrixKit(MatrixKit in_matrix, Point in_translation, Vector in_scale)
        {
            CopyFrom(in_matrix);
            Scale(in_scale.x, in_scale.y, in_scale.z);
            Translate(in_translation.x, in_translation.y, in_translation.z);
        }
    }

    public static partial class Database
    {
        /// <summary>The stand-in renderer does its work as it is asked, so nothing is left pending.</summary>
        public static void Synchronize() { }
    }

    public partial class SegmentKey
    {
        /// <summary>The style the segment's recorded edits are applied to.</summary>
        public SegmentEditStyle SegmentStateStyle => new SegmentEditStyle(this);

        /// <summary>The segment's own modelling matrix (identity when none is set).</summary>
        public MatrixKit ShowLocalMatrix() => ShowModellingMatrix(out var matrix) ? matrix : MatrixKit.GetDefault();
    }

    public partial class WindowKey
    {
        private ViewControl viewControl;
        public ViewControl GetViewControl() => viewControl ?? (viewControl = new ViewControl());
    }

    /// <summary>The update handlers attached to a window.</summary>
    public partial class ViewControl
    {
        internal readonly List<Delegate> updateHandlers = new List<Delegate>();
        public ViewControl DetachAllUpdateHandlers() { updateHandlers.Clear(); return this; }
    }

    public static partial class Exchange
    {
        /// <summary>A path of occurrence names from the top product occurrence down.</summary>
        public partial class CADAssembly
        {
            public CADAssembly(string[] in_path) { Path = in_path ?? new string[0]; }
            public string[] Path { get; }
        }

        /// <summary>A product occurrence of an Exchange model: a component with its placement.</summary>
        public partial class ProductOccurrence : Component
        {
            public ProductOccurrence(HPS.Component in_that) : base(in_that) { }

            /// <summary>The occurrence's placement: its segment's matrix, times its owners' when in_world is set.</summary>
            public MatrixKit GetModellingMatrix(bool in_world) => GetModellingMatrix(in_world, out _, out _, out _);

            public MatrixKit GetModellingMatrix(bool in_world, out Point out_translation, out Vector out_scale, out bool out_is_identity)
            {
                var matrix = MatrixKit.GetDefault();
                for (HPS.Component component = this; component != null; component = in_world ? component.GetOwners().FirstOrDefault() : null)
                {
                    var key = component.GetKeys().FirstOrDefault(k => k.Type() == HPS.Type.SegmentKey);
                    var segment = key == null ? null : new SegmentKey(key);
                    if (segment != null && segment.ShowModellingMatrix(out var local))
                    {
                        matrix.MultiplyAndAssign(local);
                    }
                }
                matrix.ShowElements(out var elements);
                out_translation = new Point(elements[12], elements[13], elements[14]);
                out_scale = new Vector(new Vector(elements[0], elements[1], elements[2]).Length(), new Vector(elements[4], elements[5], elements[6]).Length(), new Vector(elements[8], elements[9], elements[10]).Length());
                out_is_identity = matrix.Empty();
                return matrix;
            }

            /// <summary>True when the occurrence names of the path are found one under the other from this occurrence.</summary>
            public bool SearchAssemblyPath(CADAssembly in_assembly)
            {
                var level = new[] { (HPS.Component)this };
                foreach (var name in in_assembly.Path)
                {
                    level = level.SelectMany(c => c.GetSubcomponents()).Where(c => Entity.GetName(Entity.Of(c), out var n) && n == name).ToArray();
                    if (level.Length == 0)
                    {
                        return false;
                    }
                }
                return true;
            }

            /// <summary>Drops the occurrence's loaded subcomponents and keys.</summary>
            public void Unload()
            {
                children.Clear();
                keys.Clear();
            }
        }
    }

    public partial class Model
    {
        /// <summary>The top product occurrence of the CAD model the model belongs to (an empty one when there is none).</summary>
        public Exchange.ProductOccurrence GetProductOccurrence()
        {
            HPS.CADModel cadModel;
            lock (Factory.Sprockets)
            {
                cadModel = Factory.Sprockets.Select(reference => reference.TryGetTarget(out var sprocket) ? sprocket as HPS.CADModel : null)
                    .FirstOrDefault(model => model != null && item != null && model.item == item);
            }
            var occurrence = cadModel?.GetSubcomponents().FirstOrDefault(c => c.GetComponentType() == HPS.Component.ComponentType.ExchangeProductOccurrence);
            return new Exchange.ProductOccurrence(occurrence ?? (HPS.Component)cadModel ?? new HPS.Component());
        }
    }

    /// <summary>The levels a recorded edit applies at.</summary>
    public enum EditingLevel : uint { Part, Assembly }

    /// <summary>The edits a document recorded on a model's segments.</summary>
    public partial class SegmentEdits
    {
        /// <summary>The recorded edit (null while none is recorded).</summary>
        public SegmentEdit Edit { get; set; }
    }

    /// <summary>Attribute values to set again on a segment, by attribute name.</summary>
    public partial class SegmentEdit
    {
        public Dictionary<string, object> Attributes { get; } = new Dictionary<string, object>();
    }

    /// <summary>The style side of a segment that recorded edits are applied to.</summary>
    public partial class SegmentEditStyle
    {
        private readonly SegmentKey segment;
        internal SegmentEditStyle(SegmentKey in_segment) { segment = in_segment; }

        /// <summary>Sets the edit's attribute values on the segment.</summary>
        public void ExecuteEdits(SegmentEdit in_edit, uint in_level)
        {
            foreach (var attribute in in_edit.Attributes)
            {
                segment.SetAttr(attribute.Key, attribute.Value);
            }
        }
    }

    public static partial class Exchange
    {
        public partial class CADModel
        {
            /// <summary>The edits recorded on the model's segments.</summary>
            public SegmentEdits SegmentKeys { get; } = new SegmentEdits();

            /// <summary>Shares the model's referenced files with the models loaded from them; the stand-in loads no referenced file, so none is shared.</summary>
            public void ShareReferences(Dictionary<string, System.IO.FileStream> in_locked_files) { }
        }
    }
}
