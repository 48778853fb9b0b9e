/*
 * Keeps two background pieces tiling endlessly behind a moving target, and shifts the whole
 * scroller by a fraction of the target's travel. OnReset measures one piece's width from its
 * SpriteRenderer and lines both pieces up at the target, so it must run before Update relies on
 * backgroundWidth. Each frame, Update swaps the current and next pieces when the target crosses a
 * threshold and moves the piece left behind to the other side. SetTexture keeps the two pieces'
 * sprites consecutive in the sprites array. FixedUpdate separately moves this object by the
 * target's x distance from its first seen position, times movingRate.
 */
using UnityEngine;

public class BackgroundScroller : MonoBehaviour {
	// 追従対象のオブジェクト
	public GameObject target;
	// 現在表示中の背景
	public GameObject currentBackground;
	// ループして表示する次の背景
	public GameObject nextBackground;
	// 背景画像・幅
	private float backgroundWidth;
	// 背景に使用するスプライトの配列
	public Sprite[] sprites;
	// 現在表示している背景のスプライト番号
	private int currentTexture;
	// 背景の移動速度
	public float movingRate;
	// 背景の拡張オブジェクト
	public GameObject pieceObject;
	// 移動開始時の対象の位置
	private Vector3? startPosition;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// 対象がinspectorで決定していないときは処理しない
		if (target != null) {
			// 移動開始時の位置を取得する
			if (startPosition == null) {
				// Whichever of Update or FixedUpdate runs first records the start position, so
				// FixedUpdate never reads startPosition.Value while it is empty.
				startPosition = target.transform.position;
			}

			// 対象が背景の中央を越えたら背景を入れ替える
			if (target.transform.position.x >= nextBackground.transform.position.x + backgroundWidth / 2) {
				// The target has passed the next piece's threshold, so the next piece becomes
				// current. The old current is moved one width to its right, overlapping it by 0.01
				// units, and the sprite index steps forward.
				GameObject temporaryObject =  currentBackground;
				currentBackground = nextBackground;
				nextBackground = temporaryObject;
				nextBackground.transform.position = new Vector3(
					currentBackground.transform.position.x + backgroundWidth - 0.01f, 
					nextBackground.transform.position.y,
					0
				);
				SetTexture(currentTexture + 1);
			} else if (target.transform.position.x <= currentBackground.transform.position.x + backgroundWidth /2) {
				// Moving back: the next piece is first placed one width to the left of current,
				// again overlapping by 0.01. The two are then swapped, so the new current is on
				// the left and the sprite index steps back.
				nextBackground.transform.position = new Vector3(
					currentBackground.transform.position.x - backgroundWidth + 0.01f, 
					nextBackground.transform.position.y,
					0
				);
				GameObject temporaryObject =  currentBackground;
				currentBackground = nextBackground;
				nextBackground = temporaryObject;
				SetTexture(currentTexture - 1);
			}
		}
	}

	// FixedUpdate is called once per physic calc rate
	void FixedUpdate () {
		// 対象が決定しているときのみ。追従するコードを記述
		if (target != null) {
			// 移動開始時の位置を取得する
			if (startPosition == null) {
				startPosition = target.transform.position;
			}

			float distance_x = (target.transform.position.x - startPosition.Value.x);
			
			// Only x follows the target; y and z are forced to 0. Example: with movingRate 0.5 and
			// the target 10 units right of its start, this object sits at x = 5.
			this.transform.position = new Vector3(distance_x * movingRate, 0, 0);
		}
	}

	public void OnReset() {
		// 背景の一枚分の幅を求める
		backgroundWidth = currentBackground.GetComponent<SpriteRenderer>().bounds.size.x;
		// 背景を一枚分左にずらす
		currentBackground.transform.position = new Vector3(
			target.transform.position.x - backgroundWidth,
			currentBackground.transform.position.y,
			0);
		// The next piece starts 0.01 units left of the target, overlapping the current piece,
		// which ends one width behind the target.
		nextBackground.transform.position = new Vector3(
			target.transform.position.x - 0.01f,
			currentBackground.transform.position.y,
			0);
		// 表示するスプライトを一枚目の設定にする
		SetTexture(0);
	}

	public void SetTexture(int next) {
		// With an empty sprites array, both pieces keep whatever sprites they already have.
		if (sprites.Length > 0) {
			// 現在表示している背景のテクスチャを更新
			currentTexture = (next + sprites.Length) % sprites.Length;
			currentBackground.GetComponent<SpriteRenderer>().sprite = sprites[currentTexture];
			// 次に表示する背景のテクスチャを更新
			nextBackground.GetComponent<SpriteRenderer>().sprite = sprites[((currentTexture + 1) % sprites.Length)];
		}		
	}
}
