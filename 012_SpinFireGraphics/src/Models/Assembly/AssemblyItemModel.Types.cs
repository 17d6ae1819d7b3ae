using System;
using System.Collections.Generic;
using System.Linq;
using HPS;
using SpinFire.Common;
using SpinFire.Common.Interfaces;
using SpinFire.Controls.TreeListView;
using SpinFire.Drawing;
using SpinFire.Graphics.Interfaces;
using HPG = HPS;

namespace SpinFire.Graphics.Models.Assembly
{
    public abstract partial class AssemblyItemModel : ITreeItem<AssemblyBranchItemModel>, IComponentItem, IRegisterChanges
    {
        /// <summary>
        /// Bit flags, so one value can name several item types. 2 is the lowest bit used, so the
        /// value 0 and bit 1 name no type. Features is FeatureBranch | Feature (4194304 + 8388608 =
        /// 12582912) and leaves out FeatureTree.
        /// </summary>
        [Flags]
        public enum AssemblyItemType : long
        {
            /// <summary>
            /// No type
            /// </summary>
            Unknown = 0,
            /// <summary>
            /// Part
            /// </summary>
            Part = 2,
            /// <summary>
            /// Pointset
            /// </summary>
            Pointset = 4,
            /// <summary>
            /// Polyline
            /// </summary>
            Polyline = 8,
            /// <summary>
            /// Scene
            /// </summary>
            Scene = 16,
            /// <summary>
            /// BRepSurface
            /// </summary>
            BRepSurface = 32,
            /// <summary>
            /// TessellatedSurface
            /// </summary>
            TessellatedSurface = 64,
            /// <summary>
            /// Product and manufacturing
            /// </summary>
            PMI = 128,
            /// <summary>
            /// DefinedView
            /// </summary>
            View = 256,
            /// <summary>
            /// RepresentationItem
            /// </summary>
            RepresentationItem = 512,
            /// <summary>
            /// Subassembly
            /// </summary>
            SubassemblyItem = 1024,
            /// <summary>
            /// PlaneItem
            /// </summary>
            PlaneItem = 2048,
            /// <summary>
            /// CADModelItemModel
            /// </summary>
            CADModel = 4096,
            /// <summary>
            /// ProductOccurrenceItemModel
            /// </summary>
            ProductOccurrence = 8192,
            /// <summary>
            /// CoordinateSystemItem
            /// </summary>
            CoordinateSystem = 16384,
            /// <summary>
            /// Polywire
            /// </summary>
            Polywire = 32768,
            /// <summary>
            /// BRepSolid
            /// </summary>,
            BRepSolid = 65536,
            /// <summary>
            /// PolyBRepSolid
            /// </summary>,
            PolyBRepSolid = 131072,
            /// <summary>
            /// BRepOpenShell
            /// </summary>,
            BRepOpenShell = 262144,
            /// <summary>
            /// PolyBRepOpenShell
            /// </summary>,
            PolyBRepOpenShell = 524288,
            /// <summary>
            /// Set
            /// </summary>,
            Set = 1048576,
            /// <summary>
            /// Feature Tree
            /// </summary>
            FeatureTree = 2097152,
            /// <summary>
            /// Feature Branch
            /// </summary>
            FeatureBranch = 4194304,
            /// <summary>
            /// Feature
            /// </summary>
            Feature = 8388608,
            /// <summary>
            /// All features
            /// </summary>
            Features = 12582912,
            /// <summary>
            /// Poly
            /// </summary>
            Poly = Polywire | Polyline | Pointset,
            /// <summary>
            /// Solid
            /// </summary>
            Solid = BRepSolid | PolyBRepSolid,
            /// <summary>
            /// Open shell
            /// </summary>
            OpenShell = BRepOpenShell | PolyBRepOpenShell,
            /// <summary>
            /// Surface
            /// </summary>
            Surface = BRepSurface | TessellatedSurface,
            /// <summary>
            /// Geometry
            /// </summary>
            Geometry = Solid | OpenShell | Poly | Pointset | Set,
            /// <summary>
            /// Primitive geometry
            /// </summary>
            PrimitiveGeometry = Poly | Pointset | Surface,
            /// <summary>
            /// Items made of several surfaces
            /// </summary>
            AnyMultipleSurfaces = Solid | OpenShell | Surface,
            /// <summary>
            /// Assembly (a product occurrence)
            /// </summary>
            Assembly = ProductOccurrence,
            /// <summary>
            /// Subassembly
            /// </summary>
            Subassembly = SubassemblyItem,
            /// <summary>
            /// Group
            /// </summary>
            Group = 16777216,
            /// <summary>
            /// Assembly of several bodies
            /// </summary>
            MultiBodyAssembly = 33554432,
            /// <summary>
            /// Item kinds that the viewer's tree, packing and selection code test for; no model of this program is given them.
            /// </summary>
            Branch = 1L << 26,
            SurfaceGroup = 1L << 27,
            ShellGroup = 1L << 28,
            ReferenceModel = 1L << 29,
            Attributes = 1L << 30,
            CustomGeometry = 1L << 31,
            Point2D = 1L << 32,
            Curve = 1L << 33,
            PendingRuleBasedColoringResults = 1L << 34,
            User = 1L << 35,
            Submesh = 1L << 36,
            Page = 1L << 37,
            External = 1L << 38,
            ProductDefinition = 1L << 39,
            OutlineCurve = 1L << 40,
            CoincidentalGroup = 1L << 41,
            MaterialComponent = 1L << 42,
            Body = 1L << 43,
            MountPointRemovable = 1L << 44,
            MultiBodyNode = 1L << 45,
            NonPhysicsDataNode = 1L << 46,
            SubPart = 1L << 47,
            MountPointProxy = 1L << 48,
            BallJointNode = 1L << 49,
            A2BonWheelJointNode = 1L << 50,
            A2BonArmJointNode = 1L << 51,
            Tubes = 1L << 52,
            File = 1L << 53,
            Transform = 1L << 54,
        }

        /// <summary>
        /// Unverified comes first, so a state that has not been set defaults to it.
        /// </summary>
        public enum VolumeVerificationState
        {
            Unverified,
            Open,
            Closed,
            Verified,
            Unknown
        };

        /// <summary>
        /// Returns this item and all descendant items whose exchange entity
        /// is one of the given entities.
        /// </summary>
        /// <param name="entities">The exchange entities to look for.</param>
        /// <returns>The matching items.</returns>
        public IEnumerable<AssemblyItemModel> GetItemsByEntities(IntPtr[] entities)
        {
            // An item with no Component yields nothing, and its descendants are not searched
            // either.
            if (Component == null)
            {
                yield break;
            }
            // entities must not be null. Contains is a linear scan, so each item costs one pass
            // over the array.
            if (entities.Contains(GetExchangeEntity()))
            {
                yield return this;
            }
            // Only branch items carry children, so a leaf ends the search after testing itself.
            if (AssemblyBranchItemModel == null)
            {
                yield break;
            }
            // Results come depth first in pre-order: the parent comes before its matches in the
            // subtree. The recursion depth follows the depth of the tree.
            foreach (var childItem in AssemblyBranchItemModel.Children)
            {
                foreach (var foundItem in childItem.GetItemsByEntities(entities))
                {
                    yield return foundItem;
                }
            }
        }
    }
}
