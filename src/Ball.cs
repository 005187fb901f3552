/*
 * Holds one ball's state and plays its animations from flag fields. UpdateAnimation advances only
 * the first set flag in the order growing, removing, adding, appearing, using one shared time
 * value that runs from 0 to 1 and resets to 0 when that phase ends. Update applies force movement,
 * ghost pulsing, blink and burst, and advances the appearing phase itself. A parentless non-ghost
 * ball that collides reports itself to the Circle found in the scene.
 */
using UnityEngine;

public class Ball : MonoBehaviour
{
    public int id { get; private set; }

    public bool isInCircle {
        get {
            // Any parent counts as being in the circle; inCircleId is not consulted.
            return transform.parent != null;
        }
    }

    public int? inCircleId;
    public bool isGhost;

    public bool removeBlink {
        get {
            return _removeBlink;
        }
        set {
            // Only a real change acts: it restarts blinking at 0.5, where the sine in Blink peaks,
            // and swaps the shader, or restores the saved material.
            if (_removeBlink != value) {
                blinkTime = 0.5f;
                _removeBlink = value;

                if (_removeBlink) {
                    child.renderer.material.shader = blinkShader;
                    child.renderer.material.color = Color.black;
                }
                else {
                    child.renderer.sharedMaterial = defaultMaterial;
                }
            }
        }
    }

    public bool removing;
    public bool removed;
    public bool growing;
    public bool adding;
    public bool appearing;
    public bool bursting;
    public bool isItem;
    public bool removeByItem;
    public int chainCount;

    public float size {
        get {
            return _size;
        }

        set {
            // The adding phase writes _size directly instead, leaving the transform scale
            // unchanged there.
            _size = value;
            transform.localScale = Vector3.one * size;
        }
    }

    public Material RendererMaterial {
        get {
            return defaultMaterial;
        }
    }

    public Color color {
        get {
            return child.renderer.material.color;
        }
        set {
            child.renderer.material.color = value;
        }
    }

    [SerializeField]
    private GameObject child;

    [SerializeField]
    private ParticleSystem appearParticlePrefab;

    [SerializeField]
    private Shader ballShader;

    [SerializeField]
    private Shader blinkShader;

    private float _size = 1;
    private float blinkTime;
    private bool _removeBlink;
    private Vector3 addingBasePosition = Vector3.zero;
    private Vector3 appearBasePosition = Vector3.zero;
    private Vector3? force;
    private bool paused;
    private float time;
    private ParticleSystem appearParticle;
    private Material defaultMaterial;

    public void Init(int id)
    {
        this.id = id;
        color = Constants.ballColors[id];
        // Copies the current material so later color and shader changes leave the default intact.
        defaultMaterial = new Material(child.renderer.material);
    }

    public void Init(int id, Color color)
    {
        this.id = id;
        this.color = color;
        defaultMaterial = new Material(child.renderer.material);
    }

    public void Init(int id, Material material)
    {
        this.id = id;
        child.renderer.sharedMaterial = material;
        defaultMaterial = material;
    }

    public void UpdatePosition(Vector3 position)
    {
        transform.localPosition = position;
    }

    public void SetForce(Vector3 force)
    {
        this.force = force;
    }

    public void Stop()
    {
        force = null;
    }
    
    public void Pause()
    {
        paused = true;
    }
    
    public void Resume()
    {
        paused = false;
    }

