/*
 * Forces the AttackTutorial animation every frame until a Player-tagged collider enters the
 * trigger; nothing resets off afterwards.
 */
using UnityEngine;

public class AttackTutorial : MonoBehaviour
{
	private bool off;

	private Animator animator;

	private void Start()
	{
		animator = GetComponent<Animator>();
	}

	private void Update()
	{
		if (!off)
		{
			animator.Play("AttackTutorial");
		}
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.CompareTag("Player"))
		{
			off = true;
		}
	}
}
