/*
 * Builds one combined mesh that holds a copy of a source mesh for each live particle of the
 * emitter, placed at the particle's position, rotation and size. SetupSystem sizes every buffer
 * for the most particles that can be alive at once and writes the fixed uv, color and triangle
 * data one time. Each frame, Update uploads the vertex arrays from the last pass, snapshots the
 * particles and the transform, then sets threadProcessing. A background thread waits for that
 * flag, fills the vertex, normal and tangent arrays and a rough bounds, then clears the flag.
 */
using System;
using System.Threading;
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Particles/Mesh Particle Renderer (MT)")]
[RequireComponent (typeof(MeshRenderer))]
[RequireComponent (typeof(MeshFilter))]
[RequireComponent (typeof(ParticleEmitter))]
[RequireComponent (typeof(ParticleAnimator))]

public class MeshParticleRendererMT : MonoBehaviour
{
	public Mesh particleMesh;
	public bool calcNormalsAndTans;
	public Vector3 rotateAroundAxis = Vector3.one.normalized;
	public int threadedUpdateFrequencyMilliseconds = 30;
	private MeshFilter filt;
	private ParticleEmitter emit;
	private ParticleAnimator particleAnim;
	private Transform xForm;
	/// <summary>
	/// Assigned to the mesh every frame; it is replaced only by a pass that handled at least one
	/// particle, so with no particles the last bounds remain.
	/// </summary>
	private Bounds roughBounds = new Bounds (Vector3.zero, Vector3.one);
	private Vector3[] verts;
	private Color[] cols;
	private Vector3[] norms;
	private Vector4[] tans;
	private Vector3[] meshVerts;
	private Vector3[] meshNorms;
	private Vector4[] meshTans;
	private Vector3 previousPosition = Vector3.zero;
	private Quaternion previousRotation = Quaternion.identity;
	private Vector3 previousScale = Vector3.zero;
	/// <summary>
	/// Recomputed only when the position, rotation or lossy scale differs from the cached previous
	/// values.
	/// </summary>
	private Matrix4x4 transformMatrix;
	private Vector3 rotationAxis = Vector3.forward;
	private Mesh previousParticleMesh;
	/// <summary>
	/// Copies of the emitter settings; Update compares them with the live emitter to know when
	/// SetupSystem must resize the buffers.
	/// </summary>
	private float emitMinEnergy;
	private float emitMaxEnergy;
	private float emitMinEmission;
	private float emitMaxEmission;
	private float emitMaxSize;
	private float partAnimGrow;
	private bool hasParticleAnim;
	private Mesh threadMesh;
	/// <summary>
	/// threadNumParts is clamped to maxParticles, so the worker never writes past the buffers sized
	/// by SetupSystem.
	/// </summary>
	private Particle[] threadParts;
	private int threadNumParts;
	/// <summary>
	/// Particle count of the pass before; the worker zeroes the vertices of slots from the current
	/// count up to this one.
	/// </summary>
	private int prevNumParticles;
	private int maxParticles;
	private float meshRadius;
	private Thread thread;
	private bool threadStarted;
	/// <summary>
	/// Handoff flag: Update fills the inputs and sets it, and the worker clears it when its pass is
	/// done.
	/// </summary>
	private bool threadProcessing;
	private bool stopThread;
	
	void OnEnable ()
	{
		if (thread != null) {
			stopThread = true;
			thread.Abort ();
		}
		
		thread = null;
		threadStarted = false;
		threadProcessing = false;
		stopThread = false;
		xForm = transform;
		emit = GetComponent <ParticleEmitter> ();
		particleAnim = GetComponent <ParticleAnimator> ();
		filt = GetComponent <MeshFilter> ();
		
		// Each enable starts from a fresh mesh, which SetupSystem then fills.
		filt.sharedMesh = new Mesh ();
		previousParticleMesh = null;
		
		SetupSystem ();
	}
	
	void OnDisable ()
	{
		if (thread != null) {
			stopThread = true;
		}
		
		// Gives the worker a moment to see stopThread; .NET has no Thread.Abort, so it is waited for.
		Thread.Sleep (1);
		
		if (thread != null) {
			thread.Join ();
		}
		
		// The arrays are freed only once the worker has ended.
		CleanUpMesh ();
		thread = null;
		emit = null;
		particleAnim = null;
		xForm = null;
		GC.Collect ();
	}
	
