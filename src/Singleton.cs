/// <summary>
/// Lazily builds one T with its parameterless constructor on the first Instance read and returns
/// that same T afterwards.
/// </summary>
public abstract class Singleton<T> where T : class, new()
{
    private static T instance;


    protected Singleton()
    {}

    public static T Instance
    {
        get {
            if (instance == null)
            {
                instance = new T();
            }
            
            return instance;
        }
    }
}
