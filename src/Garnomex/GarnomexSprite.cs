/*
 * Represents one quad of a sprite batch owned by a D_GarnomexGUI. The sprite keeps its own
 * position, half-size, roll, anchor, UV rectangle and color, and writes them into the gui's shared
 * verts, uvs, colors and tris arrays at slots derived from its reference index, raising the gui's
 * modified_* flags so the batch is rebuilt. Init has to run before the setters that read FrameUV
 * or link indices: it rescales for the current aspect ratio, builds frame UVs, creates any text
 * object and resolves layout links into indices into gui.Sprites. Update then runs each frame to
 * follow a driver transform, advance roll and frame animation, place a child GUI camera and apply
 * layout links. States, tweens and scaling all funnel through SetPosition, SetSize, SetRoll,
 * SetColor and SetFrame, and moving or resizing a sprite repositions its linked neighbours.
 */
using UnityEngine;
using System;


namespace Garnomex{
[System.Serializable]
public class GarnomexSprite {
		
		// initialization
		public bool StoreInitialState;
		public bool AddToSpriteDictionary;
		
		// state system
		[HideInInspector]
		public int StatesNum;
		/// <summary>
		/// Index into States of the applied state; SetState skips the call when asked for this same
		/// index.
		/// </summary>
		[HideInInspector]
		public int CurrentState;
		/// <summary>
		/// Alternative looks for the sprite: SetState copies one in, LerpToState tweens toward one,
		/// and Init rescales them together with the sprite for the current aspect.
		/// </summary>
		[HideInInspector]
		public SpriteState[] States = new SpriteState[0];
		
		
		// flags
		public bool IsButton;
		/// <summary>
		/// When Init adapts to a new aspect, both axes of the size are scaled by the aspect change
		/// and the width-to-height ratio is kept.
		/// </summary>
		public bool LockXSize;
		/// <summary>
		/// With Driven set, Init scales the x of the driver offset by the aspect change; under
		/// LockXSize, each state's offset x is scaled the same way.
		/// </summary>
		public bool AdaptXOffset;
		/// <summary>
		/// With Driven and LockXSize set, Init scales the y of the driver offset and of each
		/// state's offset by the aspect change.
		/// </summary>
		public bool LockYOffset;
		
		/// <summary>
		/// Position units run from -aspect at the left edge to aspect at the right, and from -1 at
		/// the bottom to 1 at the top; Init zeroes z.
		/// </summary>
		public Vector3 Position;
		/// <summary>
		/// Half-extent: the quad is 2 * SizeX wide in Position units.
		/// </summary>
		public float SizeX;
		public float SizeY;
		/// <summary>
		/// Radians; SetRoll keeps the value within plus or minus 2π.
		/// </summary>
		[HideInInspector]
		public float Roll;
		/// <summary>
		/// Degrees per second, applied in Update only while the sprite is enabled.
		/// </summary>
		public float RollSpeed;
		/// <summary>
		/// Holds two UV corners, not a position and a size: x and y are the left U and upper V,
		/// width and height are the right U and lower V.
		/// </summary>
		public Rect UVCoords;
		
		//animation frames, tile must be the same size
		public bool UseFrames;
		/// <summary>
		/// Sheet layout, frame rate and current frame for tile animation; Init derives maxframes
		/// and FrameUV from these values.
		/// </summary>
		public SpriteFrames FrameSettings = new SpriteFrames();
		
		
		// text
		public bool UseText;
		public SpriteText TextSettings = new SpriteText();
		
		// driver
		public bool Driven;
		/// <summary>
		/// Driver transform, offset, and the switches that decide which driver properties Update
		/// copies.
		/// </summary>
		public SpriteDriven DrivenBy = new SpriteDriven();
		
		// a child GUI
		public D_GarnomexGUI ChildGUI;
		
		// Link for Layout (Layout)
		public SpriteLink Link = new SpriteLink();
		
		// Navigation (Navigation)
		public SpriteNavigation Navigation;
		
		
		
		// runtime
		[NonSerialized]
		public bool touchedOn;
		
		//------------------------------------//
		
		// Editor Stuff
		
		[HideInInspector]
		public bool GUIfolder;
		[HideInInspector]
		public bool STATEfolder;
		[HideInInspector]
		public bool UVfolder;
		[HideInInspector]
		public bool Linkfolder;
		[HideInInspector]
		public bool Driverfolder;
		[HideInInspector]
		public bool Transfolder;
		[HideInInspector]
		public bool ShowHandles;
		[HideInInspector]
		public bool AutoLoadState;
		
		
		//------------------------------------//
		
		/* === hidden === */
		
		[NonSerialized]
		public int touchID;
		[NonSerialized]
		public bool clicked;
		
		// reference from 0 to n
		internal int reference;
		
		public string name = "sprite";
		/// <summary>
		/// Current visibility; change it through SetEnable so the triangles and the text object
		/// follow.
		/// </summary>
		public bool enable = true;
		/// <summary>
		/// Visibility applied by Init on its first step.
		/// </summary>
		public bool EnableAtBoot = true;
		
		// color
		public Color color = Color.white;
		
		// adaptive sizing
		[HideInInspector]
		public D_GarnomexGUI gui;
		
		
		// anchor
		
		[HideInInspector]
		public Vector2 Anchor = Vector2.zero;
		
		
		// touch scale multiplier
		public float TouchScale = 1f;


		
		// pixel coordinates
		[NonSerialized]
		public Vector2 PixelPos;
		[NonSerialized]
		public Vector2 PixelSize;
		
		
		// Frame support vars
		
		[NonSerialized]
		public Vector2 V2pos;
		[NonSerialized]
		public float frameWidth;
		[NonSerialized]
		public float frameHeight;
		[NonSerialized]
		public float frameOffsetX;
		[NonSerialized]
		public float frameOffsetY;
		[NonSerialized]
		public float curFrameX;
		[NonSerialized]
		public float curFrameY;
		
		// Initial State
		[HideInInspector]
		public SpriteState  InitialState = new SpriteState();
		
		
		/// <summary>
		/// Last state applied by SetState.
		/// </summary>
		[HideInInspector]
		public SpriteState ss;
		
		
		/// <summary>
		/// Per-frame UV rectangles built in Init, with the same corner layout as UVCoords.
		/// </summary>
		[NonSerialized]
		public Rect[] FrameUV;
		
		
		// internal variables for reducing gc alloc
		int i;
		/// <summary>
		/// Scratch values shared by the methods to avoid allocations. Any method may overwrite
		/// them, so they carry nothing from one public call to the next.
		/// </summary>
		int j;
		int k;
		float x;
		float y;
		float cos;
		float sin;
		Rect rect;
		Vector2 v2;
		Vector3 v3;
		
		// internal variables for lerping
		Vector3 fromPosition;
		/// <summary>
		/// Tween endpoints shared by LerpPosition and LerpToState; the tween callbacks read them on
		/// every tick.
		/// </summary>
		Vector3 toPosition;
		Color col;
		Color fromColor;
		Color toColor;
		float fromRoll;
		float toRoll;
		float fromSizeX;
		float toSizeX;
		float fromSizeY;
		float toSizeY;
		/// <summary>
		/// Per-property switches set by LerpToState, so values that do not change are not rewritten
		/// on every tick.
		/// </summary>
		bool lerpPosition;
		bool lerpSize;
		bool lerpRoll;
		bool lerpColor;

		/// <summary>
		/// True uses Unity's Time.deltaTime for roll and frame animation; false uses
		/// GarnomexTime.GUIdeltaTime.
		/// </summary>
		public bool GameTime = true;
		
