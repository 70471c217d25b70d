/*
 * Holds one presentation step of a prop, such as idle, damage or destroy: an optional mesh,
 * animation clip, effect and sound. Init is called by the owning prop. It instantiates the mesh
 * prefab under this object and loads the effect and sound from their pools or asset bundles. It
 * also works out how long one loop lasts and leaves the mesh hidden. Play and Stop run as the prop
 * enters and leaves the matching state.
 */
using UnityEngine;

public class NHGamePropState : MonoBehaviour
{
    public enum Type
    {
        Invalid = -1,
        Idle,
        Damage,
        Destroy,
        TypeEnd
    }

    public Type stateType;
    public GameObject meshPrefab;
    public AnimationClip animClip;
    public string soundName;
    public string effectName;

    protected NHGameProp owner;
    protected GameObject defaultMesh;
    protected GameObject mesh;
    protected Animation anim;
    /// <summary>
    /// Zero unless a clip sets it. The prop's damage and destroy states wait this long before
    /// moving on.
    /// </summary>
    protected float loopTime;
    protected GameObject effect;
    protected AudioClip audioClip;

    public float LoopTime
    {
        get
        {
            return loopTime;
        }
    }

    public void Init(NHGameProp owner, GameObject defaultMesh)
    {
        this.owner = owner;
        this.defaultMesh = defaultMesh;

        if (meshPrefab != null)
        {
            mesh = Instantiate(meshPrefab) as GameObject;
            if (mesh != null)
            {
                var meshTransform = mesh.transform;
                meshTransform.parent = transform;
                meshTransform.localPosition = Vector3.zero;
                meshTransform.localRotation = Quaternion.identity;
                meshTransform.localScale = new Vector3(1, 1, 1);

                anim = mesh.GetComponent<Animation>();
                if (anim != null)
                {
                    anim.playAutomatically = false;
                    anim.Stop();
                }

                mesh.SetActive(true);

                if (anim != null && anim.clip != null)
                {
                    loopTime = anim.clip.length;
                }
            }
        }

        // An explicit animClip overrides the mesh's default clip. If the mesh clip lasts 2 seconds
        // and animClip 0.5 seconds, loopTime becomes 0.5.
        if (animClip != null)
        {
            loopTime = animClip.length;
        }

        // Load effect
        if (string.IsNullOrEmpty(effectName) == false)
        {
            // Looks in the pool first. On a miss, the prefab loads from the FX bundle at a path
            // built from effectName and is added to the pool for later props.
            GameObject effectPrefab = PrefabPool.instance.GetPrefab(effectName);
            if (effectPrefab == null)
            {
                string prefabPath = string.Format("Assets/BundleResources/Prefab/FX/Prop/{0}.prefab", effectName);
                effectPrefab = NHAssets.Load<GameObject>(BundleType.FX, prefabPath);
                if (effectPrefab != null)
                {
                    PrefabPool.instance.AddPrefab(effectName, effectPrefab);
                }
            }

            if (effectPrefab != null)
            {
                effect = Instantiate(effectPrefab) as GameObject;
                if (effect != null)
                {
                    effect.transform.parent = transform;
                    effect.transform.localPosition = Vector3.zero;
                    effect.transform.localRotation = Quaternion.identity;
                    effect.SetActive(false);
                }
            }
        }

        // Load sound
        if (string.IsNullOrEmpty(soundName) == false)
        {
            // Same lookup as the effect: pool first, then the sound bundle, caching whatever
            // loads.
            audioClip = AudioClipPool.instance.GetAudioClip(soundName);
            if (audioClip == null)
            {
                string audioPath = string.Format("Assets/BundleResources/sound/Prop/{0}.wav", soundName);
                audioClip = NHAssets.Load<AudioClip>(BundleType.Sound, audioPath);
                if (audioClip != null)
                {
                    AudioClipPool.instance.AddAudioClip(soundName, audioClip);
                }
            }
        }

        // Without a mesh prefab, the state shares the prop's default mesh and its Animation.
        // Several states can then toggle one object, and Stop on any of them hides it. In this
        // case loopTime comes only from animClip.
        if(mesh == null)
        {
            mesh = defaultMesh;
            if (mesh != null)
            {
                anim = mesh.GetComponent<Animation>();
                mesh.SetActive(false);
            }
        }
        else
        {
            mesh.SetActive(false);
        }
    }

    public void Play()
    {
        if (mesh != null)
        {
            mesh.SetActive(true);
        }

        // Only animClip is played, looked up by name, so a state without animClip shows its mesh
        // without starting an animation here.
        if (anim != null && animClip != null)
        {
            anim.Play(animClip.name);
        }

        // The effect object is switched on here and is not switched off by Stop.
        if (effect != null)
        {
            effect.SetActive(true);
        }

        if (audioClip != null)
        {
            // Playback goes through SoundMgr's shared audio source for this clip, not through a
            // source on the prop.
            AudioSource source = SingletonUtil<SoundMgr>.Instance.GetSharedAudioSource(audioClip);
            if (source != null)
            {
                source.Play();
            }
        }
    }

    public void Stop()
    {
        if (mesh != null)
        {
            mesh.SetActive(false);
        }

        if (anim != null)
        {
            anim.Stop();
        }
    }

    /// <summary>
    /// Changes only animClip's speed; without animClip or an Animation, nothing changes.
    /// </summary>
    public void SetAnimSpeed(float speed)
    {
        if (anim != null && animClip != null)
        {
            anim[animClip.name].speed = speed;
        }
    }
}
