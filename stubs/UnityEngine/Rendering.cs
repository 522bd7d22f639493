// Plain stand-in of the Unity engine, written from the calls of the game's scripts: a renderer that
// draws nothing. Each type keeps what it is given, so the host can print the screen as text.
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		/// <summary>The camera on the object tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				if (found == null || found.gameObject.tag != "MainCamera") found = Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera");
				return found;
			}
		}
		static Camera found;

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * orthographicSize * aspect, c.y + (p.y / Screen.height * 2 - 1) * orthographicSize, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(((p.x - c.x) / (orthographicSize * aspect) + 1) * Screen.width / 2, ((p.y - c.y) / orthographicSize + 1) * Screen.height / 2, p.z - c.z);
		}
	}

	public class Sprite : Object { }

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Material : Object
	{
		public Color color = Color.white;
	}

	public class Mesh : Object
	{
		public Vector3[] vertices;
		public int[] triangles;
		public Vector2[] uv;
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class MeshRenderer : Component
	{
		public Material material;
	}

	public class LineRenderer : Component
	{
		public Material material;
		public bool useLightProbes, receiveShadows;
		public Rendering.ShadowCastingMode shadowCastingMode;
		Vector3[] points = new Vector3[0];
		float startWidth, endWidth;
		Color endColor = Color.white;

		public Color startColor { get; private set; } = Color.white;
		public int positionCount { get { return points.Length; } }
		public Vector3 GetPosition(int index) { return points[index]; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetColors(Color start, Color end)
		{
			startColor = start;
			endColor = end;
		}
		public void SetVertexCount(int count) { System.Array.Resize(ref points, count); }
		public void SetPosition(int index, Vector3 position) { points[index] = position; }
		public void SetPositions(Vector3[] positions) { points = (Vector3[])positions.Clone(); }
	}

	public enum RenderTextureFormat { Default }

	public class RenderTexture : Object
	{
		/// <summary>The material the image last went through on its way here; null when plain.</summary>
		public Material material;
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { }
	}

	public static class Graphics
	{
		public static void Blit(RenderTexture source, RenderTexture dest) { dest.material = source.material; }
		public static void Blit(RenderTexture source, RenderTexture dest, Material mat) { dest.material = mat; }
	}

	/// <summary>Editor previews: the editor is the host, and nothing here draws them.</summary>
	public static class Gizmos
	{
		public static Color color;
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawMesh(Mesh mesh) { }
	}
}

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off }
}

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text;
		public Color color = Color.white;
	}
}
