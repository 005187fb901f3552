/*
 * Keeps a queue of up to five balls waiting to be fired, with balls[0] as the next shot and a
 * timers list matched to it index for index. Each ball's depth offset is its index plus its timer.
 * Reposition runs every Update and decays the timers to zero, so balls slide forward into their
 * slots after shots, removals and refills. Init must run first to find the tagged scene objects
 * and compute the base position. The same Update also places and bobs the aiming arrow, and an
 * item ball drives the halo tween through a coroutine until it is shot.
 */
using System.Collections;
using System.Collections.Generic;
using Telsatix.GameLibrary;
using UnityEngine;

public class Shooter : MonoBehaviour {
	
	const string removeStarPrefabPath = "Circle3Match/RemoveStar";
	
	/// <summary>
	/// Target queue length for GenerateBalls; AddItemBall inserts without checking it.
	/// </summary>
	const int BALL_MAX = 5;
	
	public bool showArrow;
	
	Circle circle;
	SsSprite shooterSprite;
	UISprite arrowSprite;
	
	UnityEngine.Camera uiCamera;
	UnityEngine.Camera overlayCamera;
	
	UITweener haloAppearTween;
	
	/// <summary>
	/// Cleared when an item ball is added and set when any item ball is shot; ItemBallWatcher polls
	/// it.
	/// </summary>
	bool itemBallShooted;
	
	/// <summary>
	/// balls and timers must keep equal length and matching indices, so every insert and removal
	/// below changes both.
	/// </summary>
	List<Ball> balls = new List<Ball>();
	List<float> timers = new List<float>();
	
	Vector3 ballPosition = Vector3.zero;
	
	bool haloShowing;
	
	/// <summary>
    /// Init this instance.
    /// </summary>
    public void Init() {
		// Each lookup expects an object with this tag. ballPosition is mapped from UI-camera world
		// space, through screen space, into main-camera world space, with its height forced to 0.
		overlayCamera = GameObject.FindGameObjectWithTag("OverlayCamera").GetComponent<UnityEngine.Camera>();
		circle = GameObject.FindGameObjectWithTag("Circle").GetComponent<Circle>();
		shooterSprite = GameObject.FindGameObjectWithTag("GumBallShooter").GetComponent<SsSprite>();
		shooterSprite.ResetAnimationStatus();
        shooterSprite.PlayCount = 1;
		Vector3 p = GameObject.FindGameObjectWithTag("BallPosition").transform.position;
		uiCamera = GameObject.FindGameObjectWithTag("UICamera").camera;
		
		// get world position on ui camera
		Vector3 a = uiCamera.WorldToScreenPoint(p);
		
		// get world position on main camera
		ballPosition = UnityEngine.Camera.main.ScreenToWorldPoint(a);
		
		// height 0
		ballPosition = new Vector3(ballPosition.x, 0, ballPosition.z);
		
		arrowSprite = GameObject.FindGameObjectWithTag("Arrow").GetComponent<UISprite>();
		
		haloAppearTween = GameObject.FindGameObjectWithTag("Halo").GetComponent<UITweener>();
    }
	
	//--------------------------------
	/// <summary>
    /// 発射
    /// </summary>
    /// <returns>発射したスマッシュ棒</returns>
	public Ball Shoot() {
		//先頭のボールを参照
		Ball ball = balls[0];
		
		// 先頭のボールを排出
		balls.RemoveAt(0);
		// balls[0] was read above without a check, so the queue must be non-empty, and
		// GetCurrentBall returns null for that case. Both lists drop their front entry together.
		timers.RemoveAt(0);
		
		// Adding 1 to each remaining timer keeps every ball at its old depth before it slides
		// forward one slot. For example, a ball with timer 0 moving from index 1 to 0 starts at z
		// 1 and eases to 0 in about 0.1 s.
		for (int i = 0; i < timers.Count; i++)
		{
			timers[i] += 1;
		}
		
		// 銃を撃つアニメーション開始
		shooterSprite.ResetAnimationStatus();
        shooterSprite.PlayCount = 1;
		shooterSprite.Play();
        
        // Any item ball counts, which ends ItemBallWatcher's wait and hides the halo.
        if(ball.isItem) {
            itemBallShooted = true;
        }
		
		return ball;
	}