	void Awake ()
	{
	}
	
	void Start ()
	{
	}
	
	void Update ()
	{
		// Any change to the mesh or emitter energy or emission changes how many particles can be
		// alive, so the buffers are resized, once the worker is idle.
		if (!threadProcessing && (previousParticleMesh != particleMesh || emitMinEnergy != emit.minEnergy || 	emitMaxEnergy != emit.maxEnergy || emitMinEmission != emit.minEmission || emitMaxEmission != emit.maxEmission)) {
			SetupSystem ();						
		}
		
		if (!emit || !threadMesh || !filt || !particleMesh) {
			return;
		}
		
		if (!threadStarted) {
			threadStarted = true;
			thread = new Thread (this.ThreadUpdate);
			thread.Start ();
		}
		
		if (!threadProcessing) {
			if (previousPosition != xForm.position || previousRotation != xForm.rotation || previousScale != xForm.lossyScale) {
				previousPosition = xForm.position;
				previousRotation = xForm.rotation;
				previousScale = xForm.lossyScale;
				transformMatrix = xForm.worldToLocalMatrix;
				// rotateAroundAxis is a world direction; it is turned into local space because the
				// copies are built in local space.
				rotationAxis = xForm.InverseTransformDirection (rotateAroundAxis);
			}
			
			emitMaxSize = emit.maxSize;
			
			if (particleAnim) {
				partAnimGrow = particleAnim.sizeGrow;
				hasParticleAnim = true;
			} else {
				hasParticleAnim = false;
			}
			
			// The arrays uploaded here are the ones the worker filled in the previous pass, so the
			// drawn mesh lags one pass behind the particles.
			prevNumParticles = threadNumParts;
			threadParts = emit.particles;
			// For example, 800 live particles with maxParticles 650 gives 650 copies, and the rest
			// are not drawn.
			threadNumParts = Mathf.Min (threadParts.Length, maxParticles);
			threadMesh.vertices = verts;
			
			if (calcNormalsAndTans) {
				threadMesh.normals = norms;
				threadMesh.tangents = tans;
			}
			
			threadMesh.bounds = roughBounds;
			threadProcessing = true;
		}
	}
	
