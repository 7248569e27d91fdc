/*
 * Turns Rewired input into hero intentions and camera look. As a registered IGameInputListener,
 * OnInputUpdate writes movement, aim, fire, roll, melee, reload, gun change, interact and bomb
 * into the hero's InputSituation while enableHeroControl is on. Update separately moves the camera
 * focus offset and holds the map window open while enableLooking is on. Aiming uses the mouse's
 * ground hit or, with a joystick, the right stick plus aim assist toward enemies of the active
 * room's current phase. StopAll resets the InputSituation, and GamePlayState calls it on exit.
 */
using System.Collections.Generic;
using UnityEngine;
using ActionEngine;
using Rewired;

public sealed class PlayInputController : MonoBehaviour, IGameInputListener {
    public bool enableLooking = true;
    public bool enableHeroControl = true;
    public float joystickLookingSmoothTime = 0.5f;

    GameInput gameInput_ = null;
    Hero hero_ = null;
    InputSituation inputSituation_ = null;
    RoomManager roomManager_ = null;
    HeroShooter heroShooter_ = null;
    ActionCamera actionCamera_ = null;
    MapWindow mapWindow_ = null;

    Transform heroTr_ = null;

    Vector2 joystickFocusDeltaVelocity_ = Vector2.zero;
    /// <summary>
    /// Enemies within 15° of the stick direction can be auto-targeted, so cos 15° ≈ 0.966 becomes
    /// the dot-product threshold.
    /// </summary>
    readonly float HALF_AIMABLE_ANGLE = 15f;

    float lastGunChangeTime_ = -100f;

    void Awake() {
        gameInput_ = Backpack.Locator.Resolve<GameInput>();
        hero_ = Backpack.Locator.Resolve<Hero>();
        roomManager_ = Backpack.Locator.Resolve<RoomManager>();
        actionCamera_ = Backpack.Locator.Resolve<ActionCamera>();
        mapWindow_ = Backpack.Locator.Resolve<MapWindow>();

        heroTr_ = hero_.transform;
        inputSituation_ = hero_.GetComponent<InputSituation>();

        gameInput_.AddInputListener(this);
    }

    bool IGameInputListener.OnInputUpdate(Rewired.Player player) {
        if (!enableHeroControl) {
            // With control disabled no InputSituation value is written, so earlier values stay
            // until StopAll resets them.
            return false;
        }

        ProcessMoving(player);
        ProcessFire(player);
        ProcessRoll(player);
        ProcessMeleeAttack(player);
        ProcessReload(player);
        ProcessGunChange(player);
        ProcessInteract(player);
        ProcessDropBomb(player);
		return true;
    }

    void Update() {
        if (!enableLooking) {
            return;
        }

        Rewired.Player player = gameInput_.GetPlayer();
        UpdateCameraFocusDeltaByInputPosition(player);
        ProcessMapWindow(player);
    }

    public void StopAll() {
        inputSituation_.Reset();
    }

    void UpdateCameraFocusDeltaByInputPosition(Player player) {
        if (gameInput_.IsJoystickActive()) {
            UpdateCameraFocusDeltaByInputPosition_Joystick(player);
        } else {
            UpdateCameraFocusDeltaByInputPosition_Mouse();
        }
    }

    void UpdateCameraFocusDeltaByInputPosition_Joystick(Player player) {
        float x = player.GetAxis(10);
        float y = player.GetAxis(11);
        Vector2 pos = new Vector2(x, y) * 4f;
        // The stick axes are scaled by 4 and approached with SmoothDamp, with speed capped at 90,
        // so the focus offset glides rather than jumping.
        actionCamera_.focusDelta = Vector2.SmoothDamp(actionCamera_.focusDelta, pos, refVelocity: ref joystickFocusDeltaVelocity_, smoothTime: joystickLookingSmoothTime, maxSpeed: 90, deltaTime: Time.deltaTime);
    }

    void UpdateCameraFocusDeltaByInputPosition_Mouse() {
        Vector2 mouseScreenPos = ReInput.controllers.Mouse.screenPosition;
        Vector2 viewPos = mouseScreenPos;
        // Dividing by the screen size and clamping maps the cursor to 0..1, and subtracting 0.5
        // then centres it. A cursor at the right edge, mid-height, gives (0.5, 0) and a focus
        // offset of (2, 0).
        viewPos.x = Mathf.Clamp01(viewPos.x / Screen.width);
        viewPos.y = Mathf.Clamp01(viewPos.y / Screen.height);
        Vector2 screenCenter = viewPos;
        screenCenter.x -= 0.5f;
        screenCenter.y -= 0.5f;

        actionCamera_.focusDelta = screenCenter * 4f;
    }

    void ProcessMoving(Player player) {
        float directionHorizontal = player.GetAxisRaw(0);
        float directionVertical = player.GetAxisRaw(1);
        // Normalizing keeps diagonal movement the same length as straight movement: (1, 1) becomes
        // about (0.707, 0.707), and no input stays zero.
        Vector2 moveDir = new Vector2(directionHorizontal, directionVertical).normalized;
        inputSituation_.moveDirection.Value = moveDir;

        var heroPos = new Vector2(heroTr_.position.x, heroTr_.position.z);

        Vector2 aim = ComputeAimPoint(player, moveDir);
        inputSituation_.aimPoint.Value = aim;
        // The direction is derived from the aim point relative to the hero, so the joystick and
        // mouse paths share this calculation.
        inputSituation_.aimDirection.Value = ComputeAimDirection(aim);

    }
    void ProcessRoll(Player player) {
        Vector3 dodgeDir = ComputeRollDirection(player);
        bool rollButton = player.GetButton(9);
        inputSituation_.roll.Value = rollButton;
    }

