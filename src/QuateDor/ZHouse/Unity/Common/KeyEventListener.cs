using System;
using System.Collections.Generic;
using Assets.QuateDor.ZHouse.Common;
using UnityEngine;

namespace QuateDor.ZHouse.Unity.Common
{
    /// <summary>
    /// Keyboard shortcuts polled every frame. A key fires only the handler added most recently,
    /// so a view stacked on top takes the key from the views below it.
    /// </summary>
    public static class KeyEventListener
    {
        private static readonly Dictionary<KeyEvent, List<Action>> Handlers = new Dictionary<KeyEvent, List<Action>>();

        public static void Add(KeyEvent key, Action cb)
        {
            if (cb == null)
                return;
            List<Action> list;
            if (!Handlers.TryGetValue(key, out list))
            {
                list = new List<Action>();
                Handlers[key] = list;
            }
            list.Remove(cb);
            list.Add(cb);
            if (!Timers.Inst.Exists(Poll))
                Timers.Inst.AddUpdate(Poll);
        }

        public static void Remove(KeyEvent key, Action cb)
        {
            List<Action> list;
            if (cb == null || !Handlers.TryGetValue(key, out list))
                return;
            list.RemoveAll(a => a == cb);
        }

        public static void Quit()
        {
            Application.Quit();
        }

        private static void Poll(object obj)
        {
            List<Action> list;
            if (!Handlers.TryGetValue(KeyEvent.Enter, out list) || list.Count == 0)
                return;
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
                list[list.Count - 1]();
        }
    }
}
