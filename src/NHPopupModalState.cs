/// <summary>
/// Holds a modal popup's reply, which starts as Invalid until set.
/// </summary>
public class NHPopupModalState
{
	public PopupReply reply = PopupReply.Invalid;
}
