/*
 * Drives the player bubble. Update and FixedUpdate branch on the GameController mode; during Play
 * they branch again on a player mode that ChangePlayerMode sets after running the matching Init
 * method. A tap queues a jump, which the physics step applies. Hitting an object, the sky or the
 * ground switches to Crash and hangs a piece of sweet under a child named "Sweet". Once the crash
 * animation ends the bubble falls until it hits ground, then spends a life, rolls back, eats the
 * sweet, rises to the respawn point and waits for a tap. iTween oncomplete callbacks chain these
 * steps: OnRespawnX, TasteSweet, OnTaste, Respawn, OnRespawn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/*********************************************************************
 * プレイヤー操作・挙動のスクリプト
 *********************************************************************/
public class PlayerController : MonoBehaviour 
{
	/// <summary>
	/// Start sets it to (2,0); OnReady and OnStart teleport the player back here.
	/// </summary>
	private Vector3 startPosition;
	private Rigidbody2D rig2d;
	/// <summary>
	/// Set from input or InitFlap and consumed by FixedUpdatePlay, so a tap between physics steps
	/// still turns into a jump.
	/// </summary>
	private bool jumpRequest;
	private GameController game;
	/// <summary>
	/// Written by ChangePlayerMode only after the Init method has run, so Init methods still see
	/// the previous mode here.
	/// </summary>
	public PlayerMode mode;
	private GameObject gameInfo;
	/// <summary>
	/// StartPlay fills it from playerMaxLife, and InitRespawn takes one away for each fall.
	/// </summary>
	private int currentLife;
	/// <summary>
	/// Average contact point of the last Object collision; OnBreak searches for pieces around it.
	/// </summary>
	private Vector2 splitCenter;
	/// <summary>
	/// Begins equal to startPosition and moves to a checkpoint's "Respawn" child position when the
	/// bubble flies through that checkpoint.
	/// </summary>
	private Vector2 respawnPoint;
	/// <summary>
	/// Local point that sweets are pulled toward while being eaten; zero if there is no BlackHole
	/// child.
	/// </summary>
	private Vector2 blackholePoint;
	private GameObject baloon;
	/// <summary>
	/// Indexed by currentLife - 1 in OnRespawn.
	/// </summary>
	public Sprite[] lifeBaloons;

	public ParticleSystem crashParticle;
	public ParticleSystem tasteParticle;
	public ParticleSystem coinParticle;

	public Material defaultParticleMaterial;
	public Material candyParticleMaterial;
	public Material chocolateParticleMaterial;
	public Material creamParticleMaterial;
	public Material snackParticleMaterial;
	public Material jellyParticleMaterial;

	public int candyParticleCount;
	public int chocolateParticleCount;
	public int creamParticleCount;
	public int snackParticleCount;
	public int jellyParticleCount;

	public float candyParticleSize;
	public float chocolateParticleSize;
	public float creamParticleSize;
	public float snackParticleSize;
	public float jellyParticleSize;

	public Texture2D defaultSplitter;
	public Texture2D candySplitter;
	public Texture2D chocolateSplitter;
	public Texture2D creamSplitter;
	public Texture2D snackSplitter;
	public Texture2D jellySplitter;

	/// <summary>
	/// Built in Awake with one entry for each of the six listed types; a SweetType that was not
	/// added throws on lookup.
	/// </summary>
	private Dictionary<SweetType, SweetPattern> sweetPatterns;
	public Dictionary<SweetType, Material> materials;

	/// <summary>
	/// While true in Clear mode, FixedUpdate slides the player right at xSpeed.
	/// </summary>
	private bool clearXMove;
	/// <summary>
	/// True from InitCrash until the animator has actually entered the Damage state.
	/// </summary>
	private bool crashTransitionWait;
	/// <summary>
	/// Makes the exit sequence in OnEndClearAnimation run once.
	/// </summary>
	private bool exitAnimationStarted;
	/// <summary>
	/// True only between OnRespawn and the tap that ends the respawn wait.
	/// </summary>
	private bool respawnReady;

	public float jumpSpeed = 10f; //便宜上のジャンプ量
	public float xSpeed = 4f; //便宜上のスピード量
	public int playerMaxLife = 5; //プレイヤーが持つシャボン玉の数
	public float splitterSize = 5f; //ゲームクリア後のスプリッタのサイズ

