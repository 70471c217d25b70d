/*
 * Runs one active state at a time for a MonoBehaviour, where each state is a non-public,
 * non-abstract NHActorState class nested inside the owner's type or one of its base types. The
 * constructor finds these classes by reflection, creates one instance of each and stores it under
 * its class name. ChangeState uses lock and priority checks to decide whether a switch happens; if
 * so, it ends the old state, begins the new one and tells an optional receiver. States use the
 * owner to run coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class NHActorStateMachine {

	public abstract class NHActorState {

		/// <summary>
		/// Zero means the state has no priority, and ChangeState then skips the priority check for
		/// it; among nonzero values, a higher current value blocks lower targets.
		/// </summary>
		protected int priority = 0;
		protected NHActorStateMachine ownerMachine;
		/// <summary>
		/// While true, only a target whose TargetLockIgnored is set, or a forced change, can
		/// replace this state.
		/// </summary>
		protected bool locked = false;
		protected bool targetLockIgnored = false;

		protected NHActorState() {}

		public string Name {
			get { return GetType().Name; }
		}

		public MonoBehaviour Owner {
			get {
				// This needs SetOwnerMachine to have run first; RegisterState does that for every
				// state the constructor finds.
				return ownerMachine.owner;
			}
		}

		public int Priority {
			get {
				return priority;
			}
		}

		public bool Locked {
			get {
				return locked;
			}
		}

		public bool TargetLockIgnored {
			get {
				return targetLockIgnored;
			}
		}

		public virtual void BeginState(object arg1, object arg2) {}

		public virtual void Update() {}

		public virtual IEnumerator Coroutine() {

			yield return null;
		}

		public virtual void EndState()
		{
		}



		public void SetOwnerMachine(NHActorStateMachine machine)
		{
			ownerMachine = machine;
		}

		protected void ChangeState(string newState, object arg1 = null, object arg2 = null)
		{
			ownerMachine.ChangeState(newState, arg1, arg2);
		}


		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Owner.StartCoroutine(routine);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return Owner.StartCoroutine(methodName);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			return Owner.StartCoroutine(methodName, value);
		}

		public Coroutine StartCoroutine_Auto(IEnumerator routine)
		{
			return Owner.StartCoroutine(routine);
		}

		public void StopAllCoroutines()
		{
			Owner.StopAllCoroutines();
		}

		public void StopCoroutine(string methodName)
		{
			Owner.StopCoroutine(methodName);
		}

		protected Coroutine WaitForRealTime(float time) {

			return StartCoroutine(WaitingForRealtime(time));
		}

		IEnumerator WaitingForRealtime(float time) {

			// Uses unscaled real time, so a pause through Time.timeScale does not stretch the
			// wait: called with 2 at realtime 10, it yields each frame until realtime reaches 12.
			var waitTime = Time.realtimeSinceStartup + time;

			while (waitTime > Time.realtimeSinceStartup) {

				yield return null;				
			}
		}
		
	}

	protected MonoBehaviour                         owner;
	protected NHActorState                          currentState;
	protected Dictionary<string, NHActorState>      states = new Dictionary<string, NHActorState>();

	private GameObject changeStateReceicver = null;
	private string changeStateReceicverMethodName = null;

	public NHActorStateMachine(MonoBehaviour owner)
	{
		this.owner = owner;

		var ownerType = this.owner.GetType();
		var lastWorkingType = ownerType;

		// Walks up from the owner's concrete type, so states declared in base classes are
		// registered too; the walk stops before MonoBehaviour.
		do {
			Type[]  nestedClasses = lastWorkingType.GetNestedTypes(BindingFlags.NonPublic|BindingFlags.Instance);

			foreach(var nestedClass in nestedClasses) {

				if (nestedClass.IsSubclassOf(typeof(NHActorState)) &&
					nestedClass.IsAbstract == false) {

					// Activator.CreateInstance needs a parameterless constructor on each nested
					// state class.
					RegisterState(Activator.CreateInstance(nestedClass) as NHActorState);
				}
			}

			lastWorkingType = lastWorkingType.BaseType;

		} while (lastWorkingType != typeof(MonoBehaviour) && lastWorkingType != null);
	}

	public NHActorState State {
		get {
			return currentState;
		}
	}

    /// <summary>
    /// 이름에 해당하는 상태인지 구별해 주는 함수 입니다.
    /// </summary>
    /// <param name="stateName">확인하는 상태의 축약명이 아닌 실제 이름입니다.</param>
    public bool IsInState(string stateName)
    {
        if (currentState == null)
            return false;
        Type tempType = currentState.GetType();
        // Checks the state's own class and then each base class, so a state that derives from
        // another state also counts as being in the base state.
        while (tempType!=typeof(NHActorState))
        {
            if (tempType.Name == stateName)
                return true;
            tempType = tempType.BaseType;
        }
        
        return false;

    }

	/// <summary>
	/// 상태를 변경한다.
	/// </summary>
	public void ChangeState(string newStateName, object arg1 = null, object arg2 = null, bool forced = false)
	{
		// An unregistered name throws KeyNotFoundException from the indexer.
		var aState = states[newStateName];

		if (currentState != null)
		{
			if (!forced)
			{
				if (currentState.Locked)
				{
					if (!aState.TargetLockIgnored)
					{
						return;
					}
				}

				// With current priority 3, a target of priority 2 is rejected, while targets of 3,
				// 5 or 0 pass this check.
				if (aState.Priority != 0 && currentState.Priority > aState.Priority)
				{
					return;
				}
			}

			ClearState();
		}

		currentState = aState;
		currentState.BeginState(arg1, arg2);

		// The owner needs a coroutine method with this exact name; ClearState stops it by the same
		// string.
		currentState.Owner.StartCoroutine("StateCoroutine");

		if(changeStateReceicver != null)
		{
			// Sent only after a change succeeds; DontRequireReceiver means no error if the
			// receiver has no such method.
			changeStateReceicver.SendMessage(changeStateReceicverMethodName, newStateName, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void ClearState() {

		if (currentState != null) {
      		currentState.Owner.StopCoroutine("StateCoroutine");
      		currentState.EndState();
      		currentState = null;
		}
	}

	protected void RegisterState(NHActorState state) {

		state.SetOwnerMachine(this);
		// Dictionary.Add throws if a base class and a derived class both declare a state class
		// with the same name.
		states.Add(state.Name, state);
	}

	public void SetChangeStateReceiver(GameObject receiver, string methodName) {

		this.changeStateReceicver = receiver;
		this.changeStateReceicverMethodName = methodName;
	}
}
