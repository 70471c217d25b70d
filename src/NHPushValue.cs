/*
 * Holds saved values with setters that write them back, and restores them on Pop or Dispose, so a
 * using block can change values temporarily and restore them at its end. Pop runs each stored
 * setter once and then drops it, so repeated Pop or Dispose calls do nothing further.
 */
using System;
using System.Collections.Generic;

public class NHPushValue<T> : IDisposable
{
    public class Value {
        private T saved;
        private Action<T> setter;

        public Value(T value, Action<T> setter)
        {
            this.saved = value;
            this.setter = setter;
        }

        public void Pop()
        {
            setter(saved);
        }
    }

    private List<Value> savedValues;

    private T saved;
    private Action<T> setter;

    public NHPushValue(params object[] values) { 
        savedValues = new List<Value>();
        int count = values.Length;
        // Reads (value, setter) pairs and stops at the first value whose runtime type is not
        // exactly T or setter not exactly Action<T>; a trailing unpaired item is ignored. With T
        // int, (1, setA, "x", setB) keeps only the first pair.
        for(int nloop = 0; nloop + 1 < count; nloop += 2)
        {
            if (values[nloop].GetType() != typeof(T)) break;
            T value = (T)values[nloop];
            if (values[nloop + 1].GetType() != typeof(Action<T>)) break;
            Action<T> setter = (Action<T>)values[nloop + 1];
            savedValues.Add(new Value(value, setter));
        }
    }
    public NHPushValue(params Value[] locals) {
        savedValues = new List<Value>();
        foreach(Value value in locals)
        {
            savedValues.Add(value);
        }
    }
    public NHPushValue(T value, Action<T> setter) 
    { 
        saved = value;
        this.setter = setter;
    }
    public void Pop()
    {
        if (savedValues != null)
        {
            // Restores in insertion order, so when two entries share a setter, the later saved
            // value is the one left.
            foreach(Value savedValue in savedValues) {
                savedValue.Pop();
            }
            savedValues.Clear();
            savedValues = null;
        }
        if (setter != null) {
            setter(saved);
            setter = null;
        }
    }
    public virtual void Dispose ()
    {
        Pop();
    }
}
