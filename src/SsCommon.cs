/*
 * Shared enums and interfaces describing sprite animation data: format versions, play direction,
 * part and attribute kinds, interpolation and blend settings. A bit-packed shader selector
 * combines the color, alpha and material-color blend choices. Most enums end with Num, which
 * equals the count of real entries before it.
 */
using System;

//=========================================================================================
/// <summary>
/// フォーマットバージョン
/// </summary>
/// <remarks>バイナリ破壊時は旧Ver.を残してください。互換が維持できる場合は追記してください。</remarks>
public enum SsAnimeFormatVersion
{
	/// <summary>
	/// Values rise in declaration order: V200 = 8&lt;&lt;14 = 131072, V300 = 196608, V315 = 0x31500
	/// = 201984, V320 = 204800, V332 = 209408, V400 = 262144.
	/// </summary>
	V100 = 0x00010070,

	V199 = 0x00019900,
	V200 = 8 << 14,
	V300 = 12 << 14,
	V315 = 0x00031500,
	V320 = 200 << 10,
	V332 = 0x00033200,
	V400 = 16 << 14,
}

public enum SsSceneFormatVersion
{
	/// <summary>
	/// Scene versions use the same values as the anime versions of the same names.
	/// </summary>
	V300 = 12 << 14,
	V315 = 0x00031500,
	V320 = 200 << 10,
	V332 = 0x00033200,
}

//=========================================================================================
/// <summary>
/// 再生方向
/// </summary>
public enum SsAnimePlayDirection
{
	/// <summary>
	/// Forward is zero, so an unset field reads as Forward.
	/// </summary>
	Forward = 0,		// 順再生
	Reverse,			// 逆再生
	RoundTrip,			// 往復
	ReverseRoundTrip,	// 逆往復
}

//=========================================================================================
/// <summary>
/// 属性値の型
/// </summary>
/// <remarks>
/// AttrKeyTuple.valueにキャッシュする型はstring以外にしてください。
/// </remarks>
public interface SsAttrValue
{
	bool HasValue { get; }
	int RefKeyIndex {get;set;}
	/// <summary>
	/// SetValue takes any object; turning it into the stored type is left to each implementer.
	/// </summary>
	void SetValue(object v);
}
public interface SsAttrValueInterface
{
	/// <summary>
	/// Clone returns the interface type, not the concrete implementer.
	/// </summary>
	SsAttrValueInterface Clone();
}

//=========================================================================================
/// <summary>
/// パーツの種類
/// </summary>
public enum SsPartType
{
	/// <summary>
	/// Num equals the count of part kinds, here 5.
	/// </summary>
	Normal = 0,	// 通常パーツ
	Root,		// ルートパーツ
	Null,		// 軸パーツ
	Bound,		// バウンディングエリア
	Sound,		// 音声再生パーツ
	Num,		// (終端を表す値です)
}

/// <summary>
/// 継承方法
/// </summary>
public enum SsInheritanceType
{
	Parent,		// 親パーツの継承
	Self,		// 自パーツで設定した値を使う
	Num,
}

/// <summary>
/// 再生元Anime種別
/// </summary>
public enum SsSourceObjectType
{
	Anim,		// 通常アニメ
	Root,		// ルートアニメ
	Null,		// 軸アニメ
	Num,
}

/// <summary>
/// 補間方法
/// </summary>
public enum SsInterpolationType
{
	None,		// なし
	Linear,		// 直線補間
	Hermite,	// ３次エルミート補間
	Bezier,		// ３次ベジェ補間
	Num,
}

/// <summary>
/// ブレンド方法
/// </summary>
public enum SsAlphaBlendOperation
{
	Non,		// 分離した場合のArray境界を表す値として/ 比較対象として利用しないでください
	Mix,		// 混合
	Mul,		// 乗算
	Add,		// 加算
	Sub,		// 減算
	Num,
}

/// <summary>
/// マテリアルカラーブレンド方法
/// </summary>
public enum SsMaterialColorBlendOperation
{
	Non,	// nonはsolをshaderに渡す方式の場合ないので比較しないでください
	Mul,
	Num,
}

//=========================================================================================
/// <summary>
///  属性のCastType
/// </summary>
public enum SsKeyCastType
{
	Int,
	Float,
	Bool,
	Hex,
	Degree,
	Other,
	Num,
}

//=========================================================================================
// color system
/// <summary>
/// カラーブレンド方法
/// </summary>
public enum SsColorBlendOperation
{
	Non,	// 分離した場合のArray境界を表す値として/ 比較対象として利用しないでください
	Mix,	// 混合
	Mul,	// 乗算
	Add,	// 加算
	Sub,	// 減算
	Num,
}

/// <summary>
/// カラーブレンドターゲット
/// </summary>
public enum SsColorBlendTarget
{
	None,
	Overall,
	Vertex,
	Num,
}

//=========================================================================================
/// <summary>
/// SHADERTYPE : シェーダーのセットアップ情報を構造体にパックしたので、
/// </summary>
[Flags]
public enum SsShaderType
{
	// color status
	NonColor	= 0,		// color same as vertex color
	/// <summary>
	/// Color sits in bits 0-3, alpha in bits 4-7 and material color in bit 8; e.g.
	/// MulColor|AddAlpha = 2 | 0x30 = 0x32.
	/// </summary>
	MixColor	= 1,
	MulColor	= 2,
	AddColor	= 3,
	SubColor	= 4,		// negative sub color
	ColorMask	= 0xf,

	// alpha status
	AlphaShift	= 4,
	NonAlpha	= 0 << SsShaderType.AlphaShift,		// alpha same as vertex color
	MixAlpha	= 1 << SsShaderType.AlphaShift,
	MulAlpha	= 2 << SsShaderType.AlphaShift,
	AddAlpha	= 3 << SsShaderType.AlphaShift,
	SubAlpha	= 4 << SsShaderType.AlphaShift,
	AlphaMask	= 0xf << SsShaderType.AlphaShift,

	// matrialColor
	MatColShift		= 8,
	NonMatColor		= 0 << SsShaderType.MatColShift,
	MulMatColor		= 1 << SsShaderType.MatColShift,

	/// <summary>
	/// Mask = 0x00f | 0x0f0 | 0x100 = 0x1ff, covering every field.
	/// </summary>
	Mask   = SsShaderType.ColorMask | SsShaderType.AlphaMask | SsShaderType.MulMatColor,
	/// <summary>
	/// Num counts combinations, not the largest packed value, which reaches 4 | 0x40 | 0x100 =
	/// 0x144.
	/// </summary>
	Num   = (5 * 5 * 2),	// 5 * 5 * 2 = 50
}

[Flags]
public enum SsSoundKeyFlags
{
	/// <summary>
	/// Bits combine, e.g. Note|Volume = 3.
	/// </summary>
	Note = 0x01,
	Volume = 0x02,
	UserData = 0x04,
}

public enum UseUnifiedShaderEnum
{
	/// <summary>
	/// Default is zero, so an unset field reads as Default rather than Yes or No.
	/// </summary>
	Default = 0,
	Yes,
	No,
}
