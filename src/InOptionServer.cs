/*
 * Declares an empty component that has only an empty constructor.
 */
using UnityEngine;

public class InOptionServer : MonoBehaviour
{
    public InOptionServer()
    {
    }
}
