using System;
using System.Reflection;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

[System.Serializable]
public class NHUIHelperData
{
	public UnityEngine.Object obj;
	public NHUIHelperType	type;
	public NHUIHelperUserData userData;
	
	NHClassInfo	iClass;
	
	public NHUIHelperData() {}
	
	public NHUIHelperData( UnityEngine.Object obj, NHUIHelperType type = NHUIHelperType.None )
	{
		Init(obj,type);
	}
	
	public int instanceID
	{
		get { return obj == null ? 0 : obj.GetInstanceID(); }
	}
	
	/// <summary>
	/// type을 문자열로서 접근, 스트링을 조합으로하여 다루기 쉽다 예: "Tab_ItemSystem" ==> "_"로 스플릿 해서 2번째 인덱스값
	/// </summary>
	public string kind
	{
		// The type name must contain an underscore, e.g. "Tab_ItemSystem" gives "ItemSystem", or
		// indexing [1] throws.
		get { return type == NHUIHelperType.None ? null : type.ToString().Split('_')[1]; }
	}
	
	public GameObject gameObject
	{
		get { return obj == null ? null : ((MonoBehaviour)obj).gameObject; }
	}
	
	public MonoBehaviour mono
	{
		get { return obj == null ? null : (MonoBehaviour)obj; }
	}
	
	public string uiTypeName
	{
		get { return obj == null ? "unknown" : obj.GetType().Name; }
	}
	
	public System.Type uiType
	{
		get { return obj == null ? null : obj.GetType(); }
	}
	
	public bool isValid
	{
		// The "null" ToString check also treats a destroyed Unity object as invalid.
		get { return type != NHUIHelperType.None && obj != null && false == "null".Equals( obj.ToString() ) && instanceID != 0; }
	}
	
	/// <summary>
	/// reflection으로 다룰 수 있는 클래스 정보
	/// </summary>
	public NHClassInfo Class
	{
		// Class info is created on first access and cached. It is not rebuilt if obj changes later
		// through Init.
		get { return iClass == null && uiType != null && obj != null ? iClass = new NHClassInfo(uiType,obj) : iClass ; }
	}
	
	/// <summary>
	/// UI 헬퍼 클래스 정보에 횡단되는 실제 유니티 런타임 UI에 값으로서 접근을 제공
	/// </summary>
	public object currentValue
	{
		get { return NHUIHelper.Call(this); }
	}
	
	/// <summary>
	/// UI 헬퍼 클래스에 런타임 UI에 대한 값을 타겟으로부터 접근 
	/// </summary>
	public object uiControlValue
	{
		get
		{
			if(Class == null)
				return null;
			
			string targetVariableName = NHUIHelperTargetVariable.Name(uiType);
			
			if(string.IsNullOrEmpty(targetVariableName))
				return null;
			
			return Class.GetValue(targetVariableName);
		}
		set
		{
			if(Class == null)
				return;
			
			string targetVariableName = NHUIHelperTargetVariable.Name(uiType);
			
			if(string.IsNullOrEmpty(targetVariableName))
				return;
			
			Class.SetValue(targetVariableName, value);
		}
	}
	
	public static System.Enum GetDisplayNameByType( System.Type enumType, int enumValue )
	{
		return (System.Enum)System.Enum.ToObject( enumType, enumValue );
	}
	
	public static System.Type FindDisplayNameEnumType(System.Type type,string subKindName=null)
	{
		string enumTypeName = null;
		if(false == string.IsNullOrEmpty(subKindName))
		{
			// The more specific "_Type_SubKind" enum is tried first, then the fallback uses the
			// type name alone.
			enumTypeName = string.Format( "NHUIHelperDisplayName_{0}_{1}", type.Name, subKindName );
			Type result = NHCommonUtils.FindScriptClassType(enumTypeName);
			if(null != result)
				return result;
		}

		enumTypeName = string.Format( "NHUIHelperDisplayName_{0}", type.Name );
		return NHCommonUtils.FindScriptClassType(enumTypeName);
	}
	
	public static string[] ExtractTabNames(System.Type uiType)
	{
		List<string> result = new List<string>();
		if(null == uiType)
			return null;

		string[] names = Enum.GetNames( typeof( NHUIHelperType ) );
		if(null == names || 0 == names.Length)
			return null;
		
		for(int i = names.Length,j=0;j < i;++j)
		{
			// A match needs the enum name to start with the UI type's name, and the part after the
			// first underscore is returned.
			if(names[j].IndexOf(uiType.Name) == 0)
			{
				string[] split = names[j].Split('_');
				result.Add(split[1]);
			}
		}
		
		// A type with no matching helper entries gets a single "None" entry, not an empty array.
		if(result.Count == 0)
			return new string[]{"None"};
		
		return result.ToArray();
	}
	
