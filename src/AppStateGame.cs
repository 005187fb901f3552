using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Telsatix.GameLibrary;


public class AppStateGame : State<ApplicationManager>
{

    // in game prefabs
    private const string circlePrefabPath = "Circle3Match/Circle";
    private const string removeStarPrefabPath = "Circle3Match/RemoveStar";
    private const string addStarPrefabPath = "Circle3Match/AddStar";
    private const string shooterPrefabPath = "Circle3Match/Shooter";

    // モブ
    private Macarou macarou;
    private TimeBoard timeBoard;
    private UITweener thankYouTween;
    
    private bool initialized = false;
    private bool finished = false;
    private bool gameover = false;
    private bool paused = false;

    private bool timerPaused = false;
    
    private bool adding = false;


    // サークルを待つかどうか
    private bool waitForGenerating = false;
	
	private Vector3 previousMousePosition = Vector3.zero;
    private Vector2 previousTouchPosition = Vector2.zero;
	
	// 円（ゲームで唯一のシーン上の配置物）
    private Circle circle;
    private Shooter shooter;
    
    private Ball currentBall;
    
    private float currentRotation = 0;
    private Camera overlayCamera;
    // AppStateThingのインスタンス化で生成されるプレハブ配下のゲームオブジェクト
    private GameObject inGameObject;

    //
    // 【UI】
    //
    private int score;      // スコア

    //
    // 【UI】
    //
    private float elapsedTime = 0;  // ゲームの経過時間
    
    

    // 現在の円ステップ（生成する円の数を指定しているステップ数を格納）
    private int currentCircleStep = 0;  
    
    
    
    private int playCount = 0;
    private int retryCount = 0;
    private int previousPlaycount;

    private float downTime = 0f;
    private float rotateInertia = 0f;

    private class RotateInfo
    {
        public float rotate; 
        public float time;   
        public float deltaTime;   
    }

    private RotateInfo previousRotate = new RotateInfo();
    private Vector3 beginPosition = Vector3.zero;

    private bool resetInput = false;

    public AppStateGame()
    {
    }

    //
    // Event
    //
    #region GameAppear Event
    public event EventHandler<GameAppearEventArgs> GameAppear;
    #endregion

    #region DisplayTutorial Event
    public event EventHandler<DisplayTutorialEventArgs> DisplayTutorial;
    #endregion

    #region HideTutorial Event
    public event EventHandler<HideTutorialEventArgs> HideTutorial;
    #endregion

    #region DisplayReady Event
    public event EventHandler<DisplayReadyEventArgs> DisplayReady;
    #endregion

    #region DisplayGo Event
    public event EventHandler<DisplayGoEventArgs> DisplayGo;
    #endregion

    #region ItemAppearing Event
    public event EventHandler<ItemAppearingEventArgs> ItemAppearing;
    #endregion

    #region ItemAppeared Event
    public event EventHandler<ItemAppearedEventArgs> ItemAppeared;
    #endregion

    #region DropLaunch Event
    public event EventHandler<DropLaunchEventArgs> DropLaunch;
    #endregion

    #region DropHit Event
    public event EventHandler<DropHitEventArgs> DropHit;
    #endregion

    #region RemovedFromCircle Event
    public event EventHandler<RemovedFromCircleEventArgs> RemovedFromCircle;
    #endregion

    #region RemovedAllFromCircle Event
    public event EventHandler<RemovedAllFromCircleEventArgs> RemovedAllFromCircle;
    #endregion

    #region CircleGenerated Event
    public event EventHandler<CircleGeneratedEventArgs> CircleGenerated;
    #endregion

    #region CircleSnapped Event
    public event EventHandler<CircleSnappedEventArgs> CircleSnapped;
    #endregion

    #region GameRetry Event
    public event EventHandler<GameRetryEventArgs> GameRetry;
    #endregion

    #region GameStarted Event
    public event EventHandler<GameStartedEventArgs> GameStarted;
    #endregion

    #region GameCompleted Event
    public event EventHandler<GameCompletedEventArgs> GameCompleted;
    #endregion

