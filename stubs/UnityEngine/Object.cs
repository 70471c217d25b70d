// Stand-in for the Unity engine (UnityEngine.dll): only what the scripts call.
// The object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform.
namespace UnityEngine
{
	public class Object
	{
	}

	public sealed class GameObject : Object
	{
	}

	public class Component : Object
	{
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
	}

	public class Transform : Component
	{
	}
}
