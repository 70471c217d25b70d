/*
 * A temporary obstacle. When placed, it makes the pathfinding graph rescan its collider bounds.
 * After DestroyDelay milliseconds it moves itself 1000 units along its up axis, rescans the same
 * bounds without itself there, then destroys itself.
 */
using UnityEngine;
using System.Collections;
using ZenriMex;

class SkillWall : ADBehaviour
{
    private Actor m_MomActor;

    private Bounds m_PreBounds;

    public void InitSkillWall(uint CreatorUID, ushort DestroyDelay)
    {
        m_MomActor = Actor.FIndActor(CreatorUID);

        // The bounds are saved now because after the move the collider no longer covers the wall's
        // old area.
        m_PreBounds = collider.bounds;

        AstarPath.active.UpdateGraphs(m_PreBounds);

        StartCoroutine(DoDestroy(DestroyDelay));
    }

    IEnumerator DoDestroy(ushort DestroyDelay)
    {
        // The delay is in milliseconds: 1500 gives 1.5 s.
        yield return new WaitForSeconds(DestroyDelay / 1000.0f);

        transform.position = transform.position + transform.up * 1000.0f;

        AstarPath.active.UpdateGraphs(m_PreBounds);

        ZenriMexMgr.Destroy(gameObject);
    }
}
