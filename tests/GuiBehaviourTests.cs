/*
 * Checks the runtime behaviour of GUI sprites: tweens, hit tests, enabling, text, driven sprites,
 * roll speed and child GUI viewports. Each test builds sprites with the Scene helpers and starts a
 * GUI with Started, so its first frame has run. It then advances time with Engine.Step and reads
 * back sprite fields, the GUI's buffers or the mesh they were pushed to. Time.timeScale set to 0
 * stands for a paused game, which only GUI-time work ignores. Positions are GUI units: with
 * orthographic size 1 on 800x600, y runs -1..1 and x -4/3..4/3, at 300 pixels a unit.
 */
using System.Collections.Generic;
using UnityEngine;
using Garnomex;
using TextBox;
using Xunit;

public class GuiBehaviourTests : Scene
{
	static readonly AnimationCurve linear = AnimationCurve.Linear(0, 0, 1, 1);

	/// <summary>
	/// Gives a sprite at the origin one state at (0.4, 0.2), half-size 0.3, roll 1 and green, so
	/// each LerpToState call shows which of these fields moved.
	/// </summary>
	static GarnomexSprite WithTarget(string name)
	{
		GarnomexSprite s = Sprite(name, 0, 0, 0.1f, 0.1f);
		s.States = new[] { new SpriteState() };
		s.States[0].Position = new Vector3(0.4f, 0.2f, 0);
		s.States[0].SizeX = s.States[0].SizeY = 0.3f;
		s.States[0].Roll = 1;
		s.States[0].color = new Color(0, 1, 0, 1);
		return s;
	}

	[Fact]
	public void TweensFollowTheirCurveOnGameOrGuiTime()
	{
		GarnomexSprite mover = Sprite("mover", 0, 0, 0.1f, 0.1f);
		GarnomexSprite target = Sprite("target", 0.5f, 0.25f, 0.1f, 0.1f);
		GarnomexSprite[] s = { WithTarget("psr"), WithTarget("color"), WithTarget("all"), WithTarget("paused") };
		Started(mover, target, s[0], s[1], s[2], s[3]);

		// Linear over one unit of time, so a step of 0.5 reaches half of the target's (0.5, 0.25).
		mover.LerpPosition(target, 1, linear, TimeSlices.TIME);
		s[0].LerpToState(0, 1, linear, TimeSlices.GARNOMEX_TIME, SpriteState.StateConfigs.POSITION_SIZE_ROLL);
		s[1].LerpToState(0, 1, linear, TimeSlices.TIME, SpriteState.StateConfigs.COLOR);
		s[2].LerpToState(0, 1, linear, TimeSlices.TIME, SpriteState.StateConfigs.POSITION_SIZE_ROLL_COLOR);
		Engine.Step(0.5f);
		Near(0.25f, 0.125f, mover.Position);
		Engine.Step(0.5f);
		Near(0.5f, 0.25f, mover.Position);
		Near(0.4f, 0.2f, s[0].Position);
		Near(0.3f, s[0].SizeY);
		Near(1, s[0].Roll);
		// The position-size-roll config leaves colour at its white default, and the colour config
		// leaves position at the origin.
		Assert.Equal(Color.white, s[0].color);
		Assert.Equal(new Color(0, 1, 0, 1), s[1].color);
		Near(0, 0, s[1].Position);
		Near(0.4f, 0.2f, s[2].Position);
		Assert.Equal(new Color(0, 1, 0, 1), s[2].color);

		// the game is paused: only the GUI-time tween moves
		Time.timeScale = 0;
		s[3].LerpToState(0, 1, linear, TimeSlices.GUI_TIME, SpriteState.StateConfigs.POSITION_SIZE_ROLL);
		// The mover runs on game time, so while paused it stays where its last tween put it, (0.5,
		// 0.25), while s[3] on GUI time goes halfway and then all the way.
		mover.LerpPosition(s[3], 1, linear, TimeSlices.TIME);
		Engine.Step(0.5f);
		Near(0.2f, 0.1f, s[3].Position);
		Engine.Step(0.5f);
		Near(0.4f, 0.2f, s[3].Position);
		Near(0.5f, 0.25f, mover.Position);
	}

