/*
 * Finds the Ceiling, Background and Ground child scrollers when it wakes and builds a StageInfo
 * from the inspector's world and stage numbers. OnReset passes a reset on to all three scrollers,
 * and Stage returns the info.
 */
using UnityEngine;
using UnityEngine.UI;

/*********************************************************************
 * ステージ全体の動きのスクリプト
 *********************************************************************/
public class StageController : MonoBehaviour
{
	private BackgroundScroller ceiling;
	private BackgroundScroller background;
	private BackgroundScroller ground;

	public int worldNo;
	public int stageNo;
	public Sprite stageTitle;
	private StageInfo stage;

	//初期化
	void Awake()
	{
		ceiling    = transform.FindChild("Ceiling").gameObject.GetComponent<BackgroundScroller>();
		background = transform.FindChild("Background").gameObject.GetComponent<BackgroundScroller>();
		ground     = transform.FindChild("Ground").gameObject.GetComponent<BackgroundScroller>();

		// The numbers are copied at Awake, so later changes in the inspector are not seen.
		stage = new StageInfo();
		stage.WorldNo = worldNo;
		stage.StageNo = stageNo;
	}

	//開始時の処理
	void Start()
	{		
	}
	
	//毎フレームの処理
	void Update()
	{		
	}

	// リセットボタン押下時の処理
	public void OnReset()
	{
		ceiling.OnReset();
		background.OnReset();
		ground.OnReset();
	}
	
	public StageInfo Stage
	{
		get
		{
			return this.stage;
		}
	}
}
