// Stands in for the Unity engine: camera, renderers, materials, textures and meshes as data (nothing is drawn).
using System;

namespace UnityEngine
{
	// Orthographic, above the map (+z) looking down -z; right on screen is +x, up is +y.
	public class Camera : Behaviour
	{
		[SerializeField] internal float m_OrthographicSize = 5;
		[SerializeField] internal bool m_Orthographic = true;

		// Always drawn as orthographic here.
		public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }

		// Half the view's height in world units.
		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }

		// The enabled camera tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.objects)
					if (go.tag == "MainCamera" && go.activeInHierarchy)
						foreach (Component c in go.components)
							if (c is Camera cam && cam.m_Enabled) return cam;
				return null;
			}
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			float scale = 2 * m_OrthographicSize / Screen.height;
			Vector3 p = transform.position;
			return new Ray(new Vector3(p.x + (position.x - Screen.width / 2f) * scale, p.y + (position.y - Screen.height / 2f) * scale, p.z),
				new Vector3(0, 0, -1));
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			float scale = Screen.height / (2 * m_OrthographicSize);
			Vector3 p = transform.position;
			return new Vector3((position.x - p.x) * scale + Screen.width / 2f, (position.y - p.y) * scale + Screen.height / 2f, p.z - position.z);
		}
	}

	public class Renderer : Component
	{
		[SerializeField] internal bool m_Enabled = true;
		[SerializeField] internal Material m_Material;
		bool own;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		// The first use makes the renderer a copy of its own, so that changing it changes no other.
		public Material material
		{
			get
			{
				if (!own && !ReferenceEquals(m_Material, null)) {
					m_Material = new Material(m_Material) { name = m_Material.name + " (Instance)" };
					own = true;
				}
				return m_Material;
			}
			set { m_Material = value; own = false; }
		}
	}

	public class LineRenderer : Renderer
	{
		[SerializeField] internal Vector3[] m_Positions = new Vector3[0];
		[SerializeField] internal Color m_StartColor = Color.white, m_EndColor = Color.white;
		[SerializeField] internal float m_StartWidth = 1, m_EndWidth = 1;
		[SerializeField] internal bool m_UseWorldSpace = true;

		public bool useWorldSpace { get { return m_UseWorldSpace; } set { m_UseWorldSpace = value; } }
		public void SetColors(Color start, Color end) { m_StartColor = start; m_EndColor = end; }
		public void SetWidth(float start, float end) { m_StartWidth = start; m_EndWidth = end; }
		public void SetVertexCount(int count) { Array.Resize(ref m_Positions, count); }
		public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
	}

	public class Material : Object
	{
		Shader m_Shader;
		Color m_Color = Color.white;
		Texture m_MainTexture;

		public Material(Shader shader) { m_Shader = shader; }
		public Material(Material source)
		{
			name = source.name;
			m_Shader = source.m_Shader;
			m_Color = source.m_Color;
			m_MainTexture = source.m_MainTexture;
		}

		public Color color { get { return m_Color; } set { m_Color = value; } }
		public Texture mainTexture { get { return m_MainTexture; } set { m_MainTexture = value; } }
	}

	public class Shader : Object
	{
		Shader() { }

		/// <summary>
		/// In this stub, a name that matches no shader still gives a new Shader with that name,
		/// unlike Unity, where Shader.Find returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Texture : Object
	{
		internal int m_Width, m_Height;

		public Texture() { }

		public int width { get { return m_Width; } }
		public int height { get { return m_Height; } }
	}

	public class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height)
		{
			m_Width = width;
			m_Height = height;
			pixels = new Color[width * height];
		}

		public void SetPixel(int x, int y, Color color) { pixels[y * m_Width + x] = color; }
		/// <summary>
		/// The body is empty here, so nothing is sent to the GPU, unlike Unity, where Apply uploads
		/// the pixels set since the last call.
		/// </summary>
		public void Apply() { }
	}

	public class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];
		Vector2[] m_Uv = new Vector2[0];
		int[] m_Triangles = new int[0];

		public Mesh() { }

		public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = (Vector2[])value.Clone(); } }
		public int[] triangles { get { return (int[])m_Triangles.Clone(); } set { m_Triangles = (int[])value.Clone(); } }
		/// <summary>
		/// The body is empty here, so no normals are computed, unlike Unity, which calculates them
		/// from the triangles and vertices.
		/// </summary>
		public void RecalculateNormals() { }
	}

	public class MeshFilter : Component
	{
		[SerializeField] internal Mesh m_Mesh;

		public Mesh mesh { get { return m_Mesh; } set { m_Mesh = value; } }
	}

	public class ParticleSystem : Component
	{
		[SerializeField] internal Color m_StartColor = Color.white;
		[SerializeField] internal float m_StartLifetime = 5, m_StartSpeed = 5;

		public Color startColor { get { return m_StartColor; } set { m_StartColor = value; } }
		public float startLifetime { get { return m_StartLifetime; } set { m_StartLifetime = value; } }
		public float startSpeed { get { return m_StartSpeed; } set { m_StartSpeed = value; } }
	}
}