	[Fact]
	public void HitTestsFollowRollTouchScaleFocusAndContainer()
	{
		GarnomexSprite s = Sprite("s", 0, 0, 0.2f, 0.1f);
		s.IsButton = true;
		GarnomexSprite box = Sprite("box", 0.5f, 0, 0.25f, 0.25f);
		GarnomexSprite inner = Sprite("inner", 0.6f, 0, 0.1f, 0.1f);
		inner.IsButton = true;
		D_GarnomexGUI gui = Started(s, box, inner);

		// Pixel(0.15, 0) is (445, 300). SizeX 0.2 is a half-width, so the sprite spans -0.2..0.2
		// and 0.25 falls outside until TouchScale 2 doubles the hit area.
		Assert.True(s.IsInside(Pixel(0.15f, 0)));
		Assert.False(s.IsInside(Pixel(0.25f, 0)));
		s.TouchScale = 2;
		Assert.True(s.IsInside(Pixel(0.25f, 0)));
		s.TouchScale = 1;
		// A quarter turn swaps the extents: the 0.2 half-width now lies along y, and along x only
		// the 0.1 half-height remains.
		s.SetRoll(Mathf.PI / 2);
		Assert.True(s.IsInside(Pixel(0, 0.15f)));
		Assert.False(s.IsInside(Pixel(0.15f, 0)));

		// the box's right half maps to the inner GUI's 0..aspect
		Assert.True(inner.IsInside(Pixel(0.625f, 0), 1, box));
		Assert.False(inner.IsInside(Pixel(0.5f, 0), 1, box));
		// Pixel(0.625, 0.125) lies 0.125 right of and above the box centre, half of its 0.25
		// half-size, giving 0.5 * 4/3 = 0.6667 and 0.5. Pixel(2, -2) lies far outside and comes
		// back held at the edges 4/3 and -1.
		Near(0.6667f, 0.5f, box.GetContainerCoords(Pixel(0.625f, 0.125f)));
		Near(1.3333f, -1, box.GetContainerCoords(Pixel(2, -2)));

		// With RespectFocus on, the two-argument IsInside refuses hits until the GUI has focus,
		// and it also refuses a sprite that is not a button.
		gui.RespectFocus = true;
		Assert.False(s.IsInside(Pixel(0, 0), 1));
		gui.Focus = true;
		Assert.True(s.IsInside(Pixel(0, 0), 1));
		s.IsButton = false;
		Assert.False(s.IsInside(Pixel(0, 0), 1));

		// Index 2 of Sprites is inner, so only inner reports being selected by the driver.
		gui.currentSelected = 2;
		Assert.True(inner.IsSelectedByDriver());
		Assert.False(s.IsSelectedByDriver());
	}

	[Fact]
	public void EnableCollapsesAndRestoresTrianglesAndShowsChildGuis()
	{
		GarnomexSprite a = Sprite("a", 0, 0, 0.1f, 0.1f);
		a.Link.LinkLeft = true;
		a.Link.Left = "b";
		GarnomexSprite b = Sprite("b", 0, 0, 0.1f, 0.1f);
		GarnomexSprite text = TextSprite("text", "hi");
		text.TextSettings.TextOnly = true;
		D_GarnomexGUI child = Gui(Sprite("c", 0, 0, 0.1f, 0.1f));
		GarnomexSprite holder = Sprite("holder", 0, 0, 0.1f, 0.1f);
		holder.ChildGUI = child;
		D_GarnomexGUI gui = Started(a, b, text, holder);
		// Each sprite owns six triangle indices. text is slot 2, and its indices 12..17 stay zero
		// because it is TextOnly.
		Assert.Equal(new int[6], new List<int>(MeshOf(gui).triangles).GetRange(12, 6));

		// Disabling zeroes slot 0 in the GUI buffer. Engine.Step pushes that to the mesh, and
		// enabling restores 2,1,0,1,2,3.
		a.SetEnable(false);
		Engine.Step(0);
		Assert.Equal(new int[6], new List<int>(MeshOf(gui).triangles).GetRange(0, 6));
		a.SetEnable(true);
		Engine.Step(0);
		Assert.Equal(new[] { 2, 1, 0, 1, 2, 3 }, new List<int>(MeshOf(gui).triangles).GetRange(0, 6));

		// a links its left side to b, so the linked call also disables b and zeroes b's first
		// index in gui.tris without a frame step. SetEnableButton sets IsButton on a but leaves b
		// disabled.
		a.SetEnableLinked(false);
		Assert.False(b.enable);
		Assert.Equal(0, gui.tris[6]);
		a.SetEnableButton(true);
		Assert.True(a.IsButton);
		Assert.False(b.enable);

		// The text's own game object follows SetEnable, while its triangle slot stays empty
		// because it is TextOnly.
		text.SetEnable(false);
		Assert.False(text.TextSettings.go.activeInHierarchy);
		text.SetEnable(true);
		Assert.True(text.TextSettings.go.activeInHierarchy);
		Assert.Equal(0, gui.tris[14]);

		// A holder's enable state switches its child GUI's game object on and off.
		holder.SetEnable(false);
		Assert.False(child.go.activeInHierarchy);
		holder.SetEnable(true);
		Assert.True(child.go.activeInHierarchy);
	}

