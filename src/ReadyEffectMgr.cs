/*
 * Spawns and removes the ground markers shown while a skill charges, keyed by a caller-supplied
 * id. SetReadyEffect clears that id's previous markers, reads the skill's proto data, and picks a
 * prefab by skill type: circles, quads, fan shapes or donuts, each scaled and parented to the
 * caster or its action target. Prefab names and material sets follow one rule: the player's
 * character first, then the buff flag, then the plain version. The per-call fields are set at the
 * start of SetReadyEffect and read by the helpers, so the helpers only work inside that call.
 * DestroyEffect fades the markers out through AutoFadeInOut.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

/// <summary>
/// 차지 이펙트를 관리합니다.
/// </summary>
public class ReadyEffectMgr : MonoBehaviour 
{
    /// <summary>
    /// Fan-shape materials indexed by angle, 0 for 30 degrees up to 4 for 150 degrees in steps of
    /// 30; the three arrays are the plain, buffed and own-character variants.
    /// </summary>
    public Material[] m_FanShapeMaterial;
    public Material[] m_FanShapeBuffMaterial;
    public Material[] m_FanShapeMyMaterial;

    /// <summary>
    /// Donut materials indexed by the offset and radius table in SetDonutEffectMaterial, which
    /// reads indices 1 to 6; SetDonutSpreadEffect reads from index 0.
    /// </summary>
    public Material[] m_DonutMaterial;
    public Material[] m_DonutBuffMaterial;
    public Material[] m_DonutMyMaterial;

    /// <summary>
    /// Transform of the marker being set up; SetEffectPosition writes to it, so it must be assigned
    /// before that call.
    /// </summary>
    Transform m_ReadyEffectTrans = null;

    Actor m_Actor = null;
    ProtoData.SkillProtoInfo m_SkillInfo;
    Vector3 m_Dir;

    /// <summary>
    /// Copy of the bBuffHave argument, read by SetEffect and the material pickers to choose the
    /// buffed variant.
    /// </summary>
    bool m_bNowSkillHaveBuff = false;

    /// <summary>
    /// Static, so one builder is shared by every instance and method here; each use resets Length
    /// to 0 and must take ToString before another method reuses it.
    /// </summary>
    static StringBuilder m_StrBuilder = new StringBuilder();

    /// <summary>
    /// Marker slots per id; each array is created with one slot and reused on every later call for
    /// that id.
    /// </summary>
    Dictionary<uint, GameObject[]> m_List = new Dictionary<uint, GameObject[]>();

    /// <summary>
    /// Adds a one-slot array the first time an id is seen, so callers never get null; DestroyEffect
    /// on an unknown id also registers it this way.
    /// </summary>
    GameObject[] GetEffect(uint id)
    {
        GameObject[] readyEffect;
        if (!m_List.TryGetValue(id, out readyEffect))
        {
            readyEffect = new GameObject[1];
            m_List.Add(id, readyEffect);
        }
        return readyEffect;
    }

    /// <summary>
    /// Loads a marker prefab by name, either from the ReadyEffect asset bundle or, when bundles are
    /// off, from the ReadyEffect prefab folder under the bundle resource root.
    /// </summary>
    GameObject LoadPrefab(string name)
    {
        GameObject prefab = null;

        if (BundleDownLoader.isUseBundle)
        {
            AssetBundle bundle;
            bundle = BundleDownLoader.GetBundleFromFile("ReadyEffect.assetBundle");
            prefab = bundle.Load(name, typeof(GameObject)) as GameObject;                
        }
        else
        {
            m_StrBuilder.Length = 0;
            // For example, name "CircleMy" becomes the root path followed by
            // /BundleResources/Prefab/ReadyEffect/CircleMy.prefab.
            m_StrBuilder.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/ReadyEffect/{0}.prefab", name);
            prefab = cPersistData.Instance.WrapperLoadAssetAtPath(m_StrBuilder.ToString(), typeof(GameObject)) as GameObject;
        }

        return prefab;
    }

    /// <summary>
    /// 차징 이펙트를 설정합니다.
    /// </summary>
    public void SetReadyEffect(uint id, int skillId, Actor actor, Vector3 dir, bool bBuffHave)
    {
        // Destroys whatever the id's slots still hold, including markers DestroyEffect only asked
        // to fade, so one id never shows two markers at once.
        GameObject[] readyEffect = GetEffect(id);
        for (int i = 0 ; i < readyEffect.Length ; ++i)
        {
            if (readyEffect[i] != null && readyEffect[i].gameObject != null)
            {
                GameObject.Destroy(readyEffect[i].gameObject);
            }
            readyEffect[i] = null;
        }

        // These fields must be set before any SetEffect or material call below, since those read
        // them.
        m_bNowSkillHaveBuff = bBuffHave;

        m_Actor = actor;
        m_SkillInfo = ProtoData.SummonsSkillProto.GetInfo(skillId);
        m_Dir = dir;

        switch (m_SkillInfo.m_Type)
        {
            case (int)ZenriMex.eSkillType.ST_TargetAttack:
                readyEffect[0] = SetEffect("Circle");
                m_ReadyEffectTrans = readyEffect[0].transform;
                // Scale is four times the target's avoidance radius, twice its diameter; a radius
                // of 0.5 gives a 2 by 2 circle. Parenting to the action target makes the circle
                // follow that actor.
                m_ReadyEffectTrans.localScale = new Vector3(m_Actor.m_ActionTarget.rvoController.Radius * 4, 1, m_Actor.m_ActionTarget.rvoController.Radius * 4);
                m_ReadyEffectTrans.parent = m_Actor.m_ActionTarget.myTransform;
                m_ReadyEffectTrans.localPosition = new Vector3(0f, 0.2f, 0f);
                BundleDownLoader._refresh_shader(readyEffect[0]);
                break;
            case (int)ZenriMex.eSkillType.ST_AreaRoundDot:
                readyEffect[0] = SetEffect("Circle");
                m_ReadyEffectTrans = readyEffect[0].transform;
                // optionValue[0] is the area radius, doubled for the scale, so 3 gives 6.
                // optionValue[3] picks the centre: 0 keeps it on the caster, otherwise it is
                // placed at the action target's current world position without a parent and that
                // position is stored as the skill's target position.
                m_ReadyEffectTrans.localScale = new Vector3(m_SkillInfo.m_optionValue[0] * 2, 1, m_SkillInfo.m_optionValue[0] * 2);
                if( m_SkillInfo.m_optionValue[3] == 0 )
                {
                    m_ReadyEffectTrans.parent = m_Actor.myTransform;
                    m_ReadyEffectTrans.localPosition = new Vector3(0f, 0.2f, 0f);
                }
                else
                {
                    m_ReadyEffectTrans.position = new Vector3(m_Actor.m_ActionTarget.myTransform.position.x, m_Actor.m_ActionTarget.myTransform.position.y + 0.2f, m_Actor.m_ActionTarget.myTransform.position.z);
                    m_Actor.m_TargetSkillPos = m_Actor.m_ActionTarget.myTransform.position;
                }

                BundleDownLoader._refresh_shader(readyEffect[0]);
                break;
            case (int)ZenriMex.eSkillType.ST_Projectile:
                readyEffect[0] = SetEffect("QuadAngle");
                m_ReadyEffectTrans = readyEffect[0].transform;
                
                // Projectile marker: width 1 and length 30, facing m_Dir unless the skill tracks.
                SetEffectPosition(readyEffect, 1f, 30f);
                BundleDownLoader._refresh_shader(readyEffect[0]);
                break;
            case (int)ZenriMex.eSkillType.ST_Dash:
                readyEffect[0] = SetEffect("QuadAngle");
                m_ReadyEffectTrans = readyEffect[0].transform;
                // Width is the caster's diameter and length is the dash distance in optionValue[1]
                // plus the caster's radius.
                SetEffectPosition(readyEffect, m_Actor.rvoController.Radius * 2, m_SkillInfo.m_optionValue[1] + m_Actor.rvoController.Radius);
                BundleDownLoader._refresh_shader(readyEffect[0]);
                break;
            case (int)ZenriMex.eSkillType.ST_AreaAttack:
                // optionValue[1] is the cone angle; outside the supported bands no marker is made
                // and the slot stays empty.
                if (!SetFanShapeEffectMaterialByDeg(readyEffect, m_SkillInfo.m_optionValue[1]))
                {
                    return;
                }


                m_ReadyEffectTrans = readyEffect[0].transform;
                // optionValue[0] is the reach, divided by 30 for both axes; 90 gives a 3 by 3 fan.
                SetEffectPosition(readyEffect, m_SkillInfo.m_optionValue[0] / 30f, m_SkillInfo.m_optionValue[0] / 30f);
                BundleDownLoader._refresh_shader(readyEffect[0]);

                break;
            case (int)ZenriMex.eSkillType.ST_FanShapeScan:
                // Total spread is the step angle times the gaps between shots: 15 degrees and 5
                // shots give 15 * 4 = 60, the 60-degree fan. A spread of 5 or less shows a
                // straight quad instead.
                int deg = m_SkillInfo.m_optionValue[0] * (m_SkillInfo.m_optionValue[2] - 1);
                if (deg > 5.0f)
                {
                    if (!SetFanShapeEffectMaterialByDeg(readyEffect, deg))
                        return;

                    m_ReadyEffectTrans = readyEffect[0].transform;
                    SetEffectPosition(readyEffect, 1f, 1f);
                }
                else
                {
                    readyEffect[0] = SetEffect("QuadAngle");
                    m_ReadyEffectTrans = readyEffect[0].transform;
                    SetEffectPosition(readyEffect, 1f, 30f);
                }
                BundleDownLoader._refresh_shader(readyEffect[0]);


                break;
            case (int)ZenriMex.eSkillType.ST_FanShapeSpray:
                // Same rule as the scan case with the count in optionValue[1]; 20 * (3 - 1) = 40
                // falls in no band, so the method returns without a marker.
                int deg2 = (m_SkillInfo.m_optionValue[0] * ((int)m_SkillInfo.m_optionValue[1] - 1));

                if (deg2 > 5.0f)
                {
                    if (!SetFanShapeEffectMaterialByDeg(readyEffect, deg2))
                        return;

                    m_ReadyEffectTrans = readyEffect[0].transform;
                    SetEffectPosition(readyEffect, 1f, 1f);
                }
                else
                {
                    readyEffect[0] = SetEffect("QuadAngle");
                    m_ReadyEffectTrans = readyEffect[0].transform;
                    SetEffectPosition(readyEffect, 1f, 30f);
                }
                BundleDownLoader._refresh_shader(readyEffect[0]);

                break;
            case (int)ZenriMex.eSkillType.ST_FanShapeRandom:
                // optionValue[0] is taken directly as the spread angle.
                float deg3 = m_SkillInfo.m_optionValue[0];

                if (deg3 > 5.0f)
                {
                    if (!SetFanShapeEffectMaterialByDeg(readyEffect, m_SkillInfo.m_optionValue[0]))
                        return;

                    m_ReadyEffectTrans = readyEffect[0].transform;
                    SetEffectPosition(readyEffect, 1f, 1f);
                }
                else
                {
                    readyEffect[0] = SetEffect("QuadAngle");
                    m_ReadyEffectTrans = readyEffect[0].transform;
                    SetEffectPosition(readyEffect, 1f, 30f);
                }
                BundleDownLoader._refresh_shader(readyEffect[0]);
                break;
            case (int)ZenriMex.eSkillType.ST_AreaDonutDot:                
                // The donut is instantiated first because SetDonutEffectMaterial assigns its
                // material through slot 0; optionValue[3] is passed as the offset and
                // optionValue[0] as the radius.
                readyEffect[0] = (GameObject)GameObject.Instantiate(LoadPrefab("Donut"), m_Actor.myTransform.position, Quaternion.identity);
                m_ReadyEffectTrans = readyEffect[0].transform;
                if (!SetDonutEffectMaterial(readyEffect, m_SkillInfo.m_optionValue[3], m_SkillInfo.m_optionValue[0]))
                    return;
                
                m_ReadyEffectTrans.parent = m_Actor.myTransform;
                m_ReadyEffectTrans.localScale = new Vector3(1f, 1f, 1f);
                m_ReadyEffectTrans.localPosition = new Vector3(0f, 0.2f, 0f);

                BundleDownLoader._refresh_shader(readyEffect[0]);
                break;
            case (int)ZenriMex.eSkillType.ST_AreaDonutSpread:
                // Prefab variant follows the ring count in optionValue[1]: 2 gives DonutSpread1, 3
                // gives DonutSpread2, any other value DonutSpread3.
                m_StrBuilder.Length = 0;
                if (m_SkillInfo.m_optionValue[1] == 2)
                {
                    m_StrBuilder.Append("DonutSpread1");
                }
                else if (m_SkillInfo.m_optionValue[1] == 3)
                {
                    m_StrBuilder.Append("DonutSpread2");
                }
                else
                {
                    m_StrBuilder.Append("DonutSpread3");
                }

                // ToString runs before SetEffect resets the shared builder, so the chosen name
                // survives.
                readyEffect[0] = SetEffect(m_StrBuilder.ToString());
                m_ReadyEffectTrans = readyEffect[0].transform;
                // Scale is ring width times ring count times two; 5 * 3 * 2 = 30.
                m_ReadyEffectTrans.localScale = new Vector3(m_SkillInfo.m_optionValue[0] * m_SkillInfo.m_optionValue[1] * 2, 1, m_SkillInfo.m_optionValue[0] * m_SkillInfo.m_optionValue[1] * 2);
                m_ReadyEffectTrans.parent = m_Actor.myTransform;
                m_ReadyEffectTrans.localPosition = new Vector3(0f, 0.2f, 0f);


                BundleDownLoader._refresh_shader(readyEffect[0]);
                break;
        }
    }

    /// <summary>
    /// Instantiates a marker at the caster's position, adding "My" for the player's character or
    /// "2" when the skill has a buff, so "QuadAngle" becomes "QuadAngleMy" or "QuadAngle2". The
    /// player check wins over the buff flag.
    /// </summary>
    GameObject SetEffect(string name)
    {
        GameObject readyEffect = null;

        m_StrBuilder.Length = 0;

        if (m_Actor.actorType == ZenriMex.eActorType.PC)
        {
            m_StrBuilder.AppendFormat("{0}{1}", name, "My");
            readyEffect = (GameObject)GameObject.Instantiate(LoadPrefab(m_StrBuilder.ToString()), m_Actor.myTransform.position, Quaternion.identity);
        }
        else if (m_bNowSkillHaveBuff)
        {
            m_StrBuilder.AppendFormat("{0}{1}", name, "2");
            readyEffect = (GameObject)GameObject.Instantiate(LoadPrefab(m_StrBuilder.ToString()), m_Actor.myTransform.position, Quaternion.identity);
        }
        else
            readyEffect = (GameObject)GameObject.Instantiate(LoadPrefab(name), m_Actor.myTransform.position, Quaternion.identity);

        return readyEffect;
    }

    /// <summary>
    /// Attaches the current marker to the caster 0.2 above its origin. Tracking skills multiply the
    /// prefab's own scale and keep local rotation at identity, so the marker turns with the caster;
    /// others get an absolute scale and a world rotation facing m_Dir at this moment.
    /// </summary>
    void SetEffectPosition(GameObject[] m_ReadyEffect, float xFactor, float zFactor)
    {
        if (m_SkillInfo.m_bTracking)
        {
            m_ReadyEffectTrans.localScale = new Vector3(m_ReadyEffect[0].transform.localScale.x * xFactor, 1, m_ReadyEffect[0].transform.localScale.z * zFactor);
            m_ReadyEffectTrans.parent = m_Actor.myTransform;
            m_ReadyEffectTrans.localPosition = new Vector3(0f, 0.2f, 0f);
            m_ReadyEffectTrans.localRotation = Quaternion.identity;
        }
        else
        {
            m_ReadyEffectTrans.localScale = new Vector3(xFactor, 1, zFactor);
            m_ReadyEffectTrans.parent = m_Actor.myTransform;
            m_ReadyEffectTrans.localPosition = new Vector3(0f, 0.2f, 0f);
            m_ReadyEffectTrans.rotation = Quaternion.LookRotation(m_Dir);
        }
    }
    
    /// <summary>
    /// Builds up to count donut rings with stacked alpha bands, returning at once unless radius is
    /// 5 and count is at most 4.
    /// </summary>
    void SetDonutSpreadEffect(GameObject[] m_ReadyEffect, int count, int radius)
    {
        if (radius != 5 || count > 4)
            return;

        float alphaValue = 0.25f;

        Material[] mat ;
        if (m_Actor.actorType == ZenriMex.eActorType.PC)
        {
            mat = m_DonutMyMaterial;
        }
        else if (m_bNowSkillHaveBuff)
        {
            mat = m_DonutBuffMaterial;
        }
        else
        {
            mat = m_DonutMaterial;
        }

        for (int i = 0; i < count; ++i)
        {
            m_ReadyEffect[i] = (GameObject)GameObject.Instantiate(LoadPrefab("Donut"), m_Actor.myTransform.position, Quaternion.identity);
            m_ReadyEffect[i].renderer.material = mat[i];

            AutoFadeInOut Effect = m_ReadyEffect[i].GetComponent<AutoFadeInOut>();
            if(Effect != null)
            {
                // Each ring fades within its own quarter of the alpha range; ring 2 runs from 0.5
                // to 0.75.
                Effect.m_MinAlpha = i*alphaValue;
                Effect.m_MaxAlpha = (i+1)*alphaValue;
            }

            m_ReadyEffect[i].transform.position+= new Vector3(0f, 0.2f, 0f);
        }
    }


    /// <summary>
    /// Snaps the angle to the multiple of 30 within 5 degrees, so 58 becomes 60 and 147 becomes
    /// 150, and returns false for any other angle before creating anything. On success slot 0 holds
    /// a new FanShape with the matching material from the set chosen below.
    /// </summary>
    bool SetFanShapeEffectMaterialByDeg(GameObject[] m_ReadyEffect, int deg)
    {
        if( deg >= 25 && deg <= 35 )
        {
            deg = 30;    
        }
        else if( deg >= 55 && deg <= 65 )
        {
            deg = 60;
        }
        else if( deg >= 85 && deg <= 95 )
        {
            deg = 90;
        }
        else if( deg >= 115 && deg <= 125 )
        {
            deg = 120;
        }
        else if( deg >= 145 && deg <= 155 )
        {
            deg = 150;
        }
        else
        {
            return false;
        }

        Material[] mat ;
        if (m_Actor.actorType == ZenriMex.eActorType.PC)
        {
            mat = m_FanShapeMyMaterial;
        }
        else if (m_bNowSkillHaveBuff)
        {
            mat = m_FanShapeBuffMaterial;
        }
        else
        {
            mat = m_FanShapeMaterial;
        }
        m_ReadyEffect[0] = (GameObject)GameObject.Instantiate(LoadPrefab("FanShape"), m_Actor.myTransform.position, Quaternion.identity);

        switch( deg )
        {
            case 30:
                m_ReadyEffect[0].renderer.material = mat[0];
                break;
            case 60:
                m_ReadyEffect[0].renderer.material = mat[1];
                break;
            case 90:
                m_ReadyEffect[0].renderer.material = mat[2];               
                break;
            case 120:
                m_ReadyEffect[0].renderer.material = mat[3];
                break;
            case 150:
                m_ReadyEffect[0].renderer.material = mat[4];
                break;
        }
        return true;
    }

    /// <summary>
    /// Picks the donut material by offset and radius, both multiples of 5: offset 5 with radius 5,
    /// 10 or 15 gives index 1, 4 or 5; offset 10 with radius 5 or 10 gives 2 or 6; offset 15 with
    /// radius 5 gives 3. Any other pair returns false and leaves the material unchanged.
    /// </summary>
    bool SetDonutEffectMaterial(GameObject[] m_ReadyEffect, int offset, int radius)
    {
        Material[] mat;
        if (m_Actor.actorType == ZenriMex.eActorType.PC)
        {
            mat = m_DonutMyMaterial;
        }
        else if (m_bNowSkillHaveBuff)
        {
            mat = m_DonutBuffMaterial;
        }
        else
        {
            mat = m_DonutMaterial;
        }

        if( offset % 5 != 0 || radius % 5 != 0 )
        {
            return false;
        }

        if(offset == 5)
        {
            if( radius == 5)
            {
                m_ReadyEffect[0].renderer.material = mat[1];
            }
            else if( radius == 10 )
            {
                m_ReadyEffect[0].renderer.material = mat[4];
            }
            else if( radius == 15 )
            {
                m_ReadyEffect[0].renderer.material = mat[5];
            }
            else 
            {
                return false;
            }
        }
        else if (offset == 10)
        {
            if(radius == 5)
            {
                m_ReadyEffect[0].renderer.material = mat[2];
            }
            else if(radius == 10)
            {
                m_ReadyEffect[0].renderer.material = mat[6];
            }
            else 
            {
                return false;
            }
        }
        else if (offset == 15)
        {
            if(radius == 5)
            {
                m_ReadyEffect[0].renderer.material = mat[3];
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 차징 이펙트를 삭제합니다.
    /// </summary>
    public void DestroyEffect(uint id)
    {
        // Asks each filled slot to fade out and delete itself; the slots keep their references,
        // which the next SetReadyEffect for this id destroys. Every spawned marker must carry
        // AutoFadeInOut, since the component is used without a null check.
        GameObject[] m_ReadyEffect = GetEffect(id);
        for (int i = 0 ; i < m_ReadyEffect.Length ; ++i)
        {
            if (m_ReadyEffect[i] != null)
            {
                m_ReadyEffect[i].GetComponent<AutoFadeInOut>().SetDelete();
            }
        }
    }
}
