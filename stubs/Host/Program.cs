// The host example: plays Unity's part (it makes the object that carries VelnetraSDK, runs frames of
// 1/30 s of game time, fires clicks and prints the screen) and the game server's (GameServer).
// Commands, one a line, come from the file named as the argument or from standard input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading;
using telrelia;
using UnityEngine;

namespace Host
{
    public class Program
    {
        const float FrameTime = 1f / 30f;
        const float Timeout = 30f;

        private GameServer server;
        private int sentCount;
        private readonly List<GameServer.Frame> clientFrames = new List<GameServer.Frame>();

        public static int Main(string[] args)
        {
            Console.OutputEncoding = Encoding.UTF8;
            TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
            int code = new Program().Run(input);
            Console.Out.Flush();
            Environment.Exit(code);
            return code;
        }

        public int Run(TextReader input)
        {
            using (JsonDocument settings = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "settings.json"))))
            {
                server = new GameServer(settings.RootElement.GetProperty("host").GetString(), settings.RootElement.GetProperty("port").GetInt32());
            }
            AudioSource.Played += name => Console.WriteLine("sound " + name);
            new GameObject("VelnetraSDK").AddComponent<VelnetraSDK>();
            RunFrame();
            string line;
            while ((line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                Console.WriteLine("> " + line);
                string error;
                try
                {
                    error = Command(line);
                }
                catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is OverflowException)
                {
                    error = "bad command: " + e.Message;
                }
                if (error != null)
                {
                    Console.WriteLine("error: " + error);
                    server.Stop();
                    return 1;
                }
            }
            server.Stop();
            return 0;
        }

        /// <summary>Carries out one command; returns an error, or null.</summary>
        private string Command(string line)
        {
            List<string> words = Split(line);
            switch (words[0])
            {
                case "srv":
                    server.Send(int.Parse(words[1]), int.Parse(words[2]), Body(words.Skip(3)));
                    sentCount++;
                    // the frame crosses the socket in no game time; the next frame handles it
                    if (!SpinWait.SpinUntil(() => MessageManage.Received >= sentCount, 10000)) return "the client did not get the frame";
                    RunFrame();
                    return null;
                case "expect":
                    string want = words[1] + "_" + words[2];
                    return RunUntil(() => TakeClientFrame(want)) ? null : "expected " + want + " from the client";
                case "wait":
                    float until = Time.time + float.Parse(words[1]);
                    while (Time.time < until) RunFrame();
                    return null;
                case "click":
                case "hover":
                case "press":
                    GameObject go = FindPath(words[1]);
                    if (go == null) return "no object " + words[1];
                    UIEventListener listener = UIEventListener.Get(go);
                    // Clicks call the UIEventListener delegates directly, with no raycast. An
                    // object found by path gets the event even if it is inactive or covered,
                    // unlike NGUI, where such objects receive no clicks.
                    if (words[0] == "click") listener.onClick?.Invoke(go);
                    else if (words[0] == "hover") listener.onHover?.Invoke(go, words[2] == "1");
                    else listener.onPress?.Invoke(go, words[2] == "1");
                    RunFrame();
                    return null;
                case "show":
                    if (words.Count > 1)
                    {
                        GameObject root = FindPath(words[1]);
                        if (root == null) return "no object " + words[1];
                        Show(root, words[1]);
                    }
                    else
                    {
                        foreach (GameObject r in GameObject.Roots.ToArray()) Show(r, r.name);
                    }
                    return null;
                case "replay":
                    VelnetraSDK.Self.CurrGameReplay.Replayer(words[1], int.Parse(words[2]));
                    RunFrame();
                    return null;
                case "speak":
                    if (words[1] == "off") GameSDK.Self.HideSpeaker();
                    else GameSDK.Self.ShowSpeaker(int.Parse(words[1]));
                    return null;
                default:
                    return "unknown command " + words[0];
            }
        }

        private void RunFrame()
        {
            EngineLoop.Frame(FrameTime);
            // what the client sent crosses the socket in no game time
            SpinWait.SpinUntil(() => server.ReceivedCount >= MessageManage.Sent, 10000);
            foreach (GameServer.Frame f in server.TakeReceived())
            {
                Console.WriteLine("client {0}_{1} {2}", f.Main, f.Sub, Convert.ToHexString(f.Body));
                clientFrames.Add(f);
            }
        }

        private bool RunUntil(Func<bool> done)
        {
            float until = Time.time + Timeout;
            while (!done())
            {
                if (Time.time > until) return false;
                RunFrame();
            }
            return true;
        }

        private bool TakeClientFrame(string want)
        {
            int i = clientFrames.FindIndex(f => f.Main + "_" + f.Sub == want);
            if (i < 0) return false;
            clientFrames.RemoveAt(i);
            return true;
        }

        /// <summary>Words split at spaces; double quotes keep spaces in a word, a backslash keeps the next character as it is.</summary>
        private static List<string> Split(string line)
        {
            List<string> words = new List<string>();
            StringBuilder word = new StringBuilder();
            bool quoted = false, any = false, escaped = false;
            foreach (char c in line)
            {
                if (escaped) { word.Append(c); escaped = false; }
                else if (c == '\\') escaped = true;
                else if (c == '"') { quoted = !quoted; any = true; }
                else if (c == ' ' && !quoted)
                {
                    if (any) words.Add(word.ToString());
                    word.Clear();
                    any = false;
                }
                else { word.Append(c); any = true; }
            }
            if (any) words.Add(word.ToString());
            return words;
        }

        /// <summary>The frame body of fields b:, ub:, s:, i:, l:, t8:, t16:, t:.</summary>
        private static byte[] Body(IEnumerable<string> fields)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            foreach (string field in fields)
            {
                int colon = field.IndexOf(':');
                if (colon < 0) throw new FormatException("field " + field);
                string type = field.Substring(0, colon), val = field.Substring(colon + 1);
                byte[] text = Encoding.UTF8.GetBytes(val);
                switch (type)
                {
                    case "b": w.Write(sbyte.Parse(val)); break;
                    case "ub": w.Write(byte.Parse(val)); break;
                    case "s": w.Write(short.Parse(val)); break;
                    case "i": w.Write(int.Parse(val)); break;
                    case "l": w.Write(long.Parse(val)); break;
                    case "t8": w.Write((byte)text.Length); w.Write(text); break;
                    case "t16": w.Write((short)text.Length); w.Write(text); break;
                    case "t": w.Write(text); break;
                    default: throw new FormatException("field type " + type);
                }
            }
            return ms.ToArray();
        }

        /// <summary>An object by a slash path from a root; name#k is the k-th child of that name.</summary>
        private static GameObject FindPath(string path)
        {
            IEnumerable<GameObject> candidates = GameObject.Roots.ToArray();
            GameObject found = null;
            foreach (string step in path.Split('/'))
            {
                if (step.StartsWith("~") && found != null)
                {
                    // ~N: the N-th visible tile of this parent, in the order that show prints
                    found = PlacedTiles(found.transform).Select(m => m.gameObject).Skip(int.Parse(step.Substring(1))).FirstOrDefault();
                    if (found == null) return null;
                    candidates = new GameObject[0];
                    continue;
                }
                string name = step;
                int k = 0, hash = step.LastIndexOf('#');
                if (hash > 0)
                {
                    name = step.Substring(0, hash);
                    k = int.Parse(step.Substring(hash + 1));
                }
                found = candidates.Where(g => g.name == name).Skip(k).FirstOrDefault();
                if (found == null) return null;
                Transform t = found.transform;
                candidates = Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).gameObject).ToArray();
            }
            return found;
        }

        /// <summary>Prints the active objects under go that show something, and a line for each parent of visible tiles.</summary>
        private static void Show(GameObject go, string path)
        {
            if (!go.activeInHierarchy) return;
            if (go.Components.OfType<Majiang>().Any()) return;
            bool shown = false;
            foreach (Component c in go.Components.ToArray())
            {
                string what = c is UILabel label ? "\"" + label.text + "\""
                    : c is UISprite sprite ? "[" + sprite.spriteName + "]"
                    : c is UITexture texture ? "<" + (texture.mainTexture == null ? "" : texture.mainTexture.name) + ">" : null;
                if (what == null) continue;
                // a disabled widget draws nothing
                if (((Behaviour)c).enabled) Console.WriteLine("{0} {1}", path, what);
                shown = true;
            }
            // a click target, or a blank placeholder at the end of a branch, that draws nothing of its own
            if (!shown && go.Components.OfType<UIEventListener>().Any()) Console.WriteLine("{0} (button)", path);
            else if (!shown && go.transform.childCount == 0) Console.WriteLine("{0} ()", path);
            Transform t = go.transform;
            Dictionary<string, int> seen = new Dictionary<string, int>();
            for (int i = 0; i < t.childCount; i++)
            {
                GameObject child = t.GetChild(i).gameObject;
                if (child.Components.OfType<Majiang>().Any()) continue;
                int k;
                seen.TryGetValue(child.name, out k);
                seen[child.name] = k + 1;
                Show(child, path + "/" + child.name + (k > 0 ? "#" + k : ""));
            }
            List<Majiang> tiles = PlacedTiles(t);
            if (tiles.Count > 0) Console.WriteLine("{0} tiles: {1}", path, string.Join(" ", tiles.Select(Tile)));
        }

        /// <summary>The visible tiles of a parent in place order: by row, then from left to right.</summary>
        private static List<Majiang> PlacedTiles(Transform t)
        {
            return Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).gameObject)
                .Where(g => g.activeSelf).SelectMany(g => g.Components.OfType<Majiang>())
                .OrderBy(m => m.LocalPos.z).ThenBy(m => m.LocalPos.x).ThenBy(m => m.LocalPos.y).ToList();
        }

        private static string Tile(Majiang m)
        {
            string s = m.FaceDown ? "v" : m.PaiVal.ToString();
            if (m.ISelected) s += "^";
            if (m.IsTingFlag) s += "!";
            if (m.Color == MjColor.select) s += "s";
            else if (m.Color == MjColor.active) s += "a";
            else if (m.Color == MjColor.unclick) s += "u";
            return s;
        }
    }
}
