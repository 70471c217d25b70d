/// <summary>
/// Packet ids of actor requests sent through the ADObject.
/// </summary>
public enum ePD : ushort
{
	Rq_GestureMotion = 1,
}
