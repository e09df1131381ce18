/*
 * Holds VR errors, warnings, headset name and framerate limit; Refresh replaces all four with the
 * state returned by VrHelper.GetVrState, and RefreshAsync runs that same refresh on a thread-pool
 * task.
 */
using FixManager.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FixManager.Model
{
	public class VrState
	{
		public List<VrError> Errors { get; set; } = new List<VrError>();
		public List<VrWarning> Warnings { get; set; } = new List<VrWarning>();
		public string HeadsetName { get; set; }

		public string FramerateLimit { get; set; }

		public VrState()
		{
			Errors = new List<VrError>();
			Warnings = new List<VrWarning>();
			HeadsetName = string.Empty;
			FramerateLimit = string.Empty;
		}

		public void AddWarning(VrWarning warning)
		{
			Warnings.Add(warning);
		}

		public void AddError(VrError error)
		{
			Errors.Add(error);
		}

		public bool HasWarning(VrWarning warning)
		{
			return Warnings.Contains(warning);
		}

		public bool HasError(VrError error)
		{
			return Errors.Contains(error);
		}

		public void Refresh()
		{
			var state = VrHelper.GetVrState();
			// The lists are swapped by reference, not merged, so a list taken from Errors or
			// Warnings before a refresh keeps its old contents afterwards.
			Errors = state.Errors;
			Warnings = state.Warnings;
			HeadsetName = state.HeadsetName;
			FramerateLimit = state.FramerateLimit;
		}

		public Task RefreshAsync()
		{
			return Task.Run(() => 
			{
				Refresh();
			});
		}
	}
}
