/*
 * Spawns food and optional reward items at random grid cells in this object's local space. Each
 * cell is a column from -6 to 17 and a row from -10 to 10, scaled by 10 units. Start places the
 * first food. SnakeController calls ProduceFood through the static Instance after each food
 * pickup, so Awake must assign Instance before any pickup happens.
 */
using UnityEngine;
using UnityEngine.UI;

public class FoodProduce : MonoBehaviour
{
    private static FoodProduce instance;
    public static FoodProduce Instance
    {
        get { return instance; }
        set { instance = value; }
    }
    /// <summary>
    /// Grid bounds in cells, assigned in Start; both ends are inclusive.
    /// </summary>
    private int xleft, xright, y;
    public GameObject rewardprefab;
    public GameObject icePrefs;
    public Sprite[] ice_nums;
    private void Awake()
    {
        Instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        xleft = -6; xright = 17; y = 10;
        ProduceFood();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void ProduceFood(bool isReward=false)
    {
        int rand_ice_num = Random.Range(0, ice_nums.Length);
        // Random.Range with ints excludes its maximum, so the +1 makes xright and y reachable;
        // cell (3,-2) ends up at local position (30,-20).
        int rand_produce_x = Random.Range(xleft,xright+1);
        int rand_produce_y = Random.Range(-y,y+1);
        GameObject pro_food = Instantiate(icePrefs);
        // Passing false keeps the local position that follows relative to this object instead of
        // preserving a world position.
        pro_food.transform.SetParent(this.gameObject.transform, false);
        pro_food.transform.localPosition = new Vector2(rand_produce_x * 10, rand_produce_y * 10);
        pro_food.GetComponent<Image>().sprite = ice_nums[rand_ice_num];

        if (isReward)
        {
            
             // The reward cell is drawn independently of the food cell, so the two can land on the
             // same spot.
             rand_produce_x = Random.Range(xleft, xright + 1);
             rand_produce_y = Random.Range(-y, y + 1);
             GameObject reward = Instantiate(rewardprefab);
            reward.transform.SetParent(this.gameObject.transform, false);
            reward.transform.localPosition = new Vector2(rand_produce_x * 10, rand_produce_y * 10);
        }
    }
}
