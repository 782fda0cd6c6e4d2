using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    // Starts from empty PlayerPrefs with the example's scenes, as the program does.
    static void Open(string scene)
    {
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1;
        Program.Register();
        SceneManager.LoadScene(scene);
        Engine.Frame();
    }

    [Fact]
    public void MenuShowsZerosOnFirstRun()
    {
        Open("MainGame");
        Assert.Equal("上次: 长度:0   分数:0", Program.Menu.LastScore.text);
        Assert.Equal("最好: 长度:0   分数:0", Program.Menu.BestScore.text);
    }
}
