namespace SpinFire.Graphics.Models.Annotations
{
    public partial class PMIItemModel
    {
        /// <summary>The part item the PMI is listed under in the annotation scene (null when it has none).</summary>
        public PartItemModel ParentPartModel
        {
            get
            {
                AnnotationBranchItemModel parent = Parent;
                while (parent != null && !(parent is PartItemModel))
                    parent = parent.Parent;
                return parent as PartItemModel;
            }
        }
    }
}
