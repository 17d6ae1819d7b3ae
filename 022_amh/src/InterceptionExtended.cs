/*
 * Holds a set of bodies given as MeshData and derives values from their extents. ComputeExtents
 * finds the largest X, Y and Z extent across all bodies. ComputeVelocities fills inertiaTensors
 * with one box-style inertia vector per body, at the same index as in Bodies. Both methods read
 * Bodies, which must be assigned before either is called. SolverOptions is a separate settings
 * type, and its constructor supplies the default values.
 */
using System;

using SpinFire.LinearAlgebra.Primitives;

internal class ParticleSystem {
	private static int BUFFER_HUGE_SIZE = 134217728;
	private static int BUFFER_EXTRA_LARGE_SIZE = 100663296;
	/// <summary>
	/// 1 &lt;&lt; 26 is 67108864, and the 1 &lt;&lt; 20 on BUFFER_INITIAL_SIZE is 1048576.
	/// </summary>
	private static int BUFFER_MAX_SIZE = 1 << 26;
	private static int BUFFER_LARGE_SIZE = 25165824;
	private static int BUFFER_MEDIUM_SIZE = 20971520;
	private static int BUFFER_SMALL_SIZE = 4194304;
	private static int BUFFER_RESERVE_SIZE = 268435456;
	private static int BUFFER_INITIAL_SIZE = 1 << 20;
	private static int BATCH_COUNT = 4;
	private static int BLOCK_SIZE = 32;
	private static int MAX_BATCH_ITEMS = 10000;
	private static int MAX_CONTACTS = 500;
	private static float DEFAULT_GRAVITY = -9.81f;
	private static float DEFAULT_FLUID_DISTANCE_TO_ELASTIC_DENSITY = 50f;
	private static float DEFAULT_FLUID_VISCOSITY = 1E-3f;
	private static float DEFAULT_ELASTIC_SHEARING_MODULUS = 0.001f;
	private static float DEFAULT_FRICTION_CONSTANT = 0.5f;
	/// <summary>
	/// About 1/12, the factor in the inertia of a solid box: m/12 times the sum of the other two
	/// squared extents. ComputeVelocities uses it.
	/// </summary>
	private static float INERTIA_FACTOR = 0.083333336f;
	private static float DEFAULT_MAX_MOTION_FORCE = 0.2f;
	private static float DEFAULT_FLUID_PARTICLE_RADIUS = 0.0025f;
	private static int MAX_SOLVER_ITERATIONS = 10000;
	private static int CONSTRUCT_MAX_STEPS = 100;
	private static int CONSTRUCT_MIN_STEPS = 30;
	private static float CONSTRUCT_SCALE_TIME_STEP = 3f;
	private static float CONSTRUCT_SCALE_TIME_SINCE_STATIC_CLAMP = 1f;
	private static float ELASTIC_PARTICLE_MASS = 0.1f;
	private static float CONSTRUCT_SCALE_ELASTIC_SHEARING_MODULUS = 0.2f;
	private static float CONSTRUCT_SCALE_FLUID_VISCOSITY = 10f;
	private static float CONSTRUCT_FLOOR_HEIGHT = -25f;
	private static int FLUID_MAX_STEPS = 500;
	private static int FLUID_MIN_STEPS = 100;
	private static float FLUID_SCALE_TIME_STEP = 15f;
	private static float FLUID_SCALE_VISCOSITY = 0.001f;
	private static float FLUID_SCALE_SHEARING_MODULUS = 0.001f;
	private static int ELASTIC_MIN_STEPS = 200;
	private static int ELASTIC_MAX_STEPS = 1000;
	private static float ELASTIC_MIN_HEIGHT = -5f;
	private static float ELASTIC_FLOOR_HEIGHT = -25f;
	private static int BOUNDARY_MAX_STEPS = 500;
	private static int BOUNDARY_LAYER_COUNT = 3;
	private static int BOUNDARY_NEIGHBOR_COUNT = 28;
	private static int BOUNDARY_MAX_ITERATIONS = 64;
	private static int BOUNDARY_MIN_STEPS = 30;
	private static float BOUNDARY_SCALE_TIME_STEP = 3f;
	private static float BOUNDARY_SCALE_DENSITY = 1f;
	private static float BOUNDARY_SCALE_GRAVITY = 0.1f;
	private static float BOUNDARY_SCALE_SHEARING_MODULUS = 0.2f;
	private static float FLUID_PARTICLE_DENSITY = -2500f;
	private static int BOUNDARY_SAMPLE_COUNT = 50;
	private static float BOUNDARY_MOVING_ADAPTIVTY_WATER = 0.1f;
	private static float BOUNDARY_PUSH_OUT_ENFORCED_DISTANCE = 0.1f;
	private static float BOUNDARY_PUSH_OUT_MARGIN = 0.002f;
	private static float BOUNDARY_PUSH_OUT_STRENGTH = 0.2f;
	private static float BOUNDARY_MOVING_ADVECTION = 0.2f;
	private static bool nativeInitialized;
	private static unsafe og* nativeFluid;
	private static unsafe oh* nativeElastic;
	private static unsafe oi* nativeBoundary;
	private static unsafe oj* nativeGrid;
	private static unsafe ok* nativeQuery;
	private static unsafe ol* nativeContacts;
	private static unsafe om* nativeForces;
	private static unsafe on* nativeRenderer;
	private unsafe @or*[][] bodyBuffers;
	private SolverState[][] solverStates;
	private unsafe oq*[] meshBuffers;
	private unsafe oq*[][] meshBufferSets;
	private Point3D[] points;
	/// <summary>
	/// Holds one entry per body and is written by ComputeVelocities, which replaces the array on
	/// each call with a new one sized to Bodies.
	/// </summary>
	private Vector3D[] inertiaTensors;
	private unsafe @or* activeBuffer;
	public MeshData[] Bodies;
	public ValueType StateHeader;
	public ValueType StateFooter;
	public bool IsDirty;
	/// <summary>
	/// Written by ComputeExtents. They stay Double.MinValue when Bodies is empty.
	/// </summary>
	public double MaxX;
	public double MaxY;
	public double MaxZ;
	/// <summary>
	/// Each maximum starts at Double.MinValue so that any real extent replaces it. For extents
	/// (1,5,2) and (3,4,2) the result is MaxX 3, MaxY 5, MaxZ 2. A null Bodies throws
	/// NullReferenceException.
	/// </summary>
	public void ComputeExtents() {
		this.MaxX = Double.MinValue;
		this.MaxY = Double.MinValue;
		this.MaxZ = Double.MinValue;
		int i = 0;
		if (0 < this.Bodies.Length) {
			do {
				this.MaxX = Math.Max(this.MaxX, this.Bodies[i].ExtentX);
				this.MaxY = Math.Max(this.MaxY, this.Bodies[i].ExtentY);
				this.MaxZ = Math.Max(this.MaxZ, this.Bodies[i].ExtentZ);
				i = i + 1;
			}
			while (i < this.Bodies.Length);
		}
		GC.KeepAlive(this);
	}
	/// <summary>
	/// Computes one inertia vector per body. Each axis gets the sum of the other two squared
	/// extents, times a mass of 0.1, times about 1/12. For extents (1,2,3): X = (9+4)·0.00833 ≈
	/// 0.108, Y = (9+1)·0.00833 ≈ 0.083, Z = (4+1)·0.00833 ≈ 0.042.
	/// </summary>
	public void ComputeVelocities() {
		double inertiaScale;
		MeshData body;
		double extentXSquared;
		double extentYSquared;
		double extentZSquared;

		// The float constants widen to double here, so the scale of about 0.0083333 carries float
		// rounding.
		double inertiaFactor = ParticleSystem.INERTIA_FACTOR;
		inertiaScale = ParticleSystem.ELASTIC_PARTICLE_MASS * inertiaFactor;
		MeshData[] bodies = this.Bodies;
		this.inertiaTensors = new Vector3D[bodies.Length];

		for (int step = 0; step < bodies.Length; ++step) {
			body = this.Bodies[step];

			extentXSquared = body.ExtentX * body.ExtentX;
			extentYSquared = body.ExtentY * body.ExtentY;
			extentZSquared = body.ExtentZ * body.ExtentZ;

			this.inertiaTensors[step] = new Vector3D(
				(extentZSquared + extentYSquared) * inertiaScale,
				(extentZSquared + extentXSquared) * inertiaScale,
				(extentYSquared + extentXSquared) * inertiaScale
			);
		}

		GC.KeepAlive(this);
	}

