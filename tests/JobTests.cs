/*
 * Plays the example game end to end, one xunit test per job, through the static helpers in Game
 * and the Host and Engine harness. Every test but the last starts the scene, a round or a small
 * scene of its own. It then moves time by stepping the engine frame by frame (Game.Until,
 * Host.Wait) and acts through Host commands such as "click Start" or "press Jump". Results are
 * read back by object name, from components, from Globals and from the log lines gathered by
 * Game.Logs. Engine and Globals state is static, so the tests rely on running one at a time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using Example;
using MaskRush;
using MaskRush.LevelBehaviors;
using SRDebugger.Internal;
using SRF.Service;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>One test a job of ../shared/JOBS.md, started the way a player starts it.</summary>
    public class JobTests
    {
        [Fact]
        public void Job01_Start_SetsUpGlobalsAndOptionsAndShowsTheTitle()
        {
            Game.Start();
            // The scene's player config must reach Globals as the very same instance, which
            // Assert.Same checks by reference.
            Assert.Same(Host.Scene.Config.player, Globals.Instance.PlayerConfig);
            Assert.True(Globals.Instance.Input.ActionJump.enabled);
            // GetService creates an empty registry on first use, so this holds only if startup
            // already added the current options as a container.
            Assert.Contains(SROptions.Current, SRServiceManager.GetService<InternalOptionsRegistry>().Containers);
            Assert.Null(Game.Find("DebugInfo"));
            // "(Clone)" is the name Unity gives an instantiated copy, so the title window is
            // spawned from a prefab at start.
            Assert.NotNull(Game.Find("TitleWindow(Clone)"));
        }

        [Fact]
        public void Job02_Menu_StartThenSelectStartsARound()
        {
            Game.Start();
            // Each Host command takes effect at once, so window changes are asserted right after
            // it with no engine step.
            Host.Run("click Start");
            Assert.Null(Game.Find("TitleWindow(Clone)"));
            Host.Run("click WithoutTutorial");
            Assert.Null(Game.Find("SelectWindow(Clone)"));
            Assert.NotNull(Game.Find("HudWindow(Clone)"));
            // The player instance is found under the level flow, so the round spawns the player
            // inside that hierarchy.
            Assert.NotNull(Game.Find("LevelFlow(Clone)").GetComponentInChildren<PlayerInstance>());
        }

        [Fact]
        public void Job03_LevelFlow_LoadsTheNextLevelAtTheLastJointWhenThePlayerIs20Away()
        {
            Game.Round();
            // A tutorial round starts with only the tutorial loaded; the endless level comes
            // later.
            Assert.Null(Game.Find("Endless(Clone)"));
            Game.JumpTheGap();
            Game.Until(() => Game.Find("Endless(Clone)") != null);
            // Worked numbers: the new level's first joint is at x=50 and loading happens 20 before
            // it, so near x=30; the upper bound of 30.1 leaves room for the last frame's step.
            Assert.InRange(Game.X, 30f, 30.1f);
            var first = Game.Find("Endless(Clone)").GetComponentInChildren<LevelBlock>();
            // The endless level is placed so its first block's left joint sits at (50, 0), where
            // the level before it ends.
            Assert.Equal(new Vector3(50f, 0f), first.JointLeft.transform.position);
            // The caller's token cancels the levels too.
            GameObject root = Game.SmallScene();
            var flow = UnityEngine.Object.Instantiate(Scene.LevelFlow(Game.Preset("Only", 10f)), root.transform);
            var cancellation = new CancellationTokenSource();
            Awaitable play = flow.GetComponent<LevelFlow>().AsyncPlayLevels(true, cancellation.Token);
            // The token is cancelled before any frame runs; one step lets the awaitable finish,
            // and GetResult then rethrows the cancellation.
            cancellation.Cancel();
            Engine.Step(Host.FrameTime);
            Assert.Throws<OperationCanceledException>(() => play.GetAwaiter().GetResult());
        }

        [Fact]
        public void Job04_PresetLevel_MeetsTheAnchorAndCompletesPastTheLastJoint()
        {
            GameObject level = Game.Preset("Short", 10f);
            // Offset to (-7, 3) so the next assert proves the flow moves the level onto the anchor
            // rather than keeping its own position.
            level.transform.localPosition = new Vector3(-7f, 3f);
            Game.Round(build: Game.WithLevels(level));
            var block = Game.Find("Short(Clone)").GetComponentInChildren<LevelBlock>();
            Assert.Equal(Game.Find("Anchor").transform.position, block.JointLeft.transform.position);
            Game.Until(() => Game.Find("ResultWindow(Clone)") != null);
            // The round ends once the player passes x=10, the end of the 10 long block, and the
            // result shows that distance in whole metres.
            Assert.InRange(Game.Player.PositionX, 10f, 10.1f);
            Assert.Equal("10m", Game.Find("ResultWindow(Clone)").GetComponentInChildren<TMP_Text>().text);
        }

        [Fact]
        public void Job05_ComposedLevel_ChainsBlocksWithinTheBandAndUnloadsBehind()
        {
            // Without the tutorial the round goes straight to the endless level.
            Game.Round(tutorial: false);
            Assert.Null(Game.Find("Tutorial(Clone)"));
            // Lifted to y=10 with gravity off, the player runs above the blocks and cannot fall
            // into a gap, so it reaches x=60 without jumping.
            Game.Controller.transform.position = new Vector3(1f, 10f);
            Game.Controller.rigidbodyPlayer.gravityScale = 0f;
            Game.Until(() => Game.X > 60f);
            LevelBlock[] blocks = Game.Find("Endless(Clone)").GetComponentsInChildren<LevelBlock>();
            // Blocks far behind have been unloaded: the oldest block left ends within 5 of the
            // player.
            Assert.InRange(blocks[0].JointRight.PositionX, Game.X - 5f, Game.X + 5f);
            for (int i = 1; i < blocks.Length; ++i)
            {
                // Each block starts exactly where the previous one ends, and every joint height
                // stays in the band from -1 to 5.
                Assert.Equal(blocks[i - 1].JointRight.transform.position, blocks[i].JointLeft.transform.position);
                Assert.InRange(blocks[i].JointRight.transform.position.y, -1f, 5f);
            }
            // With the player just past 60, a last block ending beyond 80 keeps more than 20
            // loaded ahead, the same distance as in Job03.
            Assert.True(blocks[^1].JointRight.PositionX > 80f);
        }

        /// <summary>
        /// The unnumbered retry check uses vy &lt; (vy = linearVelocityY): the old value is
        /// compared with the new one and then replaced, so it holds only on a frame where the
        /// vertical speed rose; for example 3.0 then 2.8 is false and stores 2.8, and a retried
        /// jump giving 7 is then true.
        /// </summary>
        [Fact]
        public void Job06_RunAndJump_JumpsDoubleJumpsRetriesLandsAndFollows()
        {
            Game.Round(tutorial: false);
            Game.Until(() => Game.X > 3f);
            Rigidbody2D body = Game.Controller.rigidbodyPlayer;
            // Past x=3 the run speed is a steady 5 units per second.
            Assert.Equal(5f, body.linearVelocityX);
            Host.Run("press Jump");
            // The first press lifts the vertical speed above 6 within 0.1 s.
            Game.Until(() => body.linearVelocityY > 6f, 0.1f);
            Host.Wait(0.1f);
            float vy = body.linearVelocityY;
            Host.Run("press Jump");
            // A second press 0.1 s later leaves the speed falling, as it comes inside the window
            // that blocks a double jump.
            Assert.True(body.linearVelocityY < vy, "no double jump inside the window");
            // The buffered press is retried once the window has passed: the speed rises again.
            Game.Until(() => vy < (vy = body.linearVelocityY), 0.2f);
            // A press with no jump left expires before the landing: the player stays down.
            Host.Run("press Jump");
            var animator = Game.Controller.GetComponent<Animator>();
            // After the last press the player falls back; 0.2 s after dropping below y=0.6 it must
            // be grounded, resting at y=0.5.
            Game.Until(() => Game.Controller.transform.position.y < 0.6f, 3f);
            Host.Wait(0.2f);
            Assert.False(animator.GetBool("isAir"));
            Assert.Equal(0.5f, Game.Controller.transform.position.y, 2);
            Transform camera = Camera.main.transform;
            // On x the camera follows 4 ahead of the player.
            Assert.Equal(Game.X + 4f, camera.position.x, 3);
            // A jump forced by a level event gives a vertical speed between 12 and 12.5, well
            // above a normal jump's 6.
            Globals.Instance.Events.Broadcast(new LevelForcePlayerJumpEvent());
            Game.Until(() => body.linearVelocityY > 12f, 0.1f);
            Assert.True(body.linearVelocityY < 12.5f);
            Host.Wait(0.2f);
            // On y the camera stays at least at 1.6 and at most 0.9 above the player.
            Assert.InRange(camera.position.y, 1.6f, Game.Controller.transform.position.y + 0.9f);
        }

        [Fact]
        public void Job07_Masks_SwitchUnlockedCampsWrapAndSwapBehaviours()
        {
            // Logs subscribes before the round starts, so camp messages from the whole round are
            // caught.
            var logs = Game.Logs();
            Game.Round();
            Assert.True(Game.Find("SignA").activeSelf);
            // An object whose saved camp is the player's already still takes that camp's behaviour.
            GameObject sign = Scene.Node("SignD", Game.Find("Levels").transform);
            sign.SetActive(false);
            // The totem's saved camp is already A, the player's camp, and its camp A behaviour
            // shows the hidden SignD; one step must apply it even though no switch happens.
            Scene.Node("Totem", sign.transform.parent).AddComponent<CampAwareObject>().Set("currentCamp", PlayerCamp.CampA)
                .Set("behaviorCampA", new LevelShowActionBehavior().Set("showTargets", new List<GameObject> { sign }));
            Engine.Step(Host.FrameTime);
            Assert.True(sign.activeSelf);
            Host.Run("press SwitchToC");
            // C is still locked at the start, so the press leaves camp A and the animator's camp
            // value at 1.
            Assert.Equal(PlayerCamp.CampA, Game.Player.Camp);
            Assert.Equal(1, Game.Controller.GetComponent<Animator>().GetInteger("camp"));
            Game.Until(() => Game.X > 2.1f);
            // By x=2.1 camp C is unlocked, and the same press now switches, setting the animator's
            // camp to 3.
            Host.Run("press SwitchToC");
            Assert.Equal(3, Game.Controller.GetComponent<Animator>().GetInteger("camp"));
            Assert.True(Game.Find("SignC").activeSelf);
            // GameObject.Find gives null for inactive objects, so SignA being null means camp A's
            // sign was hidden or removed.
            Assert.Null(Game.Find("SignA"));
            Host.Run("press SwitchToNext");
            // Next from C, the last camp, wraps to A, and Prev from A wraps back to C.
            Assert.Equal(PlayerCamp.CampA, Game.Player.Camp);
            Host.Run("press SwitchToPrev");
            Assert.Equal(PlayerCamp.CampC, Game.Player.Camp);
            Assert.Equal(3, Game.Controller.GetComponent<Animator>().GetInteger("camp"));
            // The refused first press logs nothing; then come C on, C off when leaving for A, and
            // C on again when returning.
            Assert.Equal(new[] { "Camp C on", "Camp C off", "Camp C on" }, logs.FindAll(l => l.StartsWith("Camp")));
        }

        [Fact]
        public void Job08_Health_AFallCosts40OnceAndPullsBackThenHealthRegenerates()
        {
            Game.Round();
            Game.Until(() => Game.X > 26f);
            int health = Game.Player.Health;
            // After falling below y=-3, one more frame later, exactly 40 health is gone.
            Game.Until(() => Game.Controller.transform.position.y < -3f);
            Engine.Step(Host.FrameTime);
            Assert.Equal(health - 40, Game.Player.Health);
            Assert.Equal("Drop", Game.Controller.GetComponent<Animator>().state);
            Game.Until(() => Game.X < 26f, 2f);
            // Within 2 s the player is pulled back behind x=26 and is still down only 40, so the
            // fall was charged once.
            Assert.Equal(health - 40, Game.Player.Health);
            // The pull back places the player at exactly (25, 1.5).
            Assert.Equal(new Vector3(25f, 1.5f), Game.Controller.transform.position);
        }

        [Fact]
        public void Job09_Enemies_AJumpPressInTheZoneAttacks()
        {
            var logs = Game.Logs();
            Game.Round();
            Game.JumpTheGap();
            // The fight target is set on nearing the enemy; one more step lets the Space prompt
            // appear.
            Game.Until(() => Game.Controller.currentFightTarget != null);
            Engine.Step(Host.FrameTime);
            Assert.True(Game.Find("Space").activeSelf);
            int health = Game.Player.Health;
            Host.Run("press Jump");
            // The press attacks instead of jumping: the enemy goes to its "FLy" state and no Hit
            // object appears.
            Assert.Equal("FLy", Game.Find("Enemy").GetComponent<Animator>().state);
            Assert.Null(Game.Find("Hit"));
            Host.Wait(4.9f);
            Assert.NotNull(Game.Find("AttackZone"));
            Host.Wait(0.2f);
            // The attack zone is still there 4.9 s after the press and gone 0.2 s later.
            Assert.Null(Game.Find("AttackZone"));
            Assert.True(Game.Player.Health >= health);
            // The attack costs no health and logs one kill.
            Assert.Single(logs.FindAll(l => l.StartsWith("Kill")));
            // A press buffered in the air attacks once, on reaching the zone.
            Game.Round();
            Game.JumpTheGap();
            Game.Until(() => Game.X > 37.6f);
            Host.Run("press Jump");
            // At x>37.6 the player is still in the air after the gap jump; two presses there raise
            // the kill count only to two, one more than before.
            Host.Run("press Jump");
            Host.Wait(0.3f);
            Assert.Equal(2, logs.FindAll(l => l.StartsWith("Kill")).Count);
        }

        [Fact]
        public void Job10_TriggersAndActions_RunEachActionKindWhenThePlayerEnters()
        {
            var logs = Game.Logs();
            Game.Round();
            Transform coinSpot = Game.Find("CoinSpot").transform;
            // By x=17 each trigger on the way has fired.
            Game.Until(() => Game.X > 17f);
            Assert.Equal(new[] { PlayerCamp.CampA, PlayerCamp.CampB, PlayerCamp.CampC }, Game.Player.UnlockedCamps);
            Assert.Contains("Masks B and C unlocked", logs);
            // One trigger has taken 10 from the full health of 100.
            Assert.Equal(90, Game.Player.Health);
            Assert.Null(Game.Find("LampOff"));
            Assert.NotNull(Game.Find("LampOn"));
            Assert.Equal("Coin(Clone)", coinSpot.GetChild(0).name);
            // The gem is spawned at the coin spot's world position but with no parent, unlike the
            // coin, which becomes the spot's child.
            Assert.Equal((coinSpot.position, null), (Game.Find("Gem(Clone)").transform.position, Game.Find("Gem(Clone)").transform.parent));
            Assert.Null(Game.Find("Banner"));
            Assert.Null(Game.Find("Crate"));
            // A later trigger takes health from 90 to 70; one frame after that the pit is gone.
            Game.Until(() => Game.Player.Health == 70);
            Engine.Step(Host.FrameTime);
            Assert.Null(Game.Find("Pit"));
            Game.JumpTheGap();
            Game.Until(() => Game.Controller.rigidbodyPlayer.linearVelocityY > 12f, 10f);
            // Past the gap a trigger lifts the vertical speed above 12, the forced-jump speed from
            // Job06, while x is between 45 and 46.
            Assert.InRange(Game.X, 45f, 46f);
        }

        [Fact]
        public void Job11_Hud_ShowsHealthScoreAndUnlockedCamps()
        {
            Game.Round();
            // One step lets the HUD show the round's starting state.
            Engine.Step(Host.FrameTime);
            // MaskB is inactive while camp B is locked, so Find gives null.
            Assert.Null(Game.Find("MaskB"));
            Assert.True(Game.Find("MaskA").transform.GetChild(0).gameObject.activeSelf);
            Game.Until(() => Game.Player.Health == 90);
            Engine.Step(Host.FrameTime);
            // Health 90 out of 100 gives a fill of 0.9.
            Assert.Equal(0.9f, Game.Find("Health").GetComponent<Image>().fillAmount, 3);
            // The score is the player's x in whole metres followed by "m"; one less than (int)X is
            // allowed since the text may lag a frame.
            Assert.InRange(int.Parse(Game.Find("Score").GetComponent<TMP_Text>().text.TrimEnd('m')), (int)Game.X - 1, (int)Game.X);
            Host.Run("press SwitchToB");
            // After switching to B the marker child moves from MaskA to MaskB, and MaskC shows as
            // unlocked.
            Assert.True(Game.Find("MaskC").activeSelf);
            Assert.True(Game.Find("MaskB").transform.GetChild(0).gameObject.activeSelf);
            Assert.False(Game.Find("MaskA").transform.GetChild(0).gameObject.activeSelf);
        }

        [Fact]
        public void Job12_Pause_StopsTimeResumesAndAborts()
        {
            Game.Round();
            Host.Wait(1f);
            Host.Run("click Pause");
            // Pause sets the time scale to 0, so a second of waiting leaves x unchanged.
            Assert.Equal(0f, Time.timeScale);
            float x = Game.X;
            Host.Wait(1f);
            Assert.Equal(x, Game.X);
            // The pause window shows the distance as (int)x, so 12.7 would show "12m".
            Assert.Equal($"{(int)x}m", Game.Find("PauseWindow(Clone)").GetComponentInChildren<TMP_Text>().text);
            Host.Run("click Resume");
            Assert.Equal(1f, Time.timeScale);
            // Two pauses open two pause windows; the first Abort ends the round and restores the
            // time scale to 1.
            Host.Run("click Pause");
            Host.Run("click Pause");
            Host.Run("click Abort");
            Assert.Equal(1f, Time.timeScale);
            Assert.NotNull(Game.Find("TitleWindow(Clone)"));
            Assert.Null(Game.Find("HudWindow(Clone)"));
            Assert.Null(Game.Find("LevelFlow(Clone)"));
            // The second pause window's Abort has no round left to end.
            Host.Run("click Abort");
            Assert.NotNull(Game.Find("TitleWindow(Clone)"));
            // An abort while the result shows ends the round, the result window with it.
            Host.Run("click Start");
            Host.Run("click WithTutorial");
            // 100 fall damage ends the round from full health, so the result window is up when
            // Pause is clicked.
            Game.Player.TryDealFallDamage(100);
            Host.Run("click Pause");
            Assert.NotNull(Game.Find("ResultWindow(Clone)"));
            Host.Run("click Abort");
            // Abort then closes the result window along with the round.
            Assert.Null(Game.Find("ResultWindow(Clone)"));
            Assert.NotNull(Game.Find("TitleWindow(Clone)"));
        }

        [Fact]
        public void Job13_Result_ShowsTheFinalXAtDeathAndConfirmReturnsToTheTitle()
        {
            Game.Round();
            Game.Until(() => Game.X > 5f);
            // 100 damage is lethal from full health; x is read before any frame passes, so the
            // result must show the x at death.
            Game.Player.TryDealFallDamage(100);
            int x = (int)Game.Player.PositionX;
            Engine.Step(Host.FrameTime);
            Assert.Equal($"{x}m", Game.Find("ResultWindow(Clone)").GetComponentInChildren<TMP_Text>().text);
            Host.Run("click Confirm");
            // Confirm unloads the level flow.
            Assert.Null(Game.Find("LevelFlow(Clone)"));
            Host.Run("click Start");
            Host.Run("click WithTutorial");
            // A new round starts at full health with the tutorial loaded again.
            Assert.Equal(100, Game.Player.Health);
            Assert.NotNull(Game.Find("Tutorial(Clone)"));
        }

        [Fact]
        public void Job14_TitleEffects_HoverGrowsAndSwapsTextBreathResumesScoreCounts()
        {
            Game.Start();
            Transform start = Game.Find("Start").transform;
            Text hint = Game.Find("Hint").GetComponent<Text>();
            Host.Run("hover Start");
            Host.Wait(0.5f);
            Assert.Equal("Let's run!", hint.text);
            // Hovering for 0.5 s swaps the hint text and grows the button past 1.25 times its
            // scale.
            Assert.True(start.localScale.x > 1.25f);
            Host.Run("leave Start");
            // Leaving restores the hint at once.
            Assert.Equal("Click Start", hint.text);
            Host.Wait(2f);
            Assert.Equal(0, start.GetComponent<HoverImage>().hoverState);
            float scale = start.localScale.x;
            Host.Wait(0.1f);
            // After 2 s the hover state is back to 0 and the scale still changes between frames,
            // so the breathing has resumed.
            Assert.NotEqual(scale, start.localScale.x);
            GameObject score = Game.Find("Score");
            score.SetActive(false);
            score.SetActive(true);
            Host.Wait(1f);
            // Turning the score off and on restarts its count, which reaches about 1999 after 1 s,
            // within 2 percent.
            Assert.InRange(float.Parse(score.GetComponent<Text>().text), 1999f * 0.98f, 1999f * 1.02f);
        }

        [Fact]
        public void Job15_Sky_DrivesMaterialBloomAndLightFromTheTimeOfDay()
        {
            Game.Start();
            var sky = UnityEngine.Object.FindFirstObjectByType<SkyTime>();
            var light = UnityEngine.Object.FindFirstObjectByType<Light2D>();
            Material material = sky.materialDataList[0].material;
            // At time of day 1 the material, light, bloom and period name all take their values
            // for that time.
            sky.SetTimeOfDay(1f);
            Assert.Equal(0.3f, material.GetFloat(Shader.PropertyToID("_EmissionIntensity")), 4);
            Assert.Equal(1f, material.GetFloat(Shader.PropertyToID("_EmissionChannel")));
            Assert.Equal(0.4f, light.intensity, 4);
            Assert.Equal(0.9f, light.color.b, 4);
            Assert.Equal(2f, sky.GetCurrentBloomIntensity(), 4);
            Assert.Equal("晚上", sky.GetCurrentTimePeriodName());
            sky.SetTimeOfDay(0.3f);
            Host.Wait(1f);
            // With auto time on, one second moves the time from 0.3 to 0.4, a rate of 0.1 per
            // second.
            Assert.Equal(0.4f, sky.timeOfDay, 3);
            UnityEngine.Object.FindFirstObjectByType<UnityEngine.Rendering.Volume>().profile.TryGet(out Bloom bloom);
            // At that time the volume's bloom has intensity 1, threshold 0.9 and scatter 0.6.
            Assert.Equal((1f, 0.9f, 0.6f), (bloom.intensity.value, bloom.threshold.value, bloom.scatter.value));
            Assert.True(sky.IsInitialized());
            sky.SetAutoTime(false);
            sky.SetLight2DControl(false);
            sky.SetTimeOfDay(1f);
            Host.Wait(0.5f);
            // With auto time off the time stays at 1, and with light control off the light no
            // longer takes time 1's intensity of 0.4.
            Assert.Equal((1f, 1.2f), (sky.timeOfDay, light.intensity));
            sky.SetLight2DControl(true);
            // Turning light control back on sets the light at once, without a frame.
            Assert.Equal(0.4f, light.intensity, 4);
            material.SetFloat(Shader.PropertyToID("_EmissionIntensity"), 9f);
            sky.ForceRefresh();
            // ForceRefresh writes the computed 0.3 back over the manual 9.
            Assert.Equal(0.3f, material.GetFloat(Shader.PropertyToID("_EmissionIntensity")), 4);
        }

        [Fact]
        public void Job16_DummyControl_LogsJumpsSwitchesCampAndPushesPosition()
        {
            // SmallScene gives a registered player without a round; the dummy stands at (7, 2).
            GameObject root = Game.SmallScene();
            var logs = Game.Logs();
            GameObject dummy = Scene.Node("Dummy", root.transform, 7f, 2f);
            dummy.AddComponent<DummyPlayerControl>();
            // Camp B is unlocked first so that SwitchToNext from A has a camp to go to.
            Game.Player.UnlockCamp(PlayerCamp.CampB);
            // The input actions are performed directly rather than through Host commands; one step
            // lets the dummy react.
            Engine.Perform(Globals.Instance.Input.ActionJump);
            Engine.Perform(Globals.Instance.Input.ActionSwitchToNext);
            Engine.Step(Host.FrameTime);
            Assert.Contains("Player just pressed the jump button", logs);
            Assert.Equal(PlayerCamp.CampB, Game.Player.Camp);
            // The dummy pushes its x of 7 to the player.
            Assert.Equal(7f, Game.Player.PositionX);
        }

        [Fact]
        public void Job17_DebugOptions_NotifyBothKindsOfListener()
        {
            var options = new SROptions();
            string own = null, standard = null;
            options.PropertyChanged += (_, name) => own = name;
            ((INotifyPropertyChanged)options).PropertyChanged += (_, e) => standard = e.PropertyName;
            // One OnPropertyChanged call must reach both the SROptions event, which passes the
            // name, and the INotifyPropertyChanged event, which passes it in the event args.
            options.OnPropertyChanged("Speed");
            Assert.Equal(("Speed", "Speed"), (own, standard));
        }
    }
}
