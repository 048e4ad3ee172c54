/// <summary>
/// Lazily builds one T through its public parameterless constructor. Nothing is locked, so the
/// first access should come from a single thread.
/// </summary>
public class CSingleton<T> where T : new()
{
	private static T instance;

	private CSingleton()
	{
	}

	public static T ࢇ {
		get {
			if( instance == null ) {
				instance = new T();
			}
			return instance;
		}
	}
}
