/*
 * Checks how a GUI builds and updates its mesh and how sprites are placed: the start-up buffers,
 * resizing to a new resolution, geometry and pixel conversion, neighbour links, colour and UV
 * slots, frames and states. Each sprite owns four vertex, colour and UV slots and six triangle
 * indices, in sprite order. Setters write the GUI's verts, colors, uvs and tris at once, and
 * Engine.Step pushes them to the Mesh. SizeX and SizeY are half-extents, so a sprite at (0.5,
 * 0.25) sized 0.2 by 0.1 has corners (0.3, 0.15) and (0.7, 0.35).
 */
using UnityEngine;
using Garnomex;
using TextBox;
using Xunit;

public class GuiLayoutTests : Scene
{
	[Fact]
	public void StartBuildsTheMeshAndPushesWhatChangesEachFrame()
	{
		GarnomexSprite a = Sprite("a", 0.5f, 0.25f, 0.2f, 0.1f);
		a.color = new Color(1, 0, 0, 1);
		GarnomexSprite hidden = Sprite("hidden", 0, 0, 0.1f, 0.1f);
		hidden.EnableAtBoot = false;
		GarnomexSprite sheet = Sprite("sheet", 0, 0, 0.1f, 0.1f);
		sheet.UseFrames = true;
		sheet.FrameSettings.FramesX = 2;
		sheet.FrameSettings.FramesY = 2;
		sheet.FrameSettings.CurrentFrame = 3;
		D_GarnomexGUI gui = Started(a, hidden, sheet);

		// hidden keeps its slot, but its triangle indices are zero. sheet is the third sprite, so
		// its indices start at vertex 8.
		Mesh mesh = MeshOf(gui);
		Near(0.3f, 0.15f, mesh.vertices[0]);
		Near(0.7f, 0.35f, mesh.vertices[3]);
		Assert.Equal(new Color(1, 0, 0, 1), mesh.colors[3]);
		Assert.Equal(new Vector2(0, 0), mesh.uv[0]);
		Assert.Equal(new Vector2(1, 1), mesh.uv[3]);
		// frame 3 of a 2x2 sheet is its bottom-right tile
		Assert.Equal(new Vector2(0.5f, 0), mesh.uv[8]);
		Assert.Equal(new Vector2(1, 0.5f), mesh.uv[11]);
		Assert.Equal(new[] { 2, 1, 0, 1, 2, 3, 0, 0, 0, 0, 0, 0, 10, 9, 8, 9, 10, 11 }, mesh.triangles);
		// Once the first frame has pushed the mesh, the modified flag is clear.
		Assert.False(gui.modified_vertices);

		// The move reaches the GUI buffers, but the mesh keeps the old corner until the next Step
		// pushes (-0.2, -0.1).
		a.SetPosition(0, 0);
		Near(0.3f, 0.15f, MeshOf(gui).vertices[0]);
		Engine.Step(0.1f);
		Near(-0.2f, -0.1f, MeshOf(gui).vertices[0]);
		// Lookup by name counts disabled sprites too, and an unknown name gives -1.
		Assert.Equal(1, gui.GetSpriteIndex("hidden"));
		Assert.Equal(-1, gui.GetSpriteIndex("none"));
	}

	[Fact]
	public void StartResizesFromTheAuthoredToTheCurrentResolution()
	{
		// The GUI was authored at 800x600 (aspect 4/3) and now runs at 1280x720 (16/9). Adapted x
		// values grow by the ratio 4/3, so 0.5 becomes 0.6667 and the state's 0.3 becomes 0.4.
		Screen.SetResolution(1280, 720, false);
		GarnomexSprite moved = Sprite("moved", 0.5f, 0, 0.1f, 0.1f);
		moved.States = new[] { new SpriteState() };
		moved.States[0].Position = new Vector3(0.3f, 0, 0);
		GarnomexSprite locked = Sprite("locked", 0, 0, 0.2f, 0.1f);
		locked.LockXSize = true;
		locked.Driven = locked.AdaptXOffset = locked.LockYOffset = true;
		locked.DrivenBy.Driver = new GameObject("driver").transform;
		locked.DrivenBy.Offset = new Vector2(0.3f, 0.3f);
		// a text box as the editor leaves it, already built
		locked.UseText = locked.TextSettings.TextBox = locked.TextSettings.LockWidth = true;
		locked.TextSettings.go = new GameObject("text");
		locked.TextSettings.textBox = locked.TextSettings.go.AddComponent<CCText>();
		locked.TextSettings.WrapLenght = 3;
		D_GarnomexGUI gui = Gui(moved, locked);
		gui.AdaptXPositions = true;
		Engine.Step(0);

		Assert.Equal(new Vector2(1280, 720), gui.resolution);
		Near(0.6667f, moved.Position.x);
		Near(0.4f, moved.States[0].Position.x);
		// locked's half-sizes both grow by 4/3, from 0.1 to 0.1333 and from 0.2 to 0.2667. Its
		// driven offset, text box Size and wrap length come out at 0.4, 0.4, 1.3333 and 4.
		Near(0.1333f, locked.SizeY);
		Near(0.2667f, locked.SizeX);
		Near(0.4f, locked.DrivenBy.Offset.x);
		Near(0.4f, locked.DrivenBy.Offset.y);
		Near(1.3333f, locked.TextSettings.textBox.Size);
		Near(4f, locked.TextSettings.WrapLenght);
	}