	[Fact]
	public void TextIsWrappedLocalizedAndBoxed()
	{
		// Table "t", record "en", maps the tag "hi" to "Hello". The GUI picks the table and record
		// through TextTableName and TextTableRecord.
		GarnomexText.Tables["t"] = new Dictionary<string, Dictionary<string, string>> { { "en", new Dictionary<string, string> { { "hi", "Hello" } } } };
		GarnomexSprite mesh = TextSprite("mesh", "aaa bbb ccc");
		GarnomexSprite local = TextSprite("local", null);
		local.TextSettings.Localized = true;
		local.TextSettings.LocalizationTag = "hi";
		local.EnableAtBoot = false;
		GarnomexSprite file = TextSprite("file", null);
		file.TextSettings.FromFile = new TextAsset("from a file");
		GarnomexSprite box = TextSprite("box", "boxed");
		box.TextSettings.TextBox = box.TextSettings.LockWidth = true;
		D_GarnomexGUI gui = Gui(mesh, local, file, box);
		gui.TextTableName = "t";
		gui.TextTableRecord = "en";
		Engine.Step(0);

		Assert.NotNull(GarnomexFont.Kernings["Arial"]);
		// at characterSize 0.05, "aaa" is 0.083 wide and a space 0.014
		mesh.SetText("aaa bbb ccc", 0.15f);
		// "aaa bbb" is 0.083 + 0.014 + 0.083 = 0.18 wide, over 0.15, so each word gets its own
		// line. Under a WrapLenght of 0.2 it fits, and only " ccc" (0.277 in all) breaks. A length
		// of 0 gives no wrapping.
		Assert.Equal("aaa\nbbb\nccc", mesh.TextSettings.textMesh.text);
		mesh.TextSettings.WrapLenght = 0.2f;
		mesh.SetText("aaa bbb ccc");
		Assert.Equal("aaa bbb\nccc", mesh.TextSettings.textMesh.text);
		mesh.SetText("aaa bbb ccc", 0);
		Assert.Equal("aaa bbb ccc", mesh.TextSettings.textMesh.text);

		// local is disabled at boot, yet its text is already looked up. file takes its text from
		// the TextAsset.
		Assert.Equal("Hello", local.TextSettings.textMesh.text);
		Assert.False(local.TextSettings.go.activeInHierarchy);
		Assert.Equal("from a file", file.TextSettings.textMesh.text);

		CCText text = box.TextSettings.textBox;
		Assert.Equal("boxed", text.Text);
		// With LockWidth on, the wrap length 3 is divided by the box Size 2, giving a width of
		// 1.5. Unlocked, the width is the plain 3.
		text.Size = 2;
		box.SetText("x", 3);
		Assert.Equal(1.5f, text.Width);
		box.TextSettings.LockWidth = false;
		box.SetText("y", 3);
		Assert.Equal(3f, text.Width);
		Assert.Equal("y", text.Text);
		box.SetTextKern(1.5f);
		Assert.Equal(1.5f, text.KernMult);
	}

