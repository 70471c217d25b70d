/*
 * Wraps a Unity coroutine so it can be started, stopped and found again by its host MonoBehaviour
 * and method name. Set and SetCoroutine, reached through With, Sub and the public Set overloads,
 * resolve a MethodInfo. They mark the helper as a subroutine when that method's first parameter is
 * NHCoroutine, then record it in a static map keyed by the host's hash code and then the method
 * name. Start, StartMultiple, Restart and Reset all go through StartCoroutine, which invokes the
 * method for an IEnumerator and hands it to the host's StartCoroutine. Stop and Finish clear the
 * running state and call the OnFinished callback, and Find and FinishCoroutine reach helpers
 * through the shared map.
 */
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;
using System.Collections.Generic;

public class NHCoroutine : IDisposable
{
	// Empty
	static NHCoroutine Empty = null;

	// Object
	MonoBehaviour            mono;               // Host monobehaviour
	/// <summary>
	/// The object the method is invoked on; it equals mono except through the Set overload taking a
	/// separate instance, where it may be null for a static method.
	/// </summary>
	object                   target;             // Coroutine target.
	string                   name;               // Coroutine name.
	/// <summary>
	/// Non-null exactly while the helper counts as running: isRunning reads it, and Stop passes it
	/// to StopCoroutine.
	/// </summary>
	IEnumerator              enumerator = null;  // Who actually runs the coroutine.
	/// <summary>
	/// Handle from the last start, exposed as YieldObject so callers can yield on it; Stop and
	/// Finish clear it.
	/// </summary>
	Coroutine                coroutine  = null;  // Coroutine handle of enumerator
	/// <summary>
	/// When this is null, StartCoroutine calls the method by name through NHCommonUtils.Method.Call
	/// instead.
	/// </summary>
	MethodInfo               coroutineMethod;    // The method that returns the IEnumerator to run
	/// <summary>
	/// Arguments from the last start, kept so Reset can run again with the same values, including
	/// this helper when it was prepended for a subroutine.
	/// </summary>
	object[]                 parameters;         // Parameters for coroutine
	/// <summary>
	/// True when the method's first parameter is exactly NHCoroutine; it decides whether
	/// StartCoroutine prepends this helper to the arguments.
	/// </summary>
	bool                     isSubroutine = false;  // Is this subroutine?
	/// <summary>
	/// Stop calls this on every call, and Finish calls it only when something was running.
	/// </summary>
	Action<NHCoroutine>      onFinished;         // Executes when coroutine stopped

	/// <summary>
	/// Private so that helpers come only from the static factories, and each of those goes through
	/// a Set path that registers the helper.
	/// </summary>
	NHCoroutine()
	{
		// Private default constructor
	}

	// Registered Coroutine List
	static Dictionary<int, Dictionary<string, NHCoroutine>> coroutineMap = new Dictionary<int, Dictionary<string, NHCoroutine>>();

	/// <summary>
	/// The entry is assigned by name, so a later helper with the same host and method name takes
	/// the place of the earlier one in the map.
	/// </summary>
	static void Register( NHCoroutine crHelper )
	{
		// The host is keyed by its hash code, not by reference, and it is the host that is used
		// even when the invoked target is another object.
		int hostId = crHelper.mono.GetHashCode();
		NHCommonUtils.Register( coroutineMap, hostId )[crHelper.name] = crHelper;
	}

	// Definition
	public static NHCoroutine With( MonoBehaviour mono, string name )
	{
		// Only builds and registers the helper; nothing runs until one of the Start methods is
		// called.
		var clr = new NHCoroutine();
		return clr.Set( mono, name );
	}

	/// <summary>
	/// Host and name come from the delegate, so it must point at an instance method of a
	/// MonoBehaviour; for a static method SetCoroutine throws.
	/// </summary>
	public static NHCoroutine With( Func<IEnumerator> coroutineMethod )
	{
		var clr = new NHCoroutine();
		return clr.SetCoroutine( coroutineMethod );
	}

	public static NHCoroutine With<TArg1>( Func<TArg1, IEnumerator> coroutineMethod )
	{
		var clr = new NHCoroutine();
		return clr.SetCoroutine( coroutineMethod );
	}