	[Fact]
	public void GeometryMovesSizesRollsAndConvertsPixels()
	{
		GarnomexSprite s = Sprite("s", 0, 0, 0.2f, 0.1f);
		D_GarnomexGUI gui = Started(s);
		// Corners follow the position: 0.5 - 0.2 and 0.25 - 0.1 give (0.3, 0.15). After SetSize
		// the top-right corner is (0.5 + 0.4, 0.25 + 0.2).
		s.SetPosition(0.5f, 0.25f);
		Near(0.3f, 0.15f, gui.verts[0]);
		s.SetSize(0.4f, 0.2f);
		Near(0.9f, 0.45f, gui.verts[3]);

		// Pixel (800, 0) is the screen's top-right corner, (4/3, 1) in GUI units. Pixel y grows
		// downward, so y 600 is -1.
		s.SetPixelPosition(new Vector2(800, 0));
		Near(1.3333f, 1, s.Position);
		Near(800, 0, s.GetPixelPosition());
		s.SetPixelPositionX(400);
		s.SetPixelPositionY(600);
		Near(0, -1, s.Position);
		// Viewport size is the full width over the screen: 2 * 0.4 / (8/3) = 0.3 and 2 * 0.2 / 2 =
		// 0.2. In pixels that is 0.8 * 300 = 240 and 0.4 * 300 = 120.
		Assert.Equal(new Vector2(0.5f, 0), s.GetViewportPosition());
		Near(0.3f, 0.2f, s.GetViewportSize());
		Assert.Equal(new Vector2(240, 120), s.GetPixelSize());

		// From pixel (400, 600) to (700, 200) is 300 right and 400 up, 500 pixels in all. The
		// half-length SizeX is 500 / 300 / 2 = 0.8333, and the roll is atan2(400, 300) = 0.9273.
		s.DrawLine(new Vector2(700, 200));
		Near(0.8333f, s.SizeX);
		Near(0.9273f, s.Roll);

		GameObject game = new GameObject("game");
		Camera cam = game.AddComponent<Camera>();
		// The game camera keeps orthographic size 5. Viewport (0.5, 0) maps to (0, -5) at depth
		// 10, and world (2.5, 2.5) maps to viewport (0.6875, 0.75), which is GUI (0.5, 0.5).
		Assert.Equal(new Vector3(0, -5, 10), s.GetWorldPosition(cam, 10));
		s.SetPosition(new Vector3(2.5f, 2.5f, 0), cam);
		Near(0.5f, 0.5f, s.Position);
		// The line from (0.5, 0.5) to the camera object at the GUI origin is sqrt(0.5) = 0.7071
		// long, so its half is 0.3536, and it points down-left at -3PI/4.
		s.DrawLine(game.transform, cam);
		Near(0.3536f, s.SizeX);
		Near(-2.3562f, s.Roll);

		// a quarter turn about the left-edge anchor
		s.Anchor = new Vector2(-1, 0);
		s.SetSize(0.4f, 0.2f);
		// The roll is wrapped by 2PI. The left edge stays at (0.5, 0.5), and the sprite reaches 2
		// * 0.4 up to y 1.3, with 0.2 on each side in x.
		s.SetRoll(Mathf.PI / 2 + Mathf.PI * 2);
		Near(Mathf.PI / 2, s.Roll);
		Near(0.7f, 0.5f, gui.verts[0]);
		Near(0.3f, 1.3f, gui.verts[3]);
	}

