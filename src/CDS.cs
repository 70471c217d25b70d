/*
 * Works out which game server and content CDN the client should use, then checks that the running
 * app version is allowed before marking the check complete. Connect reads the cloud and CDN
 * addresses cached in PlayerPrefs. If none are cached, it posts to the CDS address, parses the XML
 * reply, saves both addresses and calls Connect again. With addresses cached, it fetches a JSON
 * version list from the CDN. When this build's version appears in an "android" entry, it hands the
 * port, server address and CDN paths to the network and download managers. Every error opens a
 * popup whose buttons quit the app, but an unlisted version first gets one fresh CDS lookup.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using ZenriMex;
using MiniJSON;
using System.IO;
using System;
using System.Collections.Generic;

public class CDS : MonoBehaviour
{
    /// <summary>
    /// Classifies the matched version entry by its "kind". UNKNOWN_VERSION means no entry listed
    /// this build, and it is the value that leads to the retry or quit path.
    /// </summary>
    private enum AppState
    {
        APPSTATE_UNKNOWN_VERSION,
        APPSTATE_SERVICE,
        APPSTATE_SUBMITTION,
        APPSTATE_QA,
    }

    /// <summary>
    /// Set only after a version entry matched and its port parsed; callers poll IsCDSCheckComplete
    /// to learn that the addresses are ready.
    /// </summary>
    private bool m_bCDSCheckComplete;

    private string m_CloudUrl;
    private string m_CdnUrl;
    /// <summary>
    /// Limits the version check to a single fresh CDS lookup, so a version that stays unknown ends
    /// in the error popup instead of looping.
    /// </summary>
    private bool m_bRetry = false;

    // CDS 주소 (씬에서 설정)
    public string m_CDSUrl = "http://cds.ralratia.com/mcc/mcc_check_v2.php";

    public bool IsCDSCheckComplete { get { return m_bCDSCheckComplete; } }

    /// <summary>
    /// Entry point, and also re-entered from WaitForRequest after a successful CDS reply; by then
    /// the saved addresses are non-empty, so the else branch runs.
    /// </summary>
    public void Connect()
    {
        m_CloudUrl = PlayerPrefs.GetString("cloud_url");
        m_CdnUrl = PlayerPrefs.GetString("cdn_url");

        // GetString returns an empty string for a missing key, so zero length means no addresses
        // have been saved yet.
        if (m_CloudUrl.Length == 0)
            ConnectCDS();
        else
        {
            // The server group is derived from the cached cloud address and stored as server_id
            // before the version check starts.
            int serverGroup = ZenriMexMgrComponent.instance.GetServerGroup(m_CloudUrl);
            PlayerPrefs.SetInt("server_id", serverGroup);
            ConnectVerionInfo();
        }

    }

    private void ConnectCDS()
    {
        // CDS POST
        string url = m_CDSUrl;

        Dictionary<string, string> formData = new Dictionary<string, string>();
        // The CDS receives the game id and the device's system language as form fields.
        formData.Add("searchgid", "YOUR_GAME_ID");
        formData.Add("searchlge", AndroidManager.Instance.systemLanguage);

        Post(url, formData);
    }

    private void ConnectVerionInfo()
    {
        // The version list always lives at a fixed path under the CDN base, for example the CDN
        // base followed by "/info/version.gvs".
        string appVersionCheckUrl = m_CdnUrl + "/info/version.gvs";
        GET(appVersionCheckUrl);
    }

    /// <summary>
    /// Returns the WWW while it is still in flight; the reply is handled only by WaitForRequest.
    /// </summary>
    public WWW Post(string url, Dictionary<string, string> args)
    {
        WWWForm form = new WWWForm();
        foreach (KeyValuePair<string, string> arg in args)
        {
            form.AddField(arg.Key, arg.Value);
        }

        WWW www = new WWW(url, form);

        StartCoroutine(WaitForRequest(www));
        return www;
    }

    /// <summary>
    /// Same as Post, but issues a plain GET and handles the reply in WaitForRequest2.
    /// </summary>
    public WWW GET(string url)
    {
        WWW www = new WWW(url);
        StartCoroutine(WaitForRequest2(www));
        return www;
    }

    private IEnumerator WaitForRequest(WWW www)
    {
        // Yielding the WWW waits for it to finish; the loop below only polls again in case it has
        // not.
        yield return www;

        // check for errors
        while (true)
        {
            if (www.isDone || www.error != null)
                break;
            yield return null;
        }

        if (www.error == null)
        {
            // http 통신 완료
            XmlReader reader = XmlReader.Create(new StringReader(www.text));

            // ReadToFollowing only moves forward, so the reply must list result_value, result_msg,
            // cloud_url and cdn_url in that order.
            reader.ReadToFollowing("result_value");
            int result = reader.ReadElementContentAsInt();

            reader.ReadToFollowing("result_msg");
            string msg = reader.ReadElementContentAsString();

            // do CDS
            if (result == 1)
            {
                reader.ReadToFollowing("cloud_url");
                m_CloudUrl = reader.ReadElementContentAsString();

                reader.ReadToFollowing("cdn_url");
                m_CdnUrl = reader.ReadElementContentAsString();

                PlayerPrefs.SetString("cloud_url", m_CloudUrl);
                PlayerPrefs.SetString("cdn_url", m_CdnUrl);

                // Re-entering Connect reads back the addresses just saved and starts the version
                // check with them.
                Connect();
            }
            else
            {
                // Both the close action and the single button quit the application.
                CommonPopUp.PopupSet popupSet = new CommonPopUp.PopupSet { TitleText = "Error " + result.ToString(), LeftText = "Close", CloseFunc = AppQuitOK, LeftFunc = AppQuitOK };

                // A result of -3 replaces the server's message with a localized warning text.
                if (result == -3)
                    msg = LocalizeArdor.GetUIString("CDS_WARNING", "UI_ST_LOGIN");

                UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popupSet, msg);
            }

            reader.Close();
        }
        else
        {
            CommonPopUp.PopupSet popupSet = new CommonPopUp.PopupSet { TitleText = "Error ", LeftText = "Close", CloseFunc = AppQuitOK, LeftFunc = AppQuitOK };
            UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popupSet, "Request Error - Please check the network");
        }

        // Runs on every path once the reply has been read.
        www.Dispose();
    }
    private void AppQuitOK()
    {
        Application.Quit();
    }

    /// <summary>
    /// Compares CurrentVersion.version exactly against each string in the list. For example, the
    /// list ["1.0.2","1.0.3"] with app version "1.0.3" returns true at index 1, and an empty list
    /// returns false.
    /// </summary>
    private bool CheckAppVersion(List<object> list)
    {
        string appVersion = CurrentVersion.version;
        for (int index = 0; index < list.Count; ++index)
        {
            string curVersion = list[index] as string;
            if (curVersion.Equals(appVersion))
            {
                return true;
            }
        }
        return false;
    }

    private IEnumerator WaitForRequest2(WWW www)
    {
        yield return www;

        // check for errors
        while (true)
        {
            if (www.isDone || www.error != null)
                break;
            yield return null;
        }

        if (www.error == null)
        {
            // http 통신 완료
            string os = "android";
            // The text must be a top-level JSON array of objects with os, version and kind keys; a
            // matching entry also needs redirect_url, redirect_cdn_url, cdn_suburl and port.
            object deserializeResult = Json.Deserialize(www.text) as object;
            List<object> list = deserializeResult as List<object>;
            AppState appState = AppState.APPSTATE_UNKNOWN_VERSION;
            for (int index = 0; index < list.Count; ++index)
            {
                Dictionary<string, object> dict = list[index] as Dictionary<string, object>;
                // Only entries whose os is "android" are examined; all others are skipped.
                if (dict["os"].Equals(os))
                {
                    List<object> versionList = dict["version"] as List<object>;
                    bool bCheck = CheckAppVersion(versionList);
                    if (bCheck)
                    {

                        // A kind other than these three leaves the state unknown, so the loop
                        // moves on to the next entry.
                        if (dict["kind"].Equals("service"))
                        {
                            appState = AppState.APPSTATE_SERVICE;
                        }
                        else if (dict["kind"].Equals("submission"))
                        {
                            appState = AppState.APPSTATE_SUBMITTION;
                        }
                        else if (dict["kind"].Equals("qa"))
                        {
                            appState = AppState.APPSTATE_QA;
                        }
                    }

                    if (appState != AppState.APPSTATE_UNKNOWN_VERSION)
                    {
                        // url & cdn_url column value added in version.gvs
                        if (appState != AppState.APPSTATE_SERVICE)
                        {
                            string redirect_url = dict["redirect_url"] as string;
                            string redirect_cdn_url = dict["redirect_cdn_url"] as string;
                            if (redirect_url.Length > 0)
                            {
                                m_CloudUrl = redirect_url;
                            }
                            if (redirect_cdn_url.Length > 0)
                            {
                                m_CdnUrl = redirect_cdn_url;
                            }
                        }
                        string cdn_suburl = dict["cdn_suburl"] as string;

                        int serverPort = 0;
                        string serverPortStr = dict["port"] as string;
                        // The port arrives as a string, for example "9000" becomes 9000. If it
                        // fails to parse, a popup appears and the complete flag stays false.
                        if (int.TryParse(serverPortStr, out serverPort))
                        {
                            ZenriMexMgrComponent.instance.m_ServerPort = serverPort;
                            // The same cloud address is used for both the inner and the outer
                            // server IP.
                            ZenriMexMgrComponent.instance.m_ServerIP = m_CloudUrl;
                            ZenriMexMgrComponent.instance.m_OuterServerIP = m_CloudUrl;

                            DownloadManager.SetManualUrl(m_CdnUrl);
                            DownloadManager.SetSubUrl(cdn_suburl);

                            m_bCDSCheckComplete = true;
                        }
                        else
                        {
                            CommonPopUp.PopupSet popupSet = new CommonPopUp.PopupSet { TitleText = "Error ", LeftText = "Close", CloseFunc = AppQuitOK, LeftFunc = AppQuitOK };
                            UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popupSet, "port parse error");
                        }

                        // Stops at the first matching entry, even when its port failed to parse.
                        break;
                    }
                }
            }
            if (appState == AppState.APPSTATE_UNKNOWN_VERSION)
            {
                if (m_bRetry == false)
                {
                    // The new lookup's success path calls Connect again, which repeats the version
                    // check with freshly fetched addresses.
                    ConnectCDS();
                    m_bRetry = true;
                }
                else
                {
                    CommonPopUp.PopupSet popupSet = new CommonPopUp.PopupSet { TitleText = "Error", LeftText = "Close", CloseFunc = AppQuitOK, LeftFunc = AppQuitOK };
                    UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popupSet, "Please check the App Version");
                }
            }
        }
        else
        {
            CommonPopUp.PopupSet popupSet = new CommonPopUp.PopupSet { TitleText = "Error", LeftText = "Close", CloseFunc = AppQuitOK, LeftFunc = AppQuitOK };
            UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popupSet, "Network Error - Please check the network");
        }

        www.Dispose();
    }
}
