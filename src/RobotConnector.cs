/*
 * Holds the state a robot run shares: a context dictionary, a scripting ScriptState and an untyped
 * driver slot, behind Object-typed getters and setters. It also declares user32 imports and
 * constants for placing the cursor and synthesizing mouse and key events.
 */
using Microsoft.CodeAnalysis.Scripting;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace SolsaLin
{
    public class RobotConnector
    {
        //import external resources
        [DllImport("User32.Dll", EntryPoint = "SetCursorPos")]
        public static extern long SetCursorPos(int x, int y);

        [DllImport("User32.Dll", EntryPoint = "ClientToScreen")]
        public static extern bool ClientToScreen(IntPtr hWnd, ref POINT point);


        [DllImport("user32.dll", EntryPoint = "mouse_event")]
        public static extern void mouse_event(int dwFlags, int dx, int dy, int dwData, int dwExtraInfo);

        [DllImport("user32.dll", EntryPoint = "keybd_event")]
        public static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, int dwExtraInfo);

        /// <summary>
        /// The keybd_event dwFlags bit that marks a key release rather than a press.
        /// </summary>
        public const uint KEYEVENTF_KEYUP = 0x0002;

        /// <summary>
        /// Remains null until setContext is called, because both constructors leave it unset.
        /// </summary>
        public Dictionary<string, Object> context;

        public ScriptState<object> robotScriptState = null;

        public object driver = null;

        public RobotConnector() : this(null)
        {
        }

        public RobotConnector(object init)
        {
        }

        public Object getContext()
        {
            return this.context;
        }

        /// <summary>
        /// The cast throws InvalidCastException for anything that is not a Dictionary&lt;string,
        /// Object&gt;, while null is accepted.
        /// </summary>
        public Object setContext(Object con)
        {
            this.context = (Dictionary<string, Object>)con;
            return this.context;
        }

        public Object getScriptState()
        {
            return this.robotScriptState;
        }

        /// <summary>
        /// Same rule as setContext: a non-ScriptState argument throws on the cast.
        /// </summary>
        public Object setScriptState(Object var)
        {
            this.robotScriptState = (ScriptState<Object>)var;
            return this.robotScriptState;
        }

        /// <summary>
        /// Two sequential ints, matching the Win32 POINT that ClientToScreen rewrites in place
        /// through ref.
        /// </summary>
        public struct POINT
        {
            public int x;
            public int y;
        }

        /// <summary>
        /// Win32 virtual-key codes for the modifier keys, for use as keybd_event's bVk.
        /// </summary>
        public enum KybdKeyCodes
        {
            LCTRL = 0xA2,
            RCTRL = 0xA3,
            LSHIFT = 0xA0,
            RSHIFT = 0xA1,
            ALT = 0x12
        };

        /// <summary>
        /// Bits for mouse_event's dwFlags. Flags allows combinations such as LEFTDOWN | LEFTUP for
        /// a click.
        /// </summary>
        [Flags]
        public enum MouseEventFlags
        {
            LEFTDOWN = 0x00000002,
            LEFTUP = 0x00000004,
            MIDDLEDOWN = 0x00000020,
            MIDDLEUP = 0x00000040,
            MOVE = 0x00000001,
            ABSOLUTE = 0x00008000,
            RIGHTDOWN = 0x00000008,
            RIGHTUP = 0x00000010
        }
    }
}
