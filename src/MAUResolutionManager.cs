/*
 * Keeps static layout values for the current screen. ChangeResolution takes the longer screen side
 * as width, picks a 4:3, 16:9 or other aspect, and builds a 16:9 game rect, a reference-space
 * height and top and bottom margins. It then pushes these to the viewport manager, the main
 * camera, input and a ResolutionChange event. Update calls it whenever the screen size differs
 * from WholeScreenRect, and OnGUI then starts a coroutine that reapplies the camera rect once the
 * world is initialized. The static helpers turn world, mouse and pixel positions into reference
 * units with these values.
 */
using UnityEngine;
using System.Collections;

public class MAUResolutionManager : MonoBehaviour {
	public static Rect WholeScreenRect; // Rect에 경우 화면 사이즈 - 이게 카툰 렌더 기준, 이건 아직 UI 렌더링 기준과 다름
	public static Rect GameScreenRect; // Rect에 경우 화면 사이즈 - game rect 사이즈
	public static float BottomSpace; // 위 아래 남는 부분 - Normal 기준
	public static float TopSpace;
	public static int ExtraBottomSpace; // 실제 배율에서 남는 부분
	public static int HalfExtraBottomSpace;
	public static Vector2 WholeScreenReferenceResolution = new Vector2(MAUConstants.REFERENCE_RESOLUTION_WIDTH, MAUConstants.REFERENCE_RESOLUTION_HEIGHT); // Whole Screen 기준으로 참조 Zone이 얼만큼 나오는지

	/// <summary>
	/// Update sets this after a recalculation and OnGUI clears it, so the camera coroutine starts
	/// once per change.
	/// </summary>
	private bool changed = false;
	public static AspectRatio aspectRatio = AspectRatio._16_9; // 지금 기기 aspect ratio

	public static Vector2 aspectRatioFromReferenceResolution = Vector2.one; // 기준에서 실제 배율 변화 %, x는 width y는 height
	public static Vector2 aspectRatioFromCurrentResolutionToReference = Vector2.one; // 실제에서 기준 배율 변화 %, x는 width, y는 height

	// Safe Area
	public static Vector2 safeAreaSize
	{
		get { return new Vector2(safeAreaRect.width, safeAreaRect.height); }
	}

	public static Rect safeAreaRect
	{
		get
		{
			// The safe area is inset by 5% of the reference size on each side; a 1920 by 1080
			// reference gives a rect at (96, 54) sized 1728 by 972.
			const float SAFE_ZONE_SIZE = 0.05f;

			float widthSafeZone = WholeScreenReferenceResolution.x * SAFE_ZONE_SIZE;
			float heightSafeZone = WholeScreenReferenceResolution.y * SAFE_ZONE_SIZE;

			return new Rect(widthSafeZone, heightSafeZone, WholeScreenReferenceResolution.x-(widthSafeZone*2), WholeScreenReferenceResolution.y-(heightSafeZone*2));
		}
	}

	void Awake()
	{
	}

	public static void SetDefaultResolution()
	{
	}

	float deltaTime = 0.0f;

	/// <summary>
	/// Polling the size each frame catches window resizing (rotation alone keeps the same layout);
	/// the check against WholeScreenRect also runs the first recalculation, since it starts empty.
	/// </summary>
	void Update()
	{
		if (WholeScreenRect.width != Mathf.Max(Screen.width, Screen.height) || WholeScreenRect.height != Mathf.Min(Screen.width, Screen.height))
		{
			ChangeResolution();
			changed = true;
		}

		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
	}

	void OnGUI()
	{
		if (changed)
		{
			changed = false;
			// The flag set in Update is consumed on the next GUI pass, which starts the camera
			// adjustment as a coroutine.
			StartCoroutine(AdjustCameraRect());
		}
	}