	void ThreadUpdate ()
	{
		while (!stopThread) {
			if (threadProcessing) {
				float xMin = Mathf.Infinity;
				float yMin = Mathf.Infinity;
				float zMin = Mathf.Infinity;
				float xMax = Mathf.NegativeInfinity;
				float yMax = Mathf.NegativeInfinity;
				float zMax = Mathf.NegativeInfinity;
				Vector3 Zero = Vector3.zero;
				Vector3 One = Vector3.one;
				Vector3 tangentXYZ = Zero;
				Vector4 rotatedTangent = Vector4.zero;
				int i = 0;
				
				// Particle i owns the vertex block that starts at i * meshVerts.Length; with a
				// 24-vertex mesh, particle 3 writes indices 72 to 95.
				for (i = 0; i < threadNumParts; i++) {
					Particle p = threadParts [i];
					Vector3 pos = p.position;
					float pSize = p.size;
					Vector3 mpos = transformMatrix.MultiplyPoint3x4 (pos);
					
					// The min and max of the particle centres feed the padded bounds after the
					// loop.
					if (mpos.x > xMax) {
						xMax = mpos.x;
					}
					
					if (mpos.x < xMin) {
						xMin = mpos.x;
					}
					
					if (mpos.y > yMax) {
						yMax = mpos.y;
					}
					
					if (mpos.y < yMin) {
						yMin = mpos.y;
					}
					
					if (mpos.z > zMax) {
						zMax = mpos.z;
					}
					
					if (mpos.z < zMin) {
						zMin = mpos.z;
					}
					
					Quaternion quat = Quaternion.AngleAxis (p.rotation, rotationAxis);
					// The scale is uniform by particle size, and the rotation is p.rotation
					// degrees about the local rotation axis.
					Matrix4x4 matrix = Matrix4x4.TRS (mpos, quat, new Vector3 (pSize, pSize, pSize));
					Matrix4x4 normMat = new Matrix4x4 ();
					
					if (calcNormalsAndTans) {
						// Rotation only, so the normals and tangents turn with the copy but are
						// not moved or scaled.
						normMat = Matrix4x4.TRS (Zero, quat, One);
					}
					
					for (int v = 0; v < meshVerts.Length; v++) {
						verts [ v + i * meshVerts.Length ] = matrix.MultiplyPoint3x4 (meshVerts [v]);
					}
					
					// Written for every particle: a slot may still hold the normals of a rotated
					// particle that used it before.
					if (calcNormalsAndTans) {
						for (int normIdx = 0; normIdx < meshNorms.Length; normIdx++) {
							norms [ normIdx + i * meshNorms.Length ] = normMat.MultiplyPoint3x4 (meshNorms [normIdx]);
						}
						
						for (int tanIdx = 0; tanIdx < meshTans.Length; tanIdx++) {
							tangentXYZ.x = meshTans [tanIdx].x;
							tangentXYZ.y = meshTans [tanIdx].y;
							tangentXYZ.z = meshTans [tanIdx].z;					
							Vector3 tTransform = normMat.MultiplyPoint3x4 (tangentXYZ);
							rotatedTangent.x = tTransform.x;
							rotatedTangent.y = tTransform.y;
							rotatedTangent.z = tTransform.z;
							// w is kept from the source tangent because it holds the handedness
							// sign, not a direction.
							rotatedTangent.w = meshTans [tanIdx].w;
							tans [ tanIdx + i * meshTans.Length ] = rotatedTangent;
						}
					}
				}
				
				// After the loop i equals threadNumParts; if fewer particles are alive than last
				// pass, the leftover copies collapse to the origin. For 10 then 7 particles with
				// 24 vertices, indices 168 to 239 are zeroed.
				if (i < prevNumParticles) {
					for (int j = i * meshVerts.Length; j < (prevNumParticles * meshVerts.Length); j++) {
						verts [j] = Zero;
					}
				}
				
				// Each centre is padded by meshRadius times the largest size a particle can reach,
				// meaning maxSize plus sizeGrow over maxEnergy. With radius 0.5, maxSize 2,
				// sizeGrow 1 and energy 3, the size is 5 and the padding is 2.5.
				if (i > 0) {
					float maxSize = emitMaxSize;
					if (hasParticleAnim) {
						maxSize += partAnimGrow * emitMaxEnergy;
					}
					
					float maxFromMesh = meshRadius * maxSize;
					Vector3 minP = new Vector3 (xMin - maxFromMesh, yMin - maxFromMesh, zMin - maxFromMesh);
					Vector3 maxP = new Vector3 (xMax + maxFromMesh, yMax + maxFromMesh, zMax + maxFromMesh);
					Vector3 centrePoint = (maxP + minP) * 0.5f;
					
					roughBounds = new Bounds (centrePoint, maxP - minP);
				}
				
				threadProcessing = false;
			} else {
				// When idle, the worker sleeps between checks of the flag.
				Thread.Sleep (threadedUpdateFrequencyMilliseconds);
			}
		}
	}
	
