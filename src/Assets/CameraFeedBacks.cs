/*
 * Drives the main camera through a boss fight. Each frame it either follows the player inside a
 * clamped rectangle or follows the boss, and coroutines layer effects on top: shakes, white
 * flashes, falling debris and the fade-out that loads the next scene. The boss intro is a chain of
 * coroutines, each starting the next: Intro, Flash2 to Flash5, CenterBlack, Flash6 and
 * CenterIntro, which calls EndIntro. The flags playerCam, bossIn, inFlash, inShake and btwCam are
 * shared by Update and these coroutines, and btwCam is read by other components through WallCam.
 * Pressing E while bossIn is set stops the chain and jumps straight to EndIntro.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CameraFeedBacks : MonoBehaviour
{
    public Image skip;
    public Image whiteFlash;
    public Image blackFade;
    public Image centerBlack;
    public Transform bossInPic;
    public Transform bossCard;
    public GameObject boss;
    public GameObject bossBar;
    public BlackBars bb;
    public BossEvent be;
    /// <summary>
    /// Set true when Intro starts and false again in EndIntro.
    /// </summary>
    public BooleanReference cutscene;
    public AudioSource roar;
    public AudioSource cameraSound;
    public AudioSource Explosion;
    public AudioSource ActionMusic;
    public AudioSource wallBang;

    public GameObject smallDebris;
    public GameObject bigDebris;

    /// <summary>
    /// Per-axis limits for the camera position, applied only while it follows the player.
    /// </summary>
    public Vector2 maxBound;
    public Vector2 minBound;
    
    /// <summary>
    /// Camera local positions for the intro: bossIntro is the opening shot, and the other four are
    /// close-ups visited in order by Flash2 to Flash5.
    /// </summary>
    public Vector3 bossIntro;
    public Vector3 Lamp;
    public Vector3 Fin;
    public Vector3 Teeth;
    public Vector3 Eye;

    private Transform cam;
    private Transform player;
    private Vector3 originalPos;
    /// <summary>
    /// Orthographic size recorded at startup.
    /// </summary>
    private float oriOrthSz;
    /// <summary>
    /// Player-follow mode. Intro, TheEndSeq and OffPlayer switch it off.
    /// </summary>
    private bool playerCam = true;
    private bool bossCam;
    /// <summary>
    /// When set, these end the intro's flash and shake loops early, and inFlash also stops the
    /// SkipIntro fade. The skip key sets both.
    /// </summary>
    private bool inFlash;
    private bool inShake;
    /// <summary>
    /// True from the start of Intro until EndIntro. The skip key works only while it is set.
    /// </summary>
    private bool bossIn;
    /// <summary>
    /// Returned by WallCam. Once true, CameraFocus moves and zooms the camera between the player
    /// and the wall.
    /// </summary>
    private bool btwCam;
    private bool bgm;
    
    void Start()
    {
        oriOrthSz = gameObject.GetComponent<Camera>().orthographicSize;
        cam = transform;
        player = GameObject.FindGameObjectWithTag("Player").transform;
        originalPos = transform.localPosition;

        // Playing and then pausing leaves the track paused at its start, so the later UnPause
        // calls begin the music rather than doing nothing.
        ActionMusic.Play();
        ActionMusic.Pause();
    }

    void Update()
    {
        // Skip path. Clear the flash, resume the music and switch to wall-camera mode. The boss is
        // stopped and put back at its introPos so it starts from the same place as after a full
        // intro.
        if (Input.GetKeyDown(KeyCode.E) && bossIn)
        {
            StopAllCoroutines();
            whiteFlash.color = new Vector4(whiteFlash.color.r, whiteFlash.color.g, whiteFlash.color.b, 0f);
            inFlash = true;
            inShake = true;
            whiteFlash.enabled = false;
            ActionMusic.UnPause();
            playerCam = false;
            btwCam = true;
            boss.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            boss.transform.position = boss.GetComponent<Boss>().introPos;
            EndIntro();
        }

        if (playerCam)
        {
            FollowPlayer();
            
            // Clamp after following, one axis at a time. For example, with maxBound.x = 20 and the
            // player at x = 25, the camera x becomes 20 while y still follows.
            if (transform.position.x > maxBound.x)
            {
                transform.position = new Vector3(maxBound.x,
                    transform.position.y, transform.position.z);
            }

            if (transform.position.x < minBound.x)
            {
                transform.position = new Vector3(minBound.x,
                    transform.position.y, transform.position.z);
            }
            
            if (transform.position.y < minBound.y)
            {
                transform.position = new Vector3(transform.position.x,
                    minBound.y, transform.position.z);
            }

            if (transform.position.y > maxBound.y)
            {
                transform.position = new Vector3(transform.position.x,
                    maxBound.y, transform.position.z);
            }
        }

        if (bossCam)
        {
            FollowBoss();
        }
    }

    void FollowPlayer()
    {
        // Keeps the camera 3 units above the player and keeps its own z depth.
        transform.position = new Vector3(player.position.x,
            player.position.y + 3f, transform.position.z);
    }
    
    void FollowBoss()
    {
        transform.position = new Vector3(boss.transform.position.x,
            boss.transform.position.y + 3f, transform.position.z);
    }
    
    IEnumerator Zoom()
    {
        float duration = 0;
        transform.position = new Vector3(boss.transform.position.x,
            boss.transform.position.y + 3f, transform.position.z);
        
        while (duration <= 1f)
        {
            duration += Time.deltaTime * 1f;
            gameObject.GetComponent<Camera>().orthographicSize =
                Mathf.Lerp(oriOrthSz, 5f, duration);
            yield return null;
        }
    }

    void SpawnSmallDebris()
    {
        // A viewport y above 1 places the spawn just above the top edge of the view, 1.01 to 1.2
        // view heights up, at a random point across the width, 2 units in front of Camera.main.
        // Each piece is destroyed after 15 seconds.
        Vector3 viewportPos = new Vector3(Random.Range(0f, 1f), Random.Range(1.01f, 1.2f), 2f);
        Vector3 spawnPos = Camera.main.ViewportToWorldPoint(viewportPos);
        Object debris = Instantiate(smallDebris, spawnPos, Quaternion.identity);
        Destroy(debris, 15f);
    }
    
    void SpawnLargeDebris()
    {
        // Large debris starts higher than small debris, 1.2 to 1.6 view heights up.
        Vector3 viewportPos = new Vector3(Random.Range(0f, 1f), Random.Range(1.2f, 1.6f), 2f);
        Vector3 spawnPos = Camera.main.ViewportToWorldPoint(viewportPos);
        Object debris = Instantiate(bigDebris, spawnPos, Quaternion.identity);
        Destroy(debris, 15f);
    }
    
    IEnumerator Flash()
    {
        float duration = 0;
        whiteFlash.enabled = true; 
        
        while (duration <= 1f)
        {
            duration += Time.deltaTime * 1f;
            whiteFlash.color =
                    Vector4.Lerp(whiteFlash.color,new Vector4(whiteFlash.color.r, 
                        whiteFlash.color.g, whiteFlash.color.b, 0f), duration);
            yield return null;
        }
    }
    
    //camera shake
    public void CamShake(float duration, float magnitude, float rate)
    {
        StartCoroutine(Shake(duration, magnitude, rate));
    }

    /// <summary>
    /// Each frame removes the previous offset before adding a new random one, so the camera does
    /// not drift. The final offset is removed at the end. The time left falls by deltaTime ×
    /// decreaseAmount, so 0.4 at rate 1 lasts about 0.4 s.
    /// </summary>
    IEnumerator Shake(float shakeDuration, float shakeAmount, float decreaseAmount)
    {
        Vector3 offset = Vector3.zero;
    
        while (shakeDuration > 0)
        {
            shakeDuration -= Time.deltaTime * decreaseAmount;
            cam.position -= offset;
            offset = Random.insideUnitSphere * shakeAmount;
            cam.position += offset;
            yield return null;
        }
        
        cam.position -= offset;
        yield return null;
    }
    
    /// <summary>
    /// Fades the skip prompt from transparent toward opaque at 0.8 per second, a full fade taking
    /// about 1.25 s. Intro sets inFlash about 1 s after starting this, so the prompt usually stops
    /// near alpha 0.8.
    /// </summary>
    IEnumerator SkipIntro()
    {
        float duration = 0;
        skip.enabled = true;
        
        while (duration <= 1f && !inFlash)
        {
            duration += Time.deltaTime * 0.8f;
            skip.color = Vector4.Lerp(new Vector4(skip.color.r, skip.color.g,
                skip.color.b, 0f), new Vector4(skip.color.r, skip.color.g, skip.color.b, 1f), duration);
            yield return null;
        }
    }
    
    
    /// <summary>
    /// Opening of the intro. After 0.5 s the camera cuts to bossIntro with an explosion and a white
    /// flash. The roar then plays, debris falls, the boss bar appears and the camera shakes for
    /// about a second. The music then starts and the close-up chain begins.
    /// </summary>
    IEnumerator Intro()
    {
        cutscene.IsTrue = true;
        bossIn = true;
        yield return new WaitForSeconds(0.5f);
        playerCam = false;
        cam.localPosition = bossIntro;
        StartCoroutine(SkipIntro());

        float duration = 0;
        Explosion.Play(); 
        whiteFlash.enabled = true; 
        // Cue the roar 0.2 s into its clip and hold it paused until the flash ends.
        roar.time = .2f;
        roar.Play();
        roar.Pause();
        
        while (duration <= 1f && !inFlash)
        {
            duration += Time.deltaTime * 1f;
            // Each step lerps from the current colour with a growing t, so the fade speeds up as
            // it goes instead of being linear.
            whiteFlash.color =
                Vector4.Lerp(whiteFlash.color,new Vector4(whiteFlash.color.r, 
                    whiteFlash.color.g, whiteFlash.color.b, 0f), duration);
            yield return null;
        }
        // Marks the flash as done even when the loop ended on its own timer, which also ends the
        // SkipIntro fade.
        inFlash = true;
        duration = 0;
        
        yield return new WaitUntil((()=> inFlash));
        roar.UnPause();
        
        SpawnLargeDebris(); //4 large 5 small
        SpawnLargeDebris();
        SpawnLargeDebris();
        SpawnLargeDebris();
        SpawnSmallDebris();
        SpawnSmallDebris();
        SpawnSmallDebris();
        SpawnSmallDebris();
        SpawnSmallDebris();
        
        bossBar.SetActive(true);
        
        while (duration <= 1f && !inShake)
        {
            duration += Time.deltaTime * 1f;
            // For about one second, jitter the camera within 0.7 units of bossIntro, then snap
            // back to it exactly.
            cam.localPosition = bossIntro + Random.insideUnitSphere * 0.7f;
            yield return null;
        }
        cam.localPosition = bossIntro;
        inShake = true;
        duration = 0;
        
        yield return new WaitUntil((()=> inShake));
        
        // bgm makes sure this path unpauses the music at most once.
        if (!bgm)
        {
            bgm = true;
            ActionMusic.UnPause();
        }

        StartCoroutine(Flash2(Lamp));
    }
   
    /// <summary>
    /// One close-up shot: a shutter sound, a jump to the given local position at orthographic size
    /// 1, then a one-second flash fade before handing on to the next shot.
    /// </summary>
    IEnumerator Flash2(Vector3 position)
    {
        float duration = 0;
        
        cameraSound.Play();
        transform.localPosition = position;
        gameObject.GetComponent<Camera>().orthographicSize = 1f;
        
        while (duration <= 1f)
        {
            duration += Time.deltaTime * 1f;
            // The lerp runs between fixed opaque and transparent endpoints, so alpha falls
            // linearly from 1 to 0 over one second.
            whiteFlash.color =
                Vector4.Lerp(new Vector4(whiteFlash.color.r, 
                    whiteFlash.color.g, whiteFlash.color.b, 1f),
                    new Vector4(whiteFlash.color.r, whiteFlash.color.g, 
                        whiteFlash.color.b, 0f), duration);
            yield return null;
        }
        StartCoroutine(Flash3(Fin));
    }
    
    
    /// <summary>
    /// Same shot pattern as Flash2, handing on to the Teeth position.
    /// </summary>
    IEnumerator Flash3(Vector3 position)
    {
        float duration = 0;
        
        cameraSound.Play();
        transform.localPosition = position;
        gameObject.GetComponent<Camera>().orthographicSize = 1f;
        
        while (duration <= 1f)
        {
            duration += Time.deltaTime * 1f;
            whiteFlash.color =
                Vector4.Lerp(new Vector4(whiteFlash.color.r, 
                        whiteFlash.color.g, whiteFlash.color.b, 1f),
                    new Vector4(whiteFlash.color.r, whiteFlash.color.g, 
                        whiteFlash.color.b, 0f), duration);
            yield return null;
        }
        StartCoroutine(Flash4(Teeth));
    }
    
    /// <summary>
    /// Same shot pattern, handing on to the Eye position.
    /// </summary>
    IEnumerator Flash4(Vector3 position)
    {
        float duration = 0;
        
        cameraSound.Play();
        transform.localPosition = position;
        gameObject.GetComponent<Camera>().orthographicSize = 1f;
        
        while (duration <= 1f)
        {
            duration += Time.deltaTime * 1f;
            whiteFlash.color =
                Vector4.Lerp(new Vector4(whiteFlash.color.r, 
                        whiteFlash.color.g, whiteFlash.color.b, 1f),
                    new Vector4(whiteFlash.color.r, whiteFlash.color.g, 
                        whiteFlash.color.b, 0f), duration);
            yield return null;
        }
        StartCoroutine(Flash5(Eye));
    }
   
    /// <summary>
    /// The last close-up. After its flash it moves on to the black centre panel.
    /// </summary>
    IEnumerator Flash5(Vector3 position)
    {
        float duration = 0;
        
        cameraSound.Play();
        transform.localPosition = position;
        gameObject.GetComponent<Camera>().orthographicSize = 1f;
        
        while (duration <= 1f)
        {
            duration += Time.deltaTime * 1f;
            whiteFlash.color =
                Vector4.Lerp(new Vector4(whiteFlash.color.r, 
                        whiteFlash.color.g, whiteFlash.color.b, 1f),
                    new Vector4(whiteFlash.color.r, whiteFlash.color.g, 
                        whiteFlash.color.b, 0f), duration);
            yield return null;
        }

        bb.SeriousMode();
        StartCoroutine(CenterBlack());
    }
    
    /// <summary>
    /// Waits 1.5 s, then slides the centerBlack panel from where it is to its parent's origin over
    /// about one second.
    /// </summary>
    IEnumerator CenterBlack()
    {
        yield return new WaitForSeconds(1.5f);
        
        float duration = 0;
        Vector2 originalPos = centerBlack.transform.localPosition;
        
        while (duration <= 1f)
        {
            duration += Time.deltaTime * 1f;
            centerBlack.transform.localPosition =
                Vector2.Lerp(originalPos, Vector2.zero, duration);
            yield return null;
        }
        StartCoroutine(Flash6());
    }
    
    /// <summary>
    /// A flash without moving the camera. The camera stays on the last close-up.
    /// </summary>
    IEnumerator Flash6()
    {
        float duration = 0;
        
        cameraSound.Play();
        while (duration <= 1f)
        {
            duration += Time.deltaTime * 1f;
            whiteFlash.color =
                Vector4.Lerp(new Vector4(whiteFlash.color.r, 
                        whiteFlash.color.g, whiteFlash.color.b, 1f),
                    new Vector4(whiteFlash.color.r, whiteFlash.color.g, 
                        whiteFlash.color.b, 0f), duration);
            yield return null;
        }
        
        StartCoroutine(CenterIntro());
    }
    
    /// <summary>
    /// Setting btwCam here hands framing over to CameraFocus. At rate 5 the slide takes about 0.2
    /// s: bossInPic moves 1100 units right and bossCard slides to the centre. The result is held
    /// for 2 s before EndIntro.
    /// </summary>
    IEnumerator CenterIntro()
    {
        float duration = 0;
        roar.time = .2f;
        roar.Play();
        btwCam = true;

        Vector2 originalPos = bossInPic.localPosition;
        Vector2 originalPos2 = bossCard.localPosition;
        
        while (duration <= 1f)
        {
            duration += Time.deltaTime * 5f;
            bossInPic.localPosition =
                Vector2.Lerp(originalPos, originalPos + new Vector2(1100f,0), duration);
            bossCard.localPosition =
                Vector2.Lerp(originalPos2, Vector2.zero, duration);
            yield return null;
        }

        yield return new WaitForSeconds(2f);
        EndIntro();
        yield return null;
    }

    /// <summary>
    /// Reached both at the end of CenterIntro and from the skip key. It hides the intro UI, sets
    /// the size back to 10 and lets the boss text show. It also clears bossIn so E does nothing
    /// afterwards and resets the skip prompt to transparent.
    /// </summary>
    public void EndIntro()
    {
        bossInPic.gameObject.SetActive(false);
        bossCard.gameObject.SetActive(false);
        centerBlack.gameObject.SetActive(false);
        bb.UnSeriousMode();
        gameObject.GetComponent<Camera>().orthographicSize = 10f;
        // Stops every coroutine on this component, including the intro chain that called it and
        // any running shake.
        StopAllCoroutines();
        be.bossInText = true;
        bossIn = false;
        skip.enabled = false;
        bossBar.SetActive(true);
        cutscene.IsTrue = false;
        skip.color = new Vector4(skip.color.r, skip.color.g,
            skip.color.b, 0f);
    }

    public void ChargeSeq()
    {
        // Shake length 0.7 consumed at rate 0.7, so the shake lasts about one second with offsets
        // up to 0.1 units.
        StartCoroutine(ChargeShake(0.7f, 0.1f, 0.7f));
    }

    public void WeakFB()
    {
        StartCoroutine(WeakStructure());
    }

    /// <summary>
    /// Runs every 2 s until stopped. It shakes on ticks 0, 3, 6 and so on, and drops debris on
    /// every tick.
    /// </summary>
    IEnumerator WeakStructure()
    {
        int counter = 0;
        while (true)
        {
            if (counter % 3 == 0)
            {
                StartCoroutine(Shake(0.4f, 0.2f, 1f));
            }
            
            // A size above 12 means a wider view, so more debris is spawned to fill it.
            if (Camera.main.orthographicSize > 12f)
            {
                SpawnLargeDebris();
                SpawnLargeDebris();
                SpawnSmallDebris();
                SpawnSmallDebris();
                SpawnSmallDebris();
            }
            else
            {
                SpawnLargeDebris();
                SpawnSmallDebris();
                SpawnSmallDebris();
            }

            counter++;
            yield return new WaitForSeconds(2f);
        }
    }
    
    /// <summary>
    /// Uses the same add-and-remove offset technique as Shake, and opens with a roar and a debris
    /// burst whose size depends on the zoom.
    /// </summary>
    IEnumerator ChargeShake(float shakeDuration, float shakeAmount, float decreaseAmount)
    {
        Vector3 offset = Vector3.zero;
        
        roar.time = .2f;
        roar.Play();
        if (Camera.main.orthographicSize > 12f)
        {
            SpawnLargeDebris();
            SpawnLargeDebris();
            SpawnLargeDebris();
            SpawnLargeDebris();
            SpawnSmallDebris();
            SpawnSmallDebris();
            SpawnSmallDebris();
            SpawnSmallDebris();
            SpawnSmallDebris();
        }
        else
        {
            SpawnLargeDebris(); //2 large 5 small
            SpawnLargeDebris();
            SpawnSmallDebris();
            SpawnSmallDebris();
            SpawnSmallDebris();
            SpawnSmallDebris();
            SpawnSmallDebris();
        }
        
        while (shakeDuration > 0)
        {
            shakeDuration -= Time.deltaTime * decreaseAmount;
            cam.position -= offset;
            offset = Random.insideUnitSphere * shakeAmount;
            cam.position += offset;
            yield return null;
        }
        cam.position -= offset;
        yield return null;
    }

    IEnumerator TheEndSeq()
    {
        playerCam = false;
        float duration = 0;
        blackFade.enabled = true;

        while (duration <= 1f)
        {
            // At rate 0.4 this lasts about 2.5 s. The camera jitters within 0.7 units of the boss
            // while blackFade goes from transparent to opaque.
            duration += Time.deltaTime * 0.4f;
            cam.localPosition = new Vector3(boss.transform.position.x,
                                    boss.transform.position.y, cam.position.z) + 
                                Random.insideUnitSphere * 0.7f;
            blackFade.color = Vector4.Lerp(new Vector4(blackFade.color.r, blackFade.color.g,
                blackFade.color.b, 0f), new Vector4(blackFade.color.r, blackFade.color.g, blackFade.color.b, 1f), duration);
            yield return null;
        }
        cam.localPosition = boss.transform.position;
        // Hold the black screen for one second, then load the next scene.
        yield return new WaitForSeconds(1f);
        NextScene("Loading4a");
    }
    
    void NextScene(string levelName)
    {
        SceneManager.LoadScene(levelName);
    }
    
    public void TheEnd()
    {
        StartCoroutine(TheEndSeq());
    }
    
    public void BossIntro()
    {
        StartCoroutine(Intro());
    }

    public void OffPlayer()
    {
        playerCam = false;
    }

    /// <summary>
    /// Polled every frame by CameraFocus.
    /// </summary>
    public bool WallCam()
    {
        return btwCam;
    }

    public void WallSound()
    {
        wallBang.Play();
    }

    public void OffBGM()
    {
        ActionMusic.Pause();
    }
}
