/*
 * Runs the world select screen. Start sets up sound, shows the star total, shows any pending
 * new-world and new-gallery notices, and turns the buttons of locked worlds into buttons that only
 * play a rejection sound. Picking an open world blocks input, runs the player's move animation
 * onto that button, then opens the stage select dialog; the dialog's callback blocks input again
 * while the player resets. Every block pairs jammer.Enable with Taste.TapEnabled = false and is
 * undone inside the matching animation callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorldSelectMGR : MonoBehaviour
{
	public Text info;
	public Text piece;
    public Button[] worldButtons;
    public TutorialDialog tutorialDialog;
    public StageSelectDialog stageSelect;
	public GalleryDialog gallery;
    public Popup worldNotification;
    public GalleryNotificationDialog galleryNotification;
    public WorldSelectPlayer player;

    private InputJammer jammer;
    
	// Use this for initialization
	void Start () {
        Taste.Initialize();
        TasteSound.Initialize();
        TasteSound.SetSE(SoundEffect.TapOk, SoundEffect.TapNo, SoundEffect.TapOkBig);
        TasteSound.SetBGM(BackGroundMusic.MainTheme);
        TasteSound.Load();
        TasteSound.PlayBGM(BackGroundMusic.MainTheme, true);
		jammer = InputJammer.Create();
		// Count padded to three digits, e.g. 7 shows as "x 007"; PadLeft never truncates, so 1000
		// would show all four digits.
		info.text = "x " + DataController.CountAllStar().ToString().PadLeft(3, '0');

		// アプリ起動時のワールドの解放ダイアログの表示
		bool isOpenNewWorld = false;

		// The flag is cleared and saved before the popup shows, so the notice is not repeated on
		// the next launch.
		if (DataController.GetOpenNewWorld () > 0) {
			DataController.ClearOpenNewWorld ();
			Garvevik.SaveDataManager.Save ();
			isOpenNewWorld = true;
		}

        // ギャラリーの解放ダイアログの表示
        int newGallery = DataController.GetNewGalleryNotification();

        if (newGallery > 0)
        {

            // Same clear-then-save order as the world notice, done before either dialog is shown.
            DataController.ClearNewGalleryNotification();
            Garvevik.SaveDataManager.Save();

            if (isOpenNewWorld)
            {
                // When both notices are due, the gallery dialog is opened from the world popup's
                // callback so the two show one after the other rather than together.
                Popup.Show(null, worldNotification, () =>
                {

                    GalleryNotificationDialog.Show(null, galleryNotification, newGallery);

                });

            }
            else
            {

                GalleryNotificationDialog.Show(null, galleryNotification, newGallery);


            }

        }
        else if (isOpenNewWorld)
        {

            Popup.Show(null, worldNotification);

        }
        
        // worldButtons[i] belongs to world i + 1, so world 1 is index 0 and GetWorldStatus takes
        // the 1-based number.
        for (int i=0; i < worldButtons.Length; ++i)
        {

            if (!DataController.GetWorldStatus(i + 1))
            {

                Button button = worldButtons[i];


                // Replacing the event object drops every listener already on the button, including
                // ones set in the Inspector, so a locked world cannot open its stages.
                button.onClick = new Button.ButtonClickedEvent();
                
                button.onClick.AddListener(() =>
                {
            
                    TasteSound.PlaySE(SoundEffect.TapNo);

                });

                // Each world button needs a PressEffect; without one, press is null and the next
                // line throws.
                PressEffect press = button.GetComponent<PressEffect>();

                press.buttonType = ButtonType.Negative;

                // Locked art is loaded by index, e.g. world 3 loads the sprite "button3" from
                // Resources.
                button.image.sprite = Resources.Load<Sprite>("button" + (i + 1));

                // Only a direct child named labels is hidden; if none exists the step is skipped.
                Transform label = button.transform.FindChild("labels");

                if (label != null)
                {
                    label.gameObject.SetActive(false);
                }

            }


        }


	}

    
	public void OnTutorialClick()
	{
        TasteSound.PlaySE(SoundEffect.TapOk);

        Popup.Show(null, tutorialDialog);


	}

    public void OnWorld1Click()
    {
        TasteSound.PlaySE(SoundEffect.TapOk);

        OpenWorldAnimation(1);
    }

    public void OnWorld2Click()
    {
        TasteSound.PlaySE(SoundEffect.TapOk);

        OpenWorldAnimation(2);
    }
    public void OnWorld3Click()
    {
        TasteSound.PlaySE(SoundEffect.TapOk);

        OpenWorldAnimation(3);
    }
    public void OnWorld4Click()
    {
        TasteSound.PlaySE(SoundEffect.TapOk);

        OpenWorldAnimation(4);
    }
    public void OnWorld5Click()
    {
        TasteSound.PlaySE(SoundEffect.TapOk);

        OpenWorldAnimation(5);
    }

    public void OnWorld6Click()
    {
        TasteSound.PlaySE(SoundEffect.TapOk);

        OpenWorldAnimation(6);
    }
    public void OnWorld7Click()
    {
        TasteSound.PlaySE(SoundEffect.TapOk);

        OpenWorldAnimation(7);
    }



	public void OnTitleBackClick()
	{
        TasteSound.PlaySE(SoundEffect.TapNo);

		Taste.LoadLevel("Title");
	}

    /// <summary>
    /// world is 1-based, so world 1 animates toward worldButtons[0].
    /// </summary>
    void OpenWorldAnimation(int world)
    {

        jammer.Enable();
        Taste.TapEnabled = false;

        // Input stays blocked until the move finishes and is re-enabled before the stage dialog
        // opens, so the dialog receives taps.
        player.Play(worldButtons[world - 1].gameObject, () =>
        {

            Taste.TapEnabled = true;
            jammer.Disable();


            
            // The callback passed here blocks input again while the player returns home, and
            // unblocks once Reset's own callback runs.
            StageSelectDialog.Show(null, stageSelect, world, () =>
            {
                
                jammer.Enable();
                Taste.TapEnabled = false;

                player.Reset(() =>
                {

                    Taste.TapEnabled = true;
                    jammer.Disable();
                    
                });

            });

            
        });

    }

    public void OnGalleryClick()
    {

        TasteSound.PlaySE(SoundEffect.TapOk);


        Popup.Show(null, gallery);

    }
}