    #region GameOver Event
    public event EventHandler<GameOverEventArgs> GameOver;
    #endregion
    
    

	void Update()
	{
        // 初始化未完了
        if (!initialized)
        {
            return;
        }
        
        if(!finished && !paused)
		{
            if(Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape))
            {
                OnPause();
                return;
            }

            // ゲーム中
            // 円操作
            Control();
            
            if (!adding)
            {
                circle.RemoveExpect(currentBall);
            }
            else
            {
                circle.RemoveExpect(null);
            }
            
            circle.UpdateBalls();
            
            // サークルのボール 0の場合
            if (circle.balls.Count <= 0 && !waitForGenerating)
            {
                // 全ての球を弾いた時にクリアとする
                OnRemovedAllFromCircle(new RemovedAllFromCircleEventArgs(currentCircleStep));
            
                currentCircleStep++;
                shooter.RemoveInvalidBalls();
            
                if (currentCircleStep < GameParams.circleSizes.Length)
                {
                    waitForGenerating = true;
                    timerPaused = true;
                    StartCoroutine(GenerateCircleAfterSeconds(1.5f, () => {
                       waitForGenerating = false;
                        timerPaused = false;
                    }));
                }
                else
                {
                    // ゲーム終了
                    gameover = false;
                    finished = true;
                
                    FinishGame();
                }
            }
            
            // 次のボールが入っていない場合
            if (currentBall == null && !circle.isAnimationPlaying)
            {
                shooter.RemoveInvalidBalls(); 
                shooter.GenerateBalls();
                currentBall = shooter.GetCurrentBall();
                
                if (currentBall != null && !currentBall.isItem)
                {
                    circle.SetGhost(currentBall.id);
                }
            }
            
            timeBoard.SetTime(this.elapsedTime);
            if (!timerPaused)
            {
                elapsedTime += Time.deltaTime;
            }
		}