    Vector2 ComputeAimDirection(Vector2 aimPoint) {
        // If the aim point equals the hero's position, the normalized vector is zero.
        return (aimPoint - new Vector2(heroTr_.position.x, heroTr_.position.z)).normalized;
    }

    /// <summary>
    /// Both branches return a world aim point in XZ, not a direction.
    /// </summary>
    Vector2 ComputeAimPoint(Player player, Vector2 moveDirection) {
        if (gameInput_.IsJoystickActive()) {
            return ComputeAimPoint_Joystick(player, moveDirection);
        } else {
            return ComputeAimPoint_Mouse();
        }
    }

    Vector3 ComputeRollDirection(Player player) {
        float directionHorizontal = player.GetAxisRaw(0);
        float directionVertical = player.GetAxisRaw(1);
        if (directionHorizontal != 0 || directionVertical != 0) {
            Vector3 dodgeDir3 = new Vector3(directionHorizontal, 0, directionVertical);
            return dodgeDir3.normalized;
        }
        return Vector3.zero;
    }

    Vector2 ComputeAimPoint_Joystick(Player player, Vector2 moveDirection) {
        const float DISTANCE = 12f;

        float x = player.GetAxis(10);
        float y = player.GetAxis(11);
        Vector2 aim = new Vector2(x, y).normalized;

        // A released stick normalizes to zero, which makes every dot product 0. No target then
        // passes the threshold, and the fallbacks below apply.
        Enemy autoAimableTarget = FindAutoAimableTarget(aim);
        if (autoAimableTarget == null) {
            // 没有自动辅助瞄准时，以最后一次移动的朝向为瞄准方向
            var heroPos = new Vector2(heroTr_.position.x, heroTr_.position.z);
            // Fallback order is the current stick direction, then the movement direction, then the
            // previous aim direction, each projected 12 units from the hero.
            if (aim.sqrMagnitude > 0) {
                return heroPos + aim * DISTANCE;
            }
            if (moveDirection.sqrMagnitude > 0) {
                return heroPos + moveDirection * DISTANCE;
            }
            return heroPos + inputSituation_.aimDirection.Value * DISTANCE;
        } else {
            // 有自动辅助瞄准时，以目标位置为瞄准点
            Vector3 pos = autoAimableTarget.GetPosition();
            return new Vector2(pos.x, pos.z);
        }
    }

    Enemy FindAutoAimableTarget(Vector2 aim) {
        // 最近对准的敌人会作为射击目标
        Room activeRoom = roomManager_.GetActiveRoom();
        if (activeRoom == null) {
            return null;
        }
        List<Enemy> enemies = activeRoom.GetEnemiesOfCurPhase();
        if (enemies == null) {
            return null;
        }

        float threshold = Mathf.Cos(HALF_AIMABLE_ANGLE * Mathf.Deg2Rad);
        float closestDot = -1f;
        Enemy closestEnemy = null;

        Vector3 aimVector = new Vector3(aim.x, 0, aim.y);
        Vector3 heroPos = heroTr_.position;
        foreach (Enemy enemy in enemies) {
            if (enemy.Health <= 0) {
                continue;
            }

            Vector3 heroToEnemyVector = enemy.GetPosition() - heroPos;
            heroToEnemyVector.y = 0;
            float dot = Vector3.Dot(aimVector, heroToEnemyVector.normalized);
            // The enemy with the largest dot, meaning the smallest angle to the aim, wins
            // regardless of distance. Dead enemies are skipped, and the height difference is
            // zeroed first.
            if (dot >= threshold && dot > closestDot) {
                closestDot = dot;
                closestEnemy = enemy;
            }
        }
        return closestEnemy;
    }

    Vector2 ComputeAimPoint_Mouse() {
        Vector2 mouseScreenPos = ReInput.controllers.Mouse.screenPosition;
        Ray ray = actionCamera_.ViewCamera.ScreenPointToRay(mouseScreenPos);

        int layerMask = 1 << Layers.GroundLayer;
        // Only the ground layer is hit, and on a miss the aim point falls back to the world origin
        // (0, 0).
        if (Physics.Raycast(ray, out RaycastHit hitInfo, Mathf.Infinity, layerMask)) {
            Vector3 hitPos = hitInfo.point;
            return new Vector2(hitPos.x, hitPos.z);
        }
        return Vector2.zero;
    }

    void ProcessFire(Player player) {
        // Fire uses the held state, so it stays true while the button is pressed. Melee, reload,
        // interact and bomb use GetButtonDown and are true only on the frame of the press.
        bool fireButton = player.GetButton(2);
        inputSituation_.fire.Value = fireButton;
    }

    void ProcessMeleeAttack(Player player) {
        bool meleeButton = player.GetButtonDown(4);
        inputSituation_.melee.Value = meleeButton;
    }

    void ProcessReload(Player player) {
        bool reloadButton = player.GetButtonDown(7);
        inputSituation_.reload.Value = reloadButton;
    }

    void ProcessGunChange(Player player) {
        float gunChange = player.GetAxisRaw(6);
        inputSituation_.gunChange.Value = gunChange;
    }

    void ProcessInteract(Player player) {
        bool interactButton = player.GetButtonDown(5);
        inputSituation_.interact.Value = interactButton;
    }

    void ProcessDropBomb(Player player) {
        bool dropBombButton = player.GetButtonDown(3);
        inputSituation_.bomb.Value = dropBombButton;
    }

    void ProcessMapWindow(Player player) {
        // The map is shown only while the button is held: pressing opens it and releasing closes
        // it.
        if (player.GetButtonDown(12)) {
            mapWindow_.Open();
        } else if (player.GetButtonUp(12)) {
            mapWindow_.Close();
        }
    }
}
