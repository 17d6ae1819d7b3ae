/*
 * Four curvature kinds with fixed int values 0 to 3.
 */
using MathNet.Numerics.LinearAlgebra.Double;

namespace SpinFire.Geometry.Algorithms.Curvature {
    public enum CurvatureType : int {
        Gaussian = 0,
        Mean = 1,
        Maximum = 2,
        Radius = 3,
    }
}
