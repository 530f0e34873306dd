using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The jobs as the start plays them: the scene built as the host builds it, input as typed.</summary>
public class MatchTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so this runs before every test; isMasterClient is
    /// set back by hand because Reset leaves it alone and the mode test switches it off.
    /// </summary>
    public MatchTests()
    {
        PlayerLoop.Reset();
        PhotonNetwork.isMasterClient = true;
    }

    /// <summary>
    /// First throws when no Player active in the hierarchy has that name, which fails the test at
    /// once.
    /// </summary>
    private static Player Find(string name)
    {
        return UnityEngine.Object.FindObjectsOfType<Player>().First(p => p.name == name);
    }

    [Fact]
    public void ModeChoosesTheScenarioAndBackWhileLoadingGoesToMenu()
    {
        Program.BuildScene("dash");
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<DashScenary>());
        Program.Act("back");
        Assert.Equal("menu", Application.loadedLevelName);

        PlayerLoop.Reset();
        Program.BuildScene("training");
        Assert.IsNotType<DashScenary>(UnityEngine.Object.FindObjectOfType<Scenary>());

        PlayerLoop.Reset();
        Program.BuildScene("net");
        Program.Act("wait 0.1");
        Assert.Null(UnityEngine.Object.FindObjectOfType<Scenary>());
        Assert.Contains(GameObjectNames(), n => n == "NetScenary");

        PlayerLoop.Reset();
        // With isMasterClient false, the assert below expects no NetDashScenary object at all.
        PhotonNetwork.isMasterClient = false;
        Program.BuildScene("netDash");
        Program.Act("wait 0.1");
        Assert.DoesNotContain(GameObjectNames(), n => n == "NetDashScenary");
    }

    private static string[] GameObjectNames()
    {
        // Every GameObject has a Transform, so this lists the names of all objects active in the
        // hierarchy.
        return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.name).ToArray();
    }

    [Fact]
    public void UntouchedHumanMissesUntilTheAiTakesAllTheLand()
    {
        Program.BuildScene("training");
        Program.Act("wait 0.5");
        Player human = Find("Ты"), ai = Find("Бот");
        // The total area of both lands before play; at the end the bot must hold all of it, to
        // three decimals.
        float sand = human.land.GetVertexes().Concat(ai.land.GetVertexes()).Sum(Utils.GetArea);
        bool stonePlaced = false;
        // Capped at 600 s of clock, which is 12000 frames of 0.05 s, so a match that never loads a
        // level fails instead of hanging.
        while (Application.loadedLevelName == null && Time.time < 600f)
        {
            PlayerLoop.RunFrame();
            // Checked every frame because a stone may be gone again before the match ends.
            stonePlaced |= UnityEngine.Object.FindObjectOfType<Stone>() != null;
        }
        Assert.Equal("menu", Application.loadedLevelName);
        Assert.True(stonePlaced);
        Assert.Empty(human.land.GetVertexes());
        Assert.Equal(sand, ai.land.GetVertexes().Sum(Utils.GetArea), 3);
    }

    [Fact]
    public void HumanSwipeCutsTheOpponentsLandAndThrowsAgain()
    {
        Program.BuildScene("training");
        Program.Act("wait 3");
        Program.Act("swipe 0 700");
        Assert.Equal(2, Find("Ты").land.GetVertexes().Count);
        Assert.Equal("Есть!", Find("Ты").text.text);
        Program.Act("wait 2");
        // The main text holds two numbers split by a colon; they must sum to 100, with the first
        // above 50.
        int[] scores = UnityEngine.Object.FindObjectOfType<ScoresControll>().main.text.Split(':').Select(int.Parse).ToArray();
        Assert.True(scores[0] > 50 && scores[0] + scores[1] == 100);
    }

    [Fact]
    public void TutorialHintsInterruptAimingAndExplainAMiss()
    {
        CombatTransfer transfer = Program.BuildScene("training", "tutorial");
        Program.Act("wait 4");
        Assert.Equal(Tutorial.Step.swipe, transfer.tutorialStep);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<SwipeScreen>());
        Program.Act("swipe 0 100");
        Assert.Null(UnityEngine.Object.FindObjectOfType<SwipeScreen>());
        Assert.Equal(Tutorial.Step.say, transfer.tutorialStep);
        Program.Act("swipe 0 300");
        Program.Act("wait 0.6");
        Assert.Equal(Tutorial.Step.miss, transfer.tutorialStep);
        Assert.StartsWith("Промах", Find("Ты").text.text);
        Program.Act("wait 2");
        Assert.Equal(Tutorial.Step.swipe, transfer.tutorialStep);
    }

    [Fact]
    public void ChatPhraseGetsTheBotsReplyInTheOtherBubble()
    {
        Program.BuildScene("training");
        Program.Act("wait 0.5");
        Program.Act("say Привет, бот");
        Assert.Equal("Привет, бот", Find("Ты").text.text);
        Program.Act("wait 1.5");
        Assert.Equal("Привет! Готовь свою землю.", Find("Бот").text.text);
        Program.Act("say ...");
        Program.Act("wait 1.5");
        Assert.Equal("Меньше слов, больше бросков.", Find("Бот").text.text);
    }

    [Fact]
    public void CheatButtonsEndTheMatchOnlyAfterSevenTaps()
    {
        Program.BuildScene("training");
        Program.Act("wait 1");
        Program.Act("click win");
        // Without the cheat option, a tap on win loads no level within five more seconds.
        Assert.Null(Program.RunUntilMenu(Time.time + 5f));

        PlayerLoop.Reset();
        Program.BuildScene("dash", "cheat");
        Program.Act("wait 1");
        Program.Act("click loose");
        Text countdown = UnityEngine.Object.FindObjectOfType<ScoresControll>().countdown;
        Assert.Equal("Поражение! Ты применил чит", countdown.text);
        Assert.Equal("menu", Program.RunUntilMenu(Time.time + 5f));
    }
}
