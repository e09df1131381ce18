/*
 * Defines the codes a CMU hotkey can hold, with Description attributes as display texts. The first
 * enum is the Windows virtual-key set, where each code fits in one byte. The second enum is the
 * Xbox controller buttons as single-bit values. KeyComponent gives the position of each field in a
 * NewKey hotkey line, so that code reading such a line can pick a field by index rather than by a
 * bare number.
 */
using System.ComponentModel;

namespace FixManager.Wrapper.Cmu
{
	/// <summary>
	/// The Windows virtual key codes (names as in WinUser.h; digits D0-D9, letters A-Z), with a friendly name where the symbol name is not one
	/// </summary>
	public enum VirtualKey : int
	{
		/// <summary>
		/// 0 means no key. StereoHotkeyConverter shows a hotkey value of 0 as "None" and treats a
		/// low byte of 0 as having no key part. Every other member lies in 0x01-0xFE, inside the
		/// 0xFF mask that the converter applies.
		/// </summary>
		None = 0x00,
		[Description("Mouse Left")]
		VK_LBUTTON = 0x01,
		[Description("Mouse Right")]
		VK_RBUTTON = 0x02,
		VK_CANCEL = 0x03,
		[Description("Mouse Middle")]
		VK_MBUTTON = 0x04,
		[Description("Mouse X1")]
		VK_XBUTTON1 = 0x05,
		[Description("Mouse X2")]
		VK_XBUTTON2 = 0x06,
		[Description("Backspace")]
		VK_BACK = 0x08,
		VK_TAB = 0x09,
		VK_CLEAR = 0x0C,
		[Description("Enter")]
		VK_RETURN = 0x0D,
		/// <summary>
		/// These are the generic modifier keys. In a Stereo3D hotkey the modifiers are not stored
		/// as these codes. They are bits above the key byte, so 0x254 is Ctrl (0x200) plus T (0x54)
		/// and displays as "Ctrl + T".
		/// </summary>
		VK_SHIFT = 0x10,
		[Description("Ctrl")]
		VK_CONTROL = 0x11,
		[Description("Alt")]
		VK_MENU = 0x12,
		VK_PAUSE = 0x13,
		[Description("CapsLock")]
		VK_CAPITAL = 0x14,
		[Description("Esc")]
		VK_ESCAPE = 0x1B,
		[Description("Space")]
		VK_SPACE = 0x20,
		[Description("PageUp")]
		VK_PRIOR = 0x21,
		[Description("PageDown")]
		VK_NEXT = 0x22,
		VK_END = 0x23,
		VK_HOME = 0x24,
		VK_LEFT = 0x25,
		VK_UP = 0x26,
		VK_RIGHT = 0x27,
		VK_DOWN = 0x28,
		VK_SELECT = 0x29,
		VK_PRINT = 0x2A,
		VK_EXECUTE = 0x2B,
		[Description("PrintScreen")]
		VK_SNAPSHOT = 0x2C,
		VK_INSERT = 0x2D,
		VK_DELETE = 0x2E,
		VK_HELP = 0x2F,
		/// <summary>
		/// Digits and letters equal their ASCII codes: D0 is 0x30 for '0' and A is 0x41 for 'A'.
		/// The digits carry the digit itself as their Description. The letters need none, because
		/// their member name already is the letter.
		/// </summary>
		[Description("0")]
		D0 = 0x30,
		[Description("1")]
		D1 = 0x31,
		[Description("2")]
		D2 = 0x32,
		[Description("3")]
		D3 = 0x33,
		[Description("4")]
		D4 = 0x34,
		[Description("5")]
		D5 = 0x35,
		[Description("6")]
		D6 = 0x36,
		[Description("7")]
		D7 = 0x37,
		[Description("8")]
		D8 = 0x38,
		[Description("9")]
		D9 = 0x39,
		A = 0x41,
		B = 0x42,
		C = 0x43,
		D = 0x44,
		E = 0x45,
		F = 0x46,
		G = 0x47,
		H = 0x48,
		I = 0x49,
		J = 0x4A,
		K = 0x4B,
		L = 0x4C,
		M = 0x4D,
		N = 0x4E,
		O = 0x4F,
		P = 0x50,
		Q = 0x51,
		R = 0x52,
		S = 0x53,
		T = 0x54,
		U = 0x55,
		V = 0x56,
		W = 0x57,
		X = 0x58,
		Y = 0x59,
		Z = 0x5A,
		VK_LWIN = 0x5B,
		VK_RWIN = 0x5C,
		VK_APPS = 0x5D,
		VK_SLEEP = 0x5F,
		/// <summary>
		/// The numpad digits 0x60-0x69 are separate codes from the top-row digits 0x30-0x39. They
		/// are named "Numpad n" so that the two can be told apart.
		/// </summary>
		[Description("Numpad 0")]
		VK_NUMPAD0 = 0x60,
		[Description("Numpad 1")]
		VK_NUMPAD1 = 0x61,
		[Description("Numpad 2")]
		VK_NUMPAD2 = 0x62,
		[Description("Numpad 3")]
		VK_NUMPAD3 = 0x63,
		[Description("Numpad 4")]
		VK_NUMPAD4 = 0x64,
		[Description("Numpad 5")]
		VK_NUMPAD5 = 0x65,
		[Description("Numpad 6")]
		VK_NUMPAD6 = 0x66,
		[Description("Numpad 7")]
		VK_NUMPAD7 = 0x67,
		[Description("Numpad 8")]
		VK_NUMPAD8 = 0x68,
		[Description("Numpad 9")]
		VK_NUMPAD9 = 0x69,
		[Description("Numpad *")]
		VK_MULTIPLY = 0x6A,
		[Description("Numpad +")]
		VK_ADD = 0x6B,
		VK_SEPARATOR = 0x6C,
		[Description("Numpad -")]
		VK_SUBTRACT = 0x6D,
		[Description("Numpad .")]
		VK_DECIMAL = 0x6E,
		[Description("Numpad /")]
		VK_DIVIDE = 0x6F,
		VK_F1 = 0x70,
		VK_F2 = 0x71,
		VK_F3 = 0x72,
		VK_F4 = 0x73,
		VK_F5 = 0x74,
		VK_F6 = 0x75,
		VK_F7 = 0x76,
		VK_F8 = 0x77,
		VK_F9 = 0x78,
		VK_F10 = 0x79,
		VK_F11 = 0x7A,
		VK_F12 = 0x7B,
		VK_F13 = 0x7C,
		VK_F14 = 0x7D,
		VK_F15 = 0x7E,
		VK_F16 = 0x7F,
		VK_F17 = 0x80,
		VK_F18 = 0x81,
		VK_F19 = 0x82,
		VK_F20 = 0x83,
		VK_F21 = 0x84,
		VK_F22 = 0x85,
		VK_F23 = 0x86,
		VK_F24 = 0x87,
		[Description("NumLock")]
		VK_NUMLOCK = 0x90,
		[Description("ScrollLock")]
		VK_SCROLL = 0x91,
		/// <summary>
		/// The left and right variants at 0xA0-0xA5 are distinct from the generic 0x10-0x12. Only
		/// the Ctrl and Alt pairs carry a Description; the Shift pair does not.
		/// </summary>
		VK_LSHIFT = 0xA0,
		VK_RSHIFT = 0xA1,
		[Description("LCtrl")]
		VK_LCONTROL = 0xA2,
		[Description("RCtrl")]
		VK_RCONTROL = 0xA3,
		[Description("LAlt")]
		VK_LMENU = 0xA4,
		[Description("RAlt")]
		VK_RMENU = 0xA5,
		VK_BROWSER_BACK = 0xA6,
		VK_BROWSER_FORWARD = 0xA7,
		VK_BROWSER_REFRESH = 0xA8,
		VK_BROWSER_STOP = 0xA9,
		VK_BROWSER_SEARCH = 0xAA,
		VK_BROWSER_FAVORITES = 0xAB,
		VK_BROWSER_HOME = 0xAC,
		VK_VOLUME_MUTE = 0xAD,
		VK_VOLUME_DOWN = 0xAE,
		VK_VOLUME_UP = 0xAF,
		VK_MEDIA_NEXT_TRACK = 0xB0,
		VK_MEDIA_PREV_TRACK = 0xB1,
		VK_MEDIA_STOP = 0xB2,
		VK_MEDIA_PLAY_PAUSE = 0xB3,
		VK_LAUNCH_MAIL = 0xB4,
		VK_LAUNCH_MEDIA_SELECT = 0xB5,
		VK_LAUNCH_APP1 = 0xB6,
		VK_LAUNCH_APP2 = 0xB7,
		/// <summary>
		/// The VK_OEM codes from 0xBA to 0xE2 stand for punctuation keys whose printed character
		/// depends on the keyboard layout, which is why they keep their symbol names.
		/// </summary>
		VK_OEM_1 = 0xBA,
		VK_OEM_PLUS = 0xBB,
		VK_OEM_COMMA = 0xBC,
		VK_OEM_MINUS = 0xBD,
		VK_OEM_PERIOD = 0xBE,
		VK_OEM_2 = 0xBF,
		VK_OEM_3 = 0xC0,
		VK_OEM_4 = 0xDB,
		VK_OEM_5 = 0xDC,
		VK_OEM_6 = 0xDD,
		VK_OEM_7 = 0xDE,
		VK_OEM_8 = 0xDF,
		VK_OEM_102 = 0xE2,
		VK_PROCESSKEY = 0xE5,
		VK_PACKET = 0xE7,
		VK_ATTN = 0xF6,
		VK_CRSEL = 0xF7,
		VK_EXSEL = 0xF8,
		VK_EREOF = 0xF9,
		VK_PLAY = 0xFA,
		VK_ZOOM = 0xFB,
		VK_PA1 = 0xFD,
		VK_OEM_CLEAR = 0xFE,
	}

