/*
 * A pooled gold coin that is drawn toward the hero once within closeDistance. It blinks near the
 * end of lifeTime_sec and despawns when that time runs out. Obtain always succeeds: it adds one
 * gold, plays a particle and sound, and despawns. OnSpawned resets velocity and the birth time
 * that UpdateLife measures from.
 */
using UnityEngine;
using Backpack;

public sealed class GoldItem : SpawnableBehaviour, IObtainbable {

	public MeshRenderer meshRenderer;

	public float closeDistance  = 5f;
	public float acceleration   = 1f;
	public float minSpeed       = 5f;
	public float maxSpeed       = 10f;
	public float lifeTime_sec   = 1f;

	private Hero      hero_   = null;
	private Transform heroTr_ = null;
	private Rigidbody body_   = null;

	private float birthTime_ = 0f;

	private void Awake() {
		hero_   = Backpack.Locator.Resolve<Hero>();
		heroTr_ = hero_.transform;
		body_   = GetComponent<Rigidbody>();
	}

	/// <summary>
	/// Clearing velocity matters because the magnet adds to the current speed; leftover velocity
	/// from an earlier use would carry over.
	/// </summary>
	public override void OnSpawned() {
		body_.velocity = Vector3.zero;
		birthTime_ = Time.time;
	}

	bool IObtainbable.Obtain() {
		hero_.GetHeroComponent<HeroBag>().IncreaseGold(1);

		var contactPos = heroTr_.position;
		contactPos.y += 0.5f;
		ObjectPool.ParticleUtility.Spawn("GoldHitEffect", contactPos, null, heroTr_);

		SoundPlayer.Play3D(transform.position, "CollectGold", 1f);

		Despawn();
		return true;
	}

	public void MakeExplosion(float force, Vector3 position) {
		// Explosion radius is fixed at 5 units regardless of closeDistance.
		body_.AddExplosionForce(force, position, 5f);
	}

	private void FixedUpdate() {
		UpdateMagneticMovement();
	}

	private void Update() {
		UpdateLife();
	}

	private void UpdateMagneticMovement() {
		// The target point is 0.5 above the hero's position, matching the pickup particle height.
		var heroPos = heroTr_.position + new Vector3(0, 0.5f, 0);
		var myPos   = transform.position;

		var toHeroVec = heroPos - myPos;
		var distance = toHeroVec.magnitude;

		// 먼 거리에서는 동작하지 않음.
		if (distance > closeDistance)
			return;

		var moveDir = toHeroVec.normalized;

		var curSpeed = body_.velocity.magnitude;
		// Speed grows from the current speed and is clamped. For example, at rest with
		// acceleration 1 and a 0.02 s step, 0.02 clamps up to minSpeed 5, so the coin jumps
		// straight to 5. Direction is fully replaced each step, so it homes in rather than orbits.
		var nextSpeed = curSpeed + acceleration * Time.deltaTime;
		var adjustedSpeed = Mathf.Clamp(nextSpeed, minSpeed, maxSpeed);
		body_.velocity = adjustedSpeed * moveDir;
		// Spin is set along the travel direction at 15 times the speed.
		body_.angularVelocity = adjustedSpeed * moveDir * 15f;
	}

	private void UpdateLife() {
		var curTime = Time.time;
		var liveningTime = curTime - birthTime_;
		if (liveningTime >= lifeTime_sec) {
			Despawn();
		} else {
			// With lifeTime_sec 1, blinking starts at 0.8 s at rate 10 and speeds to 15 at 0.95 s.
			// At rate 10, t=0.85 gives 4.25%1=0.25, so the coin is hidden; t=0.9 gives 0.5, so it
			// is shown.
			var blinkingRate = 0f;
			if (liveningTime >= lifeTime_sec * 0.8f)
				blinkingRate = 10f;

			if (liveningTime >= lifeTime_sec * 0.95f)
				blinkingRate = 15f;

			if (blinkingRate > 0f) {
				var blink = (liveningTime * blinkingRate * 0.5f) % 1f;
				meshRenderer.enabled = (blink >= 0.5f);
			} else {
				meshRenderer.enabled = true;
			}
		}
	}

}
