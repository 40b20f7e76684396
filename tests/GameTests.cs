/*
 * Runs whole scenes by typing player commands into Game, such as press, hold, axis, mouse, wait,
 * click and type, and checks the one screen line that comes back. That line joins parts like
 * cursor, player, plate, says, buttons, clips, aim, mesh and date with " | ". Each test builds a
 * new Game from a scene name, sometimes with an extra argument. It then uses GameObject.Find to
 * change tags, emotions or delays on live objects while the scene runs. Waits are in seconds, so
 * each assertion depends on how long has passed in total.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The engine's state is static, so one scene runs at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    // A first visit, up to Goodbye, Conversation and Job Request.
    private static readonly string[] toTheChoices = { "press Fire1", "wait 1", "click Next", "wait 1.5", "click Next", "wait 1" };

    // Runs the player's commands one after another and gives the screen line after the last.
    private static string Play(Game game, params string[] commands) => commands.Select(game.Run).ToArray().Last();

    /// <summary>
    /// Takes the second number from "aim (x, y, z" and parses it with the invariant culture, so a
    /// decimal point parses on any locale; "aim (1.5, 2.25, 3)" gives 2.25.
    /// </summary>
    private static float AimHeight(string screen) => float.Parse(Regex.Match(screen, @"aim \([^,]+, ([^,]+),").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);

    [Fact]
    public void WalkAndLook()
    {
        Game game = new Game("village");
        Assert.Contains("cursor Locked", game.Screen());
        // Holding Vertical at 1 for 0.98 s moves the player from z 0 to z 5.
        Assert.Contains("player (0, 1, 5)", Play(game, "axis Vertical 1", "wait 0.98"));
        // With Run held for the same time the player goes 10 further, twice the walking distance.
        Assert.Contains("player (0, 1, 15)", Play(game, "hold Run", "wait 0.98", "axis Vertical 0", "release Run"));
        // After turning yaw to 90, forward movement runs along +x, so x goes from 0 to 5 and z
        // stays at 15.
        Assert.Contains("player (5, 1, 15) yaw 90", Play(game, "mouse 90 0", "axis Vertical 1", "wait 0.98", "axis Vertical 0"));
        // A positive vertical mouse move gives a negative pitch.
        Assert.Contains("pitch -30", Play(game, "mouse 0 30"));
        Assert.Contains("cursor None", Play(game, "press Cancel"));
        Assert.Contains("cursor Locked", Play(game, "press Submit"));
    }

    [Fact]
    public void PitchIsHeldWithinEightyDegrees()
    {
        Game game = new Game("village");
        // The pitch clamp works on the stored angle: 200 stops at -80, and the next -10 gives -70
        // rather than cancelling part of the overshoot.
        Assert.Contains("pitch -80", Play(game, "mouse 0 200"));
        Assert.Contains("pitch -70", Play(game, "mouse 0 -10"));
        Assert.Contains("pitch 80", Play(game, "mouse 0 -400"));
        // The terrain scene keeps the same ±80 clamp.
        Assert.Contains("pitch 70", Play(new Game("terrain"), "mouse 0 -200", "mouse 0 10"));
    }

    [Fact]
    public void TalkToAVillager()
    {
        // At the start the player already faces Bea in reach, so Fire1 opens the panel at once
        // with empty text and frees the cursor.
        Assert.Contains("cursor None | plate Bea | says \"\" | buttons Next", new Game("village").Run("press Fire1"));
    }

    [Fact]
    public void NothingHappensOutOfReachLookingElsewhereOrNotAtAVillager()
    {
        // Walking backward for 0.2 s takes the player out of reach.
        string[] outOfReach = { "axis Vertical -1", "wait 0.2", "axis Vertical 0", "press Fire1" };
        Assert.DoesNotContain("plate", Play(new Game("village"), outOfReach));
        Assert.DoesNotContain("plate", Play(new Game("village"), "mouse 90 0", "press Fire1"));

        Game game = new Game("village");
        // The villager only exists once the Game is built, so the tag must be changed after
        // construction; when it is untagged, the hit is ignored.
        GameObject.Find("Villager").tag = "Untagged";
        Assert.DoesNotContain("plate", Play(game, "press Fire1"));
    }

    [Fact]
    public void VillagerDialogue()
    {
        Game game = new Game("village");
        // One second is long enough for the whole greeting to be typed out.
        Assert.Contains("plate Bea | says \"Hi... Have we met? I'm Bea!\" | buttons Next |", Play(game, "press Fire1", "wait 1"));
        Assert.Contains("says \"pumpkin, you say you're name is Alex? Nice to meet you!\" | buttons Next |", Play(game, "click Next", "wait 1.5"));
        Assert.Contains("says \"So, what's up? pumpkin!\" | buttons Goodbye, Conversation, Job Request |", Play(game, "click Next", "wait 1"));
        Assert.Contains("says \"That's okay. See you later, Alex!\" | buttons Next |", Play(game, "click Goodbye", "wait 1.5"));

        string closed = Play(game, "click Next");
        Assert.Contains("cursor Locked", closed);
        Assert.DoesNotContain("says", closed);
        Assert.DoesNotContain("buttons", closed);
        // Closing the dialogue destroys the panel's objects, not just hides them.
        Assert.Null(GameObject.Find("Display Text"));
        // Movement works again at once after the panel closes.
        Assert.Contains("player (0, 1, -0.1)", Play(game, "axis Vertical -1"));
    }

    [Fact]
    public void SecondAndLaterVisitsGreetByNameAndSayGoodbyeOnce()
    {
        Game game = new Game("village");
        string[] chooseGoodbye = { "click Next", "wait 1", "click Goodbye", "wait 1.5" };
        // One full visit ending in Goodbye and Next counts as the first meeting, so the later
        // greetings change.
        Play(game, new[] { "press Fire1", "wait 1", "click Next", "wait 1.5" }.Concat(chooseGoodbye).Append("click Next").ToArray());

        Assert.Contains("says \"Oh, Alex? Nice to see you, pumpkin!\"", Play(game, "press Fire1", "wait 1"));
        Assert.Contains("says \"That's okay. See you later, Alex!\"", Play(game, chooseGoodbye));
        Play(game, "click Next");
        // The third visit gets a different greeting from the second.
        Assert.Contains("says \"Alex, it's you again, pumpkin.\"", Play(game, "press Fire1", "wait 1"));
    }

    [Fact]
    public void AngryVillagerSpeaksHigherThenLower()
    {
        // The second argument makes the villager angry.
        Game game = new Game("village", "angry");
        string greeting = Play(game, "press Fire1", "wait 1.5");
        Assert.Contains("says \"Ugh, Alex! You are not the pumpkin I want to see right now!\"", greeting);
        // The angry greeting's clips are played at 1.1.
        Assert.Contains("clips u@1.1 g@1.1 h@1.1 a@1.1", greeting);
        // After 0.5 s only the first part of the farewell is shown; one more second finishes it.
        Assert.Contains("says \"That's okay.\" | buttons Next | date", Play(game, "click Next", "wait 0.5"));
        Assert.Contains("says \"That's okay. See you later, Alex!\"", Play(game, "wait 1"));
        Assert.DoesNotContain("says", Play(game, "click Next"));
    }

    [Fact]
    public void HappyAndSadVillagersTalkAsNormal()
    {
        foreach (NPC_Base.Emotion emotion in new[] { NPC_Base.Emotion.Happy, NPC_Base.Emotion.Sad })
        {
            Game game = new Game("village");
            // The emotion is set after construction, before the first Fire1.
            GameObject.Find("Villager").GetComponent<NPC_Base>().currentEmotion = emotion;
            Assert.Contains("says \"Hi... Have we met? I'm Bea!\" | buttons Next |", Play(game, "press Fire1", "wait 1"));
        }
    }

    [Fact]
    public void ConversationIsSpokenInThreePartsThenNextCloses()
    {
        Game game = new Game("village");
        Play(game, toTheChoices);
        // The reply appears in three parts at about one-second steps, and Next shows up only after
        // the last part.
        Assert.Contains("says \"Sometimes...\" | date", Play(game, "click Conversation", "wait 0.5"));
        Assert.Contains("says \"Sometimes... I dream,\" | date", Play(game, "wait 1"));
        Assert.Contains("says \"Sometimes... I dream, about cheese.\" | buttons Next", Play(game, "wait 1"));
        Assert.Contains("cursor Locked", Play(game, "click Next"));

        // At the default delay each part is still being spoken when the next one starts.
        game = new Game("village");
        Play(game, toTheChoices);
        // A delay of 0.3 s per character slows the reply, so the whole line needs 6.5 s.
        GameObject.Find("Animalese").GetComponent<Animalese>().speechDelay = 0.3f;
        Assert.Contains("says \"Sometimes... I dream, about cheese.\" | buttons Next", Play(game, "click Conversation", "wait 6.5"));
    }

    [Fact]
    public void JobRequestGetsOneOfItsTwoAnswers()
    {
        Game game = new Game("village");
        Play(game, toTheChoices);
        // Pulls out the quoted text, because the answer is one of two and either one passes.
        string said = Regex.Match(Play(game, "click Job Request", "wait 1.5"), "says \"([^\"]*)\"").Groups[1].Value;
        Assert.Contains(said, new[] { "Oh, er, yes! I think I do have something for you to do!", "Um, I'm sorry but I've got no favours to ask!" });
    }

    [Fact]
    public void NoWalkingOrLookingWhileTalking()
    {
        Game game = new Game("village");
        // While the panel is open, movement and mouse input are ignored, so position, yaw and
        // pitch stay at zero.
        Assert.Contains("player (0, 1, 0) yaw 0 pitch 0", Play(game, "press Fire1", "axis Vertical 1", "mouse 30 30", "wait 0.5"));
    }

    [Fact]
    public void AnimaleseShowsOneCharacterPerDelayWithItsClip()
    {
        Game game = new Game("village");
        Animalese animalese = GameObject.Find("Animalese").GetComponent<Animalese>();
        animalese.Speak("Ab 9?");
        UnityEngine.UI.Text display = GameObject.Find("Display Text").GetComponent<UnityEngine.UI.Text>();
        Assert.Contains("says \"\"", game.Screen());
        // The first character shows after 0.02 s with its clip.
        Assert.Matches("says \"A\" .* clips a$", Play(game, "wait 0.02"));
        // After 0.08 s more the rest of "Ab 9?" is shown, but only b and 9 play clips; the space
        // and "?" play none.
        Assert.Matches("says \"Ab 9\\?\" .* clips b 9$", Play(game, "wait 0.08"));

        // The Text reference is taken before closing, because Find can no longer reach it once the
        // panel is destroyed; closing also sets its text to null.
        animalese.PanelCloser();
        Assert.Null(GameObject.Find("Speech Panel"));
        Assert.Null(display.text);
    }

    [Fact]
    public void SaladeseSpeaksTheTypedTextOneCharacterPerDelay()
    {
        StringWriter console = new StringWriter();
        TextWriter standard = Console.Out;
        // The saladese scene writes trace lines to the console, so output is captured here and
        // restored in finally for the other tests.
        Console.SetOut(console);
        try
        {
            Game game = new Game("saladese");
            Assert.Equal("says \"Type, then press return\"\"", game.Screen());
            Assert.Equal("says \"H\" | clips h", Play(game, "type Hi 5!", "press return"));
            Assert.Equal("says \"Hi\" | clips i", Play(game, "wait 0.1"));
            Assert.Equal("says \"Hi 5!\" | clips 5", Play(game, "wait 0.3"));
            // The index counts from zero: in "Hi 5!" the characters are H 0, i 1, space 2, 5 3 and
            // ! 4.
            Assert.Contains("PlayPhoneme has read char '!'. It is #4 in the sequence.", console.ToString());
        }
        finally
        {
            Console.SetOut(standard);
        }
    }

    [Fact]
    public void ClockShowsTheLocalDateAndTime()
    {
        // The time is read before and after building the scene, so a minute that rolls over in
        // between still passes.
        string Now() => DateTime.Now.ToString("d/M/yyyy' time 'H:mm", System.Globalization.CultureInfo.InvariantCulture);
        string before = Now();
        string screen = new Game("village").Screen();
        Assert.True(screen.EndsWith("date " + before) || screen.EndsWith("date " + Now()), screen);
    }

    [Fact]
    public void TerrainIsAddedAndDugWhereThePlayerLooks()
    {
        Game game = new Game("terrain");
        // Looking down 80 degrees aims at the ground and gives the baseline height.
        string ground = Play(game, "mouse 0 -80");
        Assert.True(AimHeight(Play(game, "press Fire1")) > AimHeight(ground) + 0.5f);

        game = new Game("terrain");
        // In a new scene, Fire2 in the same spot digs more than 0.5 below the baseline, while
        // Fire1 had raised it by more than 0.5.
        Assert.True(AimHeight(Play(game, "mouse 0 -80", "press Fire2")) < AimHeight(ground) - 0.5f);

        string mesh = Regex.Match(game.Screen(), "mesh [^|]*").Value;
        // Turning from -80 to 80 aims at the sky, so neither button changes the mesh.
        Assert.Contains(mesh, Play(game, "mouse 0 160", "press Fire1", "press Fire2"));
        GameObject.Find("Terrain").tag = "Untagged";
        // Once the terrain is untagged, Fire1 aimed at the ground leaves the mesh as it was.
        Assert.Contains(mesh, Play(game, "mouse 0 -160", "press Fire1"));
    }

    [Fact]
    public void VoxelGridLaysOutItsVoxels()
    {
        // With argument 2, a 2 by 2 grid of four voxels, each 0.5 wide, fills a unit square, so
        // their centres sit at 0.25 and 0.75.
        Assert.Equal("voxels 4 (0.25, 0, 0.25) size 0.5 (0.75, 0, 0.25) size 0.5 (0.25, 0, 0.75) size 0.5 (0.75, 0, 0.75) size 0.5",
            new Game("voxels", "2").Screen());
    }
}