	public static NHCoroutine With<TArg1, TArg2>( Func<TArg1, TArg2, IEnumerator> coroutineMethod )
	{
		var clr = new NHCoroutine();
		return clr.SetCoroutine( coroutineMethod );
	}

	public static NHCoroutine With<TArg1, TArg2, TArg3>( Func<TArg1, TArg2, TArg3, IEnumerator> coroutineMethod )
	{
		var clr = new NHCoroutine();
		return clr.SetCoroutine( coroutineMethod );
	}

	public static NHCoroutine With<TArg1, TArg2, TArg3, TArg4>( Func<TArg1, TArg2, TArg3, TArg4, IEnumerator> coroutineMethod )
	{
		var clr = new NHCoroutine();
		return clr.SetCoroutine( coroutineMethod );
	}

	// --------------------------------- Subroutines
	public static NHCoroutine Sub( MonoBehaviour mono, string name )
	{
		// Builds exactly what With builds; whether a helper is a subroutine depends on the
		// method's first parameter, not on which factory was used.
		var clr = new NHCoroutine();
		return clr.Set( mono, name );
	}

	/// <summary>
	/// These signatures require NHCoroutine as the first parameter, so isSubroutine becomes true
	/// and StartCoroutine supplies the helper as that argument.
	/// </summary>
	public static NHCoroutine Sub( Func<NHCoroutine, IEnumerator> coroutineMethod )
	{
		var clr = new NHCoroutine();
		return clr.SetCoroutine( coroutineMethod );
	}

	public static NHCoroutine Sub<TArg1>( Func<NHCoroutine, TArg1, IEnumerator> coroutineMethod )
	{
		var clr = new NHCoroutine();
		return clr.SetCoroutine( coroutineMethod );
	}

	public static NHCoroutine Sub<TArg1, TArg2>( Func<NHCoroutine, TArg1, TArg2, IEnumerator> coroutineMethod )
	{
		var clr = new NHCoroutine();
		return clr.SetCoroutine( coroutineMethod );
	}

	public static NHCoroutine Sub<TArg1, TArg2, TArg3>( Func<NHCoroutine, TArg1, TArg2, TArg3, IEnumerator> coroutineMethod )
	{
		var clr = new NHCoroutine();
		return clr.SetCoroutine( coroutineMethod );
	}

	public static NHCoroutine Find( MonoBehaviour mono, string name )
	{
		// The lookup uses only the host's hash code and the name, so mono must not be null, and
		// overloads sharing one method name share one entry.
		int hostId = mono.GetHashCode();
		if (!coroutineMap.ContainsKey(hostId))
		{
			// Empty is null, so callers check the result; FinishCoroutine does nothing when nothing
			// is registered under that host and name.
			return Empty;
		}

		Dictionary<string, NHCoroutine> dicCoroutine = coroutineMap[hostId];
		if (!dicCoroutine.ContainsKey(name))
		{
			return Empty;
		}

		return dicCoroutine[name];
	}

	public static NHCoroutine Find(Func<IEnumerator> coroutineMethod )
	{
		// The delegate overloads reduce to host and method name; a target that is not a
		// MonoBehaviour becomes null through the as cast.
		return Find( coroutineMethod.Target as MonoBehaviour, coroutineMethod.Method.Name );
	}

	public static NHCoroutine Find<TArg1>( Func<TArg1, IEnumerator> coroutineMethod )
	{
		return Find( coroutineMethod.Target as MonoBehaviour, coroutineMethod.Method.Name );
	}

	public static NHCoroutine Find<TArg1, TArg2>( Func<TArg1, TArg2, IEnumerator> coroutineMethod )
	{
		return Find( coroutineMethod.Target as MonoBehaviour, coroutineMethod.Method.Name );
	}

	public static NHCoroutine Find<TArg1, TArg2, TArg3>( Func<TArg1, TArg2, TArg3, IEnumerator> coroutineMethod )
	{
		return Find( coroutineMethod.Target as MonoBehaviour, coroutineMethod.Method.Name );
	}

