/*
 * Picks an attack target for an actor by walking a configured list of priority keys in order.
 * Actors whose names are priority keys are registered into per-name lists through AddActor and
 * DelActor. For each key, FindActorByPriority tries the boss, every Npc or the registered actors,
 * nearest to the controlled actor first, and returns the first one CheckPriorty accepts. Awake
 * sets the static instance and OnDestroy clears it, and the search reads the key list through that
 * instance.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
internal class TargetPriority : MonoBehaviour {
   private static TargetPriority m_Instance;
   public System.Collections.Generic.List<string> m_PriorityList;
   private System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<Actor> > m_ActorNameMap;
   
   public static TargetPriority instance { 
      get {
         return m_Instance;
      }
   }
    
   static TargetPriority() {
   }
   
   public TargetPriority() {
      m_PriorityList =  new System.Collections.Generic.List<string>();
      m_ActorNameMap =  new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<Actor>>();
   }
   
   private void  Awake() {
      m_Instance = this;
   }
   
   public Actor  FindActorByPriority( float CheckDis,  Actor FinderActor,  Actor CurTarget,  out bool bPriority) {
       // Starts true and becomes false once any checked candidate is CurTarget, even if that
       // candidate is then rejected.
       bPriority = true;
       var comparer = new PriotyActorCompare();
        foreach (var key in instance.m_PriorityList) {
            // Only boss and monster are matched case-insensitively. Both cases end with continue,
            // so they never reach the name map; any other key is looked up by exact actor name.
            switch (key.ToLower()) {
               case "boss":  {
                  var boss = Actor.FindBoss();
                  var bossActor = CheckPriorty(CheckDis, FinderActor, CurTarget, ref bPriority, boss);
                  if (bossActor != null)
                  {
                      return bossActor;
                  }
                  continue;
               }
               
               case "monster":  {
                  // Built fresh on each call from every Npc in the actor list.
                  var monsterList = new System.Collections.Generic.List < Actor > ();
                  System.Collections.Generic.LinkedList < Actor >.Enumerator actorIter = Actor.ActorListIter;
                  while (actorIter.MoveNext()) {
                     if (actorIter.Current is Npc) {
                          monsterList.Add(actorIter.Current);
                     }
                  }
                  
                  var monster = GetPriorityActor(CheckDis, FinderActor, CurTarget, ref bPriority, comparer, monsterList);
                  if (monster != null)
                  {
                      return monster;
                  }
                  continue;
               }
            }
            
            System.Collections.Generic.List<Actor> actorList;
            if (m_ActorNameMap.TryGetValue(key, out actorList)) {
                var actor = GetPriorityActor(CheckDis, FinderActor, CurTarget, ref bPriority, comparer, actorList);
                if (actor != null)
                {
                    return actor;
                }
            }
        }
        return null;
    }
   
   private Actor  GetPriorityActor( float CheckDis,  Actor FinderActor,  Actor CurTarget, ref  bool bPriority,  PriotyActorCompare comparer,  System.Collections.Generic.List<Actor> actorList) {
       // Sorts in place, so a list taken from m_ActorNameMap stays reordered by distance.
       actorList.Sort(comparer);
       foreach (var actor in actorList) {
           var result = CheckPriorty(CheckDis, FinderActor, CurTarget, ref bPriority, actor);
           if (result != null)
           {
               return result;
           }
       }
       return null;
    }
   
   private Actor  CheckPriorty( float CheckDis,  Actor FinderActor,  Actor CurTarget, ref  bool bPriority,  Actor actor) {
       if (actor == CurTarget)
       {
           bPriority = false;
       }
        // A candidate must be an enemy of FinderActor on the same floor, must not be FinderActor
        // itself, and must not be dead.
        if (actor != null && FinderActor.IsEnemy(actor) == true && FinderActor.m_FloorPos == actor.m_FloorPos && actor != FinderActor && actor.CurStateID != eActorStateID.Die) {
           var vec = GreenZoneGrid.Instance.FindNearSafePosition(actor.myTransform.position);
            // Distance is measured to the spot GreenZoneGrid.FindNearSafePosition returns, minus
            // FinderActor's rvoController radius, with 0.1 of slack. For example, CheckDis 2,
            // radius 0.5 and distance 2.55 give 2.05 <= 2.1, so the actor is accepted.
            if (Actor.Distance(FinderActor, vec) - FinderActor.rvoController.Radius <= CheckDis + 0.1) {
                return actor;
            }
        }
        return null;
    }
   
   private void  OnDestroy() {
      m_ActorNameMap.Clear();
      m_Instance = null;
   }
   
   public void  AddActor( Actor actor) { 
       if (actor == null)
       {
           return;
       }
        // Actors whose names are not priority keys are not tracked; adding the same actor twice
        // stores it twice.
        if (m_PriorityList.Contains(actor.name)) {
            if (m_ActorNameMap.ContainsKey(actor.name) == false) {
                m_ActorNameMap.Add(actor.name, new System.Collections.Generic.List < Actor > ());
            }
            
            m_ActorNameMap[actor.name].Add(actor);
        }
    }
   
   public void  DelActor( Actor actor) { 
       System.Collections.Generic.List < Actor > outActorList;
       if (m_ActorNameMap.TryGetValue(actor.name, out outActorList))
       {
           // Remove takes out a single occurrence.
           outActorList.Remove(actor);
       }
    }
}
internal class PriotyActorCompare : System.Collections.Generic.IComparer<Actor> {
   
   public PriotyActorCompare() {
   }
   
   /// <summary>
   /// Orders by distance from Actor.ControlActor, not from the finder. With no controlled actor
   /// every pair compares equal, so sorting imposes no order.
   /// </summary>
   public int  Compare( Actor actor1,  Actor actor2) { 
       if (Actor.ControlActor == null)
       {
           return 0;
       }
       float a = Actor.Distance(Actor.ControlActor, actor1);
       float b = Actor.Distance(Actor.ControlActor, actor2);
       if (a < b)
       {
           return -1;
       }
       if (a == b)
       {
           return 0;
       }
       if (a > b)
       {
           return 1;
       }
       return 0;
    }
}