		/// <summary>
		/// Needs gui to be set, since nearly every block reads it. The steps run in this order:
		/// boot enable, aspect adaptation, driver lookup, frame table, text object creation,
		/// initial state snapshot and link resolution. Because the snapshot comes after the
		/// adaptation and text setup, it records the adapted sizes and the text size.
		/// </summary>
		public 	void Init () {
			
			// initialize enable at boot specified in the editor
			SetEnable(EnableAtBoot);
			
			touchedOn = false;
			
			// set Position.z
			Position.z = 0;
			
		#region adaptive sizing
			// Horizontal positions are rescaled by the new aspect over the old one. For a layout
			// made at 4:3 (1.333) and run at 16:9 (1.778), Position.x 1.0 becomes 1.0 / 1.333 *
			// 1.778 = 1.333, so the sprite keeps its fraction of the half-width. Every state's
			// Position.x gets the same factor, so SetState lands in matching places.
			if(gui.AdaptXPositions) {
				Position.x /= (gui.oldResolution.x / gui.oldResolution.y);
				Position.x *= (gui.resolution.x / gui.resolution.y);
				
				foreach(SpriteState s in States) {
					s.Position.x /= (gui.oldResolution.x / gui.oldResolution.y);
					s.Position.x *= (gui.resolution.x / gui.resolution.y);
				}
			}
			
			// The driven offset is converted with the same factor only when AdaptXOffset is set;
			// its y is handled further down, and only under LockXSize with LockYOffset.
			if(Driven && AdaptXOffset) {
				DrivenBy.Offset.x /= (gui.oldResolution.x / gui.oldResolution.y);
				DrivenBy.Offset.x *= (gui.resolution.x / gui.resolution.y);
			}
			
			
	
			#region sliced sizing def
			// SizeY is scaled by the aspect factor and SizeX is rebuilt from the saved ratio, so
			// the quad grows uniformly. Going from 4:3 to 16:9, SizeX 0.2 and SizeY 0.1 become
			// SizeY 0.133 and SizeX 0.267.
			if(LockXSize) {
				// get current ratio
				float ratio = SizeX / SizeY;
				
				
				
				// resize Y
				SizeY /= (gui.oldResolution.x / gui.oldResolution.y);
				SizeY *= (gui.resolution.x / gui.resolution.y);
				
				
				if(Driven && LockYOffset) {
					DrivenBy.Offset.y /= (gui.oldResolution.x / gui.oldResolution.y);
					DrivenBy.Offset.y *= (gui.resolution.x / gui.resolution.y);
				}
				
				
				// then X
				SizeX = SizeY * ratio;
				
				// do same thing with states
				foreach(SpriteState s in States) {
					// Each state keeps its own ratio; the shared ratio local is simply reused for
					// each state.
					ratio = s.SizeX / s.SizeY;
					
					s.SizeY /= (gui.oldResolution.x / gui.oldResolution.y);
					s.SizeY *= (gui.resolution.x / gui.resolution.y);
					s.SizeX = s.SizeY * ratio;	
					
				
					if(Driven && AdaptXOffset) {
						s.Offset.x /= (gui.oldResolution.x / gui.oldResolution.y);
						s.Offset.x *= (gui.resolution.x / gui.resolution.y);
					}
					
					if(Driven && LockYOffset) {
						s.Offset.y /= (gui.oldResolution.x / gui.oldResolution.y);
						s.Offset.y *= (gui.resolution.x / gui.resolution.y);
					}
				}
				
				// Text is scaled by the same aspect factor, which is 1.333 in the 4:3 to 16:9
				// case. A text box scales its Size and, with LockWidth, its wrap length; a
				// TextMesh scales its characterSize. Every state's TextSize gets the same factor.
				if(UseText) {
					float newRatio = ((gui.resolution.x / gui.resolution.y) / (gui.oldResolution.x / gui.oldResolution.y));
					
					if(TextSettings.TextBox) {
						TextSettings.textBox.Size *= newRatio;
						
				
						if(TextSettings.LockWidth) {
							TextSettings.WrapLenght *= newRatio;
						}
						
					} else {
						TextSettings.textMesh.characterSize *= newRatio;
					}
					
					foreach(SpriteState s in States) {
						s.TextSize *= newRatio;
					}

				}
			}
			#endregion
		#endregion
			
			
			
		#region driven init
			// A driven sprite needs DrivenBy.Driver; the tracker component found on it supplies
			// Alpha, Frame and Enable in Update. A missing driver is only logged, and Driven stays
			// set.
			if(Driven) {
				if(DrivenBy.Driver == null) {
					Debug.LogError("Attenzione! Lo Sprite " + name + " è DRIVEN ma il suo DRIVER non è valido!");
				} else {
					DrivenBy.Tracker = DrivenBy.Driver.GetComponent<D_GUI_Tracker>();
				}
			}
		#endregion
			
			
		#region animation frames init
			// Builds FrameUV, one UV rectangle per tile of a FramesX by FramesY sheet laid inside
			// UVCoords, read row by row from the top. FrameUV is allocated only when it is null,
			// so an existing array is reused at its current length.
			if(UseFrames) {
				// now calculate the max frames
				FrameSettings.maxframes = FrameSettings.FramesX * FrameSettings.FramesY;

				if(FrameUV == null) {
					FrameUV = new Rect[FrameSettings.maxframes];
				}
				
				if(FrameSettings.StartAtFrameZero) {
					FrameSettings.CurrentFrame = 0;
					FrameSettings.floatFrame = 0;
				} else {
					// Without StartAtFrameZero, the serialized frame is wrapped into range: frame
					// 9 on a 4x2 sheet becomes frame 1.
					FrameSettings.CurrentFrame = FrameSettings.CurrentFrame % FrameSettings.maxframes;
					FrameSettings.floatFrame = FrameSettings.CurrentFrame;
				}
				
				// UVCoords.width and .height are the far corner, so each span is a difference, and
				// V runs downward from UVCoords.y to UVCoords.height. With x 0, width 1, y 1,
				// height 0 and a 4x2 sheet, each tile is 0.25 by 0.5. For FramesY of 1 or less,
				// the full V span is used.
				frameWidth  = (UVCoords.width - UVCoords.x)  / FrameSettings.FramesX;
				frameHeight = FrameSettings.FramesY>1 ? (UVCoords.y - UVCoords.height)  / FrameSettings.FramesY : UVCoords.y - UVCoords.height;
				
				// now generate a temp array
				for(i=0; i<FrameSettings.maxframes; i++) {
					// Tile i sits at column i % FramesX and row i / FramesX (integer division). On
					// the 4x2 example, frame 5 is column 1, row 1, giving x 0.25, width (right
					// edge) 0.5, y 0.5 and height (lower edge) 0.
					curFrameX = i % FrameSettings.FramesX;
					curFrameY = i / FrameSettings.FramesX;
					frameOffsetX  = curFrameX * frameWidth;
					frameOffsetY = curFrameY * frameHeight;
				
					FrameUV[i].x      = UVCoords.x + frameOffsetX;
					FrameUV[i].height = UVCoords.y - frameOffsetY - frameHeight;
					
					FrameUV[i].width  = FrameUV[i].x + frameWidth;
					FrameUV[i].y   	  = UVCoords.y - frameOffsetY;
					
				}
			}
		#endregion

			
			// TEXT INIT
			if(UseText && TextSettings.go == null) {
				// The text object is built only when none exists yet, as a child of the gui
				// transform placed at Position. A sprite whose text object already exists goes
				// straight to the construct step below.
				TextSettings.go = new GameObject(name + "_Text");
				TextSettings._transform = TextSettings.go.transform;
				TextSettings._transform.parent = gui.transform;
				TextSettings._transform.localPosition = Position;
				
				
				
				// A text box gets a CCText with the configured font and, when CanSetColor is set,
				// the sprite color. Otherwise the object gets a TextMesh with a MeshRenderer and a
				// starting characterSize of 0.05.
				if(TextSettings.TextBox) {
					TextSettings.go.AddComponent<TextBox.CCText>();
					TextSettings.textBox = TextSettings.go.GetComponent<TextBox.CCText>();
					TextSettings.textBox.Font = TextSettings.CCfont;
					
					#region text coloring
					//check that color is not null
					if(TextSettings.CanSetColor) {
						TextSettings.textBox.Color = this.color;
					}
					#endregion
					TextSettings.textBox.UpdateText();
				} else {
					TextSettings.go.AddComponent<TextMesh>();
					TextSettings.go.AddComponent<MeshRenderer>();
					TextSettings.textMesh = TextSettings.go.GetComponent<TextMesh>();
					TextSettings.textMesh.characterSize = 0.05f;
					TextSettings.textMesh.font = TextSettings.font;
				}
				
				
				// Reads the MeshRenderer from the text object and gives it FontMaterial, with
				// shadow casting and receiving turned off.
				TextSettings._renderer = TextSettings.go.GetComponent<MeshRenderer>();
				TextSettings._renderer.material = TextSettings.FontMaterial;
				TextSettings._renderer.castShadows = false;
				TextSettings._renderer.receiveShadows = false;
				
				// File reading
				if(!TextSettings.TextBox) {
					// A TextMesh takes its text from the FromFile asset when one is set, otherwise
					// from Text.
					if(TextSettings.FromFile != null) {
						TextSettings.textMesh.text = TextSettings.FromFile.text;
					} else {
						TextSettings.textMesh.text = TextSettings.Text;
					}
				}
				
				
			}
			
			
			// TEXT CONSTRUCT
			if(UseText) {
				
				// Localized text is looked up in GarnomexText.Tables by the gui's table name and
				// record and this sprite's tag, and it replaces Text. FromFile still takes
				// precedence below when it is assigned.
				if(TextSettings.Localized) {
					TextSettings.Text = GarnomexText.Tables[gui.TextTableName][gui.TextTableRecord][TextSettings.LocalizationTag];	
				}
				
				// Components are fetched again, so this step also works for a text object that
				// existed before Init.
				TextSettings._transform = TextSettings.go.transform;
				TextSettings._transform.parent = gui.transform;
				TextSettings._transform.localPosition = Position;
				
				if(TextSettings.TextBox) {
					TextSettings.textBox = TextSettings.go.GetComponent<TextBox.CCText>();
				} else {
					TextSettings.textMesh = TextSettings.go.GetComponent<TextMesh>();
				}
				
				
				TextSettings._renderer = TextSettings.go.GetComponent<MeshRenderer>();
				TextSettings._renderer.material = TextSettings.FontMaterial;
				
				// File reading
				if(TextSettings.FromFile != null) {
					// SetText applies WrapLenght, either as word wrapping or as the box width.
					SetText(TextSettings.FromFile.text, TextSettings.WrapLenght);
				} else {
					SetText(TextSettings.Text, TextSettings.WrapLenght);
				}
				
				SetEnable(EnableAtBoot);
				// force update
				
				//check for kerning
				if(TextSettings.TextBox) {
					// The box is activated so that UpdateText can run; it is set to its real
					// visibility below.
					TextSettings.go.SetActive(true);
	
					TextSettings.textBox.UpdateText();
				} else {
					// if kernings are not loaded, load them
					if(GarnomexFont.Kernings[TextSettings.textMesh.font.name] == null) {
						// Kerning data is loaded per font name the first time a TextMesh needs it.
						GarnomexFont.ReadFontKerning(TextSettings.textMesh.font.name);
					}
				}
				
				// Final text visibility follows enable, which the boot SetEnable call set from
				// EnableAtBoot.
				TextSettings.go.SetActive(enable);
				
				
			}
			
		#region store initial state
			// The snapshot is taken after aspect adaptation and text setup, so ResetState and the
			// scaling methods see the adapted values.
			if(StoreInitialState) {
				storeInitialState(this);
			}
			
		#endregion
			
		#region layout linking init
			// Each enabled link is resolved once through gui.GetSpriteIndex into an index into
			// gui.Sprites; the layout code later reads gui.Sprites at these indices.
			if(Link.LinkLeft) {
				Link.left = gui.GetSpriteIndex(Link.Left);
			}
			
			if(Link.LinkRight) {
				Link.right = gui.GetSpriteIndex(Link.Right);
			}
			
			if(Link.LinkTop) {
				Link.top = gui.GetSpriteIndex(Link.Top);
			}
			
			if(Link.LinkBottom) {
				Link.bottom = gui.GetSpriteIndex(Link.Bottom);
			}
			
			if(Link.LinkTouchArea) {
				Link.touchArea = gui.GetSpriteIndex(Link.TouchArea);	
			}
			
			if(Link.LinkWidthTo) {
				Link.widthTo = gui.GetSpriteIndex(Link.WidthTo);
			}
			
			if(Link.LinkHeightTo) {
				Link.heightTo = gui.GetSpriteIndex(Link.HeightTo);
			}
			
			if(Link.LinkX) {
				Link.x = gui.GetSpriteIndex(Link.X);
			}
			
			if(Link.LinkY) {
				Link.y = gui.GetSpriteIndex(Link.Y);
			}
			
		#endregion
		}
		
