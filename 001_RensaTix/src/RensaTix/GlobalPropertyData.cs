/*
 * Provides one lazily created, app-wide dictionary of objects keyed by string, reached through
 * Instance.
 */
namespace RensaTix
{


    public class GlobalPropertyData
    {

        /// <summary>
        /// Lazy's default mode builds the instance once, on first access, even across threads.
        /// </summary>
        private static readonly Lazy<GlobalPropertyData> instanceHolder =
        new Lazy<GlobalPropertyData>(() => new GlobalPropertyData());

        public static GlobalPropertyData Instance => instanceHolder.Value;

        private Dictionary<string, object> _properties;

        /// <summary>
        /// The constructor is public, so other instances with their own dictionaries can also be
        /// made.
        /// </summary>
        public GlobalPropertyData()
        {
            _properties = new Dictionary<string, object>();
        }

        public Dictionary<string, object> Properties { get => _properties; private set => _properties = value; }
    }



}
