/*
 * Turns typed command lines into actions on the running scene. Run splits each line and dispatches
 * it: it waits by stepping simulated frames, taps objects by sending them pointer events, sets
 * input fields and toggles, or passes mouse, pause and key input to StandIn. Objects are looked up
 * by path through Active, whose "name#n" segments follow the numbering that Screen and Describe
 * print, so a path copied from the screen listing finds the same object again. Missing arguments,
 * unparsable numbers and unknown paths throw out of Run to its caller.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The typed commands of the start: each acts as a player would on the running scene.
    /// </summary>
    public static class Commands
    {
        /// <summary>
        /// One simulated frame at 60 per second; Wait advances time in steps of exactly this
        /// length.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        /// <summary>Runs one command line; returns what it prints, or null for quit.</summary>
        public static string Run(string line)
        {
            // A limit of three parts keeps everything after the second word as one word, spaces
            // included. So "type Path hello world" gives words[2] = "hello world", and "press 10
            // 20" gives ["press", "10", "20"].
            string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            // A blank or all-space line returns an empty string, which prints nothing, rather than
            // null, which means quit.
            if (words.Length == 0)
            {
                return string.Empty;
            }
            switch (words[0])
            {
                case "wait":
                    // With no second word, words[1] throws IndexOutOfRangeException; text that is
                    // not a number makes Number throw FormatException.
                    Wait(Number(words[1]));
                    return string.Empty;
                case "click":
                    Click(words[1]);
                    return string.Empty;
                case "type":
                    // "type path" with no text clears the field. The text is assigned directly,
                    // one call rather than one per keystroke.
                    Active(words[1]).GetComponent<InputField>().text = words.Length > 2 ? words[2] : string.Empty;
                    return string.Empty;
                case "toggle":
                    // Only the exact word "on" turns the toggle on, and any other word turns it
                    // off. A missing third word throws.
                    Active(words[1]).GetComponent<Toggle>().isOn = words[2] == "on";
                    return string.Empty;
                case "press":
                    // Because words[2] holds the rest of the line, only its first token is the y
                    // value, so "press 10 20 x" presses at (10, 20).
                    StandIn.MousePress(new Vector2(Number(words[1]), Number(words[2].Split(' ')[0])));
                    return string.Empty;
                case "move":
                    StandIn.MouseMove(new Vector2(Number(words[1]), Number(words[2].Split(' ')[0])));
                    return string.Empty;
                case "release":
                    StandIn.MouseRelease();
                    return string.Empty;
                case "pause":
                    StandIn.ApplicationPause(words[1] == "on");
                    return string.Empty;
                case "key":
                    // The key name is matched ignoring case, so "space" gives KeyCode.Space. A
                    // name that is no KeyCode throws ArgumentException.
                    StandIn.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                    return string.Empty;
                case "screen":
                    return Screen();
                case "quit":
                    // Null is kept for quit so the caller can tell it from a command that prints
                    // nothing.
                    return null;
                default:
                    return "unknown command: " + words[0];
            }
        }

        /// <summary>
        /// Whether each frame of a wait first holds for the replies of requests in flight, so that
        /// in a typed session they arrive on the simulated clock as on a fast network. Tests keep false.
        /// </summary>
        public static bool AwaitReplies;

        public static void Wait(float seconds)
        {
            // The half-frame margin absorbs float error in the sum of t, so the step count rounds
            // to the nearest frame. Wait(1) runs 60 steps instead of possibly 61. Wait(0.01) runs
            // one step, while Wait(0.005), zero or a negative time runs none.
            for (float t = 0; t < seconds - FrameTime / 2; t += FrameTime)
            {
                if (AwaitReplies)
                {
                    // Before each frame, so replies arrive and are handled as early as a frame
                    // allows.
                    UnityHTTP.Request.WaitForReplies();
                }
                StandIn.Step(FrameTime);
            }
        }

        /// <summary>A tap on the active object at path: pointer down, up, then click.</summary>
        public static void Click(string path)
        {
            GameObject target = Active(path);
            // One event object serves all three phases. Handlers are called only on the target's
            // own components, in the order down, up, click, and nothing is sent to its parents.
            PointerEventData data = new PointerEventData(EventSystem.current);
            foreach (IPointerDownHandler handler in target.GetComponents<IPointerDownHandler>())
            {
                handler.OnPointerDown(data);
            }
            foreach (IPointerUpHandler handler in target.GetComponents<IPointerUpHandler>())
            {
                handler.OnPointerUp(data);
            }
            foreach (IPointerClickHandler handler in target.GetComponents<IPointerClickHandler>())
            {
                handler.OnPointerClick(data);
            }
        }

        /// <summary>
        /// The active object at path. A segment "name#n" picks the n-th (from 0) active child of
        /// that name, as the screen command lists same-named siblings.
        /// </summary>
        public static GameObject Active(string path)
        {
            GameObject target;
            // GameObject.Find only returns active objects, so a path that is plain or that leads
            // through inactive objects fails the same way.
            if (!path.Contains('#'))
            {
                target = GameObject.Find(path);
            }
            else
            {
                string[] segments = path.Split('/');
                // The first segment is looked up as it stands, so only later segments can carry an
                // index.
                Transform node = GameObject.Find(segments[0])?.transform;
                for (int i = 1; i < segments.Length && node != null; i++)
                {
                    string[] parts = segments[i].Split('#');
                    // A segment without '#' means index 0: the first active child with that name.
                    int index = parts.Length > 1 ? int.Parse(parts[1]) : 0;
                    Transform next = null;
                    foreach (Transform child in node)
                    {
                        // The post-decrement counts matching active children down to the one
                        // wanted, so "Row#2" picks the third. Inactive children neither match nor
                        // count, as in Describe.
                        if (child.gameObject.activeSelf && child.name == parts[0] && index-- == 0)
                        {
                            next = child;
                            break;
                        }
                    }
                    // When no child matches, node becomes null and the loop stops, which leads to
                    // the exception below.
                    node = next;
                }
                target = node?.gameObject;
            }
            if (target == null)
            {
                throw new ArgumentException("no active object at " + path);
            }
            return target;
        }

        /// <summary>The active UI objects with their texts, then the world's text meshes.</summary>
        public static string Screen()
        {
            StringBuilder screen = new StringBuilder();
            // Only these two canvas roots are listed, and a missing one is skipped.
            foreach (string canvas in new[] { "UI_Canvas", "ShareCanvas" })
            {
                GameObject root = GameObject.Find(canvas);
                if (root != null)
                {
                    Describe(root.transform, canvas, screen);
                }
            }
            // FindObjectsOfType returns only active objects by default, so hidden world texts are
            // left out.
            foreach (TextMesh mesh in UnityEngine.Object.FindObjectsOfType<TextMesh>())
            {
                screen.AppendLine("world " + mesh.name + ": " + mesh.text);
            }
            return screen.ToString();
        }

        /// <summary>
        /// Appends one line for a node only when it has at least one mark, but always descends into
        /// its active children. Inactive branches are left out completely, which matches what
        /// Active can reach.
        /// </summary>
        private static void Describe(Transform node, string path, StringBuilder screen)
        {
            string marks = string.Empty;
            Text text = node.GetComponent<Text>();
            if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
            {
                // Newlines are replaced so that each object stays on one output line.
                marks += " \"" + text.text.Replace("\n", " ") + "\"";
            }
            if (node.GetComponent<Button>() != null || node.GetComponent<EventTriggerListener>() != null)
            {
                marks += " [button]";
            }
            Toggle toggle = node.GetComponent<Toggle>();
            if (toggle != null)
            {
                marks += toggle.isOn ? " [on]" : " [off]";
            }
            InputField input = node.GetComponent<InputField>();
            if (input != null)
            {
                marks += " [input \"" + input.text + "\"]";
            }
            if (marks.Length > 0)
            {
                screen.AppendLine(path + marks);
            }
            // Counts same-named active siblings so that the first keeps its bare name and later
            // ones get "#1", "#2" and so on. Three active "Row" children are listed as Row, Row#1
            // and Row#2.
            Dictionary<string, int> seen = new Dictionary<string, int>();
            foreach (Transform child in node)
            {
                if (child.gameObject.activeSelf)
                {
                    seen.TryGetValue(child.name, out int index);
                    seen[child.name] = index + 1;
                    Describe(child, path + "/" + child.name + (index > 0 ? "#" + index : string.Empty), screen);
                }
            }
        }

        /// <summary>
        /// The invariant culture makes "0.5" parse the same whatever the machine's locale.
        /// </summary>
        private static float Number(string word)
        {
            return float.Parse(word, CultureInfo.InvariantCulture);
        }
    }
}