	[Fact]
	public void LinkedNeighboursFollowMovesResizesAndUpdates()
	{
		GarnomexSprite a = Sprite("a", 0, 0, 0.1f, 0.1f);
		// a links each side to a neighbour. follower takes its X from a and its Y from t, while
		// wide and tall take their width or height from a.
		a.Link.LinkLeft = a.Link.LinkRight = a.Link.LinkTop = a.Link.LinkBottom = true;
		a.Link.Left = "l";
		a.Link.Right = "r";
		a.Link.Top = "t";
		a.Link.Bottom = "b";
		GarnomexSprite follower = Sprite("f", 0, 0, 0.05f, 0.05f);
		follower.Link.LinkX = follower.Link.LinkY = true;
		follower.Link.X = "a";
		follower.Link.Y = "t";
		GarnomexSprite wide = Sprite("w", -0.5f, 0, 0.1f, 0.05f);
		wide.Link.LinkWidthTo = true;
		wide.Link.WidthTo = "a";
		GarnomexSprite tall = Sprite("h", 0, 0.5f, 0.05f, 0.1f);
		tall.Link.LinkHeightTo = true;
		tall.Link.HeightTo = "a";
		GarnomexSprite[] n = { Sprite("l", 0, 0, 0.05f, 0.05f), Sprite("r", 0, 0, 0.05f, 0.05f), Sprite("t", 0, 0, 0.05f, 0.05f), Sprite("b", 0, 0, 0.05f, 0.05f) };
		Started(a, n[0], n[1], n[2], n[3], follower, wide, tall);
		// a.Link.top holds the Sprites index of t, which is fourth in the list.
		Assert.Equal(3, a.Link.top);

		// Each neighbour stays against a's edges: l at 0.2 + 0.1 + 0.05 = 0.35, r at 0.2 - 0.1 -
		// 0.05 = 0.05, t at 0.1 + 0.1 + 0.05 = 0.25, b at -0.05. After a grows to 0.2, l is at
		// 0.45 and t at 0.35.
		a.SetPosition(0.2f, 0.1f);
		Near(0.35f, n[0].Position.x);
		Near(0.05f, n[1].Position.x);
		Near(0.25f, n[2].Position.y);
		Near(-0.05f, n[3].Position.y);
		a.SetSize(0.2f, 0.2f);
		Near(0.45f, n[0].Position.x);
		Near(0.35f, n[2].Position.y);

		// The X and Y links apply on the frame step, putting follower at a's x of 0.2 and t's y of
		// 0.35.
		Engine.Step(0.1f);
		Near(0.2f, 0.35f, follower.Position);
		// on its second frame: half of (the target's edge plus the size it had, less its X)
		Near((0 + 0.25f + 0.5f) * 0.5f, wide.SizeX);
		Near((0.5f - (0.1f + 0.2f - 0.25f)) * 0.5f, tall.SizeY);
	}

	[Fact]
	public void ColourAndUvAreWrittenToTheSpriteSlots()
	{
		// s is slot 1, so its colours and UVs live at indices 4..7.
		GarnomexSprite s = Sprite("s", 0, 0, 0.1f, 0.1f);
		s.StoreInitialState = true;
		D_GarnomexGUI gui = Started(Sprite("first", 0, 0, 0.1f, 0.1f), s);
		s.SetColor(new Color(1, 0, 0, 1));
		s.SetAlpha(0.5f);
		Assert.Equal(new Color(1, 0, 0, 0.5f), gui.colors[7]);
		// Writing the color field alone sends nothing until SetColor() re-sends it. The first
		// sprite's slot 3 stays white.
		s.color.a = 0.2f;
		s.SetColor();
		Engine.Step(0);
		Assert.Equal(new Color(1, 0, 0, 0.2f), MeshOf(gui).colors[4]);
		Assert.Equal(Color.white, MeshOf(gui).colors[3]);

		// uvs[4] takes the first u with the second v, and uvs[7] the second u with the first v.
		// SetUV1 and SetUV2 each set one such pair, and SetUVScale 0.5 shrinks the rectangle about
		// its centre.
		s.SetUV(0.1f, 0.9f, 0.6f, 0.4f);
		Assert.Equal(new Vector2(0.1f, 0.4f), gui.uvs[4]);
		Assert.Equal(new Vector2(0.6f, 0.9f), gui.uvs[7]);
		s.SetUV1(0, 1);
		s.SetUV2(1, 0);
		Assert.Equal(new Vector2(0, 0), gui.uvs[4]);
		Assert.Equal(new Vector2(1, 1), gui.uvs[7]);
		s.SetUVScale(0.5f, 0.5f);
		Assert.Equal(new Vector2(0.25f, 0.25f), gui.uvs[4]);
		Assert.Equal(new Vector2(0.75f, 0.75f), gui.uvs[7]);
	}

