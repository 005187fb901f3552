/*
 * On awake, sets the orthographic size so the visible width matches what baseCameraSize shows at
 * the base screen aspect, for any current aspect.
 */
using UnityEngine;

// 出来上がったUIに対して、カメラのorthographicSizeが推奨サイズで納得いかない時に調整する
// 調整方法は、出来上がったUIを見比べて推奨サイズのカメラでアスペクト16:9になっていない時、
// baseScreenWidth, baseScreenHeightとcameraSizeを指定すれば、
// appleSideなどの16:9でない端末でも合っているUIサイズにしたい

public class CameraSizeFixer : MonoBehaviour {

    // スクリーンのサイズをエディタ上で調整したときサイズが変わるので、
    // オリジナルの値でないとか正しく計算できない
    [SerializeField]
    double baseScreenWidth;

    [SerializeField]
    double baseScreenHeight;

    // 新しく調整したいサイズに
    [SerializeField]
    double baseCameraSize;

    void Awake()
    {
        // 16:9のアスペクトかつbaseScreen基準で計算
        double halfWidth = baseCameraSize * (baseScreenWidth / baseScreenHeight);

        // アスペクトが推奨通りではない時に、補正
        double orthographicSize = halfWidth / ((double)Screen.width / Screen.height);

        camera.orthographicSize = (float)orthographicSize;
    }


}
