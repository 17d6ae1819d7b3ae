/*
 * Groups a solver's value, index and gradient arrays with a tolerance, using sequential field
 * layout.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
internal struct SolverState {
	private double[] values;
	private uint[] indices;
	private double tolerance;
	private double[] gradients;

	public double[] Values {
        get {
            return this.values;
        }
		set {
            this.values = value;
        }
	}

	public uint[] Indices {
        get {
            return this.indices;
        }
		set {
            this.indices = value;
        }
	}

	public double Tolerance {
        get {
            return this.tolerance;
        }

		set {
            this.tolerance = value;
        }
	}

	public double[] Gradients {
        get {
            return this.gradients;
        }

		set {
            this.gradients = value;
        }
	}
}
