/*
 * Keeps a stack of reusable objects made by a supplied factory. It fills the stack up front, and
 * pop creates one more object whenever the stack is empty; push returns objects for reuse.
 */
using System;
using System.Collections.Generic;
//Unity
using UnityEngine;

public class GameObjectPool<T> where T : class
{
	public GameObjectPool(short count, Func fn)
	{
		this.count = count;

		create_fn = fn;

		objects = new Stack<T>(this.count);
		
		this.allocate(count);
	}
	
	private void allocate(int Count = 1)
	{
		for (int i = 0; i < Count; i++)
		{
			objects.Push(this.create_fn());
		}
	}
	
	public T pop()
	{
		if (this.objects.Count <= 0)
		{
			this.allocate(1);
		}
		
		return this.objects.Pop();
	}
	
	public void push(T obj)
	{
		this.objects.Push(obj);
	}
	
	public delegate T Func();
	
	private short count;
	private Func create_fn;
	private Stack<T> objects;

}