	/// <summary>
	/// The Xbox controller buttons (names as XInput's GamepadButtonFlags)
	/// </summary>
	public enum XboxKey : ushort
	{
		/// <summary>
		/// Each button is one bit of the same 16-bit mask that XInput reports in Gamepad.Buttons. A
		/// single state value can therefore hold several pressed buttons at once, such as 0x1010
		/// for A and Start. This enum defines no member at 0x0400 or 0x0800.
		/// </summary>
		None = 0x0000,
		[Description("Xbox DPad Up")]
		DPadUp = 0x0001,
		[Description("Xbox DPad Down")]
		DPadDown = 0x0002,
		[Description("Xbox DPad Left")]
		DPadLeft = 0x0004,
		[Description("Xbox DPad Right")]
		DPadRight = 0x0008,
		[Description("Xbox Start")]
		Start = 0x0010,
		[Description("Xbox Back")]
		Back = 0x0020,
		[Description("Xbox Left Thumb")]
		LeftThumb = 0x0040,
		[Description("Xbox Right Thumb")]
		RightThumb = 0x0080,
		[Description("Xbox LB")]
		LeftShoulder = 0x0100,
		[Description("Xbox RB")]
		RightShoulder = 0x0200,
		[Description("Xbox A")]
		A = 0x1000,
		[Description("Xbox B")]
		B = 0x2000,
		[Description("Xbox X")]
		X = 0x4000,
		[Description("Xbox Y")]
		Y = 0x8000
	}

	/// <summary>
	/// The fields of a CMU hotkey line NewKey(key, separation, convergence, type), by position
	/// </summary>
	public enum KeyComponent
	{
		/// <summary>
		/// The values are zero-based field positions. In a line NewKey(0x54, 50, 0.3, 1), index 0
		/// selects 0x54 and index 2 selects 0.3.
		/// </summary>
		VirtualKey = 0,
		SeparationFactor = 1,
		ConvergenceValue = 2,
		Type = 3
	}
}
