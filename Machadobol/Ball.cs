/*
 * Tracks the one active ball: who carries it, where it sits and how it leaves a player. OnEnable
 * stores the instance in a static field that other scripts read through CurrentInstance and
 * CurrentCarryingBall. Setting AttachedTo raises OnBallCarrierChanged, hides the ball renderer
 * while the ball is carried and switches the popping animation. Update pins a carried ball in
 * front of its carrier each frame. The ShootBall overloads hand the ball to physics as a velocity,
 * and SpreadOutFromConfusion throws it out on a ghost layer for a set time.
 */
using System.Collections;
using UnityEngine;

public class Ball : MonoBehaviour
{
    public delegate void OnBallCarrierChangedEventHandler(MachadobolPlayer newPlayer);

    private MachadobolPlayer _attachedTo;
    private Transform _ball;
    private static Ball _instance;
    public ParticleSystem particles;
    public bool ReachedTheGround;
    public Renderer renderer;

    public static event OnBallCarrierChangedEventHandler OnBallCarrierChanged;

    /// <summary>
    /// Hides the inherited collider property with the component found in OnEnable.
    /// </summary>
    public new Collider collider { get; private set; }

    public static Ball CurrentInstance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Needs a ball to have been enabled first; while _instance is null, this access throws.
    /// </summary>
    public static MachadobolPlayer CurrentCarryingBall
    {
        get { return _instance.AttachedTo; }
    }

    public MachadobolPlayer AttachedTo
    {
        get { return _attachedTo; }
        set
        {
            // Listeners run before _attachedTo changes, so during the event AttachedTo still
            // returns the previous carrier, while the argument holds the new one (null when the
            // ball is dropped).
            if (OnBallCarrierChanged != null)
            {
                OnBallCarrierChanged(value);
            }

            this._attachedTo = value;
            // The loose-ball renderer is shown only when nobody carries the ball.
            renderer.gameObject.SetActive(this._attachedTo == null);

            if (!_attachedTo)
            {
                this.animation.Play("BallPopping");
            }
            else
            {
                this.animation.Stop();
            }
        }
    }

    public bool IsBeingCarried
    {
        get { return _attachedTo != null; }
    }

    private void OnEnable()
    {
        particles = this.GetComponentInChildren<ParticleSystem>();
        _ball = transform;
        _instance = this;
        // Each enable lifts the ball by 2 units, so re-enabling the same object raises it again.
        transform.position += 2 * Vector3.up;
        collider = GetComponent<Collider>();
    }

    private void Update()
    {
        if (_attachedTo != null)
        {
            // The ball sits 1.6 units along the carrier's facing. A carrier at (5,0,2) facing
            // (1,0,0) puts the ball at (6.6,0,2).
            this._ball.position = this._attachedTo.transform.position + this._attachedTo.SpriteDirection * 1.6f;
        }
    }

    private void OnCollisionStay(Collision c)
    {
        if (c.transform.CompareTag("Wall"))
        {
            // While the ball touches a wall, its velocity is replaced by the contact normal, a
            // unit vector pointing away from the wall.
            this.rigidbody.velocity = c.contacts[0].normal;
        }

        if (c.transform.CompareTag("Ground"))
        {
            // This flag is set here and never cleared in this class.
            this.ReachedTheGround = true;
        }
    }

    public void FallToGround()
    {
        // The ball is moved to a point 13 units straight above the origin.
        this.transform.position = new Vector3(0, 13, 0);
    }

    public void ShootBall(MachadobolPlayer from, Vector3 to, float shotVelocity)
    {
        this.rigidbody.constraints = RigidbodyConstraints.FreezeRotationX |
                                     RigidbodyConstraints.FreezeRotationY |
                                     RigidbodyConstraints.FreezeRotationZ;
        
        Vector3 direction = (to - from.transform.position).normalized;

        Vector3 dir = from.SpriteDirection;

        // The aim is used only when its dot product with the sprite's facing exceeds 0.3, which is
        // about 72.5 degrees for a unit facing. Otherwise the ball flies straight along the
        // facing.
        if (Vector3.Dot(from.SpriteDirection, direction.normalized) > 0.3f)
        {
            dir = direction.normalized;
        }

        AudioCenter.PlayAttached("jogador_lanca_bola", false, this.gameObject);

        if (from is Jogador)
        {
            // Random.Range with ints excludes the maximum, so the suffix is 1, 2 or 3.
            AudioCenter.Play("jogador_lanca_bola_urro_" + Random.Range(1, 4), false, true);
        }

        this.rigidbody.velocity = dir * shotVelocity;
    }

    public bool DetectGoal(Vector3 from, Vector3 direction, float shootForce, float distance)
    {
        RaycastHit h;

        Ray r = new Ray(from + direction.normalized, direction);

        // Only colliders on the GoalTrigger layer are tested. The ray starts one unit along
        // direction from the shooter's position.
        if (Physics.Raycast(r, out h, Mathf.Infinity, 1 << LayerMask.NameToLayer("GoalTrigger")))
        {
            print(h.transform.GetComponent<GoalTrigger>());
            print(distance < 2 * Mathf.Sqrt(shootForce));
            // A goal counts only if the hit object has a GoalTrigger and distance is under twice
            // the square root of the force. For example, a force of 16 allows shots from under 8
            // units.
            return h.transform.GetComponent<GoalTrigger>() && distance < 2 * Mathf.Sqrt(shootForce);
        }

        return false;
    }

    public void ShootBall(Vector3 to, float shotVelocity)
    {
        this.rigidbody.constraints = RigidbodyConstraints.FreezeRotationX |
                                     RigidbodyConstraints.FreezeRotationY |
                                     RigidbodyConstraints.FreezeRotationZ;
        
        // Here to is a direction, not a point: the velocity is to times shotVelocity, so its
        // length scales the speed.
        this.rigidbody.velocity = to * shotVelocity;
    }

    /// <summary>
    /// Alternately triples the scale and shrinks it to 0.3 times, taking 0.1 seconds each, until
    /// someone carries the ball. It then restores the scale saved at the start.
    /// </summary>
    public IEnumerator Scale()
    {
        Vector3 currentScale = this.transform.localScale;

        // Carrying is checked only between full pulses, so the current grow-and-shrink pair always
        // finishes first.
        while (!this.IsBeingCarried)
        {
            Task scale =
                new Task(this.transform.Scale(this.transform.localScale * 3, 0.1f));

            while (scale.Running)
            {
                yield return null;
            }

            scale =
                new Task(this.transform.Scale(this.transform.localScale * 0.3f, 0.1f));

            while (scale.Running)
            {
                yield return null;
            }
        }

        this.transform.localScale = currentScale;
    }

    public IEnumerator SpreadOutFromConfusion(Vector3 initialPosition, Vector3 spreadDirection, float spreadVelocity,
                                              float turnGettableWithin)
    {
        SelectionMarkerController.Instance.DisableMarker();

        this.transform.position = initialPosition;
        // The ball stays on GhostLayer for turnGettableWithin seconds after the throw, then
        // returns to Default.
        this.gameObject.layer = LayerMask.NameToLayer("GhostLayer");

        this.ShootBall(spreadDirection, spreadVelocity);

        yield return new WaitForSeconds(turnGettableWithin);

        this.gameObject.layer = LayerMask.NameToLayer("Default");
    }
}
