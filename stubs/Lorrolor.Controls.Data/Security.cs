// Stand-in for the Lorrolor platform: the user identity and its preferences (kept in memory).
using System;
using System.Collections.Concurrent;

namespace Lorrolor.Security
{
    public class UserIdentity
    {
        public static UserIdentity Current { get; } = new UserIdentity();

        public UserPreference UserPreference { get; } = new UserPreference();
    }

    public interface IPreference
    {
        DateTime WorkDate { get; }

        PreferenceSection GetSection(string name);
    }

    public class UserPreference : IPreference
    {
        private readonly ConcurrentDictionary<string, PreferenceSection> sections = new ConcurrentDictionary<string, PreferenceSection>();

        public DateTime WorkDate { get; set; } = DateTime.Today;

        public PreferenceSection GetSection(string name)
        {
            return sections.GetOrAdd(name ?? "", _ => new PreferenceSection());
        }
    }

    public class PreferenceSection
    {
        private readonly ConcurrentDictionary<string, object> values = new ConcurrentDictionary<string, object>();

        public T GetValue<T>(string key)
        {
            if (key == null || !values.TryGetValue(key, out object value) || value == null)
            {
                return default(T);
            }
            return value is T typed ? typed : (T)Convert.ChangeType(value, typeof(T));
        }

        public void SetValue(string key, object value)
        {
            values[key] = value;
        }
    }
}
