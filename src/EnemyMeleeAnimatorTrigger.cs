/*
 * Fires the Attack trigger on its assigned animator when animateAttack is called.
 */
using UnityEngine;

public class EnemyMeleeAnimatorTrigger : MonoBehaviour
{
	public Animator animator;

	public void animateAttack()
	{
		animator.SetTrigger("Attack");
	}
}
