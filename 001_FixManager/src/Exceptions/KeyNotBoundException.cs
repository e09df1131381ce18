using System;

namespace FixManager.Exceptions
{
	/// <summary>
	/// Thrown when a hotkey has no key bound to it.
	/// </summary>
	public class KeyNotBoundException : Exception
	{
		public KeyNotBoundException(string message) : base(message)
		{
		}
	}
}