		/// <summary>
		/// Copies the sprite's live values into s.InitialState, the base for ResetState and, when
		/// there are no states, for the scaling methods. UVSizeU and UVSizeV are spans taken from
		/// the UV corner pair, so x 0.25 and width 0.5 give 0.25. StartState is recorded only when
		/// the sprite has states.
		/// </summary>
		internal void storeInitialState(GarnomexSprite s) {
			s.InitialState.Position.x = s.Position.x;
			s.InitialState.Position.y = s.Position.y;
			s.InitialState.SizeX = s.SizeX;
			s.InitialState.SizeY = s.SizeY;
			s.InitialState.color = s.color;
			s.InitialState.Roll = s.Roll;
			s.InitialState.RollSpeed = s.RollSpeed;
			s.InitialState.UVCoords = s.UVCoords;
			s.InitialState.UVSizeU = s.UVCoords.width - UVCoords.x;
			s.InitialState.UVSizeV = s.UVCoords.height - UVCoords.y;
			s.InitialState.CurrentFrame = FrameSettings.CurrentFrame;
			s.InitialState.IsButton = s.IsButton;
			s.InitialState.UseText = s.UseText;
			
			if(UseText) {
				InitialState.Text = TextSettings.Text;
				InitialState.TextOnly = TextSettings.TextOnly;
				if(TextSettings.TextBox) {
					InitialState.TextSize = TextSettings.textBox.Size;
				} else {
					InitialState.TextSize = TextSettings.textMesh.characterSize;
				}
			}
			
			if(s.StatesNum > 0) {
				s.InitialState.StartState = s.CurrentState;
			}
		}
		
		
		/// <summary>
		/// Enabling also makes the sprite hit-testable, and disabling makes IsInside reject it.
		/// </summary>
		public void SetEnableButton(bool e) {
			SetEnable(e);
			IsButton = e;
		}
		

		/// <summary>
		/// Writes the UV rectangle of tile f into the sprite's four uv slots at reference * 4 and
		/// flags the uv buffer. CurrentFrame is updated before the maxframes check, and a request
		/// equal to the current frame returns early, so asking again for the current frame writes
		/// nothing.
		/// </summary>
		public void SetFrame(int f) {
			if(!UseFrames || f == FrameSettings.CurrentFrame) {
				return;
			}
			
			FrameSettings.CurrentFrame = f;
			
			// sanity check
			if(FrameSettings.maxframes == 0) {
				return;
			}
			
			// Frames wrap around, so 9 on an 8-tile sheet shows tile 1.
			f = f % FrameSettings.maxframes;

			j = reference << 2;
			
			// The slot order matches WriteVerts (bottom-left, bottom-right, top-left, top-right),
			// with the rectangle's height as the lower V and y as the upper V.
			gui.uvs[j].x 	  = FrameUV[f].x;
			gui.uvs[j].y 	  = FrameUV[f].height;
			gui.uvs[j + 1].x  = FrameUV[f].width;
			gui.uvs[j + 1].y  = FrameUV[f].height;
			gui.uvs[j + 2].x  = FrameUV[f].x;
			gui.uvs[j + 2].y  = FrameUV[f].y;
			gui.uvs[j + 3].x  = FrameUV[f].width;
			gui.uvs[j + 3].y  = FrameUV[f].y;

			
			gui.modified_uv = true;
			
		}
		
		
		
		/// <summary>
		/// Stretches the sprite from its position toward a pixel point. Position units span 2 *
		/// aspect across the screen width, so a half-width of aspect * distance / Screen.width
		/// makes the full width equal the pixel distance; with Anchor.x -1, the quad starts at
		/// Position. The roll negates y because pixel y grows downward: a target 100 px right and
		/// 100 px up gives atan2(100, 100) = pi/4.
		/// </summary>
		public void DrawLine(Vector2 dest) {
			
			v2 = dest - GetPixelPosition();
			
			SetSize((gui.cam.aspect * v2.magnitude / Screen.width), SizeY);
			SetRoll(Mathf.Atan2(-v2.y, v2.x));
			
		}
		
		/// <summary>
		/// Projects a world transform to screen pixels and flips y to the top-left origin that
		/// DrawLine(Vector2) expects.
		/// </summary>
		public void DrawLine(Transform dest, Camera cam) {
			
			v3 = cam.WorldToScreenPoint(dest.position);
			
			v2.x = v3.x;
			v2.y = Screen.height - v3.y;
			
			DrawLine(v2);
		}
		
		/// <summary>
		/// Maps Position to 0..1 viewport coordinates through the gui transform's scale. With a
		/// scale of 1, x = aspect lands at 1, x = -aspect at 0, and y = 1 at 1.
		/// </summary>
		public Vector2 GetViewportPosition() {
			return new Vector2(  (gui._transform.localScale.x*Position.x     / (gui.cam.aspect*2)) + .5f, (gui._transform.localScale.y*Position.y     * .5f) + .5f);
		}
		
		/// <summary>
		/// Same mapping without the gui scale, then projected through cam to a world point at depth
		/// Z.
		/// </summary>
		public Vector3 GetWorldPosition(Camera cam, float Z) {
			
			v3.x = Position.x / (gui.cam.aspect*2) + .5f;
			v3.y = Position.y   *.5f + .5f;
			v3.z = Z;
			
			return cam.ViewportToWorldPoint(v3);
		}
		
		/// <summary>
		/// Returns the full width and height as viewport fractions. The quad spans 2 * SizeX of a
		/// screen 2 * aspect wide, which gives SizeX / aspect; SizeY 0.25 is a quarter of the
		/// height.
		/// </summary>
		public Vector2 GetViewportSize() {
			return new Vector2(  (gui._transform.localScale.x*(SizeX / gui.cam.aspect)),(gui._transform.localScale.y*SizeY) );
		}
		
		
		
		/// <summary>
		/// Applies States[state] at once, with no tweening. Color, UVs or frame, position (or
		/// driven offset), roll, roll speed, button flag, size, anchor, touch scale and text
		/// settings are copied; then vertices and colors are rewritten and all three buffers are
		/// flagged. An index equal to CurrentState returns early.
		/// </summary>
		public void SetState(int state) {
			if(CurrentState == state) {
				return;
			}
			
			CurrentState = state;
			ss = States[state];
			
			SetColor(ss.color);
			
			if(UseFrames) {
				SetFrame(ss.CurrentFrame);
			} else {
				// Without frames, the state's UV corners are copied and the state's UVSizeU and
				// UVSizeV are refreshed from them; SetUVScale reads these spans.
				UVCoords.x = ss.UVCoords.x;
				UVCoords.y = ss.UVCoords.y;
				UVCoords.height = ss.UVCoords.height;
				UVCoords.width = ss.UVCoords.width;
				
				States[state].UVSizeU = UVCoords.width - UVCoords.x;
				States[state].UVSizeV = UVCoords.height - UVCoords.y;
				
				CopyUV();
			}
			
			// A driven sprite takes the state's Offset instead, because Update rewrites its
			// Position from the driver.
			if(Driven) {
				SetDrivenOffset(ss.Offset.x, ss.Offset.y);
			}
			else {
			
				SetPosition(ss.Position.x, ss.Position.y);
			}
			SetRoll(ss.Roll);
			RollSpeed = ss.RollSpeed;
			IsButton = ss.IsButton;
			
			// Size is set after position, so the linked neighbours that SetSize places use the new
			// position.
			SetSize(ss.SizeX, ss.SizeY);
			
			Anchor = ss.Anchor;
			
			// text state config
			
			if(UseText != ss.UseText) {
				// The text object is toggled only when the state changes UseText; when the state
				// keeps text, the object is then made to follow enable.
				TextSettings.go.SetActive(ss.UseText);
			}
			
			UseText = ss.UseText;
			TouchScale = ss.TouchScale;
			
			if(UseText) {
				
				TextSettings.go.SetActive(enable);
				
				if(TextSettings.TextBox) {
					TextSettings.textBox.Size = ss.TextSize;
					TextSettings.textBox.Color = ss.TextColor;
				} else {
					TextSettings.textMesh.characterSize = ss.TextSize;
				}
				
				TextSettings.TextOnly = ss.TextOnly;
				
			}
			
			// WriteVerts runs even when SetSize saw no change, because Anchor was assigned
			// directly above without a vertex write.
			WriteVerts();
			WriteColors();
			gui.modified_uv = true;
			gui.modified_color = true;
			gui.modified_vertices = true;
		}
		
		
		
		
		
		/// <summary>
		/// Compares this sprite with the entry at gui.currentSelected; a sprite without a gui
		/// returns false.
		/// </summary>
		public  bool IsSelectedByDriver() {
			if(gui == null) {
				return false;
			}
				
			return gui.Sprites[gui.currentSelected] == this;
		}
		
		/// <summary>
		/// Hit test of a pixel point (origin top-left, y down) against the touch-area sprite t. The
		/// point is converted as in SetPixelPosition, divided by gui.scaling, and rotated about
		/// t.Position by -t.Roll; it is then compared with the edges WriteVerts draws, with the
		/// extents multiplied by scale around the pivot. It returns false when the sprite is not a
		/// button, when the gui object is missing or inactive, or when the gui lacks focus while
		/// RespectFocus is on.
		/// </summary>
		public bool IsInside(Vector2 point, float scale) {
			if(!gui.go) {
				return false;
			}
			
				if(!IsButton || !gui.go.activeInHierarchy ||  (gui.RespectFocus && !gui.Focus)) {
				
					return false;
				}
				
				GarnomexSprite t;
				
				#region touch area init
				
				Vector2 p;
				
				#endregion
				
				
				#region input
				Vector2 res_div_2 = gui.resolution*.5f;
				
				if(Link.LinkTouchArea) {
					t = gui.Sprites[Link.touchArea];
				} else {
					t = this;
				}
				
				
				// Worked case at 1920x1080 (aspect 1.778) with a zero anchor: pixel (1440, 270)
				// becomes x = 480 * 1.778 / 960 = 0.889 and y = 270 / 540 = 0.5.
				point.x = (point.x - res_div_2.x) * gui.camera.aspect;
				point.x = point.x / ( res_div_2.x + t.Anchor.x*SizeX);
				point.y = -(point.y - res_div_2.y);
				point.y = point.y / ( res_div_2.y + t.Anchor.y*SizeY);
				
				point.x = point.x / gui.scaling.x;
				point.y = point.y / gui.scaling.y;
				
				// Rotating by -Roll undoes the quad's roll, so the rolled corners map back onto an
				// upright box.
				if(t.Roll != 0) {
				
					point.x -= t.Position.x;
					point.y -= t.Position.y;
					
					cos = Mathf.Cos(-t.Roll);
					sin = Mathf.Sin(-t.Roll);

					p.x  = ( point.x * cos) - (point.y * sin);
					p.y  = ( point.x * sin) + (point.y * cos);
					point = p;
					
					point.x += t.Position.x;
					point.y += t.Position.y;
				}
				#endregion
				
				// The edges follow the anchor: SizeX 0.2 with Anchor.x 0 and scale 1.5 accepts x
				// within Position.x plus or minus 0.3, while Anchor.x 1 accepts Position.x - 0.6
				// to Position.x.
				return (point.x >= t.Position.x - ((t.SizeX*(1+t.Anchor.x))*scale))
						&& (point.x <= t.Position.x + ((t.SizeX*(1-t.Anchor.x))*scale))
						&& (point.y >= t.Position.y - ((t.SizeY*(1-t.Anchor.y))*scale))
						&& (point.y <= t.Position.y + ((t.SizeY*(1+t.Anchor.y))*scale));
		}
		
