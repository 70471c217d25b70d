/*
 * Abstract icon component contract: untyped SetIcon arguments plus an UpdateDirty hook.
 */
using UnityEngine;

public abstract class Item_IconBase : MonoBehaviour 
{
    public abstract void SetIcon(params object[] _object);
    public abstract void UpdateDirty();
}
