/*
 * Tracks outgoing server requests by method name and routes each incoming server packet to the
 * callbacks waiting on them. A caller uses Request, or RequestOneToOne, to register a RequestInfo
 * keyed by the method name and make it lastRequest. Wait or OnReceived then starts a coroutine
 * that connects if needed, invokes the cached reflected server method, and polls until a receiver
 * returns Stop, the connection drops or 30 seconds pass. Receive reads each packet ID, parses the
 * error or payload, offers it to every request that has a receiver, and removes the requests that
 * stopped. NHC2SMethod resolves a server-caller method by reflection and collects its accepted
 * response IDs from attributes.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using ZenriMex;
using UnityEngine;
using Object = System.Object;

public class NHNet : NHMonoSingleton<NHNet> {
    /// <summary>
    /// Sentinel meaning no error is recorded. lastErrorCode starts at it and is reset to it when an
    /// error packet parses to null.
    /// </summary>
    public const short NONE_ERROR_CODE = Int16.MinValue;

    /// <summary>
    /// Set by OnDisconnected and cleared by OnConnected. RequestAndWait's poll loop exits on the
    /// first frame it sees this true.
    /// </summary>
    private static bool disconnnected = false;
    /// <summary>
    /// Snapshot taken at disconnect time: the highest reconnectProcess among the registered
    /// requests.
    /// </summary>
    private static eReconnectProcess reconnectProcess;

    /// <summary>
    /// Called at the end of Receive for every packet, after the request receivers, with the packet
    /// ID and the parsed parameters. The parameters are null when nothing was parsed.
    /// </summary>
    public static Action<S2CMethodPacketID, Object> onReceived;

    /// <summary>
    /// Read only when a request that has a receiver starts waiting. StopActivity is called at the
    /// end of every wait regardless.
    /// </summary>
    public static bool showIndicator = true;
    
    /// <summary>
    /// This field and the two below change only when an error-code packet arrives.
    /// </summary>
    public static short lastErrorCode = NONE_ERROR_CODE;
    public static ErrorCode lastErrorCodeType = ErrorCode.Undefined;
    public static UInt16 lastErrorC2SPacketID = 0;

    /// <summary>
    /// Holds its initial value until the first packet; after that it is overwritten by every packet
    /// ID that Receive reads.
    /// </summary>
    public static S2CMethodPacketID lastReceivedID = (S2CMethodPacketID)0xFFFF;

    //========================================================================
    Dictionary<string, RequestInfo> requestMap = new Dictionary<string, RequestInfo>();

    /// <summary>
    /// Per-method request state: the cached server method and its arguments, the receiver that
    /// judges incoming packets, the wait coroutine, and an optional result callback with its
    /// argument array.
    /// </summary>
    [Serializable]
    internal class RequestInfo {
        private const float ACTIVITYINDICATOR_ENABLE_WAITTIME = 2f;    // 2초후 활동 보시여 부여

        public const float WAIT_TIME_OUT = 30f;    // 타임아웃은 30초로 규정함
        /// <summary>
        /// Reset to false at the start of each Receive and set true when the receiver returns Stop,
        /// so restarted passes over the map do not call that receiver twice for one packet.
        /// </summary>
        public bool receiverCalled;

        /// <summary>
        /// Returns Continue to keep waiting or Stop to end the wait. When null, RequestAndWait
        /// skips the poll loop and Receive skips this entry.
        /// </summary>
        public Func<S2CMethodPacketID, Object, eWait> receiver;
        /// <summary>
        /// ClearAllStoppedRequests removes entries whose value is Stop. RequestAndWait sets Stop
        /// when it finishes.
        /// </summary>
        public eWait receiveResult;

        NHC2SMethod c2sMethod;
        Object[] c2sMethodParams;

        // 상기 Wait 류 함수가 아닌 외부에서 c2s함수를 실행하여 결과를 응답 명세함수로 넘겨 호출하기를 원하는 경우 필요한 처리
        public Coroutine crRequest;         // 명세에 정의된 c2s 요청 Coroutine
        public Delegate delegateOnResult;   // 명세에 정의된 응답 명세함수가 살아 있는 경우 그 함수의 포인터
        /// <summary>
        /// RequestOneToOne makes this a two-element array: slot 0 gets the parsed payload and slot
        /// 1 the ErrorCode, which starts at None.
        /// </summary>
        public Object[] onResultParameter;  // 명세에 정의된 응딥 명세함수를 호출할 때 사용될 인자


        /// <summary>
        /// receiveResult starts at Continue, so a fresh entry survives ClearAllStoppedRequests
        /// until it stops.
        /// </summary>
        public RequestInfo(string methodName, Object[] parameters) {
            receiver = null;
            receiveResult = eWait.Continue;

            c2sMethod = NHCacheObject<string, NHC2SMethod>.GetFromCache(methodName);

            c2sMethodParams = parameters;

            crRequest = null;
        }

        /// <summary>
        /// Yields the empty string when no cached method was found. The cleanup methods use this
        /// value as the map key.
        /// </summary>
        public string currentRequestName {
            get {
                return (c2sMethod == null ? String.Empty : c2sMethod.methodInfo.Name);
            }
        }

        public Object[] currentRequestParams {
            get {
                return c2sMethodParams;
            }
        }

        /// <summary>
        /// True while the wait coroutine runs; StartWait refuses to start a second one.
        /// </summary>
        public bool isWaiting {
            get {
                return (crRequest != null);
            }
        }

        public S2CMethodPacketID[] SRFCIDs {
            get {
                return c2sMethod.SRFCIDs;
            }
        }

        public S2CMethodPacketID firstSRFCID {
            get {
                return c2sMethod.SRFCIDs[0];
            }
        }

        /// <summary>
        /// Reports Maintain once the shared cached method has been invoked (isInvoke). Before that
        /// it reports the value taken from the method's attributes.
        /// </summary>
        public eReconnectProcess reconnectProcess {
            get {
                return (c2sMethod.isInvoke ? eReconnectProcess.Maintain : c2sMethod.reconnectProcess);
            }
        }

        //----------------------------------------------------------------------
        public Coroutine StartWait(MonoBehaviour mono, Func<S2CMethodPacketID, Object, eWait> receiver) {
            // 기존 요청이 아직도 결과를 받지 않았다면
            if (crRequest != null) {
                // Returns null instead of starting a second wait. A caller that yields null just
                // resumes on the next frame.
                return null;
            }

            // Receiver and result are set before StartCoroutine, because the coroutine runs
            // synchronously up to its first yield and may invoke the server method during that
            // call.
            this.receiver = receiver;
            receiveResult = eWait.Continue;
            crRequest = mono.StartCoroutine(RequestAndWait());

            return crRequest;
        }

        public Object Invoke() {
            // Calls the reflected server method with the stored arguments. This also sets isInvoke
            // on the shared cached method.
            return c2sMethod.Invoke(c2sMethodParams);
        }

        /// <summary>
        /// Steps: ensure a connection, optionally show the indicator, invoke the server method,
        /// poll for a Stop result, disconnect or timeout, reset the state, then call the result
        /// callback.
        /// </summary>
        IEnumerator RequestAndWait() {
            // 재연결 기능을 일단 꼴 보기 싫어 땜빵으로 막음 느아아앜
            if (!ZenriMexMgr.isConnected) {
                // Clears the server's reconnect flag before starting the connection attempt.
                ArdorServer.m_CanReconnectTry = false;
                ZenriMexMgrComponent.instance.ConnectTry();
                // Runs once per frame. On NotConnected or End it shows a modal confirm popup whose
                // reply retries the connection, and the loop continues afterwards.
                while (true) {
                    yield return null;

                    switch (ZenriMexMgr.clientConState) {
                        case ConState.NotConnected:
                        case ConState.End:
                            NHLevelTransaction.FadeIn(null);
                            yield return NHGUIPopup<NHPopup_Confirm>.ShowModal(delegate(PopupReply param) {
                                ZenriMexMgrComponent.instance.ConnectTry();
                            }, new object[] {TextLoader.Get(eStrLogin.CONNECT_FAILED), TextLoader.Get(eStrLogin.ERROR_MSG_TITLE)});
                            break;
                    }

                    // Leaves the loop only when connected and no C2S_ReConnect request is still
                    // registered.
                    if (ZenriMexMgr.isConnected && NHMonoSingleton<NHNet>.Instance.FindRequest("C2S_ReConnect") == null) {
                        break;
                    }
                }
            }

            // Without a connection the request is abandoned: the state is reset and the server
            // method is never invoked.
            if (!ZenriMexMgr.isConnected) {
                receiver = null;
                receiveResult = eWait.Stop;
                crRequest = null;
                yield break;
            }

            if (receiver != null) {
                receiveResult = eWait.Continue;

                // 인디케이터 활성화 시킴
                if (showIndicator) {
                    NHActivityIndicator.Instance.StartActivity(ACTIVITYINDICATOR_ENABLE_WAITTIME);
                }
            }

            // If the server method returns an IEnumerator, it runs as a coroutine on the NHNet
            // singleton and is awaited before polling. The timeout clock therefore starts only
            // after it finishes.
            Object retValue = Invoke();
            if (retValue is IEnumerator) {
                yield return NHNet.Instance.StartCoroutine(retValue as IEnumerator);
            }

            bool waitTimeOut = false;
            if (receiver != null) {
                // realtimeSinceStartup ignores timeScale. Example: a wait starting at 100.0 times
                // out on the first frame at or after 130.0.
                float startTime = Time.realtimeSinceStartup;
                while (receiver != null && receiveResult == eWait.Continue) {
                    // 연결이 끊어졌으면
                    if (disconnnected || !ZenriMexMgr.isConnected) {
                        break;
                    }

                    if (Time.realtimeSinceStartup - startTime >= WAIT_TIME_OUT) {
                        waitTimeOut = true;
                        break;
                    }

                    yield return null;
                }
            }

            // 인디케이터 비활성화 시킴
            NHActivityIndicator.Instance.StopActivity();

            // The popup is awaited before the state reset and the result callback.
            if (waitTimeOut) {
                yield return NHGUIPopup<NHPopup_SimpleMessage>.ShowModal("Server is not response!\r\nTry again!");
            }

            // A wait that ended without Stop (disconnect or timeout) marks slot 1 as Undefined. A
            // timed-out RequestOneToOne therefore calls onResult(null, Undefined).
            if (receiver != null && receiveResult == eWait.Continue && onResultParameter != null && onResultParameter.Length > 1 && onResultParameter[1] is ErrorCode) {
                onResultParameter[1] = ErrorCode.Undefined;
            }

            // Reset happens before the callback, so the callback can start a new wait on this
            // request. Stop also lets ClearAllStoppedRequests remove the entry.
            receiver = null;
            receiveResult = eWait.Stop;
            crRequest = null;

            // Exceptions from the result callback are caught and logged, so a failing handler cannot stop
            // the coroutine after the state has been reset.
            if (delegateOnResult != null) {
                try {
                    delegateOnResult.DynamicInvoke(onResultParameter);
                }
                catch (Exception e) {
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>
        /// Receive calls this only when receiver is non-null and stores the verdict in
        /// receiveResult.
        /// </summary>
        public eWait InvokeReceiver(S2CMethodPacketID SRFCID, Object parameters) {
            receiveResult = receiver(SRFCID, parameters);
            return receiveResult;
        }
    }

    /// <summary>
    /// Returns null for a name that has no registered request.
    /// </summary>
    internal RequestInfo FindRequest(string methodName) {
        return (!requestMap.ContainsKey(methodName) ? null : requestMap[methodName]);
    }

    /// <summary>
    /// Set by DoRequest. Wait and SendLastRequest act on it, and it is cleared when its entry is
    /// removed from the map.
    /// </summary>
    RequestInfo lastRequest;

    public bool isWaiting {
        get {
            return (lastRequest != null ? lastRequest.isWaiting : false);
        }
    }

    /// <summary>
    /// RequestOneToOne hands this coroutine to callers so they can yield on the whole request.
    /// </summary>
    public Coroutine YieldObject {
        get {
            return (lastRequest != null ? lastRequest.crRequest : null);
        }
    }

    /// <summary>
    /// Returns the snapshot from the last OnDisconnected, not a value computed now.
    /// </summary>
    public static eReconnectProcess getReconnectPrecess {
        get {
            return reconnectProcess;
        }
    }

    /// <summary>
    /// The flag ends every active poll loop on its next frame. The reconnect mode is computed from
    /// the requests registered at this moment.
    /// </summary>
    public static void OnDisconnected() {
        disconnnected = true;
        NHActivityIndicator.Instance.StopActivity();

        reconnectProcess = NHMonoSingleton<NHNet>.Instance.GetReconnectProcess();
    }

    public static void OnConnected() {
        disconnnected = false;
    }

    //========================================================================
    public static int totalRequestCount {
        get {
            return NHMonoSingleton<NHNet>.Instance.requestMap.Count;
        }
    }

    /// <summary>
    /// When isInitialized is already set, a second NHNet destroys its own GameObject and the
    /// existing singleton stays.
    /// </summary>
    protected new void Awake() {
        if (isInitialized) {
            DestroyObject(this.gameObject);
            return;
        }

        base.Awake();
    }

    /// <summary>
    /// Throws if NHNet is not initialized, ArdorServerCaller is missing or the name has no cached
    /// method. Returns the singleton, so calls chain as Request(...).Wait(...).
    /// </summary>
    public static NHNet Request(string methodName, params Object[] parameters) {
        if (!isInitialized)
            throw new Exception("NHNet is not ready!");

        if (ArdorServerCaller.Instance == null)
            throw new Exception("ArdorServerCaller is not ready!");

        if (NHCacheObject<string, NHC2SMethod>.GetFromCache(methodName) == null)
            throw new Exception(NHCommonUtils.Fmt("Wrong message name! ['{0}']", methodName));

        return NHMonoSingleton<NHNet>.Instance.DoRequest(methodName, parameters);
    }

    /// <summary>
    /// Same as Wait.
    /// </summary>
    public Coroutine OnReceived(Func<S2CMethodPacketID, Object, eWait> receiver) {
        return Wait(receiver);
    }

    /// <summary>
    /// Removes one entry and drops lastRequest when it names the same method.
    /// </summary>
    private void ClearRequest(string methodName) {
        if (!requestMap.ContainsKey(methodName))
            return;

        requestMap.Remove(methodName);
        if (lastRequest != null && String.Equals(lastRequest.currentRequestName, methodName)) {
            lastRequest = null;
        }
    }

    private void ClearAllStoppedRequests() {
        // Keys are collected first because removing from a Dictionary during foreach throws
        // InvalidOperationException.
        List<string> itemsToRemove = new List<string>();
        foreach (RequestInfo ri in requestMap.Values) {
            if (ri.receiveResult == eWait.Stop) {
                if (lastRequest != null && lastRequest == ri) {
                    lastRequest = null;
                }
                itemsToRemove.Add(ri.currentRequestName);
            }
        }

        int count = itemsToRemove.Count;
        for (int i = 0; i < count; i++) {
            requestMap.Remove(itemsToRemove[i]);
        }
        itemsToRemove.Clear();
    }

    /// <summary>
    /// Throws when no Request came first. Returns null when the last request is already waiting.
    /// </summary>
    public Coroutine Wait(Func<S2CMethodPacketID, Object, eWait> receiver) {
        if (lastRequest == null) {
            throw new Exception("No request available!");
        }
        return lastRequest.StartWait(this, receiver);
    }

    /// <summary>
    /// Invokes directly with no coroutine, receiver or timeout, and returns the raw return value.
    /// </summary>
    public object SendLastRequest() {
        if (lastRequest == null) {
            throw new Exception("No request available!");
        }
        return lastRequest.Invoke();
    }

    /// <summary>
    /// Bypasses requestMap entirely. Returns null for an unknown name, and a started Coroutine when
    /// the method returns an IEnumerator.
    /// </summary>
    public object SendRequest(string methodName, params object[] parameters) {
        NHC2SMethod c2sMethod = NHCacheObject<string, NHC2SMethod>.GetFromCache(methodName);
        if (c2sMethod == null) {
            return null;
        }

        Object retValue = c2sMethod.Invoke(parameters);
        if (retValue is IEnumerator) {
            return base.StartCoroutine(retValue as IEnumerator);
        }
        return retValue;
    }

    private NHNet DoRequest(string methodName, params object[] parameters) {
        // An existing entry is reused and the new parameters are ignored. Example: Request("X", 1)
        // then Request("X", 2) before X is removed still sends 1.
        if (requestMap.ContainsKey(methodName)) {
            lastRequest = requestMap[methodName];
            return this;
        }

        lastRequest = new RequestInfo(methodName, parameters);
        requestMap[methodName] = lastRequest;

        return this;
    }

    /// <summary>
    /// Takes the largest value by the enum's underlying order, starting from Maintain, so an empty
    /// map yields Maintain.
    /// </summary>
    private eReconnectProcess GetReconnectProcess() {
        eReconnectProcess retValue = eReconnectProcess.Maintain;

        foreach (RequestInfo ri in requestMap.Values) {
            if (ri.reconnectProcess > retValue) {
                retValue = ri.reconnectProcess;
            }
        }

        return retValue;
    }

    public static void Receive(BinaryReader reader) {
        if (!isInitialized) {
            return;
        }

        // The using block holds an NHPushValue built from the stream's starting position and a
        // lambda that writes a position back to the stream.
        using (NHPushValue<long> useless = new NHPushValue<long>(
               reader.BaseStream.Position, value => {
                   reader.BaseStream.Position = value;
               })) {
            // The first UInt16 of every packet is its response ID.
            S2CMethodPacketID SRFCID = (S2CMethodPacketID)(UInt16)Packet.Read(reader, typeof(UInt16));

            lastReceivedID = SRFCID;

            // 가법도록 에러 코드를 추출해 준다
            // 에러 코드는 항상 파싱을 해 놓자
            object errorCode = null;
            // Error packets are parsed even with no registered requests, so the lastError fields
            // stay current.
            if (SRFCID == S2CMethodPacketID._S2C_ErrCode) {
                // ErrorCode를 추출해 낸다
                errorCode = NHAsyncServerCaller.ParsingParameters(SRFCID, reader);

                if (errorCode != null) {
                    var ercd = errorCode as NHAsyncServerCaller.Params_S2C_ErrCode;

                    lastErrorCode = ercd.ErrCode;
                    lastErrorC2SPacketID = ercd.C2SPacketID;

                    lastErrorCodeType = (ErrorCode)ercd.ErrCode;
                } else {
                    // A null parse resets the code to the sentinel and the type to None.
                    lastErrorCode = NHNet.NONE_ERROR_CODE;
                    lastErrorC2SPacketID = 0;

                    lastErrorCodeType = ErrorCode.None;
                }
            }

            // Payloads are parsed only while a request exists; otherwise onReceived gets null for
            // packets that carry no error.
            if (NHMonoSingleton<NHNet>.Instance.requestMap.Count > 0) {
                // 에러코드 체킹이 아닌 경우에만
                // 요청해 놓은 함수들의 응답이 필요한 경우로 판단하여 파라메터 파싱을 수행하게 된다
                // 응답을 받기 위해서 대기중인 쓰레드가 있을 때만 일로 빠진다
                if (SRFCID != S2CMethodPacketID._S2C_ErrCode && errorCode == null) {
                    errorCode = NHAsyncServerCaller.ParsingParameters(SRFCID, reader);
                }

                // 이전에 이미 받은 경우를 방지하기 위해
                foreach (RequestInfo requestInfo in NHMonoSingleton<NHNet>.Instance.requestMap.Values) {
                    requestInfo.receiverCalled = false;
                }

                // Receivers may register requests while they run, and changing the map inside
                // foreach would throw. After a Stop that changed the count, the pass restarts, and
                // receiverCalled skips receivers that already stopped. Example: A stops and adds C
                // (count 2 to 3); the restart skips A and calls B and C.
                bool breakAll = false;
                int preItemCount = NHMonoSingleton<NHNet>.Instance.requestMap.Count;
                bool retry = true;
                while (retry) {
                    retry = false;
                    foreach (RequestInfo requestInfo in NHMonoSingleton<NHNet>.Instance.requestMap.Values) {
                        if (requestInfo.receiver != null && !requestInfo.receiverCalled) {
                            if (requestInfo.InvokeReceiver(SRFCID, errorCode) == eWait.Stop) {
                                requestInfo.receiverCalled = true;
                                breakAll = true;
                                if (preItemCount != NHMonoSingleton<NHNet>.Instance.requestMap.Count) {
                                    preItemCount = NHMonoSingleton<NHNet>.Instance.requestMap.Count;
                                    retry = true;
                                    break;
                                }
                            }
                        }
                    }
                }

                // Entries are removed only when some receiver returned Stop.
                if (breakAll) {
                    NHMonoSingleton<NHNet>.Instance.ClearAllStoppedRequests();
                }
            }

            if (onReceived != null) {
                onReceived(SRFCID, errorCode);
            }
        }
    }

    /// <summary>
    /// True when the packet ID is among the response IDs cached for the method.
    /// </summary>
    public static bool PacketIDFilter(string methodName, S2CMethodPacketID rcvSRFCID) {
        NHC2SMethod cacheObj = NHCacheObject<string, NHC2SMethod>.GetFromCache(methodName);
        for(int i = 0, cnt = cacheObj.SRFCIDs.Length; i < cnt; i++) {
            if (cacheObj.SRFCIDs[i] == rcvSRFCID)
                return true;
        }

        return false;
    }

    public static bool IsErrorPacketID(S2CMethodPacketID rcvSRFCID) {
        return (rcvSRFCID == S2CMethodPacketID._S2C_ErrCode);
    }

    //========================================================================
    private static NHNet PreRequestOneToOne(S2CMethodPacketID rcvSRFCID, string methodName, Object[] args) {
        // OnReceived starts the wait coroutine right away, so the server call is made here, before
        // the caller has supplied onResult.
        NHNet net = NHNet.Request(methodName, args);
        RequestInfo currentRequest = net.FindRequest(methodName);
        if (currentRequest == null) {
            throw new Exception(NHCommonUtils.Fmt("RequestInfo[{0}] not found!!!", methodName));
        }

        // 입력받을 응답 명세함수의 파라메터는 (retValue, errCode) 두개다
        currentRequest.onResultParameter = new object[] { null, ErrorCode.None /* 에러가 없다 */ };

        // 이 응답에 대한 에러코드를 처리할 명세함수 삽입
        net.OnReceived(delegate(S2CMethodPacketID SRFCID, Object parameters) {
            // 요청한 함수의 결과인 경우에는
            if (SRFCID == rcvSRFCID) {
                // 함수의 결과는 설정함
                currentRequest.onResultParameter[0] = parameters;

                // 함수의 결과는 설정되었으므로 대기분기 중단시킴
                return eWait.Stop;
            }

            // 에러 코드인 경우에는
            if (SRFCID == S2CMethodPacketID._S2C_ErrCode) {
                // Error packets always arrive parsed as Params_S2C_ErrCode, because Receive parses
                // them before calling receivers.
                NHAsyncServerCaller.Params_S2C_ErrCode ercd = parameters as NHAsyncServerCaller.Params_S2C_ErrCode;

                // 요청에 대한 에러코드가 설정되었으므로
                currentRequest.onResultParameter[1] = (ErrorCode)ercd.ErrCode;

                // 이것은 에러코드이므로 대기분기 중단시킴
                return eWait.Stop;
            }

            // 그 이외의 경우는 대기를 유지시킴
            return eWait.Continue;
        });

        return net;
    }

    /// <summary>
    /// Only for methods that accept exactly one response ID. That ID becomes the packet that
    /// completes the request.
    /// </summary>
    public static Func<Action<Object, ErrorCode>, Coroutine> RequestOneToOne(string methodName, params Object[] args) {
        // 요청에 대한 응답 명세함수가 하나인지 체킹 수행
        NHC2SMethod cacheObj = NHCacheObject<string, NHC2SMethod>.GetFromCache(methodName);
        if (cacheObj.SRFCIDs.Length > 1)
            throw new Exception("단일 결과를 받는 요청이 아닙니다!");

        // 요청에 대한 응답 명세를 단일 응답 명세로 기동시킴
        return (RequestOneToOne(cacheObj.SRFCIDs[0], methodName, args));
    }

    /// <summary>
    /// Returns a function that stores onResult and returns the wait coroutine. onResult is read
    /// only when RequestAndWait finishes, so the function must be called before then.
    /// </summary>
    public static Func<Action<Object, ErrorCode>, Coroutine> RequestOneToOne(S2CMethodPacketID rcvSRFCID, string methodName, params Object[] args) {
        NHNet net = PreRequestOneToOne(rcvSRFCID, methodName, args);
        RequestInfo currentRequest = net.FindRequest(methodName);
        if (currentRequest == null) {
            throw new Exception(NHCommonUtils.Fmt("RequestInfo[{0}] not found!!!", methodName));
        }

        return delegate(Action<Object, ErrorCode> onResult) {
            // 응답 명세에 대한 함수 포인터 입력
            currentRequest.delegateOnResult = onResult;

            // 대기 Yield 객체 반환
            return (net.YieldObject);
        };
    }

    /// <summary>
    /// Generic form. onResult is stored as a Delegate and called through DynamicInvoke, so a
    /// payload in slot 0 that is not a T throws there, and the exception is logged.
    /// </summary>
    public static Func<Action<T, ErrorCode>, Coroutine> RequestOneToOne<T>(string methodName, params Object[] args) {
        // 요청에 대한 응답 명세함수가 하나인지 체킹 수행
        NHC2SMethod cacheObj = NHCacheObject<string, NHC2SMethod>.GetFromCache(methodName);
        if (cacheObj.SRFCIDs.Length > 1)
            throw new Exception("단일 결과를 받는 요청이 아닙니다!");

        // 요청에 대한 응답 명세를 단일 응답 명세로 기동시킴
        return (RequestOneToOne<T>(cacheObj.SRFCIDs[0], methodName, args));
    }

    public static Func<Action<T, ErrorCode>, Coroutine> RequestOneToOne<T>(S2CMethodPacketID rcvSRFCID, string methodName, params Object[] args) {
        NHNet net = PreRequestOneToOne(rcvSRFCID, methodName, args);
        RequestInfo currentRequest = net.FindRequest(methodName);
        if (currentRequest == null) {
            throw new Exception(NHCommonUtils.Fmt("RequestInfo[{0}] not found!!!", methodName));
        }

        return delegate(Action<T, ErrorCode> onResult) {
            // 응답 명세에 대한 함수 포인터 입력
            currentRequest.delegateOnResult = onResult;

            // 대기 Yield 객체 반환
            return (net.YieldObject);
        };
    }

    //========================================================================
    public enum eWait {
        /// <summary>
        /// Continue keeps a request waiting. Stop ends the wait and marks the entry for removal.
        /// </summary>
        Continue = 0,
        Stop = 1,
    }
}