		/// <summary>
		/// Uses the linked touch-area sprite and its own TouchScale when a touch area is linked,
		/// otherwise this sprite's TouchScale.
		/// </summary>
		public bool IsInside(Vector2 point) {
			
			if(Link.LinkTouchArea) {
				return gui.Sprites[Link.touchArea].IsInside(point, gui.Sprites[Link.touchArea].TouchScale);
			}
			
			return IsInside(point, TouchScale);
		}
		
		
		/// <summary>
		/// Variant for a sprite drawn inside another sprite's child GUI. The pixel point is first
		/// mapped into container's rectangle, clamped to -1..1, and stretched by this gui's aspect,
		/// so the container covers this gui's full position range; the usual rotation and edge test
		/// follow. Unlike the two-argument form, gui.scaling is not applied.
		/// </summary>
		public bool IsInside(Vector2 point, float scale, GarnomexSprite container) {
			if(!IsButton || !gui.go.activeInHierarchy ||  (gui.RespectFocus && !gui.Focus)) {
				
				return false;
			}
			
			GarnomexSprite t;
			Vector2 p;
			
			#region input, driven by gui
			Vector2 container_res_div_2 = container.gui.resolution*.5f;
			
			point.x = (point.x - container_res_div_2.x) * container.gui.camera.aspect;
			point.x = point.x / ( container_res_div_2.x + Anchor.x*SizeX);
			point.y = -(point.y - container_res_div_2.y);
			point.y = point.y / ( container_res_div_2.y + Anchor.y*SizeY);
			
			// For a container at 0,0 with SizeX 0.5, a point at x 0.25 maps to 0.5 * aspect;
			// points outside the container clamp to its edge.
			point.x = Mathf.Clamp((point.x - container.Position.x)  / container.SizeX,-1,1) *  gui.cam.aspect;
			point.y = Mathf.Clamp((point.y - container.Position.y)  / container.SizeY,-1,1);
			
			if(Link.LinkTouchArea) {
				t = gui.Sprites[Link.touchArea];
			} else {
				t = this;
			}
			
			if(t.Roll != 0) {
			
				point.x -= t.Position.x;
				point.y -= t.Position.y;
				
				cos = Mathf.Cos(-t.Roll);
				sin = Mathf.Sin(-t.Roll);
					
				p.x  = ( point.x * cos) - (point.y * sin);
				p.y  = ( point.x * sin) + (point.y * cos);
				point = p;
				
				point.x += t.Position.x;
				point.y += t.Position.y;
			}
			#endregion
			
			return (point.x >= t.Position.x - ((t.SizeX*(1+t.Anchor.x))*scale))
					&& (point.x <= t.Position.x + ((t.SizeX*(1-t.Anchor.x))*scale))
					&& (point.y >= t.Position.y - ((t.SizeY*(1-t.Anchor.y))*scale))
					&& (point.y <= t.Position.y + ((t.SizeY*(1+t.Anchor.y))*scale));
		}
		
		
		/// <summary>
		/// Same container mapping as the three-argument IsInside, with this sprite as the
		/// container; returns the pixel point in the coordinates of the GUI drawn inside this
		/// sprite.
		/// </summary>
		public Vector2 GetContainerCoords(Vector2 point) {
			
			Vector2 res_div_2 = gui.resolution*.5f;
			
			point.x = (point.x - res_div_2.x) * gui.camera.aspect;
			point.x = point.x / ( res_div_2.x + Anchor.x*SizeX);
			point.y = -(point.y - res_div_2.y);
			point.y = point.y / ( res_div_2.y + Anchor.y*SizeY);
			
			point.x = Mathf.Clamp((point.x - Position.x)  / SizeX,-1,1) *  gui.cam.aspect;
			point.y = Mathf.Clamp((point.y - Position.y)  / SizeY,-1,1);
			
			return point;
		}
		
		
		/// <summary>
		/// Two-frame button feedback: frame 1 while the point is inside, frame 0 otherwise.
		/// SetFrame does nothing when UseFrames is off.
		/// </summary>
		public bool IsInsideButton(Vector2 point, float scale) {
			
			if(IsInside(point,scale)) {
				SetFrame(1);
				return true;
			}
			SetFrame(0);
			return false;
		}
		
		
		
		// per il testo
		public void SetText(string text, float wrap) {
			
			// A null text leaves the current text in place.
			if(text == null) {
				return;
			}
			
			TextSettings.Text = text;
			
			// text boxed or not ?
			if(TextSettings.TextBox) {
				// With LockWidth, the box width is wrap divided by the text Size, so wrap 2 at
				// Size 0.5 gives width 4 and Width times Size stays equal to wrap.
				if(TextSettings.LockWidth) {
					TextSettings.textBox.Width = wrap / TextSettings.textBox.Size;
				} else {
					TextSettings.textBox.Width = wrap;
				}
				
				TextSettings.textBox.Text = text;
			} else {
				
				// A TextMesh has no box, so lines are broken beforehand by D_TextFiles.WordWrap,
				// using the font name and characterSize; a wrap of 0 or less leaves the text
				// unwrapped.
				if(wrap > 0) {
					TextSettings.textMesh.text = D_TextFiles.WordWrap(text, wrap, TextSettings.textMesh.font.name, TextSettings.textMesh.characterSize);
				} else {
					TextSettings.textMesh.text = text;
				}
			
			}
			
		}
		
		/// <summary>
		/// Same as the two-argument form but using the stored WrapLenght. The box width is changed
		/// only when WrapLenght is above zero, and the text is assigned before the width.
		/// </summary>
		public void SetText(string text) {
			if(text == null) {
				return;
			}
			TextSettings.Text = text;
			if(TextSettings.TextBox) {
				TextSettings.textBox.Text = text;
				if(TextSettings.WrapLenght > 0) {
					if(TextSettings.LockWidth) {
						TextSettings.textBox.Width = TextSettings.WrapLenght / TextSettings.textBox.Size;
					} else {
						TextSettings.textBox.Width = TextSettings.WrapLenght;
					}
				}
			} else {
				if(TextSettings.WrapLenght > 0) {
					TextSettings.textMesh.text = D_TextFiles.WordWrap(text, TextSettings.WrapLenght, TextSettings.textMesh.font.name, TextSettings.textMesh.characterSize);
				} else {
					TextSettings.textMesh.text = text;
				}
			
			}
		}
		
		/// <summary>
		/// The kerning multiplier applies only to text boxes; TextMesh text is left unchanged.
		/// </summary>
		public void SetTextKern(float kern) {
			if(TextSettings.TextBox) {
				TextSettings.textBox.KernMult = kern;
			}
		}
		
		
		/// <summary>
		/// A sprite with a ChildGUI stands in for that GUI: enable is stored and the GUI is shown
		/// or hidden on every call, and the quad is not touched. Otherwise work is done only when
		/// the state changes: the text object follows, touchedOn is cleared, and the quad's six
		/// triangle indices at reference * 6 are written or zeroed.
		/// </summary>
		public void SetEnable(bool e) {
			if(ChildGUI != null) {
				enable = e;
				if(e) {
					ChildGUI.Show();
				} else {
					ChildGUI.Hide();
				}
				return;
			}
			
			
			// only make the hide
			if(UseText && enable != e) {
				// Skips the activation when the text object is null.
				TextSettings.go?.SetActive(e);
				
				if(TextSettings.textBox) {			
					TextSettings.textBox.UpdateText();
				}
			}
			
			
			
			#region sprite enable hiding
			if(enable != e) {
				touchedOn = false;
				enable = e;
				// hide
				//v sprite[0]  sprite[1]   sprite[2]   sprite[3]  sprite[4]  sprite[5] ecc..
				// |----tri[0]-----|------tri[1]------|-------tri[2]------|----tri[3]---  ecc..
				// 0              1*4      1*4        3*4       3*4        4*4         ecc..
				// |--v[0] v[1] v[2]|v[3] v[0] v[1]|v[2] v[3] v[0]|v[1] v[2] v[3]
				
				i = reference << 2; 
				// Each quad has four vertices and six indices, so reference 3 uses vertices 12..15
				// and indices 18..23.
				k = (reference)*6;
				
				if(UseText) {
					TextSettings.go?.SetActive(enable);
					// A text-only sprite draws no quad, so its triangles are zeroed even when it
					// is enabled. This early return also skips setting modified_tris and the frame
					// reset below.
					if(TextSettings.TextOnly) {
						gui.tris[k] 	 = 0;
						gui.tris[k + 1]  = 0;
						gui.tris[k + 2]  = 0;
						gui.tris[k + 3]  = 0;
						gui.tris[k + 4]  = 0;
						gui.tris[k + 5]  = 0;
						return;
					}
				} 
				
				// Showing writes the two triangles back; hiding sets all six indices to 0, which
				// turns both triangles into degenerate ones at vertex 0 that draw nothing, while
				// the vertex data is kept.
				if(e) {


					// The triangles are (2,1,0) and (1,2,3) over bottom-left, bottom-right,
					// top-left, top-right; for reference 3 the indices are 14,13,12,13,14,15.
					gui.tris[k] 	 = 2 + i;
					gui.tris[k + 1]  = 1 + i;
					gui.tris[k + 2]  = i;
					gui.tris[k + 3]  = 1 + i;
					gui.tris[k + 4]  = 2 + i;
					gui.tris[k + 5]  = 3 + i;
				
				} else {
					//v sprite[0]  sprite[1]   sprite[2]   sprite[3]  sprite[4]  sprite[5] ecc..
					// |----tri[0]-----|------tri[1]------|-------tri[2]------|----tri[3]---  ecc..
					// 0              1*6      1*6        3*6       3*6        4*6         ecc..
					// |--v[0] v[1] v[2]|v[3] v[0] v[1]|v[2] v[3] v[0]|v[1] v[2] v[3]
					gui.tris[k] 	 = 0;
					gui.tris[k + 1]  = 0;
					gui.tris[k + 2]  = 0;
					gui.tris[k + 3]  = 0;
					gui.tris[k + 4]  = 0;
					gui.tris[k + 5]  = 0;
				
				}
			
				gui.modified_tris = true;
				
				if(enable) {
					// ZeroFrameOnEnable restarts the frame animation each time the sprite becomes
					// visible.
					if(FrameSettings.ZeroFrameOnEnable) {
						SetFrame(0);
					}
				}
			}
			#endregion
		}
		
