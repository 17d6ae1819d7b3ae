/*
 * Lists which model representation a comparison works on: BRep, Tessellation or Visual.
 */
namespace SpinFire.IO.Data.Analysis.ModelCompare
{
    public enum ModelCompareType { BRep, Tessellation, Visual }
}
