using UnityEngine;


/// <summary>
/// スウィートパターン
/// </summary>
internal struct SweetPattern
{

	/// <summary>
	/// パーティクルのマテリアル
	/// </summary>
	public Material ParticleMaterial;
	/// <summary>
	/// パーティクルの数
	/// </summary>
	public int ParticleCount;
	/// <summary>
	/// パーティクルのサイズ
	/// </summary>
	public float ParticleSize;
	/// <summary>
	/// スプリッターのテクスチャ
	/// </summary>
	public Texture2D Splitter;
	/// <summary>
	/// 食感の効果音
	/// </summary>
	public SoundEffect[] TastingSE;

}
