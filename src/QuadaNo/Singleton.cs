/*
 * Lazily creates one shared T per closed generic type, locking so concurrent first reads construct
 * it once; the setter replaces or clears it without locking.
 */
namespace QuadaNo
{
	public class Singleton<T> : QuarevikObject where T : class, new()
	{
		private static T _instance;
		private static readonly object _syncLock = new object();
		public static T Instance
		{
            get
            {
                if (_instance == null)
                {
	                lock (_syncLock)
	                {
		                if (_instance == null)
		                {
			                _instance = new T();
		                }
	                }
                }

                return _instance;
            }
			set
			{
				_instance = value;
			}
		}
	}
}
