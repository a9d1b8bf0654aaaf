// Stand-in for the Crosstales FileBrowser plug-in: the native open-file dialog becomes a console prompt.
// It prints the title, folder and filters to Console.Out and reads the chosen path as one line from
// EngineHost.ConsoleScreen.Input (Console.In unless the console screen is running); an empty line or the
// end of input is a cancel.
using System;
using System.Linq;

namespace Crosstales.FB
{
    public struct ExtensionFilter
    {
        public string Name;
        public string[] Extensions;

        public ExtensionFilter(string name, params string[] extensions)
        {
            Name = name;
            Extensions = extensions ?? new string[0];
        }
    }

    public static class FileBrowser
    {
        // Returns the chosen file's path, or "" when the dialog is cancelled.
        public static string OpenSingleFile(string title, string directory, params ExtensionFilter[] extensions)
        {
            string filters = string.Join("; ", (extensions ?? new ExtensionFilter[0])
                .Select(f => f.Name + ": " + string.Join(",", f.Extensions ?? new string[0])));
            Console.Out.WriteLine("[FileBrowser] " + title + " | " + directory + " | " + filters);
            Console.Out.Flush();
            string line = EngineHost.ConsoleScreen.Input.ReadLine();
            return line == null ? "" : line.Trim().Trim('"');
        }
    }
}
