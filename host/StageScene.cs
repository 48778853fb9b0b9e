// A stage scene Stage{w}-{s}: the stage's three scrollers, the player, the camera, the game info canvas with
// its pause, clear and game-over dialogs, and a course of items, a checkpoint, one obstacle of every gimmick
// kind, a trigger, a group and the goal.
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
	/// <summary>An obstacle of sweets: tagged Object on the Object layer, breakable with its sprite collider, pinned by one fixture.</summary>
	static T Obstacle<T>(string name, GameObject parent, float x, float y) where T : Gimmick
	{
		// The sprite is named by the lowercased object name, so Launcher uses launcher. The body
		// starts kinematic, and callers that need a dynamic one switch that off afterwards; every
		// obstacle gets the Candy sweet type.
		var go = Go(name, parent, x, y);
		go.tag = "Object";
		go.layer = LayerMask.NameToLayer("Object");
		Add<SpriteRenderer>(go).sprite = Sprite(name.ToLowerInvariant());
		Add<BoxCollider2D>(go);
		var body = Add<Rigidbody2D>(go);
		body.isKinematic = true;
		Add<Pausable>(go);
		Add<D2D_DestructibleSprite>(go);
		Add<D2D_SpriteCollider>(go);
		// The fixture is a child object named Fixture, not a component on the obstacle itself.
		Add<D2D_Fixture>(Go("Fixture", go));
		var gimmick = Add<T>(go);
		gimmick.sweetType = SweetType.Candy;
		return gimmick;
	}

	/// <summary>
	/// Triggers sit at y 0 with a trigger box and a sprite named by the lowercased tag, so a
	/// CheckPoint uses checkpoint.
	/// </summary>
	static GameObject Trigger(string name, GameObject parent, float x, string tag)
	{
		var go = Go(name, parent, x, 0);
		go.tag = tag;
		Add<SpriteRenderer>(go).sprite = Sprite(tag.ToLowerInvariant());
		Add<BoxCollider2D>(go).isTrigger = true;
		return go;
	}

	/// <summary>
	/// The dialog starts inactive, and its buttons sit under a child named Frame that callers later
	/// look up. Each button calls On{name}ButtonClick on the handler, so Retry calls
	/// OnRetryButtonClick.
	/// </summary>
	static GameObject Dialog<T>(string name, GameObject parent, params string[] buttons) where T : DialogHandler
	{
		var go = Inactive(Ui(name, parent));
		var handler = Add<T>(go);
		Image("Filter", go);
		var frame = Image("Frame", go, "frame").gameObject;
		foreach (var b in buttons) Button(b, frame, handler, "On" + b + "ButtonClick");
		return go;
	}

	static void Stars(GameObject parent)
	{
		for (int i = 1; i <= 3; i++) {
			// Each of the three stars starts on the off sprite and holds both sprites to switch
			// between.
			var star = Add<AchievementStar>(Image("Star" + i, parent, "star_off").gameObject);
			star.achievedStar = Sprite("star_on");
			star.notAchievedStar = Sprite("star_off");
		}
	}

	static void Stage(int world, int stageNo)
	{
		// game info canvas
		var info = Canvas("GameInfo");
		var game = Add<GameController>(info);
		Button("PauseButton", info, game, "OnPause");
		for (int i = 1; i <= 3; i++) Image("Coin" + i, info, "coin_slot");
		var stageName = Ui("StageName", info);
		Image("WorldTitle", stageName); Image("LevelTitle", stageName); Image("StageTitle", stageName);
		Image("TapToStart", info, "tap_to_start");
		Image("Tap", info, "tap");
		// The gauge bar gets a fixed 400 by 40 size.
		game.gageBar = Image("Gage", info, "gage").gameObject;
		((RectTransform)game.gageBar.transform).sizeDelta = new Vector2(400, 40);
		game.gageEffect = Image("GageEffect", info, "gage_effect");
		game.itemSprite = Sprite("coin");
		game.worldTitles = Sprites("world_title_", Taste.WorldCount);
		game.levelTitles = Sprites("level_title_", 2);
		game.stageNumbers = Sprites("stage_number_", 3);

		game.pauseDialog = Dialog<PauseDialogHandler>("PauseDialog", info, "Resume", "Retry", "World");
		Stars(game.pauseDialog.transform.FindChild("Frame").gameObject);
		game.gameOverDialog = Dialog<DialogHandler>("GameOverDialog", info, "Retry", "World");
		game.clearDialog = Dialog<ClearDialogHandler>("ClearDialog", info, "Next", "Retry", "World", "Ending");
		var clearFrame = game.clearDialog.transform.FindChild("Frame").gameObject;
		// The clear dialog's Ending button starts inactive, so it can't be found or clicked until
		// something shows it.
		Inactive(clearFrame.transform.FindChild("Ending").gameObject);
		Stars(Ui("Achievement", clearFrame));
		// Text1 to Text8 each get one character of the eight-character string, in order.
		for (int i = 1; i <= 8; i++) Text("Text" + i, game.clearDialog, "STAGECLR"[i - 1].ToString());
		var clear = game.clearDialog.GetComponent<ClearDialogHandler>();
		clear.clearParticle = Particle("ClearParticle", game.clearDialog);
		clear.clearParticle.transform.localPosition = new Vector3(-300, 0, 0);
		// The clear particle sits 300 left within the dialog and starts inactive.
		Inactive(clear.clearParticle.gameObject);

		// player
		var player = Go("Player");
		player.tag = "Player";
		player.layer = LayerMask.NameToLayer("Player");
		Add<SpriteRenderer>(player).sprite = Sprite("fairy");
		Add<CircleCollider2D>(player);
		Add<Rigidbody2D>(player).isKinematic = true;
		// The end of the Animator's Goal state is mapped to the OnEndClearAnimation message.
		Add<Animator>(player).stateEndEvents["Goal"] = "OnEndClearAnimation";
		Add<Pausable>(player);
		var playerController = Add<PlayerController>(player);
		game.player = player;
		Go("BlackHole", player, 0.3f, 0);
		var baloon = Go("Baloon", player, 0, 1.2f);
		Add<SpriteRenderer>(baloon);
		Add<BaloonController>(baloon);
		playerController.lifeBaloons = Sprites("baloon_", 5);
		playerController.crashParticle = Particle("CrashParticle", player);
		playerController.tasteParticle = Particle("TasteParticle", player);
		playerController.coinParticle = Particle("CoinParticle", player);
		playerController.defaultParticleMaterial = new Material { name = "particle_default" };
		playerController.candyParticleMaterial = new Material { name = "particle_candy" };
		// One texture serves all six splitter fields.
		playerController.defaultSplitter = playerController.candySplitter = playerController.chocolateSplitter = playerController.creamSplitter = playerController.snackSplitter = playerController.jellySplitter = new Texture2D { name = "splitter" };
		playerController.candyParticleCount = 20; playerController.candyParticleSize = 1f;

		// camera
		var camera = Go("Main Camera", null, 0, 0);
		camera.tag = "MainCamera";
		Add<Camera>(camera);
		var cameraController = Add<CameraController>(camera);
		cameraController.player = player;
		// The camera follows the player with an offset of 2.
		cameraController.offset = 2f;

		// stage
		var stage = Go("Stage");
		var stageController = Add<StageController>(stage);
		stageController.worldNo = world;
		stageController.stageNo = stageNo;
		game.stage = stage;
		// Ceiling and Ground get wall colliders at y 6 and -6, tagged Sky and Ground. Background
		// moves at half rate and has no wall or piece. Only Ground gets the Piece prefab
		// registered in Register.
		Scroller("Ceiling", stage, player, 1f, 6f, "Sky", "Roof", null);
		Scroller("Background", stage, player, 0.5f, 0f, null, null, null);
		Scroller("Ground", stage, player, 1f, -6f, "Ground", "Floor", Resources.Load<GameObject>("Prefabs/Piece"));

		// course
		var course = Go("Course");
		// Items stand at x = 4i + 2, that is 6, 10 and 14.
		for (int i = 1; i <= 3; i++) Trigger("Item" + i, course, 4f * i + 2f, "Item");
		// The checkpoint at x 20 has a Respawn child one unit up with its own non-trigger box.
		Add<BoxCollider2D>(Go("Respawn", Trigger("CheckPoint", course, 20f, "CheckPoint"), 0, 1f));
		// One SweetTrigger at x 40, tagged Untagged, watches for the Player tag and layer; the
		// launcher and LineMove2 both use it.
		var trigger = Trigger("Trigger", course, 40f, "Untagged");
		var sweetTrigger = Add<SweetTrigger>(trigger);
		sweetTrigger.targetTag = "Player";
		sweetTrigger.targetLayer = "Player";

		// Gimmicks are spaced four units apart from x 44 to 84, followed by the grouped spinners
		// at 88 and 94 and the goal at 110.
		var launcher = Obstacle<Launcher>("Launcher", course, 44f, 0f);
		launcher.bulletTrigger = sweetTrigger;
		// The bullet is a child of the launcher, half a unit above it, and the launcher's bullet
		// field names that object.
		var bullet = Obstacle<Bullet>("Bullet", launcher.gameObject, 0f, 0.5f);
		bullet.velocity = new Vector2(-4f, 3f);
		launcher.bullet = bullet.gameObject;
		var explosion = Obstacle<Explosion>("Explosion", course, 48f, 1f);
		explosion.bomb = Go("Bomb", explosion.gameObject);
		Add<SpriteRenderer>(explosion.bomb).sprite = Sprite("bomb");
		var expansion = Obstacle<Expansion>("Expansion", course, 52f, 0f);
		expansion.period = 2f; expansion.peakScale1 = new Vector2(1, 1); expansion.peakScale2 = new Vector2(1.5f, 1.5f);
		var wind = Obstacle<Wind>("Wind", course, 56f, 0f);
		wind.particle = Particle("WindParticle", wind.gameObject);
		Add<AreaEffector2D>(wind.gameObject).forceMagnitude = 10f;
		Obstacle<Orbit>("Orbit", course, 60f, 2f).angularVelocity = 0.25f;
		Spinner("Rotation", course, 64f, null);
		var lineMove = Obstacle<LineMove>("LineMove", course, 68f, 0f);
		lineMove.period = 2f; lineMove.distance = 2f; lineMove.direction = 90f;
		var lineMove2 = Obstacle<LineMove2>("LineMove2", course, 72f, 0f);
		lineMove2.distance = 2f; lineMove2.duration = 2f;
		lineMove2.trigger = sweetTrigger;
		var pendulum = Obstacle<Pendulum>("Pendulum", course, 76f, 3f);
		pendulum.duration = 2f; pendulum.angular = 60f;
		var pendulum2 = Obstacle<Pendulum2>("Pendulum2", course, 80f, 3f);
		pendulum2.duration = 2f; pendulum2.angular = 60f;
		var milestone = Obstacle<Milestone>("Milestone", course, 84f, 0f);
		milestone.particle = Particle("MilestoneParticle", milestone.gameObject);
		// Apart from the spinners, Milestone is the only obstacle here switched to a dynamic body.
		milestone.GetComponent<Rigidbody2D>().isKinematic = false;
		// GroupLeft and GroupRight share groupTag group1; the lone Rotation at 64 gets an empty
		// tag.
		Spinner("GroupLeft", course, 88f, "group1");
		Spinner("GroupRight", course, 94f, "group1");
		Trigger("Goal", course, 110f, "Goal");
	}

	/// <summary>
	/// Spinners turn at velocity 90 on a dynamic body with gravity off, and a null group becomes an
	/// empty tag.
	/// </summary>
	static void Spinner(string name, GameObject course, float x, string group)
	{
		var rotation = Obstacle<Rotation>(name, course, x, 0f);
		rotation.velocity = 90f;
		rotation.groupTag = group ?? string.Empty;
		var body = rotation.GetComponent<Rigidbody2D>();
		body.isKinematic = false;
		body.gravityScale = 0f;
	}

	/// <summary>
	/// Each scroller gets two panels, A at x 0 and B at x 20, both scaled 20 in x at height y, and
	/// two sprites named from the lowercased name plus an underscore. A wall is built only when a
	/// wall name is given, tagged with tag at the panels' height.
	/// </summary>
	static void Scroller(string name, GameObject stage, GameObject player, float rate, float y, string tag, string wall, GameObject piece)
	{
		var go = Go(name, stage);
		var scroller = Add<BackgroundScroller>(go);
		scroller.target = player;
		scroller.movingRate = rate;
		scroller.pieceObject = piece;
		scroller.sprites = Sprites(name.ToLowerInvariant() + "_", 2);
		scroller.currentBackground = Go(name + "A", go, 0, y);
		scroller.nextBackground = Go(name + "B", go, 20, y);
		foreach (var panel in new[] { scroller.currentBackground, scroller.nextBackground }) {
			panel.transform.localScale = new Vector3(20, 1, 1);
			Add<SpriteRenderer>(panel);
		}
		if (wall != null) {
			var w = Go(wall, go, 0, y);
			w.tag = tag;
			Add<BoxCollider2D>(w);
		}
	}
}