	public int defaultParticleCount = 20;
	public float defaultParticleSize = 1f;
	public Color defaultParticleColor = Color.white;

	private static PlayerController current = null;

	// 現在のプレイヤーを返す
	public static PlayerController Current {
		get {
			return current;
		}
	}

    // スクリプト初期化時
    void Awake() {
		// Awake runs before any Start, so other scripts can read Current in their own Start.
		current = this;
		gameInfo = GameObject.Find("GameInfo");

		rig2d = transform.GetComponent<Rigidbody2D>();
		mode   = PlayerMode.None;
		splitCenter = Vector2.zero;

		// The inspector values are copied once here, so changing candyParticleSize and the like
		// later has no effect. Each TastingSE array holds three sounds, played in order as the
		// three bites in TasteSweetStepImpl.
		sweetPatterns = new Dictionary<SweetType, SweetPattern>();
		sweetPatterns.Add(SweetType.Default, new SweetPattern() {
			ParticleMaterial = defaultParticleMaterial,
			ParticleSize     = defaultParticleSize,
			ParticleCount    = defaultParticleCount,
			Splitter         = defaultSplitter,
			TastingSE        = new SoundEffect[] { SoundEffect.Chewing, SoundEffect.Chewing, SoundEffect.Chewing },
		});
		sweetPatterns.Add(SweetType.Candy, new SweetPattern() {
			ParticleMaterial = candyParticleMaterial,
			ParticleSize     = candyParticleSize,
			ParticleCount    = candyParticleCount,
			Splitter         = candySplitter,
			TastingSE        = new SoundEffect[] { SoundEffect.ChewingCandy, SoundEffect.ChewingCandy, SoundEffect.ChewingCandy },
		});
		sweetPatterns.Add(SweetType.Chocolate, new SweetPattern() {
			ParticleMaterial = chocolateParticleMaterial,
			ParticleSize     = chocolateParticleSize,
			ParticleCount    = chocolateParticleCount,
			Splitter         = chocolateSplitter,
			TastingSE        = new SoundEffect[] { SoundEffect.ChewingChoco1, SoundEffect.ChewingChoco2, SoundEffect.ChewingChoco3 },
		});
		sweetPatterns.Add(SweetType.Cream, new SweetPattern() {
			ParticleMaterial = creamParticleMaterial,
			ParticleSize     = creamParticleSize,
			ParticleCount    = creamParticleCount,
			Splitter         = creamSplitter,
			TastingSE        = new SoundEffect[] { SoundEffect.ChewingSoft, SoundEffect.ChewingSoft, SoundEffect.ChewingSoft },
		});
		sweetPatterns.Add(SweetType.Snack, new SweetPattern() {
			ParticleMaterial = snackParticleMaterial,
			ParticleSize     = snackParticleSize,
			ParticleCount    = snackParticleCount,
			Splitter         = snackSplitter,
			TastingSE        = new SoundEffect[] { SoundEffect.Chewing, SoundEffect.Chewing, SoundEffect.Chewing },
		});

		sweetPatterns.Add(SweetType.Jelly, new SweetPattern() {
			ParticleMaterial = jellyParticleMaterial,
			ParticleSize     = jellyParticleSize,
			ParticleCount    = jellyParticleCount,
			Splitter         = jellySplitter,
			TastingSE        = new SoundEffect[] { SoundEffect.ChewingJelly, SoundEffect.ChewingJelly, SoundEffect.ChewingJelly },
		});
	}
	
	// 実行開始時
	void Start() 
	{
		game = GameController.current;

		// The chained assignment also moves the respawn point back to (2,0), overriding the
		// object's placement in the scene.
		transform.position = startPosition = respawnPoint = new Vector2(2f, 0f);

		Transform bhTransform = transform.FindChild("BlackHole");
		if(bhTransform != null){
			blackholePoint = new Vector2(bhTransform.localPosition.x, bhTransform.localPosition.y);
		}else{
			blackholePoint = Vector2.zero;
		}
		baloon = transform.FindChild("Baloon").gameObject;
		var tap = gameInfo.transform.FindChild("Tap").gameObject;
		// Keeps the tap prompt hidden until OnRespawn shows it.
		tap.GetComponent<UnityEngine.UI.Image>().canvasRenderer.SetAlpha(0f);
	}
	
