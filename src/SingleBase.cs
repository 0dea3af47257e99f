/// <summary>
/// Plain (non-MonoBehaviour) singleton, created on first use.
/// </summary>
public class SingleBase<T> where T : new()
{
    private static T instance;

    /// <summary>
    /// The one instance of T.
    /// </summary>
    public static T getInstance
    {
        get
        {
            if (instance == null)
            {
                instance = new T();
            }
            return instance;
        }
    }
}
