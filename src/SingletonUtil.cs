/*
 * Lazy singleton base for components that name themselves as T. The accessor finds an existing T
 * or creates one. Awake registers the first instance to wake and calls its Init hook. On quit, the
 * object is destroyed and the reference is cleared.
 */
using UnityEngine;

// Possible Call-Ordering problems, Solved!
public abstract class SingletonUtil<T> : MonoBehaviour where T : SingletonUtil<T>
{
    protected SingletonUtil()
    {

    }

    private static T m_instance;
    public static T Instance
    {
        get
        {
            if (m_instance == null)
            {
                // 인스턴스 찾고
                m_instance = FindObjectOfType(typeof(T)) as T;

                // Creating the object with T as a component runs T's Awake at once. m_instance is
                // still null at that point, so Awake registers the object and calls Init before
                // this assignment stores the same object.
                if (m_instance == null)
                {
                    //불러도 없으면 생성!
                    m_instance = new GameObject("singleton " + typeof(T).ToString(), typeof(T)).GetComponent<T>();

                    if (m_instance == null)
                    {

                    }
                }
            }
            return m_instance;
        }
    }

    void Awake()
    {
        //자기 안에서도 체크
        if (m_instance == null)
        {
            // Only the first instance to wake is registered and initialised. Later instances are
            // not destroyed, and Init is not called on them.
            m_instance = this as T;
            m_instance.Init();
        }
    }

    public virtual void Init()
    {

    }

    /// <summary>
    /// 게임이 꺼질때 싱글톤 객체 소멸시키기.
    /// </summary>
    void OnApplicationQuit()
    {
        Destroy(gameObject);
        // After this, a later access searches for or creates an instance again instead of
        // returning this object.
        m_instance = null;
    }
}