    //--------------------------------
	/// <summary>
    /// 発射するスマッシュ棒を返す
    /// </summary>
    /// <returns></returns>
	public Ball GetCurrentBall()
	{
		if (balls.Count > 0)
		{
			return balls[0];
		}
		return null;
	}
	
	//--------------------------------
	public void RemoveInvalidBalls()
	{
		// Item balls are always kept; other balls are kept only if their id still appears among
		// the circle's balls.
		int[] validIds = GetValidIds();
		
		int idx = 0;
		while (idx < balls.Count)
		{
			// アイテム以外
			Ball ball = balls[idx];
            bool isValid = ball.isItem;
			foreach (int validId in validIds)
			{
				// 有効ID
				if (validId == ball.id)
				{
					isValid = true;
					break;
				}
			}
			
			// 有効 -> 次へ
			if (isValid)
			{
				idx++;
				continue;
			}
			
			// 消えた結果エフェクト生成
			SsSprite removeBallSprite = UnityUtility.InstantiateAsset<SsSprite>(removeStarPrefabPath, false);
			
			// The effect spawns where the ball appears on screen, mapped from the main camera into
			// the overlay camera's world space.
			Vector3 p = UnityEngine.Camera.main.WorldToScreenPoint(ball.transform.position);
			
			removeBallSprite.transform.position = overlayCamera.ScreenToWorldPoint(p);
			// ボール消去
			balls.RemoveAt(idx);
			timers.RemoveAt(idx);
			
			// Later balls get +1 so they keep their depth and then slide forward, as in Shoot. idx
			// is not advanced, because the next ball now sits at idx.
			for (int i = idx; i < balls.Count; i++)
			{
				timers[i] += 1;
			}
			
			Destroy(ball.gameObject);
			// 次へ
		}
		
		// 再配置
		Reposition();
		
	}
        
    public void AddItemBall(Vector3 appearPosition)
    {
        // The item ball goes to the front with timer 0. Balls behind it shift one index back, so
        // they jump one slot deeper at once.
        Ball itemBall = Utility.GenerateBall(Constants.itemBallId);
        this.balls.Insert(0, itemBall);
        itemBall.transform.position = ballPosition;
        
        // appearPosition is treated as a screen point and converted through the main camera before
        // it is passed to the ball's item animation.
        var screenPosition = UnityEngine.Camera.main.ScreenToWorldPoint(appearPosition);
        itemBall.PlayItemAnimation(screenPosition);
        
        this.timers.Insert(0, 0);
        
        this.itemBallShooted = false;
        // Started by name so that OnDestroy can stop it with StopCoroutine(string).
        StartCoroutine("ItemBallWatcher");
    }
    
    /// <summary>
    /// Reads the front ball on start, so it relies on the insert in AddItemBall. The halo plays
    /// forward once that ball finishes appearing and plays back once an item ball is shot.
    /// </summary>
    IEnumerator ItemBallWatcher() {
        var itemBall = balls[0];
        haloShowing = true;
        while(itemBall.appearing) {
            yield return null;
        }
        
        haloAppearTween.Reset();
		haloAppearTween.Play(true);

        while(itemBallShooted == false) {
            yield return null;
        }

        haloAppearTween.Play(false);
        haloShowing = false;
    }

