/*
 * Finds banned words in a chat line and masks them with asterisks. It compares against an
 * upper-cased copy with the spaces removed, so a banned word split by spaces still matches, and
 * then puts the spaces back where they were.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

public class TableBanChat : TableData<TableBanChat, DataBanChat>
{
    /// <summary>
    /// 초기화
    /// </summary>
    protected override void Init()
    {
    }

    /// <summary>
    /// Rewrites chat only when a word matches, and the new text is upper-case. Example: with the
    /// banned word BC, "a bc d" becomes "A ** D" and the method returns true.
    /// </summary>
    public bool IsBanChat(ref string chat)
    {
        bool bIsBanChat = false;
        string word = Regex.Replace(chat, " ", string.Empty);
        word = word.ToUpper();

        char[] charArray = chat.ToCharArray();
        List<int> idxList = new List<int>();

        //get space index
        for(int i=0; i< charArray.Length; i++)
        {
            if(charArray[i] == ' ' )
            {
                idxList.Add(i);
            }
        }

        for (int i = 0, j = Data.Length; i < j; i++)
        {
            string strBanChat = Data[i].Word;
            strBanChat = strBanChat.ToUpper();
            if (word.Contains(strBanChat))
            {
                bIsBanChat = true;
                byte[] byteStr = new byte[strBanChat.Length];
                // Uses one '*' per banned character, so the text keeps its length and the recorded
                // space indices still line up.
                for(int convertidx=0; convertidx < strBanChat.Length; ++convertidx) byteStr[convertidx] = 42; //ASCII '*'
                string convertVal = Regex.Replace(word, Regex.Escape(strBanChat), Encoding.Default.GetString(byteStr));
                StringBuilder sb = new StringBuilder(convertVal);
                // Inserting in ascending order rebuilds the spacing, because each index already
                // counts the spaces before it.
                foreach(int idx in idxList)
                    sb.Insert(idx, ' ');

                chat = sb.ToString();
                word = Regex.Replace(chat, " ", string.Empty);
                word = word.ToUpper();
            }
        }

        return bIsBanChat;
    }
}
