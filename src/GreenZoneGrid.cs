/*
 * Lays a flat grid of sample points over a rectangle of the level and keeps, for each point, a
 * count of how many active danger areas cover it, so that safe ground can be told apart from
 * unsafe ground. Awake builds the points, Start can run a pathfinding scan that marks unreachable
 * points, and a short coroutine then removes the spawned marker objects while the point data lives
 * on. UpdateGrid adds or removes one mark on each point that a skill's shape covers and, when
 * adding, tells the controlled actor and any bots standing inside to react. DelayClearRedZone
 * repeats the same call later with the marks removed, and the Find and IsSafe queries read the
 * counts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZenriMex;

/// <summary>
/// Scene singleton: Instance points at the last component whose Awake ran and is reset to null in
/// OnDestroy.
/// </summary>
public class GreenZoneGrid : MonoBehaviour {

    /// <summary>
    /// Marker components, one per point that instantiated; their objects are destroyed shortly
    /// after Start, so later entries refer to destroyed objects.
    /// </summary>
    private List<GreenZonePoint> m_GridPointList = new List<GreenZonePoint>();
    /// <summary>
    /// Point data read by every query; it is filled once in Awake and outlives the marker objects.
    /// </summary>
    private List<GreenZonePointInfo> m_GridPointInfoList = new List<GreenZonePointInfo>();
    /// <summary>
    /// Grid corner; only x and z are read, and every point is placed at y = 0.
    /// </summary>
    public Vector3 m_StartPoint;
    public float m_Width;
    public float m_Height;
    /// <summary>
    /// Spacing on both axes; it must be positive, or the loops in Awake never finish.
    /// </summary>
    public float m_NodeSize;
    public bool m_AutoScan;
    public GameObject m_GridPointPrefab;

    /// <summary>
    /// Set by DoScan; until then the update, clear and query methods return early with neutral
    /// answers.
    /// </summary>
    private bool m_bScaned = false;
    private static GreenZoneGrid instance = null;
    public static GreenZoneGrid Instance
    {
        get
        {
            return instance;
        }
    }
    void Awake()
    {
        instance = this;
        // Create Green Zone Grid
        for (float x = 0; x < m_Width; x += m_NodeSize)
        {
            // Both loops stop before the limit, so a width of 10 with a node size of 3 gives
            // columns at x = 0, 3, 6 and 9; rows follow the same rule over m_Height.
            for (float z = 0; z < m_Height; z += m_NodeSize)
            {
                Vector3 pos = new Vector3(m_StartPoint.x + x, 0, m_StartPoint.z + z);
                // The data is stored before the marker is spawned, so a point still counts even
                // when instantiation returns null.
                GreenZonePointInfo Info = new GreenZonePointInfo(pos);
                m_GridPointInfoList.Add(Info);
                GameObject obj = Instantiate(m_GridPointPrefab, pos, Quaternion.identity) as GameObject;
                if (obj != null)
                {
                    obj.transform.parent = transform;
                    // The prefab is expected to carry a GreenZonePoint so the marker can be linked
                    // to its data.
                    GreenZonePoint gzp = obj.GetComponent<GreenZonePoint>();
                    gzp.SetGreenZonePointInfo(Info);
                    m_GridPointList.Add(gzp);
                }
            }
        }
    }

    void OnDestroy()
    {
        instance = null;
    }

    // Use this for initialization
    void Start () {
        // If m_AutoScan is off, something else must call DoScan, or every gated method keeps
        // returning early.
        m_bScaned = false;
        if (m_AutoScan)
        {
            DoScan();
        }
        // Runs after the optional scan and removes the marker objects while keeping their data.
        StartCoroutine(ActivePointCollider());
    }

    public void DoScan()
    {
		// Rebuilds the pathfinding graph first, so GetNearest below sees the current obstacles.
		AstarPath.active.Scan();
        foreach (GreenZonePointInfo Info in m_GridPointInfoList)
        {
            // not exist path in networkgrah
            if (!AstarPath.active.GetNearest(Info.position).node.Walkable)
            {
                // Each call to DoScan adds one more mark to every point whose nearest node is
                // unwalkable, so repeated scans stack.
                Info.SetNonePathPoint();
            }
        }
        m_bScaned = true;
    }
    /// <summary>
    /// Adds one mark per covered point when IsGreenZone is false and removes one when it is true,
    /// so a clear must use the same arguments as the mark it undoes. Some points are hit by two
    /// tests in one call and get two marks; the matching clear removes both.
    /// </summary>
    public void UpdateGrid(int SkillID, Vector3 SkillPos, Vector3 SkillDir, float Radius, bool IsGreenZone)
    {
        if (!m_bScaned)
            return;

        // Shape sizes come from the skill's option values; an id with no entry changes nothing.
        ProtoData.SkillProtoInfo protoInfo = ProtoData.SummonsSkillProto.GetInfo(SkillID);
        // Grid points sit at y = 0, so the start point is flattened to keep every distance
        // horizontal.
        SkillPos.y = 0;

        if (protoInfo != null)
        {
            switch (protoInfo.m_Type)
            {
                // 부채꼴 공격
                case (int)eSkillType.ST_AreaAttack:
                    {
                        // Example: option values 4 and 60 give a reach of 5 and a cone of 90
                        // degrees.
                        float distance = protoInfo.m_optionValue[0] + 1;
                        float angle = protoInfo.m_optionValue[1] + 30;
                        if (angle > 360)
                            angle = 360;
                        foreach (GreenZonePointInfo Info in m_GridPointInfoList)
                        {
                            float dist = Vector3.Distance(SkillPos, Info.position);
                            if (distance >= dist) // 원의 반지름 안에 들어왔다!
                            {
                                // The cosine of the angle between the skill direction and the
                                // direction to the point.
                                float dotProduct = Vector3.Dot(SkillDir.normalized, (Info.position - SkillPos).normalized);
                                float toRadian = angle * 0.5f * Mathf.Deg2Rad;
                                // With a 90 degree cone the limit is cos 45° ≈ 0.707, so a point
                                // 30° off the axis (0.866) is marked and one 60° off (0.5) is not.
                                if (1 >= (int)dotProduct && dotProduct >= Mathf.Cos(toRadian))
                                {
                                    Info.SetGreenPoint(IsGreenZone);
                                }
                            }
                            // 캐릭터의 위치를 색칠한다
                            if (dist < Radius + 1f)
                            {
                                // Also marks the caster's footprint, so a point inside both the
                                // cone and this circle gets two marks.
                                Info.SetGreenPoint(IsGreenZone);
                            }
                        }
                        // Actors are only told about the danger when marking, never when clearing.
                        if (!IsGreenZone)
                        {
                            if (Actor.ControlActor != null)
                            {
                                if (GameMgr.Instance.m_bBotExist)
                                {
                                    // Walks the player-character list and notifies those flagged
                                    // as bots, but only when the game manager reports that bots
                                    // exist.
                                    LinkedList<Actor>.Enumerator Iter = Actor.PCListIter;
                                    while (Iter.MoveNext())
                                    {
                                        CharacterControl actor = Iter.Current as CharacterControl;
                                        if (actor != null)
                                        {
                                            if (actor.m_bBot)
                                            {
                                                CheckRedZoneByDot(actor, SkillPos, distance, SkillDir, angle);
                                            }
                                        }
                                    }
                                }
                                // The controlled actor is checked last, against the same cone as
                                // the grid points.
                                CheckRedZoneByDot(Actor.ControlActor, SkillPos, distance, SkillDir, angle);
                            }
                        }
                    }
                    break;
                // 원형 도트 공격
                case (int)eSkillType.ST_AreaRoundDot:
                    {
                        // A plain disc: with option value 3 every point within 4 units is marked.
                        float radius = protoInfo.m_optionValue[0] + 1;
                        foreach (GreenZonePointInfo Info in m_GridPointInfoList)
                        {
                            float distance = Vector3.Distance(Info.position, SkillPos);
                            if (distance <= radius)
                            {
                                Info.SetGreenPoint(IsGreenZone);
                            }
                        }
                        if (!IsGreenZone)
                        {
                            if (Actor.ControlActor != null)
                            {
                                if (GameMgr.Instance.m_bBotExist)
                                {
                                    LinkedList<Actor>.Enumerator Iter = Actor.PCListIter;
                                    while (Iter.MoveNext())
                                    {
                                        CharacterControl actor = Iter.Current as CharacterControl;
                                        if (actor != null)
                                        {
                                            if (actor.m_bBot)
                                            {
                                                CheckRedZoneByRadius(actor, SkillPos, radius);
                                            }
                                        }
                                    }
                                }
                                CheckRedZoneByRadius(Actor.ControlActor, SkillPos, radius);
                            }
                        }
                    }
                    break;
                // 대쉬 공격
                case (int)eSkillType.ST_Dash:
                    {
                        // 대쉬!
                        float dashDistance = protoInfo.m_optionValue[1] + 1;
                        // The widened radius is also the half width of the dash rectangle and the
                        // radius of the start circle.
                        Radius = Radius + 1;
                        // Example: option value 5 and Radius 1 give a dash of 6 and a radius of 2,
                        // so the far edge is 8 along SkillDir.
                        Vector3 dashTargetPos = SkillPos + (SkillDir * (dashDistance + Radius));

                        Quaternion q = Quaternion.Euler(0, 90, 0);
                        // Rotating the direction by plus and minus 90 degrees about y gives the
                        // two side directions.
                        Vector3 resultRight = q * SkillDir;
                        q = Quaternion.Euler(0, -90, 0);
                        Vector3 resultLeft = q * SkillDir;

                        Vector3[] ConvexPos = new Vector3[4];
                        Vector3 CharLeft = SkillPos + resultLeft * Radius;
                        Vector3 CharRight = SkillPos + resultRight * Radius;
                        Vector3 TargetLeft = dashTargetPos + resultRight * Radius;
                        Vector3 TargetRight = dashTargetPos + resultLeft * Radius;

                        // Corners run from the start on one side, out to the far end and back
                        // along the other side, the winding PointInConvex needs.
                        ConvexPos[0] = CharRight;
                        ConvexPos[1] = TargetLeft;
                        ConvexPos[2] = TargetRight;
                        ConvexPos[3] = CharLeft;

                        foreach (GreenZonePointInfo Info in m_GridPointInfoList)
                        {
                            if (PointInConvex(ConvexPos, Info.position))
                            {
                                // 볼록 폴리곤 그립시다
                                Info.SetGreenPoint(IsGreenZone);
                            }

                            // 캐릭터의 위치를 색칠하는 것을 잊지 않아야 합니다.
                            float _distXZ = Vector3.Distance(Info.position, SkillPos);
                            // Circle around the start, so the caster's own spot is marked even
                            // behind the rectangle.
                            if (_distXZ < Radius)
                            {
                                Info.SetGreenPoint(IsGreenZone);
                            }
                        }

                        if (!IsGreenZone)
                        {
                            if (Actor.ControlActor != null)
                            {

                                if (GameMgr.Instance.m_bBotExist)
                                {
                                    LinkedList<Actor>.Enumerator Iter = Actor.PCListIter;
                                    while (Iter.MoveNext())
                                    {
                                        CharacterControl actor = Iter.Current as CharacterControl;
                                        if (actor != null)
                                        {
                                            if (actor.m_bBot)
                                            {
                                                CheckRedZoneByConvex(actor, ConvexPos);
                                            }
                                        }
                                    }
                                }

                                CheckRedZoneByConvex(Actor.ControlActor, ConvexPos);
                            }
                        }

                    }
                    break;

                // 선풍기
                case (int)eSkillType.ST_FanShapeRandom:
                case (int)eSkillType.ST_FanShapeSpray:
                case (int)eSkillType.ST_FanShapeScan:
                    {
                        // The spray cone is widened by 50 degrees. The rectangle below has a fixed
                        // length and half width, because the projectile data isn't read here. It
                        // is 8 units wide and 14 long, covering the line straight ahead even when
                        // the cone is narrow. The cone reaches out to f_Range.
                        float AngleMax = protoInfo.m_optionValue[0] + 50;
                        Radius = Radius + 1;
                        if (AngleMax > 360)
                            AngleMax = 360;
                        float f_Range = 10; // 거리(투사체의 거리 고정으로 반영)
                        float f_width = 4; // 폭(투사체의 width 고정으로 반영)

                        // The far end sits f_Range + f_width along the direction, which is where
                        // the 14 comes from.
                        Vector3 targetPos = SkillPos + SkillDir * (f_Range + f_width);

                        Quaternion q = Quaternion.Euler(0, 90, 0);
                        Vector3 resultRight = q * SkillDir;
                        q = Quaternion.Euler(0, -90, 0);
                        Vector3 resultLeft = q * SkillDir;
                        Vector3[] ConvexPos = new Vector3[4];
                        Vector3 CharLeft = SkillPos + resultLeft * f_width;
                        Vector3 CharRight = SkillPos + resultRight * f_width;
                        Vector3 TargetLeft = targetPos + resultRight * f_width;
                        Vector3 TargetRight = targetPos + resultLeft * f_width;
                        ConvexPos[0] = CharRight;
                        ConvexPos[1] = TargetLeft;
                        ConvexPos[2] = TargetRight;
                        ConvexPos[3] = CharLeft;

                        foreach (GreenZonePointInfo Info in m_GridPointInfoList)
                        {
                            float distance = Vector3.Distance(SkillPos, Info.position);
                            float dotProduct = Vector3.Dot(SkillDir.normalized, (Info.position - SkillPos).normalized);
                            float toRadian = AngleMax * 0.5f * Mathf.Deg2Rad;
                            // A point counts if it lies inside the cone within f_Range or inside
                            // the rectangle.
                            if ((distance <= f_Range && 1 >= (int)dotProduct && dotProduct >= Mathf.Cos(toRadian)) || PointInConvex(ConvexPos, Info.position))
                            {
                                Info.SetGreenPoint(IsGreenZone);
                            }
                            // Tested again, so a point inside the rectangle gets one more mark
                            // than one inside only the cone.
                            if (PointInConvex(ConvexPos, Info.position))
                            {
                                // 볼록 폴리곤 그립시다
                                Info.SetGreenPoint(IsGreenZone);
                            }
                            // 캐릭터의 위치를 색칠하는 것을 잊지 않아야 합니다.
                            if (distance < Radius)
                            {
                                Info.SetGreenPoint(IsGreenZone);
                            }
                        }

                        if (!IsGreenZone)
                        {
                            if (Actor.ControlActor != null)
                            {

                                if (GameMgr.Instance.m_bBotExist)
                                {
                                    LinkedList<Actor>.Enumerator Iter = Actor.PCListIter;
                                    while (Iter.MoveNext())
                                    {
                                        CharacterControl actor = Iter.Current as CharacterControl;
                                        if (actor != null)
                                        {
                                            if (actor.m_bBot)
                                            {
                                                // Bots and the controlled actor use the same
                                                // cone-or-rectangle test, but not the footprint
                                                // circle.
                                                CheckRedZoneByDotAndConvex(actor, SkillPos, f_Range, SkillDir, AngleMax, ConvexPos);
                                            }
                                        }
                                    }
                                }

                                CheckRedZoneByDotAndConvex(Actor.ControlActor, SkillPos, f_Range, SkillDir, AngleMax, ConvexPos);
                            }
                        }
                    }
                    break;
                // 사정거리 제한 투사체
                case (int)eSkillType.ST_Projectile:
                    {
                        // A long strip, 100 units ahead and 3 units wide, stands in for the
                        // projectile's path.
                        float f_Range = 100; // 거리(투사체의 거리 고정으로 반영)
                        Radius = Radius + 1;
                        Vector3 targetPos = SkillPos + SkillDir * (f_Range);
                        Quaternion q = Quaternion.Euler(0, 90, 0);
                        Vector3 resultRight = q * SkillDir;
                        q = Quaternion.Euler(0, -90, 0);
                        Vector3 resultLeft = q * SkillDir;
                        Vector3[] ConvexPos = new Vector3[4];
                        Vector3 CharLeft = SkillPos + resultLeft * 1.5f;
                        Vector3 CharRight = SkillPos + resultRight * 1.5f;
                        Vector3 TargetLeft = targetPos + resultRight * 1.5f;
                        Vector3 TargetRight = targetPos + resultLeft * 1.5f;
                        ConvexPos[0] = CharRight;
                        ConvexPos[1] = TargetLeft;
                        ConvexPos[2] = TargetRight;
                        ConvexPos[3] = CharLeft;

                        foreach (GreenZonePointInfo Info in m_GridPointInfoList)
                        {
                            if (PointInConvex(ConvexPos, Info.position))
                            {
                                // 볼록 폴리곤 그립시다
                                Info.SetGreenPoint(IsGreenZone);
                            }

                            // 캐릭터의 위치를 색칠하는 것을 잊지 않아야 합니다.
                            float _distXZ = Vector3.Distance(Info.position, SkillPos);
                            if (_distXZ < Radius)
                            {
                                Info.SetGreenPoint(IsGreenZone);
                            }
                        }

                        if (!IsGreenZone)
                        {
                            if (Actor.ControlActor != null)
                            {

                                if (GameMgr.Instance.m_bBotExist)
                                {
                                    LinkedList<Actor>.Enumerator Iter = Actor.PCListIter;
                                    while (Iter.MoveNext())
                                    {
                                        CharacterControl actor = Iter.Current as CharacterControl;
                                        if (actor != null)
                                        {
                                            if (actor.m_bBot)
                                            {
                                                CheckRedZoneByConvex(actor, ConvexPos);
                                            }
                                        }
                                    }
                                }

                                CheckRedZoneByConvex(Actor.ControlActor, ConvexPos);
                            }
                        }
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Same reach and cone test as the grid points, applied to an actor's transform position.
    /// </summary>
    private void CheckRedZoneByDot(CharacterControl actor, Vector3 SkillPos, float distance, Vector3 SkillDir, float angle)
    {
        if (Vector3.Distance(SkillPos, actor.myTransform.position) <= distance)
        {
            float dotProduct = Vector3.Dot(SkillDir.normalized, (actor.myTransform.position - SkillPos).normalized);
            float toRadian = angle * 0.5f * Mathf.Deg2Rad;
            if (1 >= (int)dotProduct && dotProduct >= Mathf.Cos(toRadian))
            {
                actor.OnRedZonePosition();
            }
        }
    }

    /// <summary>
    /// Notifies the actor if it stands within the disc radius.
    /// </summary>
    private void CheckRedZoneByRadius(CharacterControl actor, Vector3 SkillPos, float radius)
    {
        if (Vector3.Distance(SkillPos, actor.myTransform.position) <= radius)
        {
            actor.OnRedZonePosition();
        }
    }

    /// <summary>
    /// Notifies the actor if its position lies inside the four-corner area.
    /// </summary>
    private void CheckRedZoneByConvex(CharacterControl actor, Vector3[] convexPos)
    {
        if (PointInConvex(convexPos, actor.myTransform.position))
        {
            actor.OnRedZonePosition();
        }
    }

    /// <summary>
    /// Matches the fan-shape grid test, but without the caster footprint circle.
    /// </summary>
    private void CheckRedZoneByDotAndConvex(CharacterControl actor, Vector3 SkillPos, float distance, Vector3 SkillDir, float angle, Vector3[] convexPos)
    {
        // 선풍기
        float dotProduct = Vector3.Dot(SkillDir.normalized, (actor.myTransform.position - SkillPos).normalized);
        float toRadian = angle * 0.5f * Mathf.Deg2Rad;
        if ((Vector3.Distance(SkillPos, actor.myTransform.position) <= distance && 1 >= (int)dotProduct && dotProduct >= Mathf.Cos(toRadian)) || PointInConvex(convexPos, actor.myTransform.position))
        {
            actor.OnRedZonePosition();
        }
    }
    /// <summary>
    /// Schedules the clear for about when the projectile reaches the controlled actor. If there is
    /// no controlled actor or no projectile entry, no clear is scheduled and the marks stay.
    /// </summary>
    public void DelayClearRedZone(int SkillID, Vector3 SkillPos, Vector3 SkillDir, float Radius)
    {
        if (!m_bScaned)
            return;

        ProtoData.SkillProtoInfo protoInfo = ProtoData.SummonsSkillProto.GetInfo(SkillID);
        ProtoData.ProjectileProtoInfo ppi = ProtoData.ProjectileProto.GetInfo(protoInfo.m_ProjectileID);
        if (ppi != null)
        {
            if (Actor.ControlActor != null)
            {
                // Two extra units of travel before the clear. Example: an actor 8 units away with
                // speed 5 gives (8 + 2) / 5 = 2 seconds.
                float f_distance = Vector3.Distance(Actor.ControlActor.myTransform.position, SkillPos) + 2.0f;
                float speed = ppi.m_Speed;
                float sec = f_distance / speed;
                StartCoroutine(ClearRedZone(SkillID, SkillPos, SkillDir, Radius, sec));
                
            }
        }
    }
    IEnumerator ClearRedZone(int SkillID, Vector3 SkillPos, Vector3 SkillDir, float Radius, float DelaySec)
    {
        yield return new WaitForSeconds(DelaySec);

        // Replays the original call with IsGreenZone true, removing exactly the marks it added.
        UpdateGrid(SkillID, SkillPos, SkillDir, Radius, true);
    }

    /// <summary>
    /// Convex test on the x and z axes: for each edge from a corner to the next, wrapping to the
    /// first, the y part of the cross product is positive only when the point lies outside that
    /// edge. Corners must follow the winding the callers use. Points on an edge count as inside.
    /// </summary>
    public bool PointInConvex(Vector3[] convexPos, Vector3 pos)
    {
        for (int i = 0; i < convexPos.Length; ++i)
        {
            int idx;

            if (i + 1 == convexPos.Length)
            {
                idx = 0;
            }
            else
            {
                idx = i + 1;
            }

            Vector3 pt = convexPos[i] - convexPos[idx];
            Vector3 pt2 = convexPos[i] - pos;
            Vector3 cross = Vector3.Cross(pt, pt2);

            // Facing +z with corners (1,0), (1,8), (-1,8), (-1,0), the first edge gives -8·x for
            // the offset; a point at x = 2 gives +8 and is rejected.
            if (cross.y > 0)
            {
                return false;
            }
        }

        // Passing every edge means inside; an empty array also returns true.
        return true;
    }

    /// <summary>
    /// Returns the position of the nearest point with no marks; ActorPos if the grid has not been
    /// scanned.
    /// </summary>
    public Vector3 FindNearSafePosition(Vector3 ActorPos)
    {
        if (!m_bScaned)
            return ActorPos;

        float m = float.MaxValue;
        GreenZonePointInfo nearInfo = null;

        UpdateGridForActor(false);
        foreach (GreenZonePointInfo Info in m_GridPointInfoList)
        {
            if (Info.IsGreenPoint)
            {
                float dist = Vector3.Distance(Info.position, ActorPos);
                if (m > dist)
                {
                    m = dist;
                    nearInfo = Info;
                }
            }
        }
        UpdateGridForActor(true);
        // No unmarked point anywhere yields the world origin, which callers cannot tell apart from
        // a real point there.
        if (nearInfo == null)
            return Vector3.zero;

        return nearInfo.position;
    }

    /// <summary>
    /// Picks the unmarked point with the smallest sum of distances to the target and to the actor,
    /// which favors points near the segment between them.
    /// </summary>
    public Vector3 FindNearestSafePosition(Vector3 TargetPos, Vector3 ActorPos)
    {
        if (!m_bScaned)
            return ActorPos;

        float m = float.MaxValue;
        GreenZonePointInfo nearInfo = null;
        UpdateGridForActor(false);
        foreach (GreenZonePointInfo Info in m_GridPointInfoList)
        {
            if (Info.IsGreenPoint)
            {

                float dist = Vector3.Distance(Info.position, TargetPos);
                float dist2 = Vector3.Distance(Info.position, ActorPos);
                // Example: actor at x = 0 and target at x = 10; a point at (5, 3) sums to about
                // 11.7, and one on the line sums to 10.
                float minDist = dist + dist2;
                if (m > minDist)
                {
                    m = minDist;
                    nearInfo = Info;
                }
            }
        }
        UpdateGridForActor(true);
        if (nearInfo == null)
            return Vector3.zero;

        return nearInfo.position;
    }

    private void UpdateGridForActor(bool IsGreenZone)
    {
    }

    /// <summary>
    /// Decides by the single grid point nearest to pos, skipping points with no path; returns true
    /// if that point has no marks or the grid is unscanned.
    /// </summary>
    public bool IsSafePosition(Vector3 pos)
    {
        if (!m_bScaned)
            return true;

        float m = float.MaxValue;
        GreenZonePointInfo nearInfo = null;
        foreach (GreenZonePointInfo Info in m_GridPointInfoList)
        {
            float dist = Vector3.Distance(Info.position, pos);
            if (m > dist)
            {
                // The distance must be smaller before the path flag is checked, so unreachable
                // points never become the nearest.
                if (!Info.IsNonePath)
                {
                    m = dist;
                    nearInfo = Info;
                }
            }
        }
        if (nearInfo.IsGreenPoint || nearInfo.IsNonePath)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Applies one mark or unmark to each listed point and, when marking, notifies listed actors
    /// that are bots or the controlled actor.
    /// </summary>
    public void UpdateGridByList(List<GreenZonePointInfo> GList, bool IsGreenZone, List<uint> inTrapActor)
    {
        foreach (GreenZonePointInfo Info in GList)
        {
            Info.SetGreenPoint(IsGreenZone);
        }

        if (!IsGreenZone)
        {
            foreach (uint uId in inTrapActor)
            {
                CharacterControl actor = Actor.FIndActor(uId) as CharacterControl;
                if (actor != null)
                {
                    // The id check compares against the controlled actor, so non-bot characters
                    // other than the player are not notified.
                    if (actor.m_bBot || uId == Actor.ControlActor.uid)
                    {
                        actor.OnRedZonePosition();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Casts from the point toward the collider's bounds center. A Unity ray starting inside a
    /// collider does not hit it, so no hit is read as inside.
    /// </summary>
    bool IsInsideByCollider(Collider test, Vector3 point)
    {
        // find the center of the collider
        Vector3 rayEndpoint = test.bounds.center;

        // create a vector pointing from the point in question
        // to the center of the collider
        Vector3 vectorToTarget = rayEndpoint - point;
        Ray ray = new Ray(point, vectorToTarget);

        // perform a raycast
        RaycastHit _hit;
        // The ray length stops at the center, so nothing beyond it counts.
        bool doesHit = test.Raycast(ray, out _hit, vectorToTarget.magnitude);

        // if there are no intersections and the ray extends all
        // the way towards the collider, we're inside!
        return !doesHit;
    }
    
    /// <summary>
    /// Waits 0.1 seconds, then destroys each marker object; the point data in m_GridPointInfoList
    /// is untouched.
    /// </summary>
    IEnumerator ActivePointCollider()
    {
        yield return new WaitForSeconds(0.1f);
        {
            List<GreenZonePoint>.Enumerator Iter = m_GridPointList.GetEnumerator();
            while (Iter.MoveNext())
            {
                GreenZonePoint obj = Iter.Current;
                GameObject.Destroy(obj.gameObject);
            }
        }
    }
}

/// <summary>
/// Data for one grid point: a fixed position, a count of active marks and a flag for points with no
/// path.
/// </summary>
public class GreenZonePointInfo
{
    Vector3 m_Position;
    /// <summary>
    /// Number of marks not yet removed; the point is safe only at zero, so two overlapping areas
    /// need two removals.
    /// </summary>
    int m_RedpointCnt = 0;
    bool m_bNonePath = false;
    public GreenZonePointInfo(Vector3 Pos)
    {
        m_Position = Pos;
    }
    public Vector3 position
    {
        get
        {
            return m_Position;
        }
    }
    public bool IsNonePath
    {
        get
        {
            return m_bNonePath;
        }
    }
    public bool IsGreenPoint
    {
        get
        {
            if (m_RedpointCnt > 0)
            {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// False adds a mark and true removes one; the count is clamped so it never drops below zero.
    /// </summary>
    public void SetGreenPoint(bool isGreenPoint)
    {
        if (isGreenPoint)
        {
            --m_RedpointCnt;
        }
        else
        {
            ++m_RedpointCnt;
        }
        // The clamp means removals without a matching mark are lost, and a later mark makes the
        // point unsafe at once.
        if (m_RedpointCnt < 0)
        {
            m_RedpointCnt = 0;
        }
    }
    /// <summary>
    /// Adds a mark along with the flag, so a point with no path reads as unsafe until removals
    /// bring its count to zero; the flag itself stays set.
    /// </summary>
    public void SetNonePathPoint()
    {
        ++m_RedpointCnt;
        m_bNonePath = true;
    }
}

/// <summary>
/// Component on each spawned marker, holding the data of the point it was placed at.
/// </summary>
public class GreenZonePoint : MonoBehaviour
{
    GreenZonePointInfo m_Point = null;
    public GreenZonePointInfo PointInfo
    {
        get
        {
            return m_Point;
        }
    }
    public void SetGreenZonePointInfo(GreenZonePointInfo Info)
    {
        m_Point = Info;
    }
}
