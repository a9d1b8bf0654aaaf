// The host's part of the start: the scene object carrying the program's start class, then the
// engine stand-in's frame loop driven by the console screen.
using System;
using System.Text;
using Assets.QuateDor.ZHouse;
using UnityEngine;

namespace ZHouse.Example
{
    public static class Program
    {
        public static void Main()
        {
            Console.OutputEncoding = Encoding.UTF8;
            new GameObject("AppStart").AddComponent<AppStart>();
            EngineHost.ConsoleScreen.Run(Console.In, Console.Out);
        }
    }
}