    public void UpdateAnimation(float deltaTime)
    {
        if (growing) {
            // Growing lasts a quarter second; at time 0.5, size is sin of about π/4, about 0.71.
            time += deltaTime * 4;

            if (time >= 1) {
                growing = false;
                time = 0;
                size = 1;
            }
            else {
                float grow = time + 0.001f; // trick of avoiding 0
                size = Mathf.Sin(grow * Mathf.PI / 2); // ease out
            }

            return;
        }

        if (removing) {
            if (adding) {
                child.transform.localPosition = Vector3.zero;
                adding = false;
            }

            // Removal lasts half a second: up to time 0.75 the child scales up to 2.125 and fades
            // to alpha 0; after that the renderer is hidden and size eases from 1 down to 0.
            time += deltaTime * 2;

            if (time >= 1) {
                removing = false;
                time = 0;
                size = 0;
            }
            else if (time <= 0.75f) {
                float d = time * 1.5f;
                child.transform.localScale = Vector3.one * (d + 1);
                float a = 1 - time * 1.3333334f;
                color = new Color(color.r, color.g, color.b, a);
            }
            else {
                child.renderer.enabled = false;
                float shrink = (time - 0.75f) * 4;
                size = Mathf.Cos(shrink * Mathf.PI / 2); // ease in
            }

            return;
        }

        if (adding) {
            // Adding lasts a quarter second. The first half keeps size 0 and slides the child from
            // the start point to one unit from the ball, in the start point's direction from the
            // world origin.
            time += deltaTime * 4;

            if (time >= 1) {
                child.transform.localPosition = Vector3.zero;
                adding = false;
                time = 0;
                _size = 1;
            }
            else if (time > 0.5f) {
                float offset = (time - 0.5f) * 2;
                var amp = (Mathf.PI * 3f / 4f);
                // With amp 3π/4, ratio is about 1.29, so size peaks near 1.29 at offset 2/3 and
                // falls to about 0.91 before the final step sets it to 1.
                float ratio = 1 + (1 - Mathf.Sin(amp));
                float theta = amp * offset;
                _size = Mathf.Sin(theta) * ratio;
                // Lerp clamps its factor, so offset times 2 brings the child onto the ball at time
                // 0.75.
                child.transform.position = Vector3.Lerp(transform.position + addingBasePosition.normalized, transform.position, offset * 2);
            }
            else {
                _size = 0;
                child.transform.position = Vector3.Lerp(addingBasePosition, transform.position + addingBasePosition.normalized, time * 2);
            }

            return;
        }

        if (appearing) {
            // Appearing lasts half a second: the child nears the ball along time squared, plus a
            // sideways slide peaking at 2 units at time 0.5, positive when the start x is 0 or
            // more.
            time += deltaTime * 2;

            if (time >= 1) {
                child.transform.localPosition = Vector3.zero;
                appearParticle.Stop();
                child.renderer.sharedMaterial = defaultMaterial;
                time = 0;
                appearing = false;
            }
            else {
                float directionX = appearBasePosition.x >= 0 ? 1 : -1;
                float theta = Mathf.PI * time;
                Vector3 slide = new Vector3(directionX, 0, 0) * Mathf.Sin(theta) * 2;
                child.transform.position = Vector3.Lerp(appearBasePosition, transform.position, Mathf.Pow(time, 2)) + slide;
            }

            return;
        }
    }

    public void PlayAddingAnimation(Vector3 position)
    {
        child.transform.position = position;
        addingBasePosition = child.transform.position;
        adding = true;
    }

    public void PlayItemAnimation(Vector3 appearPosition)
    {
        child.transform.position = appearPosition;
        appearBasePosition = appearPosition;

        appearParticle = (ParticleSystem)Instantiate(appearParticlePrefab);
        appearParticle.transform.parent = child.transform;
        appearParticle.transform.localPosition = Vector3.zero;

        appearing = true;
    }

    private void Update()
    {
        if (force != null && !paused) {
            Vector3 moved = transform.position + force.Value * Time.deltaTime;
            // Force acts as a velocity in units per second; pausing keeps it stored so Resume
            // continues with the same value.
            rigidbody.MovePosition(moved);
        }

        if (isGhost) {
            time += Time.deltaTime;
            float theta = time * Mathf.PI * 2 * Constants.ghostAnimationSpeed;
            // Ghost scale oscillates around ghostBaseScale by ghostAnimationRange, sharing time
            // with the phases.
            Vector3 growLocalSize = Vector3.one * (Constants.ghostBaseScale + Mathf.Sin(theta) * Constants.ghostAnimationRange);
            transform.localScale = growLocalSize;
        }

        if (appearing) {
            UpdateAnimation(Time.deltaTime);
        }

        if (removeBlink) {
            Blink();
        }

        if (bursting) {
            Burst();
        }
    } 

    private void Blink()
    {
        var theta = Mathf.PI * blinkTime;

        var lowColor = new Color(0.5f, 0.5f, 0.5f, 0);
        // Alpha stays 0 while the color pulses from black to half gray and back each second.
        child.renderer.material.color = lowColor * Mathf.Sin(theta);

        blinkTime += Time.deltaTime;

        while (blinkTime >= 1f)
        {
            blinkTime -= 1;
        }
    }

    private void Burst()
    {
        // Bursting pushes the ball away from its parent's origin at 20 units per second; a ball at
        // local position zero has zero direction and stays put.
        Vector3 direction = transform.localPosition.normalized;
        transform.localPosition += direction * 20 * Time.deltaTime;
    }

    private void
    OnCollisionEnter(Collision collision)
    {
        if (!isInCircle && !isGhost)
        {
            Circle circle = (Circle)FindObjectOfType(typeof(Circle));
            circle.OnHit(this);
        }
    }
}