		/// <summary>
		/// Propagates only to the left, right, top and bottom links; the touch-area, width, height
		/// and X/Y links are not affected.
		/// </summary>
		public void SetEnableLinked(bool enable) {
			SetEnable(enable);
			
			if(Link.LinkLeft) {
				gui.Sprites[Link.left].SetEnable(enable);
			}
			
			if(Link.LinkRight) {
				gui.Sprites[Link.right].SetEnable(enable);
			}
			
			if(Link.LinkTop) {
				gui.Sprites[Link.top].SetEnable(enable);
			}
			
			if(Link.LinkBottom) {
				gui.Sprites[Link.bottom].SetEnable(enable);
			}
		}
		
		
		
		/// <summary>
		/// Converts a world point to a pixel position with y flipped to the top-left origin, then
		/// passes it through SetPixelPosition.
		/// </summary>
		public void SetPosition(Vector3 pos, Camera cam) {
			v2 = cam.WorldToScreenPoint(pos);
			v2.y = Screen.height - v2.y;
			
			SetPixelPosition (v2);
		}
		
		public void SetPosition(Vector2 pos) {
			SetPosition (pos.x, pos.y);
		}
		
		/// <summary>
		/// Moves the quad and its text, then cascades to the edge-linked neighbours. An unchanged
		/// position returns at once, which also ends a chain of linked sprites when it reaches a
		/// sprite already in place. Text-only sprites return after moving the text, so they neither
		/// write vertices nor move neighbours.
		/// </summary>
		public void SetPosition(float x, float y) {
			if(Position.x != x || Position.y != y) {
				Position.x = x;
				Position.y = y;
				
				if(UseText) {
					TextSettings._transform.localPosition = Position;
					if(TextSettings.TextOnly) {
						return;
					}
				}

				gui.modified_vertices = true;
				WriteVerts();
				
				// Layout
				if(Link.LinkLeft) {
					// The left link's sprite is placed so its left edge touches this sprite's
					// right edge. This sprite at x 0 with SizeX 0.2 has its right edge at 0.2, so
					// a neighbour with SizeX 0.1 and a zero anchor goes to 0.3.
					gui.Sprites[Link.left].SetPositionX(
                        Position.x + 
						SizeX * (-Anchor.x + 1) + 
						gui.Sprites[Link.left].SizeX * (1+gui.Sprites[Link.left].Anchor.x)
					);
				}
				
				if(Link.LinkRight) {
					// The right link's sprite is placed so its right edge lies on this sprite's
					// left edge.
					gui.Sprites[Link.right].SetPositionX(
						Position.x -
						SizeX * (Anchor.x + 1) -
						gui.Sprites[Link.right].SizeX * (1-gui.Sprites[Link.right].Anchor.x)
					);
				}
				
				// The top link's sprite gets its bottom edge on this sprite's top edge, and the
				// bottom link's sprite gets its top edge on this sprite's bottom edge.
				if(Link.LinkTop) {
					gui.Sprites[Link.top].SetPositionY(
						Position.y +
						SizeY * (1+Anchor.y) +
						gui.Sprites[Link.top].SizeY * (1-gui.Sprites[Link.top].Anchor.y)
					);
				}
				
				if(Link.LinkBottom) {
					gui.Sprites[Link.bottom].SetPositionY(
						Position.y -
						SizeY * (1-Anchor.y) -
						gui.Sprites[Link.bottom].SizeY * (1+gui.Sprites[Link.bottom].Anchor.y)
					);
				}
				
			}
		}
		// ACHTUNG: DICHIARARE BEN BENE come GarnomexSprite!!!!!
		public void SetPosition(GarnomexSprite s) {
			// Copies only x and y; the size, roll and other fields of s are ignored.
			SetPosition(s.Position.x, s.Position.y);
		}
		
		
		
		
		/// <summary>
		/// Starts a tween from the current Position to s.Position over time, shaped by curve. TIME
		/// and GARNOMEX_TIME both use Tweener.LerpCall; GUI_TIME uses LerpCallGUI. The endpoints
		/// live in shared fields, so a later LerpPosition or LerpToState call changes what an
		/// earlier tween that is still running moves toward.
		/// </summary>
		public void LerpPosition(GarnomexSprite s, float time, AnimationCurve curve, TimeSlices slice) {
			
			fromPosition = this.Position;
			toPosition = s.Position;
			
			switch(slice) {
				
				case TimeSlices.TIME: 
				case TimeSlices.GARNOMEX_TIME:
					
					Tweener.LerpCall(gui, new Tweener.Caller(spr_lerpPosition),null, time, curve);
					return;
				
				case TimeSlices.GUI_TIME:
					Tweener.LerpCallGUI(gui, new Tweener.Caller(spr_lerpPosition), null, time, curve);
					return;
			}
		}
		
		/// <summary>
		/// Called by Tweener with t taken along the curve; t 0.5 puts the sprite halfway.
		/// </summary>
		void spr_lerpPosition(float t) {
				v3 = Vector3.Lerp(fromPosition, toPosition, t);
				SetPosition(v3.x, v3.y);
		}
		
		
		
		
		/// <summary>
		/// Tweens toward States[state] without changing CurrentState, UVs or text.
		/// POSITION_SIZE_ROLL and POSITION_SIZE_ROLL_COLOR record which properties differ, so the
		/// callbacks skip the unchanged ones; COLOR tweens only the color. The time slice is
		/// dispatched as in LerpPosition.
		/// </summary>
		public void LerpToState(int state, float time, AnimationCurve curve , TimeSlices slice,  SpriteState.StateConfigs config) {
			
			switch(config) {
				
				case SpriteState.StateConfigs.POSITION_SIZE_ROLL:
					#region lerp properties prepare
					fromPosition = Position;
					toPosition = States[state].Position;
					
					fromRoll = Roll;
					toRoll = States[state].Roll;
					
					fromSizeX = SizeX;
					toSizeX = States[state].SizeX;
					
					fromSizeY = SizeY;
					toSizeY = States[state].SizeY;
					
					// The switches are recomputed on each call, and spr_lerpState1 and
					// spr_lerpState3 read them on every tick.
					lerpPosition = fromPosition != toPosition;
					lerpSize = fromSizeX != toSizeX || fromSizeY != toSizeY;
					lerpRoll = fromRoll != toRoll;
					
					
					#endregion
					
					switch(slice) {
						
						case TimeSlices.TIME: 
						case TimeSlices.GARNOMEX_TIME:
					
							Tweener.LerpCall(gui, new Tweener.Caller(spr_lerpState1),null, time, curve);
							return;
						
						case TimeSlices.GUI_TIME:
							Tweener.LerpCallGUI(gui, new Tweener.Caller(spr_lerpState1), null, time, curve);
							return;
					}
					
				break;
				
				case SpriteState.StateConfigs.COLOR:
					fromColor = color;
					toColor = States[state].color;
					
					
					switch(slice) {
						
						case TimeSlices.TIME: 
						case TimeSlices.GARNOMEX_TIME:
					
							Tweener.LerpCall(gui, new Tweener.Caller(spr_lerpState2),null, time, curve);
							return;
						
						case TimeSlices.GUI_TIME:
							Tweener.LerpCallGUI(gui, new Tweener.Caller(spr_lerpState2), null, time, curve);
							return;
						
					}
					
				break;
				
				case SpriteState.StateConfigs.POSITION_SIZE_ROLL_COLOR:
					
					fromPosition = Position;
					toPosition = States[state].Position;
					
					fromRoll = Roll;
					toRoll = States[state].Roll;
					
					fromColor = color;
					toColor = States[state].color;
					
					fromSizeX = SizeX;
					toSizeX = States[state].SizeX;
					
					fromSizeY = SizeY;
					toSizeY = States[state].SizeY;
					
					lerpPosition = fromPosition != toPosition;
					lerpSize = fromSizeX != toSizeX || fromSizeY != toSizeY;
					lerpRoll = fromRoll != toRoll;
					lerpColor = fromColor != toColor;
					
					
					
					switch(slice) {
						
						case TimeSlices.TIME: 
						case TimeSlices.GARNOMEX_TIME:
					
							Tweener.LerpCall(gui, new Tweener.Caller(spr_lerpState3),null, time, curve);
							return;
						
						case TimeSlices.GUI_TIME:
							Tweener.LerpCallGUI(gui, new Tweener.Caller(spr_lerpState3), null, time, curve);
							return;
						
					}
				break;
				
			}
			
			
		}
		
		/// <summary>
		/// Each tick goes through the normal setters, so layout links and text follow the tween.
		/// </summary>
		void spr_lerpState1(float t) {
			
			if(lerpPosition) {
				v3 = Vector3.Lerp(fromPosition, toPosition, t);
				SetPosition(v3.x, v3.y);
			}
			
			if(lerpSize) {
				SetSize( Mathf.Lerp(fromSizeX, toSizeX, t), Mathf.Lerp(fromSizeY, toSizeY, t) );
			}
			
			if(lerpRoll) {
				SetRoll(Mathf.Lerp(fromRoll, toRoll, t));
			}

		}
		
		/// <summary>
		/// Color tweens go through SetColor, which also recolors text according to its color flags.
		/// </summary>
		void spr_lerpState2( float t) {
			SetColor(Color.Lerp(fromColor, toColor,t));
		}
		
