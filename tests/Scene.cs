using UnityEngine;
using Garnomex;
using Xunit;

// The engine stand-in keeps one scene: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty scene on an 800x600 screen (aspect 4/3), and builds GUIs as
/// the example does.
/// </summary>
public abstract class Scene
{
	protected Scene()
	{
		Engine.Reset();
		Screen.SetResolution(800, 600, false);
	}

	protected static D_GarnomexGUI Gui(params GarnomexSprite[] sprites)
	{
		GameObject go = new GameObject("GUI");
		go.AddComponent<Camera>().orthographicSize = 1;
		D_GarnomexGUI gui = go.AddComponent<D_GarnomexGUI>();
		gui.oldResolution = new Vector2(800, 600);
		gui.Sprites = sprites;
		return gui;
	}

	// a GUI after its first frame
	protected static D_GarnomexGUI Started(params GarnomexSprite[] sprites)
	{
		D_GarnomexGUI gui = Gui(sprites);
		Engine.Step(0);
		return gui;
	}

	protected static GarnomexSprite Sprite(string name, float x, float y, float sizeX, float sizeY)
	{
		GarnomexSprite s = new GarnomexSprite();
		s.name = name;
		s.Position = new Vector3(x, y, 0);
		s.SizeX = sizeX;
		s.SizeY = sizeY;
		s.UVCoords = new Rect(0, 1, 1, 0);
		return s;
	}

	protected static GarnomexSprite TextSprite(string name, string text)
	{
		GarnomexSprite s = Sprite(name, 0, 0, 0.1f, 0.1f);
		s.UseText = true;
		s.TextSettings.Text = text;
		s.TextSettings.font = new Font("Arial");
		return s;
	}

	protected static Mesh MeshOf(D_GarnomexGUI gui)
	{
		return gui.GetComponent<MeshFilter>().mesh;
	}

	protected static void Near(float expected, float actual)
	{
		Assert.Equal(expected, actual, 3);
	}

	protected static void Near(float x, float y, Vector3 actual)
	{
		Near(x, actual.x);
		Near(y, actual.y);
	}

	// the pixel (top-left origin) of a point in GUI units
	protected static Vector2 Pixel(float x, float y)
	{
		return new Vector2(400 + x * 300, 300 - y * 300);
	}
}
