// Plays the Unity engine's part with the stand-in in stubs/: builds what a scene would hold, runs
// a few frames and prints what came out.
using System;
using System.Collections.Generic;
using UnityEngine;
using Garnomex;
using TextBox;

class Program
{
	/// <summary>
	/// Controller name to the labels its state handlers logged, in call order; each list is made in
	/// Controller before its object exists, and the lambdas there append to it.
	/// </summary>
	static readonly Dictionary<string, List<string>> handled = new Dictionary<string, List<string>>();

	static void Main()
	{
		// Runs before the first Engine.Step because D_GarnomexGUI.Start copies Screen.width and
		// height into resolution; the GUI below is authored at 1024x768, so it starts out of step
		// with this 1280x720 screen.
		Screen.SetResolution(1280, 720, false);

		// A GUI authored at 1024x768, with its own camera and a child GUI in a window.
		D_GarnomexGUI window = MakeGUI("Window", Sprite("icon", 0, 0, 0.5f, 0.5f));
		D_GarnomexGUI gui = MakeGUI("GUI",
			Sprite("button", -0.5f, 0.5f, 0.2f, 0.1f),
			Sprite("tab", 0, 0, 0.1f, 0.1f),
			Sprite("anim", 0.5f, -0.5f, 0.1f, 0.1f),
			Sprite("label", -0.8f, 0, 0.1f, 0.1f),
			Sprite("box", 0.8f, 0, 0.1f, 0.1f),
			Sprite("greeting", 0, -0.8f, 0.1f, 0.1f),
			Sprite("follower", 0, 0, 0.05f, 0.05f),
			Sprite("window", 0.5f, 0.5f, 0.3f, 0.2f));
		gui.oldResolution = new Vector2(1024, 768);
		gui.AdaptXPositions = true;
		gui.TextTableName = "menu";
		gui.TextTableRecord = "en";
		GarnomexText.Tables["menu"] = new Dictionary<string, Dictionary<string, string>> {
			{ "en", new Dictionary<string, string> { { "hello", "Hello there" } } } };
		// Indices follow MakeGUI's arguments (0 button, 1 tab, 2 anim, 3 label, 4 box, 5 greeting,
		// 6 follower, 7 window); Start gives each sprite the same number as its reference, so in
		// the mesh sprite i owns vertices i*4 to i*4+3.
		GarnomexSprite[] s = gui.Sprites;

		// button: two states, a layout link to tab, a spin
		s[0].IsButton = true;
		s[0].StoreInitialState = true;
		s[0].StatesNum = 2;
		s[0].States = new SpriteState[] { new SpriteState(), new SpriteState() };
		// State 0 copies the sprite's current position, size and UVs, so the later LerpToState(0)
		// brings back the authored look after SetState(1) has moved it.
		s[0].States[0].Position = s[0].Position;
		s[0].States[0].SizeX = s[0].SizeX;
		s[0].States[0].SizeY = s[0].SizeY;
		s[0].States[0].UVCoords = s[0].UVCoords;
		s[0].States[0].IsButton = s[0].States[1].IsButton = true;
		s[0].States[1].Position = new Vector3(-0.4f, 0.6f, 0);
		s[0].States[1].SizeX = 0.3f;
		s[0].States[1].SizeY = 0.15f;
		s[0].States[1].color = new Color(1, 0, 0, 1);
		s[0].States[1].UVCoords = new Rect(0, 1, 0.5f, 0.5f);
		s[0].Link.LinkLeft = true;
		// Names the tab sprite; Init turns the name into an index, which is 1 here.
		s[0].Link.Left = "tab";
		s[0].RollSpeed = 90;
		// anim: a 4x2 sheet at 10 frames a second
		s[2].UseFrames = true;
		s[2].UVCoords = new Rect(0, 1, 1, 0);
		s[2].FrameSettings.FramesX = 4;
		s[2].FrameSettings.FramesY = 2;
		s[2].FrameSettings.FrameRate = 10;
		// texts: a text mesh read from a file, a text box, a localized one hidden at boot
		s[3].UseText = true;
		s[3].TextSettings.font = new Font("Arial");
		s[3].TextSettings.FromFile = new TextAsset("a text mesh wrapped at the font's widths");
		s[3].TextSettings.WrapLenght = 0.4f;
		s[4].UseText = true;
		s[4].TextSettings.TextBox = true;
		s[4].TextSettings.CCfont = new CCFont();
		s[4].TextSettings.Text = "a text box";
		s[4].TextSettings.LockWidth = true;
		s[4].TextSettings.WrapLenght = 2;
		s[5].UseText = true;
		s[5].TextSettings.TextOnly = true;
		s[5].TextSettings.font = new Font("Arial");
		s[5].TextSettings.Localized = true;
		s[5].TextSettings.LocalizationTag = "hello";
		// Init applies SetEnable(EnableAtBoot), so the greeting starts collapsed and shows only
		// after the SetEnable(true) call that follows the first frame.
		s[5].EnableAtBoot = false;
		// follower: driven by a transform and its tracker
		GameObject driver = new GameObject("Driver");
		driver.AddComponent<D_GUI_Tracker>().Frame = 1;
		driver.transform.localPosition = new Vector3(0.3f, 0.2f, 0);
		// An eighth of a turn about Z, given in degrees.
		driver.transform.localRotation = Quaternion.Euler(0, 0, 45);
		s[6].Driven = true;
		s[6].DrivenBy.Driver = driver.transform;
		s[6].DrivenBy.Translation = true;
		s[6].DrivenBy.Roll = true;
		s[6].DrivenBy.Alpha = true;
		s[6].DrivenBy.Offset = new Vector2(0.1f, 0);
		s[7].ChildGUI = window;

		// a path whose fourth node is missing
		D_Path path = new GameObject("Path").AddComponent<D_Path>();
		path.Nodes = new Transform[] { Node(0, 0, 0), Node(5, 0, 0), Node(5, 0, 5), null, Node(0, 0, 5) };

		// a state controller of each kind, each with a machine of two states
		Controller<State_Controller>("C");
		Controller<State_Controller_F>("F");
		Controller<State_Controller_L>("L");
		Controller<State_Controller_LF>("LF");

		// The first step runs Start on every behaviour before any Update, so the GUI builds its
		// arrays and hands them to the mesh before Print reads it, since Start ends by calling
		// LateUpdate.
		Engine.Step(0.1f);
		Print("GUI at start (1280x720)", gui);

		s[0].SetState(1);
		// This tween runs on GUI time and the button's on game time; Time.timeScale stays 1 here,
		// so both clocks advance 0.1 s a step.
		s[2].LerpPosition(s[1], 0.2f, AnimationCurve.Linear(0, 0, 1, 1), TimeSlices.GUI_TIME);
		s[0].LerpToState(0, 0.2f, AnimationCurve.Linear(0, 0, 1, 1), TimeSlices.TIME, SpriteState.StateConfigs.POSITION_SIZE_ROLL_COLOR);
		s[5].SetEnable(true);
		driver.GetComponent<D_GUI_Tracker>().Alpha = 0.5f;
		for (int i = 0; i < 3; i++)
			Engine.Step(0.1f);
		Print("after SetState(1), a tween and three frames", gui);
		Console.WriteLine("child GUI viewport: " + window.cam.rect);
		Console.WriteLine("button hit at its centre: " + s[0].IsInside(s[0].GetPixelPosition()));

		Console.WriteLine("\ntexts:");
		Console.WriteLine("  label: " + s[3].TextSettings.textMesh.text.Replace("\n", " | "));
		Console.WriteLine("  box: " + s[4].TextSettings.textBox.Text + " (size " + s[4].TextSettings.textBox.Size + ", width " + s[4].TextSettings.textBox.Width + ")");
		Console.WriteLine("  greeting: " + s[5].TextSettings.textMesh.text + " (shown " + s[5].TextSettings.go.activeInHierarchy + ")");

		Console.WriteLine("\npath gizmos:");
		// Gizmos only records calls here, so the lines and icons printed next are exactly what
		// OnDrawGizmos asked for.
		Engine.DrawGizmos();
		foreach (var line in Gizmos.Lines)
			Console.WriteLine("  line " + line.from + " -> " + line.to);
		foreach (var icon in Gizmos.Icons)
			Console.WriteLine("  icon " + icon.name + " at " + icon.center);
		Console.WriteLine("  path active after Awake: " + path.gameObject.activeInHierarchy);

		Console.WriteLine("\nstate handlers called, by controller:");
		foreach (var h in handled)
			Console.WriteLine("  " + h.Key + ": " + string.Join(", ", h.Value));

		Console.WriteLine("\nencodings:");
		byte b = DataTypes.FloatToByte(5, 0, 10);
		Console.WriteLine("  FloatToByte(5, 0..10) = " + b + ", back: " + DataTypes.ByteToFloat(b, 0, 10));
		string ints = IntArray.ToString(new int[] { 10, 255, -1 });
		Console.WriteLine("  IntArray: " + ints + " -> " + string.Join(", ", IntArray.FromString(ints)));
		string floats = FloatArray.ToString(new float[] { 0.5f, -2.25f });
		Console.WriteLine("  FloatArray: " + floats + " -> " + string.Join(", ", FloatArray.FromString(floats)));
	}

