/*
 * Plays the game through the GameTest helpers from loading to the end of a run, checking the
 * loading bar, the main menu's labels, scoring and stage changes, and the continue and end panels
 * after a loss.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Jobs 1-3, 5 and 6: loading, the main menu, a stage, losing, continuing or giving up.
public class PlayTests : GameTest
{
    [Fact]
    public void Job1_LoadingBarFillsThenTheGameSceneOpens()
    {
        Player.Start();
        var bar = Get<UI2DSprite>("LoadingBar");
        var fills = new List<float>();
        // Records the bar's fill after every step until the main menu exists, then requires a
        // partial first fill and a full last one, with the loading object gone.
        while (Player.Find("MainMenu") == null)
        {
            Player.Step();
            fills.Add(bar.fillAmount);
        }
        Assert.True(fills[0] < 1 && fills[fills.Count - 1] == 1);
        Assert.Null(Player.Find("Loading"));
    }

    [Fact]
    public void Job2_MainMenuShowsBestsCoinsGiftCountdownAndBanner()
    {
        PlayerPrefs.SetInt("LevelBest", 4);
        PlayerPrefs.SetInt("ScoreBest", 31);
        PlayerPrefs.SetInt("Coin", 300);
        PlayerPrefs.SetFloat("TimeGift", 90);
        // Keeps the log length so that the banner line is looked for only in what this Start
        // writes.
        int mark = Log.Length;
        Start();
        Assert.Equal("Stage:4", Text("TxtBestStage"));
        Assert.Equal("Best:31", Text("TxtBestScore"));
        Assert.Equal("Level:1", Text("TxtBestLevel"));
        Assert.Equal("300", Text("TxtCoin"));
        string before = Text("TxtTimeGift");
        // The gift countdown label changes within the 2 s, so it is counting from the saved 90.
        Wait(2);
        Assert.NotEqual(before, Text("TxtTimeGift"));
        Assert.Contains("[admob] banner shown", Log.Substring(mark));
        Assert.True(Get<TweenScale>("BtnShopKnife").enabled);
    }

    [Fact]
    public void Job3_KnivesStickScoreAndTheNextCircleMovesIn()
    {
        Press("MainMenu", "PlayGame");
        int bar = KnivesShown("KnifeBar");
        Throw();
        Assert.Equal("1", Text("TxtScore"));
        // Each stuck knife takes one from the bar and scores 1, and it ends up under the front
        // circle's first child.
        Assert.Equal(bar - 1, KnivesShown("KnifeBar"));
        Assert.NotNull(Front().transform.GetChild(0).GetComponentInChildren<Knife>());
        BreakCircle();
        Assert.Equal("Stage 2", Text("TxtStage"));
        Assert.NotNull(Front());
    }

    [Fact]
    public void Job5_HittingAStuckKnifeOpensTheContinuePanel()
    {
        Press("MainMenu", "PlayGame");
        Lose();
        Assert.True(Shown("PnlContinue"));
        Assert.False(Shown("PnlHUD"));
    }

    [Fact]
    public void Job6_ContinueGivesAKnifeGivingUpEndsTheGame()
    {
        Press("MainMenu", "PlayGame");
        Lose();
        // Continuing hides the continue panel and brings back the HUD; the next throw makes the
        // score 2.
        Press("GamePlayCTl", "WacthVideoToContinue");
        Assert.False(Shown("PnlContinue"));
        Assert.True(Shown("PnlHUD"));
        Throw();
        Assert.Equal("2", Text("TxtScore"));

        // A third throw and a tap lead to the end panel within 2 s, with 3 saved as the best score
        // and the play count at 1.
        Throw();
        Player.Tap();
        Wait(2);
        Assert.True(Shown("PnlEndGame"));
        Assert.Equal("3", Text("TxtScoreEndGame"));
        Assert.Equal(3, Func.instance.ScoreBest);
        Assert.Equal(1, PlayerPrefs.GetFloat("AchivementCountPlayTurn"));
    }
}
