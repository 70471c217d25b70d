/*
 * Runs the client side of a network session through static members that all forward to one private
 * instance. Connect resolves the server address and opens a ClientCore connection. Received
 * buffers go to an ArdorServer, or to a network simulator when one is installed, and a 20-second
 * receive watchdog plus error popups drive disconnects and retries. Static properties read session
 * state from the ArdorServer and return fixed defaults while none exists. The Create* methods
 * either load prefabs, scale stats and spawn actors locally, or, when isMultiGame is true, send
 * the request to the server. SendSRFC drops packets until SetReadySend is called, and each
 * disconnect or failed connect clears that flag again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System;

namespace ZenriMex
{
    /// <summary>
    /// Instance fields hold the connection and server state. Every public member is static and
    /// reaches that state through m_Instance, which is built once when the type is first used.
    /// </summary>
    public class ZenriMexMgr
    {
        /// <summary>
        /// Owns the connection itself. Connect(IPEndPoint) points its onConnect, onDisconnect and
        /// onRecv hooks at this instance.
        /// </summary>
        ClientCore m_ClientCore = new ClientCore();
        /// <summary>
        /// Endpoint of the last Connect(string, ushort) call, and the target of every later
        /// connect. OnDisconnectErrPopupOK may first replace it with the server-reported
        /// realConnctIP and realPort.
        /// </summary>
        System.Net.IPEndPoint m_ServerIPEnd = null;
        
        /// <summary>
        /// Created on the first successful connect and kept across later reconnects, because
        /// nothing in this class sets it back to null. Most static properties return defaults while
        /// it is null, and isConnected only tests whether it exists.
        /// </summary>
        ArdorServer m_AdorServer = null;

        /// <summary>
        /// Gate for SendSRFC. Only SetReadySend sets it. OnDisConnect and a failed OnConnect clear
        /// it, so any packets sent between those points are dropped silently.
        /// </summary>
        bool m_bReadySend = false;

        // The game the server has opened (0: none, the game runs locally) and the town the player is in.
        int m_StageID = 0;
        /// <summary>
        /// Stored here with m_StageID and m_TownType rather than on the ArdorServer, so the values
        /// exist while no server object does.
        /// </summary>
        int m_PveModID = 0;
        eTownType m_TownType = eTownType.None;

        /// <summary>
        /// Game time of the last received packet, compared in Update. Time.time is scaled time, so
        /// this watchdog does not advance while Time.timeScale is 0.
        /// </summary>
        private float m_LastRecvTime = Time.time;

        public ZenriMexMgr() { }


        /// <summary>
        /// The only instance. It is created eagerly in the static initializer, so the static
        /// members can use it from the first call.
        /// </summary>
        private static ZenriMexMgr m_Instance = new ZenriMexMgr();

        public static byte m_CurCreatorPlayerID = 0;
        public static string loginedNick = null;

        #region ZenriMexMgr_Property
        /// <summary>
        /// Without an ArdorServer the client counts as host, so code that checks IsHost still runs
        /// in a game that never connected.
        /// </summary>
        public static bool IsHost
        {
            get
            {
                return m_Instance == null ? true : (m_Instance.m_AdorServer == null ? true : m_Instance.m_AdorServer.IsHost);
            }
        }

        /// <summary>
        /// Returns 0 until an ArdorServer exists. MyPlayerID below only forwards to this getter,
        /// and the spawn methods pass this value as the owner of every ADObject they create.
        /// </summary>
        public static byte MyPlaerID
        {
            get
            {
                return m_Instance == null ? (byte)0 : (m_Instance.m_AdorServer == null ? (byte)0 : m_Instance.m_AdorServer.MyPlayerID);
            }
        }

        public static byte MyPlayerID
        {
            get { return MyPlaerID; }
        }

        /// <summary>
        /// Returns 0 without a server, the same value MyPlaerID returns then. Offline, the local
        /// player therefore matches the host id.
        /// </summary>
        public static byte HostPlayerID
        {
            get
            {
                return m_Instance == null ? (byte)0 : (m_Instance.m_AdorServer == null ? (byte)0 : m_Instance.m_AdorServer.HostPlayerID);
            }
        }

        /// <summary>
        /// The value comes from the static ArdorServer.MyUser, but this returns null until an
        /// ArdorServer instance exists, even if that static field is already set.
        /// </summary>
        public static User MyUser
        {
            get
            {
                return m_Instance == null ? null : (m_Instance.m_AdorServer == null ? null : ArdorServer.MyUser);
            }
        }

        /// <summary>
        /// The getter returns ClientMode.None without a server. The setter has no such fallback and
        /// needs an ArdorServer to exist before it is assigned.
        /// </summary>
        public static ClientMode ModeID
        {
            get
            {
                return m_Instance == null ? ClientMode.None : (m_Instance.m_AdorServer == null ? ClientMode.None : m_Instance.m_AdorServer.m_ModeID);
            }
            set
            {
                m_Instance.m_AdorServer.m_ModeID = value;
            }
        }

        /// <summary>
        /// Defaults to eGameOpenType.None. isMultiGame and every monster-id choice in the Create*
        /// methods branch on this value.
        /// </summary>
        public static eGameOpenType gameOpenType
        {
            get
            {
                return m_Instance == null ? eGameOpenType.None : (m_Instance.m_AdorServer == null ? eGameOpenType.None : m_Instance.m_AdorServer.gameOpenType);
            }
        }

        /// <summary>
        /// Defaults to Easy without a server. Easy is the difficulty that keeps Week and BossGame
        /// games local in isMultiGame.
        /// </summary>
        public static eGameDifficultyType gameDiffType
        {
            get
            {
                return m_Instance == null ? eGameDifficultyType.Easy : (m_Instance.m_AdorServer == null ? eGameDifficultyType.Easy : m_Instance.m_AdorServer.gameDifType);
            }
        }

        public static bool IsNewUser
        {
            get
            {
                return m_Instance == null ? false : (m_Instance.m_AdorServer == null ? false : m_Instance.m_AdorServer.isNewUser);
            }
        }

        /// <summary>
        /// Defaults to 1, not 0, without a server. It is the act key for the monster generation
        /// tables, BossBTLProto and the PVE strength lookup.
        /// </summary>
        public static short ActNo
        {
            get
            {
                return m_Instance == null ? (short)1 : (m_Instance.m_AdorServer == null ? (short)1 : m_Instance.m_AdorServer.ActNo);
            }
        }

        /// <summary>
        /// Defaults to 0 without a server, unlike ActNo, which defaults to 1.
        /// </summary>
        public static short LastScenarioActNo
        {
            get
            {
                return m_Instance == null ? (short)0 : (m_Instance.m_AdorServer == null ? (short)0 : m_Instance.m_AdorServer.LastScenarioActNo);
            }
        }

        public static Team MyTeam
        {
            get
            {
                return m_Instance == null ? null : (m_Instance.m_AdorServer == null ? null : m_Instance.m_AdorServer.MyTeam);
            }
        }

        /// <summary>
        /// Without a server, each read builds a new System.Random. Separate offline rolls then come
        /// from separate generators rather than one continuing sequence from the ArdorServer.
        /// </summary>
        static System.Random MobGenRandom
        {
            get
            {
                return m_Instance == null ? new System.Random() : (m_Instance.m_AdorServer == null ? new System.Random() : m_Instance.m_AdorServer.MobGenRandom);
            }
        }
        /// <summary>
        /// StageID, PveModID and TownType are plain storage on the instance. A reconnect inside
        /// this class never resets them.
        /// </summary>
        public static int StageID
        {
            get { return m_Instance.m_StageID; }
            set { m_Instance.m_StageID = value; }
        }

        public static int PveModID
        {
            get { return m_Instance.m_PveModID; }
            set { m_Instance.m_PveModID = value; }
        }

        public static eTownType TownType
        {
            get { return m_Instance.m_TownType; }
            set { m_Instance.m_TownType = value; }
        }

        /// <summary>
        /// Reads the ClientCore's connection state directly. Unlike isConnected, this can change
        /// back after a disconnect.
        /// </summary>
        public static ConState clientConState
        {
            get { return m_Instance.m_ClientCore.conState; }
        }
        #endregion ZenriMexMgr_Property

        #region Can_Multi_Game_Mode_List
        /// <summary>
        /// Becomes true after the first successful connect. m_AdorServer is never cleared in this
        /// class, so the value stays true through later disconnects.
        /// </summary>
        public static bool isConnected
        {
            get
            {
                return m_Instance != null && m_Instance.m_AdorServer != null;
            }
        }

        /// <summary>
        /// Decides whether Create, CreateMonster, CreateTurret, Destroy, ActiveTriggerMonster,
        /// MonsterGenComplete and PreCreateMonster act locally or go through the server. Scenario,
        /// tutorial, PVE, PVP and WAVE games are local. Week and BossGame are local on Easy. Every
        /// other case is networked whenever an ArdorServer exists. Example: a Week game on a
        /// non-Easy difficulty with a server returns true, and the same game with no server returns
        /// false.
        /// </summary>
        public static bool isMultiGame
        {
            get
            {
                switch (gameOpenType)
                {
                    case eGameOpenType.ScenarioGame:
                    case eGameOpenType.TutorialGame:
                    case eGameOpenType.PVE:
                    case eGameOpenType.PVP:
                    case eGameOpenType.WAVE:
                        return false;
                    case eGameOpenType.Week:
                    case eGameOpenType.BossGame:
                        if (gameDiffType == eGameDifficultyType.Easy)
                            return false;
                        break;
                }
                return m_Instance != null && m_Instance.m_AdorServer != null;
            }
        }
        #endregion Can_Multi_Game_Mode_List

        /// <summary>
        /// Must be called every frame so ClientCore can run its own Update. If more than 20 s of
        /// game time pass without a packet, a connected client is disconnected. The timer restarts
        /// either way, so the check fires at most once per 20 s rather than on every frame after
        /// the limit. Example: last packet at 100 s, frame at 120.5 s gives 20.5 &gt; 20, so it
        /// disconnects and the next check can only fire after 140.5 s.
        /// </summary>
        public static void Update()
        {
            m_Instance.m_ClientCore.Update();

            if (Time.time - m_Instance.m_LastRecvTime > 20.0f)
            {
                if (m_Instance.m_ClientCore.conState == ConState.Connected)
                    Disconnect();

                m_Instance.m_LastRecvTime = Time.time;
            }
        }


        /// <summary>
        /// Tries a DNS lookup first so host names work, and takes the first address returned. An
        /// exception from the lookup, or an empty result that makes ipArr[0] throw, falls back to
        /// parsing IP as a literal address. Returns false without touching the connection if
        /// neither gives an address. Otherwise the endpoint is stored before connecting, so later
        /// retries reuse it.
        /// </summary>
        public static bool Connect(string IP, ushort Port)
        {
            System.Net.IPAddress sIP = null;

            try
            {
                System.Net.IPAddress[] ipArr = System.Net.Dns.GetHostAddresses(IP);
                sIP = ipArr[0];
            }
            catch
            {
                // TryParse leaves sIP null when IP is not a valid literal, and the check below
                // turns that into a false return.
                System.Net.IPAddress.TryParse(IP, out sIP);
            }

            if (sIP == null)
                return false;

            m_Instance.m_ServerIPEnd = new System.Net.IPEndPoint(sIP, Port);

            return Connect(m_Instance.m_ServerIPEnd);
        }

        /// <summary>
        /// The target is the stored m_ServerIPEnd. On an immediate failure this shows an error
        /// popup whose close and left buttons both retry through OnDisconnectErrPopupOK, then
        /// returns false. The three ClientCore hooks are assigned whether or not the attempt
        /// succeeded, so a retry assigns them again.
        /// </summary>
        static private bool Connect(System.Net.IPEndPoint endPoint)
        {
            bool result = true;

            if (!m_Instance.m_ClientCore.Connect(m_Instance.m_ServerIPEnd))
            {
                // Uses the UI state machine's popup and hides its loading screen when the machine
                // exists. Otherwise it falls back to the standalone ErrPopUp with the same retry
                // handler.
                if (UIStateMachine.StaticUIMachine != null)
                {
                    UIStateMachine.StaticUIMachine.Loading.gameObject.SetActive(false);
                    CommonPopUp.PopupSet set = default(CommonPopUp.PopupSet);
                    set.TitleText = LocalizeArdor.GetUIString("ERROR_MSG_TITLE", "UI_ST_LOGIN");
                    set.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST_LOGIN");
                    set.CloseFunc = m_Instance.OnDisconnectErrPopupOK;
                    set.LeftFunc = m_Instance.OnDisconnectErrPopupOK;
                    UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(set, LocalizeArdor.GetUIString("CONNECT_FAILED", "UI_ST_LOGIN"));
                }
                else
                {
                    ErrPopUp.PopupOn(LocalizeArdor.GetUIString("CONNECT_FAILED", "UI_ST_LOGIN"), m_Instance.OnDisconnectErrPopupOK);
                }
                result = false;
            }

            m_Instance.m_ClientCore.onConnect = m_Instance.OnConnect;
            m_Instance.m_ClientCore.onDisconnect = m_Instance.OnDisConnect;
            m_Instance.m_ClientCore.onRecv = m_Instance.OnRecv;

            return result;
        }

        /// <summary>
        /// Counts retries started from the error popups. Each successful connect resets it to 0.
        /// </summary>
        int m_ReconnectTryCount = 0;

        /// <summary>
        /// Called by ClientCore with the result of a connect attempt. On success it prepares the
        /// session. On failure it either retries at once or asks the user through a popup.
        /// </summary>
        void OnConnect(bool success, string message)
        {
            if (success)
            {
                // Sets ClientCore.noDelay on every successful connection, including reconnects.
                m_Instance.m_ClientCore.noDelay = true;
                // Restarting the receive timer here keeps Update from disconnecting at once when
                // the last packet before the break is more than 20 s old.
                m_LastRecvTime = Time.time;
                m_ReconnectTryCount = 0;

                // Built only once. Reconnects reuse the same ArdorServer and whatever state it
                // holds.
                if (m_AdorServer == null)
                    m_AdorServer = new ArdorServer();

                if (UIStateMachine.StaticUIMachine != null && UIStateMachine.StaticUIMachine.Loading != null)
                    NGUITools.SetActive(UIStateMachine.StaticUIMachine.Loading.gameObject, false);
            }
            else
            {
                // After a failed attempt, sends stay blocked until SetReadySend is called again.
                m_bReadySend = false;

                // A failure within 10 s of real time after the last disconnect retries immediately
                // with no popup; later failures ask the user first. Example: disconnect at 100.0 s
                // and failure at 104.5 s gives 4.5 < 10, so it reconnects silently. disConnectTime
                // starts at 0, so a failure in the first 10 s after launch also retries silently.
                if (Time.realtimeSinceStartup - disConnectTime < 10.0f)
                {
                    OnDisconnectErrPopupOK();
                    return;
                }

                if (UIStateMachine.StaticUIMachine != null)
                {
                    if (UIStateMachine.StaticUIMachine.Loading != null)
                        NGUITools.SetActive(UIStateMachine.StaticUIMachine.Loading.gameObject, false);

                    CommonPopUp.PopupSet set = default(CommonPopUp.PopupSet);
                    set.TitleText = LocalizeArdor.GetUIString("ERROR_MSG_TITLE", "UI_ST_LOGIN");
                    set.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST_LOGIN");
                    set.CloseFunc = m_Instance.OnDisconnectErrPopupOK;
                    set.LeftFunc = m_Instance.OnDisconnectErrPopupOK;
                    UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(set, LocalizeArdor.GetUIString("CONNECT_FAILED", "UI_ST_LOGIN"));
                }
                else
                {
                    // Without the UI state machine this popup shows a fixed English text instead
                    // of the localized CONNECT_FAILED string used in Connect(IPEndPoint).
                    ErrPopUp.PopupOn("Connect Failed....", OnDisconnectErrPopupOK);
                }
            }
        }

        /// <summary>
        /// Real time, from realtimeSinceStartup, of the latest disconnect. OnConnect uses it for
        /// the quick-retry window, and it ignores Time.timeScale.
        /// </summary>
        float disConnectTime;

        /// <summary>
        /// Called by ClientCore when the connection drops. It first stops the two named coroutines
        /// on ZenriMexMgrComponent.instance and blocks SendSRFC, then tells NHNet and records the
        /// time. The retry or popup handling that follows runs only when an ArdorServer exists,
        /// that is, after at least one successful connect.
        /// </summary>
        void OnDisConnect()
        {
            // A StopCoroutine call with a string stops only coroutines that were started with
            // StartCoroutine using that same name.
            ZenriMexMgrComponent.instance.StopCoroutine("SendPing");
            ZenriMexMgrComponent.instance.StopCoroutine("SendXignCodeCookie");
            m_bReadySend = false;
            NHNet.OnDisconnected();

            // This timestamp also opens OnConnect's 10-second window. A connect failure within 10
            // s of this moment retries without a popup.
            disConnectTime = Time.realtimeSinceStartup;

            if (m_AdorServer != null)
            {
                if (Time.realtimeSinceStartup - disConnectTime < 10.0f)
                {
                    OnDisconnectErrPopupOK();
                    return;
                }

                if (UIStateMachine.StaticUIMachine != null)
                {
                    if (UIStateMachine.StaticUIMachine.Loading != null)
                        NGUITools.SetActive(UIStateMachine.StaticUIMachine.Loading.gameObject, false);

                    // Both buttons lead to OnDisconnectErrPopupOK, so dismissing the notice in any
                    // way starts a reconnect.
                    CommonPopUp.PopupSet set = default(CommonPopUp.PopupSet);
                    set.TitleText = LocalizeArdor.GetUIString("ERROR_MSG_TITLE", "UI_ST_LOGIN");
                    set.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST_LOGIN");
                    set.LeftFunc = OnDisconnectErrPopupOK;
                    set.CloseFunc = OnDisconnectErrPopupOK;
                    UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(set, LocalizeArdor.GetUIString("SERVER_DISCONNECT", "UI_ST_LOGIN"));
                }
                else
                {
                    ErrPopUp.PopupOn(LocalizeArdor.GetUIString("SERVER_DISCONNECT", "UI_ST_LOGIN"), OnDisconnectErrPopupOK);
                }
            }
        }

        /// <summary>
        /// Retry handler behind every error popup in this class, and the direct target of the
        /// quick-retry paths. It prefers the address the server reported when realConnctIP is
        /// non-empty, realPort is non-zero and the address parses. A null or unparsable address
        /// fails TryParse and leaves the previous endpoint in place. It then reconnects and counts
        /// the attempt, whether the attempt started or not.
        /// </summary>
        void OnDisconnectErrPopupOK()
        {
            if (m_AdorServer != null && m_AdorServer.realConnctIP != string.Empty && m_AdorServer.realPort != 0)
            {
                System.Net.IPAddress sIP;
                System.Net.IPAddress.TryParse(m_AdorServer.realConnctIP, out sIP);
                if (!object.ReferenceEquals(sIP, null))
                {
                    m_Instance.m_ServerIPEnd = new System.Net.IPEndPoint(sIP, m_AdorServer.realPort);
                }
            }


            // A retry that fails at once offers another popup whose buttons call this method
            // again, so the user can keep retrying as often as they choose.
            if (!Connect(m_Instance.m_ServerIPEnd))
            {
                if (UIStateMachine.StaticUIMachine != null)
                {
                    if (UIStateMachine.StaticUIMachine.Loading != null)
                        NGUITools.SetActive(UIStateMachine.StaticUIMachine.Loading.gameObject, false);

                    CommonPopUp.PopupSet set = default(CommonPopUp.PopupSet);
                    set.TitleText = LocalizeArdor.GetUIString("ERROR_MSG_TITLE", "UI_ST_LOGIN");
                    set.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST_LOGIN");
                    set.CloseFunc = m_Instance.OnDisconnectErrPopupOK;
                    set.LeftFunc = m_Instance.OnDisconnectErrPopupOK;
                    UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(set, LocalizeArdor.GetUIString("CONNECT_FAILED", "UI_ST_LOGIN"));
                }
                else
                {
                    ErrPopUp.PopupOn("Connect Failed....", OnDisconnectErrPopupOK);
                }
            }

            // Incremented after every retry, successful or not. Only OnConnect's success path
            // resets it.
            ++m_ReconnectTryCount;
        }

        /// <summary>
        /// Called by ClientCore for each incoming buffer. With ZenriMexMgrComponent.netSiulator
        /// installed, the buffer is handed to its PushBuffer instead of being executed here.
        /// Without a simulator, buffers that arrive before an ArdorServer exists are dropped. The
        /// receive time is refreshed in every case, which is what keeps Update's watchdog quiet.
        /// </summary>
        void OnRecv(Buffer buffer)
        {
            if (ZenriMexMgrComponent.netSiulator == null)
            {
                if (m_AdorServer != null)
                {
                    BinaryReader br = buffer.BeginReading();
                    m_AdorServer.DoExecer(br);
                }
            }
            else
            {
                ZenriMexMgrComponent.netSiulator.PushBuffer(buffer);
            }

            m_LastRecvTime = Time.time;
        }

        /// <summary>
        /// Static path for running a buffer through the ArdorServer from outside this instance. It
        /// does nothing while no server object exists.
        /// </summary>
        public static void DoExecer(Buffer buffer)
        {
            if (m_Instance.m_AdorServer != null)
            {
                BinaryReader br = buffer.BeginReading();
                m_Instance.m_AdorServer.DoExecer(br);
            }
        }

        /// <summary>
        /// Writes one message. BeginSend starts a packet for SRFCID and returns its writer,
        /// Packet.Write serializes objs in order, and EndSend completes it. Before SetReadySend, or
        /// after a disconnect, the call returns without sending or reporting anything.
        /// </summary>
        public static void SendSRFC(ushort SRFCID, params object[] objs)
        {
            if (m_Instance != null && m_Instance.m_bReadySend)
            {
                BinaryWriter bw = m_Instance.m_ClientCore.BeginSend(SRFCID);
                Packet.Write(bw, objs);
                m_Instance.m_ClientCore.EndSend();
            }
        }

        /// <summary>
        /// Objects without an ADObject are ignored. In a multi game this only asks the server to
        /// destroy the object by its uid and removes nothing locally. Otherwise the GameObject is
        /// destroyed at once.
        /// </summary>
        public static void Destroy(GameObject go)
        {
            ADObject adObj = go.GetComponent<ADObject>();
            if (adObj != null)
            {
                if (isMultiGame)
                {
                    ArdorServerCaller.Instance.C2S_DestroyANObject(adObj.uid);
                }
                else
                {
                    UnityEngine.GameObject.Destroy(adObj.gameObject);
                }
            }
        }

        /// <summary>
        /// Does nothing before the first successful connect, even if ClientCore itself is
        /// connected. The isConnected check is not repeated here.
        /// </summary>
        public static void Disconnect()
        {
            if (m_Instance != null && m_Instance.m_AdorServer != null)
            {
                m_Instance.m_ClientCore.Disconnect();
            }
        }
       
        /// <summary>
        /// Spawns a PVP or wave-mode player locally and never asks the server. The Blue team uses
        /// the local user's own character of kind chaKind. Any other team uses the opponent stored
        /// under GlobalData.Instance.m_PvpTargetOID. The prefab follows the resulting kind and
        /// costume, and the actor is created as AIPlayer in wave mode and as Player otherwise.
        /// </summary>
        public static void CreatePvpPlayer(uint uid, eTeamID teamID, eCharacterKind chaKind, Vector3 Pos, Quaternion Rot, bool bWaveMode = false)
        {
            // Placeholder stats. Every field set here is overwritten below from Info.
            ActorStat aStat = new ActorStat();
            aStat.m_ATK = 100;
            aStat.m_HP = 10000;
            aStat.m_DEF = 100;
            AssetBundle targetCharBundle = null;
            GameObject obj = null;

            UserStatInfo Info;

            ulong OID = 0;
            int CostumeID = 0;

            if (teamID == eTeamID.Blue)
            {
                List<Character> characters = MyUser.Characters;

                // Takes the first character whose KindID matches. With no match, OID and CostumeID
                // stay 0 and the stat info is requested for OID 0.
                for (int i = 0; i < characters.Count; ++i)
                {
                    if (characters[i].KindID == chaKind)
                    {
                        OID = characters[i].OID;

                        // Outside wave mode, a Pro-league user gets the separate PVP costume. Wave
                        // mode always uses the normal costume.
                        if (!bWaveMode && MyUser.pvpInfo.leagueType == ePVPLeagueType.Pro)
                            CostumeID = characters[i].costumePvpID;
                        else
                            CostumeID = characters[i].costumeID;
                        break;
                    }
                }

                Info = MyUser.GetCharacterStateInfo(OID);
            }
            else
            {
                MyUser.pvpInfo.GetTargetStatInfo(GlobalData.Instance.m_PvpTargetOID, chaKind, out Info);
                CostumeID = MyUser.pvpInfo.GetTargetCostumeID(GlobalData.Instance.m_PvpTargetOID, chaKind);
            }

            // Without bundles, prefabs load by path under GetBundleResourceRootPath. Kind 1 uses
            // the Fighter folder, 2 the Wizard folder, 3 the Archer folder, and any other kind the
            // default Fighter prefab. A non-zero CostumeID loads the prefab named by the costume
            // item's m_CostumeName from that kind's folder. Example: kind 3 with a costume named C
            // loads .../BundleResources/Prefab/Actor/PC/Archer/C.prefab.
            if (!BundleDownLoader.isUseBundle)
            {
                switch (Info.m_KindID)
                {
                    case 1:
                        if (CostumeID != 0)
                        {
                            ProtoData.ItemProtoInfo itemCosInfo = ProtoData.ItemProto.GetItemInfo(CostumeID);
                            // The shared builder is cleared before each path is formatted, so text
                            // from an earlier call cannot carry over into this one.
                            m_StrBuilder.Length = 0;
                            m_StrBuilder.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/Actor/PC/Fighter/{0}.prefab", itemCosInfo.m_CostumeName);

                            obj = cPersistData.Instance.WrapperLoadAssetAtPath(m_StrBuilder.ToString(), typeof(GameObject)) as GameObject;
                        }
                        else
                        {
                            obj = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/Actor/PC/Fighter/Fighter.prefab", typeof(GameObject)) as GameObject;
                        }
                        break;
                    case 2:
                        if (CostumeID != 0)
                        {
                            ProtoData.ItemProtoInfo itemCosInfo = ProtoData.ItemProto.GetItemInfo(CostumeID);
                            m_StrBuilder.Length = 0;
                            m_StrBuilder.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/Actor/PC/Wizard/{0}.prefab", itemCosInfo.m_CostumeName);

                            obj = cPersistData.Instance.WrapperLoadAssetAtPath(m_StrBuilder.ToString(), typeof(GameObject)) as GameObject;
                        }
                        else
                        {
                            obj = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/Actor/PC/Wizard/Wizard.prefab", typeof(GameObject)) as GameObject;
                        }
                        break;
                    case 3:
                        if (CostumeID != 0)
                        {
                            ProtoData.ItemProtoInfo itemCosInfo = ProtoData.ItemProto.GetItemInfo(CostumeID);
                            m_StrBuilder.Length = 0;
                            m_StrBuilder.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/Actor/PC/Archer/{0}.prefab", itemCosInfo.m_CostumeName);

                            obj = cPersistData.Instance.WrapperLoadAssetAtPath(m_StrBuilder.ToString(), typeof(GameObject)) as GameObject;
                        }
                        else
                        {
                            obj = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/Actor/PC/Archer/Archer.prefab", typeof(GameObject)) as GameObject;
                        }
                        break;
                    default:
                        obj = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/Actor/PC/Fighter/Fighter.prefab", typeof(GameObject)) as GameObject;
                        break;
                }

            }
            else
            {
                // PC
                switch (Info.m_KindID)
                {
                    // With bundles, every kind loads from Prefab_Character.assetBundle by asset
                    // name. That name is the costume's m_CostumeName, or Fighter, Wizard or Archer
                    // by default. An unknown kind falls back to Fighter even when a costume is
                    // set.
                    case 1:
                        targetCharBundle = BundleDownLoader.GetBundleFromFile("Prefab_Character.assetBundle");
                        if (CostumeID != 0)
                        {
                            ProtoData.ItemProtoInfo itemCosInfo = ProtoData.ItemProto.GetItemInfo(CostumeID);
                            m_StrBuilder.Length = 0;
                            obj = targetCharBundle.Load(itemCosInfo.m_CostumeName, typeof(GameObject)) as GameObject;
                        }
                        else
                        {
                            obj = targetCharBundle.Load("Fighter", typeof(GameObject)) as GameObject;
                        }
                        break;
                    case 2:
                        targetCharBundle = BundleDownLoader.GetBundleFromFile("Prefab_Character.assetBundle");
                        if (CostumeID != 0)
                        {
                            ProtoData.ItemProtoInfo itemCosInfo = ProtoData.ItemProto.GetItemInfo(CostumeID);
                            m_StrBuilder.Length = 0;
                            obj = targetCharBundle.Load(itemCosInfo.m_CostumeName, typeof(GameObject)) as GameObject;
                        }
                        else
                        {
                            // The default Wizard is loaded as a MonoBehaviour and its gameObject
                            // is taken. The other defaults and all costumes load as a GameObject
                            // directly.
                            MonoBehaviour wizard = targetCharBundle.Load("Wizard", typeof(MonoBehaviour)) as MonoBehaviour;
                            obj = wizard.gameObject;
                        }
                        break;
                    case 3:
                        targetCharBundle = BundleDownLoader.GetBundleFromFile("Prefab_Character.assetBundle");
                        if (CostumeID != 0)
                        {
                            ProtoData.ItemProtoInfo itemCosInfo = ProtoData.ItemProto.GetItemInfo(CostumeID);
                            m_StrBuilder.Length = 0;
                            obj = targetCharBundle.Load(itemCosInfo.m_CostumeName, typeof(GameObject)) as GameObject;
                        }
                        else
                        {
                            obj = targetCharBundle.Load("Archer", typeof(GameObject)) as GameObject;
                        }
                        break;
                    default:
                        targetCharBundle = BundleDownLoader.GetBundleFromFile("Prefab_Character.assetBundle");
                        obj = targetCharBundle.Load("Fighter", typeof(GameObject)) as GameObject;
                        break;
                }
            }

            // Stats come from Info whichever team is chosen, through casts to ActorStat's int and
            // short fields.
            aStat.m_ATK = (int)Info.m_ATK;
            aStat.m_Cri = (short)Info.m_Cri;
            aStat.m_DEF = (int)Info.m_DEF;
            aStat.m_HP = (int)Info.m_HP;
            aStat.m_Luc = (short)Info.m_LUC;


            if (obj != null)
            {
                // Nothing is spawned if no prefab loaded. The ADObject is owned by this client's
                // player id and gets a fresh GenADOID id. Its third argument is true, the slot
                // where Create passes its Persistent flag.
                GameObject servGo = (GameObject)GameObject.Instantiate(obj, Pos, Rot);

                if (servGo != null)
                {
                    ADObject adoobj = servGo.GetComponent<ADObject>();
                    if (adoobj != null)
                    {
                        adoobj.InitADObject(MyPlaerID, GenADOID(), true);
                        adoobj.Register();
                    }

                    Actor actor = servGo.GetComponent<Actor>();
                    if (actor != null)
                    {
                        // Group 0 and monster id 0. The caller's uid goes in the slot where Create
                        // passes the creator's object id.
                        actor.InitActor(aStat, 0, DungeonMgr.GenMonsterFloor, 0, bWaveMode ? ZenriMexObjectType.AIPlayer : ZenriMexObjectType.Player, teamID, uid);
                    }
                }
            }
        }

        /// <summary>
        /// One shared builder reused for prefab paths by every spawn method. Each use sets Length
        /// to 0 first.
        /// </summary>
        static StringBuilder m_StrBuilder = new StringBuilder();

        /// <summary>
        /// Builds the tutorial player's stats: a level 99 kind-1 character whose deck holds the
        /// five fixed summons, each with full experience and reinforcement values. The deck's base
        /// stats are computed into the returned info. The user's main deck is then stored in
        /// TutorialBackupDeck before the new deck is swapped into the main character's PVE deck, so
        /// the previous deck stays reachable.
        /// </summary>
        public static UserStatInfo SetTutorialPlayerInfo()
        {
            int[] TutoSummonsKindID = new int[] { 308, 246, 318, 303, 185 };

            UserStatInfo statInfo = new UserStatInfo();
            statInfo.Clear();
            statInfo.m_KindID = 1;
            statInfo.m_Level = 99;

            var summonsDeck = new SummonsDeck(MyUser.UserOID);

            for (int i = 0; i < TutoSummonsKindID.Length; ++i)
            {
                // The summons for TutoSummonsKindID[i] goes into slot i, from 0 to 4. Every
                // summons carries the user's own OID.
                Summons summons = new Summons(
                    new SummonsInfo()
                    {
                        m_Exp = 99999999,
                        m_MaxReinforce = 100,
                        m_OID = MyUser.UserOID,
                        m_Reinforce = 100,
                        m_SkillUpPoint = 10,
                        m_KindID = TutoSummonsKindID[i]
                    });

                summonsDeck.EquipSummons((short)i, summons);
            }

            List<Gemstone> outGemstones;
            // CaclBaseStat adds the deck's contribution into statInfo, which Clear reset to start
            // from its cleared values.
            summonsDeck.CaclBaseStat(ref statInfo, out outGemstones);

            MyUser.MainCharacter.TutorialBackupDeck = MyUser.MainDeck;
            MyUser.MainCharacter.SwapDeck(summonsDeck, eDeckType.PVE);

            return statInfo;
        }

        /// <summary>
        /// Every id GenADOID has handed out. Its membership is what keeps ids unique, and nothing
        /// in this class removes entries.
        /// </summary>
        internal static List<uint> uidList = new List<uint>();

        /// <summary>
        /// Spawns a wave monster locally and returns it hidden. The Npc is initialised and added to
        /// group 0, its sightDistance is set to 0, UnRegActor is called and the GameObject is
        /// deactivated. Returns null when no prefab is found or the object has no Npc component.
        /// Stats are scaled by the MobStrongPoint argument instead of GetMobStrongPoint.
        /// </summary>
        public static Actor CreateWaveMonster(int PrefabID, int TargetType, int MobStrongPoint, Vector3 Pos, Quaternion Rot)
        {
            ActorStat aStat = new ActorStat();
            aStat.m_ATK = 100;
            aStat.m_HP = 10000;
            aStat.m_DEF = 100;
            AssetBundle targetMobBundle = null;
            GameObject obj = null;

            Actor ret = null;

            ProtoData.MonsterProtoInfo mInfo = ProtoData.MonsterProto.GetMosterInfo(PrefabID);

            // Offline, an unknown PrefabID falls back to monster id 1 so something still spawns.
            // While connected, an unknown id spawns nothing.
            if (mInfo == null && !isConnected)
                mInfo = ProtoData.MonsterProto.GetMosterInfo(1);

            if (mInfo != null)
            {
                // PrefabPool caches prefabs by file name. A miss loads from the Monster folder
                // path or from Actor_Monster.assetBundle and adds the result to the pool.
                obj = PrefabPool.instance.GetPrefab(mInfo.m_MonFile1);

                if (obj == null)
                {
                    if (!BundleDownLoader.isUseBundle)
                    {
                        m_StrBuilder.Length = 0;
                        m_StrBuilder.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/Actor/Monster/{0}.prefab", mInfo.m_MonFile1);

                        obj = cPersistData.Instance.WrapperLoadAssetAtPath(m_StrBuilder.ToString(), typeof(GameObject)) as GameObject;
                    }
                    else
                    {
                        targetMobBundle = BundleDownLoader.GetBundleFromFile("Actor_Monster.assetBundle");
                        obj = targetMobBundle.Load(mInfo.m_MonFile1, typeof(GameObject)) as GameObject;
                    }

                    PrefabPool.instance.AddPrefab(mInfo.m_MonFile1, obj);
                }

                // Each stat becomes base + ceil(base × MobStrongPoint / 10). Example: HP 1000 with
                // MobStrongPoint 5 gives 1000 + 500 = 1500. HP 125 with 3 gives 125 + ceil(37.5) =
                // 163.
                aStat.m_HP = mInfo.m_MonHP + (int)Math.Ceiling((double)(mInfo.m_MonHP) * (double)(MobStrongPoint) / 10.0f);
                aStat.m_ATK = (int)(mInfo.m_MonATK + Math.Ceiling((double)(mInfo.m_MonATK) * (double)(MobStrongPoint) / 10.0f));
                aStat.m_DEF = (int)(mInfo.m_MonDEF + Math.Ceiling((double)(mInfo.m_MonDEF) * (double)(MobStrongPoint) / 10.0f));
                aStat.m_Luc = 47;
            }

            if (obj != null)
            {
                GameObject servGo = (GameObject)GameObject.Instantiate(obj, Pos, Rot);

                if (servGo != null)
                {
                    ADObject adoobj = servGo.GetComponent<ADObject>();
                    if (adoobj != null)
                    {
                        adoobj.InitADObject(MyPlaerID, GenADOID());
                        adoobj.Register();
                    }

                    Npc actor = servGo.GetComponent<Npc>();
                    if (actor != null)
                    {
                        bool isBoss = false;

                        // A BossControl component makes the monster a Monster_Boss. Every other
                        // Npc becomes Monster_Normal1.
                        BossControl bossCtrl = actor as BossControl;
                        if (bossCtrl)
                            isBoss = true;

                        // 2 = pc only // 3 = orb only
                        if (TargetType > 1)
                        {
                            // Values above 3 also take the orb branch. A TargetType of 1 or less
                            // leaves targeting as the prefab set it.
                            if (TargetType == 2)
                                actor.m_OnlyTargetType = eActorType.PC;
                            else
                            {
                                actor.m_ForcedTarget = WaveMgr.Instance.m_Orb;
                            }
                        }

                        actor.InitActor(aStat, 0, DungeonMgr.GenMonsterFloor, PrefabID, isBoss == false ? ZenriMexObjectType.Monster_Normal1 : ZenriMexObjectType.Monster_Boss, eTeamID.White, 0);
                        NpcGroup.AddActor(0, actor);

                        // Blind, unregistered and inactive, the monster stays out of play until
                        // other code reactivates the returned actor.
                        actor.sightDistance = 0;
                        actor.UnRegActor();

                        servGo.SetActive(false);

                        return actor;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Central spawn request for players, boxes, skill walls and monsters. In a multi game it
        /// only forwards the parameters and the current floor to the server. Otherwise it chooses a
        /// prefab and stats by Type, instantiates at Pos, and registers the ADObject under a new id
        /// with the Persistent flag. It then sets up the Actor and adds it to GroupID, or, when
        /// there is no Actor, a SkillWall.
        /// </summary>
        public static void Create(ZenriMexObjectType Type, bool Persistent, Vector3 Pos, ushort GroupID, int NoneConnectPrefabID, eTeamID teamID, uint CreatorObjID, int CostumeID)
        {
            ActorStat aStat = new ActorStat();
            aStat.m_ATK = 100;
            aStat.m_HP = 10000;
            aStat.m_DEF = 100;
            int monsterID = 0;
            int itemCosID = 0;
            byte pvePoint = 0;
            if (!isMultiGame)
            {
                AssetBundle targetCharBundle = null;
                GameObject obj = null;

                // Without MyUser, a default Fighter is spawned with the placeholder stats.
                if (Type == ZenriMexObjectType.Player)
                {
                    if (MyUser != null)
                    {
                        UserStatInfo Info;

                        // The tutorial builds its own stats and forces a fixed costume id. All
                        // other games use the stats of the user's PVE deck.
                        if (gameOpenType == eGameOpenType.TutorialGame)
                        {
                            Info = SetTutorialPlayerInfo();
                            CostumeID = 2608;
                        }
                        else
                        {
                            Info = MyUser.ToCharacterStatInfo(eDeckType.PVE);
                        }

                        // When the player brings a friend's summons, their base stats are added
                        // into Info. Each gemstone they return then applies its buff bonus to Info
                        // as well.
                        if (MyUser.friendlist.playWithSummons != null)
                        {
                            List<Gemstone> gemstonelist = new List<Gemstone>();
                            MyUser.friendlist.playWithSummons.CaclBaseStat(ref Info, ref gemstonelist);

                            foreach (var gemstone in gemstonelist)
                            {
                                gemstone.CaclBaseStatByBuffs(ref Info);
                            }
                        }

                        // Prefab selection works as in CreatePvpPlayer: kinds 1, 2 and 3 map to
                        // the Fighter, Wizard and Archer prefabs or the costume named by
                        // CostumeID, and any other kind gets the default Fighter.
                        if (!BundleDownLoader.isUseBundle)
                        {
                            //PC
                            switch (Info.m_KindID)
                            {
                                case 1:
                                    if (CostumeID != 0)
                                    {
                                        ProtoData.ItemProtoInfo itemCosInfo = ProtoData.ItemProto.GetItemInfo(CostumeID);
                                        m_StrBuilder.Length = 0;
                                        m_StrBuilder.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/Actor/PC/Fighter/{0}.prefab", itemCosInfo.m_CostumeName);
                                        
                                        obj = cPersistData.Instance.WrapperLoadAssetAtPath(m_StrBuilder.ToString(), typeof(GameObject)) as GameObject;
                                    }
                                    else
                                    {
                                        obj = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/Actor/PC/Fighter/Fighter.prefab", typeof(GameObject)) as GameObject;
                                    }
                                    break;
                                case 2:
                                    if (CostumeID != 0)
                                    {
                                        ProtoData.ItemProtoInfo itemCosInfo = ProtoData.ItemProto.GetItemInfo(CostumeID);
                                        m_StrBuilder.Length = 0;
                                        m_StrBuilder.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/Actor/PC/Wizard/{0}.prefab", itemCosInfo.m_CostumeName);

                                        obj = cPersistData.Instance.WrapperLoadAssetAtPath(m_StrBuilder.ToString(), typeof(GameObject)) as GameObject;
                                    }
                                    else
                                    {
                                        obj = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/Actor/PC/Wizard/Wizard.prefab", typeof(GameObject)) as GameObject;
                                    }
                                    break;
                                case 3:
                                    if (CostumeID != 0)
                                    {
                                        ProtoData.ItemProtoInfo itemCosInfo = ProtoData.ItemProto.GetItemInfo(CostumeID);
                                        m_StrBuilder.Length = 0;
                                        m_StrBuilder.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/Actor/PC/Archer/{0}.prefab", itemCosInfo.m_CostumeName);

                                        obj = cPersistData.Instance.WrapperLoadAssetAtPath(m_StrBuilder.ToString(), typeof(GameObject)) as GameObject;
                                    }
                                    else
                                    {
                                        obj = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/Actor/PC/Archer/Archer.prefab", typeof(GameObject)) as GameObject;
                                    }
                                    break;
                                default:
                                    obj = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/Actor/PC/Fighter/Fighter.prefab", typeof(GameObject)) as GameObject;
                                    break;
                            }
                        }
                        else
                        {
                            // PC
                            switch (Info.m_KindID)
                            {
                                case 1:
                                    targetCharBundle = BundleDownLoader.GetBundleFromFile("Prefab_Character.assetBundle");
                                    if (CostumeID != 0)
                                    {
                                        ProtoData.ItemProtoInfo itemCosInfo = ProtoData.ItemProto.GetItemInfo(CostumeID);
                                        m_StrBuilder.Length = 0;
                                        obj = targetCharBundle.Load(itemCosInfo.m_CostumeName, typeof(GameObject)) as GameObject;
                                    }
                                    else
                                    {
                                        obj = targetCharBundle.Load("Fighter", typeof(GameObject)) as GameObject;
                                    }
                                    break;
                                case 2:
                                    targetCharBundle = BundleDownLoader.GetBundleFromFile("Prefab_Character.assetBundle");
                                    if (CostumeID != 0)
                                    {
                                        ProtoData.ItemProtoInfo itemCosInfo = ProtoData.ItemProto.GetItemInfo(CostumeID);
                                        m_StrBuilder.Length = 0;
                                        obj = targetCharBundle.Load(itemCosInfo.m_CostumeName, typeof(GameObject)) as GameObject;
                                    }
                                    else
                                    {
                                        MonoBehaviour wizard = targetCharBundle.Load("Wizard", typeof(MonoBehaviour)) as MonoBehaviour;
                                        obj = wizard.gameObject;
                                    }
                                    break;
                                case 3:
                                    targetCharBundle = BundleDownLoader.GetBundleFromFile("Prefab_Character.assetBundle");
                                    if (CostumeID != 0)
                                    {
                                        ProtoData.ItemProtoInfo itemCosInfo = ProtoData.ItemProto.GetItemInfo(CostumeID);
                                        m_StrBuilder.Length = 0;
                                        obj = targetCharBundle.Load(itemCosInfo.m_CostumeName, typeof(GameObject)) as GameObject;
                                    }
                                    else
                                    {
                                        obj = targetCharBundle.Load("Archer", typeof(GameObject)) as GameObject;
                                    }
                                    break;
                                default:
                                    targetCharBundle = BundleDownLoader.GetBundleFromFile("Prefab_Character.assetBundle");
                                    obj = targetCharBundle.Load("Fighter", typeof(GameObject)) as GameObject;
                                    break;
                            }
                        }
                        
                        aStat.m_ATK = (int)Info.m_ATK;
                        aStat.m_Cri = (short)Info.m_Cri;
                        aStat.m_DEF = (int)Info.m_DEF;
                        aStat.m_HP = (int)Info.m_HP;
                        aStat.m_Luc = (short)Info.m_LUC;
                    }
                    else
                    {
                        if (!BundleDownLoader.isUseBundle)
                        {
                            obj = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/Actor/PC/Fighter/Fighter.prefab", typeof(GameObject)) as GameObject;
                        }
                        else
                        {
                            targetCharBundle = BundleDownLoader.GetBundleFromFile("Prefab_Character.assetBundle");
                            obj = targetCharBundle.Load("Fighter", typeof(GameObject)) as GameObject;
                        }
                    }
                }
                else if (Type == ZenriMexObjectType.Box)
                {
                    // A box passes monsterID -1 to InitActor if its prefab has an Actor. The
                    // prefab is the treasure box, or GIMMICK_BUFF in a PVE game.
                    monsterID = -1;
                    string prefabName = "Treasure Box";
                    if (gameOpenType == eGameOpenType.PVE)
                    {
                        prefabName = "GIMMICK_BUFF";
                    }

                    if (!BundleDownLoader.isUseBundle)
                    {
                        string boxPath = string.Format(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/Others/{0}.prefab", prefabName);

                        obj = cPersistData.Instance.WrapperLoadAssetAtPath(boxPath, typeof(GameObject)) as GameObject;
                    }
                    else
                    {
                        targetCharBundle = BundleDownLoader.GetBundleFromFile("Prefab_Others.assetBundle");
                        MonoBehaviour box = targetCharBundle.Load(prefabName, typeof(MonoBehaviour)) as MonoBehaviour;
                        obj = box.gameObject;
                    }
                }
                else if (Type == ZenriMexObjectType.Wall)
                {
                    // A wall keeps monsterID 0 and the placeholder stats. If it has no Actor, the
                    // SkillWall branch below initialises it.
                    if (!BundleDownLoader.isUseBundle)
                    {
                        obj = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/Others/SkillWall.prefab", typeof(GameObject)) as GameObject;
                    }
                    else
                    {
                        targetCharBundle = BundleDownLoader.GetBundleFromFile("Prefab_Others.assetBundle");
                        obj = targetCharBundle.Load("SkillWall", typeof(GameObject)) as GameObject;
                    }
                }
                else
                {
                    // Any other Type is treated as a monster and its prefab comes from
                    // MonsterProto.
                    itemCosID = CostumeID;

                    // Not connected: the caller's NoneConnectPrefabID is used directly. Connected:
                    // the id comes from the generation table for the open type, keyed by ActNo,
                    // with the floor and MobGenRandom where the table takes them. BossGame uses
                    // m_Monster1No and leaves 0 when there is no entry. Every other open type
                    // draws from the Forest table.
                    if (!isConnected)
                    {
                        monsterID = NoneConnectPrefabID;
                    }

                    else
                    {
                        switch (gameOpenType)
                        {
                            case eGameOpenType.PVE:
                                // PVE also returns a point value through pvePoint. It is copied to
                                // the Npc's PvePoint after spawning and stays 0 in all other
                                // modes.
                                monsterID = ProtoData.PveGenProto.GetMonsterID(Type, ActNo, out pvePoint, DungeonMgr.IsPveBossMap());
                                break;
                            case eGameOpenType.Week:
                                monsterID = ProtoData.MultiDGGenProto.GetMonsterID(Type, ActNo, DungeonMgr.GenMonsterFloor, MobGenRandom);
                                break;
                            case eGameOpenType.BossGame:
                                ProtoData.BossBTLInfo bInfo = ProtoData.BossBTLProto.GetBossBTLInfo(ActNo, gameDiffType);
                                if (bInfo != null) monsterID = bInfo.m_Monster1No;
                                break;
                            case eGameOpenType.TutorialGame:
                                monsterID = DungeonMgr.GetTutoMonsterID(Type);
                                break;
                            default:
                                monsterID = ProtoData.MosterGenProto.GetMonsterID(GameDungeonType.Forest, Type, ActNo, gameDiffType, DungeonMgr.GenMonsterFloor, MobGenRandom);
                                break;
                        }
                    }

                    // As in CreateWaveMonster, the fallback to monster id 1 applies only while not
                    // connected.
                    ProtoData.MonsterProtoInfo mInfo = ProtoData.MonsterProto.GetMosterInfo(monsterID);

                    if (mInfo == null && !isConnected)
                        mInfo = ProtoData.MonsterProto.GetMosterInfo(1);

                    if (mInfo != null)
                    {
                        obj = PrefabPool.instance.GetPrefab(mInfo.m_MonFile1);

                        if (obj == null)
                        {
                            if (!BundleDownLoader.isUseBundle)
                            {
                                m_StrBuilder.Length = 0;
                                m_StrBuilder.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/Actor/Monster/{0}.prefab", mInfo.m_MonFile1);

                                obj = cPersistData.Instance.WrapperLoadAssetAtPath(m_StrBuilder.ToString(), typeof(GameObject)) as GameObject;
                            }
                            else
                            {
                                targetCharBundle = BundleDownLoader.GetBundleFromFile("Actor_Monster.assetBundle");
                                obj = targetCharBundle.Load(mInfo.m_MonFile1, typeof(GameObject)) as GameObject;
                            }

                            PrefabPool.instance.AddPrefab(mInfo.m_MonFile1, obj);
                        }

                        // Scaled by the open type's strength point. See GetMobStrongPoint and
                        // CalcMobStrongStat below.
                        CalcMobStrongStat(ref aStat, mInfo);
                    }
                }

                if (obj != null)
                {
                    GameObject servGo = (GameObject)GameObject.Instantiate(obj, Pos, new Quaternion());

                    if (servGo != null)
                    {
                        ADObject adoobj = servGo.GetComponent<ADObject>();
                        if (adoobj != null)
                        {
                            adoobj.InitADObject(MyPlaerID, GenADOID(), Persistent);
                            adoobj.Register();
                        }

                        Actor actor = servGo.GetComponent<Actor>();
                        if (actor != null)
                        {
                            actor.InitActor(aStat, GroupID, DungeonMgr.GenMonsterFloor, monsterID, Type, teamID, CreatorObjID);
                            NpcGroup.AddActor(GroupID, actor);

                            // Only Npc actors receive the PVE point. Other Actor types keep their
                            // default.
                            Npc mobActor = actor as Npc;

                            if (mobActor)
                                mobActor.PvePoint = pvePoint;
                        }
                        else
                        {
                            // A skill wall is initialised with its creator's object id and the
                            // caller's GroupID.
                            SkillWall wall = servGo.GetComponent<SkillWall>();
                            if(wall!=null)
                            {
                                ushort wallGroupID = GroupID;
                                wall.InitSkillWall(CreatorObjID, wallGroupID);
                            }
                        }
                    }
                }
            }
            else
            {
                // Nothing is spawned here in a multi game. The request carries the costume, the
                // creator and the current floor from DungeonMgr.GenMonsterFloor.
                ArdorServerCaller.Instance.C2S_CreateANObjcet(Type, Persistent, Pos, GroupID, DungeonMgr.GenMonsterFloor, teamID, CostumeID, CreatorObjID);
            }
        }

        /// <summary>
        /// Spawns a monster of the given MonsterID as ZenriMexObjectType.SummonSkill_Monster, with
        /// team None and userID as the creator argument. isUserPc chooses the Summons path or the
        /// Actor_Summons bundle, and false chooses the Monster ones. Stats are the unscaled
        /// MonsterProto values. An unknown MonsterID spawns nothing. In a multi game the request
        /// goes to the server with the current floor.
        /// </summary>
        public static void CreateMonster(int MonsterID, uint userID, Vector3 Pos, ushort GroupID, bool isUserPc)
        {
            ActorStat aStat = new ActorStat();
            aStat.m_ATK = 100;
            aStat.m_HP = 10000;
            aStat.m_DEF = 100;
            if (!isMultiGame)
            {
                AssetBundle targetCharBundle = null;

                GameObject obj = null;

                ProtoData.MonsterProtoInfo mInfo = ProtoData.MonsterProto.GetMosterInfo(MonsterID);
                if (mInfo != null)
                {
                    m_StrBuilder.Length = 0;
                    if (!BundleDownLoader.isUseBundle)
                    {
                        if (isUserPc)
                        {
                            m_StrBuilder.Length = 0;
                            m_StrBuilder.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/Actor/Summons/{0}.prefab", mInfo.m_MonFile1);

                            obj = cPersistData.Instance.WrapperLoadAssetAtPath(m_StrBuilder.ToString(), typeof(GameObject)) as GameObject;
                        }
                        else
                        {
                            m_StrBuilder.Length = 0;
                            m_StrBuilder.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/Actor/Monster/{0}.prefab", mInfo.m_MonFile1);

                            obj = cPersistData.Instance.WrapperLoadAssetAtPath(m_StrBuilder.ToString(), typeof(GameObject)) as GameObject;
                        }
                    }
                    else
                    {

                        if (isUserPc)
                        {
                            targetCharBundle = BundleDownLoader.GetBundleFromFile("Actor_Summons.assetBundle");
                            obj = targetCharBundle.Load(mInfo.m_MonFile1, typeof(GameObject)) as GameObject;
                        }
                        else
                        {
                            targetCharBundle = BundleDownLoader.GetBundleFromFile("Actor_Monster.assetBundle");
                            obj = targetCharBundle.Load(mInfo.m_MonFile1, typeof(GameObject)) as GameObject;
                        }

                    }
                }

                if (obj != null)
                {
                    GameObject servGo = (GameObject)GameObject.Instantiate(obj, Pos, new Quaternion());

                    if (servGo != null)
                    {
                        ADObject adoobj = servGo.GetComponent<ADObject>();
                        if (adoobj != null)
                        {
                            adoobj.InitADObject(MyPlaerID, GenADOID());
                            adoobj.Register();
                        }

                        // The proto stats are read only when an Actor exists. mInfo cannot be null
                        // here, because a null mInfo leaves obj null and skips the whole block.
                        Actor actor = servGo.GetComponent<Actor>();
                        if (actor != null)
                        {
                            // temp stat
                            aStat.m_ATK = mInfo.m_MonATK;
                            aStat.m_HP = mInfo.m_MonHP;
                            aStat.m_DEF = mInfo.m_MonDEF;

                            eTeamID teamID = eTeamID.None;

                            actor.InitActor(aStat, GroupID, DungeonMgr.GenMonsterFloor, MonsterID, ZenriMexObjectType.SummonSkill_Monster, teamID, userID);
                            NpcGroup.AddActor(GroupID, actor);
                        }


                    }
                }
            }
            else
            {
                ArdorServerCaller.Instance.C2S_CreateMonster(MonsterID, Pos, GroupID, DungeonMgr.GenMonsterFloor, userID);
            }
        }

        /// <summary>
        /// Spawns a SkillTurret locally in a single-player game, and also in town (ModeID InTown)
        /// even when the game counts as multi. Otherwise the server is asked with the current
        /// floor. The turret is on team Blue, not persistent, carries the creator, skill and slot,
        /// and SetCri applies the critical flag.
        /// </summary>
        public static void CreateTurret(Vector3 GenPos, uint CreatorUID, int skillID, int SlotNo, bool bCri)
        {
            ActorStat aStat = new ActorStat();
            aStat.m_ATK = 100;
            aStat.m_HP = 10000;
            aStat.m_DEF = 100;
            if (!isMultiGame || ModeID == ClientMode.InTown)
            {
                AssetBundle targetCharBundle = null;

                GameObject obj = null;

                if (!BundleDownLoader.isUseBundle)
                {
                    obj = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/Others/SkillTurret.prefab", typeof(GameObject)) as GameObject;
                }
                else
                {
                    targetCharBundle = BundleDownLoader.GetBundleFromFile("Prefab_Others.assetBundle");
                    obj = targetCharBundle.Load("SkillTurret", typeof(GameObject)) as GameObject;
                }
               
                if (obj != null)
                {
                    GameObject servGo = (GameObject)GameObject.Instantiate(obj, GenPos, Quaternion.identity);

                    if (servGo != null)
                    {
                        ADObject adoobj = servGo.GetComponent<ADObject>();
                        if (adoobj != null)
                        {
                            adoobj.InitADObject(MyPlaerID, GenADOID(), false);
                            adoobj.Register();
                        }

                        Turret actor = servGo.GetComponent<Turret>();
                        if (actor != null)
                        {
                            actor.InitActor(aStat, 0, DungeonMgr.GenMonsterFloor, 0, ZenriMexObjectType.Turret, eTeamID.Blue, CreatorUID, skillID, SlotNo);
                            actor.SetCri(bCri);
                        }


                    }
                }
            }
            else
            {
                ArdorServerCaller.Instance.C2S_CreateTurret(GenPos, CreatorUID, skillID, SlotNo, DungeonMgr.GenMonsterFloor);
            }
        }

        /// <summary>
        /// Draws random ids until it finds one not in uidList, and records it before returning.
        /// Unity's integer Random.Range excludes its maximum, so ids run from 1 to 39999 and 0 is
        /// never produced.
        /// </summary>
        public static uint GenADOID()
        {
            while (true)
            {
                uint Gen = (uint)UnityEngine.Random.Range(1, 40000);

                if (uidList.Contains(Gen))
                {
                    continue;
                }
                else
                {
                    uidList.Add(Gen);
                    return Gen;
                }
            }
        }

        public static void ResetLastRecvPckTikc()
        {
            m_Instance.m_ClientCore.ResetLastRecvPckTikc();
        }

        /// <summary>
        /// A local game tells DungeonMgr directly. A multi game reports the result and the current
        /// floor to the server.
        /// </summary>
        public static void MonsterGenComplete(bool bComplete)
        {
            if (isMultiGame)
            {
                ArdorServerCaller.Instance.C2S_MonsterGenComplete(bComplete, DungeonMgr.GenMonsterFloor);
            }
            else
            {
                DungeonMgr.MonsterGenComplete(bComplete);
            }
        }

        /// <summary>
        /// Unlike the Buffer overload, this has no null check and needs an ArdorServer to exist.
        /// </summary>
        public static void DoExecer(BinaryReader br)
        {
            m_Instance.m_AdorServer.DoExecer(br);            
        }

        /// <summary>
        /// Returns 1 for any open type not listed, such as PVP, WAVE, BossGame or None.
        /// ScenarioGame reads ActLockupProto by ID and difficulty, Week and GuerillaMulti read
        /// MultiDGGenProto by ID, PVE ignores ID and uses the current ActNo, and the tutorial is
        /// fixed at 200.
        /// </summary>
        public static int GetMobStrongPoint(eGameOpenType openType, short ID, eGameDifficultyType diffType)
        {
            int mobStrongPoint = 1;

            switch (openType)
            {
                case eGameOpenType.ScenarioGame:
                    mobStrongPoint = ProtoData.ActLockupProto.GetMobStrongPoint(ID, diffType);
                    break;
                case eGameOpenType.Week:
                case eGameOpenType.GuerillaMulti:
                    mobStrongPoint = ProtoData.MultiDGGenProto.GetMobStrongPoint(ID);
                    break;
                case eGameOpenType.PVE:
                    mobStrongPoint = ProtoData.PveGenProto.GetPveProtoInfo(ActNo).m_MobStrongPoint;
                    break;
                case eGameOpenType.TutorialGame:
                    mobStrongPoint = 200;
                    break;
            }

            return mobStrongPoint;
        }

        /// <summary>
        /// Scales HP, ATK and DEF to base + ceil(base × point / 10), using the current game's
        /// point. Example: with the default point 1, HP 1000 becomes 1000 + 100 = 1100. The
        /// tutorial's 200 turns HP 100 into 100 + 2000 = 2100. Luck is always set to 47.
        /// </summary>
        public static void CalcMobStrongStat(ref ActorStat aStat, ProtoData.MonsterProtoInfo Info)
        {
            int mobStrongPoint = GetMobStrongPoint(gameOpenType, ActNo, gameDiffType);

            aStat.m_HP = Info.m_MonHP + (int)Math.Ceiling((double)(Info.m_MonHP) * (double)(mobStrongPoint) / 10.0f);
            aStat.m_ATK = (int)(Info.m_MonATK + Math.Ceiling((double)(Info.m_MonATK) * (double)(mobStrongPoint) / 10.0f));
            aStat.m_DEF = (int)(Info.m_MonDEF + Math.Ceiling((double)(Info.m_MonDEF) * (double)(mobStrongPoint) / 10.0f));
            aStat.m_Luc = 47;
        }

        /// <summary>
        /// A multi game sends only the position to the server. A local game passes anObjID to
        /// DungeonMgr. PreCreateMonster registers trigger monsters with DungeonMgr under such ids.
        /// </summary>
        public static void ActiveTriggerMonster(Vector3 pos, uint anObjID)
        {
            if (isMultiGame)
            {
                ArdorServerCaller.Instance.C2S_ActiveTriggerMonster(pos);
            }
            else
            {
                DungeonMgr.ActiveTriggerMonster(anObjID);
            }
        }

        /// <summary>
        /// Reserves an id before anything else, so a multi game still gets an id back although
        /// nothing is created here. Locally it chooses the monster id the way Create does when
        /// connected, instantiates, scales stats, and registers the object with
        /// DungeonMgr.AddTriggerMonster under that id. Unlike Create, it does not use PrefabPool or
        /// fall back to monster id 1. monsterID starts at 1, so a BossGame with no table entry uses
        /// 1.
        /// </summary>
        public static uint PreCreateMonster(ZenriMexObjectType Type, bool p, Vector3 Pos, ushort GroupID, int NoneConnectPrefabID, eTeamID TeamID)
        {
            ActorStat aStat = new ActorStat();
            aStat.m_ATK = 100;
            aStat.m_HP = 10000;
            aStat.m_DEF = 100;
            int monsterID = 1;
            byte pvePoint = 0;
            uint adoID = GenADOID();

            if (!isMultiGame)
            {
                switch (gameOpenType)
                {
                    case eGameOpenType.PVE:
                        monsterID = ProtoData.PveGenProto.GetMonsterID(Type, ActNo, out pvePoint, DungeonMgr.IsPveBossMap());
                        break;
                    case eGameOpenType.Week:
                        monsterID = ProtoData.MultiDGGenProto.GetMonsterID(Type, ActNo, DungeonMgr.GenMonsterFloor, MobGenRandom);
                        break;
                    case eGameOpenType.BossGame:
                        ProtoData.BossBTLInfo bInfo = ProtoData.BossBTLProto.GetBossBTLInfo(ActNo, gameDiffType);
                        if (bInfo != null)
                            monsterID = bInfo.m_Monster1No;
                        break;
                    case eGameOpenType.TutorialGame:
                        monsterID = DungeonMgr.GetTutoMonsterID(Type);
                        break;
                    default:
                        monsterID = ProtoData.MosterGenProto.GetMonsterID(GameDungeonType.Forest, Type, ActNo, gameDiffType, DungeonMgr.GenMonsterFloor, MobGenRandom);
                        break;
                }

                AssetBundle mobBundle = null;
                GameObject obj = null;

                ProtoData.MonsterProtoInfo mInfo = ProtoData.MonsterProto.GetMosterInfo(monsterID);

                if (mInfo != null)
                {
                    m_StrBuilder.Length = 0;
                    if (!BundleDownLoader.isUseBundle)
                    {
                        m_StrBuilder.Length = 0;
                        m_StrBuilder.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/Actor/Monster/{0}.prefab", mInfo.m_MonFile1);

                        obj = cPersistData.Instance.WrapperLoadAssetAtPath(m_StrBuilder.ToString(), typeof(GameObject)) as GameObject;
                    }
                    else
                    {
                        mobBundle = BundleDownLoader.GetBundleFromFile("Actor_Monster.assetBundle");
                        obj = mobBundle.Load(mInfo.m_MonFile1, typeof(GameObject)) as GameObject;
                    }
                }

                if (obj != null)
                {
                    GameObject servGo = (GameObject)GameObject.Instantiate(obj, Pos, new Quaternion());

                    if (servGo != null)
                    {
                        ADObject adoobj = servGo.GetComponent<ADObject>();
                        if (adoobj != null)
                        {
                            adoobj.InitADObject(MyPlaerID, adoID);
                            adoobj.Register();
                        }

                        Actor mobActor = servGo.GetComponent<Actor>();
                        if (mobActor != null)
                        {
                            // Stats are scaled only when the object has an Actor. Objects without
                            // one are still registered as trigger monsters below.
                            CalcMobStrongStat(ref aStat, mInfo);

                            mobActor.InitActor(aStat, GroupID, DungeonMgr.GenMonsterFloor, monsterID, Type, TeamID, 0);
                            NpcGroup.AddActor(GroupID, mobActor);

                            Npc mob = mobActor as Npc;

                            if (mob)
                                mob.PvePoint = pvePoint;
                        }

                        // Runs whenever instantiation succeeded, with or without an Actor. The
                        // returned id is the key passed to DungeonMgr.
                        DungeonMgr.AddTriggerMonster(adoID, servGo);
                    }
                }
            }

            return adoID;
        }
        /// <summary>
        /// Opens the gate for SendSRFC. It must be called again after every reconnect, because
        /// disconnects and failed connects clear it.
        /// </summary>
        public static void SetReadySend()
        {
            m_Instance.m_bReadySend = true;
        }
    }
}