	void SetupSystem ()
	{
		previousParticleMesh = particleMesh;
		
		// Without a source mesh, the combined mesh is dropped and Update returns early until a
		// mesh is assigned.
		if (particleMesh == null) {
			if (filt.sharedMesh != null) {
				CleanUpMesh ();
			}
			
			return;
		}
		
		if (filt.sharedMesh == null) {
			filt.sharedMesh = new Mesh ();
		}
		
		prevNumParticles = 0;
		threadNumParts = 0;
		meshVerts = particleMesh.vertices;
		meshNorms = particleMesh.normals;
		meshTans = particleMesh.tangents;	
		Color[] mCols = particleMesh.colors;
		Vector2[] mUvs = particleMesh.uv;
		int[] mTris = particleMesh.triangles;
		bool hasNorms = meshNorms.Length > 0;
		bool hasTans = meshTans.Length > 0;
		// Caps the combined mesh at 65000 vertices; a 24-vertex mesh allows floor(65000 / 24) =
		// 2708 copies.
		int maxParticlesByVertexLimit = Mathf.FloorToInt (65000.0f / meshVerts.Length);
		// A particle lives at most maxEnergy seconds at maxEmission per second, so energy 3 and
		// emission 100 gives at most 300 alive.
		maxParticles = Mathf.Min (Mathf.CeilToInt (emit.maxEnergy * emit.maxEmission), maxParticlesByVertexLimit);
		
		if (maxParticles == maxParticlesByVertexLimit) {
			// When the vertex cap applies, emission is lowered to fit: a cap of 2708 with energy 3
			// gives maxEmission floor(2707 / 3) = 902, and minEmission is clamped to that value.
			emit.maxEmission = Mathf.Floor ((maxParticlesByVertexLimit - 1) / emit.maxEnergy);
			
			if (emit.minEmission > emit.maxEmission) {
				emit.minEmission = emit.maxEmission;
			}
			
			if (emit.minEmission > emit.maxEmission) {
				emit.minEmission = emit.maxEmission;
			}
		}
		
		
		// These are recorded after the clamp, so Update does not see the clamped values as a
		// change.
		emitMinEnergy = emit.minEnergy;
		emitMaxEnergy = emit.maxEnergy;
		emitMinEmission = emit.minEmission;
		emitMaxEmission = emit.maxEmission;
		verts = new Vector3[meshVerts.Length * maxParticles];
		Vector2[] uvs = new Vector2[particleMesh.uv.Length * maxParticles];
		cols = new Color[particleMesh.colors.Length * maxParticles];
		norms = new Vector3[meshNorms.Length * maxParticles];
		tans = new Vector4[meshTans.Length * maxParticles];
		int[] tris = new int[mTris.Length * maxParticles];
		float xMin = Mathf.Infinity;
		float yMin = Mathf.Infinity;
		float zMin = Mathf.Infinity;
		float xMax = Mathf.NegativeInfinity;
		float yMax = Mathf.NegativeInfinity;
		float zMax = Mathf.NegativeInfinity;
		
		for (int i = 0; i < meshVerts.Length; i++) {
			if (meshVerts [i].x > xMax) {
				xMax = meshVerts [i].x;
			}
			
			if (meshVerts [i].x < xMin) {
				xMin = meshVerts [i].x;
			}
			
			if (meshVerts [i].y > yMax) {
				yMax = meshVerts [i].y;
			}
			
			if (meshVerts [i].y < yMin) {
				yMin = meshVerts [i].y;
			}
			
			if (meshVerts [i].z > zMax) {
				zMax = meshVerts [i].z;
			}
			
			if (meshVerts [i].z < zMin) {
				zMin = meshVerts [i].z;
			}
		}
		
		Vector3 minPos = new Vector3 (xMin, yMin, zMin);
		Vector3 maxPos = new Vector3 (xMax, yMax, zMax);
		Vector3 dist = minPos - maxPos;
		// Half the diagonal of the source mesh's local box; a unit cube gives about 0.87.
		meshRadius = dist.magnitude * 0.5f;
		
		for (int i = 0; i < maxParticles; i++) {
			int vertStepIdx = i * meshVerts.Length;
			// A mesh without uv has none to copy, so each copy's uv block is as long as the mesh's.
			Array.Copy (mUvs, 0, uvs, i * mUvs.Length, mUvs.Length);
			
			if (hasNorms) {
				Array.Copy (meshNorms, 0, norms, vertStepIdx, meshNorms.Length);
			}
			
			if (hasTans) {
				Array.Copy (meshTans, 0, tans, vertStepIdx, meshTans.Length);
			}
			
			int colStepIdx = i * mCols.Length;
			Array.Copy (mCols, 0, cols, colStepIdx, mCols.Length);
			int triStepIdx = i * mTris.Length;
			
			for (int j = 0; j < mTris.Length; j++) {
				// Indices are shifted by the copy's vertex block, so each copy's triangles use its
				// own vertices; in copy 2 of a 24-vertex mesh, index 5 becomes 53.
				tris [ j + triStepIdx ] = mTris [ j ] + vertStepIdx;
			}
		}
		
		threadMesh = filt.sharedMesh;
		// Cleared first, so the old triangles never refer to vertices beyond the new array's
		// length while the arrays are assigned.
		threadMesh.Clear ();
		threadMesh.vertices = verts;
		threadMesh.uv = uvs;
		threadMesh.colors = cols;
		threadMesh.normals = norms;
		threadMesh.tangents = tans;
		threadMesh.triangles = tris;
	}
	
	void CleanUpMesh ()
	{
		// With threadMesh null, Update returns early until SetupSystem builds a new mesh.
		Destroy (filt.sharedMesh);
		filt.sharedMesh = null;
		threadMesh = null;
		verts = null;
		norms = null;
		tans = null;
		meshVerts = null;
		meshNorms = null;
		meshTans = null;
	}
}
