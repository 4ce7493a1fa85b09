using UnityEngine;
using Garnomex;

/// <summary>
/// A sprite GUI drawn as one mesh by its own camera, whose view spans -1..1 vertically and
/// -aspect..aspect horizontally. Each sprite owns 4 vertices (at reference &lt;&lt; 2) and 6
/// triangle indices (at reference * 6) of the shared arrays.
/// </summary>
[AddComponentMenu("Garnomex/GUI/New GUI")]
public class D_GarnomexGUI : MonoBehaviour 
{
	public GarnomexSprite[] Sprites;
	
	// the screen size the layout was authored at, and the current one
	public Vector2 oldResolution;
	[HideInInspector]
	public Vector2 resolution;
	public bool AdaptXPositions;
	
	// input
	public bool RespectFocus;
	public bool Focus;
	public Vector2 scaling = Vector2.one;
	public int currentSelected;
	
	// localized texts: GarnomexText.Tables[TextTableName][TextTableRecord]
	public string TextTableName;
	public string TextTableRecord;
	
	[HideInInspector]
	public Vector3[] verts;
	[HideInInspector]
	public Vector2[] uvs;
	[HideInInspector]
	public Color[] colors;
	[HideInInspector]
	public int[] tris;
	
	// set by the sprites when they change an array, cleared when it is handed to the mesh
	[HideInInspector]
	public bool modified_vertices;
	[HideInInspector]
	public bool modified_uv;
	[HideInInspector]
	public bool modified_color;
	[HideInInspector]
	public bool modified_tris;
	
	[HideInInspector]
	public Camera cam;
	[HideInInspector]
	public GameObject go;
	[HideInInspector]
	public Transform _transform;
	
	Mesh mesh;
	
	void Awake () 
	{
		go = gameObject;
		_transform = transform;
		cam = camera;
		mesh = new Mesh();
		go.AddComponent<MeshFilter>().mesh = mesh;
	}
	
	/// <summary>
	/// Builds every sprite and the whole mesh at the current screen size.
	/// </summary>
	void Start () 
	{
		resolution = new Vector2(Screen.width, Screen.height);
		
		verts = new Vector3[Sprites.Length << 2];
		uvs = new Vector2[Sprites.Length << 2];
		colors = new Color[Sprites.Length << 2];
		tris = new int[Sprites.Length * 6];
		
		for (int i = 0; i < Sprites.Length; i++) 
		{
			Sprites[i].gui = this;
			Sprites[i].reference = i;
		}
		
		foreach (GarnomexSprite s in Sprites) 
		{
			// Init's SetEnable(EnableAtBoot) then writes the triangles of a sprite shown at boot;
			// the others stay collapsed.
			s.enable = false;
			s.Init();
			
			s.WriteVerts();
			s.WriteColors();
			modified_uv = true;
			s.SetUV(s.UVCoords.x, s.UVCoords.y, s.UVCoords.width, s.UVCoords.height);
			if (s.UseFrames) 
			{
				// SetFrame skips the frame already current, so it is cleared first.
				int frame = s.FrameSettings.CurrentFrame;
				s.FrameSettings.CurrentFrame = -1;
				s.SetFrame(frame);
			}
		}
		
		modified_vertices = modified_uv = modified_color = modified_tris = true;
		LateUpdate();
	}
	
	void Update () 
	{
		foreach (GarnomexSprite s in Sprites)
			s.Update();
	}
	
	// after the sprites and their tweens: hands each changed array to the mesh
	void LateUpdate () 
	{
		if (modified_vertices) 
		{
			mesh.vertices = verts;
			modified_vertices = false;
		}
		if (modified_uv) 
		{
			mesh.uv = uvs;
			modified_uv = false;
		}
		if (modified_color) 
		{
			mesh.colors = colors;
			modified_color = false;
		}
		if (modified_tris) 
		{
			mesh.triangles = tris;
			modified_tris = false;
		}
	}
	
	/// <summary>
	/// The index of the sprite of that name, or -1.
	/// </summary>
	public int GetSpriteIndex (string name) 
	{
		for (int i = 0; i < Sprites.Length; i++) 
		{
			if (Sprites[i].name == name)
				return i;
		}
		return -1;
	}
	
	public void Show () 
	{
		go.SetActive(true);
	}
	
	public void Hide () 
	{
		go.SetActive(false);
	}
}
