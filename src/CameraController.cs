/*
 * Drives a ProCamera2D camera from gameplay code by adjusting its numeric boundaries, depth-based
 * zoom, follow offset and smoothness, the global time scale for slow motion, and shake presets.
 * Awake gathers the extension components from the same GameObject, and the later calls rely on
 * them being present. Most calls either apply a change at once or tween it with DOTween. Tweens
 * are tagged with string ids or guarded by bool flags, so a new request either cancels an older
 * one or is ignored while it runs. Optional float parameters default to a sentinel, so callers can
 * change only some sides or axes.
 */
using UnityEngine;
using DG.Tweening;
using UniRx;
using Com.LuisPedroFonseca.ProCamera2D;


/// <summary>
/// With ExecuteInEditMode, Awake and OnEnable also run in the editor, so the component lookups and
/// the sort-mode setting happen outside play mode too.
/// </summary>
[ExecuteInEditMode]
public class CameraController : SingletonBind<CameraController>
{
    /// <summary>
    /// Sentinel default for optional float parameters; isDefault compares against it exactly, so
    /// any argument equal to it is treated as omitted and that side or axis is left unchanged.
    /// </summary>
    private const float defaultFloat = -11.113f;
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

    //zoom camera
    [SerializeField]
    private float minDethCam = -10f, maxDepthCam = -8f;
    //move camera
    [SerializeField]
    private Ease easeZoomIn = Ease.OutCirc, easeZoomOut = Ease.OutSine;
    /// <summary>
    /// Delay before a tweened zoom-in starts moving the camera.
    /// </summary>
    [SerializeField]
    private float delayAffectIn = 0.02f, delayAffectOut = 0.02f;

    /// <summary>
    /// Fade lengths used by SetTimeScale when easing Time.timeScale down to the slow factor and
    /// back up to 1.
    /// </summary>
    private float timeScalingFadingIn = 0.005f;
    private float timeScalingFadingOut = 0.015f;

    /// <summary>
    /// Asset loaded from Resources in LoadAtkToggles; it holds the per-player attack-type flags
    /// read by SlomotionAffects.
    /// </summary>
    [Header("Camera slowmotion define")]
    [HideInInspector]
    public CameraControllerData CameraControllerData;

    /// <summary>
    /// Shared id for every zoom tween and delayed call, so DOTween.Kill(zoomID) cancels a pending
    /// zoom-in and its scheduled zoom-out together.
    /// </summary>
    const string zoomID = "zoomID";
    bool zooming = false;


    [Header("Config")]
    [SerializeField]
    bool lockingZoom = false;
    /// <summary>
    /// Guards for tweened smoothness changes: while true, SetFollowSmoothness ignores new tweened
    /// requests on that axis, although zero-duration sets still apply.
    /// </summary>
    bool changingHorSmoothness = false;
    bool changingVerSmoothness = false;
    const string horSmoothnessID = "HorSmoothness";

    /// <summary>
    /// True from the start of the slow-motion fade-in until the restore to 1 finishes; SetTimeScale
    /// skips tweened requests while it is set.
    /// </summary>
    bool timeScaling = false;

    bool isDefault(float val) { return val == defaultFloat; }


    /// <summary>
    /// Indexed by player ID in SetSlomotion. It reads and writes the loaded asset directly, so it
    /// throws if Resources.Load found nothing.
    /// </summary>
    public AttackType[] SlomotionAffects
    {
        get { return CameraControllerData.AttackTypes; }
        set { CameraControllerData.AttackTypes = value; }
    }

    public void LoadAtkToggles()
    {
        CameraControllerData = Resources.Load<CameraControllerData>(global::CameraControllerData.path);
    }


    /// <summary>
    /// base.Awake runs first, before the asset load and the GetComponent lookups. If the
    /// NumericBoundaries component is missing, the soft-boundary setup below throws.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        LoadAtkToggles();

        mainCamera = GetComponent<Camera>();
        ProCam = GetComponent<ProCamera2D>();
        ProCamBounds = GetComponent<ProCamera2DNumericBoundaries>();
        ProCamFocus = GetComponent<ProCamera2DForwardFocus>();
        ProCamLimit = GetComponent<ProCamera2DLimitDistance>();
        ShakeCamera = GetComponent<ProCamera2DShake>();
        ProCamTriggerBounds = GetComponent<ProCamera2DTriggerBoundaries>();
        ProCamTriggerZoom = GetComponent<ProCamera2DTriggerZoom>();