		void spr_lerpState3(float t) {
			
			if(lerpPosition) {
				v3 = Vector3.Lerp(fromPosition, toPosition, t);
				SetPosition(v3.x, v3.y);
			}
			
			if(lerpSize) {
				SetSize( Mathf.Lerp(fromSizeX, toSizeX, t), Mathf.Lerp(fromSizeY, toSizeY, t) );
			}
			
			if(lerpRoll) {
				SetRoll(Mathf.Lerp(fromRoll, toRoll, t));
			}
			
			if(lerpColor) {
				SetColor(Color.Lerp(fromColor, toColor,t));
			}
			
			
		}
		
		
		
	
		
		
		/// <summary>
		/// Copies another sprite's driven offset.
		/// </summary>
		public void SetDrivenOffset(GarnomexSprite s) {
			SetDrivenOffset(s.DrivenBy.Offset.x, s.DrivenBy.Offset.y);
		}
		
		/// <summary>
		/// Sets the offset that Update adds to the driver position, then rewrites the vertices; the
		/// text object is placed at the offset itself. Linked neighbours are not moved here.
		/// </summary>
		public void SetDrivenOffset(float x, float y) {
			
			if(DrivenBy.Offset.x != x || DrivenBy.Offset.y != y) {
				DrivenBy.Offset.x = x;
				DrivenBy.Offset.y = y;
			
				if(UseText) {
					TextSettings._transform.localPosition = DrivenBy.Offset;
					if(TextSettings.TextOnly) {
						return;
					}
				}
			
			
				gui.modified_vertices = true;
			
				WriteVerts();
			}
			
		}
		
		
		
		/// <summary>
		/// X-only version of SetPosition with the left and right layout cascade; it rewrites the
		/// whole quad through WriteVerts.
		/// </summary>
		public void SetPositionX(float x) {
			if(Position.x != x) {
				Position.x = x;
				
				if(UseText) {
					TextSettings._transform.localPosition = Position;
					if(TextSettings.TextOnly) {
						return;
					}
				}
			
				gui.modified_vertices = true;
				WriteVerts();
				
				// Layout
				if(Link.LinkLeft) {
					gui.Sprites[Link.left].SetPositionX(
						x + 
						SizeX * (-Anchor.x + 1) + 
						gui.Sprites[Link.left].SizeX * (1+gui.Sprites[Link.left].Anchor.x)
					);
				}
				
				if(Link.LinkRight) {
					gui.Sprites[Link.right].SetPositionX(
						x -
						SizeX * (Anchor.x + 1) -
						gui.Sprites[Link.right].SizeX * (1-gui.Sprites[Link.right].Anchor.x)
					);
				}
				
			}
		}
		
		/// <summary>
		/// Y-only version with the top and bottom cascade; it uses WriteVertsY, which writes only
		/// when Roll is zero.
		/// </summary>
		public void SetPositionY(float y) {
			if(Position.y != y) {
				Position.y = y;
				
				if(UseText) {
					TextSettings._transform.localPosition = Position;
					if(TextSettings.TextOnly) {
						return;
					}
				}
			
				gui.modified_vertices = true;
				WriteVertsY();
				
				// Layout
				if(Link.LinkTop) {
					gui.Sprites[Link.top].SetPositionY(
						y +
						SizeY * (1+Anchor.y) +
						gui.Sprites[Link.top].SizeY * (1-gui.Sprites[Link.top].Anchor.y)
					);
				}
				
				if(Link.LinkBottom) {
					gui.Sprites[Link.bottom].SetPositionY(
						y -
						SizeY * (1-Anchor.y) -
						gui.Sprites[Link.bottom].SizeY * (1+gui.Sprites[Link.bottom].Anchor.y)
					);
				}
			}
		}
		
		
		
		/// <summary>
		/// Converts top-left pixel coordinates to Position units: x spans -aspect..aspect, and y
		/// runs from 1 at the top to -1 at the bottom. At 1920x1080, pixel (960, 540) maps to 0,0
		/// and (1920, 0) maps to (1.778, 1).
		/// </summary>
		public void SetPixelPosition(Vector2 v2) {
			
			// adapte  horizontally to current viewport aspect ratio
			v2.x = (v2.x - (gui.resolution.x/2)) * gui.camera.aspect;
			v2.x = v2.x / (gui.resolution.x/2);
			
			// flip Y because opengl's y axis determines screen height...
			v2.y = -(v2.y - (gui.resolution.y/2));
			
			v2.y = v2.y / (gui.resolution.y/2);
			
			SetPosition(v2);
		}
		
		/// <summary>
		/// X half of SetPixelPosition, routed through SetPositionX so the left and right links
		/// follow.
		/// </summary>
		public void SetPixelPositionX(float x) {
			
			// adapte  horizontally to current viewport aspect ratio
			x = (x - (gui.resolution.x/2)) * gui.camera.aspect;
			x = x / (gui.resolution.x/2);
			SetPositionX(x);
		}
		
		/// <summary>
		/// Y half of SetPixelPosition, routed through SetPositionY so the top and bottom links
		/// follow.
		/// </summary>
		public void SetPixelPositionY(float y) {
			// flip Y because opengl's y axis determines screen height...
			y = -(y - (gui.resolution.y/2));
			
			// Normalize
			y = y / (gui.resolution.y/2);
			SetPositionY(y);
		}
		
		/// <summary>
		/// Roll is in radians and wrapped with % 2π, which keeps the sign, so -7 becomes about
		/// -0.717. The text object turns by the same angle, converted to degrees.
		/// </summary>
		public void SetRoll(float r) {
			if(Roll != r) {
				Roll = r % (Mathf.PI*2);
				
				if(UseText) {
					TextSettings._transform.localRotation = Quaternion.Euler(0,0, Roll * Mathf.Rad2Deg);
					if(TextSettings.TextOnly) {
						return;
					}
				}
			
				gui.modified_vertices = true;
				WriteVerts();
			}
		}
		
		/// <summary>
		/// Re-applies the current Roll to the text and vertices without the change check, for when
		/// Roll was assigned directly.
		/// </summary>
		public void SetRoll() {
			if(UseText) {
				TextSettings._transform.localRotation = Quaternion.Euler(0,0, Roll * Mathf.Rad2Deg);
				if(TextSettings.TextOnly) {
					return;
				}
			}
			
			gui.modified_vertices = true;
			WriteVerts();	
		}
		
		
		public void SetRoll(GarnomexSprite s) {
			SetRoll(s.Roll);
		}
		
		/// <summary>
		/// Per-frame step. Driver following runs before the enable check, so a tracker can
		/// re-enable a hidden sprite; roll speed, frame animation, child GUI camera placement and
		/// layout links run only while the sprite is enabled.
		/// </summary>
		public void Update() {
			
			
			#region driven
			if(Driven) {
				//position
				
				if(DrivenBy.Translation) {
					// The driver's world position is taken relative to the gui transform, only x
					// and y are used, and the offset is added afterwards.
					v3 = gui._transform.position;
					v2 = DrivenBy.Driver.position;
					
					// Absoolute coords are weird thus are NOT SUPPORTED
					v2.x -= v3.x;
					v2.y -= v3.y;
					
					switch(DrivenBy.TranslationMask) {
					
						case SpriteDriven.TRANSLATION_MASK.XY:
							SetPosition(v2.x+DrivenBy.Offset.x, v2.y+DrivenBy.Offset.y);
						break;
						
						case SpriteDriven.TRANSLATION_MASK.X:
							SetPositionX(v2.x + DrivenBy.Offset.x);
						break;
						
						case SpriteDriven.TRANSLATION_MASK.Y:
							SetPositionY(v2.y + DrivenBy.Offset.y);
						break;
					
					}
					
					
				}
				
				//rotation
				if(DrivenBy.Roll) {
					// The driver's roll comes from its local z rotation in degrees, converted to
					// radians.
					SetRoll(DrivenBy.Driver.localRotation.eulerAngles.z * Mathf.Deg2Rad);
				}
				

				#region tracker features
				if(DrivenBy.Alpha) {
					// Alpha is written into color and pushed with SetColor(), which skips the text
					// colors and the change check.
					color.a = DrivenBy.Tracker.Alpha;
					SetColor();
				}
				
				if(DrivenBy.Frames) {
					SetFrame((int)DrivenBy.Tracker.Frame);
				}
				
				if(DrivenBy.Enable) {
					SetEnable(DrivenBy.Tracker.Enable);	
				}
				#endregion
				
				//scale
				if(DrivenBy.Scale) {
					
					// Scale multiplies the base size from the current state or InitialState, not
					// the live size, so repeated calls do not compound.
					SetScale(DrivenBy.Driver.localScale.x, DrivenBy.Driver.localScale.y);
				}
			} // end driven bound condition
			#endregion
			
			if(!enable) {
				return;
			}
	
			// roll motion
			if(RollSpeed != 0)
			{
				// RollSpeed is in degrees per second; 90 degrees per second over a 0.02 s step
				// adds about 0.0314 rad.
				SetRoll(Roll + ( Mathf.Deg2Rad * RollSpeed * (GameTime ? Time.deltaTime : GarnomexTime.GUIdeltaTime) ) );
			}
			
			// frame update
			if(UseFrames && FrameSettings.FrameRate != 0) {
			
				// floatFrame advances by FrameRate frames per second and wraps at FramesX *
				// FramesY. At 12 fps, a 0.1 s step adds 1.2 frames, so frame 7.5 on an 8-tile
				// sheet wraps to 0.7 and tile 0 is shown.
				FrameSettings.floatFrame += (GameTime ? Time.deltaTime : GarnomexTime.GUIdeltaTime) * FrameSettings.FrameRate;
				
				FrameSettings.floatFrame = FrameSettings.floatFrame % (FrameSettings.FramesX*FrameSettings.FramesY);
				
				SetFrame((int)Mathf.Floor(FrameSettings.floatFrame));
			}
			
			if(ChildGUI != null) {
				// A child GUI that renders straight to the screen gets its camera rect set to this
				// sprite's viewport rectangle, centred on GetViewportPosition and sized by
				// GetViewportSize; a camera with a render texture is left alone.
				if(ChildGUI.cam.targetTexture == null) {
					
					rect = ChildGUI.cam.rect;
					v2 = GetViewportSize();
					
					rect.width = v2.x;
					rect.height = v2.y;
					
					v2 = GetViewportPosition();
					rect.x = (v2.x) - (rect.width  * .5f);
					rect.y = (v2.y ) - (rect.height * .5f	);
					
					ChildGUI.cam.rect = rect;
				}
			}
			
			// Layout
			
			if(Link.LinkX) {
				// LinkX and LinkY copy the other sprite's position each frame through the setters,
				// so this sprite's own links follow too.
				SetPositionX(gui.Sprites[Link.x].Position.x);
					
			}
			
			if(Link.LinkY) {
				SetPositionY(gui.Sprites[Link.y].Position.y);
			}
			
			
			GarnomexSprite s;
			float f;
			
			if(Link.LinkWidthTo) {
				
				s = gui.Sprites[Link.widthTo];	
				// Stretches the sprite so its right edge meets the left edge of the widthTo
				// sprite. With Anchor.x -1, this sprite at x 0 and a target left edge at 0.6 give
				// SizeX 0.3, spanning 0 to 0.6.
				f = (s.Position.x - s.SizeX - (s.Anchor.x * s.SizeX)) + ( (1+Anchor.x) * SizeX);
				
				SetSize((f  - Position.x) * .5f , SizeY);
			}
			
			
			if(Link.LinkHeightTo) {
				
				s = gui.Sprites[Link.heightTo];
				// Height counterpart: the bottom edge reaches the top edge of the heightTo sprite.
				// With Anchor.y -1, this sprite at y 0.5 above a top edge at -0.1 gets SizeY 0.3.
				f = (s.Position.y + s.SizeY + (s.Anchor.y * s.SizeY)) - ( (1+Anchor.y) * SizeY);
				
				SetSize(SizeX, (Position.y-f) * 0.5f);
			}
			
		}
		
