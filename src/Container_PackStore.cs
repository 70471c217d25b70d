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

    public void SetData()
    {
        if( m_ScrollView == null )
           return;
        // StopCoroutine is given a new enumerator instance, not the one that is running.
        StopCoroutine( m_ScrollView.SetData() );
        StartCoroutine( m_ScrollView.SetData() );
        // Records the language the list was loaded in.
        m_LocalLanguage = LocalizeArdor.m_eNowLanguage;
    }
    
    public int CountData()
    {
        // Unlike SetData, this does not check whether m_ScrollView is null.
        return m_ScrollView.CountPackagePack();
    }
}