	public static NHCoroutine Find<TArg1, TArg2, TArg3, TArg4>( Func<TArg1, TArg2, TArg3, TArg4, IEnumerator> coroutineMethod )
	{
		return Find( coroutineMethod.Target as MonoBehaviour, coroutineMethod.Method.Name );
	}

	// --------------------------------- Subroutines
	public static NHCoroutine FindSubroutine( Func<NHCoroutine, IEnumerator> coroutineMethod )
	{
		// Subroutines live in the same map as plain coroutines, so they are found by the same host
		// and name key.
		return Find( coroutineMethod.Target as MonoBehaviour, coroutineMethod.Method.Name );
	}

	public static NHCoroutine FindSubroutine<TArg1>( Func<NHCoroutine, TArg1, IEnumerator> coroutineMethod )
	{
		return Find( coroutineMethod.Target as MonoBehaviour, coroutineMethod.Method.Name );
	}

	public static NHCoroutine FindSubroutine<TArg1, TArg2>( Func<NHCoroutine, TArg1, TArg2, IEnumerator> coroutineMethod )
	{
		return Find( coroutineMethod.Target as MonoBehaviour, coroutineMethod.Method.Name );
	}

	public static NHCoroutine FindSubroutine<TArg1, TArg2, TArg3>( Func<NHCoroutine, TArg1, TArg2, TArg3, IEnumerator> coroutineMethod )
	{
		return Find( coroutineMethod.Target as MonoBehaviour, coroutineMethod.Method.Name );
	}

	public static void FinishCoroutine( MonoBehaviour mono, string name )
	{
		NHCoroutine found = Find( mono, name );
		if ( found != null )
		{
			// Like Finish itself, this clears the helper's state but does not call StopCoroutine
			// on the host.
			found.Finish();
		}
	}

	public static void FinishCoroutine(Func<IEnumerator> coroutineMethod)
	{
		FinishCoroutine( coroutineMethod.Target as MonoBehaviour, coroutineMethod.Method.Name );
	}

	public static void FinishCoroutine<TArg1>(Func<TArg1, IEnumerator> coroutineMethod)
	{
		FinishCoroutine( coroutineMethod.Target as MonoBehaviour, coroutineMethod.Method.Name );
	}

	public static void FinishCoroutine<TArg1, TArg2>(Func<TArg1, TArg2, IEnumerator> coroutineMethod)
	{
		FinishCoroutine( coroutineMethod.Target as MonoBehaviour, coroutineMethod.Method.Name );
	}

	public static void FinishCoroutine<TArg1, TArg2, TArg3>(Func<TArg1, TArg2, TArg3, IEnumerator> coroutineMethod)
	{
		FinishCoroutine( coroutineMethod.Target as MonoBehaviour, coroutineMethod.Method.Name );
	}

	public static void FinishCoroutine<TArg1, TArg2, TArg3, TArg4>(Func<TArg1, TArg2, TArg3, TArg4, IEnumerator> coroutineMethod)
	{
		FinishCoroutine( coroutineMethod.Target as MonoBehaviour, coroutineMethod.Method.Name );
	}

	// --------------------------------- Properties

	public bool isRunning
	{
		// Nothing here watches for the enumerator ending on its own, so this stays true after the
		// method's last yield until Stop, Finish or StartMultiple clears the field.
		get { return ( enumerator != null ); }
	}

	public Coroutine YieldObject
	{
		// Null before the first start and after Stop or Finish; after StartMultiple it holds the
		// handle of the most recent run.
		get { return coroutine; }
	}

	public string coroutineName
	{
		get { return name; }
	}

	public MonoBehaviour executor
	{
		get { return mono; }
	}

	public object Target
	{
		get { return target; }
	}

	public NHCoroutine OnFinished( Action<NHCoroutine> onFinished )
	{
		// Replaces any earlier callback; returning this lets the call chain after With or Sub.
		this.onFinished = onFinished;
		return this;
	}

