using UnityEngine;

// スプリットするオブジェクト(メイン、ボスが持つ)

public class SplitObjectHolder : MonoBehaviour {

}
