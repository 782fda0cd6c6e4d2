/*
 * Runs the menu screen: it loads the stored game mode and snake skin from PlayerPrefs into
 * toggles, writes them back when a toggle turns on, shows the last and best results, and loads the
 * Game scene. The keys it reads and writes ("Mode", "Head", "Body01", "Body02" and the score keys)
 * are the same ones SnakeController and UIManager read. These stored values are how the settings
 * and results pass between scenes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainUIManager : MonoBehaviour
{
    public Text LastScore;
    public Text BestScore;
    public Toggle blueskin;
    public Toggle yellowskin;
    public Toggle bordermode;
    public Toggle freemode;
    private void Awake()
    {
        // Setting a toggle's isOn raises its onValueChanged event, so restoring the toggles can
        // rewrite the same stored values.
        Initialize();
        ShowScore();
    }
    void Initialize()
    {
        
        int mode = PlayerPrefs.GetInt("Mode", 0);
        Debug.Log("Mode:" + mode);
        // Mode 0, the default when nothing is stored, means border mode; any other value selects
        // free mode.
        if (mode == 0) { bordermode.isOn = true; }
        else { freemode.isOn = true; }
        string skin = PlayerPrefs.GetString("Head", "sh01");
        Debug.Log("Skin:" + skin);
        // Any stored head other than "sh01" selects the yellow toggle; the early return keeps only
        // one skin toggle switched on here.
        if (skin == "sh01") { blueskin.isOn = true; return; }
        yellowskin.isOn = true;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    /// <summary>
    /// The head sprite and both body sprites are stored together; SnakeController loads all three
    /// with Resources.Load and alternates the two body sprites along the segments.
    /// </summary>
    public void BlueSkin(bool isON)
    {
        // Callbacks act only when their toggle turns on, so the toggle being switched off in a
        // group writes nothing.
        if (isON)
        {
            PlayerPrefs.SetString("Head", "sh01");
            PlayerPrefs.SetString("Body01", "sb0101");
            PlayerPrefs.SetString("Body02", "sb0102");
        }
    }
    public void YellowSkin(bool isON)
    {
        if (isON)
        {
            PlayerPrefs.SetString("Head", "sh02");
            PlayerPrefs.SetString("Body01", "sb0201");
            PlayerPrefs.SetString("Body02", "sb0202");
        }
    }
    public void BorderMode(bool isON)
    {
        if (isON)
        {
            PlayerPrefs.SetInt("Mode",0);
        }
    }
    public void FreeMode(bool isON)
    {
        if (isON)
        {
            PlayerPrefs.SetInt("Mode",1);
        }
    }
    void ShowScore()
    {
        // Keys that were never written show 0, as on a first run before any game has ended.
        LastScore.text ="上次: "+ "长度:" + PlayerPrefs.GetInt("LastLength", 0) +"   分数:" + PlayerPrefs.GetInt("LastScore", 0);
        Debug.Log (PlayerPrefs.GetInt("LastLength", 0) + "  " + PlayerPrefs.GetInt("LastScore", 0));
        BestScore.text = "最好: " +"长度:"+ PlayerPrefs.GetInt("BestLength", 0) + "   分数:" + PlayerPrefs.GetInt("BestScore", 0);
    }
    public void StartGame()
    {
        
        SceneManager.LoadScene("Game");
    }
}