	// スポーン位置を返す
	public Vector3 StartPosition {
		get {
			return startPosition;
		}
	}

	// 毎フレームの処理
	void Update() 
	{
		// Only Ready and Play do per-frame work, and UpdateReady is empty.
		switch (game.Mode) {
		case GameMode.Ready:
			UpdateReady();
			break;
		case GameMode.Play:
			UpdatePlay();
			break;
		case GameMode.GameOver:
			break;
		case GameMode.Clear:
			break;
		}
	}

	// 残りシャボン玉の数の更新
	private bool UpdateLife(int life)
	{
		// Reports whether any life is left: from 1, passing 0 returns false and InitRespawn ends
		// the game.
		currentLife = life;
		return currentLife > 0;
	}

	// 残りシャボン玉の数を返す
	public int CurrentLife{
		get{
			return currentLife;
		}
	}

	// 物理演算用の1フレーム期間の処理
	void FixedUpdate()
	{
		switch (game.Mode) {
		case GameMode.Ready:
			break;
		case GameMode.Play:
			FixedUpdatePlay();
			break;
		case GameMode.GameOver:
			break;
		case GameMode.Clear:
			// Inside FixedUpdate, Time.deltaTime gives the fixed step, so this moves xSpeed units
			// per second without physics.
			if(clearXMove)
				transform.Translate(new Vector3(xSpeed * Time.deltaTime, 0, 0));
			break;
		}
	}

	// ゲーム開始前に行う処理
	private void StartReady()
	{
		transform.position = startPosition;

		// 速度と重力を0
		rig2d.velocity = Vector2.zero;
		// Kinematic, so gravity cannot pull the bubble down before play starts.
		rig2d.isKinematic = true;
	}

	private void UpdateReady()
	{
	}

	// ゲーム開始時に行う処理
	private void StartPlay()
	{
		// レイヤー変更
		gameObject.layer = LayerMask.NameToLayer("Player");

		// ゲームスタート時に、座標を固定する
		transform.position = startPosition;

		// 速度と重力を0
		rig2d.velocity = Vector2.zero;
		// Made dynamic again so gravity acts from the first physics step.
		rig2d.isKinematic = false;
		jumpRequest = false;

		// ライフを設定
		UpdateLife(playerMaxLife);

		// respawnReady is false at this point, so InitFlap queues a jump and play begins with a
		// flap.
		ChangePlayerMode(PlayerMode.Flap);
	}

	// プレイヤーのモードを変更する
	void ChangePlayerMode(PlayerMode mode)
	{
		Taste.Debug("ChangePlayerMode", mode.ToString(), Time.frameCount);
		// None and Clear have no Init method; for them the switch only records the mode.
		switch (mode) {
		case PlayerMode.Flap:
			InitFlap();
			break;
		case PlayerMode.Crash:
			InitCrash();
			break;
		case PlayerMode.Stall:
			InitStall();
			break;
		case PlayerMode.Respawn:
			InitRespawn();
			break;
		}
		this.mode = mode;
	}

	// プレイヤーを初期化(フラップモード)
	void InitFlap()
	{
		Taste.Debug("InitFlap", Time.frameCount);
		rig2d.freezeRotation = true;
		rig2d.velocity = Vector2.zero;
		rig2d.isKinematic = false;
		var tap = gameInfo.transform.FindChild("Tap").gameObject;
		tap.GetComponent<UnityEngine.UI.Image>().canvasRenderer.SetAlpha(0f);
		// The respawn tap handler clears respawnReady before switching, so leaving Respawn also
		// begins with a jump.
		if(!respawnReady){
			jumpRequest = true;
		}
	}

	// プレイヤーを初期化(クラッシュモード)
	void InitCrash()
	{
		Taste.Debug("InitCrash", Time.frameCount);
		TasteSound.PlaySE(SoundEffect.HitObject);
		// Kinematic holds the bubble in place during the damage animation. The Ghost layer stops
		// further hits, and rotation is unlocked so it can tumble once it falls.
		rig2d.isKinematic = true;
		gameObject.layer = LayerMask.NameToLayer("Ghost");
		rig2d.freezeRotation = false;
		GetComponent<Pausable>().SelectivePause();
		GetComponent<Animator>().SetTrigger("Damage");
		crashTransitionWait = true;
	}

