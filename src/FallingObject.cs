/*
 * Animated falling object tied to a FallingObjectSpawner, which it notifies when it leaves the
 * scene. Init resets scale, physics and flags for each use. After that the object can hop by
 * physics force, be sucked toward a target once, or be knocked out and removed a second later.
 * Every removal path cancels animation and coroutines before calling the owner.
 */
using UnityEngine;
using System.Collections;

public class FallingObject : AnimateTransform
{
    FallingObjectSpawner owner;
    bool beingSuckedIn;

    // settings
    [SerializeField]
    Vector3 postPixelPerfectScale = Vector3.one;

    public void Init(Material material, FallingObjectSpawner owner)
    {
        renderer.sharedMaterial = material;
        Texture tex = material.mainTexture;
        // Scale starts at the texture's pixel size and is then multiplied by
        // postPixelPerfectScale; e.g. a 64 by 32 texture with (0.01, 0.01, 1) gives (0.64, 0.32,
        // 1).
        transform.localScale = new Vector3(tex.width, tex.height, 1);
        transform.localScale = Vector3.Scale(transform.localScale, postPixelPerfectScale);

        rigidbody.velocity = Vector3.zero;
        rigidbody.collider.enabled = true;

        beingSuckedIn = false;

        this.owner = owner;
        CancelAnimation();
    }

    public void BeginSuckIn(Vector3 targetLocationWorld)
    {
        // Only the first call after Init starts the suck-in.
        if (beingSuckedIn)
            return;
        beingSuckedIn = true;
        StartCoroutine(_BeginSuckIn(targetLocationWorld));
    }

    public void Hop(float force, float startAngleDegree, float endAngleDegree)
    {
        CancelAnimation();
        float angleRad = Random.Range(Mathf.Deg2Rad * startAngleDegree, Mathf.Deg2Rad * endAngleDegree);

        // The direction lies in the XY plane, at a random angle between the two limits.
        Vector3 direction = new Vector3(Mathf.Cos(angleRad), Mathf.Sin(angleRad), 0);
        rigidbody.AddForce(force * direction);
    }

    public void HopOutIfNotMoving(float force, float startAngle, float endAngle)
    {
        StopAllCoroutines();
        rigidbody.collider.enabled = false;
        // Only objects nearly at rest, at speed 0.01 or less, get a hop, but all of them are
        // removed a second later.
        if (rigidbody.velocity.magnitude <= 0.01f)
        {
            Hop(force, startAngle, endAngle);
        }
        RemoveAfterSeconds(1);
    }

    IEnumerator _BeginSuckIn(Vector3 targetLocationWorld)
    {
        finishedSqrMag = 0.002f;
        float ranSecs = Random.Range(Constants.timeBeforeSuckInAnimMin, Constants.timeBeforeSuckInAnimMax);
        BeginMove(targetLocationWorld, ranSecs, (sqrMag) => { return Constants.beingSuckedInDivisor; });
        BeginResize(Vector3.zero, ranSecs, (sqrMag) => { return Constants.beingSuckedInSizeDivisor;});

        FinishedAnimation += (sender, e) => { RemoveFromScene(); };

        // After the random time passes, leftover physics velocity is cleared.
        yield return new WaitForSeconds(ranSecs);

        rigidbody.velocity = Vector3.zero;
    }

    public void RemoveAfterSeconds(float sec)
    { 
        StartCoroutine(_RemoveAfterSeconds(sec));
    }

    IEnumerator _RemoveAfterSeconds(float sec)
    {
        yield return new WaitForSeconds(sec);
        CancelAnimation();
        StopAllCoroutines();
        RemoveFromScene();
    }

    public void RemoveFromScene()
    {
        CancelAnimation();
        StopAllCoroutines();
        owner.FallingObjectRemoved(this);
    }
}
