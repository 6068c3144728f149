// Stand-in for XNA 3.1: game pads and keyboard, fed by lines of standard input (see InputLines).
using System;
using System.Collections.Generic;
using System.Threading;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// Builds game pad and keyboard states from whatever InputLines last parsed from standard
    /// input, not from hardware. A background thread applies each line, and GetState returns the
    /// state that line left. Thumbsticks and triggers are derived from button flags, so they are
    /// only 0 or ±1, unlike XNA's analog values.
    /// </summary>
    public enum ButtonState { Released = 0, Pressed = 1 }

    [Flags]
    public enum Buttons
    {
        DPadUp = 1, DPadDown = 2, DPadLeft = 4, DPadRight = 8,
        Start = 16, Back = 32, LeftStick = 64, RightStick = 128,
        LeftShoulder = 256, RightShoulder = 512, BigButton = 2048,
        A = 4096, B = 8192, X = 16384, Y = 32768,
        LeftThumbstickLeft = 2097152, RightTrigger = 4194304, LeftTrigger = 8388608,
        RightThumbstickUp = 16777216, RightThumbstickDown = 33554432,
        RightThumbstickRight = 67108864, RightThumbstickLeft = 134217728,
        LeftThumbstickUp = 268435456, LeftThumbstickDown = 536870912, LeftThumbstickRight = 1073741824,
    }

    // The keys the game reads and those a person may type on an input line (see InputLines).
    public enum Keys
    {
        Back = 8, Tab = 9, Enter = 13, Escape = 27, Space = 32, Left = 37, Up = 38, Right = 39, Down = 40,
        D0 = 48, D1, D2, D3, D4, D5, D6, D7, D8, D9,
        A = 65, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    }

    static class Flag
    {
        public static ButtonState Of(Buttons held, Buttons b) { return (held & b) != 0 ? ButtonState.Pressed : ButtonState.Released; }
        public static float Axis(Buttons held, Buttons plus, Buttons minus) { return ((held & plus) != 0 ? 1f : 0f) - ((held & minus) != 0 ? 1f : 0f); }
    }

    public struct GamePadButtons
    {
        readonly Buttons held;
        internal GamePadButtons(Buttons held) { this.held = held; }
        public ButtonState A { get { return Flag.Of(held, Buttons.A); } }
        public ButtonState B { get { return Flag.Of(held, Buttons.B); } }
        public ButtonState X { get { return Flag.Of(held, Buttons.X); } }
        public ButtonState Y { get { return Flag.Of(held, Buttons.Y); } }
        public ButtonState Back { get { return Flag.Of(held, Buttons.Back); } }
        public ButtonState Start { get { return Flag.Of(held, Buttons.Start); } }
        public ButtonState LeftShoulder { get { return Flag.Of(held, Buttons.LeftShoulder); } }
        public ButtonState RightShoulder { get { return Flag.Of(held, Buttons.RightShoulder); } }
    }

    public struct GamePadDPad
    {
        readonly Buttons held;
        internal GamePadDPad(Buttons held) { this.held = held; }
        public ButtonState Up { get { return Flag.Of(held, Buttons.DPadUp); } }
        public ButtonState Down { get { return Flag.Of(held, Buttons.DPadDown); } }
        public ButtonState Left { get { return Flag.Of(held, Buttons.DPadLeft); } }
        public ButtonState Right { get { return Flag.Of(held, Buttons.DPadRight); } }
    }

    public struct GamePadThumbSticks
    {
        readonly Vector2 left, right;
        internal GamePadThumbSticks(Vector2 leftThumbstick, Vector2 rightThumbstick) { left = leftThumbstick; right = rightThumbstick; }
        public Vector2 Left { get { return left; } }
        public Vector2 Right { get { return right; } }
    }

    public struct GamePadTriggers
    {
        readonly float left, right;
        internal GamePadTriggers(float leftTrigger, float rightTrigger) { left = leftTrigger; right = rightTrigger; }
        public float Left { get { return left; } }
        public float Right { get { return right; } }
    }

    public struct GamePadState
    {
        readonly Buttons held;
        readonly bool connected;

        internal GamePadState(Buttons held, bool connected) { this.held = connected ? held : 0; this.connected = connected; }

        public bool IsConnected { get { return connected; } }
        public GamePadButtons Buttons { get { return new GamePadButtons(held); } }
        public GamePadDPad DPad { get { return new GamePadDPad(held); } }

        public GamePadThumbSticks ThumbSticks
        {
            get
            {
                Buttons h = held;
                // Each stick axis is +1, −1 or 0 from two opposing flags, where XNA reads an
                // analog value between −1 and 1.
                return new GamePadThumbSticks(
                    new Vector2(Flag.Axis(h, Input.Buttons.LeftThumbstickRight, Input.Buttons.LeftThumbstickLeft),
                                Flag.Axis(h, Input.Buttons.LeftThumbstickUp, Input.Buttons.LeftThumbstickDown)),
                    new Vector2(Flag.Axis(h, Input.Buttons.RightThumbstickRight, Input.Buttons.RightThumbstickLeft),
                                Flag.Axis(h, Input.Buttons.RightThumbstickUp, Input.Buttons.RightThumbstickDown)));
            }
        }

        public GamePadTriggers Triggers
        {
            // Triggers are 0 or 1 here, where XNA reads an analog value between 0 and 1.
            get { return new GamePadTriggers((held & Input.Buttons.LeftTrigger) != 0 ? 1f : 0f, (held & Input.Buttons.RightTrigger) != 0 ? 1f : 0f); }
        }

        public bool IsButtonDown(Buttons button) { return (held & button) == button; }
        public bool IsButtonUp(Buttons button) { return (held & button) != button; }
    }

    public static class GamePad
    {
        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            InputLines.Held s = InputLines.current;
            return new GamePadState(s.pads[(int)playerIndex], !s.unplugged[(int)playerIndex]);
        }

        /// <summary>
        /// Vibrates nothing and always reports success, unlike XNA, which returns false when the
        /// pad is not connected.
        /// </summary>
        public static bool SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor) { return true; }
    }

    public struct KeyboardState
    {
        readonly Keys[] keys;
        internal KeyboardState(Keys[] keys) { this.keys = keys; }
        public bool IsKeyDown(Keys key) { return keys != null && Array.IndexOf(keys, key) >= 0; }
        public bool IsKeyUp(Keys key) { return !IsKeyDown(key); }
    }

    public static class Keyboard
    {
        public static KeyboardState GetState() { return new KeyboardState(InputLines.current.keys); }
    }

    /// <summary>
    /// Reads what is held: each line replaces the whole input state until the next line.
    /// Tokens: Buttons names for pad one, "2:A" for pads 2-4, "Key:Escape", "Unplug" / "2:Unplug".
    /// An empty line lets go of everything.
    /// </summary>
    public static class InputLines
    {
        internal sealed class Held
        {
            public Buttons[] pads = new Buttons[4];
            public bool[] unplugged = new bool[4];
            public Keys[] keys = new Keys[0];
        }

        internal static volatile Held current = new Held();
        static Thread reader;

        public static void Apply(string line)
        {
            Held s = new Held();
            List<Keys> keys = new List<Keys>();
            foreach (string token in (line ?? "").Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
            {
                string name = token;
                int pad = 0;
                if (token.StartsWith("Key:", StringComparison.OrdinalIgnoreCase))
                {
                    Keys k;
                    name = token.Substring(4);
                    if (IsName(name) && Enum.TryParse(name, true, out k))
                        keys.Add(k);
                    else
                        Console.Error.WriteLine("input: unknown key " + name);
                    continue;
                }
                if (token.Length > 2 && token[1] == ':' && token[0] >= '1' && token[0] <= '4')
                {
                    pad = token[0] - '1';
                    name = token.Substring(2);
                }
                Buttons b;
                if (string.Equals(name, "Unplug", StringComparison.OrdinalIgnoreCase))
                    s.unplugged[pad] = true;
                else if (IsName(name) && Enum.TryParse(name, true, out b))
                    s.pads[pad] |= b;
                else
                    Console.Error.WriteLine("input: unknown button " + token);
            }
            s.keys = keys.ToArray();
            current = s;
        }

        static bool IsName(string s) { return s.Length > 0 && char.IsLetter(s[0]) && s.IndexOf(',') < 0; }

        internal static void StartReader()
        {
            if (reader != null)
                return;
            reader = new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                    Apply(line);
            });
            reader.IsBackground = true;
            reader.Name = "input lines";
            reader.Start();
        }
    }
}
