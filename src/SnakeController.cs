/*
 * Drives the snake. A repeating Move call steps the head by the pending (x, y) and shifts every
 * body segment into the place of the one ahead of it. Update reads WASD to choose the next step
 * and Space to switch between the normal and quick step intervals. Trigger contacts handle eating,
 * which grows the snake, scores through UIManager and respawns food through FoodProduce. They also
 * handle death on the body or on a wall in border mode, and wrapping to the opposite side in free
 * mode. On death the results go to PlayerPrefs for the menu, and the scene reloads after 1.5
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SnakeController : MonoBehaviour
{
    /// <summary>
    /// The two body sprites alternate along the segments; Start loads them from the keys the menu
    /// writes.
    /// </summary>
    public Sprite[] snakebody = new Sprite[2];
    private Vector3 SnakeHeadPos;
    /// <summary>
    /// Segments in order from the neck; index 0 follows directly behind the head.
    /// </summary>
    public List<GameObject> snakeBody_num = new List<GameObject>();
    public float speed;
    public float quickspeed;
    /// <summary>
    /// Distance moved per step in local units; the free-mode wrap positions are also built from it.
    /// </summary>
    public float step;
    /// <summary>
    /// The pending step that the next Move applies; only input changes it.
    /// </summary>
    private float x;
    private float y;
    // The direction of the last step taken, which a turn may not reverse.
    private float lastX, lastY;

    private bool IsDead;

    public GameObject ExplodeEffect;
    public GameObject snakePrefabs;
    public GameObject canvas;
    public AudioClip eatClip, deadClip;
    // Start is called before the first frame update
    void Start()
    {
        
        // Move repeats every speed seconds.
        InvokeRepeating("Move", 0, speed);
        x = 0;
        // The snake starts moving up, and lastY matches so that S is refused before the first
        // step.
        y = lastY = step;
        snakebody[0] = Resources.Load<Sprite>(PlayerPrefs.GetString("Body01", "sb0101"));
        snakebody[1] = Resources.Load<Sprite>(PlayerPrefs.GetString("Body02", "sb0102"));
        this.gameObject.GetComponent<Image>().sprite = Resources.Load<Sprite>(PlayerPrefs.GetString("Head", "sh01"));
    }

    // Update is called once per frame

    void Update()
    {
        // While paused, no keys are read.
        if (UIManager.Instance.IsPause) return;
        if (!IsDead)
        {
            MoveManage();
        }


    }
    void MoveManage()
    {
        // Space held switches Move to the quickspeed interval, and releasing it restores speed;
        // CancelInvoke clears the old schedule first so only one Move schedule runs.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            CancelInvoke();
            InvokeRepeating("Move", 0, quickspeed);
        }
        if (Input.GetKeyUp(KeyCode.Space))
        {
            CancelInvoke();
            InvokeRepeating("Move", 0, speed);
        }
            // A direction is refused when it is the exact reverse of the last step, so the head
            // cannot turn back into its own neck.
            if (Input.GetKey(KeyCode.W) && this.lastY != -step)
            {
                // Rotation turns the head sprite to face the travel direction, with 0 degrees
                // meaning up.
                this.transform.rotation = Quaternion.Euler(new Vector3(0,0,0));
                this.x = 0;
                this.y = step;
            }
            else if (Input.GetKey(KeyCode.S) && this.lastY != step)
            {
                this.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 180));
                this.x = 0;
                this.y = -step;
            }
             else if (Input.GetKey(KeyCode.A) && this.lastX != step)
            {
                this.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
                this.x = -step;
                this.y = 0;
            }
            else if (Input.GetKey(KeyCode.D) && this.lastX != -step)
            {
                this.transform.rotation = Quaternion.Euler(new Vector3(0, 0, -90));
                this.x = step;
                this.y = 0;
            }
    }
    void Grow()
    {
        AudioSource.PlayClipAtPoint(eatClip, Camera.main.transform.position);
        // A new segment appears at a fixed spot and stays there until the next Move copies the
        // previous tail's position onto it.
        GameObject newBody=Instantiate(snakePrefabs, new Vector2(300, 200), Quaternion.identity);
        newBody.transform.SetParent(canvas.transform, false);
        // The sprite alternates by index: with 3 segments already present, the fourth gets
        // snakebody[1].
        newBody.GetComponent<Image>().sprite = snakebody[snakeBody_num.Count%2==0?0:1];
        snakeBody_num.Add(newBody);
    }
    void Move()
    {
        //如果死了，则无法移动
        if (IsDead) return;
        // The old head position is kept so the first segment can take it after the head moves.
        SnakeHeadPos = this.transform.localPosition;
        this.transform.localPosition = new Vector3(SnakeHeadPos.x + this.x, SnakeHeadPos.y + this.y, SnakeHeadPos.z);
        lastX = this.x; lastY = this.y;
        //这里是蛇身每一节移动的地方，一个坐标一个坐标地传过去
        if (snakeBody_num.Count > 0)
        {
            // The loop runs from tail to neck so each segment copies its neighbour before that
            // neighbour moves; a forward loop would spread one position down the whole body.
            for (int i = snakeBody_num.Count - 1; i > 0; i--)
            {
                snakeBody_num[i].transform.localPosition = snakeBody_num[i-1].transform.localPosition;
            }
            snakeBody_num[0].transform.localPosition = SnakeHeadPos;
        }
    }
    void Dead()
    {
        IsDead = true;
        Instantiate(ExplodeEffect);
        AudioSource.PlayClipAtPoint(deadClip, Camera.main.transform.position);
        // The last result is always saved. The best is replaced only on a strictly higher score,
        // and the length saved with it belongs to that game rather than being the longest ever.
        PlayerPrefs.SetInt("LastScore", UIManager.Instance.score_value);
        PlayerPrefs.SetInt("LastLength", UIManager.Instance.length_value);
        if (PlayerPrefs.GetInt("BestScore", 0) < UIManager.Instance.score_value) {
            PlayerPrefs.SetInt("BestScore", UIManager.Instance.score_value);
            PlayerPrefs.SetInt("BestLength", UIManager.Instance.length_value);
        }
        // IsDead stops Move and input while the delay runs; the same Game scene is then reloaded,
        // which resets all score state.
        StartCoroutine(RestartGame(1.5f));


    }

    IEnumerator RestartGame(float t)
    {
        yield return new WaitForSeconds(t);
        SceneManager.LoadScene("Game");
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        //方向变换，地图边界的变换
        if (collision.CompareTag("Food"))
        {
            Destroy(collision.gameObject);

            // Food always respawns, and a draw of 0–19 out of 0–99 (20%) also spawns a reward.
            FoodProduce.Instance.ProduceFood(Random.Range(0,100)<20);
            UIManager.Instance.AddScoreLength(10, 1);
            Grow();
        }
        else if (collision.CompareTag("Reward"))
        {
            Destroy(collision.gameObject);
            // The int Range excludes 20, so a reward is worth 150 to 190 in steps of 10.
            UIManager.Instance.AddScoreLength(Random.Range(15, 20) * 10, 1);
            Grow();
        }
        else if (collision.CompareTag("Body"))
        {
            Dead();
        }
        else
        {
            // Any other collider counts as a wall: border mode (0) kills, free mode wraps by the
            // wall's object name.
            if (PlayerPrefs.GetInt("Mode", 0) == 0) { Dead(); }
            else
            {
                string wallname = collision.gameObject.name;
                switch (wallname)
                {
                    case "up":
                        // Up and down mirror y with an offset: a head at y=200 hitting up moves to
                        // -180, and y=-200 hitting down moves to 180.
                        this.transform.localPosition = new Vector2(this.transform.localPosition.x, -this.transform.localPosition.y + 20);
                        break;
                    case "down":
                        this.transform.localPosition = new Vector2(this.transform.localPosition.x, -this.transform.localPosition.y - 20);
                        break;
                    case "left":
                        // The column multipliers 17 and -6 match FoodProduce's column range; with
                        // step 10, the left wall sends the head to x=180 and the right wall to
                        // x=-80.
                        this.transform.localPosition = new Vector2(17 * step + 10, this.transform.localPosition.y);
                        break;
                    case "right":
                        this.transform.localPosition = new Vector2(-6 * step - 20, this.transform.localPosition.y);
                        break;
                }
            }
        }

    }
}
