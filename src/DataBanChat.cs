using UnityEngine;

public class DataBanChat
{
    /// <summary>
    /// Resource name of the banned chat word table.
    /// </summary>
    public const string DATA_PATH = "BanChat";
	
    /// <summary>
    /// A banned word. It is compared after upper-casing, as plain text.
    /// </summary>
    public readonly string Word;
}
