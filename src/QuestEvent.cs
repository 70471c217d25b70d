/*
 * Plays scripted dialogue loaded from XML resources by typing each entry into a story UI one
 * character at a time. DoPrologue and DoEvent store the PlayMaker action to finish, empty both
 * lists, fill m_EventList through ReadMxl (which merges in text from a localized XML) and start a
 * coroutine by name. Prologue types into a single prologue label, while DescEvent passes each
 * entry to TextEvent, which also drives scene actors' animations and emoticons from "#" tags in
 * the text. The coroutines poll the story container's End and Skip flags between steps, and
 * m_StrBuilder is one static buffer shared by every method, so each use first sets its Length to
 * zero.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using HutongGames.PlayMaker;

public class QuestEvent : MonoBehaviour
{
    /// <summary>
    /// Set by DoPrologue and DoEvent; Finish is called on it when a coroutine has played the whole
    /// list.
    /// </summary>
    private HutongGames.PlayMaker.FsmStateAction m_CurAction;
    /// <summary>
    /// Holds DoEvent's bScenarioScene argument; while it is false, "#" tags in the text trigger
    /// actor animations and emoticons.
    /// </summary>
    bool m_bTownScene = false;
    GameObject m_Scenario;
    /// <summary>
    /// The ScenarioActor children of the first "Scenario"-tagged object that has any; m_Emoticons
    /// is indexed the same way, with one slot per actor.
    /// </summary>
    ScenarioActor[] m_Actors;
    GameObject[] m_Emoticons;

    /// <summary>
    /// Entries from ReadMxl whose numbers fall in the requested range, in XML order.
    /// </summary>
    private List<EventInfo> m_EventList = new List<EventInfo>();
    /// <summary>
    /// Localized texts, matched to m_EventList rows by position and number in ReadMxl.
    /// </summary>
    private List<EventInfoTXT> m_EventListTxt = new List<EventInfoTXT>();
    private static StringBuilder m_StrBuilder = new StringBuilder();

    private List<int> m_AnimatedActors = new List<int>();

    public void DoPrologue(HutongGames.PlayMaker.FsmStateAction action, string xmlName, int minIdx, int maxIdx)
    {
        m_CurAction = action;

        // ReadMxl and ReadxmlTxt only append, so both lists are emptied first to drop the previous
        // sequence.
        m_EventList.Clear();

        m_EventListTxt.Clear();

        ReadMxl(xmlName, minIdx, maxIdx);

        StartCoroutine("Prologue");
    }

    IEnumerator Prologue()
    {
        // If the story container is not on top of the UI stack, the town UI (or else the game UI)
        // is switched to the story state, and the loop then checks once per frame until a
        // Container_Story is on top; with neither UI present it keeps waiting.
        Container_Story storyUI = (UIStateMachine.StackPeek()) as Container_Story;
        if (storyUI == null)
        {
            if (UIStateMachine.StaticUIMachine.TownUI != null)
            {
                UIStateMachine.StaticUIMachine.TownUI.CheageMenuState(eUIState.Common_Story, null, null);
            }
            else if (UIStateMachine.StaticUIMachine.GameUI != null)
            {
                UIStateMachine.StaticUIMachine.GameUI.CheageMenuState(eUIState.Common_Story, null, null);
            }

            while (true)
            {
                if (UIStateMachine.StackPeek() != null && UIStateMachine.StackPeek().GetComponent<Container_Story>() != null)
                {
                    storyUI = UIStateMachine.StackPeek().GetComponent<Container_Story>();
                    break;
                }

                yield return null;
            }
        }

        storyUI.InitSetEnd();

        storyUI.m_PrologueLabel.gameObject.SetActive(true);

        IEnumerator<EventInfo> iter = m_EventList.GetEnumerator();
        iter.Reset();

        int delayCount = 0;
        while (iter.MoveNext())
        {
            var info = iter.Current;

            // Descriptions hold line breaks as the two characters backslash and n, so "Hi\nYo"
            // becomes the lines "Hi" and "Yo", which are typed one after the other.
            string text = info.m_Desc.Replace("\\n", "\n");
            string[] spiltText = text.Split('\n');
            string prevText = string.Empty;
            m_StrBuilder.Length = 0;

            for (int i = 0; i < spiltText.Length; i++)
            {
                string oneLineText = string.Empty;
                int count = spiltText[i].Length;

                // Each step shows the finished lines plus one more character of the current line,
                // 0.1 s apart: for "Hi" the label reads "H", then "Hi".
                for (int j = 1; j < count + 1; j++)
                {
                    oneLineText = spiltText[i].Substring(0, j);

                    m_StrBuilder.Length = 0;
                    storyUI.m_PrologueLabel.text = m_StrBuilder.AppendFormat("{0}{1}", prevText, oneLineText).ToString();

                    yield return new WaitForSeconds(0.1f);

                    // After End is set, every later entry still enters this loop but breaks after
                    // showing one character, so the list runs quickly through to Finish.
                    if (storyUI.End == true)
                        break;
                }

                if (storyUI.End == true)
                    break;

                m_StrBuilder.Length = 0;
                // A fully typed line is kept with a trailing newline, so the next line is typed
                // beneath it.
                prevText = m_StrBuilder.AppendFormat("{0}{1}\n", prevText, oneLineText).ToString();
            }

            if (storyUI.End == true)
            {
                yield return null;
            }
            else
            {
                // Pause of 1 s between entries, skipped once End is set.
                yield return new WaitForSeconds(1f);
            }

        }

        storyUI.m_PrologueLabel.gameObject.SetActive(false);

        m_CurAction.Finish();
    }

    public void DoEvent(HutongGames.PlayMaker.FsmStateAction action, string xmlName, bool bScenarioScene, int minIdx, int maxIdx)
    {
        // In the true case the actor search below is skipped and m_Actors and m_Emoticons keep any
        // earlier values.
        m_bTownScene = bScenarioScene;

        m_CurAction = action;

        m_EventList.Clear();

        m_EventListTxt.Clear();

        if (m_bTownScene == false)
        {
            GameObject[] objs = GameObject.FindGameObjectsWithTag("Scenario");
            if (objs != null)
            {
                for (int i = 0; i < objs.Length; ++i)
                {
                    m_Scenario = objs[i];
                    m_Actors = m_Scenario.transform.GetComponentsInChildren<ScenarioActor>();
                    if (m_Actors != null && m_Actors.Length > 0)
                    {
                        for (int actorNum = 0; actorNum < m_Actors.Length; ++actorNum)
                            m_Actors[actorNum].SetScenarioHud();

                        m_Emoticons = new GameObject[m_Actors.Length];

                        // Only the first object with actors is used; if none has any, m_Actors
                        // ends as the last object's empty array and TextEvent finds no actor to
                        // animate.
                        break;
                    }
                }
            }
        }

        ReadMxl(xmlName, minIdx, maxIdx);

        StartCoroutine("DescEvent");
    }

    IEnumerator DescEvent()
    {
        if (m_EventList.Count < 0)
        {
            yield break;
        }

        Container_Story storyUI = (UIStateMachine.StackPeek()) as Container_Story;
        if (storyUI == null)
        {
            // As in the prologue, the town UI is tried first, then the game UI.
            if (UIStateMachine.StaticUIMachine.TownUI != null)
            {
                UIStateMachine.StaticUIMachine.TownUI.CheageMenuState(eUIState.Common_Story, null, null);
            }
            else if (UIStateMachine.StaticUIMachine.GameUI != null)
            {
                UIStateMachine.StaticUIMachine.GameUI.CheageMenuState(eUIState.Common_Story, null, null);
            }

            while (true)
            {
                if (UIStateMachine.StackPeek() != null && UIStateMachine.StackPeek().GetComponent<Container_Story>() != null)
                {
                    storyUI = UIStateMachine.StackPeek().GetComponent<Container_Story>();
                    break;
                }

                yield return null;
            }
        }

        storyUI.InitSetEnd();

        IEnumerator<EventInfo> iter = m_EventList.GetEnumerator();
        iter.Reset();

        while (iter.MoveNext())
        {
            var info = iter.Current;

            // Yielding on StartCoroutine makes this loop wait until TextEvent has finished the
            // whole entry.
            if (storyUI)
            {
                yield return StartCoroutine("TextEvent", info);
            }

            if (storyUI.End == true) 
            {
                storyUI.SetVisibleUI(false);
                // On End the UI is hidden and the coroutine stops without calling Finish on
                // m_CurAction.
                yield break; 
            }

            int delayCount = 0;
            // With Skip at 1, waits in 0.5 s steps until Skip reaches 2 or more, or for at most
            // five waits (2.5 s), because the sixth pass breaks before waiting.
            if (storyUI.Skip == 1)
            {
                while (true)
                {
                    delayCount++;

                    if (storyUI.Skip >= 2)
                    {
                        storyUI.SetSkipInit();
                        break;
                    }

                    if (delayCount == 6)
                    {
                        storyUI.SetSkipInit();
                        break;
                    }

                    yield return new WaitForSeconds(0.5f);   
                }
            }
            else
            {
                yield return new WaitForSeconds(0.05f); 
            }

            // SetSkipInit runs after every entry, whichever branch was taken above.
            storyUI.SetSkipInit();
        }

        storyUI.SetVisibleUI(false);

        m_CurAction.Finish();
    }

    IEnumerator TextEvent(EventInfo info)
    {
        Container_Story storyUI = null;
        while(true)
        {
            UIStateActor trUI = UIStateMachine.StackPeek();

            // An empty UI stack ends the entry at once, with nothing shown.
            if (!trUI)
                yield break;

            storyUI = trUI.GetComponent<Container_Story>();
            if (storyUI != null)
                break;

            yield return null;
        } 

        // A character of "0" leaves the portrait and name unchanged; the other side's portrait is
        // hidden either way.
        if (info.m_bLeft == true)
        {
            if (info.m_Character != "0")
            {
                storyUI.SetLeftPerson(info.m_Character);
                storyUI.m_LeftName.text = ProtoData.NPCProto.GetNPCName(info.m_Character);
            }

            if (storyUI.m_RightPerson != null)
            {
                NGUITools.SetActive(storyUI.m_RightPerson.gameObject, false);
            }
        }
        else
        {
            if (info.m_Character != "0")
            {
                storyUI.SetRightPerson(info.m_Character);
                storyUI.m_RightNam.text = ProtoData.NPCProto.GetNPCName(info.m_Character);
            }

            if (storyUI.m_LeftPerson)
            {
                NGUITools.SetActive(storyUI.m_LeftPerson.gameObject, false);
            }
        }

        // Only m_RightText is activated here, yet left-side entries are typed into m_RightText and
        // right-side entries into m_LeftText below.
        NGUITools.SetActive(storyUI.m_RightText.gameObject, true);
        storyUI.m_SkipBtn.gameObject.SetActive(true);

        storyUI.DecoAnimPlayFunc(true);

        int actorIdx = -1;
        if (m_Actors != null)
        {
            for (int i = 0; i < m_Actors.Length; ++i)
            {
                int nameCount = m_Actors[i].name.Length;

                // The last 7 characters of the actor's name are dropped before comparing, so
                // "Npc_5(Clone)" matches character "Npc_5"; Substring throws for names shorter
                // than 7 characters.
                if (info.m_Character == m_Actors[i].name.Substring(0, nameCount - 7))
                {
                    actorIdx = i;
                    break;
                }
            }
        }

        if (actorIdx != -1)
        {
            if (m_Actors[actorIdx] != null)
            {
                m_Actors[actorIdx].PlayAnimationByName("Talk", true, true);
            }
        }

        // Strips any leading alignment or size codes and applies them to the label.
        string text = LebelSet(storyUI.m_RightText, info.m_Desc);

        text = text.Replace("\\n", "\n");
        string[] spiltText = text.Split('\n');
        string prevText = string.Empty;
        m_StrBuilder.Length = 0;

        for (int i = 0; i < spiltText.Length; i++)
        {
            string oneLineText = string.Empty;
            int count = spiltText[i].Length;

            for (int j = 1; j < count + 1; j++)
            {
                // A tag is "#" plus two digits, three characters in all. "#99" removes the actor's
                // emoticon and plays Talk; any other code plays the animation that
                // EmoticonAniProto gives for the whole tag. Tags are only acted on outside the
                // town scene but are removed from the text in every scene.
                if (spiltText[i].Substring(j - 1, 1) == "#")
                {
                    if (m_bTownScene == false)
                    {
                        // Reading two characters after "#" throws if the "#" is among the last two
                        // characters of the line.
                        if (spiltText[i].Substring(j, 2) == "99")
                        {
                            if (actorIdx != -1)
                            {
                                if (m_Emoticons[actorIdx])
                                    GameObject.Destroy(m_Emoticons[actorIdx]);

                                m_Actors[actorIdx].PlayAnimCompelByTalk("Talk", true);
                            }
                        }
                        else
                        {
                            if (actorIdx != -1)
                            {
                                m_Actors[actorIdx].PlayAnimationByName(ProtoData.EmoticonAniProto.GetAniName(spiltText[i].Substring(j - 1, 3)), true, true);
                                // The emoticon prefab is named "Emoticon" plus the tag's two
                                // digits, loaded from the GUI asset bundle or from a path under
                                // the bundle resource root, and replaces any emoticon already on
                                // that actor's head HUD.
                                if (m_Actors[actorIdx].HeadHud.IsVisible)
                                {
                                    m_StrBuilder.Length = 0;
                                    m_StrBuilder.AppendFormat("Emoticon{0}", spiltText[i].Substring(j, 2));

                                    GameObject Prefab = null;

                                    if (BundleDownLoader.isUseBundle)
                                    {
                                        var bundle = BundleDownLoader.GetBundleFromFile("Prefab_GUI.assetBundle");
                                        Prefab = bundle.Load(m_StrBuilder.ToString(), typeof(GameObject)) as GameObject;
                                    }
                                    else
                                    {
                                        m_StrBuilder.Length = 0;
                                        m_StrBuilder.AppendFormat("{0}/BundleResources/Prefab/GUI/Emoticon{1}.prefab", cPersistData.Instance.GetBundleResourceRootPath, spiltText[i].Substring(j, 2));
                                        Prefab = cPersistData.Instance.WrapperLoadAssetAtPath(m_StrBuilder.ToString(), typeof(GameObject)) as GameObject;
                                    }
                                    var emoticonObj = Object.Instantiate(Prefab) as GameObject;

                                    if (emoticonObj != null)
                                    {
                                        BundleDownLoader._refresh_shader(emoticonObj);

                                        emoticonObj.transform.parent = m_Actors[actorIdx].HeadHud.Hud.transform;
                                        emoticonObj.transform.localPosition = new Vector3(0f, 0f, 0f);
                                        emoticonObj.transform.localScale = new Vector3(1f, 1f, 1f);

                                        if (m_Emoticons[actorIdx])
                                        {
                                            GameObject.Destroy(m_Emoticons[actorIdx]);
                                        }

                                        m_Emoticons[actorIdx] = emoticonObj;
                                    }
                                }
                            }
                        }
                    }

                    // The tag is cut out and count updated so typing goes on past it. A tag at the
                    // start drops the first three characters. A tag that ends the line trims it,
                    // shows the whole line and ends it: "ab#12" becomes "ab". Otherwise the sides
                    // are joined: "ab#12cd" becomes "abcd" at j = 3, so "abc" is shown next.
                    if (j == 1)
                    {
                        spiltText[i] = spiltText[i].Substring(3);
                    }
                    else
                    {
                        if (j + 2 == count)
                        {
                            spiltText[i] = spiltText[i].Substring(0, count - 3);
                            oneLineText = spiltText[i];
                            break;
                        }

                        m_StrBuilder.Length = 0;
                        spiltText[i] = m_StrBuilder.AppendFormat("{0}{1}", spiltText[i].Substring(0, j - 1), spiltText[i].Substring(j + 2)).ToString();
                    }

                    count = spiltText[i].Length;
                }

                oneLineText = spiltText[i].Substring(0, j);

                m_StrBuilder.Length = 0;
                if (info.m_bLeft == true)
                {
                    storyUI.m_RightText.text = m_StrBuilder.AppendFormat("{0}{1}", prevText, oneLineText).ToString();
                }
                else
                {
                    storyUI.m_LeftText.text = m_StrBuilder.AppendFormat("{0}{1}", prevText, oneLineText).ToString();
                }

                yield return new WaitForSeconds(0.05f);

                // On End the actor is restored to Idle before stopping.
                if (storyUI.End == true)
                {
                    InitActor(actorIdx);
                    yield break;
                }

                // Skip at 1 stops typing this line and every later line.
                if (storyUI.Skip == 1)
                    break;
            }

            if (storyUI.Skip == 1)
                break;

            m_StrBuilder.Length = 0;
            prevText = m_StrBuilder.AppendFormat("{0}{1}\n", prevText, oneLineText).ToString();
        }

        // When typing finished normally, SetSkip is called and the actor is reset before returning
        // to DescEvent.
        if (storyUI.Skip != 1)
        {
            storyUI.SetSkip();

            InitActor(actorIdx);

            yield break;
        }

        // After a skip, the whole text, stripped of tags, is written to m_RightText whichever side
        // is speaking, and the tags' animations still play in order.
        storyUI.m_RightText.text = RemoveTag(text, actorIdx);

        InitActor(actorIdx);

        // Polls every 0.05 s until Skip reaches 2 or more, then re-initialises it and returns.
        while (true)
        {
            if (storyUI.Skip >= 2)
            {
                storyUI.SetSkipInit();
                yield break;
            }

            yield return new WaitForSeconds(0.05f);
        }
    }

    /// <summary>
    /// Removes "#" tags from the first one onward, playing each tag's animation when an actor is
    /// matched, with "#99" forcing Idle: "Hi#05 there" becomes "Hi there". A "#" within the last
    /// two characters makes Substring or Remove throw.
    /// </summary>
    string RemoveTag(string text, int actorIdx)
    {
        while (true)
        {
            int tagStart = text.IndexOf('#');
            if (tagStart == -1)
                break;

            if (actorIdx != -1)
            {
                if (text.Substring(tagStart, 3) == "#99")
                {
                    m_Actors[actorIdx].PlayAnimCompelByTalk("Idle", true);
                }
                else
                {
                    m_Actors[actorIdx].PlayAnimationByName(ProtoData.EmoticonAniProto.GetAniName(text.Substring(tagStart, 3)), true, true);
                }
            }

            text = text.Remove(tagStart, 3);
        }

        return text;
    }

    string LebelSet(UILabel label, string info)
    {
        // Alignment and size are reset on every call, so codes affect only the entry that carries
        // them; an empty string makes info[0] throw.
        label.alignment = NGUIText.Alignment.Left;
        label.fontSize = 24;

        if (info[0] == '{')
        {
            ParserSymbolLabelSet(ref info, label);
        }

        return info;
    }

    /// <summary>
    /// Reads up to two codes from the front of the text: "{c", "{l" or "{r" for alignment, or "{s"
    /// plus two digits for font size. For example "{c{s30Hello" becomes centered, size 30, with the
    /// text "Hello". An unknown prefix leaves the text unchanged.
    /// </summary>
    void ParserSymbolLabelSet(ref string text, UILabel lbl)
    {
        int figure;
        for (int i = 0; i < 2; ++i)
        {
            switch (text.Substring(0, 2))
            {
                case "{c"://center
                    lbl.alignment = NGUIText.Alignment.Center;
                    text = text.Substring(2);
                    break;

                case "{l"://left
                    lbl.alignment = NGUIText.Alignment.Left;
                    text = text.Substring(2);
                    break;

                case "{r"://Right
                    lbl.alignment = NGUIText.Alignment.Right;
                    text = text.Substring(2);
                    break;

                case "{s":
                    figure = System.Convert.ToInt32(text.Substring(2, 2));
                    lbl.fontSize = figure;
                    text = text.Substring(4);
                    break;
            }
        }
    }

    void ReadxmlTxt(string xmlName)
    {
        StringBuilder sb = new StringBuilder();
        // Everything up to the first "/" is dropped and "_ST" appended: "quest/ch01" gives
        // "ch01_ST", while a name with no "/" is used whole, since IndexOf returns -1.
        sb.AppendFormat("{0}_ST", xmlName.Remove(0, xmlName.IndexOf("/") + 1));

        XmlDocument xml = LocalizeArdor.GetXmlDoc(sb.ToString());

        // A missing document leaves the list empty, so every description becomes "None Txt" plus
        // its number.
        if (xml == null)
            return;

        XmlNodeList xmlNodelist = xml.SelectNodes(string.Format("root/ch00_ST"));
        for (int i = 0; i < xmlNodelist.Count; i++)
        {
            int count = 0;
            EventInfoTXT info = new EventInfoTXT();

            XmlNode xmlNode = xmlNodelist[i];

            // Child nodes are read by position: the number first, then the text.
            info.m_No = System.Convert.ToInt32(xmlNode.ChildNodes[count].InnerText);
            count++;

            info.m_Desc = xmlNode.ChildNodes[count].InnerText;
            count++;

            m_EventListTxt.Add(info);
        }
    }

    void ReadMxl(string xmlName, int minIdx, int maxIdx)
    {
        m_StrBuilder.Length = 0;
        m_StrBuilder.AppendFormat("xml/{0}", xmlName);

        XmlDocument xml = new XmlDocument();

        TextAsset textXml = Resources.Load(m_StrBuilder.ToString()) as TextAsset;
        StringReader sr = new StringReader(textXml.ToString());
        string _info = sr.ReadToEnd();

        // A null XmlResolver stops LoadXml from resolving external resources referenced by the
        // document.
        xml.XmlResolver = null;
        xml.LoadXml(_info);

        m_StrBuilder.Length = 0;
        m_StrBuilder.AppendFormat("root/ScriptTBL_001", string.Empty);
        XmlNodeList xmlNodelist = xml.SelectNodes(m_StrBuilder.ToString());

        // The localized texts must be loaded before the loop, which looks them up by index.
        ReadxmlTxt(xmlName);

        for (int i = 0; i < xmlNodelist.Count; i++)
        {
            int count = 0;
            EventInfo info = new EventInfo();

            XmlNode xmlNode = xmlNodelist[i];

            info.m_No = System.Convert.ToInt32(xmlNode.ChildNodes[count].InnerText);
            count++;

            info.m_Character = xmlNode.ChildNodes[count].InnerText;
            count++;

            info.m_Face = xmlNode.ChildNodes[count].InnerText;
            count++;

            string side = xmlNode.ChildNodes[count].InnerText;
            // Child order is number, character, face, side; any side other than exactly "Left"
            // counts as right.
            info.m_bLeft = (side == "Left") ? true : false;
            count++;

            // The text is used only when the localized row at the same position has the same
            // number; otherwise a placeholder such as "None Txt 12" is shown.
            info.m_Desc = (i < m_EventListTxt.Count && m_EventListTxt[i].m_No == info.m_No) ? m_EventListTxt[i].m_Desc : "None Txt " + info.m_No;

            if (info.m_No >= minIdx && info.m_No <= maxIdx)
            {
                m_EventList.Add(info);

                // Reading stops at the first row numbered maxIdx, so with minIdx 5 and maxIdx 7
                // rows 5, 6 and 7 are kept, and later rows are skipped even if they fall in range.
                if (info.m_No == maxIdx)
                    break;
            }
        }
    }

    /// <summary>
    /// Removes the actor's emoticon and returns it to Idle; -1 means no actor was matched and
    /// nothing is done.
    /// </summary>
    void InitActor(int actorIdx)
    {
        if (actorIdx != -1)
        {
            GameObject.Destroy(m_Emoticons[actorIdx]);

            if (m_Actors[actorIdx] != null)
            {
                m_Actors[actorIdx].PlayAnimationByName("Idle", true, true);
            }
        }
    }

    /// <summary>
    /// Resets every actor, so emoticons and talk animations do not outlive this component.
    /// </summary>
    void OnDestroy()
    {
        if (m_Actors != null)
        {
            for (int j = 0; j < m_Actors.Length; ++j)
            {
                InitActor(j);
            }
        }
    }
}
