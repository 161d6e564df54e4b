/*
 * Runs one level of a catapult game as a state machine driven from Update. Start gathers the
 * tagged catapult, structures, projectiles and targets, StartGame arms the first projectile, and
 * Playing watches each shot until the scene settles before deciding on a win, a loss or a camera
 * reset. Between shots, PutNewBallInCatapult advances currentBallIndex after a delay, and
 * FixedUpdate slides the next projectile onto the catapult anchor and re-enables its scripts
 * before the catapult waits for a pull again. Other objects reach it through the static instance
 * to add score, report dead birds, read the current bird and switch scenes, and every scene switch
 * saves the inventory first.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Update acts on START_GAME, PLAYING, WIN and LOST, and does nothing in MAIN_MENU.
/// </summary>
public enum GameState
{
START_GAME,
PLAYING,
WIN,
LOST,
MAIN_MENU
}

/// <summary>
/// Playing reacts to PULLING and LAUNCHED, PutNewBallInCatapult sets OFF, and AnimeBallToCatapult
/// returns to WAIT_PULL once the next projectile is loaded.
/// </summary>
public enum CatapultState
{
OFF,
WAIT_PULL,
PULLING,
IN_LAUNCH,
LAUNCHED,
}

/// <summary>
/// Declaration order matters: Playing treats every value from KILL onward (KILL, DIE,
/// BACK_TO_CATAPULT) as the end of a shot through a &gt;= comparison.
/// </summary>
public enum ProjectileState
{
IDLE,
FLYING,
IN_CONTACT,
COLLIDED,
KILL, 
DIE,
BACK_TO_CATAPULT
}

/// <summary>
/// WAIT_IN_CATAPULT is an alias of IDLE (both 0), and InventoryShowPanelUseItem compares with &lt;=
/// IN_CATAPULT, so both count as not yet launched.
/// </summary>
public enum CurrentProjectileState
{
IDLE,
WAIT_IN_CATAPULT = IDLE,
IN_CATAPULT,
FLYING,
COLLIDED,
DIE
}

/// <summary>
/// The negative execution order makes this script's Awake, Start and Update run before scripts on
/// the default order, so the camera scripts are enabled and the level state is set before other
/// scripts read it.
/// </summary>
[DefaultExecutionOrder(-100)]
public class GameManager : MonoBehaviour
{

    /// <summary>
    /// The instance getter fills and caches this; it stays null if the scene holds no GameManager.
    /// </summary>
    private static GameManager _instance;

    public InventoryNew    inventory;

    /// <summary>
    /// Anchor transform, found by tag in Start, that each new projectile is slid onto.
    /// </summary>
    private Transform ballCatapultPosition;

    /// <summary>
    /// Raised only through IncreaseDeadBirds and compared with Projectiles.Count to detect a loss.
    /// </summary>
    private int deadBirds = 0;
	private List<GameObject> Structures;
	/// <summary>
	/// Sorted by BirdStateManager.StartIndex in Start, so currentBallIndex follows that launch
	/// order.
	/// </summary>
	private List<GameObject> Projectiles;
    /// <summary>
    /// Destroyed targets read as null through Unity's overloaded equality, which
    /// AllTargetsDestroyed relies on.
    /// </summary>
    private List<GameObject> Targets;

    private CatapultManager catapultManager;
 	/// <summary>
 	/// Index into Projectiles of the bird that is on the catapult or heading to it; it only grows,
 	/// and it stops at the last bird.
 	/// </summary>
 	private int currentBallIndex = 0;  

    private CamAnimPosition _CameraAnimPos;
    private CameraFollow    _CameraFollow;


    private bool animCam;
    /// <summary>
    /// animBallLerp drives AnimeBallToCatapult in FixedUpdate; animBall lets Playing start
    /// PutNewBallInCatapult only once per launch.
    /// </summary>
    private bool animBallLerp;
    private bool animBall = true;
    /// <summary>
    /// Seconds for the lerp factor to climb from 0 to 1 while a projectile moves to the catapult.
    /// </summary>
    private float lerpTime = 3f;
    private float currentLerpTime;
    /// <summary>
    /// Seconds since the catapult last left LAUNCHED; past 15 it forces the end-of-shot check even
    /// if objects are still moving.
    /// </summary>
    private float timerAfterLaunched = 0f;

    private ScoreManager     scoreManager;
    private PlayerPrefsManager playerPrefsManager;

    /// <summary>
    /// Rigidbody2D whose physics simulation TimerOn and TimerOff switch on and off.
    /// </summary>
    public  Rigidbody2D    timerDaJogada;

    public GameState gameState  {get; set;}
    public CatapultState    catapultState { get; set; }
    public ProjectileState      projectileState { get; set; }

    /// <summary>
    /// Finds the scene's GameManager on first access and caches it.
    /// </summary>
    public static GameManager instance
    {   get
        {
            if (_instance == null)
            {
            _instance = FindObjectOfType(typeof(GameManager)) as GameManager;
            }
            return _instance;
        }
    }
    
    void Awake()
    {
        // Camera.main must carry CameraFollow, CameraZoomMove and CamAnimPosition, because each is
        // switched on here.
        EnableCameraScripts();    
        scoreManager = this.GetComponent<ScoreManager>();
    }

    void Start()
    {
        TimerOff();

        // Start expects objects tagged BallCatapPos and Catapult, and a main camera with
        // CamAnimPosition and CameraFollow.
        GameObject posCatapult = GameObject.FindGameObjectWithTag("BallCatapPos");
        ballCatapultPosition = posCatapult.transform;

        playerPrefsManager = PlayerPrefsManager.Instance;

		_CameraAnimPos  = Camera.main.GetComponent<CamAnimPosition>();
        _CameraFollow = Camera.main.GetComponent<CameraFollow>();

        GameObject catapult = GameObject.FindGameObjectWithTag("Catapult");
		catapultManager  = catapult.GetComponent<CatapultManager>();

		Structures  = new List<GameObject>(GameObject.FindGameObjectsWithTag("Structure"));
		Projectiles = new List<GameObject>(GameObject.FindGameObjectsWithTag("Projectile"));
        Targets     = new List<GameObject>(GameObject.FindGameObjectsWithTag("Target"));

        // Sorting must happen before currentBallIndex is handed to the catapult, because the index
        // refers to the sorted order.
        SortBallsInList();

		catapultManager.CurrentBallIndex = currentBallIndex;

        gameState = GameState.START_GAME;
    }

  
    void EnableCameraScripts()
    {
        Camera.main.GetComponent<CameraFollow>().enabled = true;
        Camera.main.GetComponent<CameraZoomMove>().enabled = true;
        Camera.main.GetComponent<CamAnimPosition>().enabled = true;
    }


    void SortBallsInList()
    {
        Projectiles = Projectiles.OrderBy(x => x.GetComponent<BirdStateManager>().StartIndex).ToList();
    }

    void Update()
    {
        // WIN and LOST wait three seconds before showing the result. The IsInvoking guard stops
        // the repeated frames from scheduling the call more than once, and the called method then
        // moves to MAIN_MENU, where Update stops acting.
        switch (gameState)
        {
            case GameState.START_GAME:    StartGame(); break;
            case GameState.PLAYING:       Playing();     break;
            case GameState.WIN:     if (!IsInvoking("GameWin")) Invoke("GameWin",3.0f);    break;
            case GameState.LOST:    if (!IsInvoking("GameLost")) Invoke("GameLost",3.0f);   break;
            default:break;
        }          
    }

    void GameWin()
    {
        // Hands the final score to ScoreManager as the level record before the win text is shown.
        scoreManager.RecordLevelScore = scoreManager.CurrentScore;    
        GetComponent<UIManager>().SetUITextWin();
        gameState = GameState.MAIN_MENU;
    }

    void GameLost()
    {
        GetComponent<UIManager>().SetUITextLost();
        gameState = GameState.MAIN_MENU;
    }

    void FixedUpdate()
    {
        // While animBallLerp is set, the next projectile is moved on the physics step.
        if(animBallLerp)
        {
            AnimeBallToCatapult();
        }
    }

    /// <summary>
    /// Runs only once, because it sets gameState to PLAYING. The score resets, the camera returns
    /// to its start view after 1.5 s, every ball's control, damage and trail scripts are turned
    /// off, and then only the first ball's scripts are turned back on.
    /// </summary>
    void StartGame()
    {
        scoreManager.CurrentScore = 0;
        catapultState = CatapultState.OFF;

        StartCoroutine(AnimeCameraStartPosition());

        DisabeBallScripts();
        EnablecurrentBallScript();

        catapultState = CatapultState.WAIT_PULL;
        gameState = GameState.PLAYING;

        // Marks the first bird as loaded, so IsLastBird callers and the inventory panel see it as
        // not yet launched.
        BirdStateManager currentBird = Projectiles[currentBallIndex].GetComponent<BirdStateManager>();
        currentBird.currentProjectileState = CurrentProjectileState.IN_CATAPULT;
    }

    void Playing()
    {
        // Counts up every frame. The LAUNCHED branch below zeroes it, so the 15-second limit only
        // starts running after PutNewBallInCatapult moves the catapult off LAUNCHED.
        timerAfterLaunched += Time.deltaTime;

    	// While the catapult is being pulled, camera following is switched off and the current
    	// ball's MyOnMouseDown is called every frame.
    	if (catapultState == CatapultState.PULLING)    
    	{    
    		GameObject ball     = Projectiles[currentBallIndex];
            BallControll ballControll = ball.GetComponent<BallControll>();

            _CameraFollow.IsFollow = false;
            _CameraFollow.SetBall = ball.transform;
	        ballControll.MyOnMouseDown();
    	}
    	else if (catapultState == CatapultState.LAUNCHED)
    	{ 
            timerAfterLaunched = 0;

            // animBall stays false until PutNewBallInCatapult finishes, so only one reload
            // coroutine starts per launch even though this branch runs every frame.
            if (animBall)
            {
                animBall = false;
                StartCoroutine(PutNewBallInCatapult());
            }          

            // Records that a shot happened, so the camera returns to its start view once after the
            // shot settles.
            animCam = true;
    	}


        if(projectileState >= ProjectileState.KILL)
        {
            // The end of a shot is judged once nothing moves faster than the idle threshold or 15
            // seconds pass. Win is checked before loss, so clearing the last target with the last
            // bird counts as a win.
            if (StructstProjectsTargetsIsIdle() || timerAfterLaunched > 15)
            {
                timerAfterLaunched = 0;

                if (AllTargetsDestroyed())
                    gameState = GameState.WIN;

                else if (deadBirds == Projectiles.Count)
                    gameState = GameState.LOST;

                else if (animCam)
                {
                    animCam = false;
                    StartCoroutine(AnimeCameraStartPosition());
                }
            }
        }
    }

    /// <summary>
    /// Waits 1.5 s, then tells CamAnimPosition to move back to its start view.
    /// </summary>
    IEnumerator AnimeCameraStartPosition()
    {
        yield return new WaitForSeconds(1.5f);
        _CameraAnimPos.AnimToStart = true;
    }

    /// <summary>
    /// After 1.5 s the catapult goes OFF. If a bird remains (for example index 1 of 3 moves to 2),
    /// the index advances and the slide starts. On the last bird nothing else changes, so animBall
    /// stays false and no further reload starts.
    /// </summary>
    IEnumerator PutNewBallInCatapult()
    {
        yield return new WaitForSeconds(1.5f);
        catapultState = CatapultState.OFF;

        if (currentBallIndex < Projectiles.Count - 1)
        {
            currentBallIndex += 1;
            animBallLerp = true;
            animBall = true;
        } 
    }

    /// <summary>
    /// Called from FixedUpdate, where Time.deltaTime gives the fixed step. perc climbs to 1 over
    /// lerpTime (3 s) and is applied to the ball's current position, so each step covers that
    /// fraction of the remaining gap: at 1.5 s it covers half the gap, and at 3 s the ball lands on
    /// the anchor.
    /// </summary>
    void AnimeBallToCatapult()
    {
        currentLerpTime += Time.deltaTime;

        if ( currentLerpTime > lerpTime )
        {
            currentLerpTime = lerpTime;
        }

        float  perc = currentLerpTime /lerpTime;
        Vector3 posBall = Projectiles[currentBallIndex].transform.position;
        posBall = Vector3.Lerp(posBall,ballCatapultPosition.position,perc);
        Projectiles[currentBallIndex].transform.position = posBall;

        float dist =  Vector3.Distance(posBall,ballCatapultPosition.position);

        // Within 0.2 units the ball counts as loaded: the timer resets for the next ball, its
        // scripts come back on, the catapult gets the new index and waits for a pull.
        if(dist < 0.2f)
        {
            animBallLerp = false;
            currentLerpTime = 0;
            
            EnablecurrentBallScript();

            catapultManager.CurrentBallIndex = currentBallIndex;
            catapultState = CatapultState.WAIT_PULL;

            BirdStateManager currentBird = Projectiles[currentBallIndex].GetComponent<BirdStateManager>();
            currentBird.currentProjectileState = CurrentProjectileState.IN_CATAPULT;
        }
    }

    /// <summary>
    /// Turns on every MonoBehaviour on the current ball, not only the three that DisabeBallScripts
    /// turns off.
    /// </summary>
    void EnablecurrentBallScript()
    {
        GameObject ball = Projectiles[currentBallIndex];     
        MonoBehaviour[] scripts = ball.GetComponents<MonoBehaviour>(); 
        foreach (MonoBehaviour script in scripts)
        {
                script.enabled = true;
        }
    }

    /// <summary>
    /// Each projectile must have BallControll, BallDamage and BallTrailPoints components.
    /// </summary>
    void DisabeBallScripts()
    {
        foreach (GameObject ball in Projectiles)
       {
            ball.GetComponent<BallControll>().enabled = false;
            ball.GetComponent<BallDamage>().enabled = false;
            ball.GetComponent<BallTrailPoints>().enabled = false;
        }
    }

    bool AllTargetsDestroyed()
    {
        // True when every target has been destroyed, and also when the level has no targets, since
        // All on an empty list is true.
        return Targets.All(x => x == null);
    }

    public bool AllBirdsDie()
    {
		if (deadBirds == Projectiles.Count)
			return true;
		else
			return false;
    }


    /// <summary>
    /// True when the bird in play is the last living one; for example, 3 birds with 2 dead gives 3
    /// &gt;= 3.
    /// </summary>
    public bool IsLastBird()
    {
        if (deadBirds + 1 >= Projectiles.Count)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Scans structures, projectiles and targets and skips destroyed ones. Any Rigidbody2D with a
    /// squared speed over 0.007 (a speed of about 0.084 units/s) means the scene is still moving.
    /// Every listed object needs a Rigidbody2D, and empty lists give true.
    /// </summary>
    bool StructstProjectsTargetsIsIdle()
    {
        bool idle = true;

        foreach (var obj in Structures.Union(Projectiles).Union(Targets))
        {
            if( obj != null)
            {
                if(obj.GetComponent<Rigidbody2D>().velocity.sqrMagnitude > 0.007f)
                    {
                        idle = false;
                        break;
                    }
            }

          
        }

        return idle;
    }

    /*************PUBLIC FUNCTION**************/
	public void IncreaseDeadBirds()
	{
		deadBirds += 1;
	}

    public int GetCurrentScore()
    {
        return scoreManager.CurrentScore;
    }

    public int GetStructureCurrentScore()
    {
        return scoreManager.StructureScore;
    }

    /// <summary>
    /// Adds the given score to the current total rather than replacing it.
    /// </summary>
    public void SetCurrentScore(int score)
    {
        scoreManager.CurrentScore += score;
    }  

    /// <summary>
    /// Adds to the current total and, for structure hits, also to the structure subtotal.
    /// </summary>
    public void SetCurrentScore(int score,bool isStructure)
    {
        if(isStructure)
        {   
            scoreManager.StructureScore += score;
        }

        scoreManager.CurrentScore += score;
    }    

    
    public int GetRecordLevelScore()
    {
        return scoreManager.RecordLevelScore;
    }

    public bool GetIsRecordVerify()
    {
        return scoreManager.IsRecord;
    }


    public void HomeScene()
    {
        InventorySave();
        SceneManager.LoadScene("Title");
    }

    public void Restart()
    {
        InventorySave();
        SceneManager.LoadScene("Play");

    }

    public void SceneLevels()
    {
        InventorySave();
        SceneManager.LoadScene("Levels");
    }

    public void SceneWorlds()
    {
        InventorySave();
        SceneManager.LoadScene("Worlds");
    }

    /// <summary>
    /// Moves to the next level id only if it does not pass LevelsMax, so nothing happens at the
    /// last level; Restart then reloads the Play scene.
    /// </summary>
    public void NextLevel()
    {
        int nextLevel = playerPrefsManager.LevelId;
        nextLevel += 1;

        if(nextLevel <=  playerPrefsManager.LevelsMax)
        {  
            playerPrefsManager.SetLevelID(nextLevel);
            InventorySave();
            Restart();
        }
    }  

    /**************	TIMER FUNCTION		*********************/
    public void TimerOn()
    {
        // Puts the timer body back at its parent's origin before turning its physics back on.
        timerDaJogada.transform.localPosition = Vector3.zero;
        timerDaJogada.simulated = true;
    }

    public void TimerOff()
    {
        // Start calls this whether or not timerDaJogada was assigned, hence the null check.
        if(timerDaJogada)
        {
            timerDaJogada.simulated = false;
        }
    }


    /******************  GET DATA IN BIRD   *******************/

    public CurrentProjectileState GetCurrentprojectileState()
    {
        return  Projectiles[currentBallIndex].GetComponent<BirdStateManager>().currentProjectileState;
    }

    /// <summary>
    /// An index above the range is clamped to the last bird.
    /// </summary>
    public CurrentProjectileState GetCurrentprojectileState(int index)
    {
        if(index > Projectiles.Count -1)
        {
             return Projectiles[Projectiles.Count-1].GetComponent<BirdStateManager>().currentProjectileState;
        }
        else
        {
            return Projectiles[index].GetComponent<BirdStateManager>().currentProjectileState;
        }
    }

    public Transform CurrentBirdTransform()
    {
        return Projectiles[currentBallIndex].transform;
    }

    public Transform GetBirdTransform(int index)
    {
        return Projectiles[index].transform;
    }

    public int CurrentBirdIndex()
    {
        return currentBallIndex;
    }

    public int BirdsCount()
    {
        return Projectiles.Count;
    }

    public int TargetsCount()
    {
        return Targets.Count;
    }


    public bool VerifyIsCurrentBird(int index)
    {
        bool answer;
        if (index == currentBallIndex)
            answer = true;
        else
            answer = false;

        return answer;
    }

    /*****************  GET DATA SCORE MANAGER   *****************/
    public int TotalScoreOfLevel()
    {
        return GetComponent<LevelTotalScore>().AvailableScore;
    }


    /*************   INVETORY ON LEVELS *****************/
    public void InventoryAddItem(int itemId,int qtd)
    {
        inventory.AddItem(itemId,qtd);

    }

    /// <summary>
    /// On the last living bird, the item panel opens only while that bird is idle or in the
    /// catapult; for earlier birds it always opens.
    /// </summary>
    public void InventoryShowPanelUseItem(int itemId)
    {

        if (IsLastBird())
        {
            if (GetCurrentprojectileState() <= CurrentProjectileState.IN_CATAPULT)
                inventory.StartPanelUseItem(itemId);
        }
        else
        {
            inventory.StartPanelUseItem(itemId);
        }
    } 

    public void InventorySave()
    {
        inventory.SaveInventory();
    }

    /// <summary>
    /// Saves after a delay of time seconds, using a coroutine.
    /// </summary>
    public void InventorySave(float time)
    {
        StartCoroutine(SaveInventory(time));
    }

    IEnumerator SaveInventory(float time)
    {
        yield return new WaitForSeconds(time);
        InventorySave();
    }
   
}
