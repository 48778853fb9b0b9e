// The scenes and prefabs of the game, put together in code: just the objects, children, tags, layers,
// components and field values the scripts look up or are given, with each button joined to its handler.
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
	/// <summary>
	/// Besides the four named scenes, one stage scene is registered per world and per entry of
	/// DataController.StageOrder (six per world), under the name Taste.GetStageScene gives.
	/// </summary>
	public static void Register()
	{
		Engine.RegisterScene("Title", Title);
		Engine.RegisterScene("Opening", Opening);
		Engine.RegisterScene("WorldSelect", WorldSelect);
		Engine.RegisterScene("Ending", Ending);
		for (int w = 1; w <= Taste.WorldCount; w++)
			foreach (int s in DataController.StageOrder) {
				// The for variable w is one variable shared by every lambda, so without this copy
				// each stage scene would be built with the value w has after the loop. The copies
				// give each lambda its own world and stage.
				int world = w, stage = s;
				Engine.RegisterScene(Taste.GetStageScene(w, s), () => Stage(world, stage));
			}
		// Prefabs are registered as factories under resource paths; the stage scene loads
		// Prefabs/Piece through Resources.Load for its ground scroller.
		Engine.RegisterPrefab("Prefabs/MessageBoxCanvas", () => { var c = Ui("MessageBoxCanvas"); c.AddComponent<Canvas>(); return c; });
		Engine.RegisterPrefab("Prefabs/MessageBox", MessageBoxPrefab);
		Engine.RegisterPrefab("Prefabs/Loading", () => Image("Loading", null, "loading").gameObject);
		// Break-Dummy and Piece reuse the obstacle builder with no parent at the origin, so they
		// get its tag, layer, physics and a sprite named from the lowercased name.
		Engine.RegisterPrefab("Prefabs/Break-Dummy", () => Obstacle<Gimmick>("Break-Dummy", null, 0, 0).gameObject);
		Engine.RegisterPrefab("Prefabs/Piece", () => Obstacle<Gimmick>("Piece", null, 0, 0).gameObject);
	}

	/// <summary>
	/// Title and WorldSelect call this; Opening, Ending and the stage scenes don't, so those scenes
	/// have no PopupManager or TasteCommon object.
	/// </summary>
	static void Common()
	{
		Add<PopupManager>(Go("PopupManager"));
		Add<TasteCommon>(Go("TasteCommon"));
	}

	static GameObject MessageBoxPrefab()
	{
		var box = Popup<MessageBox>("MessageBox", null, false);
		// The box's root is activated explicitly so the prefab comes out active.
		box.gameObject.SetActive(true);
		var frame = Frame(box);
		box.message = Text("Message", frame);
		box.buttons = Ui("Buttons", frame);
		((RectTransform)box.buttons.transform).sizeDelta = new Vector2(400, 60);
		box.okButton = Button("OK", box.buttons, box, "OnOkButtonDown", "");
		box.cancelButton = Button("Cancel", box.buttons, box, "OnCancelButtonDown", "");
		// Minimum text height 60, 10 between text and buttons, 20 above and below, and 100 for the
		// two-button placement.
		box.textMinHeight = 60; box.spaceTextButton = 10; box.topSpace = 20; box.bottomSpace = 20; box.twoButtonPosition = 100;
		return box.gameObject;
	}

	// ---------- Title
	static void Title()
	{
		Common();
		var canvas = Canvas();
		var mgr = Add<InitMGR>(Go("InitMGR"));
		// Tapping to start is modelled as a button whose click calls OnWorldSelect; the manager
		// keeps only its GameObject.
		mgr.tapToStartArea = Button("TapToStart", canvas, mgr, "OnWorldSelect").gameObject;
		Button("Option", canvas, mgr, "OnOptionClick");
		// The Rec button and, further down, the version text start inactive, so find and click
		// can't reach them until something activates them.
		mgr.RecButton = Inactive(Button("Rec", canvas, mgr, "OnRecClick").gameObject);
		Button("Share", canvas, mgr, "OnTwitterClick");
		Button("Achievement", canvas, mgr, "OnAchievementClick");
		mgr.google = Button("googleplus", canvas, mgr, "OnGooglePlusClick");
		Button("Dortedor", canvas, mgr, "OnDortedorClick");
		Button("Garvevik", canvas, mgr, "OnGarvevikClick");
		var info = Ui("Info", canvas, 0, -900);
		mgr.idText = Text("Id", info);
		mgr.versionText = Text("Version", info);
		Inactive(mgr.versionText.gameObject);

		var option = Popup<OptionDialog>("OptionDialog", canvas);
		var optionFrame = Frame(option);
		option.on = Sprite("option_on"); option.off = Sprite("option_off");
		option.bgmButton = Button("BGM", optionFrame, option, "OnBGMClick");
		option.seButton = Button("SE", optionFrame, option, "OnSEClick");
		Button("Copyright", optionFrame, option, "OnCopyrightClick");
		Button("Inquiry", optionFrame, option, "OnInquiryClick");
		Button("Agreement", optionFrame, option, "OnAgreementClick");
		Button("Review", optionFrame, option, "OnReviewClick");
		Button("Relation", optionFrame, option, "OnRelationClick");
		mgr.optionDialog = option;

		var copyright = Popup<CopyrightDialog>("CopyrightDialog", canvas);
		copyright.information = Text("Information", Frame(copyright));
		option.copyrightDialog = copyright;

		var inquiry = Popup<InquiryDialog>("InquiryDialog", canvas);
		Button("Inquiry", Frame(inquiry), inquiry, "OnInquiryClick");
		option.inquiryDialog = inquiry;

		var relation = Popup<RelationDialog>("RelationDialog", canvas);
		Button("Get", Frame(relation), relation, "OnGetRelationClick");
		Button("Input", Frame(relation), relation, "OnInputRelationClick");
		option.relationDialog = relation;

		var showConfirm = Popup<ShowRelationConfirmDialog>("ShowRelationConfirmDialog", canvas);
		Button("Confirm", Frame(showConfirm), showConfirm, "OnConfirmClick");
		relation.showConfirm = showConfirm;
		var show = Popup<ShowRelationDialog>("ShowRelationDialog", canvas);
		show.relationCode = Text("Code", Frame(show));
		show.password = Text("Password", Frame(show));
		showConfirm.showRelation = show;

		var inputConfirm = Popup<InputRelationConfirmDialog>("InputRelationConfirmDialog", canvas);
		Button("Confirm", Frame(inputConfirm), inputConfirm, "OnInputConfirmClick");
		relation.inputConfirm = inputConfirm;
		var input = Popup<InputRelationDialog>("InputRelationDialog", canvas);
		// The relation code and password are plain InputFields, which the host's type command
		// fills.
		input.inputRelationCode = Add<InputField>(Ui("Code", Frame(input)));
		input.inputPassword = Add<InputField>(Ui("Password", Frame(input)));
		input.errorMessage = Text("Error", Frame(input));
		Button("Load", Frame(input), input, "OnRelationLoadClick");
		inputConfirm.inputRelation = input;

		var rec = Popup<RecDialog>("RecDialog", canvas);
		var recFrame = Frame(rec);
		rec.on = Sprite("mic_on"); rec.off = Sprite("mic_off");
		rec.startSprite = Sprite("rec_start"); rec.stopSprite = Sprite("rec_stop");
		rec.micEnableButton = Button("Mic", recFrame, rec, "OnToggleMicStatus");
		rec.recStart = Button("Start", recFrame, rec, "OnToggleRec");
		// The record label is a child of the Start button, not of the frame.
		rec.recText = Text("Text", rec.recStart.gameObject);
		Button("Watch", recFrame, rec, "OnWatchVideo");
		mgr.recDialog = rec;
	}

	// ---------- Opening and Ending
	static GameObject Captions<T>(string name, int count, out T mgr, out GameObject background) where T : MonoBehaviour
	{
		var canvas = Canvas();
		var go = Go(name);
		mgr = Add<T>(go);
		background = Image("Background", canvas, "background").gameObject;
		for (int i = 1; i <= count; i++) {
			var text = Text("Text" + i, canvas, "(caption " + i + ")");
			Add<textcontroller>(text.gameObject).controller = go;
			typeof(T).GetField("text" + i).SetValue(mgr, text.gameObject);
		}
		return canvas;
	}

	static void Opening()
	{
		// Opening has six captions and a second background; Ending, below, has sixteen captions
		// and only the shared background.
		var canvas = Captions<OpeningMGR>("OpeningMGR", 6, out var mgr, out var background);
		mgr.background = background;
		mgr.background1 = Image("Background1", canvas, "op_1_2").gameObject;
	}

	static void Ending()
	{
		Captions<EndingMGR>("EndingMGR", 16, out var mgr, out var background);
		mgr.background = background;
	}

	// ---------- WorldSelect
	static void WorldSelect()
	{
		Common();
		var canvas = Canvas();
		var mgr = Add<WorldSelectMGR>(Go("WorldSelectMGR"));
		mgr.info = Text("Stars", canvas);
		mgr.piece = Text("Piece", canvas);
		// One button per world, each calling OnWorld{n}Click. Buttons step 100 right from x -300
		// and alternate between y 0 and 200: world 3 (i = 2) sits at (-100, 0), world 4 at (0,
		// 200).
		mgr.worldButtons = new Button[Taste.WorldCount];
		for (int i = 0; i < Taste.WorldCount; i++) {
			mgr.worldButtons[i] = Button("World" + (i + 1), canvas, mgr, "OnWorld" + (i + 1) + "Click");
			mgr.worldButtons[i].transform.localPosition = new Vector3(-300 + 100 * i, 200 * (i % 2), 0);
			// Every world button gets an empty labels child.
			Ui("labels", mgr.worldButtons[i].gameObject);
		}
		Button("Tutorial", canvas, mgr, "OnTutorialClick");
		Button("Gallery", canvas, mgr, "OnGalleryClick");
		Button("Back", canvas, mgr, "OnTitleBackClick");
		var player = Ui("Player", canvas, 0, -60);
		mgr.player = Add<WorldSelectPlayer>(player);
		// The fairy image goes on the same object as WorldSelectPlayer.
		Add<Image>(player).sprite = Sprite("fairy");

		mgr.worldNotification = Popup<Popup>("WorldNotification", canvas);
		Text("Message", Frame(mgr.worldNotification), "新しいワールドが開放されました");

		var gallery = Popup<GalleryDialog>("GalleryDialog", canvas);
		var galleryFrame = Frame(gallery);
		gallery.disabledButton = Sprite("gallery_disabled"); gallery.endingButton = Sprite("gallery_ending");
		gallery.galleryButtonOff = Sprite("gallery_off");
		gallery.galleryButtonImage1 = Sprite("gallery_image1"); gallery.galleryButtonImage2 = Sprite("gallery_image2");
		gallery.ed = Button("Ending", galleryFrame, gallery, "OnEndingClick");
		gallery.image1 = Button("Image1", galleryFrame, gallery, "OnGalleryImage1Click");
		gallery.image2 = Button("Image2", galleryFrame, gallery, "OnGalleryImage2Click");
		Button("Opening", galleryFrame, gallery, "OnOpeningClick");
		gallery.lockImage1 = Text("Lock", gallery.image1.gameObject);
		gallery.lockImage2 = Text("Lock", gallery.image2.gameObject);
		// Nine and sixteen masks: the same counts as the star thresholds DataController lists for
		// gallery images 1 and 2.
		gallery.image1Dialog = GalleryImage(canvas, 1, 9);
		gallery.image2Dialog = GalleryImage(canvas, 2, 16);
		mgr.gallery = gallery;

		var notice = Popup<GalleryNotificationDialog>("GalleryNotification", canvas);
		notice.message = Text("Message", Frame(notice));
		notice.gallery = gallery;
		Button("Gallery", Frame(notice), notice, "OnGalleryClick");
		mgr.galleryNotification = notice;

		var tutorial = Popup<TutorialDialog>("TutorialDialog", canvas);
		var tutorialFrame = Frame(tutorial);
		tutorial.page1 = Ui("Page1", tutorialFrame);
		// The tutorial opens on page 1; page 2 starts inactive.
		tutorial.page2 = Inactive(Ui("Page2", tutorialFrame));
		tutorial.tutorial1 = Add<Tutorial1>(Image("Hint1", tutorial.page1, "finger").gameObject);
		tutorial.tutorial1.arrow = Image("Arrow", tutorial.page1, "arrow").gameObject;
		tutorial.tutorial2 = Add<Tutorial2>(Image("Hint2", tutorial.page1, "finger").gameObject);
		tutorial.tutorial2.arrow = Image("Arrow2", tutorial.page1, "arrow").gameObject;
		tutorial.tutorial3 = Add<Tutorial3>(Image("Hint3", tutorial.page1, "finger").gameObject);
		tutorial.tutorial3.arrow = Image("Arrow3", tutorial.page1, "arrow").gameObject;
		var hint4 = Image("Hint4", tutorial.page2, "hint4").gameObject;
		tutorial.tutorial4 = Add<Tutorial4>(hint4);
		tutorial.tutorial4.anim = Add<Animator>(hint4);
		// The hint animator starts in its Loop state.
		tutorial.tutorial4.anim.entryState = "Loop";
		tutorial.tutorial5 = Add<Tutorial5>(Image("Hint5", tutorial.page2, "finger").gameObject);
		Button("Next", tutorialFrame, tutorial, "OnNextPage");
		mgr.tutorialDialog = tutorial;

		var select = Popup<StageSelectDialog>("StageSelectDialog", canvas);
		var selectFrame = Frame(select);
		select.title = Image("Title", selectFrame);
		select.background = Image("Background", selectFrame);
		// Nine star images per row, the number of achievement bits in three stages.
		select.normalStars = new Image[9];
		select.hardStars = new Image[9];
		for (int i = 0; i < 9; i++) {
			select.normalStars[i] = Image("NormalStar" + (i + 1), selectFrame);
			select.hardStars[i] = Image("HardStar" + (i + 1), selectFrame);
		}
		select.nextWorldPanel = Ui("NextWorld", selectFrame);
		select.nextWorldInfo = Text("Need", select.nextWorldPanel);
		select.checkStage3 = Ui("CheckStage3", select.nextWorldPanel);
		select.checkStar = Ui("CheckStar", select.nextWorldPanel);
		select.stageOn = Sprite("stage_on"); select.stageOff = Sprite("stage_off");
		select.normalStages = new Button[3];
		select.hardStages = new Button[3];
		for (int i = 0; i < 3; i++) {
			// Buttons Stage11..13 and Stage21..23 call OnStage11..OnStage23, using the same stage
			// numbers as DataController.StageOrder.
			select.normalStages[i] = Button("Stage1" + (i + 1), selectFrame, select, "OnStage1" + (i + 1));
			select.hardStages[i] = Button("Stage2" + (i + 1), selectFrame, select, "OnStage2" + (i + 1));
		}
		mgr.stageSelect = select;

		var confirm = Popup<StageConfirmDialog>("StageConfirmDialog", canvas);
		var confirmFrame = Frame(confirm);
		confirm.star1 = Image("Star1", confirmFrame); confirm.star2 = Image("Star2", confirmFrame); confirm.star3 = Image("Star3", confirmFrame);
		confirm.title = Image("Title", confirmFrame); confirm.titleNum = Image("TitleNum", confirmFrame);
		confirm.starOn = Sprite("star_on"); confirm.starOff = Sprite("star_off");
		confirm.textNormal = Sprite("text_normal"); confirm.textHard = Sprite("text_hard");
		// Three stage-number sprites for the confirm dialog's title.
		confirm.stageNo = Sprites("stage_no_", 3);
		Button("Start", confirmFrame, confirm, "OnStageConfirmClick");
		select.stageConfirm = confirm;
	}

	static GalleryImageDialog GalleryImage(GameObject canvas, int imageNo, int pieces)
	{
		// Each piece gets a Mask image with a Condition child holding a count text; mask i+1 is
		// stored at masks[i].
		var dialog = Popup<GalleryImageDialog>("GalleryImage" + imageNo, canvas);
		dialog.imageNo = imageNo;
		Image("Picture", Frame(dialog), "gallery_" + imageNo);
		dialog.masks = new GameObject[pieces];
		for (int i = 0; i < pieces; i++) {
			dialog.masks[i] = Image("Mask" + (i + 1), Frame(dialog), "mask").gameObject;
			Text("count", Ui("Condition", dialog.masks[i]));
		}
		return dialog;
	}
}
