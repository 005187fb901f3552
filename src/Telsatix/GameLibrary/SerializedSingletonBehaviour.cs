/*
 * Generic base whose sharedInstance passes "Singletons/" plus T's namespace-qualified name to
 * SharedMonoBehaviour<T>.InstantiateFromAsset, so Foo in namespace Bar gives "Singletons/Bar.Foo".
 */
using UnityEngine;
using Telsatix.GameLibrary;

namespace Telsatix.GameLibrary
{
    /// <summary>
    /// シリアライズ可能なシングルトンクラス<br/>
    /// シーン中に１つの参照があるシングルトンを取り扱う<br/>
    /// Prefabでのみ使用できる<br/>
    /// </summary>
    public class SerializedSingletonBehaviour<T> : UnityEngine.MonoBehaviour where T : UnityEngine.MonoBehaviour
    {
        public static T sharedInstance {
            get {
                return SharedMonoBehaviour<T>.InstantiateFromAsset("Singletons/" + typeof(T).ToString());
            }
        }
    }
}
