/*
 * Drives the example's scenes through Program.Play and reads the results from Program.State, the
 * scene objects and PlayerPrefs. StartGame begins each test: it clears PlayerPrefs, seeds Random
 * with 7, resets the static timeScale and loads the menu before playing its words, so runs repeat.
 * Eat puts an item in the cell ahead of the head, Wrap runs until the head jumps, and Turn reports
 * the direction of a move. Parallel runs are off because the engine, Random and the PlayerPrefs
 * file are static and shared.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the example's scenes as a player would, from empty PlayerPrefs.
public class GameTests
{
    /// <summary>
    /// LoadScene only queues; the 10 frames of Play run the load at the end of the first frame and
    /// let the new scene start.
    /// </summary>
    static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Program.Play("");
    }

    static void StartGame(string words = "start")
    {
        PlayerPrefs.DeleteAll();
        UnityEngine.Random.InitState(7);
        Time.timeScale = 1;
        Program.Register();
        Load("MainGame");
        Program.Play(words);
    }

    static UIManager UI => UIManager.Instance;
    static Vector3 Head => Program.Snake.transform.localPosition;
    /// <summary>
    /// -1 marks a missing key; "2,20,2,20" reads length 2 and score 20 for both the last and the
    /// best round.
    /// </summary>
    static string Prefs => string.Join(",", new[] { "LastLength", "LastScore", "BestLength", "BestScore" }.Select(k => PlayerPrefs.GetInt(k, -1)));
    static Transform[] Items(string tag) => FoodProduce.Instance.transform.Cast<Transform>().Where(t => t.CompareTag(tag)).ToArray();

    // Puts the item in the cell the snake, heading up, enters next, and plays one step.
    static void Eat(string tag = "Food")
    {
        // The item sits 10 above the head; after the step the two share a centre and the contact
        // fires. At least one item of that tag must exist.
        Items(tag)[0].localPosition = new Vector2(Head.x, Head.y + 10);
        Program.Play("");
    }

    // Runs frames until the head jumps by more than one step; returns where it came out.
    static (float, float) Wrap()
    {
        // A normal step moves 10, within the limit; a wrap jumps across the field, for instance to
        // y -90 when heading up, which ends the loop.
        for (var last = Head; Math.Abs(Head.x - last.x) + Math.Abs(Head.y - last.y) <= 10; Engine.Frame()) last = Head;
        return (Head.x, Head.y);
    }

    // Plays the words and tells which way the head went.
    static (int, int) Turn(string words)
    {
        var before = Head;
        Program.Play(words);
        return (Math.Sign(Head.x - before.x), Math.Sign(Head.y - before.y));
    }

    [Fact]
    public void MenuShowsZerosOnFirstRun()
    {
        StartGame("");
        Assert.StartsWith("上次: 长度:0   分数:0 | 最好: 长度:0   分数:0", Program.State());
    }

    [Fact]
    public void MenuTogglesShowSavedSkinAndMode()
    {
        StartGame("");
        Assert.EndsWith("on: blue border", Program.State());
        PlayerPrefs.SetString("Head", "sh02");
        PlayerPrefs.SetInt("Mode", 1);
        Load("MainGame");
        Assert.EndsWith("on: yellow free", Program.State());
    }

    [Fact]
    public void YellowSkinDressesHeadAndAlternatesBody()
    {
        StartGame("yellow start");
        Assert.Equal("sh02", Program.Snake.GetComponent<Image>().sprite.name);
        Eat();
        Eat();
        Assert.Equal(new[] { "sb0201", "sb0202" }, Program.Snake.snakeBody_num.Select(b => b.GetComponent<Image>().sprite.name));
    }

    [Fact]
    public void FreeModeHidesWallsAndWrapsAtEachOne()
    {
        StartGame("free start");
        Assert.Equal(1, PlayerPrefs.GetInt("Mode", 0));
        Assert.All(UI.BackGround.transform.Cast<Transform>(), wall => Assert.False(wall.GetComponent<Image>().enabled));
        // Each wall sends the head to the far side: up comes out at y -90, left at x 180, down at
        // y 90 and right at x -80.
        Assert.Equal((0f, -90f), Wrap());
        Program.Play("1");
        Program.Play("a");
        Assert.Equal((180f, Head.y), Wrap());
        Program.Play("1");
        Program.Play("s");
        Assert.Equal((Head.x, 90f), Wrap());
        Program.Play("d");
        Assert.Equal((-80f, Head.y), Wrap());
    }

    [Fact]
    public void StartLoadsTheGame()
    {
        StartGame();
        Assert.Equal("Game", Engine.Scene);
        Assert.Single(Items("Food"));
        Assert.Equal("得分:\n0 长度:\n0 阶 段 0", string.Join(" ", UI.score.text, UI.length.text, UI.Mode.text));
    }

    [Fact]
    public void SnakeStepsEverySpeedAndRefusesTheExactReverse()
    {
        StartGame();
        var y = Head.y;
        Program.Play("1");
        // 1 s runs 50 frames and the head rises 50: one 10-unit step per 0.2 s, matching speed.
        Assert.Equal(y + 50, Head.y);
        Assert.Equal((0, 1), Turn("s"));
        Assert.Equal((-1, 0), Turn("a"));
        Assert.Equal((-1, 0), Turn("d"));
        Assert.Equal((0, -1), Turn("s"));
        Assert.Equal((0, -1), Turn("w"));
        Assert.Equal((1, 0), Turn("d"));
        Assert.Equal((1, 0), Turn("a"));
        // Heading right, w then a one frame apart end with the head going up, not left.
        Assert.Equal((0, 1), Turn("w a"));
    }

    [Fact]
    public void SpaceSprintsUntilReleased()
    {
        StartGame();
        var y = Head.y;
        Program.Play("space");
        // At quickspeed 0.05 s, the 10 frames of 0.2 s hold four or five steps, hence the range.
        Assert.InRange(Head.y - y, 40, 50);
        Program.Play("release");
        y = Head.y;
        Program.Play("");
        Assert.Equal(y + 10, Head.y);
    }

    [Fact]
    public void FoodScoresGrowsAndRespawns()
    {
        var output = new StringWriter();
        Console.SetOut(output);
        StartGame();
        Eat();
        Assert.Equal("得分:\n10 长度:\n1", UI.score.text + " " + UI.length.text);
        var head = Head;
        Program.Play("");
        Assert.Equal(head, Assert.Single(Program.Snake.snakeBody_num).transform.localPosition);
        Assert.Contains("sound: eat", output.ToString());
        int rewards = 0;
        // Each round reloads Game and eats once with Random continuing from the seed: new food
        // stays within x -60..170 and y -100..100, and rewards appear between 3 and 20 times over
        // 50 rounds.
        for (int i = 0; i < 50; i++)
        {
            Load("Game");
            Eat();
            var food = Assert.Single(Items("Food"));
            Assert.InRange(food.localPosition.x, -60, 170);
            Assert.InRange(food.localPosition.y, -100, 100);
            Assert.Contains(food.GetComponent<Image>().sprite, FoodProduce.Instance.ice_nums);
            rewards += Items("Reward").Length;
        }
        Assert.InRange(rewards, 3, 20);
    }

    [Fact]
    public void RewardScores150To190()
    {
        StartGame();
        FoodProduce.Instance.ProduceFood(true);
        Eat("Reward");
        Assert.InRange(UI.score_value, 150, 190);
        Assert.Equal((1, 1), (UI.length_value, Program.Snake.snakeBody_num.Count));
    }

    [Fact]
    public void DeathSavesTheRoundAndRestarts()
    {
        StartGame();
        Eat();
        Eat();
        var snake = Program.Snake;
        // The first body part is moved into the cell ahead, so the next step runs into it.
        snake.snakeBody_num[0].transform.localPosition = new Vector2(Head.x, Head.y + 10);
        Program.Play("1");
        Assert.Equal("2,20,2,20", Prefs);
        // The snake object outlives the first second but is replaced within the next, since only a
        // Game load sets Program.Snake anew.
        Assert.Same(snake, Program.Snake);
        Program.Play("1");
        Assert.NotSame(snake, Program.Snake);
        Program.Play("3");
        Assert.Equal("0,0,2,20", Prefs);
    }

    [Fact]
    public void StagesFollowTheScore()
    {
        StartGame();
        var white = UI.BackGround.color;
        // Scores add up: 99 stays stage 0, 100 gives stage 1, 200 stage 2 with a tinted
        // background, 499 stage 4, and 500 the endless mode.
        foreach (var (points, stage, tinted) in new[] { (99, "阶 段 0", false), (1, "阶 段 1", false), (100, "阶 段 2", true), (299, "阶 段 4", true), (1, "无 尽 模 式", true) })
        {
            UI.AddScoreLength(points, 0);
            Engine.Frame();
            Assert.Equal(stage, UI.Mode.text);
            Assert.Equal(tinted, !UI.BackGround.color.Equals(white));
        }
    }

    [Fact]
    public void PauseStopsSnakeAndKeys()
    {
        StartGame();
        Program.Play("pause");
        var head = Head;
        Assert.Equal("paused", UI.PauseImage.sprite.name);
        Program.Play("a 1");
        Assert.Equal(head, Head);
        // Unpausing then moves the head up, so the a pressed during the pause was not kept.
        Assert.Equal((0, 1), Turn("pause"));
        Assert.Equal("playing", UI.PauseImage.sprite.name);
    }

    [Fact]
    public void HomeShowsTheRoundAndStartsAgain()
    {
        StartGame();
        Eat();
        Program.Play("6");
        Program.Play("pause");
        Program.Play("home");
        Assert.StartsWith("上次: 长度:0   分数:0 | 最好: 长度:1   分数:10", Program.State());
        Program.Play("start");
        Assert.Equal((0, 1), Turn(""));
    }
}