	public NHCoroutine Set( MonoBehaviour mono, string name )
	{
		// Checked before any field is written.
		if ( mono == null )
		{
			throw new Exception( "MonoBehaviour class is null!" );
		}

		this.mono = mono;
		this.target = mono;
		this.name = name;
		this.coroutineMethod = NHCommonUtils.Method.GetSafeMethodInfo( mono.GetType(), mono, name );
		// A null lookup result throws after mono, target and name are already assigned but before
		// the helper is registered.
		if ( this.coroutineMethod == null )
		{
			throw new Exception( "Coroutine Method not found!" );
		}

		ParameterInfo[] lstParis = coroutineMethod.GetParameters();
		// Example: IEnumerator Run(NHCoroutine self, int n) makes this true, while IEnumerator
		// Run(int n) leaves it false; the match is on the exact type.
		this.isSubroutine = ( lstParis != null && lstParis.Length > 0 && lstParis[ 0 ].ParameterType == typeof( NHCoroutine ) );

		NHCoroutine.Register( this );

		return this;
	}

	/// <summary>
	/// Lets the invoked method live on another object while the host only drives it; the helper is
	/// still registered under the host and name.
	/// </summary>
	public NHCoroutine Set( MonoBehaviour mono, Type targetClassType, object targetClassInst, string name )
	{
		if ( mono == null )
		{
			throw new Exception( "MonoBehaviour class is null!" );
		}

		this.mono   = mono;
		this.target = targetClassInst;
		this.name   = name;
		// A null instance selects a static method lookup on targetClassType.
		if ( targetClassInst != null )
		{
			this.coroutineMethod = NHCommonUtils.Method.GetSafeMethodInfo( targetClassType, targetClassInst, name );
		}
		else
		{
			this.coroutineMethod = NHCommonUtils.Method.GetSafeStaticMethodInfo( targetClassType, name );
		}

		// A method that was not resolved stays null here, and StartCoroutine then calls by name
		// instead.
		NHCoroutine.Register( this );

		return this;
	}

	public NHCoroutine Set<TTarget>( MonoBehaviour mono, TTarget targetClassInst, string name ) where TTarget : class
	{
		// typeof(TTarget) is the compile-time type, which can differ from the instance's runtime
		// type when a base type is named.
		return Set( mono, typeof( TTarget ), targetClassInst, name );
	}

	NHCoroutine SetCoroutine( Delegate delCoroutine )
	{
		// Rejects delegates with no target, such as static methods, and targets that are not
		// MonoBehaviour, because the target becomes the host that runs the coroutine.
		if ( delCoroutine.Target == null || !( delCoroutine.Target is MonoBehaviour ) )
		{
			throw new Exception( "Only MonoBehaviour class is allowed!" );
		}

		this.mono = delCoroutine.Target as MonoBehaviour;
		this.target = mono;
		// The method name becomes the registry key, matching what Find and FinishCoroutine later
		// take from a delegate.
		this.name = delCoroutine.Method.Name;
		this.coroutineMethod = delCoroutine.Method;

		ParameterInfo[] lstParis = coroutineMethod.GetParameters();
		this.isSubroutine = ( lstParis != null && lstParis.Length > 0 && lstParis[ 0 ].ParameterType == typeof( NHCoroutine ) );

		NHCoroutine.Register( this );

		return this;
	}

	public NHCoroutine Set(Func<IEnumerator> coroutineMethod)
	{
		return SetCoroutine( coroutineMethod );
	}

	public NHCoroutine Set<TArg1>(Func<TArg1, IEnumerator> coroutineMethod)
	{
		return SetCoroutine( coroutineMethod );
	}

	public NHCoroutine Set<TArg1, TArg2>(Func<TArg1, TArg2, IEnumerator> coroutineMethod)
	{
		return SetCoroutine( coroutineMethod );
	}

	public NHCoroutine Set<TArg1, TArg2, TArg3>(Func<TArg1, TArg2, TArg3, IEnumerator> coroutineMethod)
	{
		return SetCoroutine( coroutineMethod );
	}

	public NHCoroutine Set<TArg1, TArg2, TArg3, TArg4>(Func<TArg1, TArg2, TArg3, TArg4, IEnumerator> coroutineMethod)
	{
		return SetCoroutine( coroutineMethod );
	}

