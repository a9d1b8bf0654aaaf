// Stand-in for the Unity engine: host side (not Unity API). EngineHost.Ui drives the UI as a user would,
// through ExecuteEvents, and prints the active UI as an indented tree.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EngineHost
{
    public static class Ui
    {
        // A '/' path matches a suffix of an active object's full path; a plain name the first active object
        // of that name, depth first in scene order. Null when none.
        public static GameObject Find(string nameOrPath)
        {
            return Search(nameOrPath, false);
        }

        public static void Click(string nameOrPath)
        {
            var go = Require(nameOrPath);
            for (var t = go.transform; t != null; t = t.parent)
            {
                var g = t.GetComponent<CanvasGroup>();
                if (g != null && !g.blocksRaycasts)
                    throw new InvalidOperationException(nameOrPath + " does not take clicks (its CanvasGroup blocks raycasts)");
            }
            var data = NewEventData();
            ExecuteEvents.Execute(go, data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.Execute(go, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.Execute(go, data, ExecuteEvents.pointerClickHandler);
        }

        // Sets the field and ends the edit: InputField.text = text, then onEndEdit.
        public static void Type(string nameOrPath, string text)
        {
            var go = Require(nameOrPath);
            var input = go.GetComponent<InputField>();
            if (input == null) throw new InvalidOperationException(nameOrPath + " is not an InputField");
            if (!input.IsInteractable()) throw new InvalidOperationException(nameOrPath + " is not interactable");
            input.text = text ?? "";
            input.onEndEdit.Invoke(input.text);
        }

        // "enter" (or "return"), "escape" (or "esc"), or a KeyCode name; down during the next frame.
        public static void Key(string key)
        {
            string k = (key ?? "").Trim().ToLowerInvariant();
            KeyCode code;
            if (k == "enter" || k == "return") code = KeyCode.Return;
            else if (k == "esc" || k == "escape") code = KeyCode.Escape;
            else if (!Enum.TryParse(k, true, out code)) throw new ArgumentException("unknown key " + key);
            InputState.PressKey(code);
        }

        public static void Hover(string nameOrPath, bool enter)
        {
            var go = Require(nameOrPath);
            if (enter) ExecuteEvents.Execute(go, NewEventData(), ExecuteEvents.pointerEnterHandler);
            else ExecuteEvents.Execute(go, NewEventData(), ExecuteEvents.pointerExitHandler);
        }

        public static void Drag(string nameOrPath, Vector2 delta)
        {
            var go = Require(nameOrPath);
            var data = NewEventData();
            data.delta = delta;
            ExecuteEvents.Execute(go, data, ExecuteEvents.beginDragHandler);
            ExecuteEvents.Execute(go, data, ExecuteEvents.dragHandler);
            ExecuteEvents.Execute(go, data, ExecuteEvents.endDragHandler);
        }

        // The drag events on the object with the whole delta, then the button held while the pointer moves
        // by it over 15 frames, as a hand would, and let go (released in the next frame).
        public static void DragPointer(string nameOrPath, Vector2 delta, int button = 0)
        {
            Drag(nameOrPath, delta);
            InputState.SetMouseButton(button, true);
            for (int i = 0; i < 15; i++)
            {
                var p = InputState.MousePosition;
                InputState.MousePosition = new Vector3(p.x + delta.x / 15, p.y + delta.y / 15, 0);
                Loop.RunFrame();
            }
            InputState.SetMouseButton(button, false);
        }

        // One line per active object that shows something; an object with nothing of its own prints its
        // name only when a descendant prints, and a chain of such names is joined with '/'.
        //   Text "..."   InputField Name = "..." (placeholder "...")   [Button Name]   [x] Toggle Name
        //   Slider Name 50   [Name] = any other click target (e.g. a click listener), with its text if any
        //   (disabled) follows a control that is not interactable.
        public static string Show()
        {
            var sb = new StringBuilder();
            foreach (var root in Scene.Roots)
            {
                var node = Build(root);
                if (node != null) Write(sb, node, 0);
            }
            return sb.ToString();
        }

        private sealed class Node
        {
            public string Name, Line;
            public List<Node> Children = new List<Node>();
        }

        private static Node Build(GameObject go)
        {
            if (go == null || !go.activeSelf) return null;
            var node = new Node { Name = go.name, Line = Describe(go) };
            if (go.GetComponent<InputField>() == null) // its placeholder and text are on its own line
            {
                var t = go.transform;
                for (int i = 0; i < t.childCount; i++)
                {
                    var child = Build(t.GetChild(i).gameObject);
                    if (child != null) node.Children.Add(child);
                }
            }
            return node.Line == null && node.Children.Count == 0 ? null : node;
        }

        private static void Write(StringBuilder sb, Node node, int depth)
        {
            string line = node.Line;
            if (line == null)
            {
                line = node.Name;
                while (node.Line == null && node.Children.Count == 1 && node.Children[0].Line == null)
                {
                    node = node.Children[0];
                    line += "/" + node.Name;
                }
            }
            sb.Append(' ', depth * 2).Append(line).Append('\n');
            foreach (var c in node.Children) Write(sb, c, depth + 1);
        }

        private static string Describe(GameObject go)
        {
            string name = go.name, s = null;
            Selectable control = null;
            var toggle = go.GetComponent<Toggle>();
            var button = go.GetComponent<Button>();
            var input = go.GetComponent<InputField>();
            var slider = go.GetComponent<Slider>();
            if (toggle != null) { control = toggle; s = (toggle.isOn ? "[x] Toggle " : "[ ] Toggle ") + name; }
            else if (button != null) { control = button; s = "[Button " + name + "]"; }
            else if (input != null)
            {
                control = input;
                s = "InputField " + name + " = " + Quote(input.text);
                var ph = input.placeholder as Text;
                if (ph != null && ph.text.Length > 0) s += " (placeholder " + Quote(ph.text) + ")";
            }
            else if (slider != null)
            {
                control = slider;
                s = "Slider " + name + " " + slider.value.ToString("0.##", CultureInfo.InvariantCulture);
            }
            if (control != null && !control.IsInteractable()) s += " (disabled)";

            var text = go.GetComponent<Text>();
            bool hasText = text != null && text.enabled && text.text.Length > 0;
            if (s == null && IsClickTarget(go)) s = "[" + name + "]";
            if (hasText) s = s == null ? "Text " + Quote(text.text) : s + " " + Quote(text.text);
            return s;
        }

        private static bool IsClickTarget(GameObject go)
        {
            foreach (var c in go.GetComponents<Component>())
            {
                var b = c as Behaviour;
                if (c is IPointerClickHandler && (b == null || b.enabled)) return true;
            }
            return false;
        }

        private static string Quote(string s)
        {
            return "\"" + (s ?? "").Replace("\r", "").Replace("\n", "\\n") + "\"";
        }

        private static PointerEventData NewEventData()
        {
            return new PointerEventData(EventSystem.current);
        }

        private static GameObject Require(string nameOrPath)
        {
            if (string.IsNullOrWhiteSpace(nameOrPath)) throw new ArgumentException("no object named");
            var go = Search(nameOrPath, false);
            if (go != null) return go;
            if (Search(nameOrPath, true) != null) throw new InvalidOperationException(nameOrPath + " is inactive");
            throw new InvalidOperationException("no object " + nameOrPath);
        }

        // "NAME#N" or "PATH#N" picks the N-th match (1-based) in scene order, for rows whose names repeat.
        private static GameObject Search(string nameOrPath, bool includeInactive)
        {
            if (string.IsNullOrEmpty(nameOrPath)) return null;
            string key = nameOrPath.Trim().Trim('/');
            int skip = 0, hash = key.LastIndexOf('#');
            if (hash > 0 && int.TryParse(key.Substring(hash + 1), out int n) && n >= 1)
            {
                skip = n - 1;
                key = key.Substring(0, hash);
            }
            bool isPath = key.Contains("/");
            foreach (var root in Scene.Roots)
            {
                var hit = Search(root, root.name, key, isPath, includeInactive, ref skip);
                if (hit != null) return hit;
            }
            return null;
        }

        private static GameObject Search(GameObject go, string path, string key, bool isPath, bool includeInactive, ref int skip)
        {
            if (go == null || (!includeInactive && !go.activeSelf)) return null;
            if ((isPath ? (path == key || path.EndsWith("/" + key, StringComparison.Ordinal)) : go.name == key) && skip-- == 0) return go;
            var t = go.transform;
            for (int i = 0; i < t.childCount; i++)
            {
                var c = t.GetChild(i).gameObject;
                var hit = Search(c, path + "/" + c.name, key, isPath, includeInactive, ref skip);
                if (hit != null) return hit;
            }
            return null;
        }
    }
}
