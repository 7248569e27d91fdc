/*
 * Holds the player's current input as change-checkable values that input code writes and game code
 * reads. Each value's isChanged flag is cleared in this component's LateUpdate. Readers therefore
 * see a flag only during the frame it was set, and only if they run before that LateUpdate. Reset
 * sets every value back to zero or false and clears all flags at once.
 */
using ReactiveValue;
using UnityEngine;

public class InputSituation : MonoBehaviour
{
    public Vector2ChangeCheckableValue moveDirection = new Vector2ChangeCheckableValue(Vector2.zero);
    public Vector2ChangeCheckableValue aimDirection = new Vector2ChangeCheckableValue(Vector2.zero);
    public Vector2ChangeCheckableValue aimPoint = new Vector2ChangeCheckableValue(Vector2.zero);
    public BoolChangeCheckableValue fire = new BoolChangeCheckableValue(false);
    public BoolChangeCheckableValue roll = new BoolChangeCheckableValue(false);
    public BoolChangeCheckableValue melee = new BoolChangeCheckableValue(false);
    public BoolChangeCheckableValue reload = new BoolChangeCheckableValue(false);
    public FloatChangeCheckableValue gunChange = new FloatChangeCheckableValue(0);
    public BoolChangeCheckableValue interact = new BoolChangeCheckableValue(false);
    public BoolChangeCheckableValue bomb = new BoolChangeCheckableValue(false);

    public void Reset()
    {
        moveDirection.Value = Vector2.zero;

        aimDirection.Value = Vector2.zero;

        aimPoint.Value = Vector2.zero;

        fire.Value = false;

        roll.Value = false;

        melee.Value = false;

        reload.Value = false;

        gunChange.Value = 0.0f;

        interact.Value = false;

        bomb.Value = false;

        // Runs after the assignments, so Reset leaves no value flagged as changed, whatever
        // writing Value does to the flag.
        _ResetChanged();
    }


    // -- unity callbacks --
    private void LateUpdate()
    {
        _ResetChanged();
    }

    /// <summary>
    /// A field added to this class needs its flag cleared here and its value reset in Reset;
    /// otherwise its change flag persists across frames.
    /// </summary>
    private void _ResetChanged()
    {
        moveDirection.isChanged = false;
        aimDirection.isChanged = false;
        aimPoint.isChanged = false;
        fire.isChanged = false;
        roll.isChanged = false;
        melee.isChanged = false;
        reload.isChanged = false;
        gunChange.isChanged = false;
        interact.isChanged = false;
        bomb.isChanged = false;
    }
}
