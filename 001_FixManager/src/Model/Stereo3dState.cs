/*
 * Holds the results of the stereo 3D checks: error and warning lists and three on/off states,
 * filled by StereoHelper.GetStereo3dState through Refresh or RefreshAsync.
 */
using FixManager.Helpers;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FixManager.Model
{
	public enum StereoError
	{
		StereoDriverNotInstalled,
		StereoControllerDriverNotInstalled,
		GraphicsCardNotSupported
	}

	public enum StereoWarning
	{
		StereoSetupNotCompleted,
		Win10GeforceDllFixRequired
	}

	public class Stereo3dState
	{
		public List<StereoError> Errors { get; set; } = new List<StereoError>();
		public List<StereoWarning> Warnings { get; set; } = new List<StereoWarning>();
		public bool StereoEnabled { get; set; }
		public bool GlobalDriverHackEnabled { get; set; }
		public bool SpecialK2dDepthHackEnabled { get; set; }

		public void AddWarning(StereoWarning warning)
		{
			Warnings.Add(warning);
		}

		public void AddError(StereoError error)
		{
			Errors.Add(error);
		}

		public bool HasWarning(StereoWarning warning)
		{
			return Warnings.Contains(warning);
		}

		public bool HasError(StereoError error)
		{
			return Errors.Contains(error);
		}

		/// <summary>
		/// Replaces the lists instead of merging, so anything added with AddError or AddWarning
		/// before the call is gone afterwards.
		/// </summary>
		public void Refresh()
		{
			var state = StereoHelper.GetStereo3dState();
			Errors = state.Errors;
			Warnings = state.Warnings;
			StereoEnabled = state.StereoEnabled;
			GlobalDriverHackEnabled = state.GlobalDriverHackEnabled;
			SpecialK2dDepthHackEnabled = state.SpecialK2dDepthHackEnabled;
		}

		public Task RefreshAsync()
		{
			// Runs Refresh on a thread-pool thread, so the properties are assigned off the calling
			// thread.
			return Task.Run(() =>
			{
				Refresh();
			});
		}
	}
}