	[Fact]
	public void DrivenSpritesFollowTheirDriverAndTracker()
	{
		// The tracker supplies alpha 0.5, frame 1 and later an enable flag. The driver's transform
		// supplies position (0.3, 0.2), a 90 degree roll and scale 2 by 3.
		GameObject driver = new GameObject("driver");
		D_GUI_Tracker tracker = driver.AddComponent<D_GUI_Tracker>();
		tracker.Alpha = 0.5f;
		tracker.Frame = 1;
		driver.transform.localPosition = new Vector3(0.3f, 0.2f, 0);
		driver.transform.localRotation = Quaternion.Euler(0, 0, 90);
		driver.transform.localScale = new Vector3(2, 3, 1);
		GarnomexSprite s = Sprite("s", 0, 0, 0.1f, 0.1f);
		s.StoreInitialState = s.UseFrames = s.Driven = true;
		s.FrameSettings.FramesX = 2;
		SpriteDriven d = s.DrivenBy;
		d.Driver = driver.transform;
		d.Offset = new Vector2(0.1f, 0);
		d.Translation = d.Roll = d.Scale = d.Alpha = d.Frames = d.Enable = true;
		D_GarnomexGUI gui = Started(s);

		// Position is the driver's plus the unrotated offset 0.1. The sizes are the sprite's 0.1
		// times the driver's scale 2 and 3.
		Near(0.4f, 0.2f, s.Position);
		Near(Mathf.PI / 2, s.Roll);
		Near(0.2f, s.SizeX);
		Near(0.3f, s.SizeY);
		Assert.Equal(0.5f, gui.colors[0].a);
		Assert.Equal(1, s.FrameSettings.CurrentFrame);

		// The tracker's disable empties the sprite's triangles after one step. With the mask set
		// to X only, moving the driver to (0.5, 0.5) takes the sprite to 0.5 + 0.1 in x and keeps
		// y at 0.2.
		tracker.Enable = false;
		d.TranslationMask = SpriteDriven.TRANSLATION_MASK.X;
		driver.transform.localPosition = new Vector3(0.5f, 0.5f, 0);
		Engine.Step(0);
		Assert.False(s.enable);
		Assert.Equal(0, gui.tris[0]);
		Near(0.6f, 0.2f, s.Position);

		s.SetDrivenOffset(0.2f, 0.1f);
		Assert.Equal(new Vector2(0.2f, 0.1f), d.Offset);
	}

	[Fact]
	public void RollSpeedTurnsOnGameOrGuiTime()
	{
		GarnomexSprite game = Sprite("game", 0, 0, 0.1f, 0.1f);
		GarnomexSprite ui = Sprite("ui", 0, 0, 0.1f, 0.1f);
		// RollSpeed is in degrees a second: 90 over one second gives PI/2 radians.
		game.RollSpeed = ui.RollSpeed = 90;
		ui.GameTime = false;
		Started(game, ui);
		Engine.Step(1);
		Near(Mathf.PI / 2, game.Roll);
		// At time scale 0 the game-time sprite stops, while the one with GameTime off turns
		// another quarter to PI.
		Time.timeScale = 0;
		Engine.Step(1);
		Near(Mathf.PI / 2, game.Roll);
		Near(Mathf.PI, ui.Roll);
	}

	[Fact]
	public void ChildGuiViewportFollowsItsSprite()
	{
		D_GarnomexGUI child = Gui(Sprite("c", 0, 0, 0.1f, 0.1f));
		GarnomexSprite holder = Sprite("holder", 0.5f, 0, 0.4f, 0.3f);
		holder.ChildGUI = child;
		Started(holder);
		// The viewport rect is the holder's box over the screen: width 2 * 0.4 / (2 * 4/3) = 0.3,
		// height 2 * 0.3 / 2 = 0.3, x 0.5 + (0.5 - 0.4) / (8/3) = 0.5375, y 0.5 + (0 - 0.3) / 2 =
		// 0.35.
		Rect r = child.cam.rect;
		Near(0.5375f, r.x);
		Near(0.35f, r.y);
		Near(0.3f, r.width);
		Near(0.3f, r.height);

		// Once the child camera renders to a texture, moving the holder leaves its rect where it
		// was.
		child.cam.targetTexture = new RenderTexture();
		holder.SetPosition(0, 0);
		Engine.Step(0);
		Near(0.5375f, child.cam.rect.x);
	}
}