	IEnumerator AdjustCameraRect()
	{
		// Waits every frame until MAUWorld exists and reports itself initialized, then another 0.1
		// s, before touching Camera.main.
		while(MAUWorld.Instance == null || MAUWorld.Instance.isInitialized == false)
		{
			yield return null;
		}

		yield return new WaitForSeconds(0.1f);

		// The camera first gets the whole normalized viewport, and one frame later it gets
		// GameScreenRect in pixels.
		Camera.main.rect = new Rect(0, 0, 1, 1); // Adjust Camera Rect

		yield return null;

		Camera.main.pixelRect = GameScreenRect;
	}

	public static void ChangeResolution()
	{
		// Width is always the longer screen side and height the shorter, so a portrait screen is
		// handled as landscape.
		int calc_screenWidth = Screen.width > Screen.height ? Screen.width : Screen.height;
		int calc_screenHeight = Screen.width > Screen.height ? Screen.height : Screen.width;

		WholeScreenRect = new Rect(0, 0, calc_screenWidth, calc_screenHeight);

		// The game rect is always 16:9 at full width: 1920 wide gives 1080 tall, and 1024 wide
		// gives 576 tall.
		GameScreenRect = new Rect(0, 0, calc_screenWidth, (calc_screenWidth * 9) / 16f);

		float screenAspect = ((float)calc_screenWidth) / calc_screenHeight;

		// The aspect is truncated to hundredths before matching: 1024/768 gives 133 (4:3) and
		// 1920/1080 gives 177 (16:9), while 16:10 gives 160 and falls to Other.
		int appliedScreenAspect = (int)(screenAspect * 100);

		const int _4_3 = 133;
		const int _16_9 = 177;
		
		if (appliedScreenAspect == _4_3) {
			aspectRatio = AspectRatio._4_3;
			// 4:3 places the rect 15% up from the bottom instead of centring it; on a screen 768
			// high, y is 115.2, which leaves 76.8 above the 576-high rect.
			GameScreenRect.y = 0.15f * calc_screenHeight;
		} else if (appliedScreenAspect == _16_9) {
			aspectRatio = AspectRatio._16_9;
			// Centred vertically; at exactly 16:9 the rect fills the height, so y is 0.
			GameScreenRect.y = calc_screenHeight / 2f - GameScreenRect.height/2.0f;
		} else {
			aspectRatio = AspectRatio.Other;
			GameScreenRect.y = calc_screenHeight / 2f - GameScreenRect.height/2.0f;
		}

		Debug.LogFormat("[CALVETIAResolutionManager] Change Resolution: {0}x{1} Aspect: {2}", calc_screenWidth, calc_screenHeight, aspectRatio.ToString());

		// The reference width stays fixed and the reference height follows the screen aspect.
		WholeScreenReferenceResolution = new Vector2(MAUConstants.REFERENCE_RESOLUTION_WIDTH, MAUConstants.REFERENCE_RESOLUTION_WIDTH / screenAspect);

		// 4:3 uses fixed margins, while other aspects split the extra reference height evenly
		// between bottom and top.
		BottomSpace = aspectRatio == AspectRatio._4_3 ? 216f : (WholeScreenReferenceResolution.y - MAUConstants.REFERENCE_RESOLUTION_HEIGHT) * 0.5f;
		TopSpace = aspectRatio == AspectRatio._4_3 ? 144f : (WholeScreenReferenceResolution.y - MAUConstants.REFERENCE_RESOLUTION_HEIGHT) * 0.5f;

		// Only 4:3 has extra bottom space: 216 − 144 = 72, halved to 36; other aspects get 0.
		ExtraBottomSpace = aspectRatio == AspectRatio._4_3 ? (int)(BottomSpace - TopSpace) : 0;
		HalfExtraBottomSpace = aspectRatio == AspectRatio._4_3 ? (int)(ExtraBottomSpace * 0.5f) : 0;

		// MAUViewportManager.Instance must already exist here. For 4:3, 246 − 216 = 30, which is
		// below 32, so Mathf.Clamp returns 32.
		MAUViewportManager.Instance.ViewportsPositionSafeZone.yMax = MAUConstants.REFERENCE_RESOLUTION_HEIGHT - Mathf.Clamp(246f - BottomSpace, 32f, 246f - BottomSpace);

		Rect? cameraRectInfo = null;

		// Without a main camera, the event carries a null camera rect.
		if (Camera.main != null)
		{
			Camera.main.pixelRect = GameScreenRect;
			cameraRectInfo = Camera.main.rect;
		}

		// The x of both ratios is always 1, because the reference width is never scaled.
		aspectRatioFromReferenceResolution = new Vector2(WholeScreenReferenceResolution.x / MAUConstants.REFERENCE_RESOLUTION_WIDTH, WholeScreenReferenceResolution.y / MAUConstants.REFERENCE_RESOLUTION_HEIGHT);
		aspectRatioFromCurrentResolutionToReference = new Vector2(MAUConstants.REFERENCE_RESOLUTION_WIDTH / WholeScreenReferenceResolution.x, MAUConstants.REFERENCE_RESOLUTION_HEIGHT / WholeScreenReferenceResolution.y);

		// Input is dirtied and the event sent only after every static value is updated, so
		// listeners read the new values.
		MAUInput.SetDirty();
		MAUMessaging.Send(GameEvent.ResolutionChange, cameraRectInfo, GameScreenRect, aspectRatio);
	}

