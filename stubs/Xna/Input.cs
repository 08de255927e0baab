// Stand-in for XNA Framework 1.0's keyboard, mouse and game pads: their state is read from one line
// of standard input per frame, tokens separated by spaces (the README lists them).
using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// Only these keys exist here, unlike XNA's full key set, so a token naming any other key is
    /// reported as unreadable and skipped.
    /// </summary>
    public enum Keys { A, B, D, F, G, S, W, D1, D4, Space, LeftShift, Tab, Escape }
    public enum ButtonState { Released, Pressed }

    public struct KeyboardState
    {
        readonly HashSet<Keys> down;
        internal KeyboardState(HashSet<Keys> keys) { down = new HashSet<Keys>(keys); }
        public bool IsKeyDown(Keys key) { return down != null && down.Contains(key); }
    }

    public static class Keyboard
    {
        public static KeyboardState GetState() { return new KeyboardState(StandardInput.keys); }
    }

    public struct MouseState
    {
        public int X, Y;
        public ButtonState LeftButton;
    }

    public static class Mouse
    {
        public static MouseState GetState() { return StandardInput.mouse; }
        /// <summary>
        /// Only moves the stored pointer that GetState returns; there is no system cursor to move,
        /// as XNA would.
        /// </summary>
        public static void SetPosition(int x, int y) { StandardInput.mouse.X = x; StandardInput.mouse.Y = y; }
    }

    public struct GamePadButtons { public ButtonState A, B, X, Y, Back, RightShoulder; }
    public struct GamePadTriggers { public float Left, Right; }
    public struct GamePadThumbSticks { public Vector2 Left, Right; }

    public struct GamePadState
    {
        public bool IsConnected;
        public GamePadButtons Buttons;
        public GamePadTriggers Triggers;
        public GamePadThumbSticks ThumbSticks;
    }

    public static class GamePad
    {
        /// <summary>
        /// A pad counts as connected only in a frame whose line names it; XNA reports the real
        /// controller.
        /// </summary>
        public static GamePadState GetState(PlayerIndex playerIndex) { return StandardInput.pads[(int)playerIndex]; }

        // There are no motors: a change of speed is written to standard output.
        public static bool SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            Vector2 speeds = new Vector2(leftMotor, rightMotor);
            if (!speeds.Equals(StandardInput.vibration[(int)playerIndex]))
                Console.Out.WriteLine("frame " + Renderer.Frame + " pad " + ((int)playerIndex + 1) + " vibration " + Renderer.Format(leftMotor) + "," + Renderer.Format(rightMotor));
            StandardInput.vibration[(int)playerIndex] = speeds;
            // Always true, even for a pad the frame's line left disconnected; XNA returns false
            // when the controller is not connected.
            return true;
        }
    }

    internal static class StandardInput
    {
        internal static HashSet<Keys> keys = new HashSet<Keys>();
        internal static MouseState mouse;
        internal static GamePadState[] pads = new GamePadState[4];
        internal static Vector2[] vibration = new Vector2[4];

        internal static void Reset()
        {
            mouse = new MouseState();
            vibration = new Vector2[4];
        }

        // Reads one frame: what the line names is held; the pointer stays where it was last put.
        internal static void Read(string line, int lineNumber)
        {
            keys.Clear();
            mouse.LeftButton = ButtonState.Released;
            pads = new GamePadState[4];
            foreach (string token in line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (!ReadToken(token))
                    Console.Error.WriteLine("line " + lineNumber + ": cannot read '" + token + "', skipped");
            }
        }

        static bool ReadToken(string token)
        {
            if (token == "LeftButton") mouse.LeftButton = ButtonState.Pressed;
            else if (token.StartsWith("mouse="))
            {
                string[] xy = token.Substring(6).Split(',');
                int x, y;
                if (xy.Length != 2 || !int.TryParse(xy[0], out x) || !int.TryParse(xy[1], out y)) return false;
                mouse.X = x;
                mouse.Y = y;
            }
            else if (token.Length >= 4 && token.StartsWith("pad") && token[3] >= '1' && token[3] <= '4')
            {
                GamePadState pad = pads[token[3] - '1'];
                if (token.Length > 4 && (token[4] != '.' || !ReadPadToken(ref pad, token.Substring(5)))) return false;
                pad.IsConnected = true;
                pads[token[3] - '1'] = pad;
            }
            else if (Array.IndexOf(Enum.GetNames(typeof(Keys)), token) >= 0) keys.Add((Keys)Enum.Parse(typeof(Keys), token));
            else return false;
            return true;
        }

        static bool ReadPadToken(ref GamePadState pad, string control)
        {
            string[] nameValue = control.Split('=');
            string[] values = nameValue.Length == 2 ? nameValue[1].Split(',') : new string[0];
            float[] numbers = new float[values.Length];
            for (int i = 0; i < values.Length; i++)
                if (!float.TryParse(values[i], NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i])) return false;
            if (nameValue.Length == 1)
            {
                switch (control)
                {
                    case "A": pad.Buttons.A = ButtonState.Pressed; return true;
                    case "B": pad.Buttons.B = ButtonState.Pressed; return true;
                    case "X": pad.Buttons.X = ButtonState.Pressed; return true;
                    case "Y": pad.Buttons.Y = ButtonState.Pressed; return true;
                    case "Back": pad.Buttons.Back = ButtonState.Pressed; return true;
                    case "RightShoulder": pad.Buttons.RightShoulder = ButtonState.Pressed; return true;
                }
            }
            else if (numbers.Length == 1)
            {
                switch (nameValue[0])
                {
                    case "LeftTrigger": pad.Triggers.Left = numbers[0]; return true;
                    case "RightTrigger": pad.Triggers.Right = numbers[0]; return true;
                }
            }
            else if (numbers.Length == 2)
            {
                switch (nameValue[0])
                {
                    case "LeftStick": pad.ThumbSticks.Left = new Vector2(numbers[0], numbers[1]); return true;
                    case "RightStick": pad.ThumbSticks.Right = new Vector2(numbers[0], numbers[1]); return true;
                }
            }
            return false;
        }
    }
}