		/// <summary>
		/// Copies color into the four color slots at reference * 4 without flagging the buffer;
		/// callers set gui.modified_color, as SetState does.
		/// </summary>
		public void WriteColors() {
				j = reference << 2;
			
			// reset color array
			
			gui.colors[j].r 		= color.r;
			gui.colors[j].g 		= color.g;
			gui.colors[j].b		= color.b;
			gui.colors[j].a 		= color.a;
			gui.colors[j +  1].r 	= color.r;
			gui.colors[j +  1].g 	= color.g;
			gui.colors[j +  1].b	= color.b;
			gui.colors[j +  1].a 	= color.a;
			gui.colors[j +  2].r 	= color.r;
			gui.colors[j +  2].g 	= color.g;
			gui.colors[j +  2].b	= color.b;
			gui.colors[j +  2].a 	= color.a;
			gui.colors[j +  3].r 	= color.r;
			gui.colors[j +  3].g 	= color.g;
			gui.colors[j +  3].b	= color.b;
			gui.colors[j +  3].a 	= color.a;
			
		}
		/// <summary>
		/// Writes the quad's four corners at reference * 4 in the order bottom-left, bottom-right,
		/// top-left, top-right, matching the uv and triangle layout. The left edge is Position.x -
		/// SizeX * (1 + Anchor.x) and the bottom is Position.y - SizeY * (1 - Anchor.y). So Anchor
		/// 0 centres the quad, Anchor.x 1 puts Position on the right edge and Anchor.y 1 puts it on
		/// the bottom edge. Roll rotates the corners about Position, and the caller sets
		/// modified_vertices.
		/// </summary>
		public void WriteVerts() {
			
			j = reference << 2;
			
			if(Roll == 0) {
								
				gui.verts[j].x =     		Position.x - SizeX*(1+Anchor.x);
				gui.verts[j].z = 0;
				       		
											gui.verts[j].y 		= Position.y - SizeY*(1-Anchor.y); 
				
				gui.verts[++j].x = 		Position.x + SizeX*(1-Anchor.x);
				gui.verts[j].z = 0;
				
				
								    		gui.verts[j].y 		= gui.verts[j-1].y;
				
				// ++j happens before the right-hand side is read, so j-2 is the bottom-left and
				// the top row reuses the bottom row's x values.
				gui.verts[++j].x = 		gui.verts[j-2].x;
				gui.verts[j].z = 0;
				
				gui.verts[j].y = 			Position.y + SizeY*(1+Anchor.y);
				
				gui.verts[++j].x = 		gui.verts[j-2].x;
				gui.verts[j].z = 0;
				gui.verts[j].y = 	gui.verts[j-1].y;
				
				 
			} else { 
				// eof standard condition
				
				cos = Mathf.Cos(Roll);
				sin = Mathf.Sin(Roll);
				
				// With a centred anchor, only two corners are rotated. Before translation,
				// top-left is -(bottom-right) and top-right is -(bottom-left), so the top corners
				// are the negatives of the bottom ones.
				if(Anchor.x == 0 && Anchor.y == 0) {
					////////////////////// ANCHOR 0,0 /////////////////
					x = -SizeX;
					y = -SizeY;
					
					gui.verts[j].x    = (x * cos) - (y * sin);
					gui.verts[j].y    = (x * sin) + (y * cos);
					gui.verts[j].z = 0;
					
					
					x = SizeX;
					y = -SizeY;
					
					gui.verts[++j].x  = (x * cos) - (y * sin);
					gui.verts[j].y    = (x * sin) + (y * cos);	
					gui.verts[j].z = 0;
					
					gui.verts[++j].x  = -gui.verts[j-1].x;
					gui.verts[j].y    = -gui.verts[j-1].y;
					gui.verts[j].z = 0;
					
					gui.verts[++j].x  = -gui.verts[j-3].x;
					gui.verts[j].y    = -gui.verts[j-3].y;
					gui.verts[j].z = 0;
					
					// [i-x] = bottom left x
					gui.verts[j-3].x += Position.x;
					gui.verts[j-3].y += Position.y; 
					
					// [i-x+1] = bottom right x
					gui.verts[j-2].x += Position.x;
					gui.verts[j-2].y += Position.y; 
					
					// [i-x+2] = top left x
					gui.verts[j-1].x += Position.x;
					gui.verts[j-1].y += Position.y; 
					
					// [i-x+3] = top right x
					gui.verts[j].x += Position.x;
					gui.verts[j].y += Position.y; 
					
					
				} else {
					//////////////////////ANCHOR !! 0 //////////////////////////////
					
					
					x = -SizeX*(1+Anchor.x);
					// Each offset from the pivot is rotated by Roll and then moved to Position.
					y = -SizeY*(1-Anchor.y);
					
					gui.verts[j].x   =   (x * cos) - (y * sin);
					gui.verts[j].y 	  = (x * sin) + (y * cos);
					gui.verts[j].x 	 +=  Position.x;
					gui.verts[j].y 	 +=  Position.y; 
					gui.verts[j].z    = 0;
					

					x = SizeX*(1-Anchor.x);
					
					
					gui.verts[++j].x  = (x * cos) - (y * sin);
					gui.verts[j].y 	  = (x * sin) + (y * cos);
					gui.verts[j].x 	 +=  Position.x;
					gui.verts[j].y 	 +=  Position.y; 
					gui.verts[j].z    = 0;
					
					x = -SizeX*(1+Anchor.x);
					y = SizeY*(1+Anchor.y);
			

					gui.verts[++j].x = (x * cos) - (y * sin); 
					gui.verts[j].y   = (x * sin) + (y * cos);
					gui.verts[j].x  +=  Position.x;
					gui.verts[j].y  +=  Position.y; 
					gui.verts[j].z   = 0;
					
					
					x = SizeX*(1-Anchor.x);
					
					gui.verts[++j].x = (x * cos) - (y * sin); 
					gui.verts[j].y 	 = (x * sin) + (y * cos); 
					gui.verts[j].x  += Position.x;
					gui.verts[j].y 	+= Position.y; 
					gui.verts[j].z = 0;

					
				}
			} // eof roll>0
		}
		/// <summary>
		/// Rewrites only the x values of an unrotated quad; when Roll is nonzero, nothing is
		/// written. The post-increment leaves j-3 pointing at the bottom-left and then the
		/// bottom-right for the top row.
		/// </summary>
		public void WriteVertsX() {
				if(Roll == 0) {
				j = reference << 2;
					gui.verts[j++].x = 	Position.x - SizeX*(1+Anchor.x);
					gui.verts[j++].x =		Position.x + SizeX*(1-Anchor.x);
					gui.verts[j++].x = 	gui.verts[j-3].x;
					gui.verts[j++].x = 	gui.verts[j-3].x;
			} 
		}
		
		/// <summary>
		/// Y-only counterpart, also only for Roll zero; after the increment, j-2 points at the
		/// vertex just before the one being written.
		/// </summary>
		public void WriteVertsY() {
				if(Roll == 0) {
				j = reference << 2;
					gui.verts[j++].y 		= Position.y - SizeY*(1-Anchor.y); 
					gui.verts[j++].y = 		gui.verts[j-2].y;
					gui.verts[j++].y = 			Position.y + SizeY*(1+Anchor.y);
					gui.verts[j++].y = 	gui.verts[j-2].y;
			} 
		}
		
		
		/// <summary>
		/// Sets half-extents, so SizeX 0.1 is 0.2 units wide. Neighbours are repositioned with the
		/// new size before the vertices are rewritten, and an unchanged size does nothing.
		/// </summary>
		public void SetSize(float sx, float sy) {
			if(SizeX != sx || SizeY != sy) {
				SizeX = sx;
				SizeY = sy;
				
				gui.modified_vertices = true;
				
				// Layout
				if(Link.LinkLeft) {
					gui.Sprites[Link.left].SetPositionX(
						Position.x + 
						SizeX * (-Anchor.x + 1) + 
						gui.Sprites[Link.left].SizeX * (1+gui.Sprites[Link.left].Anchor.x)
					);
				}
				
				if(Link.LinkRight) {
					gui.Sprites[Link.right].SetPositionX(
						Position.x -
						SizeX * (Anchor.x + 1) -
						gui.Sprites[Link.right].SizeX * (1-gui.Sprites[Link.right].Anchor.x)
					);
				}
				
				if(Link.LinkTop) {
					gui.Sprites[Link.top].SetPositionY(
						Position.y +
						SizeY * (1+Anchor.y) +
						gui.Sprites[Link.top].SizeY * (1-gui.Sprites[Link.top].Anchor.y)
					);
				}
				
				if(Link.LinkBottom) {
					gui.Sprites[Link.bottom].SetPositionY(
						Position.y -
						SizeY * (1-Anchor.y) -
						gui.Sprites[Link.bottom].SizeY * (1+gui.Sprites[Link.bottom].Anchor.y)
					);
				}
				
				WriteVerts();
			}
		}
		