        if (!finished)
        {
            if (circle.balls.Count >= Constants.gameoverCircleSize && !adding && !circle.isAnimationPlaying && (Property.release || !Property.debugFlag))
            {
                gameover = true;
                finished = true;
                    
                FinishGame();
            }
            else if (circle.balls.Count >= Constants.warningCircleSize)
            {
                circle.warning = true;
            }
            else
            {
                circle.warning = false;
            }
            
            if (currentBall != null && !adding && !currentBall.isItem)
            {
                circle.Reposition(currentRotation, currentBall.transform.position);
            }
            else
            {
                circle.Reposition(currentRotation);
            }

            if (currentBall != null && !adding && currentBall.isItem)
            {
                shooter.showArrow = true;
            }
            else
            {
                shooter.showArrow = false;   
            }
		}
	}

	void OnGUI()
	{
		#if UNITY_EDITOR
		
        	GUIStyle style = new GUIStyle ();
        style.fontSize = 20;
		
        GUILayout.Label(String.Format ("Circle:{0, 3:0} / {1, 3:0} ", circle.balls.Count, Constants.gameoverCircleSize), style);
		
		#endif
	}

    private void OnApplicationPause(bool pause)
    {
        if(pause)
        {
            SendPlayCountTracking();    
        }
    }
    
    #region 【制御】
    
    //
    // Rotate円（だけ）回転する
    //
    private float CalculateRotateDegree(Vector3 currentPosition, Vector3 previousPosition)
    {
        // キャラの近くにタッチしている時は0とする
        if (currentPosition.sqrMagnitude <= Screen.width * 2)
        {
            return 0;
        }
        
        float currentAngle = Quaternion.LookRotation(currentPosition).eulerAngles.y;
        float previousAngle = Quaternion.LookRotation(previousPosition).eulerAngles.y;
                
        float diff = Utility.CalculateDiffDegree(previousAngle, currentAngle);

        float rate = (360f / circle.balls.Count) / 25 + 0.5f;
        if (rate < Constants.circleMinRatio) rate = Constants.circleMinRatio;
        if (rate > Constants.circleMaxRatio) rate = Constants.circleMaxRatio;

        return diff * rate;
    }

    private void Control()
    {
        if (Utility.TouchDown () && Input.touchCount > 0)
        {
            previousTouchPosition = Input.touches[0].position;
        }

        Vector3 pivot = Camera.main.WorldToScreenPoint(circle.transform.position);
        
        Vector3 currentPosition = Vector3.zero;
        Vector3 previousPosition = Vector3.zero;

        if(Application.isEditor)
        {
            float x0 = Input.mousePosition.x - pivot.x;
            float y0 = Input.mousePosition.y - pivot.y;
            
            float x1 = previousMousePosition.x - pivot.x;
            float y1 = previousMousePosition.y - pivot.y;
            
            currentPosition = new Vector3(x0, 0, y0);
            previousPosition = new Vector3(x1, 0, y1);
            
            previousMousePosition = Input.mousePosition;
        }
        else if((Input.touchCount > 0))
        {
            
            Vector2 currentTouchPosition = Input.touches[0].position;
            Vector2 delta = currentTouchPosition - previousTouchPosition;
            float x0 = currentTouchPosition.x - pivot.x;
            float y0 = currentTouchPosition.y - pivot.y;
            
            float x1 = x0 - delta.x;
            float y1 = y0 - delta.y;

            currentPosition = new Vector3(x0, 0, y0);
            previousPosition = new Vector3(x1, 0, y1);

            previousTouchPosition = currentTouchPosition;
        }

        float? rotateDegree = null;
        
        if(Utility.Touching())
        {
            rotateDegree = CalculateRotateDegree(currentPosition, previousPosition);
            currentRotation += rotateDegree.Value;
        }

        if(Utility.TouchDown ())
        {
            beginPosition = currentPosition;
            rotateInertia = 0;
        }

        if(rotateDegree.HasValue && rotateDegree != 0)
        {
            previousRotate.rotate = (float)rotateDegree;
            previousRotate.time = Time.time;
            previousRotate.deltaTime = Time.deltaTime;
        }
        
        if(Utility.TouchUp () && !resetInput)
        {
            float dist = (beginPosition - currentPosition).magnitude;

            float deltaTime = Time.deltaTime;
            if(!rotateDegree.HasValue)
                rotateDegree =CalculateRotateDegree(currentPosition, previousPosition);
            if(rotateDegree == 0 && rotateDegree.HasValue && Time.time - previousRotate.time < 0.1f)
            {
                rotateDegree = previousRotate.rotate;
                deltaTime = previousRotate.deltaTime;
                
            }
            
            rotateInertia = (float)rotateDegree * 0.7f / deltaTime * Time.fixedDeltaTime;
            rotateInertia = Mathf.Clamp(rotateInertia, -25, 25);

            if (Mathf.Abs(rotateInertia) < 3f)  rotateInertia = 0;

          if(downTime + 0.25f >= Time.time && dist <= Screen.height/16 && Mathf.Abs(rotateInertia) <= 0.1f)
          {
              rotateInertia = 0;
              HardDrop();
          }
        }

        if(resetInput)
        {
            resetInput = false;
        }
        
        
        if(Utility.TouchDown ())
        {
            downTime = Time.time;
        }
    }

    void FixedUpdate()
    {
        if(Mathf.Abs(rotateInertia) > 0)
        {
            if(Mathf.Abs(rotateInertia) < 0.50f)
            {
                rotateInertia = 0;
            }else
            {
                rotateInertia *= 0.935f;
            currentRotation += rotateInertia;    
            }
        }
    }
    
    //
    // 【制御】
    //
    private void HardDrop()
    {
        if (currentBall != null && !adding)
		{
            // ボールがアイテムでない場合
            if(!currentBall.isItem)
            {
                shooter.Shoot ();
                circle.SetCenterBall(currentBall);
                circle.AddBall (currentBall.transform.position, currentBall, false);
                circle.Reposition(currentRotation);
                
                StartCoroutine("BallAddingWatcher");
            }
            else
            {
                shooter.Shoot();
                circle.SetCenterBall(currentBall);
                circle.Reposition(currentRotation);
               
                StartCoroutine("ItemBallWatcher");	
            }
            
            OnDropLaunch(new DropLaunchEventArgs(currentBall.isItem));
		}
    }
    
    //
    // 【制御】
    //
    IEnumerator BallAddingWatcher()
    {
        adding = true;
        while (currentBall.adding)
        {
            yield return null;
        }
        
        SsSprite addStar = UnityUtility.InstantiateAsset<SsSprite>(addStarPrefabPath);
        addStar.transform.parent = currentBall.transform;
        addStar.PlayCount = 1;
        addStar.Play();
        
        OnDropHit(new DropHitEventArgs(currentBall));
        currentBall = null;
        adding = false;
        // ボールがリセット（消去）
        circle.EraseBalls(0, false);


    }

    //
    // 【制御】
    //
    IEnumerator ItemBallWatcher()
    {
        adding = true;
        
        float time = 0.0f;
        
        Ball hitBall = circle.WillHitBall(currentBall.transform.position);
        
        Vector3 originalPosition = currentBall.transform.position;
        Vector3 targetPosition = new Vector3(originalPosition.x, originalPosition.y, hitBall.transform.position.z);
        
        while(time <= 1.0f)
        {
            currentBall.transform.position = Vector3.Lerp(originalPosition, targetPosition, time);
            yield return null;

            time += Time.deltaTime * 5.0f;
        }

        circle.RemoveId(hitBall.id);
        
        GameObject.Destroy(currentBall.gameObject);
        
        currentBall = null;
        
        adding = false;
        
    }
    
    
    //
    // 【サークル】
    //
    void GenerateCircle()
    {
		// 新しく生成
		int lastRandom = -1;

		int n = GameParams.circleSizes[currentCircleStep];
		int TYPE = GameParams.circleBallTypes[currentCircleStep];
        
        List<int> ballIds = new List<int>();

        int i = 0;
        
		while (i < n)
        {
			float randVal = UnityEngine.Random.Range(0f, 100f);
			int size = randVal > Constants.generateDoubleBallsPercentage ? 1 : 2;
            // 加算したのち3つ以上同じボールがくっつくなら
			
            int random = -1;

			if(i + size >= n)
            {
				if (i + size > n)
                {
					size = 1;
				}
				
                for(int j = 0; j < size; j++)
                {
                    ballIds.Add(UnityEngine.Random.Range(0, TYPE));
                }
                
                int last = ballIds.Count - 2;
                int last1 = ballIds.Count - 1;
                
                while (CanRemove(ballIds))
                {
                    ballIds[last] = UnityEngine.Random.Range(0, TYPE);                    
					ballIds[last1] = UnityEngine.Random.Range(0, TYPE);                    
                }                    
            }
            else
            {
				do{
					random  = UnityEngine.Random.Range(0, TYPE);
   				}while( random == lastRandom );
				
					for(int j = 0; j < size; j++)
                    {
                        ballIds.Add(random);
                    }
            }
			
            i += size;
            lastRandom = random;
        }

        List<Ball> balls = new List<Ball>();
        foreach(int ballId in ballIds)
        {
            Ball ball = Utility.GenerateBall(ballId);
            balls.Add(ball);
        }
        
        circle.InitCircle(balls.ToArray());
    }
    
    // 指定時間後にCircle生成
    IEnumerator GenerateCircleAfterSeconds(float seconds, Action onGenerate)
    {
        yield return new WaitForSeconds(seconds);
        
        GenerateCircle();
        
        OnCircleGenerated(new CircleGeneratedEventArgs(currentCircleStep));
        
        if(onGenerate != null)
        {
            onGenerate();
        }
    }
    
    private bool CanRemove(List<int> ballIds)
    {
        // もし新しく生成した球が初期状態で3つなら
        for(int k = 0; k < ballIds.Count; k++)
        {
            int i0 = (k == 0) ? ballIds.Count - 1 : k - 1;
            int i1 = k;
            int i2 = (k + 1) % ballIds.Count;

            int type0 = ballIds[i0];
            int type1 = ballIds[i1];
            int type2 = ballIds[i2];

            if(type0 == type1 && type1 == type2)
            {
                return true;
            }
        }
        
        return false;
    }
    
    private void OnHit(Ball ball)
    {
        if (finished) return;
		
        currentBall.Stop();
		circle.AddBall (currentBall.transform.position, currentBall, false);
		currentBall = null;
        
        // ボールがリセット（消去）
        circle.EraseBalls(0, false);
        
        OnDropHit(new DropHitEventArgs(ball));
    }
    
    // ボールがリセットされた時
    private void OnRemove (int n,
		Ball[] removedBalls,
		Vector3 center,
		Vector3[] positions,
		int chainCount,
		bool removeByItem )
    {
        float chainPointScale = 1 + Constants.chainBonusRate * (chainCount-1);
        
    	score += (int)(n * chainPointScale);

        // On Screen
        foreach(Vector3 pos in positions)
        {
            SsSprite removeStar = UnityUtility.InstantiateAsset<SsSprite>(removeStarPrefabPath);
            removeStar.transform.position = overlayCamera.ScreenToWorldPoint(pos);
        }

    	if(!removeByItem && chainCount == Constants.itemChainCount)
        {
            shooter.AddItemBall(center);
			
			OnItemAppearing(new ItemAppearingEventArgs());
        }

        if(!removeByItem)
        {
            int centerIndex = removedBalls.Length / 2;
            Ball centerBall = removedBalls[centerIndex];

            circle.SetCenterBall(centerBall);
        }
        
		OnRemovedFromCircle(new RemovedFromCircleEventArgs(removedBalls, chainCount, positions, center));
    }

    public void OnResume()
    {
        paused = false;
        if (currentBall != null)
        {
            currentBall.Resume();   
        }
    }

    
    //
    // 一時停止
    //
    private void OnPause()
    {
        if (!finished)
        {
            paused = true;
            
            if (currentBall != null)
            {
                currentBall.Pause();
            }
            
            // 復帰時にリセットをかける
            resetInput = true;
            
            App.UI.PauseMenu.Open();
        }
    }
    
    //
    // 【サークル】
    //
    private void FinishGame()
    {
        finished = true;
        
        if (gameover)
        {
            StartCoroutine(_GameOver());
        }
        else
        {
            StartCoroutine(_FinishGame());
        }
        
        // ゲームのログ
        SendRetryCountTracking();
        GainPlayCount();
    }

    private IEnumerator _GameOver()
    {
        circle.Burst();
        yield return new WaitForSeconds(1.0f);
        App.UI.CreateGameOverResult();
        App.Sound.StopBGM("PLAYING", 0f,  SoundManager.SOUND_KIND.BGM_00);
        OnGameOver(new GameOverEventArgs());
                
        yield break;
    }

    private IEnumerator _FinishGame()
    {
        float finishTime = elapsedTime > 999.9f ? 999.9f : elapsedTime;
        
     
        yield return new WaitForSeconds (1.0f);

        thankYouTween.Play(true);
        
        yield return new WaitForSeconds(2.0f);
        thankYouTween.onFinished = (tween) => 
        {
            // rank
            string rankStr = RankMaker.GetRankStringForTime(finishTime);
            
            // hight score
            float highScore = PlayerPrefs.GetFloat("HighScore", float.MaxValue);
            if(highScore > finishTime)
            {
                PlayerPrefs.SetFloat("HighScore", finishTime);
                PlayerPrefs.Save();
                App.UI.CreateResult(finishTime.ToString("0.0") + App.UI.GetCommonMessage(Message.Common_msg.UNIT), rankStr, true);
            }
            else
            {
                App.UI.CreateResult(finishTime.ToString("0.0") + App.UI.GetCommonMessage(Message.Common_msg.UNIT), rankStr, false);
            }
            
            thankYouTween.enabled = false;
            if(Native.GetMarketType() != 1)
            {
                GoReviewIfNeeded();
            }
            
            OnGameCompleted(new GameCompletedEventArgs());
        };
        thankYouTween.Play(false);
    }
    
    public void OnRetry()
    {
        StopSounds(false);
        // ゲームが始まったが完了していない、つまりリトライだった場合
        if(!finished)
        {
            GainRetryCount();
        }
        
        OnClean();
        Init();
        OnGameRetry(new GameRetryEventArgs());
    }
    
    private void OnClean()
	{
        StopCoroutine("BallAddingWatcher");
        StopCoroutine("ItemBallWatcher");
        // The ring waiting to be generated stops too; the flags that the stopped coroutines would clear go back.
        StopAllCoroutines();
        adding = false;
        waitForGenerating = false;
        timerPaused = false;
        
        Ball[] spheres = (Ball[])FindObjectsOfType(typeof(Ball));
        foreach(Ball sphere in spheres) 
        {
            GameObject.DestroyImmediate(sphere.gameObject);
        }
        
        if (circle != null) GameObject.DestroyImmediate (circle.gameObject);
        if (shooter != null) GameObject.DestroyImmediate (shooter.gameObject);
        if (inGameObject != null) GameObject.DestroyImmediate (inGameObject);
        if (macarou != null) GameObject.DestroyImmediate (macarou);
    }
    
    private void GainPlayCount()
    {
        playCount++;
    }
    
    private void GainRetryCount()
    {
        retryCount++;
    }
    
    private void ResetPlayCount()
    {
        playCount = 0;
    }
    
    private void ResetRetryCount()
    {
        retryCount = 0;
    }
    

    private void SendPlayCountTracking()
    {
        Native.TrackPageView("/playCount/" + playCount);
        ResetPlayCount();
    }

    private void SendRetryCountTracking()
    {        
        Native.TrackPageView("/retryCount/" + retryCount);
        ResetRetryCount();
    }

    private void GoReviewIfNeeded()
    {
        string key = "HAS_ALREADY_GO_REVIEW";
        bool hasAlreadyGoReview = PlayerPrefs.GetInt(key, 0) == 1;
        if(!hasAlreadyGoReview)
        {
            Native.goReview();
            PlayerPrefs.SetInt(key, 1);
            PlayerPrefs.Save();
        }
    }
	
    #endregion 
    
    #region 【Awake】

    public override void OnEnter()
    {
        App.UI.Game.Open();
        
        Init();
        
        OnGameAppear(new GameAppearEventArgs());
        App.UI.Game.Pause += HandleAppUIGamePause;
        App.UI.FadeIn(() => 
        {
        });
    }
    
    void Init()
    {
        initialized = false;
        
        inGameObject = UnityUtility.InstantiateAsset<GameObject>("Prefabs/InGameObjects");

        // フェードイン開始までに時間が少しかかるのでシーン開始時にオブジェクトを消す
        {
            Ball[] spheres = (Ball[])FindObjectsOfType(typeof(Ball));
            foreach(Ball sphere in spheres) 
            {
                Destroy(sphere.gameObject);  
            }
        }

        macarou = (Macarou)FindObjectOfType(typeof(Macarou));
        timeBoard = (TimeBoard)FindObjectOfType(typeof(TimeBoard));
        timeBoard.SetTime(0);
        thankYouTween = GameObject.FindGameObjectWithTag("ThankYou").GetComponent<UITweener>();
        thankYouTween.onFinished = null;
        
        App.Sound.PlayBGM("PLAYING", 1f, SoundManager.SOUND_KIND.BGM_00);
        resetInput = false;
        
        StartCoroutine(_ReadyGo(()=>{
            BeginGame();
            
            OnGameStarted(new GameStartedEventArgs());

            initialized = true;
        }));
    }

    private IEnumerator _ReadyGo(Action onFinished)
    {
        yield return new WaitForSeconds(Constants.timeBeforeReadyGo);
        OnDisplayTutorial(new DisplayTutorialEventArgs());
        App.UI.Game.PlayShowTutorial(() =>
        { 
            OnHideTutorial(new HideTutorialEventArgs());
            App.UI.Game.PlayHideTutorial(() => 
            {
                OnDisplayReady(new DisplayReadyEventArgs());
                App.UI.Game.PlayReady(()=>
                   {
                       OnDisplayGo(new DisplayGoEventArgs());
                       App.UI.Game.PlayGo(()=>
                       {
                           if(onFinished != null)
                           {
                               onFinished();
                           }
                       });
                   });
            });
        });
    }
    
    private void OnCompleteGameStartFadeIn()
    {
    
    }
    #endregion 

    #region 	【直前】

    public override void OnExit()
    {
        StopSounds(true);
        OnClean();
        
        // Eventを解除
        App.UI.Game.Pause -= HandleAppUIGamePause;
        App.UI.Game.Close();
    }

    #endregion // Awake

    #region ゲーム終了処理
    #endregion // 終了処理
    #region ゲーム初期化処理

    private void BeginGame ()
    {
        currentCircleStep = 0;
        
        circle = UnityUtility.InstantiateAsset<Circle>(circlePrefabPath);
		GenerateCircle ();
		
        circle.onHitDelegate = (ball) => 
        {
			OnHit (ball);
        };
		
        circle.onRemoveDelegate = (n, removedBalls, center, positions, chainCount, isItem) =>
        {
            OnRemove (n, removedBalls, center, positions, chainCount, isItem);
        };
        
        circle.onSnappedDelegate = () =>
        {
            OnCircleSnapped(new CircleSnappedEventArgs());
        };
        
        overlayCamera = GameObject.FindGameObjectWithTag("OverlayCamera").GetComponent<UnityEngine.Camera>();
        
        shooter = UnityUtility.InstantiateAsset<Shooter>(shooterPrefabPath);
        shooter.Init ();
        shooter.GenerateBalls ();
        shooter.transform.position = new Vector3(0, 0, Constants.shooterHeight);
        
        currentBall = shooter.GetCurrentBall();
        
        circle.SetGhost(currentBall.id);

        paused = false;
        finished = false;
        score = 0;
        elapsedTime = 0;
    }
    #endregion 

    private void StopSounds(bool fade)
    {
        App.Sound.StopBGM("PLAYING", fade ? 0.2f : 0f, SoundManager.SOUND_KIND.BGM_00);
        App.Sound.StopSE("GAME_OVER", 0.5f);
        App.Sound.StopSE("GAME_CLEAR", 0.5f);
    }

    private void HandleAppUIGamePause (object sender, PauseButtonPressedEventArgs e)
    {
        if (sender != App.UI.Game)
        {
            return;
        }
        // 初期化未終了または終了処理中 ならパースしない
        if (!initialized)
        {
            return;
        }

        // Pause処理
        OnPause();
    }

    private void OnGameAppear(GameAppearEventArgs e)
    {
        SafeInvokeEvent.SafeInvoke(GameAppear, this, e);
    }

    private void OnDisplayTutorial(DisplayTutorialEventArgs e)
    {
        SafeInvokeEvent.SafeInvoke(DisplayTutorial, this, e);
    }

    private void OnHideTutorial(HideTutorialEventArgs e)
    {
        SafeInvokeEvent.SafeInvoke(HideTutorial, this, e);
    }

    private void OnDisplayReady(DisplayReadyEventArgs e)
    {
        SafeInvokeEvent.SafeInvoke(DisplayReady, this, e);
    }

    private void OnDisplayGo(DisplayGoEventArgs e)
    {
        SafeInvokeEvent.SafeInvoke(DisplayGo, this, e);
    }
    
    private void OnItemAppearing(ItemAppearingEventArgs e)
    {
        SafeInvokeEvent.SafeInvoke(ItemAppearing, this, e);
    }

    private void OnItemAppeared(ItemAppearedEventArgs e)
    {
        SafeInvokeEvent.SafeInvoke(ItemAppeared, this, e);
    }

    private void OnDropLaunch(DropLaunchEventArgs e)
    {
        SafeInvokeEvent.SafeInvoke(DropLaunch, this, e);
    }

    private void OnDropHit(DropHitEventArgs e)
    {
        SafeInvokeEvent.SafeInvoke(DropHit, this, e);
    }

    private void OnRemovedFromCircle(RemovedFromCircleEventArgs e)
    {
        SafeInvokeEvent.SafeInvoke(RemovedFromCircle, this, e);
    }

    private void OnRemovedAllFromCircle(RemovedAllFromCircleEventArgs e)
    {
        SafeInvokeEvent.SafeInvoke(RemovedAllFromCircle, this, e);
    }

    private void OnCircleGenerated(CircleGeneratedEventArgs e)
    {
        SafeInvokeEvent.SafeInvoke(CircleGenerated, this, e);
    }

    private void OnCircleSnapped(CircleSnappedEventArgs e)
    {
        SafeInvokeEvent.SafeInvoke(CircleSnapped, this, e);
    }
    
    private void OnGameRetry(GameRetryEventArgs e)
    {
        SafeInvokeEvent.SafeInvoke(GameRetry, this, e);
    }

    private void OnGameStarted(GameStartedEventArgs e)
    {
        SafeInvokeEvent.SafeInvoke(GameStarted, this, e);
    }

    private void OnGameCompleted(GameCompletedEventArgs e)
    {
        SafeInvokeEvent.SafeInvoke(GameCompleted, this, e);
    }

    private void OnGameOver(GameOverEventArgs e)
    {
        SafeInvokeEvent.SafeInvoke(GameOver, this, e);
    }
}

