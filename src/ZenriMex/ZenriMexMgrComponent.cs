/*
 * Keeps one persistent manager object that drives the network connection. Awake and Start decide
 * which instance is the singleton and keep it across scene loads. ConnectTry picks the server
 * address by platform and connects, and Update then pumps ZenriMexMgr while packet processing is
 * enabled; StopRecvPck and ReStartRecvPck switch that pumping off and on. BundleDownload connects
 * the CDS object first and starts the bundle download only once the CDS check completes. Other
 * members store login ids, the server group URL, per-user town positions and timed quest resets.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZenriMex
{
    public class ZenriMexMgrComponent : MonoBehaviour
    {
        private static ZenriMexMgrComponent m_Instance; // Singleton
        public static ZenriMexMgrComponent instance
        {
            get { return m_Instance; }
        }

		public bool 	m_bDownLoad = false;
		[HideInInspector]
		public bool		m_bFullBanner = false;

		// <URL List>
		[HideInInspector]
		public string[] m_GroupUrls = {  "nhkr.cloudhost.example", "nhus.cloudhost.example", "nheu.cloudhost.example", 
										 "nhas.cloudhost.example", "nhjp.cloudhost.example", "nhcn.cloudhost-cn.example"};
		// </URL List>

		// <NetSimulator>
		private NetSimulator m_NetSimulator;

		/// <summary>
		/// Returns null both when no NetSimulator component was found in Start and when it is
		/// disabled, so callers need only a null check.
		/// </summary>
		public static NetSimulator netSiulator
		{
			get{
                return (( m_Instance.m_NetSimulator == null ) || (m_Instance.m_NetSimulator.enabled == false)) ? null : m_Instance.m_NetSimulator;
			}
		}
		// </NetSimulator>

        public string m_ServerIP = "127.0.0.1";
        public string m_OuterServerIP = "127.0.0.1";
        public int m_ServerPort = 8000;

        private bool m_PacketProcess = true;

        private ulong m_vid = 0;
        private ulong m_uid = 0;
        private ulong m_did = 0;
        private string m_SessionKey = null;  // for HIVE

        [HideInInspector] public CDS m_CDS = null;

       void callback(int result)
        {
        }

        void Awake()
        {
            // Awake sets m_Instance unless a singleton already exists while connected, so a
            // duplicate that Start later destroys does not become m_Instance, and OnDestroy only
            // disconnects when m_Instance is the object being destroyed.
            if (m_Instance == null || !ZenriMexMgr.isConnected)
                m_Instance = this;
            // Each instance runs this, including a duplicate that Start destroys afterwards.
            HerculesUnityPlugin.InitializeHercules(new HerculesUnityPlugin.Callback(callback), 0);
        }

        void Start()
        {
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			
			m_NetSimulator = this.GetComponent<NetSimulator>();
			
            // 처음에 로그인을 못한 상태서 사용자가 인터넷을 켜지고 종료하기 전에 다시 시도할 때 재접속이 되므로 로그인 화면이 강제로 생성된다.
            if (ZenriMexMgr.isConnected && (m_Instance.gameObject != gameObject))
            {
                Destroy(gameObject);
                return;
            }

            DontDestroyOnLoad(gameObject);
                        
            // Android alone continues to the activity call below; every other platform stops here.
            if(Application.platform != RuntimePlatform.Android)
                return;

            AndroidManager.Instance.activity.Call("initActivity");
		}

		public void CDSConnect()
		{
			// The CDS is optional: without an active object named "CDS", m_CDS keeps its previous
			// value and no connection is made.
			GameObject objCds = GameObject.Find("CDS");
			if(objCds != null && objCds.activeSelf)
			{
				m_CDS = objCds.GetComponent<CDS>();
				m_CDS.Connect();
			}
		}
		
		public void BundleDownload()
		{
			CDSConnect();
			StartCoroutine("CheckCDSBundleDownload");
		}

		/// <summary>
		/// Waits one frame at a time while a CDS exists and has not finished its check, then waits
		/// one more frame and starts StartDownload on the "DownLoad" object's BundleDownLoader. The
		/// loop always ends after that single attempt. If m_CDS is null, the download starts after
		/// one frame.
		/// </summary>
		IEnumerator CheckCDSBundleDownload()
		{
			while(true)
			{
				if(m_CDS && !m_CDS.IsCDSCheckComplete)
				{
					yield return null;
					continue;
				}
				
				yield return null;

				GameObject objBundle = GameObject.Find("DownLoad");		
				if(objBundle != null)
				{
					BundleDownLoader bundleDown	= objBundle.GetComponent<BundleDownLoader>();
					
					if(bundleDown != null)
					{					
						bundleDown.StartCoroutine("StartDownload");
					}
				}				
				
				break;
			}
		}

		IEnumerator LoginInputProcessForiOS(BundleDownLoader bundleDown)
		{
			bundleDown.UIProgressActive(true);		
			yield return bundleDown.StartCoroutine(bundleDown.InitLanguage());				
			bundleDown.UIProgressActive(false);		
			
			bundleDown.LoginInputProcess();
			
		}

        /// <summary>
        /// Returns the index of the exact match in m_GroupUrls; an unknown url also gives 0, the
        /// same as the first entry.
        /// </summary>
        public int GetServerGroup(string url)
        {
            for (int i = 0; i < this.m_GroupUrls.Length; i++)
            {
                if (this.m_GroupUrls[i].Equals(url))
                {
                    return i;
                }
            }

            return 0;
        }

        public void ChangeServerGroup(eServerGroup eGroup)
        {
            // Group values count from 1, so a group whose value is 1 selects m_GroupUrls[0] and
            // one whose value is 3 selects m_GroupUrls[2].
            int nIndex = (byte)(eGroup - 1);

            string strGroupUrl = this.m_GroupUrls[nIndex];
            PlayerPrefs.SetString("cloud_url", strGroupUrl);
		}

        public void ConnectTry()
        {
			// While a CDS check is still running, connecting is refused. Once it completes, the
			// reference is dropped so later tries skip this check.
			if(m_CDS)
			{
				if(!m_CDS.IsCDSCheckComplete)
				{
					return;
				}
                m_CDS = null;
            }

            // Any existing connection is closed before connecting again.
            ZenriMexMgr.Disconnect();

            // Windows editor and player and the macOS editor use m_ServerIP; all other platforms,
            // including macOS players, use m_OuterServerIP.
            if (Application.platform == RuntimePlatform.WindowsEditor || 
                Application.platform == RuntimePlatform.WindowsPlayer || 
                Application.platform == RuntimePlatform.OSXEditor)
            {
                ZenriMexMgr.Connect(m_ServerIP, (ushort)m_ServerPort);
            }
            else
            {
                ZenriMexMgr.Connect(m_OuterServerIP, (ushort)m_ServerPort);
            }

            // Connecting re-enables packet pumping even after StopRecvPck.
            m_PacketProcess = true;
        }

        void Update()
        {
            if (m_PacketProcess)
                ZenriMexMgr.Update();
        }

        void OnDestroy()
        {
            // Only the singleton closes the connection, so destroying a duplicate from Start
            // leaves the live connection open.
            if (m_Instance.gameObject == gameObject)
            {
                ZenriMexMgr.Disconnect();
            }
        }

        void OnApplicationQuit()
        {
            SaveTownPos(LoadLevel.loadingLveelNmae);
        }

        public void SaveTownPos(string loadLevelName)
        {
            // A position is saved only when the level being loaded is "TW01". Keys carry the user
            // name, so each user keeps a separate position.
            if (loadLevelName == "TW01")
            {
                if (Actor.ControlActor != null && ZenriMexMgr.MyUser != null)
                {
                    PlayerPrefs.SetFloat("TownPosX" + ZenriMexMgr.MyUser.Name, Actor.ControlActor.myTransform.position.x);
                    PlayerPrefs.SetFloat("TownPosY" + ZenriMexMgr.MyUser.Name, Actor.ControlActor.myTransform.position.y);
                    PlayerPrefs.SetFloat("TownPosZ" + ZenriMexMgr.MyUser.Name, Actor.ControlActor.myTransform.position.z);
                }
            }
        }

        public bool LoadTownPos(out Vector3 Pos)
        {
            Pos = new Vector3();

            // Only the X key is checked. If the Y or Z key is missing, PlayerPrefs.GetFloat gives
            // 0 for that axis and the method still returns true.
            if (ZenriMexMgr.MyUser != null && 
                PlayerPrefs.HasKey("TownPosX" + ZenriMexMgr.MyUser.Name))
            {
                Pos.x = PlayerPrefs.GetFloat("TownPosX" + ZenriMexMgr.MyUser.Name);
                Pos.y = PlayerPrefs.GetFloat("TownPosY" + ZenriMexMgr.MyUser.Name);
                Pos.z = PlayerPrefs.GetFloat("TownPosZ" + ZenriMexMgr.MyUser.Name);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Resumes pumping in Update and resets ZenriMexMgr's last-received tick. Both static
        /// switches do nothing when no singleton exists.
        /// </summary>
        public static void ReStartRecvPck()
        {
            if (m_Instance != null)
            {
                m_Instance.m_PacketProcess = true;
                ZenriMexMgr.ResetLastRecvPckTikc();
            }
        }

        public static void StopRecvPck()
        {
            if (m_Instance != null)
            {
                m_Instance.m_PacketProcess = false;
            }
        }
        
        public void SetHivevid(string vid, string uid, string did, string SessionKey, bool bGuest)
        {
            // An empty string keeps the id stored earlier. Non-numeric text makes Convert.ToUInt64
            // throw before the session key and guest flag are stored.
            if(vid != string.Empty)
                this.m_vid = Convert.ToUInt64(vid);

            if(uid != string.Empty)
                this.m_uid = Convert.ToUInt64(uid);

            if(did != string.Empty)
                this.m_did = Convert.ToUInt64(did);

            this.m_SessionKey = SessionKey;
			this.m_bGuest = bGuest;
        }

        private bool m_bGuest = true;

        public void DoHiveLogin()
        {
			// A login is sent only after social initialization and after SetHivevid has stored a
			// nonzero vid. The market type passed to the login request depends on the platform.
			if (HiveModuleDelegate.isSocialInitialized == true && this.m_vid != 0)
			{
				if(Application.platform == RuntimePlatform.Android)
				{
					ArdorServerCaller.Instance.C2S_vidLoginReq(this.m_vid, this.m_uid, this.m_did, UnityEngine.SystemInfo.deviceModel, m_SessionKey, eMarketType.GO, m_bGuest , UnityEngine.SystemInfo.operatingSystem);
				}
				else if(Application.platform == RuntimePlatform.IPhonePlayer)
				{
					ArdorServerCaller.Instance.C2S_vidLoginReq(this.m_vid, this.m_uid, this.m_did, UnityEngine.SystemInfo.deviceModel, m_SessionKey, eMarketType.AP, m_bGuest , UnityEngine.SystemInfo.operatingSystem);
				}
				else
				{
					ArdorServerCaller.Instance.C2S_vidLoginReq(this.m_vid, this.m_uid, this.m_did, UnityEngine.SystemInfo.deviceModel, m_SessionKey, eMarketType.ET, m_bGuest , UnityEngine.SystemInfo.operatingSystem);
				}


                ArdorServerCaller.Instance.C2S_IABStandBy(eMarketType.GO, AndroidManager.Instance.osVersion,  
					AndroidManager.Instance.macAddress, "android!", AndroidManager.Instance.countryCode, "KRW", "1.0" );
                AndroidManager.Instance.activity.Call("SetUser", this.m_vid.ToString());	

					// Only non-guest logins register the vid with C2SModule.Sns.User; a failure is
					// logged and the login flow continues.
					if(!m_bGuest)
					{
						C2SModule.Parameter parameter = new C2SModule.Parameter();
						parameter["vid"] = m_vid.ToString();
						
						C2SModule.Error error;
						if (!C2SModule.Sns.User(parameter, out error))
						{							
							HiveModuleDelegate.Log(error);
						}
					}
			}
        }
            

        IEnumerator SendPing()
        {
            while (true)
            {
                // Exceptions from a send are caught, so the ping loop keeps running every 3
                // seconds.
                try
                {
                    ArdorServerCaller.Instance.C2S_SendPing(1);
                }
                catch (Exception e)
                {
                }

                yield return new WaitForSeconds(3.0f);
            }
        }

        public IEnumerator memClear()
        {
            yield return new WaitForSeconds(2);

            // Unloads the texture and material of every atlas whose name contains
            // "ui_Loading_PVP", frees the loading atlas bundle, waits for UnloadUnusedAssets to
            // finish, and only then forces a garbage collection.
            if (cPersistData.Instance.IsLowMemory() == true)
            {
                UIAtlas[] aryUIAtlas = Resources.FindObjectsOfTypeAll<UIAtlas>();

                for (int i = 0; i < aryUIAtlas.Length; i++)
                {
                    if (aryUIAtlas[i].name.IndexOf("ui_Loading_PVP") != -1)
                    {
                        Resources.UnloadAsset(aryUIAtlas[i].texture);
                        Resources.UnloadAsset(aryUIAtlas[i].spriteMaterial);
                    }
                }

                SingletonDontD<UIDataMgr>.Instance.UILoadingAtlasBundleFree();
                AsyncOperation async = Resources.UnloadUnusedAssets();

                while (!async.isDone)
                {
                    yield return null;
                }

                GC.Collect();
            }
        }

        IEnumerator SendXignCodeCookie()
        {
            // The first call waits 60 seconds, and the call then repeats every 60 seconds for as
            // long as the coroutine runs.
            yield return new WaitForSeconds(60f);

            while (true)
            {
                AndroidManager.Instance.activity.Call("GetXignCodeCookie");
                yield return new WaitForSeconds(60f);
            }
        }

        /// <summary>
        /// Every 10 seconds this drops the connection if one is open, whatever state the rest of
        /// the game is in.
        /// </summary>
        IEnumerator DisconnectTest()
        {
            while (true)
            {
                yield return new WaitForSeconds(10.0f);
                if (ZenriMexMgr.isConnected == true)
                {
                    ZenriMexMgr.Disconnect();
                }
            }
        }

        public static void DoDelayDoExecer(BinaryReader br)
        {
            // The coroutine is started by name so that it can take the reader as its single
            // argument. This requires an existing m_Instance.
            m_Instance.StartCoroutine("DelayDoExecer", br);
        }

        IEnumerator DelayDoExecer(BinaryReader br)
        {
            Buffer buf = Buffer.Create();
            // A received packet's stream begins with the 4-byte frame length and br stands after it,
            // at the method ID, so Length - 4 bytes are the whole packet. The bytes are copied
            // before the wait so that the replay does not depend on br after the 0.1 second delay.
            buf.BeginWriting(true).Write(br.ReadBytes((int)br.BaseStream.Length - 4), 0, (int)br.BaseStream.Length - 4);
            BinaryReader newBr = buf.BeginReading();

            yield return new WaitForSeconds(0.1f);

            ZenriMexMgr.DoExecer(newBr);
        }

        IEnumerator DoCheckDailyQuestRest()
        {
            while (true)
            {
                // Sleeps until the next server-time midnight plus 3 seconds. For example, at
                // 23:59:00 the wait is 60 + 3 = 63 seconds, and the next loop measures again from
                // the new day.
                DateTime TargetDate = ServerTime.Today.AddDays(1);
                float TotalSec = (float)(TargetDate - ServerTime.Now).TotalSeconds + 3.0f;

                yield return new WaitForSeconds(TotalSec);

                if (ZenriMexMgr.MyUser != null)
                {
                    ZenriMexMgr.MyUser.questMgr.ResetDayQuest();
                }
            }
        }

        IEnumerator DoCheckWeekQuestReset()
        {
            while (true)
            {
                // WaitTick is in milliseconds, so dividing by 1000 gives seconds. A new
                // WaitForDate is built on each loop, so every wait targets the next Sunday at hour
                // 0.
                WaitForDate waitDate = new WaitForDate(DayOfWeek.Sunday, 0);
                // As the daily reset, the 3 extra seconds land the wake just past Sunday midnight.
                yield return new WaitForSeconds((float)waitDate.WaitTick / 1000 + 3.0f);

                if (ZenriMexMgr.MyUser != null)
                {
                    ZenriMexMgr.MyUser.questMgr.ResetWeekQuest();
                }
            }
        }
    }
}