		/// <summary>
		/// Scales relative to the base size of States[CurrentState], or InitialState when there are
		/// no states, so a base SizeX of 0.2 with sx 1.5 gives 0.3. Text size scales from
		/// InitialState.TextSize by sx alone, and text-only sprites stop after the text.
		/// </summary>
		public void SetScale(float sx, float sy) {
				
			#region text solved scaling
			if(UseText){
					
					if(TextSettings.TextBox) {
						TextSettings.textBox.Size = InitialState.TextSize * sx;
					} else {
						TextSettings.textMesh.characterSize = InitialState.TextSize * sx;	
					}
					
					if(TextSettings.TextOnly) {
						return;
					}
			}
			#endregion
			
			#region actual sprite scaling
			SpriteState CS = StatesNum > 0 ?  States[CurrentState] : InitialState;
				SetSize(CS.SizeX * sx, CS.SizeY * sy);
			#endregion
		}
		
		/// <summary>
		/// X-only form: the text size still follows sx, and SizeY is kept as it is.
		/// </summary>
		public void SetScaleX(float sx) {
			
			#region text only scaling
			if(UseText) {
				if(TextSettings.TextBox) {
						TextSettings.textBox.Size = InitialState.TextSize * sx;
					} else {
						TextSettings.textMesh.characterSize = InitialState.TextSize * sx;	
					}
					
					if(TextSettings.TextOnly) {
						return;
					}
			}
			#endregion
			
			#region sprite scaling
			SpriteState CS = StatesNum > 0 ?  States[CurrentState] : InitialState;
				SetSize(CS.SizeX * sx, SizeY);
			#endregion

		}
		
		/// <summary>
		/// Y-only form: the text size follows sy, and SizeX is kept as it is.
		/// </summary>
		public void SetScaleY(float sy) {
			
			#region text only scaling
			if(UseText) {
				if(TextSettings.TextBox) {
						TextSettings.textBox.Size = InitialState.TextSize * sy;
					} else {
						TextSettings.textMesh.characterSize = InitialState.TextSize * sy;	
					}
					
					if(TextSettings.TextOnly) {
						return;
					}
			}
			#endregion
			
			#region sprite scaling
			SpriteState CS = StatesNum > 0 ?  States[CurrentState] : InitialState;
				SetSize(SizeX, CS.SizeY * sy);
			#endregion

		}
		
		/// <summary>
		/// Crops the base UV rectangle to sU by sV of its span, keeping the anchored side; (Anchor
		/// + 1) / 2 maps the pivot to 0..1. With Anchor 0, UV x 0 and span 1, sU 0.5 gives 0.25 to
		/// 0.75. With Anchor.x -1 it gives 0 to 0.5, matching a quad that shrinks toward Position.
		/// </summary>
		public void SetUVScale(float sU, float sV) {
			#region init
			SpriteState CS = StatesNum > 0 ?  States[CurrentState] : InitialState;
			v2 = (Anchor + Vector2.one)*.5f;
			float sx = CS.UVCoords.x + ((1-sU) * CS.UVSizeU * v2.x );
			float sy = CS.UVCoords.y + ((1-sV) * CS.UVSizeV * v2.y	 );
				
			
			float cx = sx + (CS.UVSizeU*sU);
			float cy = sy + (CS.UVSizeV*sV);
			
			#endregion
			
			SetUV(sx, sy, cx, cy);
		}
		
		/// <summary>
		/// Pushes the current color to the vertex colors and flags the buffer, with no change check
		/// and no text update.
		/// </summary>
		public void SetColor() {
			gui.modified_color = true;
			
			j = reference << 2;
			
			// reset color array
			gui.colors[j].r 		= color.r;
			gui.colors[j].g 		= color.g;
			gui.colors[j].b			= color.b;
			gui.colors[j].a 		= color.a;
			gui.colors[j +  1].r 	= color.r;
			gui.colors[j +  1].g 	= color.g;
			gui.colors[j +  1].b	= color.b;
			gui.colors[j +  1].a 	= color.a;
			gui.colors[j +  2].r 	= color.r;
			gui.colors[j +  2].g 	= color.g;
			gui.colors[j +  2].b	= color.b;
			gui.colors[j +  2].a 	= color.a;
			gui.colors[j +  3].r 	= color.r;
			gui.colors[j +  3].g 	= color.g;
			gui.colors[j +  3].b	= color.b;
			gui.colors[j +  3].a 	= color.a;
		}
		
		/// <summary>
		/// Returns when the color is equal. A text box follows only when CanSetColor is set. A
		/// TextMesh's per-renderer material follows when UseCustomColor is set, and its shared
		/// material, which affects every renderer sharing it, when CanSetColor is set.
		/// </summary>
		public void SetColor(Color col) {
			
			if(color == col) {
				return;
			}
			
			color = col;
			
			if(UseText) {
				if(TextSettings.TextBox) {
					
					if(TextSettings.CanSetColor)
						TextSettings.textBox.Color = col;
				} else {
					if(TextSettings.UseCustomColor) {
						TextSettings._renderer.material.color = color;
					}
					if(TextSettings.CanSetColor) {
						TextSettings._renderer.sharedMaterial.color = color;
					}
				}
			}
			
			gui.modified_color = true;
			
			j = reference << 2;
			
			gui.colors[j].r 		= color.r;
			gui.colors[j].g 		= color.g;
			gui.colors[j].b			= color.b;
			gui.colors[j].a 		= color.a;
			gui.colors[j +  1].r 	= color.r;
			gui.colors[j +  1].g 	= color.g;
			gui.colors[j +  1].b	= color.b;
			gui.colors[j +  1].a 	= color.a;
			gui.colors[j +  2].r 	= color.r;
			gui.colors[j +  2].g 	= color.g;
			gui.colors[j +  2].b	= color.b;
			gui.colors[j +  2].a 	= color.a;
			gui.colors[j +  3].r 	= color.r;
			gui.colors[j +  3].g 	= color.g;
			gui.colors[j +  3].b	= color.b;
			gui.colors[j +  3].a 	= color.a;
		}
		
		/// <summary>
		/// Changes only the alpha, through SetColor.
		/// </summary>
		public void SetAlpha(float alpha) {
			if(color.a == alpha) {
				return;
			}
			
			col = color;
			col.a = alpha;
			SetColor(col);
		}
		
		
		/// <summary>
		/// Copies the two UV corners into the four uv slots, in the same corner order as
		/// WriteVerts.
		/// </summary>
		private void CopyUV() {
			j = reference << 2;
			gui.uvs[j].x    	= UVCoords.x;
			gui.uvs[j].y    	= UVCoords.height;
			gui.uvs[j + 1].x 	= UVCoords.width;
			gui.uvs[j + 1].y 	= UVCoords.height;
			gui.uvs[j + 2].x 	= UVCoords.x;
			gui.uvs[j + 2].y 	= UVCoords.y;
			gui.uvs[j + 3].x  	= UVCoords.width;
			gui.uvs[j + 3].y 	= UVCoords.y;
		}
		
		/// <summary>
		/// Sets both UV corners; CopyUV runs when either corner changed or when gui.modified_uv is
		/// already set.
		/// </summary>
		public void SetUV(float x, float y, float x2, float y2) {
			
			if(x != UVCoords.x || y != UVCoords.y) {
				UVCoords.x = x;
				UVCoords.y = y;

				
				gui.modified_uv = true;
			}
			
			if(x2 != UVCoords.width || y2 != UVCoords.height) {
				UVCoords.width = x2;
				UVCoords.height = y2;
			
				gui.modified_uv = true;
			}
			if(gui.modified_uv) {
				CopyUV();
			}
			
		}
		
		/// <summary>
		/// Sets only the left and upper corner.
		/// </summary>
		public void SetUV1(float x, float y) {
			if(x != UVCoords.x || y != UVCoords.y) {
				UVCoords.x = x;
				UVCoords.y = y;
				
				CopyUV();

				gui.modified_uv = true;
			}
		}
		
		
		/// <summary>
		/// Sets only the right and lower corner.
		/// </summary>
		public void SetUV2(float x, float y) {
			if(x != UVCoords.width || y != UVCoords.height) {
				UVCoords.width = x;
				UVCoords.height = y;
				
				CopyUV();
				
				gui.modified_uv = true;
			}
		}
		
		/// <summary>
		/// Inverse of SetPixelPosition: Position 0.889, 0.5 at 1920x1080 gives pixel 1440, 270.
		/// </summary>
		public Vector2 GetPixelPosition() {
			PixelPos.x = (Position.x / (gui.cam.aspect)* (gui.resolution.x)*.5f) +(gui.resolution.x)*.5f;
			PixelPos.y = -(Position.y * (gui.resolution.y)*.5f) +gui.resolution.y*.5f;
			
			return PixelPos;
		}
		
		/// <summary>
		/// Full pixel size from the half-extents. One Position unit is half the screen height in
		/// pixels, so SizeX 0.1 at 1080 pixels high is 108 pixels; both axes use resolution.y.
		/// </summary>
		public Vector2 GetPixelSize() {
			PixelSize.x = SizeX * gui.resolution.y;
			PixelSize.y = SizeY * gui.resolution.y;
			
			return PixelSize;
		}
		
		
		
		/// <summary>
		/// Restores the snapshot taken by storeInitialState; without StoreInitialState it logs an
		/// error and changes nothing. Position, size, color and roll go through the setters.
		/// UVCoords is assigned directly before SetFrame, which writes uvs only when frames are
		/// used and the frame differs. Text size is restored only for TextMesh text.
		/// </summary>
		public void ResetState() {
			if(!StoreInitialState) {
				Debug.LogError("Sprite->" + gui.name + ": " + name + "non possiede Initial State");
				return;
			}
			
			SetPosition(InitialState.Position.x, InitialState.Position.y);
			SetSize(InitialState.SizeX, InitialState.SizeY);
			
			SetColor(InitialState.color);
			SetRoll(InitialState.Roll);
			
			RollSpeed = InitialState.RollSpeed;
			IsButton = InitialState.IsButton;
			
			UVCoords = InitialState.UVCoords;
			SetFrame (InitialState.CurrentFrame);
			
			if(UseText != InitialState.UseText) {
				TextSettings.go.SetActive(InitialState.UseText && enable);
			}
			
			UseText = InitialState.UseText;
			
			if(UseText) {
				if(!TextSettings.TextBox) {
					TextSettings.textMesh.characterSize = InitialState.TextSize;
				}
				TextSettings.Text = InitialState.Text;
				TextSettings.TextOnly = InitialState.TextOnly;
			}
			
		}
		
		}
	}