	// プレイヤーを初期化(スタールモード)
	void InitStall()
	{
		// Back to dynamic, so the bubble falls until OnCollisionEnter2D sees Ground and starts
		// Respawn.
		rig2d.isKinematic = false;
	}

	// プレイヤーを更新
	void UpdatePlay()
	{
		if (Taste.IsTapped()) {
			Taste.Debug("Tapped", mode.ToString(), Time.frameCount);
		}

		if (mode == PlayerMode.Flap) {
			if (Taste.IsTapped()) {
				jumpRequest = true;
			}
		} else if (mode == PlayerMode.Crash) {
			AnimatorStateInfo animState = GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
			// This is a two-phase wait. First wait until Damage is entered, then until it is left.
			// Without the first phase, the frames before the trigger takes effect would already
			// count as "not Damage" and the bubble would stall at once.
			if(crashTransitionWait){
				if(animState.IsName("Damage")){
					crashTransitionWait = false;
				}
			}else{
				if(!animState.IsName("Damage")){
					ChangePlayerMode(PlayerMode.Stall);
				}
			}
		} else if (mode == PlayerMode.Respawn && respawnReady) {
			// Only taps that come after OnRespawn has finished end the respawn wait.
			if (Taste.IsTapped()) {
				respawnReady = false;
				ChangePlayerMode(PlayerMode.Flap);
			}
		}
	}

	// プレイヤーを更新(物理計算用)
	void FixedUpdatePlay()
	{
		if (mode == PlayerMode.Flap) {
			// The horizontal speed is forced on every step, while vertical speed keeps gravity's
			// value. A jump replaces it, for example giving (4, 10) with the default speeds.
			rig2d.velocity = new Vector2(xSpeed, rig2d.velocity.y);
			if (jumpRequest) {
				Taste.Debug("Jump", mode.ToString(), Time.frameCount);
				TasteSound.PlaySE(SoundEffect.Flap, 0.8f);
				rig2d.velocity = new Vector2(xSpeed, jumpSpeed);
				jumpRequest = false;
			}
		}
	}

	public void OnReady()
	{
		StartReady();
	}

	public void OnStart()
	{
		StartPlay();
	}

	/// <summary>
	/// Setting mode to None makes the Play handlers ignore the player. If a sweet is held, it plays
	/// the same eating effect as TasteSweet, but without an oncomplete, so nothing respawns. The
	/// player then shrinks to nothing over 1.5 seconds.
	/// </summary>
	public void OnGameOver()
	{
		// フラップモードを止める
		ChangePlayerMode(PlayerMode.None);
		rig2d.isKinematic = true;

		// 子にお菓子いるかどうか
		Transform sweet = transform.FindChild("Sweet");
		if(sweet != null){
			GameObject sweetObject = sweet.gameObject;
			gameObject.GetComponent<Animator>().SetBool("Taste", true);
			iTween.MoveTo(sweetObject, iTween.Hash(
				"x", blackholePoint.x,
				"y", blackholePoint.y,
				"islocal", true,
				"time", 1.5f,
				"easeType", "easeInOutCubic"
			));
			iTween.ScaleTo(sweetObject, iTween.Hash(
				"x", 0,
				"y", 0, 
				"time", 1.5f,
				"easeType", "easeInOutCubic"
			));
			TasteSweetStep(sweetObject);
		}

		iTween.ScaleTo(gameObject, iTween.Hash(
			"x", 0,
			"y", 0, 
			"time", 1.5f,
			"easeType", "easeInOutCubic"
		));
	}

	public void OnClear()
	{
		StartCoroutine(InitClear());
	}

	public IEnumerator InitClear()
	{
		clearXMove = true;
		// The Ghost layer keeps anything from hitting the player during the goal sequence.
		ChangePlayerMode(PlayerMode.Clear);
		gameObject.layer = LayerMask.NameToLayer("Ghost");
		yield return StartCoroutine(Taste.WaitForSeconds(1));
		TasteSound.PlaySE(SoundEffect.Banzai);
		// Moving by -y ends at y = 0; for example, from y = 3 it moves by -3 over 1.5 seconds.
		iTween.MoveBy(gameObject, iTween.Hash(
			"y", -transform.position.y,
			"time", 1.5f,
			"easeType", "linear"
		));
		gameObject.GetComponent<Animator>().SetTrigger("Goal");
	}

