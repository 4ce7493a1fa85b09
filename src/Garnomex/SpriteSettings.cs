/*
 * Serializable groups of a sprite's settings: a stored look, a frame sheet, its text, a driving
 * transform and links to other sprites by name. They only hold data. Fields marked NonSerialized
 * are not saved with the object and get their values while the game runs.
 */
using System;
using UnityEngine;

namespace Garnomex {
	/// <summary>
	/// A stored look of a sprite, applied by SetState and blended to by LerpToState.
	/// </summary>
	[Serializable]
	public class SpriteState {
		// what LerpToState blends
		public enum StateConfigs {
			/// <summary>
			/// Unity saves an enum by its number, 0 to 2 here, so reordering these values changes
			/// what saved objects mean.
			/// </summary>
			POSITION_SIZE_ROLL,
			COLOR,
			POSITION_SIZE_ROLL_COLOR
		}
		
		public Vector3 Position;
		public Vector2 Offset;
		public Vector2 Anchor;
		public float SizeX;
		public float SizeY;
		public float Roll;
		public float RollSpeed;
		public Color color = Color.white;
		public Rect UVCoords;
		public float UVSizeU;
		public float UVSizeV;
		public int CurrentFrame;
		public bool IsButton;
		public float TouchScale = 1f;
		public bool UseText;
		public bool TextOnly;
		public string Text;
		public float TextSize;
		public Color TextColor = Color.white;
		public int StartState;
	}
	
	[Serializable]
	public class SpriteFrames {
		public int FramesX = 1;
		public int FramesY = 1;
		public float FrameRate;
		public bool StartAtFrameZero;
		public bool ZeroFrameOnEnable;
		public int CurrentFrame;
		
		[NonSerialized]
		public int maxframes;
		[NonSerialized]
		public float floatFrame;
	}
	
	[Serializable]
	public class SpriteText {
		public string Text;
		public float WrapLenght;
		public bool TextOnly;
		public TextAsset FromFile;
		public bool Localized;
		public string LocalizationTag;
		
		// text mesh
		public Font font;
		public Material FontMaterial;
		public bool CanSetColor;
		public bool UseCustomColor;
		
		// text box
		public bool TextBox;
		public bool LockWidth;
		/// <summary>
		/// global:: is needed because inside SpriteText the name TextBox means the bool field
		/// above, not the namespace.
		/// </summary>
		public global::TextBox.CCFont CCfont;
		
		// the text object, built by GarnomexSprite.Init
		public GameObject go;
		public Transform _transform;
		public MeshRenderer _renderer;
		public TextMesh textMesh;
		/// <summary>
		/// global:: is needed here for the same reason as for CCfont.
		/// </summary>
		public global::TextBox.CCText textBox;
	}
	
	[Serializable]
	public class SpriteDriven {
		/// <summary>
		/// Which axes of the driver's position the sprite follows; XY, the first value, is the
		/// default.
		/// </summary>
		public enum TRANSLATION_MASK {
			XY,
			X,
			Y
		}
		
		public Transform Driver;
		public Vector2 Offset;
		public bool Translation;
		public TRANSLATION_MASK TranslationMask;
		public bool Roll;
		public bool Scale;
		
		// read from the driver's D_GUI_Tracker
		public bool Alpha;
		public bool Frames;
		public bool Enable;
		
		[NonSerialized]
		public D_GUI_Tracker Tracker;
	}
	
	/// <summary>
	/// Layout links by sprite name; Init turns each name into the index below it.
	/// </summary>
	[Serializable]
	public class SpriteLink {
		public bool LinkLeft;
		public string Left;
		public bool LinkRight;
		public string Right;
		public bool LinkTop;
		public string Top;
		public bool LinkBottom;
		public string Bottom;
		public bool LinkTouchArea;
		public string TouchArea;
		public bool LinkWidthTo;
		public string WidthTo;
		public bool LinkHeightTo;
		public string HeightTo;
		public bool LinkX;
		public string X;
		public bool LinkY;
		public string Y;
		
		/// <summary>
		/// One index for each link name above, in the same order; none of them is saved.
		/// </summary>
		[NonSerialized]
		public int left, right, top, bottom, touchArea, widthTo, heightTo, x, y;
	}
	
	[Serializable]
	public class SpriteNavigation {
	}
}
