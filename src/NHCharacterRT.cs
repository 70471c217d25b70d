/*
 * Builds the local user's character models and shows them on a rotating carousel in a UI scene,
 * one model per slot in trCharacters. Show and ShowAsync fill the slots by stepping through
 * character kinds and wrapping back to Fighter at End. Each model comes from characterMap, which
 * CheckCache empties for a kind whenever that kind's costume ID changes. SetCenterCharacter then
 * turns trCharactersRoot so the chosen kind faces front. Swipes tween the root by 120 degrees, and
 * while a tween runs Update counter-rotates every slot; Hide and OnDestroy destroy all cached
 * models.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SmoothMoves;

/// <summary>
/// 결투 씬에서 나의 캐릭터 정보를 보여준다.
/// 
/// </summary>
public class NHCharacterRT : NHMonoSingleton<NHCharacterRT>
{
    /// <summary>
    /// The Y rotation of this root picks which slot faces front; Awake saves its starting Y as the
    /// baseline for SetCenterCharacter.
    /// </summary>
    public Transform trCharactersRoot;
    /// <summary>
    /// In ReflashCharacter, slot i gets the kind that is i steps after Fighter, wrapping at End;
    /// the 120-degree steps used here match slots spaced a third of a turn apart.
    /// </summary>
    public Transform[] trCharacters;
    public GameObject[] objDummies;
    /// <summary>
    /// Besides animating the root, this tween's enabled state serves as the "swipe in progress"
    /// flag checked by SwipeRight, SwipeLeft and Update.
    /// </summary>
    public TweenRotation uiTweenRotationCharacters;
    [NHInspectorDecorator( true, "Swipe Test (Play Mode Only)" )]
    public bool __Swipe_Test_Begin__;
    [NHInspectorDecorator( "OnInspectorGUI", false, NHInspectorDecoratorEnableType.PlayMode )]
    public int __swipe_test__;
    [NHInspectorDecorator]
    public bool __Swipe_Test_End__;
    
    /// <summary>
    /// Holds at most one model per kind, keyed by kind.ToString(); a key may hold null after a
    /// failed prefab load.
    /// </summary>
    Dictionary<string, GameObject> characterMap = new Dictionary<string, GameObject>();
    /// <summary>
    /// Stores the costume ID last seen per kind; ClearCache does not empty it, so after Hide a kind
    /// is compared against its old costume ID.
    /// </summary>
    Dictionary<string, int> costumeMap = new Dictionary<string, int>();
    float charactersRootRotY;
    
#region Unity Lifecycle
    /// <summary>
    /// 초기화
    /// </summary>
    protected void Awake()
    {
        base.Awake();
        
        System.Array.ForEach(objDummies, obj => obj.SetActive(false));
        // Reads the world Y angle, which Unity reports in the range 0 to 360.
        charactersRootRotY = trCharactersRoot.rotation.eulerAngles.y;
    }
    
    /// <summary>
    /// 제거
    /// </summary>
    protected void OnDestroy()
    {
        base.OnDestroy();
        ClearCache();
    }
#endregion Unity Lifecycle
    
#region Public Functions
    public void Show(ZenriMex.eCharacterKind _kind_id, ZenriMex.Character character = null)
    {
        // Fills every slot starting from Fighter, then centers _kind_id.
        ReflashCharacter(_kind_id, character);
    }
    
    /// <summary>
    /// Visits the slots starting at kind_id instead of Fighter, so a kind not yet cached is created
    /// in the slot this loop assigns it, and GetFromCache later leaves it there.
    /// </summary>
    public void Show(ZenriMex.eCharacterKind kind_id, ZenriMex.Character[] characterArr)
    {
        ZenriMex.eCharacterKind id = kind_id;
        for (int loop = 0, max = trCharacters.Length; loop < max; loop++)
        {
            string costume =  characterArr[loop].costumeName != string.Empty ? characterArr[loop].costumeName : id.ToString();
            GetFromCache(id, trCharacters[loop]);
            
            id = (ZenriMex.eCharacterKind)((int)id + 1);
            
            if (id == ZenriMex.eCharacterKind.End)
            {
                id = ZenriMex.eCharacterKind.Fighter;
            }
        }
        
        // ReflashCharacter revisits all slots from Fighter, but cached kinds are only returned and
        // not moved, so this mostly centers the kind that id reached after the loop.
        ReflashCharacter(id, characterArr[(int)id - 1]);
    }
    
    public IEnumerator ShowAsync(ZenriMex.eCharacterKind _kind_id, ZenriMex.Character character = null)
    {
        // The caller's coroutine resumes only after every slot is loaded and the root is centered.
        yield return StartCoroutine( ReflashCharacterAsync(_kind_id, character) );
    }
    
    public IEnumerator ShowAsync(ZenriMex.eCharacterKind kind_id, ZenriMex.Character[] characterArr)
    {
        ZenriMex.eCharacterKind id = kind_id;
        int loop = 0;
        int max = trCharacters.Length;
        for (; loop < max; loop++)
        {
            string costume =  characterArr[loop].costumeName != string.Empty ? characterArr[loop].costumeName : id.ToString();
            
            yield return StartCoroutine( GetFromCacheAsync(id, trCharacters[loop], null) );
            
            id = (ZenriMex.eCharacterKind)((int)id + 1);
            
            if (id == ZenriMex.eCharacterKind.End)
            {
                id = ZenriMex.eCharacterKind.Fighter;
            }
        }
        
        yield return StartCoroutine( ReflashCharacterAsync(id, characterArr[(int)id - 1]) );
    }
    
    /// <summary>
    /// 캐릭터 숨기기
    /// </summary>
    public void Hide()
    {
        ClearCache();
    }
#endregion Public Functions
    
#region Local Functions
    /// <summary>
    /// Loads the slots one after another, each waiting for its prefab, and centers only after all
    /// loads finish, so the rotation never targets a half-built carousel.
    /// </summary>
    IEnumerator ReflashCharacterAsync(ZenriMex.eCharacterKind kind_id, ZenriMex.Character character = null)
    {
        ZenriMex.eCharacterKind id = ZenriMex.eCharacterKind.Fighter;
        ZenriMex.User user = ZenriMex.ArdorServer.MyUser;
        
        for (int i = 0, count = trCharacters.Length; i < count; i++)
        {
            yield return StartCoroutine( GetFromCacheAsync(id, trCharacters[i], null) );
            
            id = (ZenriMex.eCharacterKind)((int)id + 1);
            
            if (id == ZenriMex.eCharacterKind.End)
            {
                id = ZenriMex.eCharacterKind.Fighter;
            }   
        }
        
        SetCenterCharacter(kind_id);
    }
    
    /// <summary>
    /// Synchronous twin of ReflashCharacterAsync with the same slot order and centering.
    /// </summary>
    void ReflashCharacter(ZenriMex.eCharacterKind kind_id, ZenriMex.Character character = null)
    {
        ZenriMex.eCharacterKind id = ZenriMex.eCharacterKind.Fighter;
        ZenriMex.User user = ZenriMex.ArdorServer.MyUser;
        
        for (int i = 0, count = trCharacters.Length; i < count; i++)
        {
            GetFromCache(id, trCharacters[i]);
            
            id = (ZenriMex.eCharacterKind)((int)id + 1);
            
            if (id == ZenriMex.eCharacterKind.End)
            {
                id = ZenriMex.eCharacterKind.Fighter;
            }
        }
        
        SetCenterCharacter(kind_id);
    }
    
    /// <summary>
    /// A cached model is returned as is and never reparented to placeholder. A failed load stores
    /// null, which CheckCache returns as a miss, so the next call tries again.
    /// </summary>
    GameObject GetFromCache(ZenriMex.eCharacterKind kind, Transform placeholder)
    {
        string job = kind.ToString();
        GameObject goCharacter = CheckCache(kind);
        
        if (goCharacter == null)
        {
            goCharacter = CreateCharacter(kind, placeholder);
            characterMap[job] = goCharacter;
        }
        
        return goCharacter;
    }
    
    /// <summary>
    /// Async twin of GetFromCache; onLoaded, if given, receives the cached or new model, or null
    /// when the prefab could not be loaded.
    /// </summary>
    public IEnumerator GetFromCacheAsync(ZenriMex.eCharacterKind kind, Transform placeholder, Action<GameObject> onLoaded)
    {
        string job = kind.ToString();
        GameObject goCharacter = CheckCache(kind);
        
        if (goCharacter == null)
        {
            yield return StartCoroutine(CreateCharacterAsync(kind, placeholder,
                                                             (GameObject result) => {
                goCharacter = result;
            }));
        
            // Runs after the nested coroutine has finished, so goCharacter already holds the value
            // set by the callback.
            characterMap[job] = goCharacter;
        }
        
        if (onLoaded != null) onLoaded(goCharacter);
    }
    
    /// <summary>
    /// Returns the cached model only if the user's current costume ID for this kind equals the
    /// recorded one. On first sight or a change, it records the new ID, destroys any cached model
    /// and returns null. Example: recorded 3, now 5, so the entry is destroyed, 5 is stored and
    /// null is returned. The record updates even when no model exists.
    /// </summary>
    GameObject CheckCache(ZenriMex.eCharacterKind kind)
    {
        string job = kind.ToString();
        bool isDirty = false;
        
        ZenriMex.User me = ZenriMex.ArdorServer.MyUser;
        ZenriMex.Character myCharacter = me.FindCharacter(kind);
        
        if (costumeMap.ContainsKey(job) == false)
        {
            costumeMap.Add(job, myCharacter.costumeID);
            isDirty = true;
        }
        else if (costumeMap[job] != myCharacter.costumeID)
        {
            costumeMap[job] = myCharacter.costumeID;
            isDirty = true;
        }
        
        
        if (characterMap.ContainsKey(job) == true)
        {
            if (isDirty)
            {
                // Object.Destroy takes effect at the end of the frame; removing the key now keeps
                // the map from returning the doomed object.
                Destroy(characterMap[job]);
                characterMap.Remove(job);
            }
            else
            {
                return characterMap[job];
            }
        }
        
        return null;
    }
    
    /// <summary>
    /// Destroys every cached model, null entries included, and empties the map; costumeMap is left
    /// as is.
    /// </summary>
    void ClearCache()
    {
        foreach (GameObject characterObj in characterMap.Values)
        {
            Destroy(characterObj);
        }
        
        characterMap.Clear();
    }
    
    /// <summary>
    /// Loads the prefab for the user's current costume of this kind and hands the finished
    /// instance, or null on a missing prefab, to onLoaded.
    /// </summary>
    public static IEnumerator CreateCharacterAsync(ZenriMex.eCharacterKind kind, Transform placeholder, Action<GameObject> onLoaded)
    {
        ZenriMex.Character myChar = ZenriMex.ArdorServer.MyUser.FindCharacter(kind);
        
        GameObject goPrefab = null;
        
        // Yielding the manager's enumerator makes Unity run it as a nested coroutine, so goPrefab
        // is set before the next line.
        yield return NHCharacterManager.Instance.LoadCharacterPrefabAsync(kind, myChar.costumeID, (result) => goPrefab = result );
        
        if (goPrefab == null)
        {
            if (onLoaded != null) onLoaded(null);
            yield break;
        }
        
        GameObject goChar = InitCharacter(goPrefab, placeholder);
        
        if (onLoaded != null) onLoaded(goChar);
    }
    
    public static GameObject CreateCharacter(ZenriMex.eCharacterKind kind, Transform placeholder)
    {
        ZenriMex.Character myChar = ZenriMex.ArdorServer.MyUser.FindCharacter(kind);
        GameObject goPrefab = NHCharacterManager.Instance.LoadCharacterPrefab(kind, myChar.costumeID);
        if (goPrefab == null)
        {
            return null;
        }
        
        return InitCharacter(goPrefab, placeholder);
    }
    
    /// <summary>
    /// Turns a gameplay prefab into a display model: it instantiates the prefab, removes behaviour
    /// components, adds an event receiver, fits the model to the slot and swaps its shader for a UI
    /// one.
    /// </summary>
    static GameObject InitCharacter(GameObject goPrefab, Transform placeholder)
    {
        GameObject instance = (GameObject)GameObject.Instantiate(goPrefab);
        CharacterControl3D comp3D = instance.GetComponent<CharacterControl3D>();
        if (comp3D != null)
        {
            DestroyImmediate(comp3D);
        }
        
        ArdorRVOController rvoComp = instance.GetComponent<ArdorRVOController>();
        if (rvoComp != null)
        {
            DestroyImmediate(rvoComp);
        }
        
        // GetComponents covers only the root object, so children keep their components; on the
        // root, only Animation, Transform, Collider and Rigidbody survive the sweep.
        Component[] comps = instance.GetComponents(typeof(Component));
        Array.ForEach(comps, com => {
            if (com is Animation ||
                com is Transform ||
                com is Collider ||
                com is Rigidbody) return;
            // Immediate removal means the components are already gone when the handler is added
            // and the object is activated below.
            DestroyImmediate(com);
        });
        
        // Gives the animation's event calls a receiver on the stripped model.
        instance.AddComponent<NHDummyAnimationTriggerHandler>();
        
        // The local transform is reset after parenting, so the model sits at the slot origin
        // whatever the prefab's own transform was.
        instance.transform.parent = placeholder.transform;
        instance.transform.localScale = Vector3.one;
        instance.transform.localRotation = Quaternion.identity;
        instance.transform.localPosition = Vector3.zero;

        // 셰이더를 UI전용(알파렌더링)으로 교체.
        SkinnedMeshRenderer smr = instance.GetComponentInChildren<SkinnedMeshRenderer>();
        if (smr != null)
        {
            // Reading smr.material gives this instance its own material copy, so the shader swap
            // does not touch the shared asset; only the first SkinnedMeshRenderer found is
            // changed.
            if (smr.material.shader.name.Contains("Transparent"))
            {
                smr.material.shader = Shader.Find("MyShader/Actor_UI_Transparent");
            }
            else
            {
                smr.material.shader = Shader.Find("MyShader/Actor_UI");
            }
        }
        instance.SetActive(true);
        
        return instance;
    }
    #endregion Local Functions
    
#region Swipe Functions
    /// <summary>
    /// 캐릭터를 한칸 오른쪽으로 회전시킨다.
    /// </summary>
    public void SwipeRight(Action<bool> finishAction = null)
    {
        // While a swipe is still running the request is refused: the callback gets false and
        // nothing changes.
        if (uiTweenRotationCharacters.isActiveAndEnabled == true)
        {
            if (finishAction != null) finishAction(false);
            return;
        }
        
        uiTweenRotationCharacters.from = trCharactersRoot.rotation.eulerAngles;
        // Example: from Y 240 the tween runs to 360, one slot step to the right.
        uiTweenRotationCharacters.to = new Vector3(0, uiTweenRotationCharacters.from.y + 120f, 0);
        uiTweenRotationCharacters.quaternionLerp = true;
        
        NHCommonUtils.SetEventHandler(uiTweenRotationCharacters.onFinished,
                                      new EventDelegate.Callback(() =>{
            // Folds the resulting angle back into 0 to 360 before the callback reports success.
            float rotY = trCharactersRoot.rotation.eulerAngles.y % 360;
            trCharactersRoot.localRotation = Quaternion.Euler(0, rotY, 0);
            
            if (finishAction != null) finishAction(true);
        }));
        
        // Reset is needed so the tween restarts from the new from value rather than from where the
        // last swipe left it.
        uiTweenRotationCharacters.ResetToBeginning();
        uiTweenRotationCharacters.PlayForward();
    }
    
    /// <summary>
    /// 캐릭터를 한칸 왼쪽으로 회전시킨다.
    /// </summary>
    public void SwipeLeft(Action<bool> finishAction = null)
    {
        if (uiTweenRotationCharacters.isActiveAndEnabled == true)
        {
            if (finishAction != null) finishAction(false);
            return;
        }
        
        // Example: from local Y 0 the tween runs to -120, one slot step to the left.
        uiTweenRotationCharacters.from = trCharactersRoot.localRotation.eulerAngles;
        uiTweenRotationCharacters.to = new Vector3(0, uiTweenRotationCharacters.from.y - 120f, 0);
        uiTweenRotationCharacters.quaternionLerp = true;
        
        NHCommonUtils.SetEventHandler(uiTweenRotationCharacters.onFinished,
                                      new EventDelegate.Callback(() =>{
            Quaternion rot = trCharactersRoot.rotation;
            Vector3 euler = rot.eulerAngles;
            if (euler.y < 0)
            {
                float rotY = trCharactersRoot.rotation.eulerAngles.y + 360f;
                trCharactersRoot.localRotation = Quaternion.Euler(0, rotY, 0);
            }
            
            if (finishAction != null) finishAction(true);
        }));
        
        uiTweenRotationCharacters.ResetToBeginning();
        uiTweenRotationCharacters.PlayForward();
    }

    public void OnSwipeRight(float force)
    {
        // Swipes with a force below 2 are ignored, and no finish callback is invoked.
        if (force < 2f) return;
        SwipeRight();
    }
    public void OnSwipeLeft(float force)
    {
        if (force < 2f) return;
        SwipeLeft();
    }
    
    /// <summary>
    /// Sets the root straight to the baseline angle plus a fixed offset per kind, with no tween;
    /// kinds not listed get offset 0. Example: baseline 30 with Archer gives -90, and with Wizard
    /// gives 150.
    /// </summary>
    public void SetCenterCharacter(ZenriMex.eCharacterKind kind)
    {
        float compensationRotY = 0;
        
        switch (kind)
        {
            case ZenriMex.eCharacterKind.Fighter:
                compensationRotY = 0;
            break;
            
            case ZenriMex.eCharacterKind.Archer:
                compensationRotY = -120f;
            break;
            
            case ZenriMex.eCharacterKind.Wizard:
                compensationRotY = 120f;
            break;
        }
        
        float rotY = charactersRootRotY + compensationRotY;
        // Reduces the magnitude modulo 360 but keeps the sign, so 400 becomes 40 and -480 becomes
        // -120.
        if (Mathf.Abs(rotY) >= 360f)
        {
            rotY = (Mathf.Abs(rotY) % 360f) * Mathf.Sign(rotY);
        }
        
        trCharactersRoot.rotation = Quaternion.Euler(0, rotY, 0);
        
        // Each slot gets Y = 180 minus the root's local Y, so root plus slot always adds up to
        // 180: with the root at 120, slots turn to 60.
        for (int loop = 0, max = trCharacters.Length; loop < max; loop++)
        {
            trCharacters[loop].localRotation =
                Quaternion.Euler(0, 180f - trCharactersRoot.localRotation.eulerAngles.y, 0);
        }
    }
#endregion Swipe Functions
    
#region Update Local Functions
    /// <summary>
    /// 캐릭터의 로컬 회전을 보정한다 
    /// 루트의 좌표가 변경되더라도 플레이어 캐릭터가 항상 화면 전면을 보도록
    /// </summary>
    void Update()
    {
        // Outside a swipe the slots keep the counter-rotation set by SetCenterCharacter, so the
        // work is done only while the tween moves the root.
        if (uiTweenRotationCharacters.isActiveAndEnabled == false) return;
        
        for (int loop = 0, max = trCharacters.Length; loop < max; loop++)
        {
            trCharacters[loop].localRotation =
                Quaternion.Euler(0, 180f - trCharactersRoot.localRotation.eulerAngles.y, 0);
        }
    }
#endregion Update Local Functions
}

/// <summary>
/// Added to each display model by InitCharacter, it records the name of the most recent animation
/// event and of the most recent sound event, and does nothing else.
/// </summary>
public class NHDummyAnimationTriggerHandler : MonoBehaviour
{
    public string lastTriggerName;
    public string lastSoundTriggerName;
    /// <summary>
    /// Prefab Animation 설정 코드에 연결되는 이벤트 트리거 핸들러.
    /// </summary>
    /// <param name="name">이벤트 트리거 이름</param>
    public void AnimationTriger(string name)
    {
        lastTriggerName = name;
    }

    public void AnimationSoundTriger(string name)
    {
        lastSoundTriggerName = name;
    }
}
