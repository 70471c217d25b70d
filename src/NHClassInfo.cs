/*
 * Wraps a Type and an optional target object so members can be reached by name through reflection.
 * It looks up methods, fields and properties with public and non-public binding, caches each found
 * member in a per-name dictionary, and uses them to invoke methods or read and write values on the
 * instance or on static members. Types can be resolved from a class name through
 * NHCommonUtils.FindScriptClassType. The instance can come from a static field or from a member of
 * another NHClassInfo, so an object graph can be walked one member at a time. Dispose clears and
 * nulls the caches, so later lookups on a disposed object throw NullReferenceException.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

public class NHClassInfo : IDisposable
{
    public Type type;
    public object instance;

    /// <summary>
    /// Caches are keyed by member name only; a failed lookup is never stored, so it is retried on
    /// every call.
    /// </summary>
    private Dictionary<string, MethodInfo> methodList = new Dictionary<string, MethodInfo>();
    private Dictionary<string, FieldInfo> fieldList = new Dictionary<string, FieldInfo>();
    private Dictionary<string, PropertyInfo> propertyList = new Dictionary<string, PropertyInfo>();

    public NHClassInfo(Type type, object instance = null)
    {
        this.type = type;
        this.instance = instance;
    }

    public NHClassInfo(string className, object instance = null)
    { 
        this.type = NHCommonUtils.FindScriptClassType(className);
        this.instance = instance;
    }

    /// <summary>
    /// Defaults to static binding, public and non-public, for reading a singleton-style static
    /// field.
    /// </summary>
    public NHClassInfo(string className, string staticInstanceMemberVariableName)
        : this(className, staticInstanceMemberVariableName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
    { }

    public NHClassInfo(string className, string staticInstanceMemberVariableName, BindingFlags bindingAttr)
    {
        type = NHCommonUtils.FindScriptClassType(className);
        // If no such field exists, fieldInfo is null and the next line throws
        // NullReferenceException.
        FieldInfo fieldInfo = type.GetField(staticInstanceMemberVariableName, bindingAttr);
        // The target is null because the field is static.
        instance = fieldInfo.GetValue(null);
    }

    public NHClassInfo(NHClassInfo parent, string fieldName, string fieldTypeName)
    {
        this.type = NHCommonUtils.FindScriptClassType(fieldTypeName);
        // The value comes from the parent's GetValue, so it is null when the parent has no
        // instance or no such member; the type comes from the given name, not from the value.
        this.instance = parent.GetValue(fieldName);
    }

    public virtual void Dispose()
    {
        type = null;
        instance = null;

        if (methodList != null) methodList.Clear();
        if (fieldList != null) fieldList.Clear();
        if (propertyList != null) propertyList.Clear();

        methodList = null;
        fieldList = null;
        propertyList = null;
    }

    public void SetInstance(object instance)
    {
        this.instance = instance;
    }

    /// <summary>
    /// Refuses to replace an existing instance. Activator.CreateInstance needs a parameterless
    /// constructor on the type.
    /// </summary>
    public bool CreateInstance()
    {
        if (instance != null)
        {
            throw new InvalidOperationException();
        }

        object temp = Activator.CreateInstance(type);

        if(temp == null)
        {
            return false;
        }

        instance = temp;

        return true;
    }

    public MethodInfo FindMethod(string methodName)
    {
        return FindMethodEx(methodName, false);
    }
    public MethodInfo FindMethod(string methodName, bool staticMethod)
    {
        return FindMethodEx(methodName, staticMethod);
    }
    public MethodInfo FindMethodEx(string methodName, bool staticMethod, params Type[] argTypes)
    {
        MethodInfo methodInfo = null;
        // The cache is keyed by name only. A cached method is reused only when it matches the
        // static flag and any argTypes given; otherwise it is looked up again and replaced.
        if (methodList.ContainsKey(methodName) && IsCachedMatch(methodList[methodName], staticMethod, argTypes))
        {
            methodInfo = methodList[methodName];
        }
        else
        {
            // The static flag selects either Static or Instance binding, never both.
            BindingFlags bindingFlags = BindingFlags.Public | BindingFlags.NonPublic;
            if (staticMethod)
            {
                bindingFlags |= BindingFlags.Static;
            }
            else
            {
                bindingFlags |= BindingFlags.Instance;
            }

            // With argTypes, the overload is chosen by exact signature; without them, GetMethod
            // looks up by name alone and throws AmbiguousMatchException when several overloads
            // share the name.
            if (argTypes != null && argTypes.Length > 0)
            {
                methodInfo = type.GetMethod(methodName, bindingFlags, null, argTypes, null);
            }
            else
            {
                methodInfo = type.GetMethod(methodName, bindingFlags);
            }

            if(methodInfo == null) { return null; }

            // This overwrites any earlier entry, so the cache holds the most recent match for each
            // name.
            methodList[methodName] = methodInfo;
        }

        return methodInfo;
    }

    /// <summary>
    /// Parameter types must be identical, so a cached method taking object does not match argTypes
    /// of string; with no argTypes, only the static flag is compared.
    /// </summary>
    private static bool IsCachedMatch(MethodInfo methodInfo, bool staticMethod, Type[] argTypes)
    {
        if (methodInfo.IsStatic != staticMethod) return false;
        if (argTypes == null || argTypes.Length == 0) return true;
        ParameterInfo[] parameters = methodInfo.GetParameters();
        if (parameters.Length != argTypes.Length) return false;
        for (int i = 0; i < parameters.Length; i++)
        {
            if (parameters[i].ParameterType != argTypes[i]) return false;
        }
        return true;
    }

    /// <summary>
    /// True only for names already found through FindMethodEx; it does not query the type.
    /// </summary>
    public bool HasMethod(string methodName)
    {
        return methodList.ContainsKey(methodName);
    }

    public FieldInfo FindField(string fieldName, bool staticField = false)
    {
        FieldInfo fieldInfo = null;
        // Unlike the method cache, a hit here ignores staticField, so a name first found as an
        // instance field is returned again when asked for as static.
        if (fieldList.ContainsKey(fieldName))
        {
            fieldInfo = fieldList[fieldName];
        }
        else
        {
            BindingFlags bindingFlags = BindingFlags.Public | BindingFlags.NonPublic;
            if (staticField)
            {
                bindingFlags |= BindingFlags.Static;
            }
            else
            {
                bindingFlags |= BindingFlags.Instance;
            }

            fieldInfo = type.GetField(fieldName, bindingFlags);

            if(fieldInfo == null) { return null; }

            // Add cannot collide here because the name was just found absent.
            fieldList.Add(fieldName, fieldInfo);
        }

        return fieldInfo;
    }

    public PropertyInfo FindProperty(string propertyName, bool staticProperty = false)
    {
        PropertyInfo propertyInfo = null;
        if (propertyList.ContainsKey(propertyName))
        {
            propertyInfo = propertyList[propertyName];
        }
        else
        {
            BindingFlags bindingFlags = BindingFlags.Public | BindingFlags.NonPublic;
            if (staticProperty)
            {
                bindingFlags |= BindingFlags.Static;
            }
            else
            {
                bindingFlags |= BindingFlags.Instance;
            }

            propertyInfo = type.GetProperty(propertyName, bindingFlags);

            if (propertyInfo == null) { return null; }

            propertyList.Add(propertyName, propertyInfo);
        }

        return propertyInfo;
    }

    /// <summary>
    /// Uses instance binding without argument types. Returns null when there is no instance; if no
    /// method matches, methodInfo is null and Invoke throws.
    /// </summary>
    public object CallMethod(string methodName, params object[] args)
    {
        if (instance == null) return null;

        MethodInfo methodInfo = FindMethod(methodName);
        
        return methodInfo.Invoke(instance, args);
    }

    /// <summary>
    /// Has no instance check; it invokes with a null target.
    /// </summary>
    public object StaticCallMethod(string methodName, params object[] args)
    {
        MethodInfo methodInfo = FindMethod(methodName, true);

        return methodInfo.Invoke(null, args);
    }

    /// <summary>
    /// Fields take precedence over properties of the same name. No instance or no member both yield
    /// null, which cannot be told apart from a member whose value is null.
    /// </summary>
    public object GetValue(string variableName)
    {
        if(instance == null) return null;

        FieldInfo fieldInfo = FindField(variableName);
        if (fieldInfo != null)
        {
            return fieldInfo.GetValue(instance);
        }

        PropertyInfo propertyInfo = FindProperty(variableName);
        if (propertyInfo != null)
        {
            return propertyInfo.GetValue(instance, null);
        }

        return null;
    }
    public T GetValue<T>(string variableName)
    {
        if(instance == null) return default(T);

        // A direct cast: a null result for a value-type T throws NullReferenceException when
        // unboxed, and a mismatched type throws InvalidCastException.
        return (T)GetValue(variableName);
    }

    public object GetStaticValue(string variableName)
    {
        FieldInfo fieldInfo = FindField(variableName, true);
        if (fieldInfo != null)
        {
            return fieldInfo.GetValue(null);
        }

        PropertyInfo propertyInfo = FindProperty(variableName, true);
        if (propertyInfo != null)
        {
            return propertyInfo.GetValue(null, null);
        }

        return null;
    }

    public NHClassInfo GetClassInfo<T>(string variableName)
    {
        return GetClassInfo(variableName, typeof(T));
    }

    public NHClassInfo GetClassInfo(string variableName, string variableTypeName)
    {
        Type type = NHCommonUtils.FindScriptClassType(variableTypeName);
        return GetClassInfo(variableName, type);
    }

    /// <summary>
    /// The child wraps the member's current value under the given type, not the value's runtime
    /// type; if the member is later reassigned, the child still holds the old object.
    /// </summary>
    public NHClassInfo GetClassInfo(string variableName, Type variableType)
    {
        return new NHClassInfo(variableType, GetValue(variableName));
    }

    public T GetStaticValue<T>(string variableName)
    {
        return (T)GetStaticValue(variableName);
    }

    /// <summary>
    /// Does nothing when there is no instance or no matching field or property.
    /// </summary>
    public void SetValue(string variableName, object value)
    {
        if (instance == null) return;

        FieldInfo fieldInfo = FindField(variableName);
        if (fieldInfo != null)
        {
            fieldInfo.SetValue(instance, value);
            return;
        }

        PropertyInfo propertyInfo = FindProperty(variableName);
        if (propertyInfo != null)
        {
            propertyInfo.SetValue(instance, value, null);
            return;
        }
    }

    public void SetStaticValue(string variableName, object value)
    {
        FieldInfo fieldInfo = FindField(variableName, true);
        if (fieldInfo != null)
        {
            fieldInfo.SetValue(null, value);
            return;
        }

        PropertyInfo propertyInfo = FindProperty(variableName, true);
        if (propertyInfo != null)
        {
            propertyInfo.SetValue(null, value, null);
            return;
        }
    }
}
