/*
 * Drives a ProCamera2D rig on the same GameObject, exposed as a singleton, and animates its
 * settings with DOTween: numeric boundaries, follow offset and smoothness, zoom by camera depth,
 * global time scale and shake presets. Awake caches the component references and the starting
 * boundary-use flags, and every other method depends on them, so it must run first. A float
 * parameter left at the sentinel defaultFloat means "leave this value unchanged". Timed changes
 * are tweens tagged with string ids, so a newer call can kill an older one, while bool flags block
 * overlapping zoom, smoothness and time-scale requests.
 */
using DG.Tweening;
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;

public class CameraControllerBase : SingletonBind<CameraControllerBase>
{
	/// <summary>
	/// Sentinel for "not given"; because of it, a boundary, offset or smoothness can never be set
	/// to exactly -11.113.
	/// </summary>
	protected const float defaultFloat = -11.113f;
	[HideInInspector]
	public Camera mainCamera;

	[HideInInspector]
	public ProCamera2D ProCam;

	[HideInInspector]
	public ProCamera2DShake ShakeCamera;

	[HideInInspector]
	public ProCamera2DNumericBoundaries ProCamBounds;

	[HideInInspector]
	public ProCamera2DForwardFocus ProCamFocus;

	[HideInInspector]
	public ProCamera2DLimitDistance ProCamLimit;

	[HideInInspector]
	public ProCamera2DTriggerBoundaries ProCamTriggerBounds;

	[HideInInspector]
	public ProCamera2DTriggerZoom ProCamTriggerZoom;

	[SerializeField]
	private float minDethCam = -10f;

	[SerializeField]
	private float maxDepthCam = -8f;

	[SerializeField]
	private Ease easeZoomIn = Ease.InQuad;

	[SerializeField]
	private Ease easeZoomOut = Ease.OutQuad;

	private bool useTopBound;

	private bool useBotBound;

	private bool useLeftBound;

	private bool useRightBound;

	private const string zoomID = "zoomID";

	[SerializeField]
	private float delayAffectIn = 0.02f;

	[SerializeField]
	private float delayAffectOut = 0.02f;

	private bool zooming;

	[Header("Config")]
	[SerializeField]
	private bool lockingZoom;

	private bool changingHorSmoothness;

	private bool changingVerSmoothness;

	private const string horSmoothnessID = "HorSmoothness";

	private float timeScalingFadingIn = 0.005f;

	private float timeScalingFadingOut = 0.015f;

	private bool timeScaling;

	protected bool isDefault(float val)
	{
		return val == defaultFloat;
	}

