/*
 * Models a draft angle markup defined by two vertices and an axis direction. Create stores the
 * second vertex as MiddlePoint and calls Initialize without setting a geometry scale. The Angle
 * override reads the value straight from the stored data.
 */
using SpinFire.IO.Data.Markups.Angular;
using SpinFire.IO.Data.Primitives;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Models.Markups
{
    public class TwoVerticesDraftAngleModel : DraftAngleModel
    {
        #region	Fields

        readonly TwoVerticesDraftAngleData _twoVerticesDraftAngleData;
        #endregion	Fields

        /// <summary>
        /// Returns the angle held in the data object, so the base class uses it without computing
        /// an angle here.
        /// </summary>
        protected override double Angle => this._twoVerticesDraftAngleData.Angle;


        #region Creation Methods
        public static TwoVerticesDraftAngleModel Create(Graphics3DModel graphics3DModel, in Point3D firstPoint,
            in Point3D secondPoint, Axis axisDirection, in Point3D insertPoint)
        {
            var twoVerticesDraftAngleData = new TwoVerticesDraftAngleData
            {
                FirstPoint = firstPoint,
                MiddlePoint = secondPoint,
                AxisDirection = axisDirection,
                InsertPoint = insertPoint
            };
            var twoVerticesDraftAngleAnalysis = new TwoVerticesDraftAngleModel(graphics3DModel, twoVerticesDraftAngleData);
            twoVerticesDraftAngleAnalysis.Initialize();
            return twoVerticesDraftAngleAnalysis;
        }
        #endregion
        public TwoVerticesDraftAngleModel(Graphics3DModel graphics3DModel, TwoVerticesDraftAngleData twoVerticesDraftAngleData)
            : base(MarkupModel.MarkupType.TwoVerticesDraftAngle, graphics3DModel, twoVerticesDraftAngleData)
        {
            this._twoVerticesDraftAngleData = twoVerticesDraftAngleData;
        }
    }
}