	[Fact]
	public void FramesFollowTheTileTableTheFrameRateAndThePointer()
	{
		GarnomexSprite s = Sprite("s", 0, 0, 0.1f, 0.1f);
		s.UseFrames = s.IsButton = s.FrameSettings.ZeroFrameOnEnable = true;
		s.FrameSettings.FramesX = 4;
		s.FrameSettings.FramesY = 2;
		D_GarnomexGUI gui = Started(s);
		// A 4 by 2 sheet numbers its frames by rows from the top, so frame 5 is column 1 of the
		// bottom row: u 0.25..0.5, v 0..0.5.
		s.SetFrame(5);
		Assert.Equal(new Vector2(0.25f, 0), gui.uvs[0]);
		Assert.Equal(new Vector2(0.5f, 0.5f), gui.uvs[3]);
		// ZeroFrameOnEnable sends the frame back to 0 on re-enable.
		s.SetEnable(false);
		s.SetEnable(true);
		Assert.Equal(0, s.FrameSettings.CurrentFrame);

		// On a button, a pointer inside shows frame 1 and a pointer outside shows frame 0.
		Assert.True(s.IsInsideButton(Pixel(0, 0), 1));
		Assert.Equal(1, s.FrameSettings.CurrentFrame);
		Assert.False(s.IsInsideButton(Pixel(0.5f, 0), 1));
		Assert.Equal(0, s.FrameSettings.CurrentFrame);

		// At 10 frames a second, 0.25 reaches frame 2 (top row, u from 0.5). Six more frames bring
		// it to 8, which wraps round the 8 tiles to 0.
		s.FrameSettings.FrameRate = 10;
		Engine.Step(0.25f);
		Assert.Equal(2, s.FrameSettings.CurrentFrame);
		Assert.Equal(new Vector2(0.5f, 0.5f), gui.uvs[0]);
		Engine.Step(0.6f);
		Assert.Equal(0, s.FrameSettings.CurrentFrame);
	}

	[Fact]
	public void StatesApplyResetAndScale()
	{
		GarnomexSprite s = Sprite("s", 0, 0, 0.1f, 0.1f);
		s.StoreInitialState = s.IsButton = true;
		// StoreInitialState keeps the start values for ResetState. State 1 also carries UV and
		// touch scale, with its button flag left off.
		s.StatesNum = 2;
		s.States = new[] { new SpriteState(), new SpriteState() };
		SpriteState on = s.States[1];
		on.Position = new Vector3(0.3f, 0.2f, 0);
		on.SizeX = on.SizeY = 0.2f;
		on.Roll = 0.5f;
		on.color = new Color(0, 0, 1, 1);
		on.UVCoords = new Rect(0, 1, 0.5f, 0.5f);
		on.TouchScale = 2;
		GarnomexSprite plain = Sprite("plain", 0, 0, 0.1f, 0.1f);
		plain.StoreInitialState = true;
		D_GarnomexGUI gui = Started(s, plain);

		// UVCoords (0, 1, 0.5, 0.5) gives corner (0, 0.5), and UVSizeV is 0.5 - 1 = -0.5.
		s.SetState(1);
		Near(0.3f, 0.2f, s.Position);
		Assert.Equal(0.5f, s.Roll);
		Assert.Equal(new Color(0, 0, 1, 1), gui.colors[0]);
		Assert.Equal(new Vector2(0, 0.5f), gui.uvs[0]);
		Assert.False(s.IsButton);
		Assert.Equal(2, s.TouchScale);
		Near(-0.5f, on.UVSizeV);

		// Scale multiplies the active state's size 0.2: 2 and 3 give 0.4 and 0.6, then 0.5 and 1
		// give 0.1 and 0.2. plain, never switched to a state, scales its own 0.1.
		s.SetScale(2, 3);
		Near(0.4f, s.SizeX);
		Near(0.6f, s.SizeY);
		s.SetScaleX(0.5f);
		s.SetScaleY(1);
		Near(0.1f, s.SizeX);
		Near(0.2f, s.SizeY);
		plain.SetScale(2, 2);
		Near(0.2f, plain.SizeY);

		// ResetState restores the stored start: origin, size 0.1, roll 0, white and button on.
		s.ResetState();
		Near(0, 0, s.Position);
		Near(0.1f, s.SizeX);
		Assert.Equal(0, s.Roll);
		Assert.Equal(Color.white, s.color);
		Assert.True(s.IsButton);
	}

	[Fact]
	public void StatesHideTheTextThatResetStateShowsAgain()
	{
		GarnomexSprite s = TextSprite("s", "hi");
		s.StoreInitialState = true;
		s.States = new[] { new SpriteState(), new SpriteState() };
		Started(s);

		// A state hides the text object, and ResetState shows it again with UseText still on.
		s.SetState(1);
		Assert.False(s.TextSettings.go.activeInHierarchy);
		s.ResetState();
		Assert.True(s.UseText);
		Assert.True(s.TextSettings.go.activeInHierarchy);
	}
}
