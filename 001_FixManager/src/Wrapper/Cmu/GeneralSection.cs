/*
 * Exposes the "General" section of a parsed CMU ini as typed properties that read and write the
 * shared IniData directly and raise a change notification after each write. Getters parse the
 * stored text and fall back to fixed defaults when a key is missing or cannot be parsed. Quoted
 * string values are stored with surrounding quotes and returned without any. RefreshProperties
 * must be called when the ini data is replaced, because the instance keeps only one IniData
 * reference.
 */
using System;
using System.Globalization;
using System.Linq;

namespace FixManager.Wrapper.Cmu
{
	public class GeneralSection : NotifyPropertyChanged
	{
		private IniParser.Model.IniData _IniData;
		/// <summary>
		/// Fallbacks used when the stored text is missing or cannot be parsed.
		/// </summary>
		private static int _DefaultValueAutoStartDelay = 15;
		private static bool _DefaultValueAutoStart = false; 
		private static bool _DefaultValue2DDEnableUpdates = false; 

		public GeneralSection(IniParser.Model.IniData iniData)
		{
			_IniData = iniData;
		}

		public string GameExecutable
		{
			get { return RemoveQuotes(_IniData["General"]?["GameExecutable"]); }
			set { _IniData["General"]["GameExecutable"] = AddMissingQuotes(value); OnPropertyChanged(nameof(GameExecutable)); }
		}

		public bool AutoStart
		{
			get
			{
				bool result = false;
				// A missing key is parsed as "false", so only text that fails bool parsing, such
				// as "yes", reaches the default.
				if (bool.TryParse(_IniData["General"]?["AutoStart"] ?? "false", out result))
					return result;

				return _DefaultValueAutoStart;
			}
			set { _IniData["General"]["AutoStart"] = value.ToString().ToLower(); OnPropertyChanged(nameof(AutoStart)); }
		}

		public int AutoStartDelay
		{
			get
			{
				int result = 0;
				// A missing key parses the default's own text, so both missing and malformed
				// values give 15.
				if (int.TryParse(_IniData["General"]?["AutoStartDelay"]?? _DefaultValueAutoStartDelay.ToString(), out result))
					return result;

				return _DefaultValueAutoStartDelay;
			}
			set { _IniData["General"]["AutoStartDelay"] = value.ToString(); OnPropertyChanged(nameof(AutoStartDelay)); }
		}

		public bool _2DDEnableUpdates
		{
			get
			{
				bool result = false;
				// Without a key, TryParse receives null and fails, falling through to the default.
				if (bool.TryParse(_IniData["General"]?["2DDEnableUpdates"], out result))
					return result;

				return _DefaultValue2DDEnableUpdates;
			}
			set { _IniData["General"]["2DDEnableUpdates"] = value.ToString().ToLower(); OnPropertyChanged(nameof(_2DDEnableUpdates)); }
		}

		public string StereoTexture
		{
			get
			{
				return _IniData["General"]?["StereoTexture"] ?? "0x0";
			}
			set { _IniData["General"]["StereoTexture"] = value; OnPropertyChanged(nameof(StereoTexture)); }
		}

		public string _2DDHUDSettings
		{
			get { return _IniData["General"]?["2DDHUDSettings"]; }
			set { _IniData["General"]["2DDHUDSettings"] = value; OnPropertyChanged(nameof(_2DDHUDSettings)); }
		}

		public double _2DDConvergence
		{
			get
			{
				double result = 0;
				// The invariant culture reads "0.8" as 0.8 on any machine locale; missing or bad
				// text gives 0.8.
				if (double.TryParse(_IniData["General"]?["2DDConvergence"], NumberStyles.Any, CultureInfo.InvariantCulture, out result))
					return result;
				return 0.8;
			}
			// The format drops trailing zeros: 1.0 is stored as "1" and 0.8 as "0.8".
			set { _IniData["General"]["2DDConvergence"] = value.ToString("0.##########", CultureInfo.InvariantCulture); OnPropertyChanged(nameof(_2DDConvergence)); } // never use value.ToString, because of comma vs period
		}

		public string _2DD_Notes
		{
			get { return RemoveQuotes(_IniData["General"]?["2DD_Notes"]); }
			set { _IniData["General"]["2DD_Notes"] = AddMissingQuotes(value); OnPropertyChanged(nameof(_2DD_Notes)); }
		}

		/// <summary>
		/// Adds missing quotes to the string so it has quotes at the start AND at the end
		/// </summary>
		/// <param name="text"></param>
		private string AddMissingQuotes(string text)
		{
			if (text == null)
				text = string.Empty;
			// For example, abc becomes "abc" and "abc becomes "abc", while text that is already
			// quoted stays unchanged.
			if (!text.StartsWith("\""))
				text = "\"" + text;
			if (!text.EndsWith("\""))
				text = text + "\"";

			return text;
		}

		public void RefreshProperties(IniParser.Model.IniData iniData)
		{
			_IniData = iniData;

			// Each self-assignment reads from the new data and writes back the normalized form, so
			// "True" for AutoStart becomes "true" and an unquoted executable gains quotes, firing
			// a change notification for every property.
			AutoStart = AutoStart;
			AutoStartDelay = AutoStartDelay;
			GameExecutable = GameExecutable;
			StereoTexture = StereoTexture;
			_2DDConvergence = _2DDConvergence;
			_2DDEnableUpdates = _2DDEnableUpdates;
			_2DDHUDSettings = _2DDHUDSettings;
			_2DD_Notes = _2DD_Notes;
		}

		/// <summary>
		/// Strips the text from all quotes
		/// </summary>
		/// <param name="text"></param>
		/// <returns></returns>
		private string RemoveQuotes(string text)
		{
			// Every quote is removed, including any inside the text; null stays null.
			return text?.Replace("\"", string.Empty) ?? text;
		}
	}
}