public class DropLaunchEventArgs : EventArgs
{
    public readonly bool IsItem;
    
    public DropLaunchEventArgs(bool isItem)
    {
        IsItem = isItem;
    }
}

public class DropHitEventArgs : EventArgs
{
    public readonly Ball HitBall;
    public readonly bool IsItem;
    
    public DropHitEventArgs(Ball hitBall)
    {
        HitBall = hitBall;
        IsItem = hitBall.isItem;
    }
}

public class ItemAppearingEventArgs : EventArgs
{
    public ItemAppearingEventArgs()
    {
        
    }
}

public class ItemAppearedEventArgs : EventArgs
{
    public ItemAppearedEventArgs()
    {
        
    }
}

public class CircleGeneratedEventArgs : EventArgs
{
    public readonly int CurrentCircleStep;
    
    public CircleGeneratedEventArgs(int currentCircleStep)
    {
        CurrentCircleStep = currentCircleStep;
    }
}

public class CircleSnappedEventArgs : EventArgs
{
    public CircleSnappedEventArgs()
    {
        
    }
}

public class RemovedAllFromCircleEventArgs : EventArgs
{
    public readonly int CurrentCircleStep;
    
    public RemovedAllFromCircleEventArgs(int currentCircleStep)
    {
        CurrentCircleStep = currentCircleStep;
    }
}

