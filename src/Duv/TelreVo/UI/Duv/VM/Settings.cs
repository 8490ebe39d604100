/*
 * Static name-to-value store persisted as name=value lines in Settings.set in the working
 * directory. Load merges the file over existing entries, Save writes every entry back and silently
 * ignores write errors, and Get returns the supplied default for unknown names.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace TelreVo.UI.Duv.VM
{
	public class Settings
	{
		const string _SettingsFileName = "Settings.set";
		static Dictionary<string, string> _Settings = new Dictionary<string, string>();
		public static void Load()
		{
			if (!File.Exists(_SettingsFileName))
				return;

			foreach (string l in File.ReadAllLines(_SettingsFileName))
			{
				var x = l.IndexOf('=');
				// Splits at the first '=', so a value may itself contain '='. A line with no '='
				// gives IndexOf -1, and Substring then throws.
				_Settings[l.Substring(0, x)] = l.Substring(x + 1);
			}
		}

		public static void Save()
		{
			var lines = new List<string>();
			foreach (var key in _Settings.Keys)
			{
				lines.Add(key + "=" + _Settings[key]);
			}

			try
			{
				File.WriteAllLines(_SettingsFileName, lines);
			}
			catch (Exception)
			{ }
		}

		public static string Get(string name, string defaultValue)
		{
			if (!_Settings.ContainsKey(name))
				return defaultValue;

			return _Settings[name];
		}

		public static void Set(string name, string value)
		{
			_Settings[name] = value;
		}
	}
}
