namespace Evvezo.Utils
{
    /// <summary>
    /// A plain shared object, made on first use.
    /// </summary>
    public class Singleton<T> where T : class, new()
    {
        private static T current;

        public static T Instance
        {
            get
            {
                if (current == null)
                {
                    current = new T();
                }
                return current;
            }
        }

        public static T instance
        {
            get { return Instance; }
        }
    }
}
