using UnityEngine;

public class Container_PackStore : MonoBehaviour {
    public eLocalLanguage m_LocalLanguage
    {
        get; set;
    }
    void Awake()
    {

    }

    public PackStoreScrollView m_ScrollView;
    private Coroutine m_SetDataRoutine;

    public void SetData()
    {
        if( m_ScrollView == null )
           return;
        // Stops the loader started by the previous call, if any, before starting a new one.
        if( m_SetDataRoutine != null )
            StopCoroutine( m_SetDataRoutine );
        m_SetDataRoutine = StartCoroutine( m_ScrollView.SetData() );
        // Records the language the list was loaded in.
        m_LocalLanguage = LocalizeArdor.m_eNowLanguage;
    }
    
    public int CountData()
    {
        // Unlike SetData, this does not check whether m_ScrollView is null.
        return m_ScrollView.CountPackagePack();
    }
}
