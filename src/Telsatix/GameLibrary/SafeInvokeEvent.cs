/*
 * Extensions that raise an EventHandler only when it has subscribers; because they are extension
 * methods, they can be called on a null handler.
 */
using System;

namespace Telsatix.GameLibrary
{
    /// <summary>
    /// イベントが設定されていない場合でも呼び出し可能なクラス
    /// </summary>
    public static class SafeInvokeEvent
    {
        public static void SafeInvoke(this EventHandler handler, object sender, EventArgs e)
        {
            // The local copy makes the delegate that was null-checked the same one that is
            // invoked.
            var copy = handler;
            if (copy != null) {
                copy(sender, e);
            }
        }

        public static void SafeInvoke<E>(this EventHandler<E> handler, object sender, E e) where E : EventArgs
        {
            var copy = handler;
            if (copy != null) {
                copy(sender, e);
            }
        }
    }
}
