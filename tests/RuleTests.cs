/*
 * xUnit checks of the game's rules, each test either building a small scene through the Game,
 * Scene, Engine and Host helpers or working on a bare object. Assertions read state back after
 * direct calls, event broadcasts or simulated frames and waits, so each expected value follows
 * from the sequence of calls before it. Some tests share global state through
 * Globals.Instance.Events and rely on Game.SmallScene or Game.Round to set up the player first.
 */
using System.Collections.Generic;
using Example;
using MaskRush;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The rules, branches and error paths that the jobs rest on.</summary>
    public class RuleTests
    {
        [Fact]
        public void Player_ClampsDamageGuardsInvincibilityDiesOnceCapsRegenAndCyclesCamps()
        {
            Game.SmallScene();
            Player player = Game.Player;
            int deaths = 0;
            Globals.Instance.Events.AddListener<PlayerDeathEvent>(_ => ++deaths);
            // Invincibility blocks the 30 contact damage, but the 30 fall damage still lands (100
            // → 70), and regenerating 50 stops at the cap of 100.
            player.ToggleInvincible(enabled: true);
            player.TryDealContactDamage(30);
            Assert.Equal(100, player.Health);
            player.TryDealFallDamage(30);
            Assert.Equal(70, player.Health);
            player.Regenerate(50);
            Assert.Equal(100, player.Health);
            // CampB is still locked, so the switch is refused and the camp stays CampA.
            player.TrySwitchCamp(PlayerCamp.CampB);
            Assert.Equal(PlayerCamp.CampA, player.Camp);
            player.UnlockCamp(PlayerCamp.CampB);
            Assert.Equal(PlayerCamp.CampB, player.SwitchToNextCamp());
            Assert.Equal(PlayerCamp.CampA, player.SwitchToNextCamp());
            // With two unlocked camps, Next goes A → B → A and Prev from A wraps back to B.
            Assert.Equal(PlayerCamp.CampB, player.SwitchToPrevCamp());
            // 500 damage clamps health at 0 and raises the death event. The later 5 damage and 5
            // regeneration leave health at 0, and the death event is not raised a second time.
            player.TryDealFallDamage(500);
            player.TryDealFallDamage(5);
            player.Regenerate(5);
            Assert.Equal((0, 1), (player.Health, deaths));
        }

        [Fact]
        public void EventBus_RunsEachRegistrationAndRemovesOne()
        {
            var bus = new EventBus();
            // Broadcasting with no listeners must not throw.
            bus.Broadcast(new PlayerHurtEvent());
            int calls = 0;
            System.Action<PlayerHurtEvent> listener = _ => ++calls;
            bus.AddListener(listener);
            // The same delegate added twice counts as two registrations, so the next broadcast
            // adds 2 calls. One removal leaves one registration, bringing the total to 3. Surplus
            // removals are tolerated, and the last broadcast adds nothing.
            bus.AddListener(listener);
            bus.Broadcast(new PlayerHurtEvent());
            bus.RemoveListener(listener);
            bus.Broadcast(new PlayerHurtEvent());
            bus.RemoveListener(listener);
            bus.RemoveListener(listener);
            bus.Broadcast(new PlayerHurtEvent());
            Assert.Equal(3, calls);
        }

        [Fact]
        public void LevelBlock_SortsJointsByXAndReadsDeltaYOnAPrefab()
        {
            Game.SmallScene();
            GameObject prefab = Scene.Prefab("Block");
            prefab.AddComponent<LevelBlock>();
            // "Right" is added first, at x = 6, y = 2, so sorting cannot rely on child order.
            Scene.Node("Right", prefab.transform, 6f, 2f).AddComponent<LevelBlockJoint>();
            Scene.Node("Left", prefab.transform, 0f, 3f).AddComponent<LevelBlockJoint>();
            // On the uninstantiated prefab, the delta is the right joint's y minus the left
            // joint's y: 2 − 3 = −1.
            Assert.Equal(-1f, prefab.GetComponent<LevelBlock>().GetDeltaY());
            // After instantiation, JointLeft is the joint with the smaller x (0), not the first
            // child.
            var block = Object.Instantiate(prefab, (Transform)null).GetComponent<LevelBlock>();
            Assert.Equal(("Left", "Right"), (block.JointLeft.name, block.JointRight.name));
        }

        [Fact]
        public void ComposedLevel_SamplesWarmupFirstThenKeepsJointsInsideTheBand()
        {
            GameObject root = Game.SmallScene();
            GameObject down = Scene.Block("Down", Engine.Prefabs, 0f, 8f, -1f, (0f, 8f, -1f));
            GameObject prefab = Scene.Prefab("Composed");
            prefab.AddComponent<ComposedLevel>()
                .Set("warmupBlockPrefabs", new List<GameObject> { down })
                .Set("normalBlockPrefabs", new List<GameObject> { Scene.Flat(Engine.Prefabs) })
                .Set("warmupBlockCount", 2);
            var level = Object.Instantiate(prefab, root.transform).GetComponent<ComposedLevel>();
            // The last two arguments set the vertical band that the existing comment below refers
            // to.
            level.PrepareWithStartingAnchor(root.transform, -2f, 5f);
            level.WaitForCompletion(null, default);
            // One frame step lets the awaited generation place its blocks before the children are
            // read.
            Engine.Step(Host.FrameTime);
            var names = new List<string>();
            foreach (LevelBlock block in level.GetComponentsInChildren<LevelBlock>())
            {
                names.Add(block.name);
            }
            // Down twice while warming up; then a third Down would leave the band, so Flat.
            Assert.Equal(new[] { "Down(Clone)", "Down(Clone)", "Flat(Clone)" }, names);
        }

        [Fact]
        public void LevelFlow_LeavesOutTheTutorialOnlyWhenAnotherLevelRemains()
        {
            // With only one level, tutorial: false still keeps it, since nothing else would
            // remain.
            Game.Round(tutorial: false, build: Game.WithLevels(Game.Preset("Only", 10f)));
            Assert.NotNull(Game.Find("Only(Clone)"));
            // With two levels, the first one is left out and only the second is instantiated.
            Game.Round(tutorial: false, build: Game.WithLevels(Game.Preset("First", 10f), Game.Preset("Second", 10f)));
            Assert.Null(Game.Find("First(Clone)"));
            Assert.NotNull(Game.Find("Second(Clone)"));
        }

        [Fact]
        public void LevelFlow_UnloadsTheLevelTwoBack()
        {
            Game.Round(build: Game.WithLevels(Game.Preset("L1", 10f), Game.Preset("L2", 10f), Game.Preset("L3", 10f)));
            // Steps until L1 is gone. At that moment the player stands at about x = 20, where L3
            // begins, and L2 and L3 are still loaded.
            Game.Until(() => Game.Find("L1(Clone)") == null);
            Assert.InRange(Game.Player.PositionX, 20f, 20.1f);
            Assert.NotNull(Game.Find("L2(Clone)"));
            Assert.NotNull(Game.Find("L3(Clone)"));
        }

        [Fact]
        public void Regeneration_CarriesFractionsAndPausesAfterAHurt()
        {
            GameObject root = Game.SmallScene();
            // Health drops to 50, and regeneration starts from there.
            Game.Player.TryDealFallDamage(50);
            root.GetComponentInChildren<PlayerInstance>().gameObject.AddComponent<PlayerHealthRegeneration>();
            for (int i = 0; i < 4; ++i)
            {
                // Four 0.13 s steps add 5 health in total. This depends on the fractional
                // remainder being kept between steps rather than dropped each frame.
                Engine.Step(0.13f);
            }
            Assert.Equal(55, Game.Player.Health);
            Game.Player.TryDealContactDamage(5);
            // After the 5 contact damage, 4.9 s pass with no regeneration. After 5.2 s in total,
            // health rises again, so the pause ends between those two times.
            Host.Wait(4.9f);
            Assert.Equal(50, Game.Player.Health);
            Host.Wait(0.3f);
            Assert.True(Game.Player.Health > 50);
        }

        [Fact]
        public void HurtProtection_RestartsOnANewHurt()
        {
            GameObject root = Game.SmallScene();
            root.GetComponentInChildren<PlayerInstance>().gameObject.AddComponent<PlayerHurtProtection>();
            Game.Player.TryDealContactDamage(10);
            Host.Wait(2f);
            // Health is 90 after the first hit. This fall damage at 2 s lands (80) and counts as a
            // new hurt, restarting protection.
            Game.Player.TryDealFallDamage(10);
            Host.Wait(2f);
            // This hit lands 2 s after the restart and is blocked, so health stays at 80.
            Game.Player.TryDealContactDamage(10);
            Assert.Equal(80, Game.Player.Health);
            // At 3.1 s after the restart, protection has ended, and the hit takes health to 70.
            Host.Wait(1.1f);
            Game.Player.TryDealContactDamage(10);
            Assert.Equal(70, Game.Player.Health);
        }

        [Fact]
        public void Windows_IgnoreClicksWithNoPendingWait()
        {
            Game.Start();
            Host.Run("click Start");
            Button with = Game.Find("WithTutorial").GetComponent<Button>();
            Button without = Game.Find("WithoutTutorial").GetComponent<Button>();
            // The first click answers the pending choice. The next two clicks find no pending wait
            // and must neither throw nor replace it.
            with.onClick.Invoke();
            without.onClick.Invoke();
            with.onClick.Invoke();
            Assert.NotNull(Game.Find("Tutorial(Clone)"));
        }

        [Fact]
        public void CampAwareObject_IgnoresARepeatedCamp()
        {
            // Captures log lines so the camp object's reaction can be counted.
            var logs = Game.Logs();
            Game.Round();
            Globals.Instance.Events.Broadcast(new PlayerCampChangeEvent(PlayerCamp.CampB));
            // A second broadcast of the same camp must not repeat the "Camp B on" reaction.
            Globals.Instance.Events.Broadcast(new PlayerCampChangeEvent(PlayerCamp.CampB));
            Assert.Single(logs.FindAll(l => l == "Camp B on"));
        }

        [Fact]
        public void HideSelfWhenGameRunning_HidesOnlyWhenTheSettingIsOn()
        {
            foreach (bool hide in new[] { true, false })
            {
                // A fresh scene is built for each value of the hide setting.
                Transform root = Game.SmallScene(hide).transform;
                GameObject info = Scene.Node("DebugInfo", root);
                info.AddComponent<HideSelfWhenGameRunning>();
                // After one frame, the node stays active only when the setting is off.
                Engine.Step(Host.FrameTime);
                Assert.Equal(!hide, info.activeSelf);
            }
        }

        [Fact]
        public void SkyTime_BlendsHoldsSwitchesNamesAndFallsBackOutOfRange()
        {
            Game.SmallScene();
            var sky = new GameObject("Sky").AddComponent<SkyTime>();
            var data = new SkyTime.MaterialTimeData();
            sky.materialDataList.Add(data);
            // With default material data, time 0.125 gives intensity 1.75 in the morning→noon
            // period.
            sky.SetTimeOfDay(0.125f);
            Assert.Equal((1.75f, "早晨→中午"), (sky.GetCurrentIntensity(0), sky.GetCurrentTimePeriodName()));
            sky.morningTransitionSpeed = 2f;
            // With morningTransitionSpeed at 2, time 0.0625 keeps the same intensity but reports
            // the plain morning period.
            sky.SetTimeOfDay(0.0625f);
            Assert.Equal((1.75f, "早晨"), (sky.GetCurrentIntensity(0), sky.GetCurrentTimePeriodName()));
            sky.SetTimeOfDay(0.4f);
            Assert.Equal((2f, SkyTime.EmissionChannel.R, "中午"),
                (sky.GetCurrentIntensity(0), sky.GetCurrentChannel(0), sky.GetCurrentTimePeriodName()));
            sky.SetTimeOfDay(0.7f);
            Assert.Equal((SkyTime.EmissionChannel.G, "中午→晚上"), (sky.GetCurrentChannel(0), sky.GetCurrentTimePeriodName()));
            sky.SetTimeOfDay(0.75f);
            // The last argument compares to 4 decimal places, avoiding float rounding.
            Assert.Equal(1.15f, sky.GetCurrentIntensity(0), 4);
            sky.dayTimeRatio = 1f;
            // Sets the field directly, bypassing SetTimeOfDay, with a value outside 0–1. Intensity
            // is still computed, giving 0.3.
            sky.timeOfDay = 1.5f;
            Assert.Equal(0.3f, sky.GetCurrentIntensity(0), 4);
            // A material index past the list, an unknown material and index −1 fall back to 0, R,
            // intensity 1, falloff 0.5 and white.
            Assert.Equal((0f, 0f, SkyTime.EmissionChannel.R, 1f, 0.5f),
                (sky.GetCurrentIntensity(1), sky.GetCurrentIntensity(new Material()), sky.GetCurrentChannel(-1),
                    sky.GetCurrentLight2DIntensity(0), sky.GetCurrentLight2DFalloff(0)));
            Assert.Equal(Color.white, sky.GetCurrentLight2DColor(0));
            // The calls above work even though the sky never reports itself initialized.
            Assert.False(sky.IsInitialized());
        }

        [Fact]
        public void Awaitables_WhenAnyFinishesOnTheFirst()
        {
            var first = new AwaitableCompletionSource();
            var second = new AwaitableCompletionSource();
            Awaitable any = Awaitables.WhenAny(new[] { first.Awaitable, second.Awaitable });
            Assert.False(any.IsCompleted);
            // Completing the second source alone completes the combined awaitable.
            second.SetResult();
            Assert.True(any.IsCompleted);
            // Completing the first source afterwards must not throw.
            first.SetResult();
            Assert.True(Awaitables.CompletedAwaitable.IsCompleted);
        }
    }
}
