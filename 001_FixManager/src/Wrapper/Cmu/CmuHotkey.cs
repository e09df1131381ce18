using IniParser.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FixManager.Wrapper.Cmu
{
	/// <summary>
	/// Wraps one entry of Key_Settings. Every property reads and writes the shared IniData
	/// directly, so no state is cached here.
	/// </summary>
	public class CmuHotkey : NotifyPropertyChanged, IComparable<CmuHotkey>
	{
		private IniData _IniData;
		public string IniKeyName;

		/// <summary>
		/// Initializes a new CMUKey
		/// </summary>
		/// <param name="iniKeyName"></param>
		/// <param name="iniData"></param>
		public CmuHotkey(string iniKeyName, IniData iniData)
		{
			IniKeyName = iniKeyName;
			_IniData = iniData;

			// The placeholder guarantees the four components that GetValue and SetValue expect.
			if (_IniData["Key_Settings"][iniKeyName] == null)
				_IniData["Key_Settings"][iniKeyName] = "NewKey(None, -1, -1, once)";
		}

		/// <summary>
		/// name of the virtual input key
		/// </summary>
		public string VirtualKey
		{
			get { return KeyConverter.ConvertToKeySymbolName(GetValue(KeyComponent.VirtualKey)); }
			set { SetValue(KeyConverter.ConvertToKeySymbolName(value), KeyComponent.VirtualKey); OnPropertyChanged(nameof(VirtualKey)); }
		}

		/// <summary>
		/// Get the friendly name of the virtual input key
		/// </summary>
		public string FriendlyKeyName
		{
			get { return KeyConverter.GetFriendlyName(VirtualKey); }
		}

		/// <summary>
		/// info comment of the key
		/// </summary>
		public string KeyInfo
		{
			// Only the last comment above the key is treated as its info text.
			get { Console.WriteLine("get"); return _IniData.Sections.GetSectionData("Key_Settings")?.Keys.GetKeyData(IniKeyName)?.Comments.LastOrDefault()?.Content ?? ""; }
			set
			{
				var comment = _IniData.Sections.GetSectionData("Key_Settings")?.Keys.GetKeyData(IniKeyName)?.Comments.LastOrDefault();
				if (comment == null)
					_IniData.Sections.GetSectionData("Key_Settings")?.Keys.GetKeyData(IniKeyName)?.Comments.Add(new IniParser.Model.Comment(value));
				else
					comment.Content = value;

				OnPropertyChanged(nameof(KeyInfo));
			}
		}

		/// <summary>
		/// value controlling separation change within game
		/// </summary>
		public string SeparationFactor
		{
			get { return GetValue(KeyComponent.SeparationFactor); }
			set { SetValue(value, KeyComponent.SeparationFactor); OnPropertyChanged(nameof(SeparationFactor)); }
		}

		/// <summary>
		/// value controlling convergence change within game
		/// </summary>
		public string ConvergenceValue
		{
			get { return GetValue(KeyComponent.ConvergenceValue); }
			set
			{
				// "0" is ignored, neither stored nor notified, so the previous value stays.
				if (value != "0")
				{
					SetValue(value, KeyComponent.ConvergenceValue); OnPropertyChanged(nameof(ConvergenceValue));
				}
			}
		}

		/// <summary>
		/// activation type of the key
		/// </summary>
		public string Type
		{
			get { var val = GetValue(KeyComponent.Type); return !string.IsNullOrEmpty(val) ? val : "once"; }
			set { SetValue(value, KeyComponent.Type); OnPropertyChanged(nameof(Type)); }
		}

		/// <summary>
		/// gets a value from the NewKey(....) string at the specified position
		/// </summary>
		/// <param name="keyComponent"></param>
		private string GetValue(KeyComponent keyComponent)
		{
			if (!string.IsNullOrEmpty(_IniData["Key_Settings"]?[IniKeyName]))
			{
				// "NewKey(VK_F1, 50, 0.5, hold)" splits into VK_F1, 50, 0.5 and hold. Any count
				// other than four returns "".
				var newKeyString = _IniData["Key_Settings"][IniKeyName].Replace("NewKey(", string.Empty, StringComparison.OrdinalIgnoreCase).Replace(")", string.Empty);
				var conponents = newKeyString.Split(',');
				if (conponents.Length == 4)
					return conponents[(int)keyComponent].Trim();
			}
			return "";
		}

		/// <summary>
		/// sets a value at the specified position of the NewKey(...) string
		/// </summary>
		/// <param name="value"></param>
		/// <param name="keyComponent"></param>
		private void SetValue(string value, KeyComponent keyComponent)
		{
			// The other three parts are read back through the getters. If the stored string is
			// malformed they are "" (Type becomes "once"), and the rebuilt string keeps those
			// values.
			var comps = new List<string>() { VirtualKey, SeparationFactor, ConvergenceValue, Type };
			comps[(int)keyComponent] = value;

			_IniData["Key_Settings"][IniKeyName] = "NewKey(" + comps[0] + ", " + comps[1] + ", " + comps[2] + ", " + comps[3] + ")";
		}
		public int CompareTo(CmuHotkey other)
		{
			return this.VirtualKey.CompareTo(other.VirtualKey);
		}
	}
}
