// Stand-in for the Unity engine: host side (not Unity API). The console screen stands in for the window,
// mouse and keyboard: one command a line, then frames run until the program settles.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace EngineHost
{
    public static class ConsoleScreen
    {
        private static TextReader _input;

        // The reader the file dialog stand-in reads its line from: Run's reader while Run is going,
        // otherwise Console.In (as it is at the time of reading).
        public static TextReader Input { get { return _input ?? Console.In; } set { _input = value; } }

        // Commands: show | click NAME|PATH | type NAME|PATH TEXT | key enter | wait SECONDS | hover NAME|PATH |
        // unhover NAME|PATH | drag NAME|PATH DX DY | scroll N | quit. A NAME|PATH with spaces is given in
        // double quotes for type and drag. Blank lines and lines starting with '#' are skipped. Ends at quit, at the end of input, or when the program quits.
        public static void Run(TextReader input, TextWriter output)
        {
            var previous = _input;
            _input = input;
            try
            {
                Loop.RunUntilSettled();
                string line;
                while (!Loop.QuitRequested && (line = input.ReadLine()) != null)
                {
                    line = line.Trim();
                    if (line.Length == 0 || line.StartsWith("#", StringComparison.Ordinal)) continue;
                    int sp = line.IndexOf(' ');
                    string cmd = (sp < 0 ? line : line.Substring(0, sp)).ToLowerInvariant();
                    string rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
                    if (cmd == "quit" || cmd == "exit") break;
                    try
                    {
                        Execute(cmd, rest, output);
                        Loop.RunUntilSettled();
                    }
                    catch (Exception e)
                    {
                        output.WriteLine("error: " + Message(e));
                    }
                    output.Flush();
                }
            }
            finally
            {
                _input = previous;
                output.Flush();
            }
        }

        private static void Execute(string cmd, string rest, TextWriter output)
        {
            switch (cmd)
            {
                case "show":
                    string screen = Ui.Show();
                    output.Write(screen.Length == 0 ? "(nothing shown)\n" : screen);
                    break;
                case "click":
                    Ui.Click(rest);
                    break;
                case "type":
                    string target, text;
                    SplitTarget(rest, out target, out text);
                    Ui.Type(target, text);
                    break;
                case "key":
                    Ui.Key(rest);
                    break;
                case "wait":
                    float seconds;
                    if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0)
                        throw new ArgumentException("wait takes a number of seconds");
                    Loop.RunFor(seconds);
                    break;
                case "hover":
                case "unhover":
                    Ui.Hover(rest, cmd == "hover");
                    break;
                case "drag":
                    string by;
                    SplitTarget(rest, out target, out by);
                    string[] d = by.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    float dx = 0, dy = 0;
                    if (d.Length != 2 || !float.TryParse(d[0], NumberStyles.Float, CultureInfo.InvariantCulture, out dx)
                        || !float.TryParse(d[1], NumberStyles.Float, CultureInfo.InvariantCulture, out dy))
                        throw new ArgumentException("drag NAME|PATH DX DY");
                    Ui.DragPointer(target, new Vector2(dx, dy));
                    break;
                case "scroll":
                    int steps;
                    if (!int.TryParse(rest, NumberStyles.Integer, CultureInfo.InvariantCulture, out steps))
                        throw new ArgumentException("scroll takes a number of wheel steps");
                    InputState.ScrollDelta = steps;
                    break;
                default:
                    throw new ArgumentException("unknown command '" + cmd + "' (show, click, type, key, wait, hover, unhover, drag, scroll, quit)");
            }
        }

        // `"Scroll View/Input" some text` or `Name some text`; the text is the rest of the line.
        private static void SplitTarget(string rest, out string target, out string text)
        {
            if (rest.StartsWith("\"", StringComparison.Ordinal))
            {
                int end = rest.IndexOf('"', 1);
                if (end < 0) throw new ArgumentException("missing closing quote");
                target = rest.Substring(1, end - 1);
                text = rest.Substring(end + 1);
            }
            else
            {
                int sp = rest.IndexOf(' ');
                target = sp < 0 ? rest : rest.Substring(0, sp);
                text = sp < 0 ? "" : rest.Substring(sp + 1);
            }
            if (text.StartsWith(" ", StringComparison.Ordinal)) text = text.Substring(1);
            if (target.Length == 0) throw new ArgumentException("no object named");
        }

        private static string Message(Exception e)
        {
            while (e is System.Reflection.TargetInvocationException && e.InnerException != null) e = e.InnerException;
            return e is InvalidOperationException || e is ArgumentException ? e.Message : e.GetType().Name + ": " + e.Message;
        }
    }
}
