/*
 * Walks through the SolsaLin surface as a host program would use it. It puts a window on the
 * shared in-memory desktop and finds its Save button by selector. It renders the editor block of
 * the one robot instruction declared here, keeps a script state and context in a RobotConnector,
 * sends mouse and keyboard input and prints a private link key. The steps don't depend on one
 * another, except that the selector search needs the window added first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.CodeAnalysis.CSharp.Scripting;
using Microsoft.CodeAnalysis.Scripting;
using UIAutomationClient;

namespace SolsaLin.Example
{
    /// <summary>
    /// Options for a dropdown, read by InstructionConfig from the type's array property.
    /// </summary>
    public class Browsers
    {
        public Browsers(object init)
        {
        }

        public string[] array => new[] { "Firefox", "Chromium" };
    }

    public class Instructions
    {
        [RobotInstruction]
        public void OpenPage(
            [RobotFieldConfig(isDropdown = true, dropdownArray = new object[] { "Edge" }, dropdownAddArrayFromType = typeof(Browsers), defaultValue = "\"Firefox\"")] string browser,
            [RobotFieldConfig(defaultValue = "\"https://example.org\"", addIndicateOnScreenButton = true)] string address)
        {
        }
    }

    static class Program
    {
        static void Main(string[] args)
        {
            // The host's part: one window with a few controls on the stand-in desktop.
            CUIAutomation.Desktop.Add(new UIAutomationElement(UIA_ControlTypeIds.UIA_WindowControlTypeId, "Untitled - Notes", "NotesWindow", "notes",
                new UIAutomationElement(50004, "Text", "Edit", "textArea"),
                new UIAutomationElement(UIA_ControlTypeIds.UIA_ButtonControlTypeId, "Cancel", "Button", "cancelButton"),
                new UIAutomationElement(UIA_ControlTypeIds.UIA_ButtonControlTypeId, "Save", "Button", "saveButton")));

            // Names are matched as regular expressions, so 'Notes$' finds "Untitled - Notes" by
            // its ending, and the line below prints saveButton.
            var save = AutomationFinder.getAutomationElement("Desktop/Window[@Name='Notes$']/Button[@Name='Save']", new CUIAutomation());
            Console.WriteLine("Found by selector: " + save.CurrentAutomationId);

            // OpenPage is the only method here with the attribute; First throws if no method has
            // it.
            MethodInfo instruction = typeof(Instructions).GetMethods().First(m => m.GetCustomAttribute<RobotInstruction>() != null);
            Console.WriteLine("Editor block of " + instruction.Name + ":");
            Console.WriteLine(new InstructionConfig(instruction, false, "Open a page", "Opens an address in a browser").result);

            var connector = new RobotConnector();
            connector.setContext(new Dictionary<string, object> { { "user", "robot" } });
            // Result blocks until each script run ends; the second run continues from the first
            // one's state, so pages + 1 returns 2.
            connector.setScriptState(CSharpScript.RunAsync("int pages = 1;").Result);
            var state = ((ScriptState<object>)connector.getScriptState()).ContinueWithAsync("pages + 1").Result;
            connector.setScriptState(state);
            Console.WriteLine("Script of " + ((Dictionary<string, object>)connector.getContext())["user"] + " returned " + state.ReturnValue);

            var point = new RobotConnector.POINT { x = 100, y = 200 };
            RobotConnector.ClientToScreen(IntPtr.Zero, ref point);
            RobotConnector.SetCursorPos(point.x, point.y);
            RobotConnector.mouse_event((int)RobotConnector.MouseEventFlags.MOVE, 5, 10, 0, 0);
            RobotConnector.mouse_event((int)(RobotConnector.MouseEventFlags.LEFTDOWN | RobotConnector.MouseEventFlags.LEFTUP), 0, 0, 0, 0);
            // This sends Ctrl+A: Ctrl goes down first and comes up last, so A is pressed and
            // released while Ctrl is held.
            RobotConnector.keybd_event((byte)RobotConnector.KybdKeyCodes.LCTRL, 0, 0, 0);
            RobotConnector.keybd_event((byte)'A', 0, 0, 0);
            RobotConnector.keybd_event((byte)'A', 0, RobotConnector.KEYEVENTF_KEYUP, 0);
            RobotConnector.keybd_event((byte)RobotConnector.KybdKeyCodes.LCTRL, 0, RobotConnector.KEYEVENTF_KEYUP, 0);

            try
            {
                // With no argument a fixed key is used. An empty argument throws
                // ArgumentNullException (see HelpersTests), which derives from ArgumentException
                // and so is caught below.
                Console.WriteLine("Private link key: " + new PrivateLinkKey(args.Length > 0 ? args[0] : "MFRGGZDFMZTWQ2LK").authKey);
            }
            catch (ArgumentException e)
            {
                Console.WriteLine("No private link key: " + e.Message);
            }
        }
    }
}