	private NHCoroutine StartCoroutine( object[] parameters )
	{
		this.parameters = parameters;

		// 서브루틴의 첫번째 인자는 항상 NHCoroutine이다
		if ( this.isSubroutine )
		{
			// Prepending is skipped when the first argument already is an NHCoroutine, as on
			// Reset, where the stored parameters already start with this helper. Example: Start(5,
			// "a") on a subroutine becomes [this, 5, "a"], and Start() becomes [this].
			if ( this.parameters == null || this.parameters.Length == 0 || this.parameters[ 0 ] == null || this.parameters[ 0 ].GetType() != typeof( NHCoroutine ) )
			{
				int paramCount = ( ( this.parameters != null ) ? ( this.parameters.Length ) : 0 );
				object[] newparam = new object[ paramCount + 1 ];

				try
				{
					if ( this.parameters != null && this.parameters.Length > 0 )
					{
						// Shifts the caller's arguments one slot to the right, leaving index 0 for
						// the helper.
						Array.ConstrainedCopy( this.parameters, 0, newparam, 1, paramCount );
					}
					newparam[ 0 ] = this;

					this.parameters = newparam;
				}
				catch
				{
					// If the copy throws, the original arguments are kept and the method is
					// invoked without the helper prepended.
					newparam = null;
				}
			}
		}

		if ( coroutineMethod != null )
		{
			enumerator = coroutineMethod.Invoke( target, this.parameters ) as IEnumerator;
		}
		else
		{
			enumerator = NHCommonUtils.Method.Call<IEnumerator>( target, name, this.parameters );
		}

		// The coroutine runs on mono even when target is a different object.
		coroutine = mono.StartCoroutine( enumerator );

		return this;
	}

	public NHCoroutine Start( params object[] args )
	{
		if ( isRunning )
		{
			// A second Start while running throws rather than starting a parallel copy.
			throw new Exception( "Already running!" );
		}

		return StartCoroutine( args );
	}

	public void Start()
	{
		if ( isRunning )
		{
			throw new Exception( "Already running!" );
		}

		// With null arguments a subroutine still receives the helper as its only argument.
		StartCoroutine( null );
	}

	public NHCoroutine StartMultiple( params object[] args )
	{
		// There is no running check, and enumerator is cleared right after starting, so each call
		// launches another copy and Stop has no enumerator to pass to StopCoroutine for them.
		StartCoroutine( args );

		enumerator  = null;
		return this;
	}

	public NHCoroutine Restart( params object[] args )
	{
		if (isRunning)
		{
			// Stop also fires onFinished, so a restart reports the old run as finished before the
			// new one starts.
			Stop();
		}

		return Start( args );
	}

	public NHCoroutine Reset()
	{
		if (isRunning)
		{
			Stop();
		}

		// Runs again with the arguments saved by the previous start, calling StartCoroutine
		// directly because nothing is running at this point.
		return StartCoroutine( parameters );
	}

	public void Stop()
	{
		if (isRunning)
		{
			mono.StopCoroutine( enumerator );
			enumerator  = null;
		}

		// The handle is cleared and the callback fired even when nothing was running, so
		// onFinished fires on every Stop.
		coroutine = null;

		if ( onFinished != null )
		{
			onFinished( this );
		}
	}

	/// <summary>
	/// Unlike Stop, this never calls StopCoroutine, so an enumerator still on the host keeps
	/// running; it only clears the helper's state and fires onFinished once.
	/// </summary>
	public void Finish()
	{
		if ( !isRunning )
		{
			return;
		}

		enumerator  = null;
		coroutine = null;

		if ( onFinished != null )
		{
			onFinished( this );
		}
	}

	public virtual void Dispose()
	{
		// Stop runs first, so disposing also fires onFinished.
		Stop();

		// This removes only this coroutine's registration for the host.
		Dictionary<string, NHCoroutine> dicCoroutine;
		// The identity check stops disposal of an older helper from removing a newer one
		// registered later under the same host and name.
		if ( coroutineMap.TryGetValue( mono.GetHashCode(), out dicCoroutine ) && dicCoroutine.ContainsKey( name ) && dicCoroutine[ name ] == this )
		{
			dicCoroutine.Remove( name );
		}
	}
}
