// Stand-in for Unity's services: PlayerPrefs, Resources, SystemInfo, WWW, Social, inspector attributes.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine.SocialPlatforms;

namespace UnityEngine {

	// One "key=t:value" line per entry (t = i, f or s), key and value URL-escaped.
	public static class PlayerPrefs {
		static Dictionary<string, string> prefs;
		static string loadedPath;

		static Dictionary<string, string> Prefs {
			get {
				if (prefs == null || loadedPath != EngineHost.playerPrefsPath) {
					loadedPath = EngineHost.playerPrefsPath;
					prefs = new Dictionary<string, string>();
					if (File.Exists(loadedPath)) {
						foreach (string line in File.ReadAllLines(loadedPath)) {
							int eq = line.IndexOf('=');
							if (eq > 0) prefs[System.Uri.UnescapeDataString(line.Substring(0, eq))] = System.Uri.UnescapeDataString(line.Substring(eq + 1));
						}
					}
				}
				return prefs;
			}
		}

		static string Get(string key, char type) {
			string v;
			return Prefs.TryGetValue(key, out v) && v[0] == type ? v.Substring(2) : null;
		}

		/// <summary>
		/// Each set writes the whole file straight away in this stub; Unity keeps changes in memory
		/// until Save is called or the application quits.
		/// </summary>
		static void Set(string key, char type, string value) {
			Prefs[key] = type + ":" + value;
			Save();
		}

		public static int GetInt(string key, int defaultValue = 0) {
			string v = Get(key, 'i');
			return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
		}
		public static string GetString(string key, string defaultValue = "") {
			return Get(key, 's') ?? defaultValue;
		}
		public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, 's', value); }

		public static void Save() {
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> kv in Prefs)
				lines.Add(System.Uri.EscapeDataString(kv.Key) + "=" + System.Uri.EscapeDataString(kv.Value));
			File.WriteAllLines(loadedPath, lines);
		}
	}

	public static class Resources {
		internal static Dictionary<string, Object> registry = new Dictionary<string, Object>();

		/// <summary>
		/// Finds only objects put in the registry under that exact path; Unity loads assets from
		/// Resources folders.
		/// </summary>
		public static Object Load(string path) {
			Object o;
			return registry.TryGetValue(path, out o) ? o : null;
		}
	}

	public static class SystemInfo {
		/// <summary>
		/// These are fixed texts here, where Unity reports the real device model and system.
		/// </summary>
		public static string deviceModel { get { return "Stand-in device"; } }
		public static string operatingSystem { get { return "Stand-in OS"; } }
	}

	public class WWW {
		// As Unity: UTF-8 bytes, space as '+', reserved and non-printable bytes as lowercase %xx.
		public static string EscapeURL(string s) {
			StringBuilder sb = new StringBuilder();
			foreach (byte b in Encoding.UTF8.GetBytes(s)) {
				if (b == ' ') sb.Append('+');
				else if (b < 32 || b > 126 || "@&;:<>=?\"'/\\!#%+$,{}|^[]`".IndexOf((char)b) >= 0) sb.Append('%').Append(b.ToString("x2"));
				else sb.Append((char)b);
			}
			return sb.ToString();
		}
	}

	public static class Social {
		class LocalUser : ILocalUser {
			public bool authenticated { get; private set; }

			public void Authenticate(System.Action<bool> callback) {
				authenticated = Application.internetReachability != NetworkReachability.NotReachable;
				EngineHost.output(authenticated ? "[signin] ok" : "[signin] failed");
				callback(authenticated);
			}
		}

		static ILocalUser user = new LocalUser();

		public static ILocalUser localUser { get { return user; } }

		public static void ShowLeaderboardUI() { EngineHost.output("[leaderboard] shown"); }
	}

	[System.AttributeUsage(System.AttributeTargets.Field)]
	public class HideInInspector : System.Attribute {
	}

	[System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : System.Attribute {
		public readonly string header;

		public HeaderAttribute(string header) { this.header = header; }
	}
}

namespace UnityEngine.SocialPlatforms {
	public interface ILocalUser {
		bool authenticated { get; }
		void Authenticate(System.Action<bool> callback);
	}
}
