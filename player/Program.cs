// The start: a console program that does the Unity player's part. It registers the two scenes,
// starts PrepareScene, runs the frame loop and reads taps and button presses as typed commands.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace GardenPlayer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Both the default for new threads and the current thread are set to the invariant
            // culture. Float parsing and formatting then use a dot in every locale: the "1.5" of a
            // tap command and the {6:0.##} fields of Screen both depend on this.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            // The seed comes from the clock's ticks cast to int, so each run draws different
            // random numbers.
            UnityEngine.Random.InitState((int)DateTime.UtcNow.Ticks);
            Scenes.Register();
            Engine.LoadScene("PrepareScene");
            // One second passes through Engine.Wait before the first command is read, after
            // PrepareScene has been loaded.
            Engine.Wait(1f);
            Console.WriteLine("Garden player. Commands: <Component>.<method> [args], tap X Y, drag X1 Y1 X2 Y2, scroll AMOUNT, wait S, pause, resume, screen, quit");
            // An optional first argument names a script file of commands; without one, commands
            // come from standard input.
            TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
            string line;
            // The quit command only sets Engine.QuitRequested. The flag is tested before the next
            // read, so no line after quit is run. End of input also ends the loop.
            while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
            {
                // Blank lines and lines starting with # are skipped without being echoed, so a
                // script can hold notes.
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
                    continue;
                // Each command is echoed before its reply, so a script's log shows them in pairs.
                Console.WriteLine("> " + line);
                try
                {
                    string reply = Commands.Run(line);
                    if (reply.Length > 0)
                        Console.WriteLine(reply);
                }
                catch (Exception e)
                {
                    // Press runs its method through reflection, where the thrown error can arrive
                    // wrapped; the inner exception's message is shown when there is one. The loop
                    // then goes on with the next line, so one bad command doesn't end a script.
                    Console.WriteLine("error: " + (e.InnerException ?? e).Message);
                }
            }
            return 0;
        }
    }

    /// <summary>
    /// The typed commands; the tests drive the game through the same calls.
    /// </summary>
    public static class Commands
    {
        public static string Run(string line)
        {
            // Empty entries are dropped, so repeated spaces are harmless. Main never passes a
            // blank line, but a blank line passed here directly would throw at words[0].
            string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            string cmd = words[0];
            // A missing argument throws IndexOutOfRangeException and a bad number throws
            // FormatException; Main catches both. Scroll, pause and resume take one Step so their
            // effect is in place before the next command.
            switch (cmd)
            {
                case "tap":
                    Engine.Tap(new Vector2(F(words[1]), F(words[2])));
                    return "";
                case "drag":
                    Drag(new Vector2(F(words[1]), F(words[2])), new Vector2(F(words[3]), F(words[4])));
                    return "";
                case "scroll":
                    Engine.Scroll(F(words[1]));
                    Engine.Step();
                    return "";
                case "wait":
                    Engine.Wait(F(words[1]));
                    return "";
                case "pause":
                    Engine.SendPause(true);
                    Engine.Step();
                    return "";
                case "resume":
                    Engine.SendPause(false);
                    Engine.Step();
                    return "";
                case "screen":
                    return Screen();
                case "quit":
                    Engine.QuitRequested = true;
                    return "";
            }
            // Any other word must be Component.method, split at its first dot. "Guide.Next 1"
            // gives component "Guide", method "Next" and the argument list ["1"].
            int dot = cmd.IndexOf('.');
            if (dot < 0)
                throw new ArgumentException("unknown command " + cmd);
            Press(cmd.Substring(0, dot), cmd.Substring(dot + 1), words.Skip(1).ToArray());
            return "";
        }

        /// <summary>
        /// Parses with the invariant culture whatever the thread culture is; text that isn't a
        /// number throws FormatException.
        /// </summary>
        static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        /// <summary>
        /// The billing answer's members: only a purchase that the store answered reaches them.
        /// </summary>
        static readonly string[] BillingAnswers =
        {
            "CashStoreManager.purchaseGold_complete", "CashStoreManager.purchasePackageComplete", "DataManager.AddIapInform",
            "Purchaser.ProcessPurchase", "Purchaser.ConfirmPendingPurchase", "Purchaser.OnInitialized", "Purchaser.OnPurchaseFailed"
        };

        /// <summary>
        /// Presses a UI button: calls the public method of the scene's component, or of a named
        /// object (an open one first, else a closed one), then runs a frame.
        /// </summary>
        public static void Press(string component, string method, params string[] args)
        {
            // The match is exact and case-sensitive on the joined "Component.method" text.
            if (BillingAnswers.Contains(component + "." + method))
                throw new ArgumentException(component + "." + method + " is the store's answer to a purchase, not a button");
            // A component type name is tried first. Only when none matches is a GameObject taken
            // by name, with active objects sorted before inactive ones; OrderBy is stable, so ties
            // keep Engine.AllObjects order. For a GameObject target the methods searched are
            // GameObject's own, such as SetActive with one bool.
            object target = Find(component, false);
            if (target == null)
                target = Engine.AllObjects().Where(go => go.name == component).OrderBy(go => !go.activeInHierarchy).FirstOrDefault();
            if (target == null)
                throw new ArgumentException("no component or object " + component);
            // An overload is chosen only by name and argument count; when none fits, First throws
            // InvalidOperationException.
            MethodInfo m = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .First(x => x.Name == method && x.GetParameters().Length == args.Length);
            ParameterInfo[] ps = m.GetParameters();
            object[] values = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
                values[i] = Arg(args[i], ps[i].ParameterType);
            // The call is handed to Engine.Press as a delegate rather than invoked here, then one
            // Step follows.
            Engine.Press(() => m.Invoke(target, values));
            Engine.Step();
        }

        public static MonoBehaviour Find(string component, bool required = true)
        {
            // Returns the first MonoBehaviour, in Engine.AllObjects order, whose exact short type
            // name matches; base types and namespaces are not compared.
            foreach (GameObject go in Engine.AllObjects())
                foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                    if (mb.GetType().Name == component)
                        return mb;
            if (required)
                throw new ArgumentException("no component " + component);
            return null;
        }

        /// <summary>
        /// int, float, bool, string, null, or @Component.field/i/j: an array element, then children.
        /// </summary>
        static object Arg(string s, Type type)
        {
            if (s == "null")
                return null;
            // Enum.Parse accepts a member name or a number and is case-sensitive.
            // Convert.ChangeType handles int, float, bool ("true"/"false") and string, using the
            // invariant culture.
            if (!s.StartsWith("@"))
                return type.IsEnum ? Enum.Parse(type, s) : Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
            // "@EditManager.invenList/2/1" reads the public field invenList of EditManager. Step 2
            // goes to child "Slot 2", and step 1 to that slot's child "Item". A first segment
            // without a dot throws at Substring.
            string[] path = s.Substring(1).Split('/');
            int dot = path[0].IndexOf('.');
            MonoBehaviour owner = Find(path[0].Substring(0, dot));
            object value = owner.GetType().GetField(path[0].Substring(dot + 1)).GetValue(owner);
            foreach (string step in path.Skip(1))
            {
                int n = int.Parse(step);
                // Arrays implement IList, so an array field is indexed by element; any other value
                // is taken as a GameObject or Component and steps into its children.
                if (value is IList)
                    value = ((IList)value)[n];
                else
                    value = Tr(value).GetChild(n);
            }
            if (type == typeof(GameObject))
                return Tr(value).gameObject;
            if (type == typeof(Transform))
                return Tr(value);
            // A Component parameter gets the value itself when it already has that type, else
            // GetComponent on the value's object. A Text parameter given
            // "@MyLittleTManager.TopLeftObj/0" thus gets the Text on "Gold". Other parameter types
            // get the raw value.
            return typeof(Component).IsAssignableFrom(type) && !type.IsInstanceOfType(value) ? Tr(value).GetComponent(type) : value;
        }

        static Transform Tr(object o)
        {
            if (o is GameObject) return ((GameObject)o).transform;
            // Any value that is neither a GameObject nor a Component throws InvalidCastException
            // here.
            return ((Component)o).transform;
        }

        /// <summary>
        /// Press, move in steps of at most half a unit, release. The finger moves on the screen:
        /// the two points are taken to screen points once, at the press.
        /// </summary>
        public static void Drag(Vector2 from, Vector2 to)
        {
            // Both ends are turned into screen points once, before the press. If the camera pans
            // during the drag, the finger's screen path does not shift with it.
            Vector3 a = Engine.ToScreen(from), b = Engine.ToScreen(to);
            Engine.PointerDown(a);
            Engine.Step();
            // The step count comes from the input points, not the screen points. From (0,0) to
            // (1.2,0): 1.2 / 0.5 = 2.4, rounded up to 3 moves at 1/3, 2/3 and 1. Equal points
            // still give one move.
            int steps = Mathf.Max(1, Mathf.CeilToInt(Vector2.Distance(from, to) / 0.5f));
            // Starting at 1 and ending at steps makes the last move land exactly on b. Every
            // press, move and release gets its own Step.
            for (int i = 1; i <= steps; i++)
            {
                Engine.PointerMove(Vector3.Lerp(a, b, (float)i / steps));
                Engine.Step();
            }
            Engine.PointerUp();
            Engine.Step();
        }

        /// <summary>
        /// What the screen would show: the state line, the open panels and the texts on them.
        /// </summary>
        public static string Screen()
        {
            StringBuilder sb = new StringBuilder();
            MyLittleTManager m = UnityEngine.Object.FindObjectOfType<MyLittleTManager>();
            // The state line appears only when a MyLittleTManager exists, so PrepareScene, built
            // without one, shows no state line.
            if (m != null)
                sb.AppendLine(string.Format("state {0}  gold {1}  worms {2}  frame {3}  edit {4}  guide {5}  view {6:0.##} {7:0.##} size {8:0.##}",
                    m.currentGameState, m._dM.myPlayerData.gold, m._dM.myPlayerData.worm_cnt, m.currentFrame, m.editMode,
                    m.guideMode ? "step " + m._guideM.guide_state : "off", m._panZoom.transform.position.x,
                    m._panZoom.transform.position.y, Camera.main.orthographicSize));
            foreach (GameObject go in Engine.AllObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                // Direct children of the UI root print as [name] panel headers; any active Text
                // with text prints indented under its path, with newlines shown as " / ".
                if (go.transform.parent != null && go.transform.parent.name == Scenes.UiRoot)
                    sb.AppendLine("[" + go.name + "]");
                Text t;
                if (go.TryGetComponent(out t) && !string.IsNullOrEmpty(t.text))
                    sb.AppendLine("  " + Path(go.transform) + ": " + t.text.Replace("\n", " / "));
            }
            // TrimEnd drops the last newline; an empty result makes Main print nothing.
            return sb.ToString().TrimEnd();
        }

        static string Path(Transform t)
        {
            // The recursion stops at a scene root or at a direct child of the UI root. "Tab
            // Plants" under "Shop" under "UI" gives "Shop/Tab Plants", while an object outside UI
            // keeps its whole path from its root.
            return t.parent == null || t.parent.name == Scenes.UiRoot ? t.name : Path(t.parent) + "/" + t.name;
        }
    }
}
