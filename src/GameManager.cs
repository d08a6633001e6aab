/*
 * Holds the game state, switching between menu, play, pause and game over, and around those
 * switches it drives the UI panels, background particles, music and camera colour. ChangeGameState
 * runs the handler for the new state before storing it, so each handler still sees the state being
 * left. lost stores the round's time and destroyed-block count, then a coroutine moves to GameOver
 * a second later; the game-over panel reads those values when it is enabled. Restart and AdWait
 * clear tagged blocks and bonuses, spawn a fresh kite and reset the block and bonus managers.
 * Every frame the camera background drifts between two colours.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour {

    public enum GameState
    {
        MainMenu,
        Playin,
        GameOver,
        Pause
    }

    public GameObject kitePrefab;
    public GameState gameState = GameState.MainMenu;

    [Header("Panels")]

    public RectTransform panelGameOver;
    public RectTransform panelPause;
    public RectTransform panelHighScore;
    public Notifications noticication;

    [Header("Background Colors")]


    public Color color1;
               
    public Color color2;

    public float colorLerpTime = 20.0f;

    private bool colorSwitch = false;

    private float colorTime = 0.0f;

    /// <summary>
    /// Set in Awake, so the last GameManager to wake becomes the shared instance; other scripts
    /// read time and blockDest through it.
    /// </summary>
    public static GameManager instance = null;
    private void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start () {
        // Keeps this object alive across scene loads, such as the Launcher load in OnLauncher.
        DontDestroyOnLoad(this);
	}

    public int time
    {
        get;
        private set;
    }

    public int blockDest
    {
        get;
        private set;
    }

    public int score
    {
        get;
        private set;
    }

    // Update is called once per frame
    void Update() {
        UpdateCameraColor();
    }


    [Header("Tutorial")]
    public bool bTutorial = true;
    public GameObject Hand;
    public GameObject TutorialBlocks;

    public RectTransform Tutorial;

    public void ChangeGameState(GameState state)
    {
        // A request for the current state does nothing, so no handler runs twice in a row for the
        // same state.
        if (gameState != state)
        {
            if (state == GameState.MainMenu)
            {
                OnLauncher();
            }
            else if (state == GameState.Playin)
            {
                OnPlaying();
            }
            else if (state == GameState.GameOver)
            {
                OnGameOver();
            }
            else if (state == GameState.Pause)
            {
                OnPause();
            }

            // Assigned after the handler because OnPlaying reads gameState to tell a resume from a
            // fresh start.
            gameState = state;
        }
    }

    void OnLauncher()
    {
        Debug.Log("Scene::Launcher");
        SceneManager.LoadScene("Launcher");
    }

    void OnPlaying()
    {
        Debug.Log("Scene::Playing");
        if (gameState == GameState.GameOver || gameState == GameState.Pause)
        {           
            // Only a visible game-over panel is faded out, with its high score badge hidden and
            // the music restarted; a resume from Pause skips this block.
            if (panelGameOver.gameObject.activeInHierarchy)
            {
                StartCoroutine(FadeOut(panelGameOver.gameObject, 0.2f));
                panelGameOver.GetComponent<GameOverPanel>().highscoreObject.SetActive(false);
                GameObject.Find("FonSound").GetComponent<FonMusic>().GameStart();
            }
            panelPause.gameObject.SetActive(false);
            panelPause.gameObject.GetComponent<CanvasGroup>().alpha = 1.0f;

        }
        else
        {
            
        }
        BgParticleActive(true);
    }

    void OnGameOver()
    {
        Debug.Log("Scene::GameOver");
        // The fade starts before activation: the coroutine runs on this object and sets alpha to 0
        // before its first yield, so the panel appears without a full-opacity flash. Activating it
        // runs GameOverPanel.OnEnable, which scores and saves the round.
        StartCoroutine(FadeIn(panelGameOver.gameObject, 0.2f));
        panelGameOver.gameObject.SetActive(true);
        BgParticleActive(false);
        // GameObject.Find only sees active objects, so the FonSound object must be active in the
        // scene.
        GameObject.Find("FonSound").GetComponent<FonMusic>().GameOver();
    }

    void OnPause()
    {
        Debug.Log("Scene::Pause");
        StartCoroutine(FadeIn(panelPause.gameObject, 0.3f));
        panelPause.gameObject.SetActive(true);
        BgParticleActive(false);
    }


    public void lost(int _time, int _blockDest)
    {
        // The coroutine first waits one second, so time and blockDest below are stored before the
        // state change that displays them.
        StartCoroutine(OnPlayerLost());
        time = _time;
        blockDest = _blockDest;
    }
    IEnumerator OnPlayerLost()
    {
        yield return new WaitForSeconds(1.0f);
        ChangeGameState(GameState.GameOver);
    }

    void BgParticleActive(bool val)
    {
        // Looked up by name on every call; Pause freezes the particles in place instead of
        // clearing them.
        ParticleSystem ps = GameObject.Find("BackgroundParticle").GetComponent<ParticleSystem>();
        if (val == true)
        {
            ps.Play();
        }
        else
        {
            ps.Pause();
        }
    }
    public void Restart()
    {
        // Only objects tagged Block and Bonus are removed, and Destroy takes effect at frame end,
        // after the new kite has already been spawned.
        GameObject[] obstacles = GameObject.FindGameObjectsWithTag("Block");
        foreach (var item in obstacles)
        {
            Destroy(item);
        }
        GameObject[] bonuses = GameObject.FindGameObjectsWithTag("Bonus");
        foreach (var item in bonuses)
        {
            Destroy(item);
        }

        noticication.CloseNotify();
        GameObject kite = (GameObject)Instantiate(kitePrefab, Vector3.zero, Quaternion.identity);
        kite.transform.name = "Kite";

        // Both managers are found by GameObject name, so they must be active.
        GameObject.Find("BlockManager").GetComponent<BlockManager>().Reset();
        GameObject.Find("BonusManager").GetComponent<BonusManager>().Reset();
    }
    IEnumerator AdWait()
    {
        
        AdmobController adController = GetComponent<AdmobController>();
        // Polls once per frame until the ad reports it is no longer showing. It then rebuilds the
        // round like Restart, but places the kite one unit lower at (0, -1, 0) and does not close
        // the notification.
        while(adController.adShowing == true)
        {
            yield return new WaitForEndOfFrame();
        }
        
        GameObject[] obstacles = GameObject.FindGameObjectsWithTag("Block");
        foreach (var item in obstacles)
        {
            Destroy(item);
        }
        GameObject[] bonuses = GameObject.FindGameObjectsWithTag("Bonus");
        foreach (var item in bonuses)
        {
            Destroy(item);
        }
        GameObject kite = (GameObject)Instantiate(kitePrefab, Vector3.zero- Vector3.up, Quaternion.identity);
        kite.transform.name = "Kite";

        GameObject.Find("BlockManager").GetComponent<BlockManager>().Reset();
        GameObject.Find("BonusManager").GetComponent<BonusManager>().Reset();

        
    }
    IEnumerator FadeOut(GameObject obj, float time)
    {
        CanvasGroup cg = obj.GetComponent<CanvasGroup>();
        // Without a CanvasGroup the object stays active and unchanged.
        if (cg == null)
            yield break;
        float passedTime = 0.0f;
        float alpha = 0.0f;
        while (passedTime <= time)
        {
            // Linear fade: with time 0.2, alpha is 0.5 after 0.1 s; after the loop alpha is forced
            // to 0 and the object is deactivated.
            alpha = passedTime / time;
            cg.alpha = 1.0f - alpha;
            passedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
    }
        cg.alpha = 0.0f;
        obj.SetActive(false);
    }

    IEnumerator FadeIn(GameObject obj, float time)
    {
        CanvasGroup cg = obj.GetComponent<CanvasGroup>();
        if (cg == null)
            yield break;
        float passedTime = 0.0f;
        float alpha = 0.0f;
        while (passedTime <= time)
        {
            alpha = passedTime / time;
            // Ease-in curve: halfway through, alpha is 1 - cos(π/4), about 0.29, and it rises
            // faster near the end; after the loop alpha is forced to exactly 1.
            cg.alpha = 1.0f - Mathf.Cos(alpha * Mathf.PI * 0.5f);
            passedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        cg.alpha = 1.0f;
    }

    void UpdateCameraColor()
    {
        colorTime += Time.deltaTime;

        // The direction flips every colorLerpTime seconds. colorSwitch starts false, so the first
        // pass goes from color2 to color1; at colorTime 5 of 20 the colour is a quarter of the way
        // there. With the default 20 s, a full there-and-back cycle takes 40 s.
        if (colorTime > colorLerpTime)
        {
            colorTime = 0.0f;
            colorSwitch = !colorSwitch;
        }

        if (colorSwitch)
        {
            Camera.main.backgroundColor = Color.Lerp(color1, color2, colorTime / colorLerpTime);
    }
        else
        {
            Camera.main.backgroundColor = Color.Lerp(color2, color1, colorTime / colorLerpTime);
        }
    }

    /// <summary>
    /// Blends each channel, alpha included, linearly without clamping t, so a t outside 0 to 1
    /// extrapolates; with a.r 0.2, b.r 0.6 and t 0.5 the red channel is 0.4.
    /// </summary>
    public static Color LerpRGB(Color a, Color b, float t)
    {
        return new Color(
            a.r + (b.r - a.r) * t,
            a.g + (b.g - a.g) * t,
            a.b + (b.b - a.b) * t,
            a.a + (b.a - a.a) * t
            );
    }
}
