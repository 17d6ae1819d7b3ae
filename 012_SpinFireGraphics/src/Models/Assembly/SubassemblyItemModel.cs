/*
 * Represents a subassembly node that takes its CAD model from its CAD model item and registers
 * itself with the root CAD model item on construction. Its key path and file name come from its
 * parent, its colors come from its first part child when one exists, and Copy builds a new
 * instance and then copies the children under the given parent.
 */
using System.Linq;
using System.Windows.Media;
using HPS;
using SpinFire.Graphics.Models.Views.Serialization;

namespace SpinFire.Graphics.Models.Assembly
{
    public partial class SubassemblyItemModel : CADSubAssemblyRootItemModel
    {
        public Graphics3DViewsData InitialGraphics3DViewsData { get; set; }

        public override HPS.Exchange.CADModel CADModel
        {
            // The setter ignores its value; the model is always read from CADModelItemModel.
            get { return CADModelItemModel?.CADModel; }
            protected set { }
        }

        public override bool IsSubassembly => true;

        private void Initialize()
        {
            // Runs from both constructors, so each instance and each copy is added to the root's
            // subassembly list.
            RootCADModelItemModel.SubassemblyItemModels.Add(this);
        }

        /// <summary>
        /// The new item is built first so CreateChildrenCopy can attach copied children to it.
        /// </summary>
        protected internal override AssemblyItemModel CreateCopy(AssemblyBranchItemModel newParent)
        {
            SubassemblyItemModel copiedAssemblyItemModel = new SubassemblyItemModel(this, newParent);

            copiedAssemblyItemModel.CreateChildrenCopy(this);

            return copiedAssemblyItemModel;
        }

        /// <summary>
        /// Stored colors are used only when there is no part child; otherwise each requested color
        /// is taken from the first PartItemModel child.
        /// </summary>
        protected override void GetColors(out Color? backColor, out Color? frontColor, bool getBackColor, bool getFrontColor)
        {
            backColor = getBackColor ? _itemBackColor : null;
            frontColor = getFrontColor ? _itemFrontColor : null;

            PartItemModel partItemModel = Children?.OfType<PartItemModel>().FirstOrDefault();
            if (partItemModel == null)
            {
                return;
            }
            if (getFrontColor)
            {
                frontColor = partItemModel.FrontColor;
            }
            if (getBackColor)
            {
                backColor = partItemModel.BackColor;
            }
        }

        public override KeyPath GetKeyPath()
        {
            // With a parent, the parent's key path is returned; without one, an empty KeyPath is
            // created once and cached.
            return Parent != null? Parent.GetKeyPath(): (_keyPath ?? (_keyPath = new KeyPath()));
        }

        public override string GetFileName()
        {
            // Returns null when the parent is not a ProductOccurrenceItemModel.
            return (Parent as ProductOccurrenceItemModel)?.GetFileName();
        }

        public SubassemblyItemModel Copy(AssemblyBranchItemModel newParent)
        {
            return (SubassemblyItemModel)CreateCopy(newParent);
        }

        #region Protected Constructors

        protected SubassemblyItemModel(SubassemblyItemModel subassemblyItemModel, AssemblyBranchItemModel parent)
            : base(subassemblyItemModel.CADModelItemModel, subassemblyItemModel, parent)
        {
            Initialize();
        }

        public SubassemblyItemModel(Graphics3DModel graphics3DModel, Component component, AssemblyBranchItemModel parent)
            : base(AssemblyItemType.SubassemblyItem, graphics3DModel, parent.CADModelItemModel, null, component, parent)
        {
            Initialize();
        }
        #endregion
    }
}
