/*
 * Loads localized string tables and switches the active language. GetChangeLangauge fetches each
 * per-language XML file in turn through GetXmlDocWWW. That method reuses a copy under
 * persistentDataPath when its PlayerPrefs version matches CurrentBundleVersion.StringVersion;
 * otherwise ImplXmlDocWWW downloads it from the CDN and SaveXml stores it. Documents live in
 * m_Document, and LoadLanguageXml turns one into a key-to-text dictionary cached in
 * mTotalLanguage. Get, GetUIString and GetLoadXmlData read that cache and fall back to KR.
 * ProtoUpdate then makes the language current and asks the ProtoData tables and the open UI to
 * reload.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using UnityEngine;

public static class LocalizeArdor
{
    private static XmlDocument m_xmlDoc;
    public static bool localizationHasBeenSet = false;
    /// <summary>
    /// Current language. Lookups and cache keys use its enum name, such as "US", so changing it
    /// sends later Get calls and GetXmlDoc to another set of tables.
    /// </summary>
    public static eLocalLanguage m_eNowLanguage = eLocalLanguage.KR;
    /// <summary>
    /// Font per language; SelectedFont reads the current language's entry and falls back to the KR
    /// one.
    /// </summary>
    private static Dictionary<eLocalLanguage, Font> mLocalizeFonts = new Dictionary<eLocalLanguage, Font>();
    /// <summary>
    /// Parsed string tables keyed by "xml/{language}/StringTable/{file}". For example,
    /// "xml/US/StringTable/UI_ST" maps to that table's key-to-text dictionary. SelectAndLoad clears
    /// it so tables are parsed again on next use.
    /// </summary>
    private static Dictionary<string, Dictionary<string, string>> mTotalLanguage = new Dictionary<string, Dictionary<string, string>>();
    /// <summary>
    /// XML documents by language and then file name. GetXmlDocWWW adds a null entry before loading,
    /// so a null value means the file was requested but is not loaded yet.
    /// </summary>
    private static Dictionary<eLocalLanguage, Dictionary<string, XmlDocument>> m_Document = new Dictionary<eLocalLanguage, Dictionary<string, XmlDocument>>();
    /// <summary>
    /// Shared scratch builder for cache keys and URLs. Each user clears it and reads it before
    /// calling anything that reuses it, which is why Get and GetUIString rebuild their key after
    /// LoadLanguageXml returns.
    /// </summary>
    private static StringBuilder m_txt = new StringBuilder();
    /// <summary>
    /// File names whose download or parse failed; GetChangeLangauge clears it at the start of each
    /// full download pass.
    /// </summary>
    private static List<string> m_ErrXmlList = new List<string>();

    /// <summary>
    /// Yields null when neither the current language nor KR has a font entry.
    /// </summary>
    public static Font SelectedFont
    {
        get
        {
            if (LocalizeArdor.mLocalizeFonts.Count <= 0)
                LocalizeArdor.SelectLangaugeLoad(LocalizeArdor.m_eNowLanguage.ToString());
            Font font;
            LocalizeArdor.mLocalizeFonts.TryGetValue(LocalizeArdor.m_eNowLanguage, out font);
            // Unity's overloaded == also treats a destroyed font as null, so a destroyed entry
            // falls back to KR as well.
            if ((UnityEngine.Object) font == (UnityEngine.Object) null)
                LocalizeArdor.mLocalizeFonts.TryGetValue(eLocalLanguage.KR, out font);
            return font;
        }
    }

    /// <summary>
    /// Display name for the current language; an enum value not listed in the switch yields an
    /// empty string.
    /// </summary>
    public static string nowLanguage
    {
        get
        {
            string str = string.Empty;
            switch (LocalizeArdor.m_eNowLanguage)
            {
                case eLocalLanguage.KR:
                    str = "한국어";
                    break;
                case eLocalLanguage.US:
                    str = "English";
                    break;
                case eLocalLanguage.JP:
                    str = "日本語";
                    break;
                case eLocalLanguage.CH_sim:
                    str = "간체";
                    break;
                case eLocalLanguage.TW:
                    str = "번체";
                    break;
            }
            return str;
        }
    }

    /// <summary>
    /// Setting goes through SelectAndLoad, so a null or empty value is ignored and the language
    /// stays as it was.
    /// </summary>
    public static string SelectLanguage
    {
        get
        {
            return LocalizeArdor.m_eNowLanguage.ToString();
        }
        set
        {
            LocalizeArdor.SelectAndLoad(value);
        }
    }

    /// <summary>
    /// Maps the current language's name back to the enum; a name outside the five cases yields KR.
    /// </summary>
    public static eLocalLanguage eSelectLanguage
    {
        get
        {
            eLocalLanguage eLocalLanguage = eLocalLanguage.KR;
            string index = LocalizeArdor.SelectLanguage;
            switch (index)
            {
                case "KR":
                    eLocalLanguage = eLocalLanguage.KR;
                    break;
                case "US":
                    eLocalLanguage = eLocalLanguage.US;
                    break;
                case "JP":
                    eLocalLanguage = eLocalLanguage.JP;
                    break;
                case "CH_sim":
                    eLocalLanguage = eLocalLanguage.CH_sim;
                    break;
                case "TW":
                    eLocalLanguage = eLocalLanguage.TW;
                    break;
            }
            return eLocalLanguage;
        }
    }

    /// <summary>
    /// True when at least one file has failed since m_ErrXmlList was last cleared.
    /// GetChangeLangauge checks it to decide whether cached documents can be reused.
    /// </summary>
    public static bool isDownlaodFailed
    {
        get
        {
            return LocalizeArdor.m_ErrXmlList.Count > 0;
        }
    }

    /// <summary>
    /// Sets the current language. Tables cached in mTotalLanguage belong to the old language, so it
    /// clears them and broadcasts "OnLocalizeArdor" through NGUI's UIRoot so listeners can refresh
    /// their text.
    /// </summary>
    public static bool SelectAndLoad(string value)
    {
        if (!string.IsNullOrEmpty(value) && LocalizeArdor.SelectLangaugeLoad(value))
        {
            LocalizeArdor.mTotalLanguage.Clear();
            UIRoot.Broadcast("OnLocalizeArdor");
        }
        return false;
    }

    /// <summary>
    /// Returns a file's whole key-to-text table, or null when neither the requested table nor the
    /// KR table is cached. When loading fails only the KR key is checked, so only a KR table cached
    /// by an earlier call can come back.
    /// </summary>
    public static Dictionary<string, string> GetLoadXmlData(string language, string xmlfileName)
    {
        if (LocalizeArdor.LoadLanguageXml(language, xmlfileName))
        {
            LocalizeArdor.m_txt.Remove(0, LocalizeArdor.m_txt.Length);
            LocalizeArdor.m_txt.AppendFormat("xml/{0}/StringTable/{1}", (object)language, (object)xmlfileName);
        }
        else
        {
            LocalizeArdor.m_txt.Remove(0, LocalizeArdor.m_txt.Length);
            LocalizeArdor.m_txt.AppendFormat("xml/{0}/StringTable/{1}", (object)"KR", (object)xmlfileName);
        }
        if (!LocalizeArdor.mTotalLanguage.ContainsKey(LocalizeArdor.m_txt.ToString()))
            return (Dictionary<string, string>)null;
        return LocalizeArdor.mTotalLanguage[LocalizeArdor.m_txt.ToString()];
    }

    /// <summary>
    /// Matches the name to an enum value exactly and case-sensitively, then stores it as current;
    /// an unknown name such as "kr" or "FR" sets KR. The argument must be non-null because Equals
    /// is called on it.
    /// </summary>
    private static bool SelectLangaugeLoad(string languageKey)
    {
        eLocalLanguage eLocalLanguage = eLocalLanguage.KR;
        if (languageKey.Equals(eLocalLanguage.KR.ToString()))
            eLocalLanguage = eLocalLanguage.KR;
        if (languageKey.Equals(eLocalLanguage.US.ToString()))
            eLocalLanguage = eLocalLanguage.US;
        if (languageKey.Equals(eLocalLanguage.JP.ToString()))
            eLocalLanguage = eLocalLanguage.JP;
        if (languageKey.Equals(eLocalLanguage.CH_sim.ToString()))
            eLocalLanguage = eLocalLanguage.CH_sim;
        if (languageKey.Equals(eLocalLanguage.TW.ToString()))
            eLocalLanguage = eLocalLanguage.TW;
        LocalizeArdor.m_eNowLanguage = eLocalLanguage;
        return true;
    }

    /// <summary>
    /// Parses a string table once and caches it in mTotalLanguage under
    /// "xml/{languageKey}/StringTable/{xmlFileName}"; a repeated call with the same pair returns
    /// true at once. When the source is unavailable it returns false and caches nothing.
    /// </summary>
    public static bool LoadLanguageXml(string languageKey, string xmlFileName)
    {
        bool flag = true;
        LocalizeArdor.m_txt.Remove(0, LocalizeArdor.m_txt.Length);
        LocalizeArdor.m_txt.AppendFormat("xml/{0}/StringTable/{1}", (object)languageKey, (object)xmlFileName);
        if (LocalizeArdor.mTotalLanguage.ContainsKey(LocalizeArdor.m_txt.ToString()))
            return true;

        TextAsset textAsset = null;
        XmlDocument xmlDoc = null;

        // Names containing UI_ST_LOGIN come from bundled Resources, so login-screen text works
        // before any download. Any other name is parsed from the current language's downloaded
        // UI_ST document obtained through GetXmlDoc.
        if (!xmlFileName.Contains("UI_ST_LOGIN"))
        {
            xmlDoc = LocalizeArdor.GetXmlDoc("UI_ST");
            if (xmlDoc == null)
                return false;
            flag = true;
        }
        else
        {
            LocalizeArdor.m_txt.Remove(0, LocalizeArdor.m_txt.Length);
            LocalizeArdor.m_txt.AppendFormat("xml/{0}/StringTable/{1}", (object)languageKey, (object)xmlFileName);
            textAsset = Resources.Load(LocalizeArdor.m_txt.ToString(), typeof(TextAsset)) as TextAsset;
            if ((UnityEngine.Object)textAsset == (UnityEngine.Object)null)
                return false;
            xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(textAsset.text);
            flag = true;
        }

        // Expects a Form root with Info children and reads attributes by position: the first is
        // the key and the second the text. So <Info a="TITLE" b="Hello"/> stores TITLE → Hello
        // whatever the attributes are named.
        XmlNode xmlNode1 = xmlDoc.SelectSingleNode("Form");
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        foreach (XmlNode xmlNode2 in xmlNode1.SelectNodes("Info"))
        {
            // A duplicate key, or an Info with fewer than two attributes, throws inside the try
            // and that entry is skipped; for duplicates the first occurrence wins.
            try
            {
                dictionary.Add(xmlNode2.Attributes[0].InnerText, xmlNode2.Attributes[1].InnerText);
                continue;
            }
            catch
            {
                continue;
            }
        }
        // m_txt still holds the key built at the top, because nothing between here and there
        // writes to it.
        LocalizeArdor.mTotalLanguage.Add(LocalizeArdor.m_txt.ToString(), dictionary);
        return flag;
    }

    /// <summary>
    /// Looks up one string in the current language. A loaded table that lacks the key yields "None
    /// Text". When the current table cannot be loaded the KR table is tried, and if that is not
    /// cached either the result is an empty string.
    /// </summary>
    public static string Get(string xmlFileName, string key)
    {
        string str = string.Empty;
        if (LocalizeArdor.LoadLanguageXml(LocalizeArdor.m_eNowLanguage.ToString(), xmlFileName))
        {
            LocalizeArdor.m_txt.Remove(0, LocalizeArdor.m_txt.Length);
            LocalizeArdor.m_txt.AppendFormat("xml/{0}/StringTable/{1}", (object)LocalizeArdor.m_eNowLanguage.ToString(), (object)xmlFileName);
            if (LocalizeArdor.mTotalLanguage.ContainsKey(LocalizeArdor.m_txt.ToString()) && !LocalizeArdor.mTotalLanguage[LocalizeArdor.m_txt.ToString()].TryGetValue(key, out str))
                return "None Text";
        }
        else
        {
            LocalizeArdor.m_txt.Remove(0, LocalizeArdor.m_txt.Length);
            LocalizeArdor.m_txt.AppendFormat("xml/{0}/StringTable/{1}", (object)"KR", (object)xmlFileName);
            if (LocalizeArdor.mTotalLanguage.ContainsKey(LocalizeArdor.m_txt.ToString()) && !LocalizeArdor.mTotalLanguage[LocalizeArdor.m_txt.ToString()].TryGetValue(key, out str))
                return "None Text";
        }
        // Turns the two-character sequence backslash-n stored in the XML into a real line break,
        // so "A\nB" becomes two lines.
        if (!string.IsNullOrEmpty(str))
            str = str.Replace("\\n", "\n");
        return str;
    }

    /// <summary>
    /// Same lookup as Get, defaulting to the UI_ST table, but it leaves backslash-n sequences as
    /// they are.
    /// </summary>
    public static string GetUIString(string key, string fileName = "UI_ST")
    {
        string str = string.Empty;
        if (LocalizeArdor.LoadLanguageXml(LocalizeArdor.m_eNowLanguage.ToString(), fileName))
        {
            LocalizeArdor.m_txt.Remove(0, LocalizeArdor.m_txt.Length);
            LocalizeArdor.m_txt.AppendFormat("xml/{0}/StringTable/{1}", (object)LocalizeArdor.m_eNowLanguage.ToString(), (object)fileName);
            if (LocalizeArdor.mTotalLanguage.ContainsKey(LocalizeArdor.m_txt.ToString()) && !LocalizeArdor.mTotalLanguage[LocalizeArdor.m_txt.ToString()].TryGetValue(key, out str))
                str = "None Text";
        }
        else
        {
            LocalizeArdor.m_txt.Remove(0, LocalizeArdor.m_txt.Length);
            LocalizeArdor.m_txt.AppendFormat("xml/{0}/StringTable/{1}", (object)"KR", (object)fileName);
            if (LocalizeArdor.mTotalLanguage.ContainsKey(LocalizeArdor.m_txt.ToString()) && !LocalizeArdor.mTotalLanguage[LocalizeArdor.m_txt.ToString()].TryGetValue(key, out str))
                str = "None Text";
        }
        return str;
    }

    /// <summary>
    /// Reads only the current language's documents. The dictionary indexers throw
    /// KeyNotFoundException unless GetXmlDocWWW has already run for this language and file.
    /// </summary>
    public static XmlDocument GetXmlDoc(string xmlFileName)
    {
        return LocalizeArdor.m_Document[LocalizeArdor.m_eNowLanguage][xmlFileName];
    }

    /// <summary>
    /// Makes sure one document is in m_Document and does nothing if it is already loaded. It
    /// downloads the file when the saved version differs from CurrentBundleVersion.StringVersion,
    /// and otherwise reads the copy that SaveXml wrote. Run it as a coroutine and wait for it
    /// before calling GetXmlDoc.
    /// </summary>
    public static IEnumerator GetXmlDocWWW(eLocalLanguage eLanguage, string xmlFileName)
    {
        if (!LocalizeArdor.m_Document.ContainsKey(eLanguage))
        {
            Dictionary<string, XmlDocument> info = new Dictionary<string, XmlDocument>();
            LocalizeArdor.m_Document.Add(eLanguage, info);
        }
        // The null placeholder makes the slot exist, so ImplXmlDocWWW can assign into it and
        // GetXmlDoc finds null instead of a missing key.
        if (!LocalizeArdor.m_Document[eLanguage].ContainsKey(xmlFileName))
            LocalizeArdor.m_Document[eLanguage].Add(xmlFileName, (XmlDocument)null);
        if (LocalizeArdor.m_Document[eLanguage][xmlFileName] != null)
        {
            yield break;
        }
        else
        {
            // The version key is the language name plus the file name, such as "USItem_ST". A file
            // that was never saved reads as 0, which differs from any nonzero bundle version.
            int CurXmlVersion = PlayerPrefs.GetInt(eLanguage.ToString() + xmlFileName, 0);
            if (CurXmlVersion != CurrentBundleVersion.StringVersion)
            {
                // Waiting on the nested coroutine keeps the caller paused until the download, any
                // retries and the save have finished.
                yield return (object)SingletonUtil<XMLDataMgr>.Instance.StartCoroutiner(LocalizeArdor.ImplXmlDocWWW(eLanguage, xmlFileName));
            }
            else
            {
                StringBuilder devicePath = new StringBuilder();
                devicePath.Length = 0;
                // This must match the path SaveXml writes:
                // {persistentDataPath}/{language}/xml/{file}.xml.
                devicePath.AppendFormat("{0}/{1}/xml/{2}.xml", (object)Application.persistentDataPath, (object)eLanguage.ToString(), (object)xmlFileName);
                FileStream fs = new FileStream(devicePath.ToString(), FileMode.Open);
                if (fs != null)
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    XmlReader rdr = XmlReader.Create((Stream)fs);
                    xmlDoc.Load(rdr);
                    LocalizeArdor.m_Document[eLanguage][xmlFileName] = xmlDoc;
                    fs.Close();
                    rdr.Close();
                }
            }
        }
    }


    /// <summary>
    /// Downloads one file from the CDN, parses it with external resolution disabled and stores it
    /// in m_Document. The raw bytes are saved through SaveXml, and each failure is added to
    /// m_ErrXmlList.
    /// </summary>
    private static IEnumerator ImplXmlDocWWW(eLocalLanguage eLanguage, string xmlFileName)
    {
        LocalizeArdor.m_txt.Remove(0, LocalizeArdor.m_txt.Length);
        // m_txt is copied into url here before the first yield. Other callers that reuse m_txt
        // during the download do not change this URL, because every attempt uses the copy.
        LocalizeArdor.m_txt.AppendFormat("{0}/Language/{1}/{2}.xml", (object)DownloadManager.CDNUrlStr, (object)eLanguage.ToString(), (object)xmlFileName);
        string url = LocalizeArdor.m_txt.ToString();
        // retryTime counts retries after the first request. Failures at 0, 1 and 2 each try again,
        // and a failure at 3 gives up, so there are at most four requests.
        int retryTime = 0;
        while (true)
        {
            WWW www = new WWW(url);
            yield return (object)www;
            XmlDocument xmlDoc = new XmlDocument();
            // A null resolver keeps the parser from fetching external DTDs or entities that the
            // downloaded text refers to.
            xmlDoc.XmlResolver = null;
            if (www.error == null)
            {
                // If parsing throws, the slot stays null and the file is recorded as failed. If only
                // saving throws, the parsed document is still stored. The version key is then not
                // updated, so the next session downloads the file again.
                bool parsed = false;
                try
                {
                    // Trim removes leading whitespace or line breaks, which would make LoadXml
                    // reject an XML declaration that is not at the very start.
                    xmlDoc.LoadXml(www.text.Trim());
                    parsed = true;
                    LocalizeArdor.SaveXml(www.bytes, eLanguage.ToString(), xmlFileName);
                }
                catch
                {
                }
                if (parsed)
                    LocalizeArdor.m_Document[eLanguage][xmlFileName] = xmlDoc;
                else
                    LocalizeArdor.m_ErrXmlList.Add(xmlFileName);
                www.Dispose();
                break;
            }
            else if (retryTime >= 3)
            {
                LocalizeArdor.m_ErrXmlList.Add(xmlFileName);
                break;
            }
            else
            {
                ++retryTime;
            }
        }
    }

    /// <summary>
    /// Writes the raw downloaded bytes over any older copy, then records the bundle version under
    /// the same language-plus-file key that GetXmlDocWWW checks. The version is stored only after
    /// the write, so a write that throws leaves the old version and the file is downloaded again
    /// next time.
    /// </summary>
    private static void SaveXml(byte[] byteData, string language, string fileName)
    {
        string persistentDataPath = Application.persistentDataPath;
        DirectoryInfo directoryInfo = new DirectoryInfo(persistentDataPath + "/" + language + "/xml");
        if (!directoryInfo.Exists)
            directoryInfo.Create();
        FileStream fileStream = new FileStream(persistentDataPath + "/" + language + "/xml/" + fileName + ".xml", FileMode.Create);
        fileStream.Seek(0L, SeekOrigin.Begin);
        fileStream.Write(byteData, 0, byteData.Length);
        fileStream.Close();
        PlayerPrefs.SetInt(language + fileName, CurrentBundleVersion.StringVersion);
    }

    /// <summary>
    /// Shows progress only when both a slider and a label are given. While files remain, the text
    /// is the LANGUAGE_DOWNLOAD text, the file name, the COMPLETE_NOT_ING text and "12/56"; when
    /// finished it drops the file name. The slider is cnt / totalCnt, so 28 of 56 gives 0.5. The
    /// texts come from the bundled UI_ST_LOGIN table, so they need no download.
    /// </summary>
    private static void SliderFunc(int totalCnt, int cnt, string txt, UISlider slider, UILabel lbl)
    {
        if ((UnityEngine.Object)slider == (UnityEngine.Object)null || (UnityEngine.Object)lbl == (UnityEngine.Object)null)
            return;
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Remove(0, stringBuilder.Length);
        if (totalCnt != cnt)
            stringBuilder.AppendFormat("{0} {1} {2} {3}/{4}", (object)LocalizeArdor.GetUIString("LANGUAGE_DOWNLOAD", "UI_ST_LOGIN"), (object)txt, (object)LocalizeArdor.GetUIString("COMPLETE_NOT_ING", "UI_ST_LOGIN"), (object)cnt, (object)totalCnt);
        else
            stringBuilder.AppendFormat("{0} {1} {2}/{3}", (object)LocalizeArdor.GetUIString("LANGUAGE_DOWNLOAD", "UI_ST_LOGIN"), (object)LocalizeArdor.GetUIString("COMPLETE_DONE", "UI_ST_LOGIN"), (object)cnt, (object)totalCnt);
        lbl.text = stringBuilder.ToString();
        slider.value = Convert.ToSingle(cnt) / Convert.ToSingle(totalCnt);
    }

    /// <summary>
    /// Starts a language change without progress widgets and does not wait for it to finish.
    /// </summary>
    public static void ChangeLanguae(eLocalLanguage eLangauge)
    {
        SingletonUtil<XMLDataMgr>.Instance.StartCoroutiner(LocalizeArdor.GetChangeLangauge(eLangauge, (UISlider)null, (UILabel)null));
    }

    /// <summary>
    /// Switches to a language. If its documents were fetched before and no failure is recorded, it
    /// only reapplies them. Otherwise it fetches each file one at a time, updating the progress
    /// widgets before each, then applies the language and saves it as the preferred one.
    /// </summary>
    public static IEnumerator GetChangeLangauge(eLocalLanguage eLangauge, UISlider slider = null, UILabel lbl = null)
    {
        if (LocalizeArdor.m_Document.ContainsKey(eLangauge) && LocalizeArdor.m_Document[eLangauge] != null && !LocalizeArdor.isDownlaodFailed)
        {
            LocalizeArdor.ProtoUpdate(eLangauge);
        }
        else
        {
            // The loading overlay is shown only when the ZenriMex mode ID is nonzero, but it is
            // hidden at the end in every mode.
            if ((UnityEngine.Object)UIStateMachine.StaticUIMachine.Loading != (UnityEngine.Object)null && (byte)ZenriMex.ZenriMexMgr.ModeID != 0)
                NGUITools.SetActive(UIStateMachine.StaticUIMachine.Loading.gameObject, true);
            // Cleared so that isDownlaodFailed reports only this pass.
            m_ErrXmlList.Clear();
            int totalCnt = 56;
            int cnt = 0;
            ++cnt;
            LocalizeArdor.SliderFunc(totalCnt, cnt, "Actlock_ST", slider, lbl);
            // Each yield waits for one file's GetXmlDocWWW before the next starts. A failed file
            // is recorded and the sequence carries on.
            yield return (object)SingletonUtil<XMLDataMgr>.Instance.StartCoroutiner(LocalizeArdor.GetXmlDocWWW(eLangauge, "Actlock_ST"));
            LocalizeArdor.SliderFunc(totalCnt, cnt, "AQList_ST", slider, lbl);
            yield return (object)SingletonUtil<XMLDataMgr>.Instance.StartCoroutiner(LocalizeArdor.GetXmlDocWWW(eLangauge, "AQList_ST"));
            ++cnt;
            LocalizeArdor.SliderFunc(totalCnt, cnt, "BFDesc_ST", slider, lbl);
            yield return (object)SingletonUtil<XMLDataMgr>.Instance.StartCoroutiner(LocalizeArdor.GetXmlDocWWW(eLangauge, "BFDesc_ST"));
            ++cnt;
            LocalizeArdor.SliderFunc(totalCnt, cnt, "Bossbtl_ST", slider, lbl);
            yield return (object)SingletonUtil<XMLDataMgr>.Instance.StartCoroutiner(LocalizeArdor.GetXmlDocWWW(eLangauge, "Bossbtl_ST"));
            for (int i = 0; i < 10; ++i)
            {
                ++cnt;
                // {0:00} pads to two digits, giving ch00_ST through ch09_ST.
                LocalizeArdor.SliderFunc(totalCnt, cnt, "ch" + string.Format("{0:00}", (object)i) + "_ST", slider, lbl);
                yield return (object)SingletonUtil<XMLDataMgr>.Instance.StartCoroutiner(LocalizeArdor.GetXmlDocWWW(eLangauge, "ch" + string.Format("{0:00}", (object)i) + "_ST"));
            }
            ++cnt;
            LocalizeArdor.SliderFunc(totalCnt, cnt, "CharacterList_ST", slider, lbl);
            yield return (object)SingletonUtil<XMLDataMgr>.Instance.StartCoroutiner(LocalizeArdor.GetXmlDocWWW(eLangauge, "CharacterList_ST"));
            ++cnt;
            LocalizeArdor.SliderFunc(totalCnt, cnt, "ErrPopupMsg_ST", slider, lbl);
            yield return (object)SingletonUtil<XMLDataMgr>.Instance.StartCoroutiner(LocalizeArdor.GetXmlDocWWW(eLangauge, "ErrPopupMsg_ST"));
            ++cnt;
            LocalizeArdor.SliderFunc(totalCnt, cnt, "forCBT_ST", slider, lbl);
            yield return (object)SingletonUtil<XMLDataMgr>.Instance.StartCoroutiner(LocalizeArdor.GetXmlDocWWW(eLangauge, "forCBT_ST"));
            ++cnt;
            LocalizeArdor.SliderFunc(totalCnt, cnt, "INAPTable_ST", slider, lbl);
            yield return (object)SingletonUtil<XMLDataMgr>.Instance.StartCoroutiner(LocalizeArdor.GetXmlDocWWW(eLangauge, "INAPTable_ST"));
            ++cnt;
            LocalizeArdor.SliderFunc(totalCnt, cnt, "Intro_ST", slider, lbl);
            yield return (object)SingletonUtil<XMLDataMgr>.Instance.StartCoroutiner(LocalizeArdor.GetXmlDocWWW(eLangauge, "Intro_ST"));
            ++cnt;
            LocalizeArdor.SliderFunc(totalCnt, cnt, "Item_ST", slider, lbl);
            yield return (object)SingletonUtil<XMLDataMgr>.Instance.StartCoroutiner(LocalizeArdor.GetXmlDocWWW(eLangauge, "Item_ST"));
            ++cnt;
            LocalizeArdor.SliderFunc(totalCnt, cnt, "Mission_ST", slider, lbl);
            yield return (object)SingletonUtil<XMLDataMgr>.Instance.StartCoroutiner(LocalizeArdor.GetXmlDocWWW(eLangauge, "Mission_ST"));
            ++cnt;
            LocalizeArdor.SliderFunc(totalCnt, cnt, "Monster_ST", slider, lbl);
            yield return (object)SingletonUtil<XMLDataMgr>.Instance.StartCoroutiner(LocalizeArdor.GetXmlDocWWW(eLangauge, "Monster_ST"));
            ++cnt;
            LocalizeArdor.SliderFunc(totalCnt, cnt, "MQuest_ST", slider, lbl);
            yield return (object)SingletonUtil<XMLDataMgr>.Instance.StartCoroutiner(LocalizeArdor.GetXmlDocWWW(eLangauge, "MQuest_ST"));
            ++cnt;
            LocalizeArdor.SliderFunc(totalCnt, cnt, "MultiDG_ST", slider, lbl);
            yield return (object)SingletonUtil<XMLDataMgr>.Instance.StartCoroutiner(LocalizeArdor.GetXmlDocWWW(eLangauge, "MultiDG_ST"));
            ++cnt;
            LocalizeArdor.SliderFunc(totalCnt, cnt, "PassiveBF_ST", slider, lbl);
            yield return (object)SingletonUtil<XMLDataMgr>.Instance.StartCoroutiner(LocalizeArdor.GetXmlDocWWW(eLangauge, "PassiveBF_ST"));
            ++cnt;
            LocalizeArdor.SliderFunc(totalCnt, cnt, "Sayhuhu_ST", slider, lbl);
            yield return (object)SingletonUtil<XMLDataMgr>.Instance.StartCoroutiner(LocalizeArdor.GetXmlDocWWW(eLangauge, "Sayhuhu_ST"));
            ++cnt;
            LocalizeArdor.SliderFunc(totalCnt, cnt, "Skill_ST", slider, lbl);
            yield return (object)SingletonUtil<XMLDataMgr>.Instance.StartCoroutiner(LocalizeArdor.GetXmlDocWWW(eLangauge, "Skill_ST"));
            ++cnt;
            LocalizeArdor.SliderFunc(totalCnt, cnt, "SKILLBF_ST", slider, lbl);
            yield return (object)SingletonUtil<XMLDataMgr>.Instance.StartCoroutiner(LocalizeArdor.GetXmlDocWWW(eLangauge, "SKILLBF_ST"));
            ++cnt;
            LocalizeArdor.SliderFunc(totalCnt, cnt, "SubQ_Kni_ST", slider, lbl);
            yield return (object)SingletonUtil<XMLDataMgr>.Instance.StartCoroutiner(LocalizeArdor.GetXmlDocWWW(eLangauge, "SubQ_Kni_ST"));
            ++cnt;
            LocalizeArdor.SliderFunc(totalCnt, cnt, "SubQ_Maid_ST", slider, lbl);
            yield return (object)SingletonUtil<XMLDataMgr>.Instance.StartCoroutiner(LocalizeArdor.GetXmlDocWWW(eLangauge, "SubQ_Maid_ST"));
            ++cnt;
            LocalizeArdor.SliderFunc(totalCnt, cnt, "SubQ_Mer_ST", slider, lbl);
            yield return (object)SingletonUtil<XMLDataMgr>.Instance.StartCoroutiner(LocalizeArdor.GetXmlDocWWW(eLangauge, "SubQ_Mer_ST"));
            ++cnt;
            LocalizeArdor.SliderFunc(totalCnt, cnt, "SubQ_Wat_ST", slider, lbl);
            yield return (object)SingletonUtil<XMLDataMgr>.Instance.StartCoroutiner(LocalizeArdor.GetXmlDocWWW(eLangauge, "SubQ_Wat_ST"));
            ++cnt;
            LocalizeArdor.SliderFunc(totalCnt, cnt, "SubQuest_ST", slider, lbl);
            yield return (object)SingletonUtil<XMLDataMgr>.Instance.StartCoroutiner(LocalizeArdor.GetXmlDocWWW(eLangauge, "SubQuest_ST"));
            ++cnt;
            LocalizeArdor.SliderFunc(totalCnt, cnt, "SubStory_001_ST", slider, lbl);
            yield return (object)SingletonUtil<XMLDataMgr>.Instance.StartCoroutiner(LocalizeArdor.GetXmlDocWWW(eLangauge, "SubStory_001_ST"));
            ++cnt;
            LocalizeArdor.SliderFunc(totalCnt, cnt, "SubStory_002_ST", slider, lbl);
            yield return (object)SingletonUtil<XMLDataMgr>.Instance.StartCoroutiner(LocalizeArdor.GetXmlDocWWW(eLangauge, "SubStory_002_ST"));
            ++cnt;
            LocalizeArdor.SliderFunc(totalCnt, cnt, "Summon_ST", slider, lbl);
            yield return (object)SingletonUtil<XMLDataMgr>.Instance.StartCoroutiner(LocalizeArdor.GetXmlDocWWW(eLangauge, "Summon_ST"));
            ++cnt;
            LocalizeArdor.SliderFunc(totalCnt, cnt, "SummonsBFSkill_ST", slider, lbl);
            yield return (object)SingletonUtil<XMLDataMgr>.Instance.StartCoroutiner(LocalizeArdor.GetXmlDocWWW(eLangauge, "SummonsBFSkill_ST"));
            ++cnt;
            LocalizeArdor.SliderFunc(totalCnt, cnt, "SummonsMSkill_ST", slider, lbl);
            yield return (object)SingletonUtil<XMLDataMgr>.Instance.StartCoroutiner(LocalizeArdor.GetXmlDocWWW(eLangauge, "SummonsMSkill_ST"));
            ++cnt;
            LocalizeArdor.SliderFunc(totalCnt, cnt, "SummonsMSkillDESC_ST", slider, lbl);
            yield return (object)SingletonUtil<XMLDataMgr>.Instance.StartCoroutiner(LocalizeArdor.GetXmlDocWWW(eLangauge, "SummonsMSkillDESC_ST"));
            ++cnt;
            LocalizeArdor.SliderFunc(totalCnt, cnt, "Tip_ST", slider, lbl);
            yield return (object)SingletonUtil<XMLDataMgr>.Instance.StartCoroutiner(LocalizeArdor.GetXmlDocWWW(eLangauge, "Tip_ST"));
            for (int i = 0; i < 12; ++i)
            {
                ++cnt;
                // The byte index is not padded, giving NTuto_1_ST through NTuto_12_ST.
                LocalizeArdor.SliderFunc(totalCnt, cnt, "NTuto_" + (object)(byte)(i + 1) + "_ST", slider, lbl);
                yield return (object)SingletonUtil<XMLDataMgr>.Instance.StartCoroutiner(LocalizeArdor.GetXmlDocWWW(eLangauge, "NTuto_" + (object)(byte)(i + 1) + "_ST"));
            }
            ++cnt;
            LocalizeArdor.SliderFunc(totalCnt, cnt, "UI_ST", slider, lbl);
            yield return (object)SingletonUtil<XMLDataMgr>.Instance.StartCoroutiner(LocalizeArdor.GetXmlDocWWW(eLangauge, "UI_ST"));
            ++cnt;
            LocalizeArdor.SliderFunc(totalCnt, cnt, "LStore_ST", slider, lbl);
            yield return (object)SingletonUtil<XMLDataMgr>.Instance.StartCoroutiner(LocalizeArdor.GetXmlDocWWW(eLangauge, "LStore_ST"));
            ++cnt;
            LocalizeArdor.SliderFunc(totalCnt, cnt, "LStore_Sell_ST", slider, lbl);
            yield return (object)SingletonUtil<XMLDataMgr>.Instance.StartCoroutiner(LocalizeArdor.GetXmlDocWWW(eLangauge, "LStore_Sell_ST"));
            ++cnt;
            LocalizeArdor.SliderFunc(totalCnt, cnt, "SceneReview_ST", slider, lbl);
            yield return (object)SingletonUtil<XMLDataMgr>.Instance.StartCoroutiner(LocalizeArdor.GetXmlDocWWW(eLangauge, "SceneReview_ST"));
            ++cnt;
            LocalizeArdor.SliderFunc(totalCnt, cnt, "DQList_ST", slider, lbl);
            yield return (object)SingletonUtil<XMLDataMgr>.Instance.StartCoroutiner(LocalizeArdor.GetXmlDocWWW(eLangauge, "DQList_ST"));
            ++cnt;
            LocalizeArdor.SliderFunc(totalCnt, cnt, "WQList_ST", slider, lbl);
            yield return (object)SingletonUtil<XMLDataMgr>.Instance.StartCoroutiner(LocalizeArdor.GetXmlDocWWW(eLangauge, "WQList_ST"));
            ++cnt;
            LocalizeArdor.SliderFunc(totalCnt, cnt, "SubQ_001_ST", slider, lbl);
            yield return (object)SingletonUtil<XMLDataMgr>.Instance.StartCoroutiner(LocalizeArdor.GetXmlDocWWW(eLangauge, "SubQ_001_ST"));
            ++cnt;
            LocalizeArdor.SliderFunc(totalCnt, cnt, "Set_Item_ST", slider, lbl);
            yield return (object)SingletonUtil<XMLDataMgr>.Instance.StartCoroutiner(LocalizeArdor.GetXmlDocWWW(eLangauge, "Set_Item_ST"));
            // Passing totalCnt as the count selects the finished text and a full slider.
            LocalizeArdor.SliderFunc(totalCnt, totalCnt, "Complate", slider, lbl);
            // ProtoUpdate sets m_eNowLanguage through SelectLanguage, so the next line saves the
            // new language. Swapping the two lines would save the old one.
            LocalizeArdor.ProtoUpdate(eLangauge);
            LocalizeArdor.SetLocalSaveLanguage(LocalizeArdor.m_eNowLanguage.ToString());
            if ((UnityEngine.Object)UIStateMachine.StaticUIMachine.Loading != (UnityEngine.Object)null)
                NGUITools.SetActive(UIStateMachine.StaticUIMachine.Loading.gameObject, false);
        }
    }

    /// <summary>
    /// Makes the language current, which also clears the parsed string tables. It then asks each
    /// ProtoData table to reread its text and refreshes the open town UI.
    /// </summary>
    private static void ProtoUpdate(eLocalLanguage eLangauge)
    {
        // Must come first, so that anything the rereads below look up through m_eNowLanguage
        // already sees the new language.
        LocalizeArdor.SelectLanguage = eLangauge.ToString();
        ProtoData.ActLockupProto.ReadTextXml(true);
        ProtoData.AQListProto.ReadTextXml(true);
        ProtoData.BossBTLProto.ReadTextXml(true);
        ProtoData.BuffSTProto.ReadTextXml(true);
        ProtoData.DQListProto.ReadTextXml(true);
        ProtoData.Event_LStore.ReadTextXml(true);
        ProtoData.Event_LStore_Sell.ReadTextXml(true);
        ProtoData.ErrPopupMsgProto.ReadTextXml(true);
        ProtoData.INAPTableProto.ReadTextXml(true);
        ProtoData.ItemProto.ReadTextXml(true);
        ProtoData.MissionProto.ReadTextXml(true);
        ProtoData.MonsterProto.ReadTextXml(true);
        ProtoData.MultiDungeonProto.ReadTextXml(true);
        ProtoData.NPCProto.ReadTextXml(true);
        ProtoData.QuestProto.ReadTextXml(true);
        ProtoData.RePlayProto.ReadTextXml(true);
        ProtoData.SkillBuffSTProto.ReadTextXml(true);
        ProtoData.SubQuestProto.ReadTextXml(true);
        ProtoData.SummonsBFSkillProto.ReadTextXml(true);
        ProtoData.SummonsProto.ReadTextXml(true);
        ProtoData.SummonsSkillProto.ReadTextXml(true);
        ProtoData.TipProto.ReadTextXml(true);
        ProtoData.WQListProto.ReadTextXml(true);
        // Without a state machine or a town UI there is no open screen to refresh.
        if (!((UnityEngine.Object)UIStateMachine.StaticUIMachine != (UnityEngine.Object)null) || !((UnityEngine.Object)UIStateMachine.StaticUIMachine.TownUI != (UnityEngine.Object)null))
            return;
        // An options popup on top of the popup stack reloads its language texts.
        CommonOptionSet commonOptionSet = UIStateMachine.PopupStackPeek().GetComponent<CommonOptionSet>();
        if ((UnityEngine.Object)commonOptionSet != (UnityEngine.Object)null)
            commonOptionSet.OptionLocalReload();
        // Only the world state has a stage selector to reload.
        if (UIStateMachine.StaticUIMachine.NowUIStateKey != eUIState.TW_World)
            return;
        UIStateMachine.StackPeek().GetComponent<Container_InWorld>().StageSelectLv.SelectLvReload();
    }

    /// <summary>
    /// Returns the saved language name, or an empty string if none was ever saved;
    /// SetLocalSaveLanguage writes the same key.
    /// </summary>
    public static string GetLocalSaveLanguage()
    {
        return PlayerPrefs.GetString("LocalSaveLanguage", string.Empty);
    }

    public static void SetLocalSaveLanguage(string lang)
    {
        PlayerPrefs.SetString("LocalSaveLanguage", lang);
    }
}
