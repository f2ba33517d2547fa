/// <summary>
/// Holds one T, built eagerly by its parameterless constructor and returned by Instance.
/// </summary>
public class UA_Singleton<T> where T : class, new()
{
    private static T _instance = new T();
    public static T Instance
    {
        get
        {
            return _instance;
        }
    }
}
