/*
 * Checks a nickname against the banned-word rows and masks each match with asterisks. It works on
 * an upper-cased copy with no spaces, then restores the spaces at their original indices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

public class TableBanNickName : TableData<TableBanNickName, DataBanNickName>
{
    /// <summary>
    /// 초기화
    /// </summary>
    protected override void Init()
    {
    }

    public bool IsBanNickName(ref string chat)
    {
        bool bIsBanChat = false;
        string word = Regex.Replace(chat, " ", string.Empty);
        word = word.ToUpper();

        char[] charArray = chat.ToCharArray();
        List<int> idxList = new List<int>();

        //get space index
        for (int i = 0; i < charArray.Length; i++)
        {
            if (charArray[i] == ' ')
            {
                idxList.Add(i);
            }
        }

        for (int i = 0, j = Data.Length; i < j; i++)
        {
            string strBanWord = Data[i].Word.ToUpper();
            // Matching is a plain substring search, and Regex.Escape below also treats the word
            // literally, so its characters are never read as pattern syntax.
            if (word.Contains(strBanWord))
            {
                bIsBanChat = true;
				byte[] byteStr = new byte[strBanWord.Length];
                for (int convertidx = 0; convertidx < strBanWord.Length; ++convertidx) byteStr[convertidx] = 42; //ASCII '*'
				string convertVal = Regex.Replace(word, Regex.Escape(strBanWord), Encoding.Default.GetString(byteStr));
                StringBuilder sb = new StringBuilder(convertVal);
                foreach (int idx in idxList)
                    sb.Insert(idx, ' ');

                chat = sb.ToString();
                // Rebuilds word from the masked, upper-cased result, so later rows are checked
                // against text that already has asterisks.
                word = Regex.Replace(chat, " ", string.Empty);
                word = word.ToUpper();
            }
        }

        return bIsBanChat;
    }
}
