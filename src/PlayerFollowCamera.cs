/*
 * Follows a target from behind at a set distance and angle, easing the offset, rotation and
 * distance toward per-mode goals in every LateUpdate. SetDefaultView picks those goals from the
 * level type and the quarter-view option. It is re-run whenever that option changes, through the
 * OptionManager event subscribed in Awake and removed in OnDestroy. In side view, the horizontal
 * offset flips with the target's facing each frame. While the camera is still easing, it asks four
 * player components to recompute their move direction, and outside play mode the smoothing helpers
 * snap straight to the goals.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PlayerFollowCamera : MonoBehaviour
{
    public Transform Target;
    public Vector3 TargetOffset = Vector3.zero;
    public float Distance = 4;
    public Vector3 EulerRotation = Vector3.zero;
    public LayerMask LineOfSightMask = 0;
    public float CloserRadius = .2f;
    public float CloserSnapLag = 0.3f;
    public float TargetSnapLag = 0.7f;

    private float distanceVelocity;
    private Transform myTransform;
    /// <summary>
    /// Replaced in Awake by Distance, so the first frames do not ease in from this default.
    /// </summary>
    private float currentDistance = 10f;
    private Vector3 currentEulerRotation = Vector3.zero;
    private Vector3 rotationVelocity = Vector3.zero;
    private Vector3 currentTargetOffset = Vector3.zero;
    private Vector3 targetOffsetVelocity = Vector3.zero;
    /// <summary>
    /// True only in side view, where LateUpdate recomputes TargetOffset from the target's facing
    /// each frame.
    /// </summary>
    private bool offsetChange = true;

    /// <summary>
    /// True for event, multi-event and PvP dungeons, and for any level whose name contains "League"
    /// or "Intro".
    /// </summary>
    private bool isBasicDungeonView
    {
        get
        {
            return LoadingManager.IsEventDungeon || LoadingManager.IsMultiEventDungeon || LoadingManager.IsPvPDungeon ||
                   LoadingManager.loadedLevelName.Contains("League")||LoadingManager.loadedLevelName.Contains("Intro");
        }
    }

    private void Awake()
    {
        if (Target == null && CharacterManager.Instance != null)
        {
            Target = CharacterManager.Instance.PlayerTransform;
        }
        myTransform = transform;
        if(NonCreateSingleton<OptionManager>.Instance != null)
        {
            NonCreateSingleton<OptionManager>.Instance.OnChangedQuarterView += onChangedQuarterView;
        }
        // The view is applied before the current values are copied, so the camera starts exactly
        // at the chosen view instead of easing into it.
        SetDefaultView();
        currentDistance = Distance;
        currentEulerRotation = EulerRotation;
        currentTargetOffset = TargetOffset;
    }

    private void OnDestroy()
    {
        if(NonCreateSingleton<OptionManager>.Instance != null)
        {
            NonCreateSingleton<OptionManager>.Instance.OnChangedQuarterView -= onChangedQuarterView;
        }
    }

    /// <summary>
    /// Precedence is town, then basic dungeon, then the quarter-view option, and side view
    /// otherwise. Side view leaves TargetOffset alone because LateUpdate sets it.
    /// </summary>
    public void SetDefaultView()
    {
        if(LoadingManager.LevelIsTown)
        {
            showTownView();
        }
        else if(isBasicDungeonView)
        {
            showBasicDungeonView();
        }
        else if(NonCreateSingleton<OptionManager>.Instance != null && NonCreateSingleton<OptionManager>.Instance.IsQuarterView)
        {
            showQuarterView();
        }
        else
        {
            showSideView();
        }
    }

    void onChangedQuarterView()
    {
        SetDefaultView();
    }

    private void showTownView()
    {
        offsetChange = false;
        Distance = 8.5f;
        EulerRotation.x = 29.0f;
        EulerRotation.y = 180.0f;
        EulerRotation.z = 0;
        // LateUpdate replaces this offset with (0, 1.3, 0) on every frame without camera shake, so
        // it holds only until the first such frame.
        TargetOffset.x = 0.2f;
        TargetOffset.y = 0.3f;
        TargetOffset.z = 0.7f;
    }

    private void showSideView()
    {
        offsetChange = true;
        Distance = 6.9f;
        EulerRotation.x = 20.0f;
        EulerRotation.y = 180.0f;
        EulerRotation.z = 0;
    }

    private void showBasicDungeonView()
    {
        offsetChange = false;
        Distance = 8.5f;
        EulerRotation.x = 20.0f;
        EulerRotation.y = 180.0f;
        EulerRotation.z = 0;
        TargetOffset.x = 0;
        TargetOffset.y = 0.6f;
        TargetOffset.z = 0;
    }

    private void showQuarterView()
    {
        offsetChange = false;
        Distance = 8.8f;
        EulerRotation.x = 31.0f;
        EulerRotation.y = 216f;
        EulerRotation.z = 0;
        TargetOffset.x = 0;
        TargetOffset.y = 0.6f;
        TargetOffset.z = 0;
    }
    private void LateUpdate()
    {
        if (Target)
        {
            // During camera shake, the eased offset jumps straight to TargetOffset with no
            // smoothing, and the offset is not recomputed.
            if (CameraEffect.IsCameraShake)
            {
                currentTargetOffset = TargetOffset;
            }
            else
            {
                if(LoadingManager.LevelIsTown)
                {
                    TargetOffset.x = 0;
                    TargetOffset.y = 1.3f;
                    TargetOffset.z = 0;
                }
                else if(offsetChange)
                {
                    // With a tolerance of 0.5, the target counts as facing left only when its
                    // forward has a dot of at least 0.5 with the camera's left, which gives an x
                    // offset of 0.7. Facing right, or neither, gives -0.7.
                    switch (getDirection(Target.forward, 0.5f))
                    {
                        case FingerGestures.SwipeDirection.Left:
                            TargetOffset.x = 0.7f;
                            break;
                        case FingerGestures.SwipeDirection.Right:
                        default:
                            TargetOffset.x = -0.7f;
                            break;
                    }
                    TargetOffset.y = 0.6f;
                    TargetOffset.z = 0;
                }
                // The easing time is 0.3 of the lag; for example, the default TargetSnapLag of 0.7
                // gives about 0.21 seconds, and CloserSnapLag 0.3 below gives 0.09.
                currentTargetOffset = smoothDampToVector3(currentTargetOffset, TargetOffset,
                    ref targetOffsetVelocity, TargetSnapLag*0.3f);
            }

            var targetLookAtPosition = Target.position + currentTargetOffset;
            currentEulerRotation = smoothDampToVector3(currentEulerRotation, EulerRotation,
                                                       ref rotationVelocity, CloserSnapLag*0.3f);
            var lookAtRotation = Quaternion.Euler(currentEulerRotation);
            myTransform.rotation = lookAtRotation;
            // Rotating -forward gives the direction from the look point back to the camera, so the
            // camera sits currentDistance behind that point along its own view axis and looks
            // straight at it.
            var directionVector = lookAtRotation * -Vector3.forward;
            var targetPos = Distance;
            currentDistance = smoothDampToFloat(currentDistance, targetPos,
                                                 ref distanceVelocity, CloserSnapLag*0.3f);
            myTransform.position = targetLookAtPosition + directionVector*currentDistance;

            // While any of the three eased values is still outside its threshold from the goal,
            // SetMoveDir is called on the player's components every frame. Once all three settle,
            // the calls stop.
            if(!vector3IsEqual(currentTargetOffset, TargetOffset, .0001f) ||
                !vector3IsEqual(currentEulerRotation, EulerRotation, .0001f) ||
                !floatIsEqual(currentDistance, targetPos, .00001f))
            {
                // The player is expected to carry all four components, because the GetComponent
                // results are used directly.
                if(CharacterManager.Instance != null && CharacterManager.Instance.Player != null)
                {
                    CharacterManager.Instance.Player.GetComponent<PlayerMovement>().SetMoveDir();
                    CharacterManager.Instance.Player.GetComponent<AutoTargeting>().SetMoveDir();
                    CharacterManager.Instance.Player.GetComponent<PlayerAnimation>().SetMoveDir();
                    CharacterManager.Instance.Player.GetComponent<ChainComboAnimation>().SetMoveDir();
                }
            }


        }
        else if(CharacterManager.Instance != null)
        {
            // Without a target, nothing moves this frame, and the camera tries again to pick up
            // the player on each frame.
            Target = CharacterManager.Instance.PlayerTransform;
        }
    }

    float smoothDampToFloat(float current, float target, ref float currentVelocity, float smoothTime)
    {
        if (Application.isPlaying)
            return Mathf.SmoothDamp(current, target, ref currentVelocity, smoothTime);
        return target;
    }

    Vector3 smoothDampToVector3(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
    {
        if (Application.isPlaying)
            return Vector3.SmoothDamp(current, target, ref currentVelocity, smoothTime);

        return target;
    }

    /// <summary>
    /// The camera's right axis is flattened to the horizontal plane. The Vector3 arguments become
    /// Vector2 in the dot products, so only their x and y parts count. The threshold is 1 minus the
    /// tolerance, clamped to [0, 1]; for example, 0.5 gives 0.5.
    /// </summary>
    FingerGestures.SwipeDirection getDirection(Vector3 dir, float tolerance)
    {
        Vector3 right = myTransform.TransformDirection(Vector3.right);
        right.y = 0f;
        right = right.normalized;
        float condition = Mathf.Clamp01(1f - tolerance);

        if (Vector2.Dot(dir, right) >= condition)
            return FingerGestures.SwipeDirection.Right;

        if (Vector2.Dot(dir, -right) >= condition)
            return FingerGestures.SwipeDirection.Left;

        return FingerGestures.SwipeDirection.None;
    }

    /// <summary>
    /// The interval is open, so values exactly epsilon apart count as different.
    /// </summary>
    bool floatIsEqual(float x, float y, float epsilon = 1E-05f)
    {
        return (x - epsilon < y) && (y < x + epsilon);
    }

    bool vector3IsEqual(Vector3 x, Vector3 y, float epsilon = 1E-04f)
    {
        return floatIsEqual(x.x, y.x, epsilon) && floatIsEqual(x.y, y.y, epsilon) && floatIsEqual(x.z, y.z, epsilon);
    }

    /// <summary>
    /// Casts from the target along the direction, up to Distance. On a hit it returns the hit
    /// distance minus CloserRadius, which is below zero for hits closer than CloserRadius;
    /// otherwise it returns Distance.
    /// </summary>
    float adjustLineOfSight(Vector3 target, Vector3 direction)
    {
        RaycastHit hit;
        if (Physics.Raycast(target, direction, out hit, Distance, LineOfSightMask.value))
            return hit.distance - CloserRadius;

        return Distance;
    }
}
