/*
 * Holds game-wide tuning values, resource paths and scene tag names in one static class. Circle
 * reads the center offset, ghost alpha and ball materials, and ComboCountSpawner reads the combo
 * threshold. The suck-in divisors and delay range drive the animations in EatingBallsSpawner and
 * FallingObject.
 */
using UnityEngine;

public static class Constants {

	public const int ballTypes = 5;

	public const int itemBallId = 5;
	public const string itemMaterial = "Circle3Match/Ball/Ball_Item";
		
	public const float shooterHeight = 7f;
	public const float defaultBallForce = 3f;
	
	static Color[] _ballColors = new Color[] {
		new Color(0.133f, 0.603f, 0.501f),
		new Color(0.956f, 0.729f, 0.109f),
		new Color(0.109f, 0.568f, 0.8f),
		new Color(0.815f, 0.184f, 0.149f),
		new Color(0.56f, 0.286f, 0.596f),
		new Color(1, 1, 1f),
	};

	/// <summary>
	/// Indexed by ball id in Circle.SetGhost to load the ghost material.
	/// </summary>
	static string[] _ballMaterials = new[] {
		"Circle3Match/Ball/Ball_Red",
		"Circle3Match/Ball/Ball_Green",
		"Circle3Match/Ball/Ball_Blue",
		"Circle3Match/Ball/Ball_Yellow",
	};

	// balls
	public const float generateDoubleBallsPercentage = 25f;

	/// <summary>
	/// Alpha of the ghost ball's white tint in Circle.SetGhost.
	/// </summary>
	public const float ghostAlpha = 0.6f;
	public const float ghostBaseScale = 1f;
	public const float ghostAnimationRange = 0.125f;
	public const float ghostAnimationSpeed = 1.5f;

	public const float minIgnoreSpawnDegree = 225f;
	public const float maxIgnoreSpawnDegree = 315f;

	public const int clearCount = 100;

	public const float chainBonusRate = 2f;
    /// <summary>
    /// Chains below this count show no combo text.
    /// </summary>
    public const int minChainCountToShowCombo = 2;

	/// <summary>
	/// Z coordinate of the circle's center; Circle.Awake places the circle there.
	/// </summary>
	public const float circleCenterOffset = -2f;

	/// <summary>
	/// FallingObject draws a random time in seconds between these two for its suck-in.
	/// </summary>
	public const float timeBeforeSuckInAnimMin = 0.5f;
	public const float timeBeforeSuckInAnimMax = 1.1f;
	public const float jumpTime = 0.83f;

	public static Color[] ballColors {
		get { return Constants._ballColors; }
	}
	
	public static string[] ballMaterials {
		get { return Constants._ballMaterials; }
	}

	public const int nextDrops = 5;
	public const float timeBeforeReadyGo = 1f;
	public const float defaultTime = 30f;
	public const float circleClearTime = 30f;

	public const int itemChainCount = 3;
	
	public const float circleMinRatio = 1.5f;
	public const float circleMaxRatio = 10f;

	public const float movementDivisor = 2f;
	/// <summary>
	/// Returned by the divisor callbacks passed to BeginMove and BeginResize in the suck-in
	/// animations.
	/// </summary>
	public const float beingSuckedInDivisor = 5f;
	public const float beingSuckedInSizeDivisor = 9f;

	public const int warningCircleSize = 32;
	public const int gameoverCircleSize = 35;

    // tags of gameobjects/views
    public const string gameUICameraTag = "GameUICamera";
    public const string macarouRunInTargetTag = "Macarou Run In Target";
    public const string macarouJumpInTargetTag = "Macarou Jump In Target";
    public const string macarouExitTargetTag = "Macarou Exit Target";
    public const string macarouEntranceStartPointTag = "Macarou Entrance Start Point";
    public const string macarouFloorCenterPointTag = "Macarou Floor Center";
	public const string macarouFullPointTag = "Macarou Full Point";

    public const string macarouHostPrefab = "Circle3Match/Macarou Host";

    static Vector3 macarouSmallScale = new Vector3(0.6f, 0.6f, 1);
    static Vector3 macarouNormalScale = Vector3.one;

    public static float suckInRange = 0.2f;

    static string[] macarouStartPointTags =
    {
        "Macarou Start Point 1",
        "Macarou Start Point 2",
        "Macarou Start Point 3",
    };

    static string[] macarouEndGamePointTags =
    {
        "Macarou End Game Point 1",
        "Macarou End Game Point 2",
        "Macarou End Game Point 3",
    };

    public static Vector3 MacarouSmallScale
    {
        get { return macarouSmallScale; }
    }
    public static Vector3 MacarouNormalScale
    {
        get { return macarouNormalScale; }
    }

    /// <summary>
    /// Valid indices are 0 to 2, one for each tag in the array.
    /// </summary>
    public static string GetMacarouStartPointTag(int index)
    {
        return macarouStartPointTags[index];
    }

    /// <summary>
    /// Valid indices are 0 to 2, as for the start point tags.
    /// </summary>
    public static string GetMacarouEndGamePointTag(int index)
    {
        return macarouEndGamePointTags[index];
    }
}