	void OnLevelWasLoaded(int level)
	{
		// Reapplies the game rect to the main camera after each level load.
		Camera.main.pixelRect = GameScreenRect;
	}

	public static Vector3 GetCalcFinalScreenPosition(Vector3 _vPos)
	{
		// 월드 좌표 -> Screen 좌표
		Vector3 vPlayPos = MAUWorld.Instance.GetLogicCamera().WorldToScreenPoint(_vPos);

		// Scales pixels by the reference size over the screen size, then shifts y down by
		// BottomSpace.
		vPlayPos.x = vPlayPos.x * MAUConstants.REFERENCE_RESOLUTION_WIDTH / Screen.width;
		vPlayPos.y = vPlayPos.y * WholeScreenReferenceResolution.y / Screen.height - BottomSpace;

		return vPlayPos;
	}

	public static Vector3 GetMousePositionFromTopLeft()
	{
		// Flips y so it counts down from the top, using the game rect's height rather than the
		// screen's.
		float y = GameScreenRect.height - MAUInput.mousePosition.y;

		return new Vector3(MAUInput.mousePosition.x, y, MAUInput.mousePosition.z);
	}

	public static Vector3 GetMousePositionUsingReferenceResolution()
	{
		return new Vector3(MAUInput.mousePosition.x * MAUConstants.REFERENCE_RESOLUTION_WIDTH / Screen.width, MAUInput.mousePosition.y * WholeScreenReferenceResolution.y / Screen.height, MAUInput.mousePosition.z);
	}

	public static Vector3 GetMousePositionFromTopLeftUsingReferenceResolution()
	{
		float y = GameScreenRect.height - MAUInput.mousePosition.y;

		// Unlike GetRectUsingReferenceResolution, this conversion does not subtract BottomSpace.
		return GetPointUsingReferenceResolution(new Vector3(MAUInput.mousePosition.x, y, MAUInput.mousePosition.z));
	}

	public static Vector3 GetPointUsingReferenceResolution(Vector3 point)
	{
		return new Vector3(point.x * MAUConstants.REFERENCE_RESOLUTION_WIDTH / Screen.width, point.y * WholeScreenReferenceResolution.y / Screen.height, point.z);
	}

	// 주의
	public static Rect GetRectUsingReferenceResolution(Rect rect)
	{
		// Only the position is shifted by BottomSpace; width and height are just scaled.
		return new Rect(rect.x * MAUConstants.REFERENCE_RESOLUTION_WIDTH / Screen.width, rect.y * WholeScreenReferenceResolution.y / Screen.height - BottomSpace,
			rect.width * MAUConstants.REFERENCE_RESOLUTION_WIDTH / Screen.width, rect.height * WholeScreenReferenceResolution.y / Screen.height);
	}
}