	static D_GarnomexGUI MakeGUI(string name, params GarnomexSprite[] sprites)
	{
		GameObject go = new GameObject(name);
		// The camera must exist before D_GarnomexGUI is added, since its Awake stores the camera
		// in cam; size 1 gives the view its -1..1 height.
		go.AddComponent<Camera>().orthographicSize = 1;
		D_GarnomexGUI gui = go.AddComponent<D_GarnomexGUI>();
		// Set after Awake but before the first Engine.Step, because Start sizes the vertex, uv,
		// colour and triangle arrays from Sprites.Length.
		gui.Sprites = sprites;
		return gui;
	}

	static GarnomexSprite Sprite(string name, float x, float y, float sizeX, float sizeY)
	{
		GarnomexSprite s = new GarnomexSprite();
		s.name = name;
		s.Position = new Vector3(x, y, 0);
		s.SizeX = sizeX;
		s.SizeY = sizeY;
		s.UVCoords = new Rect(0, 1, 1, 0);
		return s;
	}

	static Transform Node(float x, float y, float z)
	{
		Transform t = new GameObject("Node").transform;
		t.localPosition = new Vector3(x, y, z);
		return t;
	}

	// Idle asks for Run on its first tick; each handler says what it is and who called it.
	static void Controller<T>(string name) where T : State_Controller, new()
	{
		StateMachine sm = new StateMachine();
		// Six slots cover SM_STATE_EVENT's largest value, 5; index 3 has no event and stays null,
		// which State_Controller.Call skips.
		StateMachine.Caller[] idle = new StateMachine.Caller[6];
		StateMachine.Caller[] run = new StateMachine.Caller[6];
		foreach (SM_STATE_EVENT e in Enum.GetValues(typeof(SM_STATE_EVENT)))
		{
			SM_STATE_EVENT slot = e;
			// Every event other than enter and exit is a tick: update, fixed update and late
			// update.
			bool tick = slot != SM_STATE_EVENT.STATE_ENTER && slot != SM_STATE_EVENT.STATE_EXIT;
			// State_Controller.Call sets sm.sc to the calling controller just before a handler
			// runs, so the key is that controller's object name. For the plain State_Controller,
			// the first Update installs Idle and logs Idle STATE_ENTER. Its update tick then logs
			// Idle STATE_UPDATE and asks for Run. The next Update logs Idle STATE_EXIT, Run
			// STATE_ENTER and Run STATE_UPDATE.
			idle[(int)slot] = () => { handled[sm.sc.name].Add("Idle " + slot); if (tick) sm.next_events = run; };
			run[(int)slot] = () => handled[sm.sc.name].Add("Run " + slot);
		}
		// A pending change, so the first processed tick installs Idle and calls its enter handler.
		sm.next_events = idle;
		handled[name] = new List<string>();
		// Until this assignment, State_Controller.Update returns early.
		new GameObject(name).AddComponent<T>().State_Machine = sm;
	}

	static void Print(string title, D_GarnomexGUI gui)
	{
		Mesh mesh = gui.GetComponent<MeshFilter>().mesh;
		Vector3[] v = mesh.vertices;
		Vector2[] uv = mesh.uv;
		Color[] c = mesh.colors;
		int[] t = mesh.triangles;
		Console.WriteLine("\n" + title + ":");
		for (int i = 0; i < gui.Sprites.Length; i++)
		{
			// Four vertices per sprite: the window sprite, i = 7, reads vertices 28 to 31 and
			// triangle indices 42 to 47.
			int j = i << 2;
			// Only uv[j] and uv[j + 3] are printed, the first and last corners of the sprite's
			// quad.
			Console.WriteLine("  " + gui.Sprites[i].name + ": verts " + v[j] + v[j + 1] + v[j + 2] + v[j + 3]
				+ " uv " + uv[j] + uv[j + 3] + " color " + c[j] + " tris " + string.Join(",", new ArraySegment<int>(t, i * 6, 6)));
		}
	}
}
