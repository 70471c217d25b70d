using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// 하이브 SDK(C2SModule) 호출을 감싸는 클래스입니다.
/// 결과를 받아야 하는 호출은 Invoke 에 호출과 인자, 결과 콜백을 넘겨서 부르고,
/// 자주 쓰는 호출(약관, 하이브 홈, 결제, 이벤트, 푸시 설정, 청약철회 안내)은 바로 부를 수 있게 해 둡니다.
/// </summary>
public static class NHHiveAPI
{
	/// <summary>
	/// 결과 콜백을 받는 하이브 호출입니다. (Sns.Login, Sns.Logout, Sns.Show, Social.Show)
	/// </summary>
	public delegate bool Method(C2SModule.Parameter args, out C2SModule.Error error, Action<C2SModule.Parameter, C2SModule.Error> onResult);

	/// <summary>
	/// Invoke 에 넘기는 인자들의 바탕입니다.
	/// public 필드가 그 이름 그대로 하이브 Parameter 의 키가 됩니다. (enum 은 이름, 클래스는 하위 Parameter)
	/// </summary>
	public abstract class Params
	{
		public C2SModule.Parameter ToParameter()
		{
			return ToParameter(this);
		}

		static C2SModule.Parameter ToParameter(object data)
		{
			C2SModule.Parameter parameter = new C2SModule.Parameter();
			foreach (FieldInfo field in data.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				object value = field.GetValue(data);
				if (value == null)
					continue;

				if (value is Enum)
					value = value.ToString();
				else if (!(value is string) && !field.FieldType.IsPrimitive)
					value = ToParameter(value);

				parameter[field.Name] = value;
			}
			return parameter;
		}
	}

	public class Sns_Show_Params : Params
	{
		public Sns.Show_Type type;
	}

	public class Social_Show_Params : Params
	{
		public Social.Show_Type type;
	}

	/// <summary>
	/// 하이브 계정 전환 창의 인자입니다. 지금 기기의 vid 와 이전에 쓰던 vid 를 각각의 게임 정보와 함께 보여줍니다.
	/// </summary>
	public class Sns_Select_Params : Params
	{
		public class VidData
		{
			public string vid;
			public VidData_UserData data;
		}

		public class VidData_UserData
		{
			public string Name;
			public string Level;
			public string Gold;
			public string Cash;
		}

		public Sns.Login_Type type;
		public VidData currentVidData;
		public VidData usedVidData;
	}

	/// <summary>
	/// 하이브를 부르고 결과를 onResult 로 받습니다.
	/// 호출 자체가 실패하면 빈 결과와 그 오류를 바로 onResult 에 넘깁니다.
	/// </summary>
	public static void Invoke(Method method, Params args, Action<C2SModule.Parameter, C2SModule.Error> onResult)
	{
		C2SModule.Parameter parameter = (args != null) ? args.ToParameter() : null;

		C2SModule.Error error;
		if (!method(parameter, out error, onResult))
		{
			if (onResult != null)
				onResult(new C2SModule.Parameter(), error);
		}
	}

	static void LogError(C2SModule.Parameter resArgs, C2SModule.Error resErr)
	{
		HiveModuleDelegate.Log(resErr);
	}

	/// <summary>
	/// 청약철회 안내 페이지를 엽니다. (상점의 청약철회 버튼)
	/// </summary>
	public static void ShowPolicy()
	{
		Application.OpenURL("http://terms.withhive.com/terms/policy/view/M31");
	}

	public static class Sns
	{
		public enum Show_Type
		{
			home,
			inquiry,
		}

		public enum Login_Type
		{
			select,
		}

		public enum Result_Key
		{
			type,
		}

		public static bool Login(C2SModule.Parameter args, out C2SModule.Error error, Action<C2SModule.Parameter, C2SModule.Error> onResult)
		{
			return C2SModule.Sns.Login(args, out error, onResult);
		}

		public static bool Logout(C2SModule.Parameter args, out C2SModule.Error error, Action<C2SModule.Parameter, C2SModule.Error> onResult)
		{
			return C2SModule.Sns.Logout(args, out error, onResult);
		}

		public static bool Show(C2SModule.Parameter args, out C2SModule.Error error, Action<C2SModule.Parameter, C2SModule.Error> onResult)
		{
			return C2SModule.Sns.Show(args, out error, onResult);
		}

		/// <summary>
		/// 하이브 홈을 보여줍니다.
		/// </summary>
		public static void Show_Home()
		{
			Invoke(Show, new Sns_Show_Params { type = Show_Type.home }, LogError);
		}
	}

	public static class Social
	{
		public enum Show_Type
		{
			terms,
			privacy_ro,
		}

		public static bool Show(C2SModule.Parameter args, out C2SModule.Error error, Action<C2SModule.Parameter, C2SModule.Error> onResult)
		{
			return C2SModule.Social.Show(args, out error, onResult);
		}

		/// <summary>
		/// 이용약관을 보여줍니다.
		/// </summary>
		public static void Show_Terms()
		{
			Invoke(Show, new Social_Show_Params { type = Show_Type.terms }, LogError);
		}
	}

	public static class Inapp
	{
		/// <summary>
		/// 상품을 결제합니다. 결제 결과는 HiveModuleDelegate 의 INAPP_PURCHASE 로 옵니다.
		/// </summary>
		public static void Purchase(string pid)
		{
			C2SModule.Parameter param = new C2SModule.Parameter();
			param["pid"] = pid;

			C2SModule.Error error;
			if (!C2SModule.Inapp.Purchase(param, out error))
				HiveModuleDelegate.Log(error);
		}
	}

	public static class Promotion
	{
		/// <summary>
		/// 하이브 이벤트(공지) 창을 보여줍니다.
		/// </summary>
		public static void ShowEvent()
		{
			C2SModule.Parameter param = new C2SModule.Parameter();
			param["type"] = "notice";

			C2SModule.Parameter addtionalInfo = new C2SModule.Parameter();
			addtionalInfo["server"] = PlayerPrefs.GetString("server_id");
			addtionalInfo["character"] = "0";
			param["addtionalInfo"] = MiniJSON.Json.Serialize(addtionalInfo);

			C2SModule.Error error;
			if (!C2SModule.Promotion.Show(param, out error))
				HiveModuleDelegate.Log(error);
		}
	}

	public static class Push
	{
		/// <summary>
		/// 푸시 수신 설정을 하이브에 알립니다. (게임 알림, 공지 알림, 야간 알림 동의)
		/// </summary>
		public static void Description(bool usePush, bool sound, bool vibrate, bool operationGCM, bool operationLocal, bool useNotice, bool useNight)
		{
			C2SModule.Parameter par = new C2SModule.Parameter();
			par["usePush"]          = usePush;
			par["sound"]            = sound;
			par["vibrate"]          = vibrate;
			par["operationGCM"]     = operationGCM;
			par["operationLocal"]   = operationLocal;
			par["useNotice"]        = useNotice;
			par["useNight"]         = useNight;

			C2SModule.Error error;
			if (!C2SModule.Push.Description(par, out error))
				HiveModuleDelegate.Log(error);
		}
	}
}
