/*
 * Runs the in-game HUD singleton. It holds score and length, refreshes their labels, and shows a
 * stage label and background tint chosen from the score in hundreds. SnakeController reads
 * Instance for IsPause and the totals and calls AddScoreLength. Awake must therefore set Instance
 * before the snake needs it. Pausing works through Time.timeScale, which Home restores before
 * loading the menu scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Index 0 is shown while paused, index 1 while running.
    /// </summary>
    public Sprite[] _Pause = new Sprite[2];
    private static UIManager instance;
    /// <summary>
    /// Totals start at 0 on each scene load, since a restart reloads the scene.
    /// </summary>
    public int score_value;
    public int length_value;
    public Text Mode;
    public Text score;
    public Text length;
    public Image BackGround;
    public bool IsPause;
    public Image PauseImage;
    public static UIManager Instance
    {
        get { return instance; }
        set { instance = value; }
    }
    private void Awake()
    {
        Instance = this;
       IsPause = false;
        // In free mode (1) the background's child images are hidden; border mode keeps the
        // background itself enabled.
        if (PlayerPrefs.GetInt("Mode",0)==1)
        {
            foreach (Transform bg in BackGround.transform)
            {
                bg.gameObject.GetComponent<Image>().enabled = false;
            }
        }
        else { BackGround.enabled = true; }
        // Adding zero only fills the score and length labels with their starting text.
        AddScoreLength(0, 0);
        UpdateStage();
    }
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // The stage is recomputed every frame, so it follows score changes without any call from
        // the snake.
        UpdateStage();
    }
    void UpdateStage()
    {
        // Integer division picks the stage: a score of 250 gives stage 2, and 500 or more falls to
        // the endless label. Stages 0 and 1 leave the background colour unchanged.
        switch (score_value / 100)
        {
            case 0:
                Mode.text = "阶 段 " + 0;break;
            case 1:
                Mode.text = "阶 段 " + 1;break;
            case 2:
                Color bg;
                ColorUtility.TryParseHtmlString("#CCEEFFFF", out bg);
                Mode.text = "阶 段 " + 2;
                BackGround.color = bg;
                break;
            case 3:
                ColorUtility.TryParseHtmlString("#CCFFDBFF", out bg);
                Mode.text = "阶 段 " + 3;
                BackGround.color = bg;
                break;
            case 4:
                ColorUtility.TryParseHtmlString("#EBFFCCFF", out bg);
                Mode.text = "阶 段 " + 4;
                BackGround.color = bg;
                break;
            default:
                ColorUtility.TryParseHtmlString("#FFF3CCFF", out bg);
                Mode.text = "无 尽 模 式";
                BackGround.color = bg;
                break;
        }
        
    }
    /// <summary>
    /// The defaults of 10 and 1 equal a food pickup, though SnakeController passes explicit values.
    /// </summary>
    public void AddScoreLength(int _score=10,int _length=1)
    {
        score_value += _score;
        length_value += _length;
        score.text = "得分:\n" + score_value.ToString();
        length.text = "长度:\n" + length_value.ToString();
    }
    public void PauseGame()
    {
        // Each call flips the state; a timeScale of 0 halts scaled-time work, and SnakeController
        // also checks IsPause before reading keys.
        IsPause = !IsPause;
        if (IsPause)
        {
            Time.timeScale = 0;
            PauseImage.sprite = _Pause[0];
        }
        else
        {
            Time.timeScale = 1;
            PauseImage.sprite = _Pause[1];
        }
    }
    public void Home()
    {
        // Time.timeScale is global and survives scene loads, so leaving while paused would
        // otherwise keep time stopped.
        Time.timeScale = 1;
        SceneManager.LoadScene("MainGame");
    }
}