        ProCamBounds.UseSoftBoundaries = true;
        ProCamBounds.Softness = 1f;
        ProCamBounds.SoftAreaSize = 0.25f;
    }

    private void OnEnable()
    {
        // OnEnable runs after Awake, so mainCamera is already assigned here.
        mainCamera.transparencySortMode = TransparencySortMode.Orthographic;
    }

    #region boundaries
    /// <summary>
    /// With zero duration, each supplied side is assigned at once. Otherwise each supplied side is
    /// tweened from its current value, and omitted sides are left alone. For example,
    /// SetBoundaries(left: -5, transtionDuration: 1) moves only LeftBoundary to -5 over one second.
    /// </summary>
    public void SetBoundaries(float top = defaultFloat, float bottom = defaultFloat,
        float left = defaultFloat, float right = defaultFloat, float transtionDuration = 0)
    {
        if(transtionDuration==0)
        {
            if (!isDefault(top)) ProCamBounds.TopBoundary = top;
            if (!isDefault(bottom)) ProCamBounds.BottomBoundary = bottom;
            if (!isDefault(left)) ProCamBounds.LeftBoundary = left;
            if (!isDefault(right)) ProCamBounds.RightBoundary = right;
            return;
        }
        
        if (!isDefault(top)) DOTween.To(value => ProCamBounds.TopBoundary = value, ProCamBounds.TopBoundary, top, transtionDuration).SetAutoKill();
        if (!isDefault(bottom)) DOTween.To(value => ProCamBounds.BottomBoundary = value, ProCamBounds.BottomBoundary, bottom, transtionDuration).SetAutoKill();
        if (!isDefault(left)) DOTween.To(value => ProCamBounds.LeftBoundary = value, ProCamBounds.LeftBoundary, left, transtionDuration).SetAutoKill();
        if (!isDefault(right)) DOTween.To(value => ProCamBounds.RightBoundary = value, ProCamBounds.RightBoundary, right, transtionDuration).SetAutoKill();
    }

    /// <summary>
    /// Does not change the camera bounds. It moves PlayerController's walk limits to sit 0.5 inside
    /// the current left and right bounds, either tweened or immediately.
    /// </summary>
    public void ResetBounds(float transtionDuration = 0)
    {
        if (transtionDuration == 0)
        {
            ResetBoundsImmediate(ProCamBounds.LeftBoundary, ProCamBounds.RightBoundary);
            return;
        }

        DOTween.To((float val) => { PlayerController.LimitLeftPos = val; }, PlayerController.LimitLeftPos, ProCamBounds.LeftBoundary + 0.5f, transtionDuration).SetAutoKill();
        DOTween.To((float val) => { PlayerController.LimitRightPos = val; }, PlayerController.LimitRightPos, ProCamBounds.RightBoundary - 0.5f, transtionDuration).SetAutoKill();
    }

    /// <summary>
    /// Insets each supplied edge by 0.5. For example, left -20 and right 20 give limits of -19.5
    /// and 19.5.
    /// </summary>
    public void ResetBoundsImmediate(float left = defaultFloat, float right = defaultFloat)
    {
        if (!isDefault(left)) PlayerController.LimitLeftPos = left + 0.5f;
        if (!isDefault(right)) PlayerController.LimitRightPos = right - 0.5f;
    }

    public void SetUseBoundaries(bool top, bool bot, bool left, bool right)
    {
        ProCamBounds.UseTopBoundary = top;
        ProCamBounds.UseBottomBoundary = bot;
        ProCamBounds.UseLeftBoundary = left;
        ProCamBounds.UseRightBoundary = right;
    }
    #endregion

    #region zoom camera
    /// <summary>
    /// Zoom is done by moving the camera along z, clamped to [minDethCam, maxDepthCam]. For
    /// example, with z at -10 and zoomVal 1.5, the target is -8.5, and from -8.5 a zoomVal of 1
    /// clamps to -8. A zero affectDuration applies the clamped depth instantly and bypasses the
    /// lock.
    /// </summary>
    public void DoZoomCam(float zoomVal, float transtionDurationIn, float affectDuration, bool autoZoomout = true, float lockingZoomDuration = 0f, float transtionDurationOut = 0.2f)
    {
        Vector3 mainCameraPos = mainCamera.transform.position;

        if (affectDuration == 0)
        {
            mainCamera.transform.position = new Vector3(mainCameraPos.x, mainCameraPos.y, Mathf.Clamp(mainCameraPos.z + zoomVal, minDethCam, maxDepthCam));
            return;
        }

        // While locked, tweened zoom requests are ignored entirely rather than queued.
        if (!lockingZoom)
        {
            // Pushing past a limit that the camera is already at would be a no-op, so it returns
            // early without killing the running zoom.
            if (mainCameraPos.z == minDethCam && zoomVal <= 0)
                return;
            if (mainCameraPos.z == maxDepthCam && zoomVal >= 0)
                return;

            // Cancels any earlier zoom-in, its pending delayed start and its scheduled zoom-out
            // before this one is scheduled.
            DOTween.Kill(zoomID);

            float depth = Mathf.Clamp(mainCameraPos.z + zoomVal, minDethCam, maxDepthCam);
            zooming = true;
            // The lock is taken after the lock check above, so this zoom proceeds while later ones
            // within lockingZoomDuration are dropped.
            if (lockingZoomDuration > 0)
                LockZoom(lockingZoomDuration);

            DOVirtual.DelayedCall(delayAffectIn, () =>
            {
                mainCamera.transform.DOMoveZ(depth, transtionDurationIn)
                    .OnComplete(() => {
                        // Outside Adventure mode, the screen size is recalculated once the new
                        // depth is reached.
                        if (GameController.PlayMode != PlayMode.Adventure)
                            ProCam.CalculateScreenSize();
                    })
                    .SetEase(easeZoomIn).SetId(zoomID)
                    .SetAutoKill();
                // The auto zoom-out always returns to minDethCam, not to the depth before this
                // call, and it is timed from the start of the zoom-in.
                if (autoZoomout)
                {
                    DOVirtual.DelayedCall(affectDuration, () =>
                    {
                        zooming = false;
                        mainCamera.transform.DOMoveZ(minDethCam, transtionDurationOut)
                        .OnStart(() => { ProCam.CalculateScreenSize(); })
                        .OnComplete(() => { ProCam.CalculateScreenSize(); })
                        .SetEase(easeZoomOut).SetId(zoomID)
                        .SetAutoKill();
                    }).SetId(zoomID).SetAutoKill();
                }

            }).SetId(zoomID).SetAutoKill();
        }
    }


    /// <summary>
    /// Each call schedules its own release, so an earlier, shorter lock can clear the flag before a
    /// later, longer one expires.
    /// </summary>
    public void LockZoom(float duration)
    {
        lockingZoom = true;

        DOVirtual.DelayedCall(duration, () =>
        {
            lockingZoom = false;
        }).SetAutoKill();
    }

    #endregion

    #region focus offset
    /// <summary>
    /// Each offset is applied immediately; an omitted axis keeps its current value.
    /// </summary>
    public void SetOffset(float x = defaultFloat, float y = defaultFloat)
    {
        if (!isDefault(x)) ProCam.OffsetX = x;
        if (!isDefault(y)) ProCam.OffsetY = y;
    }
    #endregion

    #region follow smoothness
    /// <summary>
    /// Lets outside code hold the horizontal guard, which blocks tweened horizontal smoothness
    /// changes until it is released.
    /// </summary>
    public void LockChangeHorSmoothness(bool state)
    {
        changingHorSmoothness = state;
    }

    const float ToDefaultHorSmoothnessDuration = 0.05f;
    /// <summary>
    /// A tweened change moves the smoothness to the target over the given duration, then returns it
    /// to the value captured before the call over ToDefaultHorSmoothnessDuration. The vertical axis
    /// does the same.
    /// </summary>
    public void SetFollowSmoothness(float horizontal = defaultFloat, float vertical = defaultFloat, float duration = 0f)
    {
        if (!isDefault(horizontal))
        {
            if (duration == 0)
                ProCam.HorizontalFollowSmoothness = horizontal;
            else if (!changingHorSmoothness)
            {
                DOTween.Kill(horSmoothnessID);

                // Captured before the tween starts, so the value restored afterwards is the one in
                // effect when the call was made.
                float curHorSmoothness = ProCam.HorizontalFollowSmoothness;
                DOTween.To(val => { ProCam.HorizontalFollowSmoothness = val;},
                    ProCam.HorizontalFollowSmoothness, horizontal, duration)
                     .OnStart(() => { changingHorSmoothness = true; })
                     .OnComplete(() => {
                         DOTween.To(val => { ProCam.HorizontalFollowSmoothness = val; },
                ProCam.HorizontalFollowSmoothness, curHorSmoothness, ToDefaultHorSmoothnessDuration)
                             .OnComplete(() => { changingHorSmoothness = false; });
                     }).SetId(horSmoothnessID)
                .SetAutoKill();
            }
        }
        if (!isDefault(vertical))
        {
            if (duration == 0)
                ProCam.VerticalFollowSmoothness = vertical;
            else if (!changingVerSmoothness)
            {
                float curVerSmoothness = ProCam.VerticalFollowSmoothness;
                DOTween.To(val => { ProCam.VerticalFollowSmoothness = val; },
                    ProCam.VerticalFollowSmoothness, vertical, duration)
                     .OnStart(() => { changingVerSmoothness = true; })
                     .OnComplete(() => {
                         DOTween.To(val => { ProCam.VerticalFollowSmoothness = val; },
                ProCam.VerticalFollowSmoothness, curVerSmoothness, ToDefaultHorSmoothnessDuration)
                             .OnComplete(() => { changingVerSmoothness = false; })
                             .SetAutoKill();
                     })
                     .SetAutoKill();
            }
        }
    }
    #endregion

    #region Effect camera time scale setting
    /// <summary>
    /// A zero duration sets the time scale permanently, with no restore. Otherwise, after
    /// delayDuration, it fades to factor, holds for duration and then fades back to 1. The delayed
    /// calls pass true to ignore the time scale, so the delay and hold use real time even while
    /// slowed.
    /// </summary>
    public void SetTimeScale(float factor = 0.1f, float duration = 0.3f, float fadingInDuration = 0.1f, float delayDuration = 0f)
    {

        if (duration == 0)
        {
            Time.timeScale = factor;
            return;
        }

        if (!timeScaling)
            DOVirtual.DelayedCall(delayDuration, () =>
            {
                DOTween.To(val => Time.timeScale = val, Time.timeScale, factor, timeScalingFadingIn)
                    .OnStart(() => { timeScaling = true; })
                    .OnComplete(() =>
                    {
                        DOVirtual.DelayedCall(duration, () =>
                        {
                            DOTween.To(val => Time.timeScale = val, Time.timeScale, 1f, timeScalingFadingOut)
                            .OnComplete(() => { timeScaling = false; })
                            .SetAutoKill();

                        }, true).SetAutoKill();
                    })
                    .SetAutoKill();
            }, true).SetAutoKill();
    }

    /// <summary>
    /// Slow motion applies only when every bit of type is set in the current player's flags. For
    /// example, flags A|B with type A give (A|B)&amp;A == A, so it applies. For XXDAttack the
    /// effect starts after a 0.1 s delay.
    /// </summary>
    public void SetSlomotion(AttackType type)
    {
        int id = SingletonBind<GameData>.Instance.CurrentPlayer.ID;
        if ((SlomotionAffects[id] & type) == type)
        {
            if (type == AttackType.XXDAttack)
                SetTimeScale(0.1f, 0.3f, 0f, 0.1f);
            else SetTimeScale(0.1f, 0.3f, 0.1f);
        }
    }
    #endregion


    #region shake camera
    /// <summary>
    /// Each shake method first stops any running shake, so the new preset replaces it instead of
    /// stacking. The index selects a preset on ProCamera2DShake, with 0 used for big and 1 for
    /// small.
    /// </summary>
    public virtual void ShakeCameraBig()
    {
        ShakeCamera.StopShaking();
        ShakeCamera.Shake(0);
    }

    public virtual void ShakeCameraSmall()
    {
        ShakeCamera.StopShaking();
        ShakeCamera.Shake(1);
    }

    public virtual void ShakeCamWithIndex(int index)
    {
        ShakeCamera.StopShaking();
        ShakeCamera.Shake(index);
    }
    #endregion
}
