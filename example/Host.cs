/*
 * Stands in for the engine so a typed script can drive the game. The constructor resets Engine and
 * input, registers the two scene builders, creates GameData and loads "menu", so it must run
 * before any other call. Each input method finds its target through Find and Active, applies the
 * touch, key or axis, and then makes one Engine.Step(Frame) call so the effect runs before the
 * next command. Run splits a typed line into words and sends them to these methods, printing
 * errors instead of throwing. Show lists every visible text with a status line built from GameData
 * and, in "game", from GameState.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using VallaTra.Data;
using VallaTra.Data.Levels;
using VallaTra.Game;
using VallaTra.Menu.Customization;
using VallaTra.Menu.Upgrades;
using VallaTra.Skills;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>Does the engine's part: registers the two scenes, creates the game's data once, starts with "menu",
    /// runs the frames and acts as the player's touches and keys.</summary>
    public class Host
    {
        /// <summary>
        /// One frame is a thirtieth of a second, so Wait(1) makes 30 Engine.Step calls.
        /// </summary>
        public const float Frame = 1f / 30f;
        const string JoystickHandle = "Canvas/HUD/Joystick/Handle";
        /// <summary>
        /// These hold the last values given to Axis for each axis, so the joystick handle is placed
        /// using both axes even when only one changes.
        /// </summary>
        float horizontal, vertical;

        public Host(string dataPath = null)
        {
            Engine.Reset();
            // The data path is set after Engine.Reset and before GameData or any scene is created.
            if (dataPath != null) Application.persistentDataPath = dataPath;
            CrossPlatformInputManager.Reset(); // a button pressed in an earlier run is not down at the same frame number again
            Engine.RegisterScene("menu", MenuScene.Build);
            Engine.RegisterScene("game", GameScene.Build);
            // GameData exists before "menu" loads, and the Step after LoadScene runs that scene's
            // first frame.
            CreateGameData();
            Engine.LoadScene("menu");
            Engine.Step(Frame);
        }

        static void CreateGameData()
        {
            var go = new GameObject("GameData");
            // Inactive while the data fields are assigned: Unity holds off Awake on components of
            // an inactive object, so GameData wakes at SetActive(true) with every field already
            // set.
            go.SetActive(false);
            GameData data = go.AddComponent<GameData>();
            data.upgradeData = Resources.Load<UpgradeData>("UpgradeData");
            data.customiztionData = Resources.Load<CustomizationData>("CustomizationData");
            data.moneyData = Resources.Load<MoneyData>("MoneyData");
            data.levelData = Resources.Load<LevelData>("LevelData");
            data.skillData = Resources.Load<SkillData>("SkillData");
            data.saveData = go.AddComponent<SaveData>();
            // DontDestroyOnLoad keeps the data object alive when the game switches between "menu"
            // and "game".
            Object.DontDestroyOnLoad(go);
            go.SetActive(true);
        }

        /// <summary>The object at a path of names; "NAME#N" is the N-th child of that name (clones in a list share one name).</summary>
        public static GameObject Find(string path)
        {
            string[] parts = path.Split('/');
            // Only a parentless, active object can be the root. Children below it are matched by
            // name only, without checking whether they are active.
            GameObject root = Engine.AllGameObjects.FirstOrDefault(g => g.transform.parent == null && g.name == parts[0] && g.activeInHierarchy);
            Transform t = root == null ? null : root.transform;
            foreach (string part in parts.Skip(1))
            {
                // For "Item#2", hash is 4 and n parses to 2, so the second child named "Item" is
                // chosen. If the text after '#' is not a number, TryParse sets n to 0, the whole
                // part is used as the name and Skip(-1) keeps the first match. A '#' at position 0
                // is never treated as an index.
                int hash = part.LastIndexOf('#'), n = 1;
                string name = hash > 0 && int.TryParse(part.Substring(hash + 1), out n) ? part.Substring(0, hash) : part;
                t = t == null ? null : t.Cast<Transform>().Where(child => child.name == name).Skip(n - 1).FirstOrDefault();
            }
            return t == null ? null : t.gameObject;
        }

        /// <summary>
        /// Builds the path from the root without "#N" suffixes, so clones with the same name show
        /// the same path in Show.
        /// </summary>
        static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

        T Active<T>(string path) where T : Component
        {
            GameObject go = Find(path);
            T c = go == null ? null : go.GetComponent<T>();
            // The InvalidOperationException thrown here is one of the types Run catches, so a
            // missing or inactive target prints this message.
            if (c == null || !go.activeInHierarchy) throw new InvalidOperationException("no active " + typeof(T).Name + " at " + path);
            return c;
        }

        public void Wait(float seconds)
        {
            // The seconds are rounded to whole frames, with a minimum of one. For example, 0.5 s
            // gives 15 steps and 0.01 s gives 1.
            for (int i = 0, n = Mathf.Max(1, Mathf.RoundToInt(seconds / Frame)); i < n; i++) Engine.Step(Frame);
        }

        public void Tap(string path)
        {
            Button b = Active<Button>(path);
            // Besides being active, the button must be enabled and interactable. onClick is then
            // invoked directly, without any pointer events.
            if (!b.isActiveAndEnabled || !b.interactable) throw new InvalidOperationException(path + " is not interactable");
            b.onClick.Invoke();
            Engine.Step(Frame);
        }

        public void Type(string path, string text)
        {
            InputField field = Active<InputField>(path);
            field.text = text;
            // onEndEdit receives the new text, as it does when the player finishes typing.
            field.onEndEdit.Invoke(field.text);
            Engine.Step(Frame);
        }

        public void Slide(string path, float value)
        {
            // Setting value goes through the Slider's own setter, so the value is kept in the
            // slider's range and listeners are notified.
            Active<Slider>(path).value = value;
            Engine.Step(Frame);
        }

        public void Pointer(string path, bool down)
        {
            GameObject go = Active<Transform>(path).gameObject;
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            {
                // Every MonoBehaviour on the object that handles the event gets its own new
                // PointerEventData.
                if (down && mb is IPointerDownHandler d) d.OnPointerDown(new PointerEventData());
                if (!down && mb is IPointerUpHandler u) u.OnPointerUp(new PointerEventData());
            }
            Engine.Step(Frame);
        }

        public void Press(string button)
        {
            CrossPlatformInputManager.SetButtonDown(button);
            Engine.Step(Frame);
        }

        /// <summary>Tilts an axis, moving the on-screen joystick handle as the touch joystick does.</summary>
        public void Axis(string name, float value)
        {
            CrossPlatformInputManager.SetAxis(name, value);
            // Names other than the two known axes still reach the input manager, but they do not
            // move the handle.
            if (name == "Horizontal") horizontal = value; else if (name == "Vertical") vertical = value;
            GameObject handle = Find(JoystickHandle);
            // The handle moves 50 units per full axis. For example, Horizontal 1 with Vertical 0.5
            // puts it at (50, 25, 0).
            if (handle != null) handle.transform.localPosition = new Vector3(horizontal * 50, vertical * 50, 0);
            Engine.Step(Frame);
        }

        /// <summary>Moves the player by (x, z), a quarter unit a frame, facing the way it goes.</summary>
        public void Walk(float x, float z)
        {
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            if (player == null) throw new InvalidOperationException("no player in this scene");
            var delta = new Vector3(x, 0, z);
            // For walk 1 0, the magnitude is 1 and n is 4, so there are four steps of 0.25. For
            // walk 0 0, there is one frame with no movement.
            int n = Mathf.Max(1, Mathf.CeilToInt(delta.magnitude / 0.25f));
            // Facing is skipped for a zero move, because LookRotation needs a direction.
            if (delta.sqrMagnitude > 0) player.transform.rotation = Quaternion.LookRotation(delta);
            for (int i = 0; i < n; i++)
            {
                player.transform.position += delta / n;
                Engine.Step(Frame);
            }
        }

        public string Show()
        {
            // GetComponentsInChildren without includeInactive skips texts under inactive children,
            // so only what is showing gets listed.
            var lines = Engine.AllGameObjects.Where(g => g.transform.parent == null && g.activeInHierarchy)
                .SelectMany(g => g.GetComponentsInChildren<Text>())
                .Where(t => t.enabled && !string.IsNullOrEmpty(t.text))
                .Select(t => PathOf(t.transform) + ": " + t.text).ToList();
            GameData data = GameData.Instance;
            SkillData.CharacterSkills stats = data.skillData.GetPlayerStats();
            string status = string.Format(CultureInfo.InvariantCulture, "money {0}, food {1}, level {2} (xp {3}/{4})",
                data.moneyData.Money, data.moneyData.Food, stats.Level, stats.CurrentXp, stats.NeedXpForLevelUp);
            // Health and scores are added only in the "game" scene, and only when a GameState
            // instance exists.
            if (Engine.ActiveScene == "game" && GameState.instance != null)
                status += string.Format(CultureInfo.InvariantCulture, ", health {0:0.#}/{1:0.#}, scores {2}",
                    GameState.instance.player.Health, GameState.instance.player.MaxHealth, GameState.instance.Scores);
            lines.Add(status);
            return string.Join(Environment.NewLine, lines);
        }

        public void Quit() => Engine.Quit();

        /// <summary>Runs one typed command; false after quit.</summary>
        public bool Run(string line)
        {
            // Empty entries are removed, so runs of spaces count as one and a blank line does
            // nothing.
            string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) return true;
            // Numbers are parsed with the invariant culture, so "0.5" always uses a dot.
            Func<int, float> num = i => float.Parse(w[i], CultureInfo.InvariantCulture);
            try
            {
                switch (w[0])
                {
                    case "tap": Tap(w[1]); break;
                    // The text is the remaining words joined by single spaces, so extra spacing
                    // inside it is lost.
                    case "type": Type(w[1], string.Join(" ", w.Skip(2))); break;
                    case "slide": Slide(w[1], num(2)); break;
                    case "down": Pointer(w[1], true); break;
                    case "up": Pointer(w[1], false); break;
                    case "press": Press(w[1]); break;
                    case "axis": Axis(w[1], num(2)); break;
                    case "walk": Walk(num(1), num(2)); break;
                    case "wait": Wait(num(1)); break;
                    case "show": Console.WriteLine(Show()); break;
                    // quit is the only command that makes Run return false.
                    case "quit": Quit(); return false;
                    default: Console.WriteLine("unknown command: " + w[0]); break;
                }
            }
            catch (Exception e) when (e is InvalidOperationException || e is IndexOutOfRangeException || e is FormatException)
            {
                // A missing word raises IndexOutOfRangeException and a bad number raises
                // FormatException; both print the usage line.
                Console.WriteLine(e is InvalidOperationException ? e.Message : "usage: " + line);
            }
            return true;
        }
    }
}
