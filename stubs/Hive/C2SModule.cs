// Stand-in for the Hive platform SDK, namespace C2SModule (sign-in, billing, promotion, push and the
// GP trackers): the calls the scripts make, not the service. Social.Initialize starts and answers SNS_LOGIN
// as a start with no sign-in kept (the login buttons show); Sns.Login answers SNS_AUTH with the account of
// this data folder (vid, uid, did and a session token, made on this machine at the first sign-in and kept in
// Application.persistentDataPath/hive_account.txt). A purchase or a restore answers unpaid; only a test's
// own call may set Inapp.testPaidResult to have one answered as paid. Promotion has nothing to show. The
// other calls (friends, messages, SDK screens, push, trackers) answer that they are not available here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;

namespace C2SModule
{
	/// <summary>
	/// Arguments and results of the SDK calls, keyed as the SDK's JSON: strings, bools, numbers,
	/// lists and nested Parameters.
	/// </summary>
	public class Parameter : Dictionary<string, object>
	{
	}

	/// <summary>Why a call failed.</summary>
	public class Error
	{
		public int code;
		public string message;

		public Error(int code, string message)
		{
			this.code = code;
			this.message = message;
		}

		public override string ToString()
		{
			return "(" + code + ") " + message;
		}
	}

	/// <summary>Which call a result given to the common result delegate belongs to.</summary>
	public enum Api
	{
		PROMOTION_SHOW,
		SNS_LOGIN,
		SNS_AUTH,
		SNS_SHARE,
		INAPP_INFO,
		INAPP_PURCHASE,
		INAPP_RESTORE,
		INAPP_PURCHASE_SUCCESS,
		FRIEND_LIST,
		FRIEND_INVITE,
		FRIEND_INVITE_SEND,
		TERM_AGREE,
	}

	/// <summary>The answers of this stand-in that are no result: a service that is not here, or a refusal.</summary>
	internal static class Refuse
	{
		public const int CODE = -1;

		public static bool Fail(out Error error, string message = "not available: this service has no stand-in here")
		{
			error = new Error(CODE, message);
			return false;
		}
	}

