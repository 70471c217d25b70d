// Stand-in for the Unity engine (UnityEngine.dll): only what the scripts call.
namespace UnityEngine
{
}