//
// サークルからボールが外部要因（タッチ）で弾き消される場合
//
public class RemovedFromCircleEventArgs : EventArgs
{
    public readonly Ball[] RemovedBalls;
    public readonly int ChainCount;
    public readonly Vector3[] AllPositionsScreen;
    public readonly Vector3 CenterPositionScreen;    
    
    public RemovedFromCircleEventArgs(
        Ball[] removedBalls,
        int chainCount,
        Vector3[] allPositionsScreen,
        Vector3 centerPositionScreen
    )
    {
        RemovedBalls = removedBalls;
        ChainCount = chainCount;
        AllPositionsScreen = allPositionsScreen;
        CenterPositionScreen = centerPositionScreen;
    }
    
    public int RemovedCount
    {
        get
        {
            return RemovedBalls.Length;
        }
    }
}

public class GameAppearEventArgs : EventArgs
{
	public GameAppearEventArgs()
    {

    }
}

public class DisplayTutorialEventArgs : EventArgs
{
    public DisplayTutorialEventArgs()
    {

    }
}

public class HideTutorialEventArgs : EventArgs
{
    public HideTutorialEventArgs()
    {

    }
}


public class DisplayReadyEventArgs : EventArgs
{
	public DisplayReadyEventArgs()
    {

    }
}

public class DisplayGoEventArgs : EventArgs
{
	public DisplayGoEventArgs()
    {

    }

}

public class GameStartedEventArgs : EventArgs
{
	public GameStartedEventArgs()
    {

    }

}

public class GameRetryEventArgs : EventArgs
{
	public GameRetryEventArgs()
    {
    }

}

public class GameCompletedEventArgs : EventArgs
{
    public GameCompletedEventArgs()
    {
    }

}

public class GameOverEventArgs : EventArgs
{
    public GameOverEventArgs()
    {
    }

}
