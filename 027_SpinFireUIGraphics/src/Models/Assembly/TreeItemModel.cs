using System;
using System.Runtime.Serialization;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Drawing;

namespace SpinFire.UI.Graphics.Models.Assembly
{
    /// <summary>
    /// This class represents an item TreeView. The 'Tag' of a <see cref="TreeViewItem"/> contains the this
    /// class.
    /// </summary>
    [DataContract]
    public class TreeItemModel
    {
        private String _name;
        private TreeItemType _type;

        [DataMember]
        public String Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        [DataMember]
        public TreeItemType Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }

        [Flags]
        public enum TreeItemType
        {
            /// <summary>
            /// No tree item type
            /// </summary>
            None = 0,
            /// <summary>
            /// Scene
            /// </summary>
            Scene,
            /// <summary>
            /// Model
            /// </summary>
            Model,
            /// <summary>
            /// Assembly or part
            /// </summary>
            Container,
            /// <summary>
            /// Part
            /// </summary>
            Part,
            /// <summary>
            /// Surface
            /// </summary>
            Surface,
            /// <summary>
            /// Solid
            /// </summary>
            Solid,
            /// <summary>
            /// A Polysurface
            /// </summary>
            OpenShell,
            /// <summary>
            /// A direction vector
            /// </summary>
            Direction,
            /// <summary>
            /// A point
            /// </summary>
            Point,
            /// <summary>
            /// A collection of a mixed set of NURBS objects
            /// </summary>
            Set,
            /// <summary>
            /// A polyline
            /// </summary>
            Polyline,
            /// <summary>
            /// A polywire
            /// </summary>
            Polywire,
            /// <summary>
            /// Drawing root
            /// </summary>
            DrawingRoot,
            /// <summary>
            /// Drawing view
            /// </summary>
            View,
            /// <summary>
            /// Drawing sheet
            /// </summary>
            Sheet,
        }

