/*
 * Animates this transform's world position and local scale toward targets with per-frame
 * coroutines, each closing a fraction of the remaining gap set by a caller-supplied divisor.
 * BeginMove and BeginResize restart their own coroutine by name, passing target, delay and divisor
 * in the context struct. The moving and resizing flags make FinishedAnimation fire only when
 * neither coroutine is still running, and it is then cleared so each subscription fires at most
 * once.
 */
using System;
using System.Collections;
using UnityEngine;

public class AnimateTransform : MonoBehaviour
{
    public event EventHandler FinishedAnimation;

    private struct AnimationContext
    {
        public readonly Vector3 Target;
        public readonly float Delay;
        public readonly Func<float, float> DivisorFromMagnitude;

        public
        AnimationContext(Vector3 target, float delay, Func<float, float> divisorFromMagnitude)
        {
            this.Target = target;
            this.Delay = delay;
            this.DivisorFromMagnitude = divisorFromMagnitude;
        }
    }

    private bool moving = false;
    private bool resizing = false;

    /// <summary>
    /// Animation stops once the squared distance is at or below this, so with 1.0 it ends within
    /// one unit of the target.
    /// </summary>
    protected float finishedSqrMag = 1.0f;

    public void
    BeginMove(Vector3 targetPositionWorld, float afterTime, Func<float, float> divisorFromMagnitude)
    {
        // Stopping by name only ends coroutines started by name, which is why StartCoroutine also
        // uses the string form.
        this.StopCoroutine("_Move");
        this.StartCoroutine("_Move", new AnimationContext(targetPositionWorld, afterTime, divisorFromMagnitude));
    }

    public void
    BeginResize(Vector3 targetScaleLocal, float afterTime, Func<float, float> divisorFromMagnitude)
    {
        this.StopCoroutine("_Resize");
        this.StartCoroutine("_Resize", new AnimationContext(targetScaleLocal, afterTime, divisorFromMagnitude));
    }

    public void
    CancelAnimation()
    {
        // Clearing the event first drops handlers subscribed for the cancelled run instead of
        // firing them later.
        this.FinishedAnimation = null;
        this.StopAllCoroutines();
        this.moving = false;
        this.resizing = false;
    }

    private void
    OnEnumeratorFinished()
    {
        if (this.moving || this.resizing) return;

        var handler = this.FinishedAnimation;
        this.FinishedAnimation = null;
        if (handler != null) handler(this, null);
    }

    private IEnumerator
    _Move(object animContext)
    {
        this.moving = true;

        AnimationContext ctx = (AnimationContext)animContext;
        if (ctx.Delay > 0.0f)
        {
            yield return new WaitForSeconds(ctx.Delay);
        }

        Vector3 diff;
        while ((diff = ctx.Target - this.transform.position).sqrMagnitude > this.finishedSqrMag)
        {
            // Each frame moves diff divided by the divisor; for example a gap of 10 with divisor 5
            // moves 2, leaving 8.
            this.transform.position += diff / ctx.DivisorFromMagnitude(diff.sqrMagnitude);
            // Per frame.
            yield return null;
        }

        this.moving = false;
        this.OnEnumeratorFinished();
    }

    private IEnumerator
    _Resize(object animContext)
    {
        this.resizing = true;

        AnimationContext ctx = (AnimationContext)animContext;
        if (ctx.Delay > 0.0f)
        {
            yield return new WaitForSeconds(ctx.Delay);
        }

        Vector3 diff;
        while ((diff = ctx.Target - this.transform.localScale).sqrMagnitude > this.finishedSqrMag)
        {
            this.transform.localScale += diff / ctx.DivisorFromMagnitude(diff.sqrMagnitude);
            // Per frame.
            yield return null;
        }

        this.resizing = false;
        this.OnEnumeratorFinished();
    }
}
