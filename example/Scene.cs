// The host's part: builds in code what the scene and prefab files would hold. Art is blank.
using System;
using System.Collections.Generic;
using System.Reflection;
using MaskRush;
using MaskRush.LevelActions;
using MaskRush.LevelBehaviors;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Extension used throughout scene building to fill private serialized fields by reflection; it
    /// returns the target so calls can chain.
    /// </summary>
    internal static class Serialized
    {
        /// <summary>Writes a serialized field by name, as a scene or prefab file would.</summary>
        public static T Set<T>(this T target, string field, object value)
        {
            // Searches the runtime type first and then each base class. DeclaredOnly with
            // NonPublic on each level is what finds private fields declared on a base. The most
            // derived match is written; if no class has the field, MissingFieldException is
            // thrown, and a value of the wrong type makes SetValue throw.
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo info = t.GetField(field, BindingFlags.Instance | BindingFlags.Public |
                                                   BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (info != null)
                {
                    info.SetValue(target, value);
                    return target;
                }
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }
    }

    /// <summary>
    /// Builds the game's scene and prefabs in code. Create gives the minimal scene with
    /// Initialization and a camera, and Build adds the rest on top of it.
    /// </summary>
    internal class Scene
    {
        /// <summary>
        /// Create registers this layer under the name "Player", and LevelFlow puts the player
        /// object on it.
        /// </summary>
        public const int PlayerLayer = 8;
        /// <summary>
        /// Each name becomes an action on the input asset and is written into the PlayerInputConfig
        /// field "inputAction" plus the name, e.g. "inputActionJump" holding "Jump"; Host prints
        /// this list as the valid press arguments.
        /// </summary>
        public static readonly string[] Actions =
            { "Jump", "SwitchToNext", "SwitchToPrev", "SwitchToA", "SwitchToB", "SwitchToC" };

        public GameObject Root;
        public GameConfig Config;
        public InputActionAsset Input;
        /// <summary>
        /// Create leaves this null and only Build sets it; Host.Show iterates its children.
        /// </summary>
        public Transform Canvas;

        /// <summary>
        /// SetParent with false keeps the new object's local values, and the local position is set
        /// afterwards, so x and y are relative to the parent and z is 0.
        /// </summary>
        public static GameObject Node(string name, Transform parent, float x = 0f, float y = 0f)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y);
            return go;
        }

        /// <summary>
        /// Prefabs are parented under Engine.Prefabs rather than under the scene root.
        /// </summary>
        public static GameObject Prefab(string name) => Node(name, Engine.Prefabs);

        /// <summary>
        /// The box is centred horizontally on its object and raised by offsetY.
        /// </summary>
        public static BoxCollider2D Box(GameObject go, float width, float height, bool trigger, float offsetY = 0f)
        {
            var box = go.AddComponent<BoxCollider2D>();
            box.size = new Vector2(width, height);
            box.offset = new Vector2(0f, offsetY);
            box.isTrigger = trigger;
            return box;
        }

        /// <summary>Initialization first, with a GameConfig asset whose input asset has the six actions.</summary>
        public static Scene Create(bool hideDebugInfo = true)
        {
            var scene = new Scene { Root = new GameObject("Scene") };
            scene.Root.SetActive(false);
            Engine.DefineLayer(PlayerLayer, "Player");
            scene.Input = ScriptableObject.CreateInstance<InputActionAsset>();
            // The asset is assigned before the loop, so all six bindings land on the config that
            // holds it.
            var input = ScriptableObject.CreateInstance<PlayerInputConfig>().Set("inputActions", scene.Input);
            foreach (string action in Actions)
            {
                scene.Input.AddAction(action);
                input.Set("inputAction" + action, action);
            }
            var build = ScriptableObject.CreateInstance<BuildConfig>();
            // With the default of true, this applies to the DebugInfo text that Build adds, which
            // carries HideSelfWhenGameRunning.
            build.shouldHideDebugInfo = hideDebugInfo;
            scene.Config = ScriptableObject.CreateInstance<GameConfig>();
            scene.Config.build = build;
            scene.Config.player = ScriptableObject.CreateInstance<PlayerConfig>();
            scene.Config.playerInput = input;
            Node("Initialization", scene.Root.transform).AddComponent<Initialization>().Set("gameConfig", scene.Config);
            Node("Main Camera", scene.Root.transform, 0f, 0f).AddComponent<Camera>();
            return scene;
        }

        /// <summary>
        /// Starts from Create, then adds lighting, the sky, the canvas with its UI, and the game
        /// flow that owns the levels.
        /// </summary>
        public static Scene Build()
        {
            Scene scene = Create();
            Transform root = scene.Root.transform;
            var volume = Node("Global Volume", root).AddComponent<Volume>();
            volume.profile = ScriptableObject.CreateInstance<VolumeProfile>();
            // A Bloom override is added so that Host.Show's TryGet on the profile finds one.
            volume.profile.Add<Bloom>();
            var light = Node("Light", root).AddComponent<Light2D>();
            var sky = Node("Sky", root).AddComponent<SkyTime>();
            // The sky gets one material, one light with its falloff controlled, and the volume,
            // and runs on automatic time.
            sky.materialDataList.Add(new SkyTime.MaterialTimeData
                { material = new Material("_EmissionIntensity", "_EmissionChannel") { name = "Sky" } });
            sky.light2DDataList.Add(new SkyTime.Light2DTimeData { light2D = light, controlFalloff = true });
            sky.postProcessVolume = volume;
            sky.useAutoTime = true;
            scene.Canvas = Node("Canvas", root).transform;
            // This is the canvas's first child, so Show lists it first while it is active.
            var debugInfo = Node("DebugInfo", scene.Canvas).AddComponent<Text>();
            debugInfo.text = "debug build";
            debugInfo.gameObject.AddComponent<HideSelfWhenGameRunning>();
            // The pause window is built once and given both to UIFlow and to the HUD, so both
            // refer to the same prefab.
            GameObject pause = Window<PauseWindow>("PauseWindow", ("buttonResume", "Resume"), ("buttonAbort", "Abort"));
            pause.GetComponent<PauseWindow>().Set("score", Label<TMP_Text>(pause, "Score"));
            var ui = Node("UI", root).AddComponent<UIFlow>()
                .Set("uiRoot", scene.Canvas)
                .Set("titleWindowPrefab", TitleWindow())
                .Set("selectWindowPrefab", Window<SelectWindow>("SelectWindow",
                    ("buttonGoWithTutorial", "WithTutorial"), ("buttonGoWithoutTutorial", "WithoutTutorial")))
                .Set("hudWindowPrefab", HudWindow(pause))
                .Set("pauseWindowPrefab", pause)
                .Set("resultWindowPrefab", ResultWindow());
            // The levels are listed Tutorial first, then Endless.
            Node("Game", root).AddComponent<GameFlow>()
                .Set("uiFlow", ui)
                .Set("levelFlowPrefab", LevelFlow(Tutorial(), Endless()));
            return scene;
        }

        /// <summary>
        /// Each pair makes a child node, named after the button text, that carries a Button, and
        /// stores that Button in the script field. Children keep the given order, so the first
        /// pair's button is child 0.
        /// </summary>
        private static GameObject Window<T>(string name, params (string field, string button)[] buttons)
            where T : MonoBehaviour
        {
            GameObject window = Prefab(name);
            var script = window.AddComponent<T>();
            foreach (var (field, button) in buttons)
            {
                script.Set(field, Node(button, window.transform).AddComponent<Button>());
            }
            return window;
        }

        private static T Label<T>(GameObject window, string name) where T : Component =>
            Node(name, window.transform).AddComponent<T>();

        private static GameObject TitleWindow()
        {
            GameObject window = Window<TitleWindow>("TitleWindow", ("buttonStart", "Start"));
            // Child 0 is the Start button, since it is the only pair passed to Window.
            GameObject start = window.transform.GetChild(0).gameObject;
            var hint = Label<Text>(window, "Hint");
            hint.text = "Click Start";
            // HoverImage gets the hint with setTo "Let's run!", and restoreTo holds "Click Start",
            // captured before anything changes the text.
            var hover = start.AddComponent<HoverImage>();
            hover.hover = true;
            hover.target = hint;
            hover.setTo = "Let's run!";
            hover.restoreTo = hint.text;
            start.AddComponent<BreathImage>().existHover = hover;
            Label<Text>(window, "Score").gameObject.AddComponent<ScoreForce>();
            return window;
        }

        private static GameObject HudWindow(GameObject pauseWindow)
        {
            GameObject window = Window<HudWindow>("HudWindow", ("buttonPause", "Pause"));
            var indicators = new List<MaskIndicatorControl>();
            foreach (PlayerCamp camp in new[] { PlayerCamp.CampA, PlayerCamp.CampB, PlayerCamp.CampC })
            {
                // Mask names take the last character of the camp's name, so CampA gives "MaskA".
                // The Selected node is the mask's first child, which Host.Show checks for "*".
                GameObject mask = Node("Mask" + camp.ToString()[^1], window.transform);
                indicators.Add(mask.AddComponent<MaskIndicatorControl>()
                    .Set("camp", camp).Set("hintSelected", Node("Selected", mask.transform)));
            }
            // This is the same pause prefab UIFlow holds, and the indicators list is in camp order
            // A, B, C.
            window.GetComponent<HudWindow>()
                .Set("pauseWindowPrefab", pauseWindow)
                .Set("health", Label<Image>(window, "Health"))
                .Set("score", Label<TMP_Text>(window, "Score"))
                .Set("maskIndicators", indicators);
            return window;
        }

        private static GameObject ResultWindow()
        {
            GameObject window = Window<ResultWindow>("ResultWindow", ("buttonConfirm", "Confirm"));
            window.GetComponent<ResultWindow>().Set("textScore", Label<TMP_Text>(window, "Score"));
            return window;
        }

        /// <summary>The LevelFlow prefab, with the player in it.</summary>
        public static GameObject LevelFlow(params GameObject[] levels)
        {
            // LevelFlow holds a Levels root and an Anchor for the first level, and the player sits
            // at local (1, 0.5).
            GameObject flow = Prefab("LevelFlow");
            flow.AddComponent<LevelFlow>()
                .Set("levelPrefabs", new List<GameObject>(levels))
                .Set("levelRoot", Node("Levels", flow.transform).transform)
                .Set("levelStartingAnchor", Node("Anchor", flow.transform).transform);
            GameObject player = Node("Player", flow.transform, 1f, 0.5f);
            player.layer = PlayerLayer;
            player.AddComponent<PlayerInstance>();
            var controller = player.AddComponent<PlayerControllerMono>();
            controller.runningSpeed = 5f;
            controller.jumpVelocity = 350f;
            controller.Damping = 5f;
            // The renderer node sits one unit above the player.
            controller.rendererSpace = Node("Space", player.transform, 0f, 1f).AddComponent<SpriteRenderer>();
            player.AddComponent<Rigidbody2D>();
            // A solid 1 by 1 box, not a trigger.
            Box(player, 1f, 1f, false);
            // Playing the state "Drop" schedules OnFell_Next to be sent to the player with a time
            // of 1.
            player.AddComponent<Animator>().AddClipEvent("Drop", nameof(PlayerControllerMono.OnFell_Next), 1f);
            player.AddComponent<PlayerHealthRegeneration>();
            player.AddComponent<PlayerHurtProtection>();
            return flow;
        }

        /// <summary>
        /// A LevelBlock with its two joints and ground boxes from its left joint; each segment is
        /// (start x, end x, top y). Rise is the right joint's height.
        /// </summary>
        public static GameObject Block(string name, Transform parent, float x, float length, float rise,
            params (float from, float to, float top)[] segments)
        {
            GameObject block = Node(name, parent, x);
            block.AddComponent<LevelBlock>();
            Node("JointLeft", block.transform).AddComponent<LevelBlockJoint>();
            Node("JointRight", block.transform, length, rise).AddComponent<LevelBlockJoint>();
            foreach (var (from, to, top) in segments)
            {
                // Each ground box is 4 high and centred 2 below top, so its upper face sits at
                // top: the segment (4, 8, 1) gives a box 4 wide centred at (6, -1), spanning y -3
                // to 1.
                Box(Node("Ground", block.transform, (from + to) / 2f, top - 2f), to - from, 4f, false);
            }
            return block;
        }

        public static GameObject Flat(Transform parent, float x = 0f, float length = 8f) =>
            Block("Flat", parent, x, length, 0f, (0f, length, 0f));

        private static GameObject Endless()
        {
            GameObject flat = Flat(Engine.Prefabs);
            // StepUp and StepDown change height by one unit halfway along, and the right joint
            // sits at that height, as rise sets.
            GameObject up = Block("StepUp", Engine.Prefabs, 0f, 8f, 1f, (0f, 4f, 0f), (4f, 8f, 1f));
            GameObject down = Block("StepDown", Engine.Prefabs, 0f, 8f, -1f, (0f, 4f, 0f), (4f, 8f, -1f));
            // Gap has ground from 0 to 4 and from 6.5 to 10, leaving a 2.5-unit hole, with a
            // PullBack point at x 1 before it.
            GameObject gap = Block("Gap", Engine.Prefabs, 0f, 10f, 0f, (0f, 4f, 0f), (6.5f, 10f, 0f));
            PullBack(gap.transform, 1f);
            GameObject level = Prefab("Endless");
            // The level is given 3 as its warmup count with only the flat block in the warmup
            // list, and all four blocks in the normal list.
            level.AddComponent<ComposedLevel>()
                .Set("warmupBlockPrefabs", new List<GameObject> { flat })
                .Set("normalBlockPrefabs", new List<GameObject> { flat, up, down, gap })
                .Set("warmupBlockCount", 3);
            return level;
        }

        /// <summary>
        /// A trigger whose camp-unaware object runs the actions when the player enters.
        /// </summary>
        public static GameObject Trigger(string name, Transform parent, float x, params LevelActionBase[] actions) =>
            Trigger(Node(name, parent, x, 1f), actions);

        public static GameObject Trigger(GameObject go, params LevelActionBase[] actions)
        {
            // The 1 by 4 trigger is centred on its object, so at y 1 on a block it covers y -1 to
            // 3 relative to the block.
            Box(go, 1f, 4f, true);
            var trigger = go.AddComponent<TriggerAwareObject>();
            // The TriggerAwareObject is handed to the behavior together with the actions, in the
            // order they were given.
            go.AddComponent<CampUnawareObject>().Set("behavior", new LevelPlayerTriggerActionsBehavior()
                .Set("trigger", trigger).Set("actions", new List<LevelActionBase>(actions)));
            return go;
        }

        private static LevelActionBase Log(string message) => new LevelLogAction().Set("message", message);

        private static List<GameObject> Targets(params GameObject[] targets) => new(targets);

        private static GameObject Hidden(string name, Transform parent, float x)
        {
            // Hidden nodes sit 2 above the block and start inactive, ready for show actions.
            GameObject go = Node(name, parent, x, 2f);
            go.SetActive(false);
            return go;
        }

        /// <summary>
        /// The tutorial: one of each thing a player meets, on a flat block, a gap block and an
        /// enemy block.
        /// </summary>
        private static GameObject Tutorial()
        {
            GameObject level = Prefab("Tutorial");
            // first spans x 0 to 24, the gap block 24 to 34, and last 34 to 50; PresetLevel takes
            // them in this order.
            Transform first = Flat(level.transform, 0f, 24f).transform;
            Transform gap = Block("Gap", level.transform, 24f, 10f, 0f, (0f, 4f, 0f), (6.5f, 10f, 0f)).transform;
            Transform last = Flat(level.transform, 34f, 16f).transform;
            level.AddComponent<PresetLevel>().Set("blocks", new List<LevelBlock>
                { first.GetComponent<LevelBlock>(), gap.GetComponent<LevelBlock>(), last.GetComponent<LevelBlock>() });

            // At x 3 the player gets camps B and C and a log line, and a PullBack point follows at
            // x 4.
            Trigger("Unlock", first, 3f,
                new LevelUnlockPlayerCampAction().Set("newCamp", PlayerCamp.CampB),
                new LevelUnlockPlayerCampAction().Set("newCamp", PlayerCamp.CampC),
                Log("Masks B and C unlocked"));
            PullBack(first, 4f);
            GameObject signA = Hidden("SignA", first, 6f);
            GameObject signC = Hidden("SignC", first, 6f);
            // Per camp: A shows SignA, B logs on entering and leaving, and C runs a composite that
            // shows SignC and also logs.
            Node("Shrine", first, 6f).AddComponent<CampAwareObject>()
                .Set("behaviorCampA", new LevelShowActionBehavior().Set("showTargets", Targets(signA)))
                .Set("behaviorCampB", Announce("B"))
                .Set("behaviorCampC", new LevelCompositeBehavior().Set("behaviors", new List<LevelBehaviorBase>
                    { new LevelShowActionBehavior().Set("showTargets", Targets(signC)), Announce("C") }));
            // Spikes deal 10 damage at x 8.
            Trigger("Spikes", first, 8f, new LevelDamagePlayerAction().Set("damage", 10));
            GameObject lampOff = Node("LampOff", first, 10f, 2f);
            GameObject lampOn = Hidden("LampOn", first, 10f);
            // Switch, at x 10, hides LampOff and shows LampOn, both at x 10 as well.
            Trigger("Switch", first, 10f, new LevelToggleActiveAction()
                .Set("hideTargets", Targets(lampOff)).Set("showTargets", Targets(lampOn)));
            Transform coinSpot = Node("CoinSpot", first, 12f, 2f).transform;
            // Both actions instantiate at coinSpot, but only Gem sets placeUnderParent to false;
            // Coin keeps that field's default.
            Trigger("Spawner", first, 12f,
                new LevelInstantiateAction().Set("prefab", Prefab("Coin")).Set("target", coinSpot),
                new LevelInstantiateAction().Set("prefab", Prefab("Gem")).Set("target", coinSpot)
                    .Set("placeUnderParent", false));
            GameObject banner = Node("Banner", first, 14f, 2f);
            var bell = new UnityEvent();
            // The event holds one persistent call, SetActive(false) on Banner, which Bell at x 14
            // invokes.
            bell.AddPersistentListener(banner, nameof(GameObject.SetActive), false);
            Trigger("Bell", first, 14f, new LevelUnityEventAction().Set("unityEvent", bell));
            // Crusher at x 16 targets the Crate at x 17 for destruction.
            Trigger("Crusher", first, 16f, new LevelDestroyAction().Set("targets", Targets(Node("Crate", first, 17f, 0.5f))));
            PullBack(first, 18f);
            GameObject pit = Node("Pit", first, 20f, 1f);
            // The Pit at (20, 1) is its own trigger: it deals 20 as fall damage, and its destroy
            // action targets the pit itself.
            Trigger(pit, new LevelDamagePlayerAction().Set("damage", 20).Set("isFallDamage", true),
                new LevelDestroyAction().Set("targets", Targets(pit)));

            // This PullBack is at x 1 of the gap block, which is x 25 in the level.
            PullBack(gap, 1f);

            // The Enemy is at x 8 of last, x 42 overall, and its Hit trigger deals 20 damage.
            GameObject enemy = Node("Enemy", last, 8f);
            enemy.AddComponent<Animator>();
            GameObject hit = Trigger("Hit", enemy.transform, 0f, new LevelDamagePlayerAction().Set("damage", 20));
            // AttackZone sits under Body at (-2, 1) from the enemy; it is a 3 by 4 trigger whose
            // otherTrigger is Hit.
            GameObject zone = Node("AttackZone", Node("Body", enemy.transform).transform, -2f, 1f);
            Box(zone, 3f, 4f, true);
            zone.AddComponent<PlayerFightableGameObject>().otherTrigger = hit;
            // Spring is at x 12 of last, x 46 overall, and forces a jump.
            Trigger("Spring", last, 12f, new LevelForcePlayerJumpAction());
            return level;
        }

        /// <summary>
        /// The log lines are named by the camp letter, one on entering and one on exiting.
        /// </summary>
        private static LevelBehaviorBase Announce(string camp) => new LevelActionBehavior()
            .Set("actionsOnEntered", new List<LevelActionBase> { Log($"Camp {camp} on") })
            .Set("actionsOnExited", new List<LevelActionBase> { Log($"Camp {camp} off") });

        private static void PullBack(Transform block, float x)
        {
            // A 1 by 4 trigger at x on the given block and height 1.5, carrying PullBackPoint.
            GameObject point = Node("PullBack", block, x, 1.5f);
            Box(point, 1f, 4f, true);
            point.AddComponent<PullBackPoint>();
        }
    }
}
