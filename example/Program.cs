// The host's loop: loads the scene, runs frames at 60 a second and turns typed commands into input.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using MaskRush;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Static host that drives the game from a console. Start builds and loads a scene, Run turns
    /// one typed line into input plus frame steps, and Show renders the current state as text.
    /// </summary>
    internal static class Host
    {
        /// <summary>
        /// Length of one simulated frame. Every Engine.Step here advances by exactly this, so 60
        /// steps make one second of game time.
        /// </summary>
        public const float FrameTime = 1f / 60f;
        public const string Help =
            "Commands: wait <seconds> | press <Action> | click <Name> | hover <Name> | leave <Name> | show | quit";

        /// <summary>
        /// Start sets this, and Run and Show read it, so Start must run before either of them; its
        /// Canvas is only filled in by Scene.Build.
        /// </summary>
        public static Scene Scene { get; private set; }

        /// <summary>
        /// Prints the help, the action names and the first screen, then runs each input line until
        /// input ends or a line is exactly "quit" once trimmed; "quit now" is not caught here and
        /// reaches Run as an unknown command.
        /// </summary>
        private static void Main()
        {
            Console.OutputEncoding = Encoding.UTF8;
            Start();
            Console.WriteLine(Help);
            Console.WriteLine("Actions: " + string.Join(", ", Scene.Actions));
            Console.Write(Run("show"));
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                Console.Write(Run(line));
            }
        }

        /// <summary>Loads the scene (the game's own unless another is given) and runs its first frame.</summary>
        public static void Start(Func<Scene> build = null)
        {
            // Start may be called again to rebuild from scratch: Reset comes before the build, and
            // one Step after LoadScene runs the first frame before any command is read.
            Engine.Reset();
            Scene = (build ?? Scene.Build)();
            Engine.LoadScene(Scene.Root);
            Engine.Step(FrameTime);
        }

        public static void Wait(float seconds)
        {
            // Seconds become a whole number of frames by rounding: 0.5 gives 30 steps, 0.004
            // rounds to 0 and steps nothing, and a negative count ends the loop at once.
            for (int i = (int)MathF.Round(seconds / FrameTime); i > 0; --i)
            {
                Engine.Step(FrameTime);
            }
        }

        /// <summary>Runs one typed command; returns what it prints.</summary>
        public static string Run(string line)
        {
            // Splitting on single spaces with empties removed collapses runs of spaces, but tabs
            // are not separators, so a tab-joined line stays one word.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return "";
            }
            // show ignores any words after it.
            if (words[0] == "show")
            {
                return Show();
            }
            // Every other command needs a second word, and words after the second are ignored.
            if (words.Length < 2 || !new[] { "wait", "press", "click", "hover", "leave" }.Contains(words[0]))
            {
                return $"Unknown command '{line.Trim()}'; {Help}\n";
            }
            if (words[0] == "wait")
            {
                // Invariant culture makes "1.5" parse under every locale, while "1,5" is rejected
                // because NumberStyles.Float allows no group separators.
                if (!float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                {
                    return $"Not a number of seconds: {words[1]}\n";
                }
                Wait(seconds);
                return "";
            }
            if (words[0] == "press")
            {
                var action = Scene.Input.FindAction(words[1]);
                if (action == null)
                {
                    return $"No input action named {words[1]}\n";
                }
                // The action fires and then exactly one frame runs, so its effect shows in the
                // next show.
                Engine.Perform(action);
                Engine.Step(FrameTime);
                return "";
            }
            // The name is a single word of the split line, so an object whose name contains a
            // space cannot be targeted; Unity's GameObject.Find returns only active objects.
            GameObject target = GameObject.Find(words[1]);
            if (target == null)
            {
                return $"No active object named {words[1]}\n";
            }
            // One bare event with no EventSystem is passed to every handler called below.
            var pointer = new PointerEventData(null);
            if (words[0] == "click")
            {
                // Only components on the target itself are called, not those on its children.
                Array.ForEach(target.GetComponents<IPointerClickHandler>(), h => h.OnPointerClick(pointer));
            }
            else if (words[0] == "hover")
            {
                Array.ForEach(target.GetComponents<IPointerEnterHandler>(), h => h.OnPointerEnter(pointer));
            }
            else
            {
                Array.ForEach(target.GetComponents<IPointerExitHandler>(), h => h.OnPointerExit(pointer));
            }
            // One frame is stepped after the pointer event, just as after a press.
            Engine.Step(FrameTime);
            return "";
        }

        /// <summary>The screen: open windows, the player and the sky.</summary>
        public static string Show()
        {
            // Each active direct child of the canvas becomes one line: "[name]" followed by an
            // entry for each recognised component on it or below it.
            var screen = new StringBuilder();
            for (int i = 0; i < Scene.Canvas.childCount; ++i)
            {
                GameObject window = Scene.Canvas.GetChild(i).gameObject;
                if (!window.activeSelf)
                {
                    continue;
                }
                screen.Append($"[{window.name}]");
                // The switch tests the patterns in order and the first match wins, so a type
                // matched by none adds nothing. A mask gets "*" when its first child, the Selected
                // node that Scene.HudWindow creates, is active; image fill prints with two
                // decimals, e.g. "0.75".
                foreach (Component c in window.GetComponentsInChildren<Component>())
                {
                    screen.Append(c switch
                    {
                        Button => $" <{c.name}>",
                        Text text => $" {c.name}: \"{text.text}\"",
                        TMP_Text text => $" {c.name}: \"{text.text}\"",
                        Image image => $" {c.name}: {image.fillAmount:0.00}",
                        MaskIndicatorControl mask => $" {c.name}{(mask.transform.GetChild(0).gameObject.activeSelf ? "*" : "")}",
                        _ => "",
                    });
                }
                screen.AppendLine();
            }
            // The player line is skipped when no PlayerControllerMono is found; otherwise its
            // object must also carry PlayerInstance and Animator.
            var controller = UnityEngine.Object.FindFirstObjectByType<PlayerControllerMono>();
            if (controller != null)
            {
                Player player = controller.GetComponent<PlayerInstance>().player;
                Vector3 position = controller.transform.position;
                var animator = controller.GetComponent<Animator>();
                screen.AppendLine($"Player: x {position.x:0.00} y {position.y:0.00} health {player.Health}" +
                                  $" camp {player.Camp} unlocked {string.Join(",", player.UnlockedCamps)}" +
                                  $" animator {animator.state} camp={animator.GetInteger("camp")}");
            }
            // Expects a SkyTime, a Light2D and a Volume whose profile holds Bloom, as Scene.Build
            // creates them; a scene made by Scene.Create alone has none of these, and no Canvas
            // either.
            var sky = UnityEngine.Object.FindFirstObjectByType<SkyTime>();
            var light = UnityEngine.Object.FindFirstObjectByType<Light2D>();
            UnityEngine.Object.FindFirstObjectByType<Volume>().profile.TryGet(out Bloom bloom);
            screen.AppendLine($"Sky: {sky.GetCurrentTimePeriodName()} time {sky.timeOfDay:0.00} bloom" +
                              $" {bloom.intensity.value:0.00}/{bloom.threshold.value:0.00}/{bloom.scatter.value:0.00}" +
                              $" light {light.color} {light.intensity:0.00} falloff {light.falloffIntensity:0.00}");
            return screen.ToString();
        }
    }
}
