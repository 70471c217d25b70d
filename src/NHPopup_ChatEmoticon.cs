/*
 * The emoticon panel builds its ID tables from the buttons under a grid. Each child's name, minus
 * buttonPrefixName, gives an emoticon ID, and the child's position plus one gives its chat ID.
 * Clicking a button sends that chat ID as a town emoticon when a controlled actor exists. The
 * chat-ID lookups map back through the position-ordered ID list.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class NHPopup_ChatEmoticon : MonoBehaviour
{
    public struct sEmoticonInfo
    {
        public int chatID;
        public UIButton uiButton;
    }

    public UIGrid uiEmoticonGrid;
    public string buttonPrefixName;

    protected Dictionary<int, sEmoticonInfo> emoticonInfos = new Dictionary<int, sEmoticonInfo>(32);
    protected List<int> emoticonIDs = new List<int>(32);

    private void Awake()
    {
        if(null != uiEmoticonGrid)
        {
            List<Transform> buttons = uiEmoticonGrid.GetChildList();
            for(int i = 0, max = buttons.Count; i < max; i++)
            {
                // With a prefix "btn_", a child named "btn_7" gives ID 7; Convert.ToInt32 throws
                // if the rest is not a number.
                int emoticonID = ToEmoticonID(buttons[i].name);
                if(emoticonID != 0)
                {
                    UIButton uiButton = buttons[i].GetComponent<UIButton>();

                    EventDelegate.Add(uiButton.onClick, () =>
                    {
                        OnEmoticonButtonClick(emoticonID);
                    });

                    sEmoticonInfo emoticonInfo = new sEmoticonInfo();
                    // Chat IDs are one-based child positions, so the third child gets chat ID 3
                    // whatever its emoticon ID is.
                    emoticonInfo.chatID = i + 1;
                    emoticonInfo.uiButton = uiButton;
                    // Dictionary.Add throws if two buttons share the same emoticon ID.
                    emoticonInfos.Add(emoticonID, emoticonInfo);
                }

                // IDs of 0 are still added, so that list indexes stay aligned with child positions
                // for the chat-ID lookups.
                emoticonIDs.Add(emoticonID);
            }
        }
    }

    private void OnEmoticonButtonClick(int emoticonID)
    {
        sEmoticonInfo emoticonInfo;
        if(!emoticonInfos.TryGetValue(emoticonID, out emoticonInfo))
        {
            return;
        }

        if(null != ChattingMgr.Instance)
        {
            var character = Actor.ControlActor;            
            // The emoticon is sent only while a controlled actor exists.
            if(null != character)
            {
                ChattingMgr.Instance.InputCharacterEmoticonInTown(emoticonInfo.chatID);
            }
        }
    }

    private int ToEmoticonID(string emoticonButtonName)
    {
        int emoticonID = 0;

        string idText = emoticonButtonName.Remove(0, buttonPrefixName.Length);
        emoticonID = Convert.ToInt32(idText);

        return emoticonID;
    }

    public bool ContainsEmoticonChatID(int emoticonChatID)
    {
        bool isContains = false;

        // Only the range is checked: with 12 children, chat IDs 1 to 12 return true, even for a
        // slot whose ID is 0.
        int index = emoticonChatID - 1;
        if(index >= 0 && index < emoticonIDs.Count)
        {
            isContains = true;
        }

        return isContains;
    }

    public int ToEmoticonID(int emoticonChatID)
    {
        int emoticonID = 0;

        int index = emoticonChatID - 1;
        // Out-of-range chat IDs, including 0 and negatives, return 0.
        if((index < 0) || (index >= emoticonIDs.Count))
        {
            return emoticonID;
        }

        emoticonID = emoticonIDs[index];

        return emoticonID;
    }
}