	void OnEndClearAnimation()
	{
		if (!exitAnimationStarted) 
		{
			// Stops the drift, any running tweens and camera following before the final spin.
			game.SendMessage("PlayClearParticle", SendMessageOptions.DontRequireReceiver);
			TasteSound.PlaySE(SoundEffect.Acrobat);
			clearXMove = false;

			// iTween止める
			iTween.Stop(gameObject);

			// カメラ止める
			Camera.main.GetComponent<CameraController>().enabled = false;

			exitAnimationStarted = true;
			rig2d.isKinematic = true;

			// The container sits 5 units above the player and the player is made its child, so
			// rotating the container swings the player in a circle of radius 5. In iTween's
			// RotateBy, z = 1 means one full turn over 2 seconds.
			GameObject container = new GameObject("PlayerContainer");
			container.AddComponent<Pausable>();
			container.transform.position = new Vector3(transform.position.x, transform.position.y + 5, 0);
			gameObject.transform.SetParent(container.transform);
			iTween.RotateBy(container, iTween.Hash(
				"z", 1f,
				"time", 2f,
				"easeType", "linear",
				"oncomplete", "ChangeModeResult",
				"oncompletetarget", gameObject	
			));
		}
	}

	IEnumerator ChangeModeResult(){
		// Lets the player drift right for 3 seconds before the Result screen.
		clearXMove = true;
		yield return StartCoroutine(Taste.WaitForSeconds(3));
		game.ChangeMode(GameMode.Result);		
	}

	//　シャボン玉が他の物体と接触した時の処理
	void OnTriggerEnter2D(Collider2D other) {
		// Goals, checkpoints and items count only while flapping in Play; a crashed or respawning
		// bubble passes through them.
		if (game.Mode == GameMode.Play && mode == PlayerMode.Flap) {
			if (other.tag == "Goal") {
				rig2d.isKinematic = true;
				Camera.main.GetComponent<CameraController>().MoveOffset(0);
				game.ChangeMode(GameMode.Clear);
			} else if (other.tag == "CheckPoint") {
				// チェックポイント
				Transform respawn = other.gameObject.transform.FindChild("Respawn");
				// A checkpoint without a "Respawn" child leaves the old respawn point in place.
				if(respawn != null){
					respawnPoint = new Vector2(respawn.transform.position.x, respawn.transform.position.y);
				}
			} else if (other.tag == "Item") {
				// エフェクト再生
				PlayParticle(coinParticle);

				// アイテム取得
				game.GetItem(other.gameObject);
			}
		}
	}

	// パーティクルシステムを適切な設定に変更
	void SetupParticle(ParticleSystem ps, Gimmick gimmick)
	{
		// setup default params
		ParticleSystemRenderer ren = ps.GetComponent<ParticleSystemRenderer>();
		// Starts from the Default pattern and defaultParticleColor. A given gimmick replaces all
		// four values with its sweet type's pattern and its own particleColor.
		Material particleMaterial = sweetPatterns[SweetType.Default].ParticleMaterial;
		float    particleSize     = sweetPatterns[SweetType.Default].ParticleSize;
		int      particleCount    = sweetPatterns[SweetType.Default].ParticleCount;
		Color    particleColor    = defaultParticleColor;

		if (gimmick != null) {
			particleMaterial = sweetPatterns[gimmick.sweetType].ParticleMaterial;
			particleSize     = sweetPatterns[gimmick.sweetType].ParticleSize;
			particleCount    = sweetPatterns[gimmick.sweetType].ParticleCount;
			particleColor    = gimmick.particleColor;
		}

		ren.material = particleMaterial;
		ps.startSize = particleSize;
		// maxParticles limits how many particles one burst can show.
		ps.maxParticles = particleCount;
		ps.startColor = particleColor;
	}

