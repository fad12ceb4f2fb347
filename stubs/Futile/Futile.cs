// Stand-in for Futile's root behaviour, FutileParams and FScreen: a fixed portrait phone screen, stage, managers and per-frame signals.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>The Futile behaviour: Init builds the stage and managers; Update pumps touches then the update signals.</summary>
public class Futile : MonoBehaviour
{
	public delegate void FutileUpdateDelegate();

	public static Futile instance;
	public static FScreen screen;
	public static FStage stage;
	public static FAtlasManager atlasManager;
	public static FTouchManager touchManager;
	public static float displayScale = 1f;
	public static float displayScaleInverse = 1f;
	public static float resourceScale = 1f;
	public static float resourceScaleInverse = 1f;
	public static float scaleMultiplier = 1f;
	public static string resourceSuffix = "";

	public event FutileUpdateDelegate SignalUpdate;
	public event FutileUpdateDelegate SignalAfterUpdate;
	public event FutileUpdateDelegate SignalLateUpdate;

	private FutileParams mParams;

	private void Awake()
	{
		instance = this;
	}

	/// <summary>Picks the resolution level for the stand-in screen and builds screen, stage and managers.</summary>
	public void Init(FutileParams futileParams)
	{
		mParams = futileParams;
		var pixelSize = new Vector2(FScreen.StandInPixelWidth, FScreen.StandInPixelHeight);
		float longest = Math.Max(pixelSize.x, pixelSize.y);
		FResolutionLevel chosen = null;
		foreach (var level in futileParams.resLevels)
		{
			if (level.maxLength >= longest && (chosen == null || level.maxLength < chosen.maxLength)) chosen = level;
		}
		if (chosen == null)
		{
			foreach (var level in futileParams.resLevels)
			{
				if (chosen == null || level.maxLength > chosen.maxLength) chosen = level;
			}
		}
		if (chosen == null) chosen = new FResolutionLevel { maxLength = longest, displayScale = 1f, resourceScale = 1f, resourceSuffix = "" };

		displayScale = chosen.displayScale;
		displayScaleInverse = 1f / displayScale;
		resourceScale = chosen.resourceScale;
		resourceScaleInverse = 1f / resourceScale;
		resourceSuffix = chosen.resourceSuffix;
		scaleMultiplier = displayScale / resourceScale;

		screen = new FScreen(pixelSize.x, pixelSize.y, displayScale, resourceScale, futileParams.origin);
		stage = new FStage("Futile.stage");
		atlasManager = new FAtlasManager();
		touchManager = new FTouchManager();
	}

	private void Update()
	{
		if (touchManager != null) touchManager.Update();
		SignalUpdate?.Invoke();
		SignalAfterUpdate?.Invoke();
	}

	private void LateUpdate()
	{
		SignalLateUpdate?.Invoke();
	}

	private void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
			screen = null;
			stage = null;
			atlasManager = null;
			touchManager = null;
		}
	}
}

/// <summary>One screen-size level: screens up to maxLength pixels use this display scale and resource suffix.</summary>
public class FResolutionLevel
{
	public float maxLength;
	public float displayScale;
	public float resourceScale;
	public string resourceSuffix;
}

/// <summary>Options given to Futile.Init.</summary>
public class FutileParams
{
	public List<FResolutionLevel> resLevels = new List<FResolutionLevel>();
	public Vector2 origin = new Vector2(0.5f, 0.5f);
	public bool supportsLandscapeLeft;
	public bool supportsLandscapeRight;
	public bool supportsPortrait;
	public bool supportsPortraitUpsideDown;
	public int targetFrameRate = 60;
	public Color backgroundColor = Color.black;
	public bool shouldLerpToNearestResolutionLevel = true;

	public FutileParams(bool supportsLandscapeLeft, bool supportsLandscapeRight, bool supportsPortrait, bool supportsPortraitUpsideDown)
	{
		this.supportsLandscapeLeft = supportsLandscapeLeft;
		this.supportsLandscapeRight = supportsLandscapeRight;
		this.supportsPortrait = supportsPortrait;
		this.supportsPortraitUpsideDown = supportsPortraitUpsideDown;
	}

	public FResolutionLevel AddResolutionLevel(float maxLength, float displayScale, float resourceScale, string resourceSuffix)
	{
		var level = new FResolutionLevel
		{
			maxLength = maxLength,
			displayScale = displayScale,
			resourceScale = resourceScale,
			resourceSuffix = resourceSuffix,
		};
		resLevels.Add(level);
		return level;
	}
}

/// <summary>Screen size in pixels and in stage points (pixels / displayScale).</summary>
public class FScreen
{
	/// <summary>Stand-in only: the fixed pixel size of the pretended portrait phone.</summary>
	public const float StandInPixelWidth = 640f;
	public const float StandInPixelHeight = 1136f;

	public float pixelWidth;
	public float pixelHeight;
	public float width;
	public float height;
	public float halfWidth;
	public float halfHeight;
	public float originX;
	public float originY;
	public float displayScale;
	public float resourceScale;

	public FScreen(float pixelWidth, float pixelHeight, float displayScale, float resourceScale, Vector2 origin)
	{
		this.pixelWidth = pixelWidth;
		this.pixelHeight = pixelHeight;
		this.displayScale = displayScale;
		this.resourceScale = resourceScale;
		width = pixelWidth / displayScale;
		height = pixelHeight / displayScale;
		halfWidth = width / 2f;
		halfHeight = height / 2f;
		originX = origin.x;
		originY = origin.y;
	}

	public bool IsLandscape() { return width > height; }

	/// <summary>Stand-in helper: a pixel position (origin bottom-left) in stage points.</summary>
	public Vector2 PixelToStage(Vector2 pixel)
	{
		return new Vector2((pixel.x - pixelWidth * originX) / displayScale, (pixel.y - pixelHeight * originY) / displayScale);
	}

	/// <summary>Stand-in helper: a stage point as a pixel position (origin bottom-left).</summary>
	public Vector2 StageToPixel(Vector2 point)
	{
		return new Vector2(point.x * displayScale + pixelWidth * originX, point.y * displayScale + pixelHeight * originY);
	}
}