        /// <summary>
        /// Returns the <see cref="AssemblyItemModel.AssemblyItemType"/> corresponding to a 
        /// <see cref="TreeItemType"/>
        /// </summary>
        /// <param name="treeType">The <see cref="TreeItemType"/></param>
        /// <returns>The corresponding <see cref="AssemblyItemModel.AssemblyItemType"/></returns>
        public static AssemblyItemModel.AssemblyItemType? GetAssemblyItemType(TreeItemType treeType)
        {
            // Only assembly-side kinds map here; DrawingRoot, View, Sheet, Direction and None fall
            // to the default and return null, so a null result means "not an assembly item" rather
            // than an error.
            switch (treeType)
            {
                case TreeItemType.Scene:
                    return AssemblyItemModel.AssemblyItemType.Scene;

                case TreeItemType.Model:
                    return AssemblyItemModel.AssemblyItemType.CADModel;

                case TreeItemType.Container:
                    return AssemblyItemModel.AssemblyItemType.ProductOccurrence;

                case TreeItemType.Part:
                    return AssemblyItemModel.AssemblyItemType.Part;

                // Several tree kinds stand for two assembly kinds, so they are combined with a
                // bitwise OR; this yields a meaningful combined value only if AssemblyItemType is
                // a flags enum whose members occupy distinct bits.
                case TreeItemType.Surface:
                    return AssemblyItemModel.AssemblyItemType.Surface | AssemblyItemModel.AssemblyItemType.TessellatedSurface;

                case TreeItemType.Solid:
                    return AssemblyItemModel.AssemblyItemType.Solid | AssemblyItemModel.AssemblyItemType.PolyBRepSolid;

                case TreeItemType.OpenShell:
                    return AssemblyItemModel.AssemblyItemType.BRepOpenShell | AssemblyItemModel.AssemblyItemType.PolyBRepOpenShell;

                case TreeItemType.Point:
                    return AssemblyItemModel.AssemblyItemType.Pointset;

                case TreeItemType.Set:
                    return AssemblyItemModel.AssemblyItemType.Set;

                case TreeItemType.Polyline:
                    return AssemblyItemModel.AssemblyItemType.Polyline;

                case TreeItemType.Polywire:
                    return AssemblyItemModel.AssemblyItemType.Polywire;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Gets the array of AssemblyItemModel.AssemblyItemType that contains the requested
        /// TreeItemType
        /// </summary>
        /// <param name="treeType">The <see cref="TreeItemType"/></param>
        /// <returns>Acorresponding <see cref="AssemblyItemModel.AssemblyItemType"/> array</returns>
        public static AssemblyItemModel.AssemblyItemType[] GetAssemblyItemTypes(TreeItemType treeType)
        {
            // Returns the same groupings as GetAssemblyItemType but as separate array entries, so
            // callers can test each kind on its own rather than through a combined value.
            switch (treeType)
            {
                case TreeItemType.Scene:
                    return new[] { AssemblyItemModel.AssemblyItemType.Scene };

                case TreeItemType.Model:
                    return new[] { AssemblyItemModel.AssemblyItemType.CADModel };

                case TreeItemType.Container:
                    return new[] { AssemblyItemModel.AssemblyItemType.ProductOccurrence };

                case TreeItemType.Part:
                    return new[] { AssemblyItemModel.AssemblyItemType.Part };

                case TreeItemType.Surface:
                    return new[] { AssemblyItemModel.AssemblyItemType.BRepSurface, AssemblyItemModel.AssemblyItemType.TessellatedSurface };

                case TreeItemType.Solid:
                    return new[] { AssemblyItemModel.AssemblyItemType.BRepSolid, AssemblyItemModel.AssemblyItemType.PolyBRepSolid };

                case TreeItemType.OpenShell:
                    return new[] { AssemblyItemModel.AssemblyItemType.BRepOpenShell, AssemblyItemModel.AssemblyItemType.PolyBRepOpenShell };

                case TreeItemType.Point:
                    return new[] { AssemblyItemModel.AssemblyItemType.Pointset };

                case TreeItemType.Set:
                    return new[] { AssemblyItemModel.AssemblyItemType.Set };

                case TreeItemType.Polyline:
                    return new[] { AssemblyItemModel.AssemblyItemType.Polyline };

                case TreeItemType.Polywire:
                    return new[] { AssemblyItemModel.AssemblyItemType.Polywire };

                // Unmapped kinds give an empty array rather than null, so callers can iterate the
                // result without a null check.
                default:
                    return new AssemblyItemModel.AssemblyItemType[0];
            }
        }

        /// <summary>
        /// Returns the <see cref="DrawingItemModel.DrawingItemType"/> corresponding to a 
        /// <see cref="TreeItemType"/>
        /// </summary>
        /// <param name="treeType">The <see cref="TreeItemType"/></param>
        /// <returns>The corresponding <see cref="DrawingItemModel.DrawingItemType"/></returns>
        public static DrawingItemModel.DrawingItemType? GetDrawingItemType(TreeItemType treeType)
        {
            // Only the three drawing kinds map; every assembly kind returns null, which lets a
            // caller try this after GetAssemblyItemType to decide which model a tree node belongs
            // to.
            switch (treeType)
            {
                case TreeItemType.DrawingRoot:
                    return DrawingItemModel.DrawingItemType.Container;

                case TreeItemType.View:
                    return DrawingItemModel.DrawingItemType.View;
                
                case TreeItemType.Sheet:
                    return DrawingItemModel.DrawingItemType.Sheet;
                
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns the corresponding <see cref="TreeItemType"/> for a <see cref="AssemblyItemModel.AssemblyItemType"/>
        /// </summary>
        /// <param name="type">The <see cref="AssemblyItemModel.AssemblyItemType"/></param>
        /// <returns>The corresponding <see cref="TreeItemType"/></returns>
        public static TreeItemType GetTreeItemType(AssemblyItemModel.AssemblyItemType type)
        {
            // This is the reverse of GetAssemblyItemType, and each pair of assembly kinds
            // collapses to one tree kind, so a round trip does not always return the starting
            // value.
            switch (type)
            {
                case AssemblyItemModel.AssemblyItemType.Scene:
                    return TreeItemType.Scene;

                case AssemblyItemModel.AssemblyItemType.CADModel:
                    return TreeItemType.Model;

                case AssemblyItemModel.AssemblyItemType.ProductOccurrence:
                    return TreeItemType.Container;

                case AssemblyItemModel.AssemblyItemType.Part:
                    return TreeItemType.Part;

                // Each case matches one exact value, so a combined value such as Surface |
                // DisplayableSet matches neither label and falls through to None.
                case AssemblyItemModel.AssemblyItemType.BRepSurface:
                case AssemblyItemModel.AssemblyItemType.TessellatedSurface:
                    return TreeItemType.Surface;

                case AssemblyItemModel.AssemblyItemType.BRepSolid:
                case AssemblyItemModel.AssemblyItemType.PolyBRepSolid:
                    return TreeItemType.Solid;

                case AssemblyItemModel.AssemblyItemType.BRepOpenShell:
                case AssemblyItemModel.AssemblyItemType.PolyBRepOpenShell:
                    return TreeItemType.OpenShell;

                case AssemblyItemModel.AssemblyItemType.Pointset:
                    return TreeItemType.Point;

                case AssemblyItemModel.AssemblyItemType.Set:
                    return TreeItemType.Set;

                case AssemblyItemModel.AssemblyItemType.Polyline:
                    return TreeItemType.Polyline;

                case AssemblyItemModel.AssemblyItemType.Polywire:
                    return TreeItemType.Polywire;

                // Any unlisted assembly kind becomes None instead of throwing, so an unrecognised
                // item still gets a tree node.
                default:
                    return TreeItemType.None;
            }
        }

        /// <summary>
        /// Returns the corresponding <see cref="TreeItemType"/> for a <see cref="DrawingItemModel.DrawingItemType"/>
        /// </summary>
        /// <param name="type">The <see cref="DrawingItemModel.DrawingItemType"/></param>
        /// <returns>The corresponding <see cref="TreeItemType"/></returns>
        public static TreeItemType GetTreeItemType(DrawingItemModel.DrawingItemType type)
        {
            switch (type)
            {
                case DrawingItemModel.DrawingItemType.Container:
                    return TreeItemType.DrawingRoot;

                case DrawingItemModel.DrawingItemType.View:
                    return TreeItemType.View;

                case DrawingItemModel.DrawingItemType.Sheet:
                    return TreeItemType.Sheet;

                default:
                    return TreeItemType.None;
            }
        }

        /// <summary>
        /// Gives "Name (Type)"; for example, a part called Bolt shows as "Bolt (Part)".
        /// </summary>
        public override String ToString()
        {
            return String.Format("{0} ({1})", Name, Type);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TreeItemModel"/> class.
        /// </summary>
        /// <param name="model">The <see cref="AssemblyItemModel"/> to be represented.</param>
        public TreeItemModel(AssemblyItemModel model)
            : this(model.Name, GetTreeItemType(model.Type))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TreeItemModel"/> class.
        /// </summary>
        /// <param name="model">The <see cref="DrawingItemModel"/> to be represented.</param>
        public TreeItemModel(DrawingItemModel model)
            : this(model.DisplayName, GetTreeItemType(model.Type))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TreeItemModel"/> class.
        /// </summary>
        /// <param name="name">Name of the AssemblyItem</param>
        /// <param name="type"><see cref="TreeItemType"/>of the AssemblyItem</param>
        public TreeItemModel(String name, TreeItemType type)
        {
            Name = name;
            Type = type;
        }
    }
} 
