using UnityEngine;

public class DataBanNickName
{
    /// <summary>
    /// Resource name of the banned nickname table.
    /// </summary>
    public const string DATA_PATH = "BanNickName";
	
    public readonly int ID;
    /// <summary>
    /// A banned word. It is upper-cased for Contains and used as a regular expression pattern.
    /// </summary>
    public readonly string Word;
}
