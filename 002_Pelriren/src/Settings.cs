using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace Pelriren
{
	/// <summary>
	/// Remembers the text of the controls it is handed (account ID, service key, file paths) between
	/// runs, in one file per user and program. A control is known by its form's name and its own,
	/// so like-named boxes on different forms stay apart. Every instance in a program shares the
	/// same values, so whichever instance saves writes them all.
	/// </summary>
	internal class Settings
	{
		private static readonly string SettingsFile = Path.Combine(
			Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Pelriren",
			(Assembly.GetEntryAssembly()?.GetName().Name ?? "Pelriren") + ".settings");

		private static Dictionary<string, string> _values;

		/// <summary>
		/// The file is read on first use. It holds one tab-separated key and text a line.
		/// </summary>
		private static Dictionary<string, string> Values
		{
			get
			{
				if (_values == null)
				{
					_values = new Dictionary<string, string>();
					if (File.Exists(SettingsFile))
					{
						foreach (var line in File.ReadAllLines(SettingsFile))
						{
							var tab = line.IndexOf('\t');
							if (tab > 0)
								_values[line.Substring(0, tab)] = line.Substring(tab + 1);
						}
					}
				}
				return _values;
			}
		}

		/// <summary>
		/// Gives the control, and with recursive its child controls, the text remembered for them.
		/// Controls with nothing remembered keep their text.
		/// </summary>
		public void LoadControl(Control control, bool recursive)
		{
			string text;
			if (Values.TryGetValue(KeyOf(control), out text))
				control.Text = text;

			if (recursive)
			{
				foreach (Control child in control.Controls)
					LoadControl(child, true);
			}
		}

		/// <summary>
		/// Remembers the control's text in memory; Save writes it to the file.
		/// </summary>
		public void SaveControl(Control control)
		{
			Values[KeyOf(control)] = control.Text;
		}

		public void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
			var lines = new List<string>();
			foreach (var pair in Values)
			{
				// A line break would split the entry, so it is dropped from the text.
				lines.Add(pair.Key + "\t" + pair.Value.Replace("\r", "").Replace("\n", ""));
			}
			File.WriteAllLines(SettingsFile, lines);
		}

		private static string KeyOf(Control control)
		{
			var form = control.FindForm();
			return (form != null ? form.Name : string.Empty) + "." + control.Name;
		}
	}
}
