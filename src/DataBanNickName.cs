using UnityEngine;

public class DataBanNickName
{
    /// <summary>
    /// Resource name of the banned nickname table.
    /// </summary>
    public const string DATA_PATH = "BanNickName";
	
    public readonly int ID;
    /// <summary>
    /// A banned word. It is used as written, with no upper-casing, both for Contains and as a
    /// regular expression pattern.
    /// </summary>
    public readonly string Word;
}
