/*
 * Builds a soft-body ball from a ring of circular rigidbodies. Each ring member is tied to the
 * central body by a spring and a radial slider joint, and to its neighbour by a second spring.
 * Awake creates the ring, stops ring members colliding with each other, builds a triangle-fan mesh
 * and starts RefreshShape. Every frame, RefreshShape rebuilds the outline from the side positions,
 * smooths it, stiffens the springs as the ball squashes, and moves props and the goal onto the
 * outline. Record and PlayRecorded store and restore side positions and velocities per frame for
 * rewinding.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GumBall : MonoBehaviour, IRewindalble<int>
{
	public RigidbodyConstraints2D Constraints;

	/// <summary>
	/// Percent chance, 0 to 100, that each candidate outline point gets a background prop in
	/// GenerateBackGround.
	/// </summary>
	public int BackgroundDensity = 50;
	public Color MeshColor = Color.white;
	public int NbrSides = 20;
	public float CenterMass = 0.1f;
	public float TotalMass = 1;
	public float SideSize = 1.5f;
	public float CenterDamp = 0.75f;
	public float CenterFrequency = 1;
	public float Density = 2;
	public int DeformationSlopes = 4;
	/// <summary>
	/// Factor on each center spring's rest distance at full compression; GetVertices lerps toward
	/// it.
	/// </summary>
	public int SquatchMult = 3;
	public float TotalDrag = 5;
	/// <summary>
	/// Number of SmoothingPath passes; each doubles the outline point count, so the mesh ring has
	/// NbrSides * 2^Smoothness points.
	/// </summary>
	public int Smoothness = 1;
	private MeshRenderer BodyMeshRenderer;
	private MeshFilter BodyMeshFilter;
	private Mesh BodyMesh;
	private Vector3[] Vertices;
	private Vector3[] SmoothVertices;
	private Vector2[] Uvs;
	private int[] Tris;
	private Vector2 SideOffset;
	private int NbrPoints; 

	private bool Background = false;
	private List<BackGroundProps> BackGroundSCs;
	private List<GameObject> BackGroundGOs;
	private List<int> BackGroundIndex;

	private Rigidbody2D CenterRb;
	private PolygonCollider2D CenterCo;
	private GameObject tempSideGo;
	private Rigidbody2D tempSideRb;
	private CircleCollider2D tempSideCo;
	private SpringJoint2D tempSideSj;
	private SliderJoint2D tempSideSliderJoint;

	private List<GameObject> SidesGo;
	private List<Rigidbody2D> SidesRb;
	private List<CircleCollider2D> SidesCo;
	/// <summary>
	/// Holds NbrSides center springs first, then the NbrSides neighbour springs that LinkSides
	/// appends; GetVertices touches only the first block.
	/// </summary>
	public List<SpringJoint2D> SidesSpringJoint;
	private List<SliderJoint2D> SidesSliderJoint;
	/// <summary>
	/// Rest distance of each center spring at creation, one per side, used as the uncompressed end
	/// of the lerp in GetVertices.
	/// </summary>
	public List<float> SidesDistances; 

	public Goal GoalSC;	
	public GameObject[] Props ;
	public PhysicsMaterial2D BodyPHMat;
	public Material BodyMat ;

	public float DeformationScale;
	/// <summary>
	/// Factor on center spring frequency at full compression.
	/// </summary>
	public int CompressionMult; 

	private float Compression;
	private float Deformation;
	private float PortionAngle ;
	private Vector3 CurrentVerticle;
	private Vector3 NextVerticle;
	/// <summary>
	/// Latest outline in local space, produced by GetVertices; props, the goal and the frozen
	/// collider all read from it.
	/// </summary>
	private Vector3[] smoothpathtemp;

	[HideInInspector]
	public float Radius ;
	/// <summary>
	/// Reference average side distance at which Compression reaches zero.
	/// </summary>
	private float  SurfaceRatio ;

	/// <summary>
	/// Previews in the editor the side circles that GenerateSides will create, using the same
	/// angle, radius and deformation formulas.
	/// </summary>
	private void OnDrawGizmos()
	{
		PortionAngle = 360f / NbrSides * Mathf.PI / 180;

		// Example: 20 sides of size 1.5 at density 2 give 20 * 1.5 / 6.14 / 2 ≈ 2.44.
		Radius = NbrSides * SideSize / 6.14f / Density;

		Gizmos.color = MeshColor;
		float Angle;
		Vector3 tempposition;
		tempposition.z = 0;
		Deformation = 0;

		for (int i = 0; i < NbrSides; i++)
		{
			Angle = i * PortionAngle;

			// Deformation accumulates over the loop, so each side's radius offset is the running
			// sum of the sine terms so far, not a single term.
			Deformation += DeformationScale * Mathf.Sin(Angle * DeformationSlopes - PortionAngle);

			// Angle runs clockwise from +y because x uses sine and y uses cosine.
			tempposition.x = (Radius + Deformation) * Mathf.Sin(Angle);
			tempposition.y = (Radius + Deformation) * Mathf.Cos(Angle);

			Gizmos.DrawWireSphere(transform.TransformPoint(tempposition), SideSize / 2);
		}
	}

	/// <summary>
	/// The lists are allocated before GenerateShape because StartCoroutine runs RefreshShape up to
	/// its first yield at once, and that already calls RelocateBackGround. GenerateSides needs
	/// CenterRb and Radius, DisablePhysics needs the side colliders, and GenerateBackGround needs
	/// the outline that GetVertices leaves in smoothpathtemp.
	/// </summary>
	void Awake()
	{

		PartsPositions = new List<Vector3 []>();
		PartsVelocitys = new List<Vector2[]>();

		BackGroundGOs = new List<GameObject>();
		BackGroundSCs = new List<BackGroundProps>();
		BackGroundIndex = new List<int>();

		BodyMeshFilter = gameObject.AddComponent<MeshFilter>() ;
		BodyMeshRenderer = gameObject.AddComponent<MeshRenderer>() ;
		BodyMesh  = new Mesh() ;
		BodyMeshRenderer.material = BodyMat;

		Radius = NbrSides * SideSize / 6.14f / Density;

		// Example: radius 2.44, DeformationScale 0.4 and 4 slopes give 2.54.
		SurfaceRatio = Radius + DeformationScale / DeformationSlopes; 

		CenterRb = gameObject.AddComponent<Rigidbody2D>();
		CenterRb.mass = CenterMass;
		CenterRb.constraints = Constraints;
		CenterCo = gameObject.AddComponent<PolygonCollider2D>();
		CenterCo.sharedMaterial = BodyPHMat;

		SidesGo = new List<GameObject>();
		SidesRb = new List<Rigidbody2D>();
		SidesCo = new List<CircleCollider2D>();
		SidesSpringJoint = new List<SpringJoint2D>();
		SidesSliderJoint = new List<SliderJoint2D>();
		SidesDistances = new List<float>();

		GenerateSides();
		DisablePhysics();
		GenerateShape();
		GenerateBackGround();
	}

	/// <summary>
	/// Puts the ball in soft mode: the polygon collider is off, side colliders are on and side
	/// bodies are dynamic. It then rebuilds the mesh and moves the props once per frame, forever.
	/// </summary>
	IEnumerator RefreshShape()
	{
		CenterCo.enabled = false;
		for (int i = 0; i < SidesRb.Count; i++)
		{
			SidesCo[i].enabled = true;
			SidesRb[i].isKinematic = false;
		}
		while (true)
		{
			GetVertices();
			RelocateBackGround();
			yield return null;
		}
	
	}

	/// <summary>
	/// Turns the current smoothed outline into a rigid polygon collider on the center, and disables
	/// and pins every side. It waits for the Z key to be released, then starts RefreshShape, which
	/// reverses these changes.
	/// </summary>
	IEnumerator FreezeShape()
	{
		
		CenterCo.enabled = true;
		Vector2[] colliderPoints = new Vector2[smoothpathtemp.Length];
		for (int i = 0 ; i < smoothpathtemp.Length ; i ++)
		{
			colliderPoints[i] = smoothpathtemp[i];
		}
		CenterCo.points = colliderPoints;
		for (int i = 0; i < SidesRb.Count; i++)
		{
			SidesCo[i].enabled = false;
			SidesRb[i].isKinematic = true;
		}
		while (!Input.GetKeyUp(KeyCode.Z))
		{
			yield return null;
		}
		StartCoroutine(RefreshShape());
	}

	void GenerateShape()
	{
		// Example: 20 sides with Smoothness 1 give 40 ring points; SmoothVertices and Uvs add one
		// slot for the center.
		NbrPoints = NbrSides * Mathf.RoundToInt(Mathf.Pow(2, Smoothness));

		Vertices = new Vector3[NbrSides];
		SmoothVertices = new Vector3[NbrPoints + 1];
		Uvs = new Vector2[NbrPoints + 1];
		// One fan triangle per ring point.
		Tris = new int[NbrPoints * 3];

		GetVertices();
		
		GetUvsAndTris();

		BodyMeshRenderer.material.color = MeshColor;
		BodyMeshFilter.mesh = BodyMesh;
		// Keeps the mesh following the sides from here on.
		StartCoroutine(RefreshShape());

	}
	void GenerateBackGround()
	{
		// Starting at 8 and stopping 8 before the end keeps the ±2 neighbours that
		// RelocateBackGround reads inside the array.
		int interval = 8;
		for (int i = interval ; i <= smoothpathtemp.Length - interval ; i += interval)
		{
			if (Random.Range(0, 100) < BackgroundDensity)
			{
				BackGroundGOs.Add(Instantiate(Props[Random.Range(0, Props.Length)], smoothpathtemp[i], Quaternion.identity) as GameObject);
				BackGroundSCs.Add(BackGroundGOs[BackGroundGOs.Count - 1].GetComponent<BackGroundProps>());
				BackGroundIndex.Add(i);
			}
		}
	}

	void RelocateBackGround()
	{
		// Integer division picks the middle outline point; with 40 points it is index 20, which
		// lies on side 10, opposite side 0.
		int indexpartbase = Mathf.RoundToInt(smoothpathtemp.Length / 2);

		if (GoalSC != null)
		{
			// The direction from the point two behind to the point two ahead (subtracted in that
			// order) approximates the outline's tangent there.
			GoalSC.Relocate(smoothpathtemp[indexpartbase] + Vector3.up * 0.75f, new Vector2(smoothpathtemp[indexpartbase - 2].x - smoothpathtemp[indexpartbase + 2].x, smoothpathtemp[indexpartbase - 2].y - smoothpathtemp[indexpartbase + 2].y).normalized);
		}
		for (int i = 0; i < BackGroundGOs.Count; i++)
		{
			BackGroundSCs[i].Relocate(smoothpathtemp[BackGroundIndex[i]], new Vector2(smoothpathtemp[BackGroundIndex[i] - 2].x - smoothpathtemp[BackGroundIndex[i] + 2].x, smoothpathtemp[BackGroundIndex[i] - 2].y - smoothpathtemp[BackGroundIndex[i] + 2].y).normalized);
		}
	}
	/// <summary>
	/// Each pass keeps every point and inserts one between it and the next, wrapping at the end, so
	/// a ring of n points becomes 2n. The inserted point averages the two ends after pushing each
	/// one 1/8 of the segment length further along its neighbouring segment, so it bulges outward
	/// at convex corners. GetVertices calls it only with smooth above zero.
	/// </summary>
	Vector3[] SmoothingPath(Vector3[] PathToSmooth  , int smooth)
	{
		Vector3[] p = new Vector3[PathToSmooth.Length * 2];
		float length;
		Vector3 firstdirection;
		Vector3 seconddirection;
		int i;
		int j;
		int k;
		for (k = 0; k < smooth; k++)
		{
			p = new Vector3[PathToSmooth.Length * 2];
			for (i = 0; i < PathToSmooth.Length; i++)
			{ 
				// j is the next index, wrapping to 0 after the last point.
				j = (i + 1) > PathToSmooth.Length - 1 ? i + 1 - PathToSmooth.Length : i + 1;
				
				length = (PathToSmooth[i] - PathToSmooth[j]).magnitude / 8;

				firstdirection = (PathToSmooth[i] - PathToSmooth[((i - 1) == -1) ? PathToSmooth.Length - 1 : (i - 1)]).normalized;
				seconddirection = (PathToSmooth[j] - PathToSmooth[((j + 1) > PathToSmooth.Length - 1) ? j + 1 - PathToSmooth.Length : j + 1]).normalized;

				p[i * 2] = PathToSmooth[i];
				p[i * 2 + 1] = (PathToSmooth[i] + firstdirection * length + (PathToSmooth[j] + seconddirection * length)) / 2;
			}

			PathToSmooth = new Vector3[p.Length];
			// The next pass smooths the output of this one.
			PathToSmooth = p;
		}

		return p;
	}

	/// <summary>
	/// Rebuilds the mesh ring from the side bodies and retunes the center springs from how squashed
	/// the ring is.
	/// </summary>
	void GetVertices()
	{
		// Slot 0 is the fan center, which is the object's own local origin.
		SmoothVertices[0] = transform.InverseTransformPoint(transform.position);

		Compression = 0;

		for (int i = 0; i < NbrSides ; i++)
		{
			// A half-side-size vector pointing from the side toward the center; subtracting it
			// moves the vertex to the outer rim of the side circle.
			SideOffset = ((Vector2)transform.position - (Vector2)SidesGo[i].transform.position).normalized * SideSize / 2; 

			CurrentVerticle = transform.InverseTransformPoint(SidesGo[i].transform.position) - (Vector3)SideOffset;

			// Vertex distance minus the half-size offset is the side's own distance from the
			// center, clamped per side to 0..Radius+DeformationScale.
			Compression += Mathf.Clamp(CurrentVerticle.magnitude - SideOffset.magnitude , 0 , Radius + DeformationScale);

			Vertices[i] = CurrentVerticle;
		}

		// The average distance over SurfaceRatio, inverted: 0 when the ring is at or beyond its
		// reference size, 1 when it is fully collapsed. Example: an average of 1.2 against 2.44
		// gives about 0.51.
		Compression = 1 - Mathf.Clamp01(Compression / (float)NbrSides / SurfaceRatio);

		// Only the center springs are retuned; a squashed ball gets stiffer springs with longer
		// targets, which push it back out.
		for (int i = 0; i < NbrSides; i++)
		{
			SidesSpringJoint[i].frequency = Mathf.Lerp(CenterFrequency , CenterFrequency * CompressionMult, Compression);
			SidesSpringJoint[i].distance = Mathf.Lerp(SidesDistances[i], SidesDistances[i] * SquatchMult , Compression); 
		}


		smoothpathtemp = Smoothness > 0 ? SmoothingPath(Vertices, Smoothness ) : Vertices;

		for (int i = 0; i < smoothpathtemp.Length; i++)
		{
			SmoothVertices[i + 1] = smoothpathtemp[i];
		}		

		// Assigning vertices updates the mesh every frame; triangles and UVs are set once in
		// GetUvsAndTris.
		BodyMesh.vertices = SmoothVertices;
	}

	/// <summary>
	/// UVs place the ring on a circle inside the unit square, in the same clockwise order as the
	/// sides, with the center at (0.5, 0.5).
	/// </summary>
	void GetUvsAndTris()
	{
		Uvs[0] = new Vector2(0.5f, 0.5f);
		Vector2 temppos;
		float angle;

		for (int i = 0; i < NbrPoints; i++)
		{
			angle = 360 / (float)NbrPoints * i * Mathf.PI / 180;
			temppos.x = 0.5f + 0.5f * Mathf.Sin(angle);
			temppos.y = 0.5f + 0.5f * Mathf.Cos(angle);
			Uvs[i  + 1] = temppos;
		}

		BodyMesh.uv = Uvs;

		// Triangles fan out from vertex 0, and the last one wraps back to vertex 1. The clockwise
		// ring order matches Unity's clockwise front-face winding.
		for (int i = 0 ; i < NbrPoints ; i ++)
		{
				Tris[i * 3] = 0;
				Tris[i * 3 + 1] = i + 1;
				Tris[i * 3 + 2] = (i + 2) > NbrPoints ? 1 : i + 2;
		} 
		
		BodyMesh.triangles = Tris;

	}

	/// <summary>
	/// Stops every pair of ring colliders from hitting each other, so neighbours can overlap when
	/// squashed; they still collide with everything else.
	/// </summary>
	void DisablePhysics()
	{
		for (int i = 0; i < NbrSides; i++)
		{
			for (int j = 0; j < NbrSides; j++)
			{
				if (i != j)
				{
					Physics2D.IgnoreCollision(SidesCo[i], SidesCo[j]);
				}
			}
		}
	}

	void GenerateSides()
	{

		PortionAngle = 360f / NbrSides * Mathf.PI / 180;
		
		Vector3 tempposition;
		tempposition.z = 0;
		Deformation = 0;

		float Angle;
		
		for (int i = 0 ; i < NbrSides ; i ++)
		{
			Angle = i * PortionAngle;
			
			Deformation += DeformationScale * Mathf.Sin(Angle * DeformationSlopes - PortionAngle); 

			tempposition.x = (Radius + Deformation) * Mathf.Sin(Angle);
			tempposition.y = (Radius + Deformation) * Mathf.Cos(Angle);

			tempSideGo = new GameObject("Side" + i);

			tempSideGo.transform.parent = transform;
			tempSideGo.layer = 8;


			tempSideRb = tempSideGo.AddComponent<Rigidbody2D>();
			// Example: total 1 and center 0.1 give each of 20 sides 0.045; a drag of 5 splits into
			// 0.25 each.
			tempSideRb.mass = (TotalMass - CenterMass) / NbrSides;
			tempSideRb.drag = TotalDrag / NbrSides;
			tempSideRb.freezeRotation = true;
			tempSideCo = tempSideGo.AddComponent<CircleCollider2D>();
			tempSideCo.radius = SideSize / 2;
			tempSideCo.sharedMaterial = BodyPHMat;
			tempSideSj = tempSideGo.AddComponent<SpringJoint2D>();
			tempSideSj.connectedBody = CenterRb;
			// Rest length is the side's starting distance from the center.
			tempSideSj.distance = Vector3.Distance(transform.position, transform.TransformPoint(tempposition));
			tempSideSj.dampingRatio = CenterDamp; 
			tempSideSj.frequency = CenterFrequency;
			tempSideGo.transform.position = transform.TransformPoint(tempposition); 

			tempSideSliderJoint = tempSideGo.AddComponent<SliderJoint2D>();
			tempSideSliderJoint.autoConfigureAngle = false;
			// Converts radians to degrees so the slider axis runs along the radius; side 0 at the
			// top gets 90°, a vertical axis.
			tempSideSliderJoint.angle = 90 - Angle * 180 / Mathf.PI;
			tempSideSliderJoint.connectedBody = CenterRb;
			// Anchored at the side's start position in the center body's local space.
			tempSideSliderJoint.connectedAnchor = tempposition;

			SidesGo.Add(tempSideGo);
			SidesRb.Add(tempSideRb);
			SidesCo.Add(tempSideCo);
			SidesSpringJoint.Add(tempSideSj);
			SidesDistances.Add(tempSideSj.distance); 
		}

		LinkSides();

	}

	/// <summary>
	/// Closes the ring: each side gets a spring to the previous one, and side 0 gets one to the
	/// last. Rest lengths come from the current positions.
	/// </summary>
	void LinkSides()
	{ 
		for (int i = 0; i < SidesRb.Count; i++)
		{
			tempSideSj = SidesGo[i].AddComponent<SpringJoint2D>();
			tempSideSj.connectedBody = SidesRb[i == 0 ? SidesRb.Count - 1 : i - 1];
			tempSideSj.autoConfigureDistance = false;
			tempSideSj.distance = Vector3.Distance(SidesGo[i].transform.position, SidesRb[i == 0 ? SidesRb.Count - 1 : i - 1].transform.position);
			tempSideSj.dampingRatio = 1;
			tempSideSj.frequency = 5;
			SidesSpringJoint.Add(tempSideSj);
		}
	}

	/// <summary>
	/// One array per recorded frame, indexed by the frame number passed to PlayRecorded and
	/// EraseRecorded.
	/// </summary>
	List<Vector3 []> PartsPositions;
	Vector3[] PartsPositionsTemps;
	List<Vector2[]> PartsVelocitys;
	Vector2[] PartsVelocitysTemps;

	
	/// <summary>
	/// Appends one snapshot of every side's world position and velocity; the center body is not
	/// recorded.
	/// </summary>
	public void Record()
	{
		PartsPositionsTemps = new Vector3[NbrSides];
		PartsVelocitysTemps = new Vector2[NbrSides];

		for (int i = 0 ; i < NbrSides ; i ++)
		{
			PartsPositionsTemps[i] = SidesRb[i].transform.position;
			PartsVelocitysTemps[i] = SidesRb[i].velocity;
		}

		PartsPositions.Add(PartsPositionsTemps);
		PartsVelocitys.Add(PartsVelocitysTemps);
	}

	public void ClearRecord()
	{
		PartsPositions.Clear();
		PartsVelocitys.Clear();
	}
	/// <summary>
	/// Moves each side to the given frame's snapshot and restores its velocity; that frame must
	/// exist.
	/// </summary>
	public void PlayRecorded(int FrameToPlay)
	{

		for (int i = 0 ; i < NbrSides ; i ++)
		{
			SidesRb[i].transform.position = PartsPositions[FrameToPlay][i]; 
			SidesRb[i].velocity = PartsVelocitys[FrameToPlay][i]; 
		} 
	}

	/// <summary>
	/// Removes one frame; later frames shift down by one index.
	/// </summary>
	public void EraseRecorded(int FrameToErase)
	{
		PartsPositions.RemoveAt(FrameToErase);
		PartsVelocitys.RemoveAt(FrameToErase);
	}
}