	/// <summary>
	/// Throws on the boundary reads if no ProCamera2DNumericBoundaries sits on this GameObject,
	/// since the flags are read without a null check.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		mainCamera = GetComponent<Camera>();
		ProCam = GetComponent<ProCamera2D>();
		ProCamBounds = GetComponent<ProCamera2DNumericBoundaries>();
		ProCamFocus = GetComponent<ProCamera2DForwardFocus>();
		ProCamLimit = GetComponent<ProCamera2DLimitDistance>();
		ShakeCamera = GetComponent<ProCamera2DShake>();
		ProCamTriggerBounds = GetComponent<ProCamera2DTriggerBoundaries>();
		ProCamTriggerZoom = GetComponent<ProCamera2DTriggerZoom>();
		// Snapshot of the starting flags, which ResetUseBoundaries restores after SetUseBoundaries
		// changes them.
		useTopBound = ProCamBounds.UseTopBoundary;
		useBotBound = ProCamBounds.UseBottomBoundary;
		useLeftBound = ProCamBounds.UseLeftBoundary;
		useRightBound = ProCamBounds.UseRightBoundary;
	}

	protected virtual void OnEnable()
	{
		mainCamera.transparencySortMode = TransparencySortMode.Orthographic;
	}

	public virtual void SetBoundaries(float top = defaultFloat,float bottom = defaultFloat, float left = defaultFloat, float right = defaultFloat, float transtionDuration = 0f)
	{
		// The sentinel is checked before the offset is added, so an omitted bottom stays equal to
		// the sentinel and is still skipped below; a given bottom of 2 becomes 3.7.
		if (bottom != defaultFloat)
		{
			bottom += 1.7f; //offset
			
		}
		// A zero duration writes the values at once; any other duration tweens each given edge
		// from its current value.
		if (transtionDuration == 0f)
		{
			if (!isDefault(top))
			{
				ProCamBounds.TopBoundary = top;
			}
			if (!isDefault(bottom))
			{
				ProCamBounds.BottomBoundary = bottom;
			}
			if (!isDefault(left))
			{
				ProCamBounds.LeftBoundary = left;
			}
			if (!isDefault(right))
			{
				ProCamBounds.RightBoundary = right;
			}
		}
		else
		{
			// Each edge tween carries its own id, so a second call replaces the running tween for
			// that edge.
			if (!isDefault(top))
			{
				DOTween.Kill("TopBoundaryID", false);
				DOTween.To(delegate(float value)
				{
					ProCamBounds.TopBoundary = value;
				}, ProCamBounds.TopBoundary, top, transtionDuration).SetId("TopBoundaryID");
			}
			if (!isDefault(bottom))
			{
				DOTween.Kill("BottomBoundaryID", false);
				DOTween.To(delegate(float value)
				{
					ProCamBounds.BottomBoundary = value;
				}, ProCamBounds.BottomBoundary, bottom, transtionDuration).SetId("BottomBoundaryID");
			}
			if (!isDefault(left))
			{
				DOTween.Kill("LeftBoundaryID", false);
				DOTween.To(delegate(float value)
				{
					ProCamBounds.LeftBoundary = value;
				}, ProCamBounds.LeftBoundary, left, transtionDuration).SetId("LeftBoundaryID");
			}
			if (!isDefault(right))
			{
				DOTween.Kill("RightBoundaryID", false);
				DOTween.To(delegate(float value)
				{
					ProCamBounds.RightBoundary = value;
				}, ProCamBounds.RightBoundary, right, transtionDuration).SetId("RightBoundaryID");
			}
		}
	}

	public virtual void ResetUseBoundaries()
	{
		ProCamBounds.UseTopBoundary = useTopBound;
		ProCamBounds.UseBottomBoundary = useBotBound;
		ProCamBounds.UseLeftBoundary = useLeftBound;
		ProCamBounds.UseRightBoundary = useRightBound;
	}

	public virtual void SetUseBoundaries(bool top, bool bot, bool left, bool right)
	{
		ProCamBounds.UseTopBoundary = top;
		ProCamBounds.UseBottomBoundary = bot;
		ProCamBounds.UseLeftBoundary = left;
		ProCamBounds.UseRightBoundary = right;
	}

	public virtual void DoZoomCam(float zoomVal, float transtionDurationIn, float affectDuration, bool autoZoomout = true, float lockingZoomDuration = 0f, float transtionDurationOut = 0.2f)
	{
		Vector3 position = mainCamera.transform.position;
		// Zero affectDuration applies an instant, clamped depth change and ignores lockingZoom and
		// the depth-limit checks below.
		if (affectDuration == 0f)
		{
			SetCameraPosition(position.x, position.y, position.z + zoomVal);
			return;
		}
		if (!lockingZoom)
		{
			// Skips the request when the camera is already at minDethCam and zoomVal would go
			// lower or stay, e.g. z = -10 and zoomVal = -1.
			if (position.z != minDethCam || !(zoomVal <= 0f))
			{
				// Likewise skips when already at maxDepthCam and zoomVal is zero or positive.
				if (position.z != maxDepthCam || !(zoomVal >= 0f))
				{
					DOTween.Kill("zoomID", false);
					// Example: z = -9 and zoomVal = 2 gives -7, clamped to maxDepthCam, so -8.
					float depth = Mathf.Clamp(position.z + zoomVal, minDethCam, maxDepthCam);
					zooming = true;
					if (lockingZoomDuration > 0f)
					{
						LockZoom(lockingZoomDuration);
					}
					// The zoom-in and the delayed zoom-out share the id zoomID, so the Kill above
					// also cancels a pending zoom-out from an earlier call.
					DOVirtual.DelayedCall(delayAffectIn, delegate
					{
						mainCamera.transform.DOMoveZ(depth, transtionDurationIn).OnComplete(delegate
						{
							ProCam.CalculateScreenSize();
						}).SetId("zoomID")
							.SetEase(easeZoomIn);
						if (autoZoomout)
						{
							DOVirtual.DelayedCall(affectDuration, delegate
							{
								zooming = false;
								// Returns to the minDethCam depth rather than to the depth before
								// the zoom.
								depth = Mathf.Clamp(minDethCam, minDethCam, maxDepthCam);
								// Screen size is recalculated both when the move starts and when
								// it ends, so ProCamera2D's view size follows the new depth.
								mainCamera.transform.DOMoveZ(depth, transtionDurationOut).OnStart(delegate
								{
									ProCam.CalculateScreenSize();
								}).OnComplete(delegate
								{
									ProCam.CalculateScreenSize();
								})
									.SetEase(easeZoomOut);
							}).SetId("zoomID");
						}
					}).SetId("zoomID");
				}
			}
		}
	}

	/// <summary>
	/// Sets lockingZoom for the given seconds, during which DoZoomCam ignores every timed request.
	/// </summary>
	public virtual void LockZoom(float duration)
	{
		lockingZoom = true;
		DOVirtual.DelayedCall(duration, delegate
		{
			lockingZoom = false;
		});
	}

	private void SetCameraPosition(float x, float y, float z)
	{
		mainCamera.transform.position = new Vector3(x, y, Mathf.Clamp(z, minDethCam, maxDepthCam));
	}

	public virtual void SetOffset(float x = defaultFloat, float y = defaultFloat)
	{
		if (!isDefault(x))
		{
			ProCam.OffsetX = x;
		}
		if (!isDefault(y))
		{
			ProCam.OffsetY = y;
		}
	}

	/// <summary>
	/// Lets other code hold the horizontal flag so that timed horizontal changes in
	/// SetFollowSmoothness are ignored.
	/// </summary>
	public virtual void LockChangeHorSmoothness(bool state)
	{
		changingHorSmoothness = state;
	}

	/// <summary>
	/// A timed change is temporary: the value is tweened to the target over duration, then tweened
	/// back over 0.05 s to the value it had when the call began.
	/// </summary>
	public virtual void SetFollowSmoothness(float horizontal = defaultFloat, float vertical = defaultFloat, float duration = 0f)
	{
		if (!isDefault(horizontal))
		{
			if (duration == 0f)
			{
				ProCam.HorizontalFollowSmoothness = horizontal;
			}
			else if (!changingHorSmoothness)
			{
				DOTween.Kill("HorSmoothness", false);
				// Captured before the tween so the restore step knows the value to return to.
				float curHorSmoothness = ProCam.HorizontalFollowSmoothness;
				DOTween.To(delegate(float val)
				{
					ProCam.HorizontalFollowSmoothness = val;
				}, ProCam.HorizontalFollowSmoothness, horizontal, duration).OnStart(delegate
				{
					changingHorSmoothness = true;
				}).OnComplete(delegate
				{
					DOTween.To(delegate(float val)
					{
						ProCam.HorizontalFollowSmoothness = val;
					}, ProCam.HorizontalFollowSmoothness, curHorSmoothness, 0.05f).OnComplete(delegate
					{
						changingHorSmoothness = false;
					});
				})
					.SetId("HorSmoothness");
			}
		}
		if (isDefault(vertical))
		{
			return;
		}
		if (duration == 0f)
		{
			ProCam.VerticalFollowSmoothness = vertical;
			return;
		}
		// The vertical tween has no id, so nothing kills it; overlap is prevented only by
		// changingVerSmoothness.
		if (!changingVerSmoothness)
		{
			float curVerSmoothness = ProCam.VerticalFollowSmoothness;
			DOTween.To(delegate(float val)
			{
				ProCam.VerticalFollowSmoothness = val;
			}, ProCam.VerticalFollowSmoothness, vertical, duration).OnStart(delegate
			{
				changingVerSmoothness = true;
			}).OnComplete(delegate
			{
				DOTween.To(delegate(float val)
				{
					ProCam.VerticalFollowSmoothness = val;
				}, ProCam.VerticalFollowSmoothness, curVerSmoothness, 0.05f).OnComplete(delegate
				{
					changingVerSmoothness = false;
				});
			});
		}
	}

	/// <summary>
	/// Zero duration sets Time.timeScale at once and leaves it; otherwise the scale fades to factor
	/// over timeScalingFadingIn, holds for duration, then fades back to 1 over
	/// timeScalingFadingOut.
	/// </summary>
	public virtual void SetTimeScale(float factor = 0.1f, float duration = 0.3f, float fadingInDuration = 0.1f, float delayDuration = 0f)
	{
		if (duration == 0f)
		{
			Time.timeScale = factor;
			return;
		}
		// A request arriving while a timed change is running is dropped.
		if (!timeScaling)
		{
			DOVirtual.DelayedCall(delayDuration, delegate
			{
				DOTween.To(delegate(float val)
				{
					Time.timeScale = val;
				}, Time.timeScale, factor, timeScalingFadingIn).OnStart(delegate
				{
					timeScaling = true;
				}).OnComplete(delegate
				{
					DOVirtual.DelayedCall(duration, delegate
					{
						DOTween.To(delegate(float val)
						{
							Time.timeScale = val;
						}, Time.timeScale, 1f, timeScalingFadingOut).OnComplete(delegate
						{
							timeScaling = false;
						});
					});
				});
			});
		}
	}

	public virtual void SetSlomotion()
	{
		SetTimeScale(0.1f, 0.3f, 0.1f);
	}

	public virtual void ShakeCameraBig()
	{
		// The running shake is stopped first so the new preset starts fresh instead of adding to
		// it.
		ShakeCamera.StopShaking();
		ShakeCamera.Shake(0);
	}

	public virtual void ShakeCameraSmall()
	{
		ShakeCamera.StopShaking();
		ShakeCamera.Shake(1);
	}

	/// <summary>
	/// Index selects a shake preset on ProCamera2DShake; ShakeCameraBig and ShakeCameraSmall use
	/// presets 0 and 1.
	/// </summary>
	public virtual void ShakeCamWithIndex(int index)
	{
		ShakeCamera.StopShaking();
		ShakeCamera.Shake(index);
	}
}
