namespace Pelvavik
{
    /// <summary>
    /// A plain (not MonoBehaviour) singleton, made with new T() on first use; it lives for the whole
    /// process, across scene loads.
    /// </summary>
    public class Singleton<T> where T : class, new()
    {
        private static T instance;

        public static T Instance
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
}