//============================================================================
class NHC2SMethod : NHCacheObject<string, NHC2SMethod> {
    // 멤버 함수의 오브젝트와 그 함수의 인터페이스
    public object instance;
    /// <summary>
    /// Resolved on ArdorServerCaller's runtime type; instance is that caller object.
    /// </summary>
    public MethodInfo methodInfo;

    // 멤버 함수의 응답 함수는 여러개가 물릴 수 있다
    public S2CMethodPacketID[] SRFCIDs;

    // 재연결 처리 프로세스 방식
    public eReconnectProcess reconnectProcess;

    // 중복 호출되었는지 여부
    public bool isInvoke;

    public NHC2SMethod() {
    }

    /// <summary>
    /// isInvoke starts false and is set by the first Invoke.
    /// </summary>
    public NHC2SMethod(object instance, MethodInfo methodInfo, S2CMethodPacketID[] SRFCIDs, eReconnectProcess porcess) {
        this.instance = instance;
        this.methodInfo = methodInfo;
        this.SRFCIDs = SRFCIDs;
        this.reconnectProcess = porcess;
        this.isInvoke = false;
    }

    /// <summary>
    /// Throws if ArdorServerCaller is missing, the method is absent, or no SRFC attribute gives a
    /// response ID. GetMethod also throws AmbiguousMatchException for overloaded names.
    /// </summary>
    static NHC2SMethod CreateObjectForCaching(string methodName) {
        // 서버 콜러 오브젝트로부터 인터페이스 취득
        if (ArdorServerCaller.Instance == null)
            throw new Exception("ArdorServerCaller is not ready!");

        MethodInfo methodInfo = ArdorServerCaller.Instance.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
        if (methodInfo == null)
            throw new Exception(NHCommonUtils.Fmt("Method '{0}' not found!", methodName));

        // 재연결 처리 프로세스 방식 수집
        eReconnectProcess process = eReconnectProcess.Maintain;

        // 응답 명세함수가 될 수 있는 명세 객체 목록 추출
        // 함수명세에 상응하는 응념 명세패킷ID가 없다면 예외 처리
        List<S2CMethodPacketID> SRFCIDList = new List<S2CMethodPacketID>();
        if (methodInfo.IsDefined(typeof(SRFC), true)) {
            SRFC[] srfcs = (SRFC[])methodInfo.GetCustomAttributes(typeof(SRFC), true);
            // IDs keep attribute order with duplicates dropped: ids A, A, B give [A, B]. The
            // reconnect mode is the largest value among all the attributes.
            Array.ForEach(srfcs, delegate(SRFC sid) {
                S2CMethodPacketID packetID = (S2CMethodPacketID)sid.id;
                if (SRFCIDList.Contains(packetID))
                    return; // 중복이다

                SRFCIDList.Add(packetID);

                if (sid.reconnectProcess > process)
                    process = sid.reconnectProcess;
            });
        }

        if (SRFCIDList.Count == 0) {
            throw new Exception(NHCommonUtils.Fmt("'{0}' - Matched S2C Method Not Found!", methodName));
        }

        // 멤버 함수의 오브젝트와 그 함수의 인터페이스 할당
        // 멤버 함수의 응답 명세함수 아이디 배열 할당
        return new NHC2SMethod(ArdorServerCaller.Instance, methodInfo, SRFCIDList.ToArray(), process);
    }

    /// <summary>
    /// isInvoke is set before the call, so it stays set even when the invoked method throws;
    /// reflection wraps that exception in TargetInvocationException.
    /// </summary>
    public object Invoke(object[] parameters) {
        // 중복 호출 기록 명시
        isInvoke = true;

        // 요청한다
        return methodInfo.Invoke(instance, parameters);
    }
}
//============================================================================
public class NHBuildTester : MonoBehaviour {
    /// <summary>
    /// Inspector-only component. The two bool fields carry decorator attributes placed before and
    /// after testValue.
    /// </summary>
    [NHInspectorDecoratorAttribute(true, "Test", separatorColor = "green", separatorType = NHIDSeparatorType.ShadowLabel)]
    public bool __SEP_Begin__;

    public int testValue;

    [NHInspectorDecoratorAttribute("OnInspectorGUI", false, NHInspectorDecoratorEnableType.Both)]
    public bool __SEP_End__;
}
