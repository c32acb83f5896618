/// <summary>
/// Holds one instance of T, created with new T() by the static initializer and read through I.
/// </summary>
public class Singleton<T> where T : class, new()
{
	public Singleton() { }

	public static T I
	{
		get
		{
			return singleton;
		}
	}
	private static readonly T singleton = new T();
}
