/// <summary>
/// Creates one T with its parameterless constructor on first access, then returns that same object
/// from every accessor.
/// </summary>
public class CSingleton<T> where T : new()
{
	private static T m_instance;

	private CSingleton()
	{
	}

	public static T Instance {
		get {
			if( m_instance == null ) {
				m_instance = new T();
			}
			return m_instance;
		}
	}

	public static T instance { get { return Instance; } }
	public static T It { get { return Instance; } }
	public static T GetInstance() { return Instance; }
}
