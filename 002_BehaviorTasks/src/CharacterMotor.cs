/*
 * Moves a Rigidbody character each physics step by writing a velocity built from three parts: a
 * fixed velocity, a decaying knockback and accumulated gravity. It then lifts the body over small
 * steps or slopes found by box casts. It needs a BoxCollider on itself or a child; while that
 * collider is missing or disabled, the velocity is forced to zero and nothing else runs. The
 * velocity parts are public fields that other code may set or reset, and collisions are relayed
 * through OnCollision.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public sealed class CharacterMotor : MonoBehaviour
{
    // -- public varibles --
    Rigidbody rigidbody_ = null;
    [Header("Character should have one BoxCollider to use slope feature")]
    public float slopeHeight = 0.35f; // If slope height is 0.5, step controller can climb slope with 
    public float stepOffset = 0.1f; // every 0.1s height

    public Vector3 fixedVelocity = Vector3.zero;
    public Vector3 knockbackVelocity = Vector3.zero;
    public float gravityVelocity = 0f;
    public Vector3 debugVelocity = Vector3.zero;

    //-- properties
    public Vector3 LastPosition { get { return lastPosition_; } }

    // -- events --
	public event CollisionEvent OnCollision = null;
	public delegate void CollisionEvent(Collision collision);

    // -- Unity callbacks --
    private void Awake()
    {
        rigidbody_ = GetComponent<Rigidbody>();
        boxCollider_ = GetComponentInChildren<BoxCollider>();
        lastPosition_ = transform.position;
    }

    // -- Methods --
    public void SetAllVelocityByZero()
    {
        fixedVelocity = Vector3.zero;
        knockbackVelocity = Vector3.zero;
        gravityVelocity = 0;
    }


    public void AddKnockback(Vector3 force)
    {
        // Example: a force of (1,0,0) adds 2/0.15, about 13.3, to the knockback's x.
        knockbackVelocity += 2 * force / 0.15f;
    }

    public void MoveRotation(Quaternion rotation)
    {
        rigidbody_.MoveRotation(rotation);
    }

    // -- Unity Callbacks 2 --
    Vector3 lastPosition_ = Vector3.zero;

    void FixedUpdate()
	{
        bool isColliderValid = (boxCollider_ != null) && boxCollider_.enabled;
        if (!isColliderValid)
        {
            rigidbody_.velocity = Vector3.zero;
            return;
        }

        var dt = Time.fixedDeltaTime;

        var newVelocity = UpdateVelocity(dt);
        rigidbody_.velocity = newVelocity;

        ProcessSlope(newVelocity, dt);

        debugVelocity = newVelocity;
        // Recorded after ProcessSlope, so any step-up move made there is included.
        lastPosition_ = rigidbody_.position;
	}

    private void ProcessSlope(Vector3 velocity, float dt)
    {
        if (boxCollider_ == null)
        {
            return;
        }

        // velocity is a copy, so this affects only the slope check, not the velocity already given
        // to the rigidbody.
        velocity.y = 0; // I want just horizontal velocity

        if (velocity.sqrMagnitude > 0)
        {
        var maxHeight = slopeHeight;
        // At least 0.01, so the downward loop always advances and ends.
        var interval = Mathf.Max(stepOffset, 0.01f);

        var moveDir = velocity.normalized;
        var moveDist = velocity.magnitude * dt;
        int layerMask = Layers.GetCollisionMask(gameObject.layer);
        // Starting at true means a hit at the top height never counts, since there is no clear
        // cast above it.
        bool prevCastResult = true;

        var boxColliderTr = boxCollider_.transform;
        var boxColliderPosition = boxColliderTr.TransformPoint(boxCollider_.center);
        var boxHalfExtents = boxCollider_.size * 0.5f;
        var boxRotation = boxColliderTr.rotation;

        // Casts ahead by this step's travel distance, starting slopeHeight above the collider
        // center and dropping by interval each pass. A step is found at the first height that hits
        // while the pass above was clear. The body is then raised by that height plus one
        // interval, moved one step forward, and stopped. Example: slopeHeight 0.35 and stepOffset
        // 0.1 test 0.35, 0.25, 0.15 and 0.05; if only 0.15 hits, the body rises 0.25.
        while (maxHeight > 0f)
        {
            var castPosition = boxColliderPosition;
            castPosition.y += maxHeight;
                    
            bool castResult = Physics.BoxCast(castPosition, boxHalfExtents, moveDir, boxRotation, moveDist, layerMask);

            bool isSlopeDetected = !prevCastResult && castResult;
            if (isSlopeDetected)
            {
                var rayCastFixPos = rigidbody_.position;
                var heightOfError = maxHeight + interval;
                rayCastFixPos.y += heightOfError;

                rigidbody_.position = rayCastFixPos + velocity * dt;
                rigidbody_.velocity = Vector3.zero;
                break;
            }

            prevCastResult = castResult;
            maxHeight -= interval;
        }
        }           
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (OnCollision != null)
        {
            OnCollision(collision);
        }
    }

    // Compute velocity at next time step
    private const float defaultTime = 0.1f;
	private const float gravity = -9.8f;
	private const float maxFallingVelocity = -20f;
    private Vector3 UpdateVelocity(float dt)
    {
		// 1) knockback
        var velocity = fixedVelocity;
        velocity += knockbackVelocity;
        // Knockback decays by dt/0.1 of itself each step; with dt 0.02 it keeps 80% per step,
        // roughly halving in three steps.
        knockbackVelocity -= knockbackVelocity * dt / defaultTime; // slowdown

        // 2) gravity
        if (rigidbody_.useGravity)
        {
            // Uses the gravity speed from before this step's update, so the first step after a
            // reset adds no fall. It then changes by -9.8*dt per step, -0.196 at dt 0.02, reaching
            // the -20 cap after about 102 steps.
            velocity.y += gravityVelocity;  // Add gravity
            gravityVelocity += gravity * dt;
            gravityVelocity = Mathf.Max(gravityVelocity, maxFallingVelocity);   // Fall no more fast!
        }

        return velocity;
    }

    BoxCollider boxCollider_ = null;
}