	// スプリットされたオブジェクトを親に設定する
	void OnBreak(List<GameObject> objects) {
		// Break calls this with the split pieces. Non-trigger Object-layer colliders within 0.5 of
		// splitCenter are checked, and the first one whose parent Gimmick is among the pieces is
		// wrapped in a new "Sweet" child of the player. The wrapper's name is what TasteSweet and
		// OnGameOver look for. The break takes only one piece.
		var colliders = Physics2D.OverlapCircleAll(splitCenter, 0.5f, 1 << LayerMask.NameToLayer("Object"));
		foreach (var collider in colliders) {
			var obj = collider.transform.gameObject;
			if (collider.isTrigger == false) {
				// 侵入したオブジェクトのGimmickを取得する、孫以下にいる可能性があるのでGetComponentInParentで取得する
				var gimmick = obj.GetComponentInParent<Gimmick>();
				if (gimmick != null) {
					var target = gimmick.gameObject;
					// スプリットされたオブジェクトが一致するかを調べる
					if (objects.Contains(target)) {
						var splitObject = new GameObject();
						splitObject.name = "Sweet";

						splitObject.transform.position = target.transform.position; 
						splitObject.transform.SetParent(transform);
						target.transform.SetParent(splitObject.transform);
						target.GetComponent<Pausable>().Freeze();
						target.GetComponent<SpriteRenderer>().sortingLayerName = "Player";
						target.GetComponent<SpriteRenderer>().sortingOrder = 1;

						gimmick.Disable();
						break;
					}
				}
			}
		}
	}

	//　シャボン玉がオブジェクトに激突した時の処理
	void OnCollisionEnter2D (Collision2D col) {
		if (game.Mode == GameMode.Play) {
			if (mode == PlayerMode.Flap) {
				if (col.gameObject.tag == "Object") {
					var contacts = col.contacts;

					// パーティクルを発生させる位置を決める
					splitCenter = Vector2.zero;
					foreach (var contact in contacts) {
						// Averages the contact points; for example, (1,2) and (3,2) give (2,2).
						splitCenter += contact.point;
					}
					splitCenter /= contacts.Length;
					var colGimmick = col.gameObject.GetComponent<Gimmick>();

					// 破壊する
					var tex = sweetPatterns[SweetType.Default].Splitter;
					if (colGimmick != null) {
						tex = sweetPatterns[colGimmick.sweetType].Splitter;
						// Each piece is splitterSize square, 5 by 5 by default.
						colGimmick.Break(splitCenter, Vector2.one * splitterSize, tex, OnBreak);
					}

					// プレイヤーモードを変更(クラッシュ)
					ChangePlayerMode(PlayerMode.Crash);

					// エフェクトセット
					SetupParticle(crashParticle, colGimmick);

					// エフェクト再生
					PlayParticle(crashParticle);
				} else if (col.gameObject.tag == "Sky" || col.gameObject.tag == "Ground") {
					// パーティクルを発生させる位置を決める
					Vector2 splitCenter = Vector2.zero;
					// This local variable hides the splitCenter field, so the field keeps its
					// value from the last Object hit.
					var contacts = col.contacts;
					foreach (var contact in contacts) {
						splitCenter += contact.point;
					}
					splitCenter /= contacts.Length;

					// 一時的に格納する、すぐ使うし
					Gimmick gimmick = null;

					// 衝突したオブジェクトがグランドジェクトの子か取ってくる
					var bgScroller = col.gameObject.GetComponentInParent<BackgroundScroller>();
					if (bgScroller != null) {
						var pieceObject = bgScroller.pieceObject;
						// Clones the scroller's piece into a "Sweet" child at the contact point,
						// so falling on a surface also gives something to eat. Its Gimmick, if
						// any, decides the crash particles.
						if (pieceObject != null) {
							GameObject splitObject = new GameObject();
							splitObject.name = "Sweet";

							splitObject.transform.position = splitCenter; 
							splitObject.transform.SetParent(transform);
							GameObject splitPiece = GameObject.Instantiate<GameObject>(pieceObject);
							splitPiece.transform.SetParent(splitObject.transform);
							splitPiece.transform.localPosition = Vector3.zero;

							splitPiece.GetComponent<SpriteRenderer>().sortingLayerName = "Player";
							splitPiece.GetComponent<SpriteRenderer>().sortingOrder = 1;

							gimmick = splitPiece.GetComponent<Gimmick>();

							rig2d.isKinematic = true;
						}
					}

					// プレイヤーモードを変更(クラッシュ)
					ChangePlayerMode(PlayerMode.Crash);

					// エフェクトセット
					SetupParticle(crashParticle, gimmick);

					// エフェクト再生
					PlayParticle(crashParticle);
				}
			} else if (mode == PlayerMode.Stall) {
				if (col.gameObject.tag == "Ground") {
					ChangePlayerMode(PlayerMode.Respawn);
				}
			}
		}
	}

