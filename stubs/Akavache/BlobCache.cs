// Stand-in for the Akavache package (not served here): BlobCache.LocalMachine and the object
// extensions that CyvoVik.XForms.Data calls. Objects are kept for real under their key, in memory, for the
// life of the process; an absolute expiration, when given, is honoured.
using System;
using System.Collections.Concurrent;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace Akavache
{
    public interface IBlobCache
    {
        bool TryGet(string key, out object value);
        void Insert(string key, object value, DateTimeOffset? absoluteExpiration);
    }

    public static class BlobCache
    {
        public static IBlobCache LocalMachine { get; } = new InMemoryBlobCache();
    }

    public class InMemoryBlobCache : IBlobCache
    {
        private readonly ConcurrentDictionary<string, (object Value, DateTimeOffset? Expires)> entries =
            new ConcurrentDictionary<string, (object, DateTimeOffset?)>();

        public bool TryGet(string key, out object value)
        {
            value = null;
            if (!entries.TryGetValue(key, out var entry))
                return false;
            if (entry.Expires.HasValue && entry.Expires.Value <= DateTimeOffset.Now)
            {
                entries.TryRemove(key, out _);
                return false;
            }
            value = entry.Value;
            return true;
        }

        /// <summary>
        /// Stores the object itself, unlike Akavache, which stores it as serialized JSON, so each
        /// read there gets its own deserialized copy; here every reader of a key shares one
        /// instance.
        /// </summary>
        public void Insert(string key, object value, DateTimeOffset? absoluteExpiration) =>
            entries[key] = (value, absoluteExpiration);
    }

    public static class JsonSerializationMixin
    {
        public static IObservable<T> GetOrFetchObject<T>(this IBlobCache cache, string key,
            Func<Task<T>> fetchFunc, DateTimeOffset? absoluteExpiration = null)
        {
            return Observable.FromAsync(async () =>
            {
                if (cache.TryGet(key, out var stored) && stored is T known)
                    return known;
                var fetched = await fetchFunc().ConfigureAwait(false);
                cache.Insert(key, fetched, absoluteExpiration);
                return fetched;
            });
        }

        public static IObservable<Unit> InsertObject<T>(this IBlobCache cache, string key, T value,
            DateTimeOffset? absoluteExpiration = null)
        {
            cache.Insert(key, value, absoluteExpiration);
            return Observable.Return(Unit.Default);
        }
    }
}

namespace Akavache.Sqlite3
{
    /// <summary>Stand-in: named by CyvoVik.XForms.Data's LinkerPreserve only.</summary>
    public class SQLitePersistentBlobCache : InMemoryBlobCache
    {
    }
}
