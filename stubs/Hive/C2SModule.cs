// Stand-in for the Hive platform SDK, namespace C2SModule (sign-in, billing, promotion, push and the
// GP trackers): the calls the scripts make, not the service. Off a device the SDK does not start:
// Social.Initialize fails, and so does every other call, with the same error. A purchase or a restore
// answers unpaid; only a test's own call may set Inapp.testPaidResult to have one answered as paid.
using System;
using System.Collections.Generic;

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

	/// <summary>The one answer of this stand-in: the module is not running on this machine.</summary>
	internal static class NotOnDevice
	{
		public const int CODE = -1;

		public static bool Fail(out Error error)
		{
			error = new Error(CODE, "C2SModule is not initialized: no device module on this platform");
			return false;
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

		/// <summary>Fails as the SDK does off a device, so the game keeps to its own ID login.</summary>
		public static bool Initialize(Parameter moduleInfo, ref Error error)
		{
			return NotOnDevice.Fail(out error);
		}

		public static bool Show(Parameter arg, out Error error)
		{
			return NotOnDevice.Fail(out error);
		}

		public static bool Show(Parameter arg, out Error error, Action<Parameter, Error> onResult)
		{
			return NotOnDevice.Fail(out error);
		}
	}

	public static class Sns
	{
		public static bool Login(Parameter arg, out Error error)
		{
			return NotOnDevice.Fail(out error);
		}

		public static bool Login(Parameter arg, out Error error, Action<Parameter, Error> onResult)
		{
			return NotOnDevice.Fail(out error);
		}

		public static bool Logout(Parameter arg, out Error error)
		{
			return NotOnDevice.Fail(out error);
		}

		public static bool Logout(Parameter arg, out Error error, Action<Parameter, Error> onResult)
		{
			return NotOnDevice.Fail(out error);
		}

		public static bool User(Parameter arg, out Error error)
		{
			return NotOnDevice.Fail(out error);
		}

		public static bool User(Parameter arg, out Error error, Action<Parameter, Error> onResult)
		{
			return NotOnDevice.Fail(out error);
		}

		public static bool Friends(Parameter arg, out Error error)
		{
			return NotOnDevice.Fail(out error);
		}

		public static bool Friends(Parameter arg, out Error error, Action<Parameter, Error> onResult)
		{
			return NotOnDevice.Fail(out error);
		}

		public static bool Message(Parameter arg, out Error error)
		{
			return NotOnDevice.Fail(out error);
		}

		public static bool Message(Parameter arg, out Error error, Action<Parameter, Error> onResult)
		{
			return NotOnDevice.Fail(out error);
		}

		public static bool Show(Parameter arg, out Error error)
		{
			return NotOnDevice.Fail(out error);
		}

		public static bool Show(Parameter arg, out Error error, Action<Parameter, Error> onResult)
		{
			return NotOnDevice.Fail(out error);
		}

		public static bool Post(Parameter arg, out Error error)
		{
			return NotOnDevice.Fail(out error);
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

		static bool Answer(Api api, out Error error)
		{
			if (testPaidResult == null)
				return NotOnDevice.Fail(out error);

			error = null;
			if (Social.s_CommonResultDelegate != null)
				Social.s_CommonResultDelegate(api, testPaidResult, null);
			return true;
		}
	}

	public static class Promotion
	{
		public static bool Show(Parameter arg, out Error error)
		{
			return NotOnDevice.Fail(out error);
		}

		/// <summary>No offerwall off a device (-14 would turn on the free-crown offerwall button).</summary>
		public static int GetOfferwallState()
		{
			return 0;
		}
	}

	public static class Push
	{
		public static bool Register(Parameter arg, out Error error)
		{
			return NotOnDevice.Fail(out error);
		}

		public static bool Description(Parameter arg, out Error error)
		{
			return NotOnDevice.Fail(out error);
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
			return NotOnDevice.Fail(out error);
		}

		public static bool SendEvent(Parameter arg, out Error error)
		{
			return NotOnDevice.Fail(out error);
		}
	}
}
