/*
 * Spawns a trigger monster in two steps. PreCreateMonster asks ZenriMexMgr to pre-create it and
 * keeps the returned id. GenNPC later plays the appear effect at this point and, 0.3 seconds
 * afterwards, has the host activate the monster by that id. If GenNPC runs without a prior
 * PreCreateMonster, the stored id is still 0.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using ZenriMex;

public class TriggerGenPoint : MonoBehaviour
{
    public ZenriMexObjectType m_MonsterType;
    public int m_NoneConnectPrefabID = 0;

    private ushort m_GroupID = 0;
    private uint m_PreMonsterANObjcetID = 0;

    private static StringBuilder m_StrBuilder = new StringBuilder();

    public ushort groupID { get { return m_GroupID; } }

    public void GenNPC(ushort GroupID)
    {
        m_GroupID = GroupID;
        StartCoroutine(DoGen(GroupID));
    }

    IEnumerator DoGen(ushort GroupID)
    {
        // 몬스터 등장시 나타나는 잎파리 처리
        GameObject Prefab = PrefabPool.instance.GetPrefab("Summon_appear");
        // The appear prefab is loaded from the FX bundle or the resource path only on first use,
        // then cached in PrefabPool for later spawns.
        if (Prefab == null)
        {
            if (BundleDownLoader.isUseBundle)
            {
                AssetBundle bundle = BundleDownLoader.GetBundleFromFile("FX.assetBundle");
                Prefab = bundle.Load("Summon_appear", typeof(GameObject)) as GameObject;
            }
            else
            {
                m_StrBuilder.Length = 0;
                Prefab = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/FX/PlayerSkill/Summon_appear.prefab", typeof(GameObject)) as GameObject;
            }
            PrefabPool.instance.AddPrefab("Summon_appear", Prefab);
        }
        GameObject EffectObj = EffectPool.Create(Prefab, transform.position, Quaternion.identity);

        yield return new WaitForSeconds(0.3f);
        if (ZenriMexMgr.IsHost)
        {
            ZenriMexMgr.ActiveTriggerMonster(transform.position, m_PreMonsterANObjcetID);
        }
    }

    public void PreCreateMonster(ushort GroupID)
    {
        m_PreMonsterANObjcetID = ZenriMexMgr.PreCreateMonster(m_MonsterType, false, transform.position, GroupID, m_NoneConnectPrefabID, eTeamID.White);
    }
}
