/*
 * On each entry into the animator state, writes a random float between min and max to the named
 * animator parameter.
 */
using UnityEngine;

public class SetRandomToAnimator : StateMachineBehaviour {
	public string variableName;
	public float min = 0.0f;
	public float max = 1.0f;

	public override void OnStateEnter(
			Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		animator.SetFloat(variableName, Random.Range(min, max));
	}
}
