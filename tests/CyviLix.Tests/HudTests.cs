/*
 * Drives the Meta scene's HUD through the stepped loop: the run timer, the delayed WASD and
 * keyboard hints, and the music icon. Each test first steps until the WASD hint exists, so every
 * timing is counted from the frame the Meta views are built.
 */
using System;
using AnimatedUI;
using CyviLix.PSG.Runtime.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CyviLix.Tests
{
    public class HudTests : World
    {
        /// <summary>
        /// The loop fails after 300 frames of 0.1 s, which is 30 s of game time.
        /// </summary>
        private static void RunUntil(Func<bool> done)
        {
            for (var frame = 0; !done(); frame++)
            {
                Assert.True(frame < 300, "timed out");
                EngineHost.Step(0.1f);
            }
        }

        private static AnimatedWindow Wasd => GameWorld.WasdHint;

        /// <summary>Stops on the frame the Meta scene is built, where its views start.</summary>
        private static void ToMeta()
        {
            GameWorld.Start();
            RunUntil(() => GameWorld.WasdHint != null);
        }

        [Fact]
        public void TimerCountsDownFromFiveMinutesToItsFinishMessage()
        {
            ToMeta();
            GameWorld.Portal.Show();
            RunUntil(() => GameWorld.Timer != null);
            Assert.Equal("05:00", GameWorld.Timer.text);
            Run(1f);
            Assert.Equal("04:59", GameWorld.Timer.text);
            // 299 more one-second frames bring the total to 300 s, the full five minutes, and the
            // timer then shows its finish message.
            Run(299f, 1f);
            Assert.Equal("Выбирайся отсюда!", GameWorld.Timer.text);
        }

        [Fact]
        public void HintsShowAfterTheirDelaysAndWasdHintHidesOnAKey()
        {
            ToMeta();
            // The hint is still hidden at 0.9 s and shown by 1.0 s; the keyboard hint follows 1 s
            // later.
            Run(0.9f);
            Assert.False(Wasd.IsShown);
            Run(0.1f);
            Assert.True(Wasd.IsShown);
            Assert.False(GameWorld.KeyboardHint.IsShown);
            Run(1f);
            Assert.True(GameWorld.KeyboardHint.IsShown);

            EngineHost.PressKey(KeyCode.D);
            Run(0.1f);
            Assert.False(Wasd.IsShown);
        }

        [Fact]
        public void KeyPressedBeforeTheWasdHintShowsDoesNotHideIt()
        {
            ToMeta();
            var hides = 0;
            Wasd.OnHideComplete += () => hides++;
            // W is pressed before the 1 s delay runs out; 1.5 s later the hint is still shown and
            // no hide has completed.
            EngineHost.PressKey(KeyCode.W);
            Run(1.5f);
            Assert.True(Wasd.IsShown);
            Assert.Equal(0, hides);
        }

        [Fact]
        public void MusicIconIsOffOnlyAtExactlyZero()
        {
            ToMeta();
            var image = GameWorld.MusicIcon.GetComponent<Image>();
            // Only exactly 0 gives the off sprite, and 0.001 already counts as on.
            GameWorld.MusicIcon.OnChangeSlider(0f);
            Assert.Equal("MusicOff", image.sprite.name);
            GameWorld.MusicIcon.OnChangeSlider(0.001f);
            Assert.Equal("MusicOn", image.sprite.name);
        }
    }
}
