using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One launch of the game: the engine, the game and the host in a fresh load context, driven
// through Program.Main and Program.Run with the console redirected, as the example program runs.
public sealed class Launch {
	static readonly string dir = Path.GetDirectoryName(typeof(Launch).Assembly.Location);
	static readonly string[] own = { "UnityEngine", "Game", "Example" };

	sealed class Context : AssemblyLoadContext {
		public Context() : base(true) { }
		protected override Assembly Load(AssemblyName n) {
			return own.Contains(n.Name) ? LoadFromAssemblyPath(Path.Combine(dir, n.Name + ".dll")) : null;
		}
	}

	readonly Assembly[] asm;
	public readonly string prefs;
	public string output = "";

	// Runs Program.Main on the PlayerPrefs file with the script as standard input.
	public Launch(string prefs, string script) {
		this.prefs = prefs;
		Context c = new Context();
		asm = own.Select(n => c.LoadFromAssemblyName(new AssemblyName(n))).ToArray();
		Console(script, () => T("Program").GetMethod("Main").Invoke(null, new object[] { new[] { prefs } }));
	}

	// Plays more commands in this launch (Program.Run, one line each); returns what they printed.
	public string Play(string script) {
		return Console("", () => {
			foreach(string line in script.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0))
				T("Program").GetMethod("Run").Invoke(null, new object[] { line });
		});
	}

	string Console(string input, Action run) {
		TextReader oldIn = System.Console.In;
		TextWriter oldOut = System.Console.Out;
		StringWriter w = new StringWriter();
		System.Console.SetIn(new StringReader(input));
		System.Console.SetOut(w);
		try {
			run();
		}
		finally {
			System.Console.SetIn(oldIn);
			System.Console.SetOut(oldOut);
		}
		output += w.ToString();
		return w.ToString();
	}

	// A PlayerPrefs file of its own for each test, with "Key=t:value" lines written first.
	public static string Prefs(params string[] lines) {
		string path = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
		File.WriteAllLines(path, lines);
		return path;
	}

	public static string LastLaunch(int daysAgo) {
		return "LastLaunch=s:" + DateTime.Today.AddDays(-daysAgo).Ticks;
	}

	// A returning player: one round played, today's daily bonus taken, so the menu shows.
	public static Launch Menu(string script = "wait 6", params string[] more) {
		return new Launch(Prefs(new[] { "RoundCount=i:1", "FirstTimePlaying=i:0", "MeetingFirstTime=i:0", LastLaunch(0) }.Concat(more).ToArray()), script);
	}

	public string Pref(string key) {
		Match m = Regex.Match(File.ReadAllText(prefs), "^" + key + "=[a-z](?:%3A|:)(.*)$", RegexOptions.Multiline);
		return m.Success ? Uri.UnescapeDataString(m.Groups[1].Value) : null;
	}

	// Reflection on the launch's own types.
	public Type T(string name) {
		foreach(string n in new[] { name, "UnityEngine." + name, "UnityEngine.UI." + name, "TMPro." + name })
			foreach(Assembly a in asm)
				if(a.GetType(n) != null) return a.GetType(n);
		throw new ArgumentException("no type " + name);
	}

	const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;

	static MemberInfo Member(Type t, string name) {
		for(; t != null; t = t.BaseType) {
			MemberInfo m = (MemberInfo)t.GetField(name, All) ?? t.GetProperty(name, All);
			if(m != null) return m;
		}
		throw new ArgumentException("no member " + name);
	}

	public dynamic Static(string type, string name) {
		MemberInfo m = Member(T(type), name);
		return m is FieldInfo f ? f.GetValue(null) : ((PropertyInfo)m).GetValue(null);
	}

	public void SetStatic(string type, string name, object v) {
		MemberInfo m = Member(T(type), name);
		if(m is FieldInfo f) f.SetValue(null, v);
		else ((PropertyInfo)m).SetValue(null, v);
	}

	public dynamic Find(string name) {
		return T("GameObject").GetMethod("Find").Invoke(null, new object[] { name });
	}

	public dynamic Tagged(string tag) {
		return T("GameObject").GetMethod("FindGameObjectsWithTag").Invoke(null, new object[] { tag });
	}

	public dynamic Comp(object go, string type) {
		return go.GetType().GetMethod("GetComponent", new[] { typeof(Type) }).Invoke(go, new object[] { T(type) });
	}

	public dynamic Comp(string name, string type) {
		return Comp(Find(name), type);
	}

	public dynamic V3(float x, float y, float z = 0) {
		return Activator.CreateInstance(T("Vector3"), x, y, z);
	}

	public dynamic Leaf { get { return Static("Scenes", "leaf"); } }
	public dynamic Data { get { return Static("DataScript", "instance"); } }

	// A circle of that type made by the game's spawner and started, then put on the bird.
	public dynamic Catch(int type, string after = "wait 0.1") {
		dynamic c = Data.NewCircle(type, 0, (float)Leaf.time, -1, 1f, V3(0, 8));
		Play(type >= 6 ? "wait 0.9" : "wait 0.02");
		return OnBird(c, after);
	}

	// Places the circle on the bird, so the engine's trigger dispatch hands it to Leaf, and plays on.
	public dynamic OnBird(dynamic c, string after = "wait 0.1") {
		dynamic body = Leaf.myBody.transform.position;
		c.transform.position = V3((float)body.x, (float)body.y, 0.1f);
		Play(after);
		return c;
	}

	// A round from the menu; quiet holds back the spawner and pools the circle already out, so
	// only the test's circles fall.
	public static Launch Round(bool quiet = true, params string[] prefs) {
		Launch g = Menu("wait 6\nclick ButtonPlay\nwait 1", prefs);
		if(quiet) {
			g.SetStatic("RTMPListener", "additiveInterval", 1e6f);
			foreach(object c in g.Tagged("Circle")) g.Comp(c, "Circle").Reset();
		}
		return g;
	}

	public Screen Screen() {
		return new Screen(Play("screen"));
	}
}

// The last "== screen" block: panels, figures and visible texts.
public sealed class Screen {
	public readonly string panels, bird;
	public readonly int score, stage, coins;
	public readonly float timeScale;
	public readonly List<string> texts = new List<string>();

	public Screen(string output) {
		string block = output.Substring(output.LastIndexOf("== screen"));
		string[] lines = block.Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
		panels = lines[1].Substring("panels:".Length).Trim();
		Match m = Regex.Match(lines[2], @"score (-?\d+) \| stage (\d+) \| coins (-?[\d,]+) \| timeScale ([\d.]+) \| bird (.*)");
		score = int.Parse(m.Groups[1].Value);
		stage = int.Parse(m.Groups[2].Value);
		coins = int.Parse(m.Groups[3].Value.Replace(",", ""));
		timeScale = float.Parse(m.Groups[4].Value, CultureInfo.InvariantCulture);
		bird = m.Groups[5].Value;
		for(int i = 3; i < lines.Length && lines[i] != "=="; i++)
			texts.Add(lines[i].Substring("text ".Length));
	}

	// The text shown by the object of that name ("Name" or "Parent/Name"), or null.
	public string Text(string name) {
		foreach(string t in texts) {
			int colon = t.IndexOf(": ");
			string n = t.Substring(0, colon);
			if(n == name || n.EndsWith("/" + name)) return t.Substring(colon + 2);
		}
		return null;
	}

	public bool Shows(string text) {
		return texts.Any(t => t.Contains(text));
	}
}