	//　シャボン玉が墜落した時の処理
	private void InitRespawn()
	{
		// When the last life is spent, the game ends here and nothing is eaten or respawned.
		if (UpdateLife(currentLife - 1)) {
			TasteSound.PlaySE(SoundEffect.Landing);
			StartCoroutine(PlayRollingSE());
			respawnReady = false;
			rig2d.freezeRotation = true;
			// Cuts the angle down to whole degrees in 0 to 359 for angles above -360. For example,
			// -90.7 becomes (-90 + 360) % 360 = 270.
			rig2d.rotation = ((int)rig2d.rotation + 360) % 360; // 余り求める
			// This is measured in turns of iTween's RotateBy. From 270, (720 - 270) / 360 = 1.25
			// turns, ending at 720, upright, as the bubble rolls to the respawn x. The y position
			// is left to physics.
			float zRotate = (720 - rig2d.rotation) / 360; // 次回転の目標値 - 現在値
			iTween.MoveTo(gameObject,
				iTween.Hash(
					"x",              respawnPoint.x,
					"time",           1.5f,
					"easeType",       "easeInOutExpo",
					"oncomplete",     "OnRespawnX",
					"oncompletetarget", gameObject
				)
			);
			iTween.RotateBy(gameObject, iTween.Hash(
				"z", zRotate,
				"time", 1.5f,
				"easeType", "easeInOutExpo"
			));
		} else {
			game.ChangeMode(GameMode.GameOver);
		}
	}

	private IEnumerator PlayRollingSE()
	{
		yield return StartCoroutine(Taste.WaitForSeconds(0.6f));
		TasteSound.PlaySE(SoundEffect.Rolling);
	}

	// iTweenを止めて、味見に移行する
	private void OnRespawnX()
	{
		TasteSweet();
	}

	// 味見前の静止状態にする
	private void TasteSweet()
	{
		// The game is told the new life count only after the roll has finished.
		game.UpdateLife(currentLife);
		rig2d.freezeRotation = true;
		rig2d.angularVelocity = 0;
		rig2d.rotation = 0;
		Transform sweet = transform.FindChild("Sweet");
		if(sweet != null){
			GetComponent<Animator>().SetBool("Taste", true);
			iTween.MoveTo(sweet.gameObject, iTween.Hash(
				"x", blackholePoint.x,
				"y", blackholePoint.y,
				"islocal", true,
				"time", 0.3f,
				"easeType", "linear"
			));
			// The oncomplete passes the sweet to OnTaste, which destroys it. Because
			// TasteSweetStepImpl pauses this tween twice for 0.6 seconds, the 0.3 second tween
			// takes about 1.5 seconds: it runs from 0 to 0.1, then from 0.7 to 0.8, then from 1.4
			// to 1.5.
			iTween.ScaleTo(sweet.gameObject, iTween.Hash(
				"x", 0f,
				"y", 0f, 
				"time", 0.3f,
				"easeType", "linear",
				"oncomplete", "OnTaste",
				"oncompletetarget", gameObject,
				"oncompleteparams", sweet.gameObject
			));
			TasteSweetStep(sweet.gameObject);
		}else{
			GetComponent<Animator>().SetTrigger("Reset");
			// With nothing to eat, the bubble goes straight to the rise.
			OnTaste(null);
		}
	}

	void TasteSweetStep(GameObject sweet) 
	{
		// パーティクルをセット
		SetupParticle(tasteParticle, sweet.GetComponentInChildren<Gimmick>());

		// 音のループを行う
		StartCoroutine(TasteSweetStepImpl(sweet));
	}

