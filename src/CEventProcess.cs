/// <summary>
/// A running event of the server's event list; isError marks one asked for that is not there.
/// </summary>
public class CEventProcess
{
	public E_EVENT_TYPE m_eType;
	// The shop product the event is tied to.
	public int m_nValue;
	public string name = string.Empty;
	public bool isError;
}