    //--------------------------------
	/// <summary>
	/// ゲームボールを生成
	/// </summary>
	public void GenerateBalls()
	{
		int[] validIds = GetValidIds();
		
		// IDがないので発射しない
		if (validIds.Length <= 0)
		{
			return;
		}
		
		// 最後のボールの演出時間からタイマー設定
		float timer = 0;
		if (timers.Count <= 0)
		{
			timer = 0;
		}
		else
		{
			// New balls start one unit behind the last queued ball's timer. For example, with 3
			// balls and a last timer of 0, the two new balls get timer 1, start at z 4 and 5, and
			// ease into slots 3 and 4.
			timer = timers[timers.Count - 1] + 1;
		}
		
		// ボールを５つになるように生成
		while (balls.Count < BALL_MAX)
		{
			// ゲームボール生成
			Ball ball = Utility.GenerateRandomBall(validIds);

			// ボールを格納
			balls.Add(ball);

			// タイマー格納
			timers.Add(timer);

			ball.transform.parent = transform;
		}
		
		// 再配置
		Reposition();
	}
        
    //--------------------------------
	/// <summary>
    /// 現在出現しているValidIdsの配列を取得
    /// </summary>
    /// <returns></returns>
	public int[] GetValidIds()
	{
		// Collects distinct ids in the order first met among circle.balls. An empty circle gives
		// an empty array, which stops GenerateBalls and makes RemoveInvalidBalls drop every
		// non-item ball.
		List<int> validIdList = new List<int>();
		// ボールが存在する
		foreach (Ball ball in circle.balls)
		{
			// リストに格納されてない
			if (!validIdList.Contains(ball.id))
			{
				// リストに格納
				validIdList.Add(ball.id);
			}
		}

		// リストを配列で返す
		return validIdList.ToArray();
	}
	
	//--------------------------------
	void Update()
	{
		// 再配置
		Reposition();
		
		Arrow();
		
	}
        
    void Arrow()
    {
        if (showArrow)
        {
            arrowSprite.enabled = true;

            // 矢印UI
            float r = circle.CalculateRadius();
            Vector3 p = circle.transform.position;

            // Anchors the arrow at the point radius units beyond the circle's centre along world
            // z, mapped from the main camera into UI space.
            Vector3 a = new Vector3(p.x, p.y, p.z + r);
            Vector3 b = UnityEngine.Camera.main.WorldToScreenPoint(a);
            Vector3 c = uiCamera.ScreenToWorldPoint(b);

            arrowSprite.transform.position = c;

            // sin波
            Vector3 localPosition = arrowSprite.transform.localPosition;
            localPosition.z = 0;

            // One bob per second: the fractional second gives an angle from 0 to 2π, so the arrow
            // sits 8 to 24 units above its anchor.
            float perMin = (Time.time % 1);

            float radian = perMin * 2 * Mathf.PI;
            localPosition.y += 16 + 8 * Mathf.Sin(radian);

            arrowSprite.transform.localPosition = localPosition;
        }
        else
        {
            arrowSprite.enabled = false;
        }
    }
    
    void Reposition()
	{
		// ボールになにかはいっている
		if (balls.Count > 0)
		{
			// Each ball is placed at depth index plus timer, then its timer drops by 10 per second
			// and is clamped at 0, so a timer of 1 is gone in 0.1 s.
			for (int i = 0; i < balls.Count; i++ )
			{
				Ball ball = balls[i];
				
				// タイマーからレイヤーを計算
				float z = i + timers[i];
				
				// ボールを移動
				ball.transform.position = ballPosition + new Vector3(0, 0, z);
				
				// 更新時間を減少
				timers[i] -= Time.deltaTime * 10;
				
				// 更新時間がゼロ以下になったら
				if (timers[i] < 0)
				{
					// 更新時間の固定
					timers[i] = 0;
				}
			}
		}
	}
        
    /// <summary>
    /// Resets the halo only if the watcher had shown it and not yet hidden it.
    /// </summary>
    void OnDestroy() {
        StopCoroutine("ItemBallWatcher");
        arrowSprite.enabled = false;

        if(haloShowing) {
            haloAppearTween.Reset();
        }
    }
}