	IEnumerator TasteSweetStepImpl(GameObject sweet)
	{
		// 音のループを作成する
		var gimmick = sweet.GetComponentInChildren<Gimmick>();
		// Expects a Gimmick under the sweet, since its type picks the three bite sounds.
		var se = sweetPatterns[gimmick.sweetType].TastingSE;
		PlayParticle(tasteParticle);
		TasteSound.PlaySE(se[0]);
		yield return StartCoroutine(Taste.WaitForSeconds(0.1f));
		iTween.Pause(sweet);
		yield return StartCoroutine(Taste.WaitForSeconds(0.6f));
		iTween.Resume(sweet);
		PlayParticle(tasteParticle);
		TasteSound.PlaySE(se[1]);
		yield return StartCoroutine(Taste.WaitForSeconds(0.1f));
		iTween.Pause(sweet);
		yield return StartCoroutine(Taste.WaitForSeconds(0.6f));
		iTween.Resume(sweet);
		// After the game is over, the third bite's particles and sound are skipped.
		if(game.Mode != GameMode.GameOver){
			PlayParticle(tasteParticle);
			TasteSound.PlaySE(se[2]);
		}
	}

	private void OnTaste(GameObject sweet)
	{
		Taste.Debug("OnTaste", Time.frameCount);
		if(sweet != null){
			Destroy(sweet);
		}
		// Stops any tween still running on the player, such as the roll, before the rise begins.
		iTween.Stop(gameObject);
		gameObject.GetComponent<Animator>().SetBool("Taste", false);
		StartCoroutine(Respawn());
	}

	IEnumerator Respawn()
	{
		yield return StartCoroutine(Taste.WaitForSeconds(0.5f));
		TasteSound.PlaySE(SoundEffect.Rising);
		iTween.MoveTo(gameObject,
			iTween.Hash(
				"x", respawnPoint.x,
		    	"y", respawnPoint.y,
				"time", 1.5f,
				"easetype", iTween.EaseType.easeOutExpo,
				"oncomplete", "OnRespawn",
				"oncompletetarget", gameObject
			)
		);		
	}

	// 復活後の初期化
	private void OnRespawn()
	{
		Taste.Debug("OnRespawn", Time.frameCount);
		// Goes back from the Ghost layer to Player so collisions count again. Kinematic keeps the
		// bubble hovering until the tap.
		gameObject.layer = LayerMask.NameToLayer("Player");
		rig2d.velocity = Vector2.zero;
		rig2d.rotation = 0;
		rig2d.isKinematic = true;
		respawnReady = true;

		var tap = gameInfo.transform.FindChild("Tap").gameObject;
		tap.GetComponent<UnityEngine.UI.Image>().canvasRenderer.SetAlpha(1f);
		// The ping-pong loop makes the tap prompt pulse between its current scale and 0.6.
		iTween.ScaleTo(tap, iTween.Hash(
			"x", 0.6f,
			"y", 0.6f,
			"time", 0.4f,
			"islocal", true,
			"easetype", iTween.EaseType.easeInQuad,
			"looptype", iTween.LoopType.pingPong
		));

		// A balloon is shown only when there is a sprite for the current life count; for example,
		// 2 lives with 5 sprites uses lifeBaloons[1].
		if(lifeBaloons.Length >= currentLife && currentLife > 0){
			baloon.GetComponent<BaloonController>().Show(lifeBaloons[currentLife-1], OnBaloonEnd);
			GetComponent<Animator>().SetBool("Regret", true);
		}
	}

	void OnBaloonEnd(){
		// At one life left, LastOne is also set on the animator.
		if(currentLife > 1){
			GetComponent<Animator>().SetBool("Regret", false);
		}else{
			GetComponent<Animator>().SetBool("LastOne", true);
			GetComponent<Animator>().SetBool("Regret", false);
		}
	}

	void GoalAnimationUpdate()
	{
		// Adds 1 to the animator's GoalLoop counter each time it is called.
		GetComponent<Animator>().SetInteger("GoalLoop", GetComponent<Animator>().GetInteger("GoalLoop")+1);
	}

	void PlayParticle(ParticleSystem particle) {
		// Deactivating and reactivating the object depends on the particle system playing when it
		// is enabled, so each call restarts the burst from the beginning.
		particle.gameObject.SetActive(false);
		particle.gameObject.SetActive(true);
	}
}
