/*
 * Wraps one shared ASP.NET Cache behind static Insert and Get calls. Entries expire at a fixed
 * time after insertion. If Init was never called, inserts are dropped and Get returns null.
 */
using System;
using System.Web;
using System.Web.Caching;
using System.Reflection;
using log4net;

namespace HttpCompMgr.Utils
{
    public class CacheAdapter
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
        private const int CACHE_DURATION = 12;
        static Cache m_Cache = null;

        public static void Init(Cache cache)
        {
            // Only the first Init call takes effect; any later call is ignored.
            if (m_Cache == null)
            {
                m_Cache = cache;
            }
        }
        
        public static void Insert(string key, object obj)
        {
            if (m_Cache != null)
            {
                // The expiry is absolute and TimeSpan.Zero means no sliding expiry, so an entry
                // inserted at 09:00 is dropped at 21:00 however often it is read.
                m_Cache.Insert(key, obj, null, DateTime.Now.AddHours(CACHE_DURATION), TimeSpan.Zero);
            }
        }

        public static object Get(string key)
        {
            if (m_Cache != null)
            {
                return m_Cache.Get(key);
            }
            return null;
        }
    }
}
