using UnityEngine;

/// <summary>
/// Boss event, as its name suggest.
/// </summary>
public class BossEvent : MonoBehaviour
{
    /// <value> Player data. </value>
    GameObject player;
    /// <value> Camera's game feel component data. </value>
    public CameraFeedBacks cam;
    /// <value> Boss data. </value>
    public Boss boss;
    /// <value> First trigger to activate boss event. </value>
    public Transform trigger1;
    /// <value> Chat box that is on screen when invoked. </value>
    public GameObject BossChatBox;
    /// <value> Various text, for easier debugging and checking. </value>
    public GameObject BossText1, BossText2, BossText3, BossText4, BossText5, BossText6;
    /// <value> Bolean to check whether boss is in dialogue sequence or not.</value>
    public bool bossInText;
    /// <value> Bolean to check whether player is in boss event. </value>
    bool t1;
    /// <value> Counter for which dialogue the player should be in. </value>
    int bossInPg;

    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
    }

    // Update is called once per frame
    void Update()
    {
        // t1 makes this fire once: the boss is activated on the first frame the player passes the
        // trigger's x.
        if (player.transform.position.x > trigger1.transform.position.x && !t1)
        {
            t1 = true;
            boss.gameObject.SetActive(true);
            cam.BossIntro();
        }

        if (bossInText)
        {
            // Time stays frozen while a page is open. Update still runs, so the E key can be read.
            Time.timeScale = 0;
            BossChatBox.SetActive(true);
            if(Input.GetKeyDown(KeyCode.E))
            {
                // Each E press advances one page. Pages 0 to 3 lead to StartBehaviour. Pages 4 to
                // 6 run only after the boss sets bossInText again on death.
                switch(bossInPg)
                {
                    default:
                        break;
                    case 0:
                        bossInPg++;
                        BossText1.SetActive(true);
                        BossText2.SetActive(false);
                        BossText3.SetActive(false);
                        BossText4.SetActive(false);
                        BossText5.SetActive(false);
                        break;
                    case 1:
                        bossInPg++;
                        BossText1.SetActive(false);
                        BossText2.SetActive(true);
                        BossText3.SetActive(false);
                        BossText4.SetActive(false);
                        BossText5.SetActive(false);
                        break;
                    case 2:
                        bossInPg++;
                        BossText1.SetActive(false);
                        BossText2.SetActive(false);
                        BossText3.SetActive(true);
                        BossText4.SetActive(false);
                        BossText5.SetActive(false);
                        break;
                    case 3:
                        bossInPg++;
                        BossChatBox.SetActive(false);
                        // Time must be restored here, or the fight would stay frozen after the
                        // intro.
                        bossInText = false; Time.timeScale = 1;
                        boss.StartBehaviour();
                        BossText1.SetActive(false);
                        BossText2.SetActive(false);
                        BossText3.SetActive(false);
                        BossText4.SetActive(true);
                        BossText5.SetActive(false);
                        break;
                    case 4:
                        bossInPg++;
                        cam.OffPlayer();
                        // Detaches the camera from the player and centres it 3 units above the
                        // boss.
                        cam.transform.position = new Vector3(boss.transform.position.x, boss.transform.position.y + 3, cam.transform.position.z);
                        BossText1.SetActive(false);
                        BossText2.SetActive(false);
                        BossText3.SetActive(false);
                        BossText4.SetActive(false);
                        BossText5.SetActive(true);
                        break;
                    case 5:
                        bossInPg++;
                        BossText1.SetActive(false);
                        BossText2.SetActive(false);
                        BossText3.SetActive(false);
                        BossText4.SetActive(false);
                        BossText5.SetActive(false);
                        BossText6.SetActive(true);
                        break;
                    case 6:
                        // bossInPg is not advanced here and bossInText is cleared, so this last
                        // page runs once.
                        boss.ani.Play("Angler Death");
                        bossInText = false; BossChatBox.SetActive(false); Time.timeScale = 1;
                        cam.TheEnd();
                        break;

                }
            }
        }
    }
}