	public void Init(UnityEngine.Object obj, NHUIHelperType type = NHUIHelperType.None)
	{
		this.obj = obj;
		this.type = type;
	}
	
	public void UpdateControl()
	{
		// no target을 설정 한 경우
		if(type == NHUIHelperType.None || (userData != null && userData.isEnabled == false))
			return ;
		
		// 현재 값을 컨트롤에 넣는다.
		uiControlValue = currentValue;
	}

	/// <summary>
	/// UI 오브젝트를 찾는다, 이름과 타입이 일치하는 UI오브젝트가 리턴되며, 파인드가 안되는 경우 null이 리턴된다.
	/// 씬 타이밍이나, 에디터와 런타임 조건에서 차이가 분별 되지 않음, 그러나 UI 오브젝트를 이름만으로 찾는데 있어서는 꽤 쓸만하다.
	/// </summary>
	/// <param name="uiType">찾으려는 UI 타입 구분, 이 타입이 IUIHelperData를 상속받은 UI 타입이어야 한다.</param>
	/// <param name="name">찾으려는 UI의 게임오브젝트 이름</param>
	/// <returns></returns>
	public static NHUIHelperData FindUIHelperData( Type uiType, string name )
	{
		// The recursive lambda is assigned after its declaration so it can call itself on child
		// transforms.
		Func<GameObject,NHUIHelperData> SubFinder = null;
		
		SubFinder = (GameObject go)=>
		{
			Component[] components = go.GetComponents<Component>();
			int componentCount = components.Length;
			for(int i = 0;i < componentCount;++i)
			{
				if( false == typeof(IUIHelperData).IsInstanceOfType( components[i] ) )
					continue;
				
				if(components[i].GetType() == uiType && string.Equals(components[i].gameObject.name,name))
				{
					IUIHelperData uiHelperData = (IUIHelperData)components[i];
					return uiHelperData.data;
				}
			}
			
			Transform t = go.transform;
			Transform ct = null;
			NHUIHelperData r = null;
			for(int i = 0,count = t.childCount;i < count;++i)
			{
				ct = t.GetChild(i);
				if( null != (r = SubFinder( ct.gameObject ) ) )
					return r;
			}
			
			return r;			
		};

		// Every GameObject is searched along with its children, so a child can be visited more
		// than once. The first match wins.
		GameObject[] gos = UnityEngine.Object.FindObjectsOfType(typeof(GameObject)) as GameObject[];
		int goCount = gos.Length;
		NHUIHelperData result = null;
		for(int i = 0;i < goCount;++i)
		{
			if( null != (result = SubFinder(gos[i])) )
				return result;
		}
		
		return null;			
	}
	
	/// <summary>
	/// UI 오브젝트를 찾아서 해당 오브젝트의 컨트롤을 갱신
	/// </summary>
	/// <param name="uiType">씬에 올려진 UI 컨포넌트 형식 Type</param>
	/// <param name="name">씬에 올려진 UI 컨포넌트의 이름</param>
	public static void UpdateControllEx( Type uiType, string name )
	{
		NHUIHelperData uiHelperData = FindUIHelperData(uiType,name);
		if(null == uiHelperData)
			return ;
		
		uiHelperData.UpdateControl();
	}
	
	/// <summary>
	/// 이 NHUIHelperData 데이터에 대한 게임 오브젝트 기준에서 유저 확장 데이터를 만든다.
	/// </summary>
	public T CreateUserData<T>() where T : NHUIHelperUserData
	{
		// Existing user data is returned as T and is null if it holds another type. No new
		// component is added in that case.
		if(userData != null)
			return userData as T;
		
		userData = gameObject.GetComponent<T>() as NHUIHelperUserData;
		if(userData == null)
		{
			userData = gameObject.AddComponent<T>();
		}
		// The component stays hidden in the inspector and is reached through this helper.
		userData.hideFlags = HideFlags.HideInInspector;
		return userData as T;
	}
	
	/// <summary>
	/// 이 NHUIHelperData 데이터의 게임 오브젝트가 들고 있는 유저 확장 데이터를 읽는다.
	/// </summary>
	public T GetUserData<T>() where T : NHUIHelperUserData
	{
		if(userData == null)
			return null;
		
		T r = userData as T ;
		userData.hideFlags = HideFlags.HideInInspector;
		return r;
	}
	
	/// <summary>
	/// 이 NHUIHelperData 데이터에 대한 게임 오브젝트에 속한 유저 확장 데이터를 지워서 초기화 시킨다.
	/// </summary>
	public void ClearUserData()
	{
		if(userData != null)
		{
			// Destroy is deferred until the end of the frame, but the reference is cleared right
			// away.
			GameObject.Destroy(userData);
			userData = null;
		}
	}
}
