// Plain stand-in for SharpDX.XInput (the Xbox game controller API). The controller is a device:
// no controller is connected here, so each Controller reports IsConnected false and an empty state.
using System;

namespace SharpDX.XInput
{
    public enum UserIndex
    {
        One = 0,
        Two = 1,
        Three = 2,
        Four = 3,
        Any = 255
    }

    [Flags]
    public enum GamepadButtonFlags : ushort
    {
        None = 0,
        DPadUp = 0x1,
        DPadDown = 0x2,
        DPadLeft = 0x4,
        DPadRight = 0x8,
        Start = 0x10,
        Back = 0x20,
        LeftThumb = 0x40,
        RightThumb = 0x80,
        LeftShoulder = 0x100,
        RightShoulder = 0x200,
        A = 0x1000,
        B = 0x2000,
        X = 0x4000,
        Y = 0x8000
    }

    public struct Gamepad
    {
        public GamepadButtonFlags Buttons;
    }

    public struct State
    {
        public Gamepad Gamepad;
    }

    public class Controller
    {
        public Controller(UserIndex userIndex)
        {
            UserIndex = userIndex;
        }

        public UserIndex UserIndex { get; }

        public bool IsConnected
        {
            get { return false; }
        }

        public State GetState()
        {
            return new State();
        }
    }
}
