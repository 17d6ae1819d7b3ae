/*
 * Builds the linear system for a vector field on the mesh and solves it with BiCGStab. It stops on
 * a residual of 1e-8, after 1000 iterations, on divergence, or on numeric failure.
 */
using System;
using SpinFire.LinearAlgebra.Primitives;
using MathNet.Numerics.LinearAlgebra.Double;
using MathNet.Numerics.LinearAlgebra.Double.Solvers;
using MathNet.Numerics.LinearAlgebra.Solvers;

internal static partial class FieldSolver
{
	public static Vector3D[] SolveField(TriangleMesh mesh, Func<Vertex, Vector3D> getForce, Func<Vertex, Vector3D> getCurrentEstimate = null)
	{
		getSystemEquations(mesh, getForce, out var K, out var systemRhs, getCurrentEstimate);
		var solver = new BiCgStab();
		var iteratorCriterias = new IIterationStopCriterion<double>[] {
			new ResidualStopCriterion<double>(1e-8),
			new IterationCountStopCriterion<double>(1000),
			new DivergenceStopCriterion<double>(0.08, 10),
			new FailureStopCriterion<double>()
		};
		var iterator = new Iterator<double>(iteratorCriterias);
		var solution = K.SolveIterative(systemRhs, solver, iterator);
		// The solution interleaves x, y and z for each vertex, so a length of 6 gives two vectors.
		var result = new Vector3D[solution.Count / 3];
		for(var i = 0; i < solution.Count / 3; ++i)
		{
			var j = 3 * i;
			result[i] = new Vector3D(solution[j], solution[j + 1], solution[j + 2]);
		}
		return result;
	}
}
