/*
 * Runs the first-play tutorial: five tip panels plus a shared mask, each tip shown at most once.
 * One second after Start the control tip appears. Later tips appear when an active block, food or
 * star block comes within a set z distance of the player's head while the mask is hidden. Showing
 * a tip pauses the game; after a one-second lock, any key or mouse press hides everything and
 * resumes play. Once every tip has been shown, FirstStartGame is saved as 0 and this object
 * destroys itself.
 */
using DG.Tweening;
using SnakeBalls;
using UnityEngine;

public class NoviceGuideAnimation : MonoBehaviour
{
    public GameObject Guide_1_Control;
    public GameObject Guide_2_TouchFood;
    public GameObject Guide_3_TouchBlock;
    public GameObject Guide_4_TouchStarBlock;
    public GameObject Guide_5_GoodLuck;
    public GameObject Guide_Mask;

    /// <summary>
    /// Indexed by GUIDETYPE cast to int. Awake gives showGuideState the same length.
    /// </summary>
    public GameObject[] Guides;


    bool[] showGuideState;

    bool canHideGuide;
    // Use this for initialization
    void Awake()
    {
        var text = Guide_1_Control.transform.Find("Tip").GetComponent<UnityEngine.UI.Text>();
        text.text = "滑动手指控制一条灵活的蛇";
        text = Guide_2_TouchFood.transform.Find("Tip").GetComponent<UnityEngine.UI.Text>();
        text.text = "收集小球来让蛇变长";
        text = Guide_3_TouchBlock.transform.Find("Tip").GetComponent<UnityEngine.UI.Text>();
        text.text = "撞到方块会使蛇变短";
        text = Guide_4_TouchStarBlock.transform.Find("Tip").GetComponent<UnityEngine.UI.Text>();
        text.text = "撞碎星星方块会使蛇无敌一段时间";
        text = Guide_5_GoodLuck.transform.Find("Tip").GetComponent<UnityEngine.UI.Text>();
        text.text = "祝你好运";
        showGuideState = new bool[Guides.Length];
    }

    // Use this for initialization
    void Start()
    {
        DelayToInvoke.GetInstance().DelayToCall(() => { showGuidePanel(GUIDETYPE.CONTROL); }, 1.0f);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.anyKeyDown)
        {
            if (!canHideGuide)
            {
                return;
            }
            // An all-false array one longer than Guides hides every tip and, through its last
            // slot, the mask.
            setActiveState(new bool[Guides.Length+1]);
            GameManager.ResumeGame(false);
            var isShowAll = true;
            for (int i = 0; i < showGuideState.Length; i++)
            {
                if (!showGuideState[i])
                {
                    isShowAll = false; 
                }
            }

            if (isShowAll)
            {
                Debug.Log("所有引导动画显示完毕");
                PlayerPrefs.SetInt("FirstStartGame", 0);
                PlayerPrefs.Save();
                Destroy(gameObject);
            }
        }
        else if (!Guide_Mask.activeSelf)
        {
            // While no guide is shown, the next one shows when its item comes near the head.
            checkTouchs();
        }
    }

    /// <summary>
    /// The last entry drives the mask and the others drive Guides in order, so g must be exactly
    /// one element longer than Guides.
    /// </summary>
    void setActiveState(bool[] g)
    {
        for (int i = 0; i < g.Length-1; i++)
        {
            Guides[i].SetActive(g[i]);
        }
        Guide_Mask.SetActive(g[g.Length-1]);
    }

    /// <summary>
    /// 显示某一个引导
    /// </summary>
    /// <param name="guideType"></param>
    bool showGuide(GUIDETYPE guideType)
    {
        if(showGuideState[(int)guideType])
        {
            return false;
        }

        showGuideState[(int) guideType] = true;
        var activeStates = new bool[Guides.Length + 1];
        // Example with five guides and a type whose index is 2: the array becomes false, false,
        // true, false, false, true, which shows that tip and the mask.
        activeStates[(int) guideType] = true;
        activeStates[Guides.Length] = true;
        setActiveState(activeStates);
        return true;
    }

    private void showGuidePanel(GUIDETYPE guideType)
    {
        var isShown = showGuide(guideType);
        if (isShown)
        {
            GameManager.PauseGame();
            canHideGuide = false;
            // Dismissal is blocked for one second, so a press made right after the tip appears
            // does not hide it.
            DelayToInvoke.GetInstance().DelayToCall(() => { canHideGuide = true; }, 1.0f);
        }
    }
    
    void checkTouchs()
    {
        // Requires the player snake and its main ball to exist while tips are pending.
        var playerHead = SnakeManager.Instance.GetPlayerSnake().MainBall.transform;
        for (int i = 0; i < GameManager.allBlocks.Count; i++)
        {
            if (GameManager.allBlocks[i].gameObject.activeSelf)
            {
                // Distances are measured along z only: 3 for blocks, 6 for food, and 7 for star
                // blocks that are fury blocks. Once a tip is marked shown, later matches for it do
                // nothing.
                if (Mathf.Abs(GameManager.allBlocks[i].position.z - playerHead.position.z) <= 3)
                {
                    showGuidePanel(GUIDETYPE.TOUCHBLOCK);
                }
            }
            
        }

        for (int i = 0; i < GameManager.allFoods.Count; i++)
        {
            if (GameManager.allFoods[i].gameObject.activeSelf)
            {
                if (Mathf.Abs(GameManager.allFoods[i].position.z - playerHead.position.z) <= 6)
                {
                    showGuidePanel(GUIDETYPE.TOUCHFOOD);
                }   
            }
            
        }

        for (int i = 0; i < GameManager.allStarBlocks.Count; i++)
        {
            if (GameManager.allStarBlocks[i].gameObject.activeSelf)
            {
                if (Mathf.Abs(GameManager.allStarBlocks[i].position.z - playerHead.position.z) <= 7 &&
                GameManager.allStarBlocks[i].GetComponent<Block>().furyBlock)
                {
                    showGuidePanel(GUIDETYPE.TOUCHSTARBLOCK);
                }
            }
            
        }
    }
}