	public ParticleSystem() {
	}
	/// <summary>
	/// Explicit int values keep the numbering fixed even if the members are reordered.
	/// </summary>
	public enum ParticleKind : int {
		Empty = 0,
		Fluid = 1,
		Solid = 2,
		Gas = 3
	}

	/// <summary>
	/// The stages are numbered 0 to 6 in order, from Init through Done.
	/// </summary>
	public enum StageKind : int {
		Init = 0,
		Load = 1,
		Step = 2,
		Solve = 3,
		Sync = 4,
		Flush = 5,
		Done = 6
	}
}

/// <summary>
/// A plain bag of settings. Nothing in this class checks that the values are in range.
/// </summary>
internal class SolverOptions {

	public double ConvergenceTol;
	public double RelaxFactor;
	public double DampingFactor;
	public double MinStep;

	public uint MaxIterationCount;
	public uint BlockLength;

	public uint ThreadLanes;
	public uint LaneCount;

	public bool UseCache;

	public uint Seed;

	public bool Verbose;
	public bool Parallel;

	public uint BufferSize;

	public bool Adaptive;

	public SolverOptions() {
		this.MaxIterationCount = 100000u;
		this.ConvergenceTol = 0.001;
		this.ThreadLanes = 4u;
		this.LaneCount = 4u;
		this.RelaxFactor = 0.05;
		this.DampingFactor = 0.05;
		this.UseCache = false;
		this.Seed = 0u;
		this.BlockLength = 64u;
		this.MinStep = 0.0001;
		this.Verbose = true;
		this.Parallel = true;
		this.BufferSize = 1024u;
		this.Adaptive = true;
	}

}