	/// <summary>
	/// The signed-in account of this machine, kept in hive_account.txt under Application.persistentDataPath
	/// (did, uid, vid, sessionToken, one "key=value" a line): made at the first sign-in, the same afterwards.
	/// </summary>
	internal static class Account
	{
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "hive_account.txt"); } }

		public static Dictionary<string, string> Load()
		{
			Dictionary<string, string> keys = new Dictionary<string, string>();
			if (File.Exists(FilePath))
				foreach (string line in File.ReadAllLines(FilePath))
				{
					int eq = line.IndexOf('=');
					if (eq > 0)
						keys[line.Substring(0, eq)] = line.Substring(eq + 1);
				}
			return keys;
		}

		/// <summary>The value kept under the key, made (a number, or hex for the token) and saved if there is none.</summary>
		public static string Get(string key)
		{
			Dictionary<string, string> keys = Load();
			string value;
			if (keys.TryGetValue(key, out value))
				return value;
			byte[] bytes = RandomNumberGenerator.GetBytes(16);
			value = key == "sessionToken" ? Convert.ToHexString(bytes).ToLowerInvariant() : (BitConverter.ToUInt64(bytes, 0) >> 2).ToString();
			Directory.CreateDirectory(Application.persistentDataPath);
			File.AppendAllText(FilePath, key + "=" + value + Environment.NewLine);
			return value;
		}
	}

	public static class Social
	{
		internal static Action<Api, Parameter, Error> s_CommonResultDelegate;

		/// <summary>The delegate that gets the results of the calls made without their own callback.</summary>
		public static void SetCommonResultDelegate(Action<Api, Parameter, Error> resultDelegate)
		{
			s_CommonResultDelegate = resultDelegate;
		}

		internal static void Answer(Api api, Parameter result, Action<Parameter, Error> onResult)
		{
			if (onResult != null)
				onResult(result, null);
			else if (s_CommonResultDelegate != null)
				s_CommonResultDelegate(api, result, null);
		}

		/// <summary>
		/// Starts the module: answers SNS_LOGIN as a start with no sign-in kept (not authorized, no auto-login
		/// type), with this machine's device id.
		/// </summary>
		public static bool Initialize(Parameter moduleInfo, ref Error error)
		{
			error = null;
			Parameter result = new Parameter();
			result["isAuthorized"] = false;
			result["did"] = Account.Get("did");
			Answer(Api.SNS_LOGIN, result, null);
			return true;
		}

		public static bool Show(Parameter arg, out Error error)
		{
			return Refuse.Fail(out error);
		}

		public static bool Show(Parameter arg, out Error error, Action<Parameter, Error> onResult)
		{
			return Refuse.Fail(out error);
		}
	}

	public static class Sns
	{
		/// <summary>
		/// Signs in (guest: type "guest"; account: no parameter) and answers SNS_AUTH with the account kept
		/// for this data folder: vid, uid, did and its session token.
		/// </summary>
		public static bool Login(Parameter arg, out Error error)
		{
			return Login(arg, out error, null);
		}

		public static bool Login(Parameter arg, out Error error, Action<Parameter, Error> onResult)
		{
			error = null;
			Parameter result = new Parameter();
			if (arg != null && "guest".Equals(arg.ContainsKey("type") ? arg["type"] as string : null))
				result["type"] = "guest";
			foreach (string key in new[] { "vid", "uid", "did", "sessionToken" })
				result[key] = Account.Get(key);
			Social.Answer(Api.SNS_AUTH, result, onResult);
			return true;
		}

		/// <summary>Signs out: the account stays kept for the next sign-in.</summary>
		public static bool Logout(Parameter arg, out Error error)
		{
			return Logout(arg, out error, null);
		}

		public static bool Logout(Parameter arg, out Error error, Action<Parameter, Error> onResult)
		{
			error = null;
			if (onResult != null)
				onResult(new Parameter(), null);
			return true;
		}

		public static bool User(Parameter arg, out Error error)
		{
			return Refuse.Fail(out error);
		}

		public static bool User(Parameter arg, out Error error, Action<Parameter, Error> onResult)
		{
			return Refuse.Fail(out error);
		}

		public static bool Friends(Parameter arg, out Error error)
		{
			return Refuse.Fail(out error);
		}

		public static bool Friends(Parameter arg, out Error error, Action<Parameter, Error> onResult)
		{
			return Refuse.Fail(out error);
		}

		public static bool Message(Parameter arg, out Error error)
		{
			return Refuse.Fail(out error);
		}

		public static bool Message(Parameter arg, out Error error, Action<Parameter, Error> onResult)
		{
			return Refuse.Fail(out error);
		}

		public static bool Show(Parameter arg, out Error error)
		{
			return Refuse.Fail(out error);
		}

		public static bool Show(Parameter arg, out Error error, Action<Parameter, Error> onResult)
		{
			return Refuse.Fail(out error);
		}

		public static bool Post(Parameter arg, out Error error)
		{
			return Refuse.Fail(out error);
		}
	}

	public static class Inapp
	{
		/// <summary>
		/// Null, as nothing but a test sets it: every purchase and restore answers unpaid. A test may
		/// set the result (with its "receipt") that the store reports for a paid one; a purchase or
		/// restore then succeeds and gives it to the common result delegate.
		/// </summary>
		public static Parameter testPaidResult;

		public static bool Purchase(Parameter arg, out Error error)
		{
			return Answer(Api.INAPP_PURCHASE, out error);
		}

		public static bool Restore(Parameter arg, out Error error)
		{
			return Answer(Api.INAPP_RESTORE, out error);
		}

		// The request is taken; its result comes to the common result delegate, as the store's: unpaid (an error), or a test's paid one.
		static bool Answer(Api api, out Error error)
		{
			error = null;
			if (Social.s_CommonResultDelegate != null)
				Social.s_CommonResultDelegate(api, testPaidResult ?? new Parameter(), testPaidResult == null ? new Error(Refuse.CODE, "not paid") : null);
			return true;
		}
	}

	public static class Promotion
	{
		/// <summary>There is no banner, notice or offerwall to show.</summary>
		public static bool Show(Parameter arg, out Error error)
		{
			return Refuse.Fail(out error, "nothing to show");
		}

		/// <summary>No offerwall (-14 would turn on the free-crown offerwall button).</summary>
		public static int GetOfferwallState()
		{
			return 0;
		}
	}

	public static class Push
	{
		public static bool Register(Parameter arg, out Error error)
		{
			return Refuse.Fail(out error);
		}

		public static bool Description(Parameter arg, out Error error)
		{
			return Refuse.Fail(out error);
		}
	}
}

namespace C2SModule.GP
{
	/// <summary>The install and event trackers (MAT, Adjust, Partytrack).</summary>
	public static class Tracker
	{
		public static bool SetEnable(Parameter arg, out Error error)
		{
			return Refuse.Fail(out error);
		}

		public static bool SendEvent(Parameter arg, out Error error)
		{
			return Refuse.Fail(out error);
		}
	}
}
