/*
 * Builds a circular progress mesh and a slightly larger outline mesh, either as a filled disc or,
 * when Holed, as a ring whose drawn arc grows with Pourcent. GenerateMesh recomputes point counts,
 * fills the shared Vertices, Uvs and Tris arrays for the main mesh, then refills them for the
 * outline, so the main mesh must be built before the outline overwrites them. Slopes and
 * IrregularityMax make the rim wavy, and ScaleAdapt keeps scale and offset proportional to camera
 * zoom while CamAdapt is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CircularLoading : MonoBehaviour {

	int LoadingResolution = 20;
	public int LoadingRadius = 45;

	Mesh Loading;
	Mesh LoadingOutline;
	GameObject OutlineGo;
	public MeshFilter LoadingMesh;
	public MeshFilter OutlineMesh;

	[Range(0,1)]
	public float Outline = 0.25f;

	int LoadingZ = 1;

	Vector3[] Vertices;
	Vector3[] Centers;
	Vector3[] ExternalPoints;
	Vector3[] InternalPoints;

	Vector3[] ExternalOutlinePoints;
	Vector3[] InternalOutlinePoints;

	int[] Tris;
	
	Vector3[] Normals;
	
	Vector2[] Uvs;
	public float LoadingTextureCoat = 5f;
	public float PlanetCoat = 5f;
	public int TextureWidth = 1;

	Vector2[] CollisionVertices;

	float LoadingPotion;
	int LoadingPointNbr;
	int PortionDone;

	[Range(0,360)]
	public float LoadingRotation;

	public bool CamAdapt;
	public bool Holed;
	public int Slopes;
	public float IrregularityMax;
	float OpenSize;

	[Range(0,100)]
	public float pourcent;
	public float Pourcent {
		get {
			return pourcent;
		} set {
			pourcent = value < 0 ? 0 : value;
			OpenSize = LoadingRadius * LoadingResolution - 2 - (LoadingRadius * LoadingResolution - 1 - 1f) / 100 * value ;
			GenerateMesh();
		}
	}

	void OnDrawGizmosSelected() {
		GenerateMesh();
		Gizmos.DrawMesh(Loading);
	}
	
	void Start () {
		GenerateMesh();
		StartCoroutine(ScaleAdapt());
	}

	IEnumerator ScaleAdapt() {
		float InitCamZoom = Camera.main.orthographicSize;
		Vector2 InitOffset = transform.localPosition;
		
		// At twice the start zoom the object doubles in size and sits twice as far from its
		// parent's origin, with z held at LoadingZ.
		while (CamAdapt) {
			float ZoomRatio = Camera.main.orthographicSize / InitCamZoom;
			transform.localScale = new Vector3(ZoomRatio, ZoomRatio, ZoomRatio);
			transform.localPosition = new Vector3(InitOffset.x * ZoomRatio, InitOffset.y * ZoomRatio, LoadingZ);
			yield return null;
		}
	}

	void GenerateMesh() {		
		// With radius 45 and resolution 20 the rim has 900 steps: Pourcent 0 gives OpenSize 898,
		// 50 gives 449 and 100 gives 0.
		OpenSize = LoadingRadius * LoadingResolution - 2 - (LoadingRadius * LoadingResolution - 1 - 1f) / 100 * Pourcent;

		if (Holed) {
			// Only steps not left open are drawn: 900-1-898 = 1 point at 0%, 450 at 50%, 899 at
			// 100%.
			LoadingPointNbr = LoadingRadius * LoadingResolution - 1 - Mathf.FloorToInt(OpenSize);
			// With a whole OpenSize the step is 360/898 degrees, so at 100% the 899 points span
			// the full turn; at 0% the step is 0.
			LoadingPotion = Pourcent == 0 ? 0 : (360f - (OpenSize % 1f) / (LoadingPointNbr - 1f) * (360) ) / (LoadingPointNbr + Mathf.FloorToInt(OpenSize) - 1);

			// Two vertices per rim point, outer then inner, with room for two triangles per point.
			Vertices = new Vector3[LoadingPointNbr * 2];
			Uvs = new Vector2[LoadingPointNbr * 2];
			Tris = new int[LoadingPointNbr * 2 * 3];

			GetInternalPoints();
		} else {
			// 901 points 360/900 degrees apart repeat the first direction at the end, plus one
			// center vertex.
			LoadingPointNbr = LoadingRadius * LoadingResolution + 1;
			LoadingPotion = 360f / (LoadingPointNbr - 1f);

			Vertices = new Vector3[LoadingPointNbr + 1];
			Uvs = new Vector2[Vertices.Length];
			Tris = new int[(Vertices.Length - 1) * 3];
		}

		GetExternalPoints();

		GenerateUvs();
		
		if (Holed) GenerateDonut(ExternalPoints, InternalPoints);
		else GenerateCircle(ExternalPoints);
		
		Loading = new Mesh();
		Loading.vertices = Vertices;
		Loading.triangles = Tris;
		Loading.uv = Uvs;
		
		// Missing filters are created on the first build and reused afterwards; the outline child
		// sits one unit further along z.
		if (LoadingMesh == null) LoadingMesh = gameObject.AddComponent<MeshFilter>();
		
		if (OutlineMesh == null) {
			OutlineGo = new GameObject();
			OutlineGo.name = "Outline";
			OutlineGo.transform.position = transform.position + new Vector3(0f, 0f, 1f);
			OutlineGo.transform.parent = transform;
			OutlineMesh = OutlineGo.AddComponent<MeshFilter>();
		}

		LoadingMesh.GetComponent<MeshFilter>().mesh = Loading;
		
		if (Holed) GenerateDonut(ExternalOutlinePoints, InternalOutlinePoints);
		else GenerateCircle(ExternalOutlinePoints);
		
		LoadingOutline = new Mesh();
		LoadingOutline.vertices = Vertices;
		LoadingOutline.triangles = Tris;
		
		OutlineMesh.GetComponent<MeshFilter>().mesh = LoadingOutline;
	}

	void GenerateCircle(Vector3[] ExPoints) {
		// Vertex 0 is the center; each triangle fans from it to two neighbouring rim points, and
		// the last one, (0, N, 1), wraps back to the first.
		Vertices[0] = new Vector3(0f, 0f, LoadingZ);

		for (int i = 0; i < LoadingPointNbr; i ++) 
			Vertices[i + 1] = ExPoints[i];

		for (int t = 0; t < LoadingPointNbr; t ++) {
			Tris[t * 3 + 0] = 0;
			Tris[t * 3 + 1] = t + 1;
			Tris[t * 3 + 2] = t + 2 > LoadingPointNbr ? 1 : t + 2;
		}
	}

	void GenerateDonut(Vector3[] ExPoints, Vector3[] InPoints) {
		for (int i = 0; i < LoadingPointNbr; i ++) {
			Vertices[i * 2 + 0] = ExPoints[i];
			Vertices[i * 2 + 1] = InPoints[i];
		}

		for (int t = 0; t < Vertices.Length - 2; t ++) {
			Tris[t * 3 + 0] = t + 0;
			// Triangles zigzag along the outer/inner strip, swapping the last two indices on even
			// t: t=0 gives 0,2,1 and t=1 gives 1,2,3.
			Tris[t * 3 + 1] = t % 2 == 0 ? t + 2 : t + 1;
			Tris[t * 3 + 2] = t % 2 == 0 ? t + 1: t + 2;
		}
	}

	void GetExternalPoints() {
		Vector3 vertex;
		float X = 0;

		ExternalPoints = new Vector3[LoadingPointNbr];
		ExternalOutlinePoints = new Vector3[LoadingPointNbr];

		vertex.z = LoadingZ;
		for (int i = 0; i < LoadingPointNbr; i ++) {

			float xCo = Mathf.Sin((LoadingPotion * i) * Mathf.Deg2Rad + LoadingRotation * Mathf.Deg2Rad);
			float yCo = Mathf.Cos((LoadingPotion * i) * Mathf.Deg2Rad + LoadingRotation * Mathf.Deg2Rad);
			// X accumulates a sine of the angle times Slopes, so the radius wobbles; with
			// IrregularityMax 0 it stays 0 and the rim is a true circle.
			X += (IrregularityMax / 10f) * Mathf.Sin(LoadingPotion * Slopes * i * Mathf.Deg2Rad);

			vertex.x = (LoadingRadius - X) * xCo;
			vertex.y = (LoadingRadius - X) * yCo;
			ExternalPoints[i] = vertex;

			vertex.x = (LoadingRadius - X + Outline) * xCo;
			vertex.y = (LoadingRadius - X + Outline) * yCo;
			// The outline point lies Outline further out and one unit further along z.
			ExternalOutlinePoints[i] = vertex + Vector3.forward;
		}
	}

	void GetInternalPoints() {
		Vector3 vertex;
		float X = 0;

		InternalPoints = new Vector3[LoadingPointNbr];
		InternalOutlinePoints = new Vector3[LoadingPointNbr];

		vertex.z = LoadingZ;
		for (int i = 0; i < LoadingPointNbr; i ++) {

			float xCo = Mathf.Sin((LoadingPotion * i) * Mathf.Deg2Rad + LoadingRotation * Mathf.Deg2Rad);
			float yCo = Mathf.Cos((LoadingPotion * i) * Mathf.Deg2Rad + LoadingRotation * Mathf.Deg2Rad);
			// The same running X as in GetExternalPoints, so the inner rim follows the outer one
			// at a constant PlanetCoat depth.
			X += (IrregularityMax / 10f) * Mathf.Sin(LoadingPotion * Slopes * i * Mathf.Deg2Rad);

			vertex.x = (LoadingRadius - PlanetCoat - X) * xCo;
			vertex.y = (LoadingRadius - PlanetCoat - X) * yCo;
			InternalPoints[i] = vertex;

			vertex.x = (LoadingRadius - PlanetCoat - X - Outline) * xCo;
			vertex.y = (LoadingRadius - PlanetCoat - X - Outline) * yCo;
			InternalOutlinePoints[i] = vertex + Vector3.forward;
		}
	}

	void GenerateUvs() {
		if (Holed) {
			float X = 0;
			for (int i = 0; i < LoadingPointNbr; i ++) {
				X  += (IrregularityMax / 10f) * Mathf.Sin(LoadingPotion * Slopes * i * Mathf.Deg2Rad);
				// The % binds before the minus, so with the default TextureWidth 1 it is 0 and u
				// equals i, growing by 1 per rim point.
				float width = (i - 1f % TextureWidth) / (TextureWidth * 1f);
				Uvs[i * 2 + 0] = new Vector2(width, 1);
				// With PlanetCoat 5, LoadingTextureCoat 5 and no wobble the inner v is 1 - 5/5 =
				// 0, so the ring spans the texture height once.
				Uvs[i * 2 + 1] = new Vector2(width, 1 - (PlanetCoat + X) / LoadingTextureCoat);
			}
		} else {
			// By default the center gets v = 1 - 45/5 = -8.
			Uvs[0] = new Vector2(0.5f, 1 - LoadingRadius / LoadingTextureCoat);
			for (int i = 0; i < LoadingPointNbr; i ++) {
				float width = (i - 1f % TextureWidth) / (TextureWidth * 1f);
				Uvs[i + 1] = new Vector2(width, 1);
			}
		}
	}
}
