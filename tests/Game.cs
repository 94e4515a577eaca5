using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using Example;
using MaskRush;
using UnityEngine;
using Xunit;

// The engine, Globals and the scene are static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Starts the example's scene and plays it as a player would.</summary>
    internal static class Game
    {
        public static Player Player => Globals.Instance.Player;
        public static PlayerControllerMono Controller => UnityEngine.Object.FindFirstObjectByType<PlayerControllerMono>();
        public static float X => Controller.transform.position.x;

        /// <summary>Unity has no SynchronizationContext; xunit's would wait on GameFlow's endless async void.</summary>
        public static void Start(Func<Scene> build = null)
        {
            SynchronizationContext.SetSynchronizationContext(null);
            Host.Start(build);
        }

        public static void Round(bool tutorial = true, Func<Scene> build = null)
        {
            Start(build);
            Host.Run("click Start");
            Host.Run(tutorial ? "click WithTutorial" : "click WithoutTutorial");
        }

        public static void Until(Func<bool> condition, float seconds = 20f)
        {
            for (float t = 0f; !condition(); t += Host.FrameTime)
            {
                Assert.True(t < seconds, "timed out");
                Engine.Step(Host.FrameTime);
            }
        }

        /// <summary>Past the tutorial's pit, then a jump over its gap.</summary>
        public static void JumpTheGap()
        {
            Until(() => X > 26.6f);
            Host.Run("press Jump");
        }

        public static GameObject Find(string name) => GameObject.Find(name);

        public static List<string> Logs()
        {
            var logs = new List<string>();
            Application.logMessageReceived += (message, _, _) => logs.Add(message);
            return logs;
        }

        public static T Get<T>(object target, string field) => (T)target.GetType()
            .GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);

        /// <summary>A short preset level of one flat block.</summary>
        public static GameObject Preset(string name, float length)
        {
            GameObject level = Scene.Prefab(name);
            LevelBlock block = Scene.Flat(level.transform, 0f, length).GetComponent<LevelBlock>();
            level.AddComponent<PresetLevel>().Set("blocks", new List<LevelBlock> { block });
            return level;
        }

        /// <summary>The game's scene with another list of levels.</summary>
        public static Func<Scene> WithLevels(params GameObject[] levels) => () =>
        {
            Scene scene = Scene.Build();
            scene.Root.GetComponentsInChildren<GameFlow>(true)[0].Set("levelFlowPrefab", Scene.LevelFlow(levels));
            return scene;
        };

        /// <summary>A scene of a test's own: Initialization, a camera and a registered player.</summary>
        public static GameObject SmallScene(bool hideDebugInfo = true)
        {
            SynchronizationContext.SetSynchronizationContext(null);
            Engine.Reset();
            Scene scene = Scene.Create(hideDebugInfo);
            Scene.Node("Player", scene.Root.transform).AddComponent<PlayerInstance>();
            Engine.LoadScene(scene.Root);
            return scene.Root;
        }
    }
}
