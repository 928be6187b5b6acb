// Stand-in for the Unity engine: cameras and their projections over Screen, and the render-side components and assets,
// which keep the values the code writes. Nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum RenderingPath
	{
		UsePlayerSettings = -1,
		VertexLit = 0,
		Forward = 1,
		DeferredLighting = 2,
		DeferredShading = 3
	}

	public enum RenderTextureFormat
	{
		ARGB32 = 0,
		Depth = 1,
		ARGBHalf = 2,
		Default = 7
	}

	public enum FontStyle
	{
		Normal,
		Bold,
		Italic,
		BoldAndItalic
	}

	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float depth;
		public RenderTexture targetTexture;
		public RenderingPath actualRenderingPath = RenderingPath.Forward;

		public static Camera main
		{
			get { return allCameras.FirstOrDefault(c => c.CompareTag("MainCamera")); }
		}

		public static Camera[] allCameras
		{
			get { return Object.FindObjectsOfType<Camera>().Where(c => c.enabled).OrderBy(c => c.depth).ToArray(); }
		}

		public int pixelWidth
		{
			get { return targetTexture != null ? targetTexture.width : Screen.width; }
		}

		public int pixelHeight
		{
			get { return targetTexture != null ? targetTexture.height : Screen.height; }
		}

		public float aspect
		{
			get { return (float)pixelWidth / pixelHeight; }
		}

		float HalfHeight(float z)
		{
			return orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = HalfHeight(local.z);
			return new Vector3(local.x / (h * aspect) * 0.5f + 0.5f, local.y / h * 0.5f + 0.5f, local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float h = HalfHeight(position.z);
			Vector3 local = new Vector3((position.x * 2f - 1f) * h * aspect, (position.y * 2f - 1f) * h, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return ViewportToScreenPoint(WorldToViewportPoint(position));
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(ScreenToViewportPoint(position));
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			return new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z);
		}

		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(near, orthographic ? transform.forward : near - transform.position);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return ViewportPointToRay(ScreenToViewportPoint(position));
		}
	}

	public class Texture : Object
	{
		public int width = 64;
		public int height = 64;
	}

	public class Texture2D : Texture
	{
		public Texture2D() { }

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class RenderTexture : Texture
	{
		public RenderTextureFormat format = RenderTextureFormat.ARGB32;
		public static RenderTexture active;

		/// <summary>
		/// The depth argument is ignored here; in Unity it sets the depth buffer's bit count.
		/// </summary>
		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect = new Rect(0, 0, 64, 64);
	}

	public class Shader : Object
	{
		/// <summary>
		/// This always returns a new shader with the given name; Unity returns null when no shader
		/// of that name is found.
		/// </summary>
		public static Shader Find(string name)
		{
			return new Shader { name = name };
		}
	}

	public class Material : Object
	{
		public Shader shader;
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			shader = source.shader;
			values = new Dictionary<string, object>(source.values);
			name = source.name;
		}

		Material() { }

		T Get<T>(string property, T fallback)
		{
			object v;
			return values.TryGetValue(property, out v) ? (T)v : fallback;
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public Vector2 mainTextureOffset
		{
			get { return GetTextureOffset("_MainTex"); }
			set { SetTextureOffset("_MainTex", value); }
		}

		public Vector2 mainTextureScale
		{
			get { return Get("_MainTex_ST", Vector2.one); }
			set { values["_MainTex_ST"] = value; }
		}

		public void SetColor(string property, Color value)
		{
			values[property] = value;
		}

		public Color GetColor(string property)
		{
			return Get(property, Color.white);
		}

		public void SetFloat(string property, float value)
		{
			values[property] = value;
		}

		public float GetFloat(string property)
		{
			return Get(property, 0f);
		}

		public void SetTexture(string property, Texture value)
		{
			values[property] = value;
		}

		public Texture GetTexture(string property)
		{
			return Get<Texture>(property, null);
		}

		public void SetTextureOffset(string property, Vector2 offset)
		{
			values[property + "_Offset"] = offset;
		}

		public Vector2 GetTextureOffset(string property)
		{
			return Get(property + "_Offset", Vector2.zero);
		}
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Vector2[] uv = new Vector2[0];
		public Vector3[] normals = new Vector3[0];
		public Vector4[] tangents = new Vector4[0];
		public Color[] colors = new Color[0];

		public Bounds bounds
		{
			get
			{
				if (vertices.Length == 0)
					return new Bounds(Vector3.zero, Vector3.zero);
				Bounds b = new Bounds(vertices[0], Vector3.zero);
				foreach (Vector3 v in vertices)
					b.Encapsulate(v);
				return b;
			}
		}

		public void Clear()
		{
			vertices = new Vector3[0];
			triangles = new int[0];
			uv = new Vector2[0];
			normals = new Vector3[0];
			tangents = new Vector4[0];
			colors = new Color[0];
		}

		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[vertices.Length];
			for (int i = 0; i + 2 < triangles.Length; i += 3)
			{
				int a = triangles[i], b = triangles[i + 1], c = triangles[i + 2];
				Vector3 face = Vector3.Cross(vertices[b] - vertices[a], vertices[c] - vertices[a]);
				n[a] += face;
				n[b] += face;
				n[c] += face;
			}
			normals = n.Select(v => v.normalized).ToArray();
		}
	}

	public class Renderer : Component
	{
		bool m_Enabled = true;
		public Material[] sharedMaterials = new Material[] { new Material((Shader)null) };

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public Material sharedMaterial
		{
			get { return sharedMaterials.FirstOrDefault(); }
			set { sharedMaterials = new[] { value }; }
		}

		/// <summary>
		/// This returns the shared material itself; Unity's material getter makes an instance of it
		/// for this renderer, so changes made through it reach only this renderer.
		/// </summary>
		public Material material
		{
			get { return sharedMaterial; }
			set { sharedMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class LineRenderer : Renderer { }

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;

		/// <summary>
		/// This hands out the shared mesh itself, creating one only when none is set; Unity's mesh
		/// getter makes a copy of the shared mesh for this filter, so edits stay local.
		/// </summary>
		public Mesh mesh
		{
			get { return sharedMesh ?? (sharedMesh = new Mesh()); }
			set { sharedMesh = value; }
		}
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public int fontSize;
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f;
		public float range = 10f;
	}

	public static class RenderSettings
	{
		public static Color ambientSkyColor = new Color(0.212f, 0.227f, 0.259f, 1f);
	}

	public class SplatPrototype
	{
		public Texture2D texture;
		public Vector2 tileSize = new Vector2(15f, 15f);
		public Vector2 tileOffset;
	}

	public class TerrainData : Object
	{
		public SplatPrototype[] splatPrototypes = new SplatPrototype[0];
		public Vector3 size = new Vector3(1000f, 600f, 1000f);
	}

	public class Terrain : Behaviour
	{
		public TerrainData terrainData;
	}

	public static class Graphics
	{
		/// <summary>
		/// Both overloads do nothing here; Unity copies the source texture into the destination,
		/// through the material's shader when one is given.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest) { }

		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}

	public static class Gizmos
	{
		public static Color color;

		/// <summary>
		/// These draw nothing here; in Unity they draw in the Scene view from gizmo callbacks.
		/// </summary>
		public static void DrawLine(Vector3 from, Vector3 to) { }

		public static void DrawWireCube(Vector3 center, Vector3 size) { }

		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	public class GUIStyle
	{
		public bool richText;
		public int fontSize;
		public FontStyle fontStyle;
	}

	public static class GUIUtility
	{
		public static int hotControl;
	}

	public static class GUI
	{
		public static Color color = Color.white;

		/// <summary>
		/// These draw nothing here; in Unity they draw from OnGUI.
		/// </summary>
		public static void DrawTexture(Rect position, Texture image) { }

		public static void Label(Rect position, string text) { }

		public static void Label(Rect position, string text, GUIStyle style) { }
	}
}
