// A stand-in for the game engine: time, screen, application, log, player preferences, scenes.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace UnityEngine
{
	// A fixed 1/60 s a frame.
	public static class Time
	{
		internal static int frames;
		internal static float fixedDue;
		static float fixedStep = 0.02f;
		static readonly Stopwatch watch = Stopwatch.StartNew();

		/// <summary>
		/// Unity gives the measured length of the last frame instead.
		/// </summary>
		public static float deltaTime { get { return 1f / 60f; } }
		public static float time { get { return (float)(frames / 60.0); } }
		public static float realtimeSinceStartup { get { return (float)watch.Elapsed.TotalSeconds; } }

		public static float fixedDeltaTime
		{
			get { return fixedStep; }
			set { fixedStep = Math.Max(0.0001f, value); }
		}

		internal static void Reset()
		{
			frames = 0;
			fixedDue = 0f;
			fixedStep = 0.02f;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed values here; Unity reports the real window or screen size in pixels.
		/// </summary>
		public static int width { get { return 1920; } }
		public static int height { get { return 1080; } }
	}

	public static class Application
	{
		internal static bool cancelled;

		// The data folder beside the program.
		public static string dataPath
		{
			get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data"); }
		}

		public static bool isEditor { get { return false; } }
		public static int targetFrameRate { get; set; }
		public static bool runInBackground { get; set; }

		// Calls OnApplicationQuit on the live behaviours; the loop ends unless one of them cancels.
		public static void Quit()
		{
			cancelled = false;
			Host.CallQuit();
			if (!cancelled)
			{
				Host.RequestQuit();
			}
		}

		public static void CancelQuit()
		{
			cancelled = true;
		}
	}

	// Everything goes to standard error.
	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Error.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.Error.WriteLine("Warning: " + message);
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine("Error: " + message);
		}

		public static void LogError(object message, Object context)
		{
			// The context object is dropped; Unity uses it to point at that object in the editor.
			LogError(message);
		}

		public static void LogException(Exception exception)
		{
			Console.Error.WriteLine(exception.GetType().Name + ": " + exception.Message + Environment.NewLine + exception.StackTrace);
		}
	}

	// Kept in ~/.config/wargame/playerprefs.txt (one "key<TAB>value" a line, escaped), written on
	// every change and read at first use.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;

		static string FilePath
		{
			get
			{
				string home = Environment.GetEnvironmentVariable("HOME");
				if (string.IsNullOrEmpty(home))
				{
					home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
				}
				return Path.Combine(Path.Combine(Path.Combine(home, ".config"), "wargame"), "playerprefs.txt");
			}
		}

		static Dictionary<string, string> Values()
		{
			if (values == null)
			{
				values = new Dictionary<string, string>();
				if (File.Exists(FilePath))
				{
					foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
					{
						int tab = line.IndexOf('\t');
						if (tab > 0)
						{
							values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
						}
					}
				}
			}
			return values;
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					char c = s[++i];
					sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
				}
				else
				{
					sb.Append(s[i]);
				}
			}
			return sb.ToString();
		}

		internal static void Forget()
		{
			values = null;
		}

		public static string GetString(string key)
		{
			string v;
			return Values().TryGetValue(key, out v) ? v : "";
		}

		public static void SetString(string key, string value)
		{
			Values()[key] = value ?? "";
			// Saving on every change differs from Unity, which keeps changes in memory until Save
			// is called or the application quits.
			Save();
		}

		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, string> kv in Values())
			{
				sb.Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value)).Append('\n');
			}
			File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		internal string sceneName;

		public string name { get { return sceneName ?? ""; } }
	}

	public static class SceneManager
	{
		// At the end of the current frame (at once outside a frame): every scene object goes and the
		// builder registered with Host.RegisterScene makes the new scene.
		public static void LoadScene(string sceneName)
		{
			Host.LoadScene(sceneName);
		}

		public static Scene GetActiveScene()
		{
			Scene s = new Scene();
			s.sceneName = Host.activeScene;
			return s;
		}
	}
}
