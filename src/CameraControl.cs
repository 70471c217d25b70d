/*
 * Keeps the camera above and behind an Actor target every frame, and fades obstacles that come
 * between camera and target. LateUpdate offsets the target position by nowDistance upward and
 * backward, aims at the target, orbits by rotateYAxis and rotateXAxis, then adds targetOffsetVec.
 * It does this only while CameraMgr reports ControlUpdate, and it calls CameraMgr's update at the
 * end of every frame. A box collider stretched from the camera to the target raises trigger events
 * that start alpha-fade coroutines on obstacle materials. The camera mode is shared with
 * GlobalData and sets the follow distance and the fog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CameraControl : MonoBehaviour
{
    public DisplayEffect m_DisplayEffect;//소환광선 관련.
    public float rotateYAxis;
    public float rotateXAxis;

    public Vector3 originPos = new Vector3(0.0f, 20.0f, -20.0f);

    public float minimumCloseDistance = 8.0f;

    public Transform m_Trans;

    public Vector3 targetPos = new Vector3();
    public Actor target = null;
    public Vector3 targetOffsetVec = new Vector3();

    /// <summary>
    /// Taken from originPos.y in Awake, which gives 20 with the default originPos.
    /// </summary>
    public float originalDistance;
    public float nowDistance;
    public float eventDistance;
    private float targetDistance;

    private Actor lastTarget;
    private Actor boss;

    private BoxCollider m_BoxCollider;

    //CS모드 관련 변수들
    private eCameraMode m_eCameraMode; //자동, 줌인, 줌아웃으로 카메라를 조정할 수 있도록 추가.
    /// <summary>
    /// Captured in Start so that RestoreTargetOffset can undo later changes to targetOffsetVec.
    /// </summary>
    [HideInInspector]
    public Vector3 m_OriginalTargetOffset;
    public float CameraFOVInOutValue = 5.0f;

    public float DefalutFOV;
    public GameObject IntroPath;
    public AnimationCurve IntroCurve;
    public GameObject m_HPWarning;//HP 가 낮을 때 켜지는 화면 효과.
    private bool m_bHPWarning;

    /// <summary>
    /// Caches the transform before Start or LateUpdate use it.
    /// </summary>
    void Awake()
    {
        originalDistance = originPos.y;
        nowDistance = originalDistance;

        m_Trans = transform;
    }
    // Use this for initialization

    void Start()
    {
        // The saved camera mode is applied only in the InGame and None client modes; otherwise
        // m_eCameraMode keeps its default value.
        if (ZenriMex.ZenriMexMgr.ModeID == ZenriMex.ClientMode.InGame)
        {
            m_eCameraMode = GlobalData.Instance.m_eCameraMode;
            SetCameraMode();
        }
        else if (ZenriMex.ZenriMexMgr.ModeID == ZenriMex.ClientMode.None)
        {
            m_eCameraMode = GlobalData.Instance.m_eCameraMode;
            SetCameraMode();
        }


        m_BoxCollider = GetComponent<BoxCollider>();

        if (m_DisplayEffect != null)
            m_DisplayEffect.gameObject.SetActive(false);

        m_OriginalTargetOffset = targetOffsetVec;

        // Read from Camera.main, which need not be the camera this component sits on.
        DefalutFOV = Camera.main.fieldOfView;

        // Called last, after the collider, display effect and offset have been set up.
        SingletonUtil<CameraMgr>.Instance.CamMgrStart();
    }

    #region - 카메라 모드 변경했을 때 -
    //카메라 모드로 변경했을 때.
    public void SetCameraMode(bool change = false)
    {
        if (change)//카메라 설정버튼이 Off인 상태에서 Auto, ZoomIn, ZoomOut으로 순서대로 변경됨.
        {
            // Steps to the next enum value and wraps from CM_ZoomOut back to CM_Auto. The new mode
            // is written to GlobalData, so later cameras start in it.
            if (m_eCameraMode == eCameraMode.CM_ZoomOut)
            {
                m_eCameraMode = eCameraMode.CM_Auto;
            }
            else
            {
                m_eCameraMode = m_eCameraMode + 1;
            }
            GlobalData.Instance.m_eCameraMode = m_eCameraMode;
        }

        //자동 모드일 때는 CameraController가 Off상태여도 적용됨.
        switch (m_eCameraMode)
        {
            // Zoom in places the camera 45 units up and 45 back with fog on, and zoom out uses 65
            // with fog off. Auto leaves nowDistance unchanged and sets PathArrow's CameraUpdate
            // flag.
            case eCameraMode.CM_ZoomIn:
                {
                    nowDistance = 45f;
                    PathArrow.instance.SetFog(true);
                }
                break;

            case eCameraMode.CM_ZoomOut:
                {
                    nowDistance = 65.0f;
                    PathArrow.instance.SetFog(false);
                }
                break;

            default:
                {
                    PathArrow.instance.CameraUpdate = true;
                }
                break;
        }

    }

    #endregion

    // Update is called once per frame
    void LateUpdate()
    {
        // Firstly, check target is empty.
        if (target != null)
        {
            Vector3 targetPosition = target.myTransform.position;

            // While CameraMgr does not grant control, the camera position is left alone, and only
            // the collider below is resized.
            if (!SingletonUtil<CameraMgr>.Instance.ControlUpdate)
            {
            }
            else
            {
                // Example: a target at the origin with nowDistance 45 puts the camera at
                // (0,45,-45), about 63.6 units away and looking down at 45 degrees.
                targetPosition = targetPosition + new Vector3(0f, nowDistance, -nowDistance);

                // moves camera
                m_Trans.position = targetPosition;
                // The camera aims first; both orbits pivot on the target, so they keep it aimed,
                // and only the final offset shifts the view off centre.
                m_Trans.LookAt(target.myTransform.position);

                // around Y-axis
                m_Trans.RotateAround(target.myTransform.position,
                                    Vector3.up,
                                    rotateYAxis);

                // around X-axis
                m_Trans.RotateAround(target.myTransform.position,
                                    m_Trans.right,
                                    rotateXAxis);

                // Plus Target Offset.
                m_Trans.position = m_Trans.position + targetOffsetVec;//타겟 위치에 오프셋 값을 더함.

                targetPos = target.myTransform.position;
            }

            //카메라에 충돌 범위 설정.
            if (m_BoxCollider != null)
            {
                // Stretches the collider along the camera's forward axis from the camera to the
                // target. For example, at distance 20 the center z is 10 and the depth is 20, so
                // any obstacle in between triggers.
                float targetDis = Vector3.Distance(m_Trans.position, target.myTransform.position);
                m_BoxCollider.center = new Vector3(0, 0, targetDis / 2.0f);
                m_BoxCollider.size = new Vector3(1, 1, targetDis);
            }
        }

        // Runs every frame, even when there is no target.
        SingletonUtil<CameraMgr>.Instance.CamMgrUpdate();
    }

    /// <summary>
    /// Blends from the current local rotation toward facing targetPos by fraction t.
    /// </summary>
    void SmoothLookAt(Vector3 targetPos, float t)
    {
        Vector3 rayDir = targetPos - m_Trans.position;
        Quaternion targetRot = Quaternion.LookRotation(rayDir, Vector3.up);
        m_Trans.rotation = Quaternion.Lerp(m_Trans.localRotation, targetRot, t);
    }
    /// <summary>
    /// Rotates targetPos about point by angle degrees around axis. For example, point at the
    /// origin, targetPos (1,0,0), axis up and angle 90 gives (0,0,-1).
    /// </summary>
    Vector3 RotateAround(Vector3 targetPos, Vector3 point, Vector3 axis, float angle)//(보스방향, 캐릭터pos, 카메라x축국자[항상캐릭터xz축조건],30(회전치양))
    {
        Quaternion q = Quaternion.AngleAxis(angle, axis); // Rotate the rotation
        Vector3 v = targetPos - point; // Translate the vertex to origin
        v = q * v; // Apply the rotation
        v = point + v; // Translate the position back

        return v;
    }

    public bool IsHPWarningEnabled()
    {
        return m_bHPWarning;
    }

    public void ShowHPWarning()
    {
        // The flag is set even when no warning object is assigned.
        m_bHPWarning = true;
        if (m_HPWarning != null)
            m_HPWarning.SetActive(true);
    }

    public void HideHPWarning()
    {
        m_bHPWarning = false;
        if (m_HPWarning != null)
            m_HPWarning.SetActive(false);
    }

    //EventMove 로 옮긴 오프셋을 원래대로 돌린다.
    public void RestoreTargetOffset()
    {
        targetOffsetVec = m_OriginalTargetOffset;
    }

    //보스 소환 연출
    public void SummonEventStart(object[] value)
    {
    }

    /// <summary>
    /// 소환 이펙트 시작.
    /// </summary>
    public void SetDisplayEffect()
    {
        m_DisplayEffect.gameObject.SetActive(true);
        m_DisplayEffect.SetData();
    }

    void OnTriggerEnter(Collider col)
    {
        // Only objects tagged Obstacle that have a renderer fade. If this object was fading back
        // in, that coroutine is stopped first, because stopping by name ends every ObjectFadeOut
        // on this component.
        if (col.CompareTag("Obstacle"))
        {
            if (col.gameObject.renderer != null)
            {
                LastFadeInObj = col.gameObject;
                if (LastFadeInObj == LastFadeOutObj)
                {
                    StopCoroutine("ObjectFadeOut");
                }
                StartCoroutine("ObjectFadeIn", LastFadeInObj);
            }
        }
    }

    /// <summary>
    /// Despite its name, this lowers the alpha from full white at 1 per second down to a floor of
    /// 0.1, which takes about 0.9 seconds, so the obstacle turns see-through.
    /// </summary>
    IEnumerator ObjectFadeIn(GameObject obj)
    {
        Color color = Color.white;
        while (true)
        {
            color.a -= Time.deltaTime;
            if (color.a < 0.1f)
            {
                color.a = 0.1f;
                for (int i = 0; i < obj.renderer.materials.Length; ++i)
                {
                    obj.renderer.materials[i].SetColor("_Color", color);
                }
                break;
            }
            else
            {
                for (int i = 0; i < obj.renderer.materials.Length; ++i)
                {
                    obj.renderer.materials[i].SetColor("_Color", color);
                }
            }
            yield return null;
        }
    }

    void OnTriggerExit(Collider col)
    {
        // Mirrors OnTriggerEnter and starts restoring the object the camera has just left.
        if (col.CompareTag("Obstacle"))
        {
            if (col.gameObject.renderer != null)
            {
                LastFadeOutObj = col.gameObject;
                if (LastFadeInObj == LastFadeOutObj)
                {
                    StopCoroutine("ObjectFadeIn");
                }
                StartCoroutine("ObjectFadeOut", LastFadeOutObj);
            }
        }
    }

    /// <summary>
    /// Last objects whose fades were started, compared so that a reverse fade on the same object
    /// can stop the running one.
    /// </summary>
    private GameObject LastFadeInObj;
    private GameObject LastFadeOutObj;
    /// <summary>
    /// Raises the alpha from the first material's current color at 1 per second, for example from
    /// 0.1 in about 0.9 seconds. Once past 1, every material is set back to plain white.
    /// </summary>
    IEnumerator ObjectFadeOut(GameObject obj)
    {
        Color color = obj.renderer.materials[0].color;
        while (true)
        {
            color.a += Time.deltaTime;
            if (color.a > 1f)
            {
                for (int i = 0; i < obj.renderer.materials.Length; ++i)
                {
                    obj.renderer.materials[i].SetColor("_Color", Color.white);
                }
                break;
            }
            else
            {
                for (int i = 0; i < obj.renderer.materials.Length; ++i)
                {
                    obj.renderer.materials[i].SetColor("_Color", color);
                }
            }
            yield return null;
        }
    }
}
