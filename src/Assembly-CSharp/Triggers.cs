/*
 * Drives the player's hazards, pickups, camera handoffs and life loss through shared PlayerData
 * fields. Collisions, triggers and falling below bottomBounds funnel into Damaged, which spends
 * score before health. Damaged then either marks respawn, keeps a saved player in place, or calls
 * OnPlayerDeath. Update reacts to player.respawn by playing PlayerRespawn and, outside god mode,
 * keeps player.invulnerable equal to the Invul timer. Start applies the spawnPoint, health and
 * respawn values left in player, and OnPlayerDeath resets player to playerDefaultValues.
 */
using System;
using System.Collections;
using Cinemachine;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class Triggers : MonoBehaviour
{
	public KeyCode skipKey = KeyCode.E;

	public KeyCode godKey = KeyCode.G;

	public float bottomBounds;

	[Header("Player")]
	public PlayerData player;

	public PlayerData playerDefaultValues;

	public GameEvent finishLevel;

	public PositionInBetweenMouse trackTarget;

	[Header("Level")]
	public BooleanReference showCutscene;

	public PlayableDirector timeline;

	public Animator healthAnimator;

	public LoadScene sceneManager;

	public CinemachineVirtualCamera trackcam;

	[Header("Audio")]
	public AudioManager audioManager;

	public AudioManager loopedAudio;

	public AudioSource bgm;

	[Header("Game Objects")]
	public GameObject attackEffect;

	public GameObject winImage;

	public GameObject gameOverParent;

	public GameObject damagedParticleFX;

	public GameObject particlesParent;

	public GameObject fakeBackground;

	public GameObject skipUI;

	private bool dead;

	/// <summary>
	/// Update clears this whenever invulTimer is not running, so it only blocks repeat Boss hits
	/// while that timer runs.
	/// </summary>
	private bool damaged;

	private float deadTime;

	private Vector2 deadPos;

	private Timer invulTimer;

	private Animator animator;

	private Rigidbody2D rb;

	/// <summary>
	/// True for four seconds after an enemy trigger contact; meanwhile enemy triggers neither hurt
	/// the player nor die to grappling.
	/// </summary>
	private bool hit;

	private void Awake()
	{
		// timeScale persists across scene loads, so a 0 left by StopTime or AtkFB is undone here.
		Time.timeScale = 1f;
	}

	private void Start()
	{
		if (gameOverParent != null)
		{
			gameOverParent.SetActive(false);
		}
		if (winImage != null)
		{
			winImage.SetActive(false);
		}
		transform.position = player.spawnPoint;
		rb = GetComponent<Rigidbody2D>();
		animator = GetComponent<Animator>();
		invulTimer = GetComponent<Timer>().GetTimer("Invul");
		if (showCutscene.IsTrue && timeline != null)
		{
			trackcam.Follow = GameObject.FindWithTag("Star").transform;
			audioManager.PlayAudio("CameraOn");
			timeline.Play();
			trackcam.Priority = 1;
		}
		if (healthAnimator != null)
		{
			// Health 1 also starts the looped low-battery sound; any value outside 0 to 3 shows
			// Health3.
			switch (player.health)
			{
			case 0:
				healthAnimator.Play("Health0");
				break;
			case 1:
				healthAnimator.Play("Health1");
				loopedAudio.PlayAudio("BattLow");
				break;
			case 2:
				healthAnimator.Play("Health2");
				audioManager.PlayAudio("MinusLife");
				break;
			case 3:
				healthAnimator.Play("Health3");
				break;
			default:
				healthAnimator.Play("Health3");
				break;
			}
		}
		// After a reload, grant timed invulnerability and clear showCutscene so the intro timeline
		// does not replay.
		if (player.respawn)
		{
			invulTimer.StartTimer();
			player.invulnerable = true;
			player.respawn = false;
			showCutscene.IsTrue = false;
		}
	}

	private void Update()
	{
		// Skipped during respawn or death animations so a fall counts once. Score is zeroed and
		// respawn set first, so Damaged takes its no-score path without subtracting again: health
		// 2 becomes 1 here, then Damaged sets respawn.
		if (transform.position.y < bottomBounds && !animator.GetCurrentAnimatorStateInfo(0).IsName("PlayerRespawn") && !animator.GetCurrentAnimatorStateInfo(0).IsName("PlayerDeath"))
		{
			if (player.score > 0)
			{
				player.score = 0;
			}
			player.respawn = true;
			player.health--;
			Damaged();
		}
		if (player.respawn && !animator.GetCurrentAnimatorStateInfo(0).IsName("PlayerRespawn"))
		{
			animator.Play("PlayerRespawn");
		}
		// Stopping also raises timeline.stopped, which runs OnPlayableDirectorStopped.
		if (Input.GetKeyDown(skipKey) && timeline != null && timeline.state == PlayState.Playing)
		{
			timeline.Stop();
			trackcam.Priority = 10;
			trackcam.Follow = trackTarget.transform;
			showCutscene.IsTrue = false;
			if (fakeBackground != null)
			{
				fakeBackground.SetActive(false);
			}
			if (skipUI != null)
			{
				skipUI.SetActive(false);
			}
		}
		if (Input.GetKeyDown(godKey))
		{
			player.god = !player.god;
		}
		// God mode is reapplied every frame; otherwise invulnerability lasts exactly as long as
		// the Invul timer, overwriting any other assignment.
		if (player.god)
		{
			player.invulnerable = true;
			player.health = 3;
			healthAnimator.Play("Health3");
			GetComponent<SpriteRenderer>().color = Color.yellow;
		}
		else
		{
			player.invulnerable = invulTimer.IsRunning();
			GetComponent<SpriteRenderer>().color = Color.white;
		}
		if (!invulTimer.IsRunning())
		{
			damaged = false;
		}
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
		// respawn is set first so Damaged skips its own decrement: with score 5 and health 3,
		// spikes zero the score, keep health at 3, and the player still respawns.
		if (collision.gameObject.CompareTag("Spikes") && !player.respawn && !dead)
		{
			player.respawn = true;
			if (player.score > 0)
			{
				player.score = 0;
				Instantiate(damagedParticleFX, transform.position, Quaternion.identity, particlesParent.transform);
			}
			else
			{
				player.health--;
			}
			Damaged();
		}
		// Solid enemy contact only bounces; a living jellyfish returns to floating, and god mode
		// kills it.
		if (collision.gameObject.CompareTag("Enemy"))
		{
			if (!collision.gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("JellyfishDeath"))
			{
				collision.gameObject.GetComponent<Animator>().Play("JellyfishFloat");
			}
			audioManager.PlayAudio("Bounce");
			if (player.god)
			{
				collision.gameObject.GetComponent<Animator>().Play("JellyfishDeath");
			}
		}
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		// Unprotected contact hurts the player; while grappling, the enemy dies with an animation
		// chosen by whether it has Flying. The four-second lockout starts either way, even when
		// neither branch ran.
		if (collision.CompareTag("Enemy") && !hit)
		{
			if (!player.invulnerable && !player.grappling)
			{
				Damaged();
				collision.gameObject.GetComponent<Animator>().Play("JellyfishAttack");
				if (collision.GetComponent<Flying>() == null)
				{
					audioManager.PlayAudio("Scared");
				}
				else
				{
					audioManager.PlayAudio("Slapped");
				}
				player.sliding = false;
			}
			else if (player.grappling)
			{
				animator.Play("PlayerAttack");
				if (collision.gameObject.GetComponent<Flying>() != null)
				{
					collision.gameObject.GetComponent<Animator>().Play("JellyfishDeath");
				}
				else
				{
					collision.gameObject.GetComponent<Animator>().Play("FishDeath");
				}
				collision.gameObject.GetComponent<Collider2D>().enabled = false;
				audioManager.PlayAudio("EnemyDeath");
			}
			StartCoroutine(Hit());
		}
		if (player.god && collision.CompareTag("Enemy"))
		{
			if (collision.gameObject.GetComponent<Flying>() != null)
			{
				collision.gameObject.GetComponent<Animator>().Play("JellyfishDeath");
			}
			else
			{
				collision.gameObject.GetComponent<Animator>().Play("FishDeath");
			}
		}
		// The first Star sets saved and loads Loading3a; later Stars are only hidden.
		if (collision.CompareTag("Star") && !player.saved)
		{
			player.saved = true;
			collision.gameObject.SetActive(false);
			sceneManager.LoadSpecifiedScene("Loading3a");
		}
		if (collision.CompareTag("Star"))
		{
			collision.gameObject.SetActive(false);
		}
		if (collision.CompareTag("Exit"))
		{
			if (player.saved)
			{
				// Deactivating runs OnDisable, but this method continues, so finishLevel fires
				// whether or not saved was set.
				gameObject.SetActive(false);
				player.saved = false;
				sceneManager.LoadSpecifiedScene("CutScene4");
			}
			if (finishLevel != null)
			{
				finishLevel.Trigger();
			}
		}
		if (collision.CompareTag("Spawn"))
		{
			player.spawnPoint = transform.position;
		}
		// Hands the view to the trigger's own camera: movement stops, its collider is disabled so
		// this runs once, and priority 11 outranks trackcam's 10.
		if (collision.CompareTag("SaveCam"))
		{
			GetComponent<MovementWithAcceleration>().enabled = false;
			rb.velocity = Vector2.zero;
			rb.angularVelocity = 0f;
			collision.GetComponent<Collider2D>().enabled = false;
			collision.GetComponent<CinemachineVirtualCamera>().Priority = 11;
			collision.GetComponent<Animator>().Play("Pathcam Savecam");
		}
		if (collision.CompareTag("Boss") && !player.invulnerable && !player.god && !damaged)
		{
			Damaged();
			damaged = true;
		}
	}

	/// <summary>
	/// Spawns an unparented effect at the target, freezes time for 0.1 real seconds via AtkFB, and
	/// destroys the effect after 0.15 seconds.
	/// </summary>
	public void AttackFB(GameObject collision)
	{
		GameObject effect = Instantiate(attackEffect, collision.transform.position, Quaternion.identity);
		effect.transform.SetParent(null);
		StartCoroutine(AtkFB());
		Destroy(effect, 0.15f);
	}

	public void Damaged()
	{
		// Positive score is lost instead of health, with timed invulnerability; particles are
		// skipped while a respawn is pending.
		if (player.score > 0)
		{
			player.score = 0;
			if (!player.respawn)
			{
				Instantiate(damagedParticleFX, transform.position, Quaternion.identity, particlesParent.transform);
			}
			invulTimer.StartTimer();
			player.invulnerable = true;
			audioManager.PlayAudio("Damaged");
			animator.Play("PlayerDamaged");
		}
		else
		{
			// Callers that set respawn already subtracted health. Example: enemy hit at health 3,
			// score 0, unsaved gives health 2 and respawn true.
			if (!player.respawn)
			{
				player.health--;
			}
			if (player.health <= 0)
			{
				// A fall death also freezes the body and resets trackTarget.percentage.
				if (transform.position.y < bottomBounds)
				{
					GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePosition | RigidbodyConstraints2D.FreezeRotation;
					trackTarget.percentage = 0f;
					OnPlayerDeath();
				}
				else
				{
					OnPlayerDeath();
					if (trackTarget != null)
					{
						trackTarget.enabled = false;
					}
				}
			}
			else
			{
				// Unsaved players respawn; saved ones stay put, become invulnerable and the health
				// display updates in place.
				if (!player.saved)
				{
					player.respawn = true;
				}
				else
				{
					invulTimer.StartTimer();
					player.invulnerable = true;
					animator.Play("PlayerDamaged");
					switch (player.health)
					{
					case 0:
						healthAnimator.Play("Health0");
						break;
					case 1:
						healthAnimator.Play("Health1");
						loopedAudio.PlayAudio("BattLow");
						break;
					case 2:
						healthAnimator.Play("Health2");
						audioManager.PlayAudio("MinusLife");
						break;
					case 3:
						healthAnimator.Play("Health3");
						break;
					default:
						healthAnimator.Play("Health3");
						break;
					}
				}
				audioManager.PlayAudio("Damaged");
			}
		}
	}

	public void OnPlayerDeath()
	{
		// With a game-over UI the player freezes and draws on the UI sorting layer for the death
		// animation; without one, death becomes a respawn.
		if (gameOverParent != null)
		{
			healthAnimator.Play("Health0");
			player.respawn = false;
			GetComponent<MovementWithAcceleration>().enabled = false;
			GetComponent<Grapple>().enabled = false;
			GetComponent<SpriteRenderer>().sortingLayerName = "UI";
			animator.Play("PlayerDeath");
			audioManager.PlayAudio("GameOver");
			loopedAudio.StopAudio("BattLow");
			if (bgm != null)
			{
				bgm.Pause();
			}
		}
		else
		{
			player.respawn = true;
		}
		// Runs in both cases, resetting player to defaults.
		player.SetData(playerDefaultValues);
	}

	/// <summary>
	/// player.respawn stays true, so the reloaded Start grants invulnerability again and clears it.
	/// </summary>
	private void Respawn()
	{
		sceneManager.ReloadScene();
		invulTimer.StartTimer();
		player.invulnerable = true;
		player.sliding = false;
	}

	public void CenterPlayer()
	{
		gameOverParent.SetActive(true);
		gameOverParent.GetComponent<Animator>().Play("GameOverMenu");
	}

	/// <summary>
	/// Awake restores timeScale on the next scene load.
	/// </summary>
	public void StopTime()
	{
		Time.timeScale = 0f;
	}

	private void OnEnable()
	{
		// Paired with OnDisable so re-enabling never adds a second handler.
		if (timeline != null)
		{
			timeline.stopped += OnPlayableDirectorStopped;
		}
	}

	/// <summary>
	/// Runs when the timeline ends or is skipped, raising trackcam from the 1 set in Start back to
	/// 10.
	/// </summary>
	private void OnPlayableDirectorStopped(PlayableDirector aDirector)
	{
		trackcam.Priority = 10;
		showCutscene.IsTrue = false;
	}

	private void OnDisable()
	{
		if (timeline != null)
		{
			timeline.stopped -= OnPlayableDirectorStopped;
		}
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		// A 100-unit red line at bottomBounds, centred on the player.
		Gizmos.DrawLine(new Vector3(transform.position.x - 50f, bottomBounds, 0f), new Vector3(transform.position.x + 50f, bottomBounds, 0f));
	}

	private IEnumerator AtkFB()
	{
		// Realtime wait is required because scaled waits never end at timeScale 0; time resumes at
		// 1, not a saved value.
		Time.timeScale = 0f;
		yield return new WaitForSecondsRealtime(0.1f);
		Time.timeScale = 1f;
		Debug.Log("testc");
	}

	private IEnumerator Hit()
	{
		hit = true;
		// Scaled seconds, so the lockout stretches while time is slowed or frozen.
		yield return new WaitForSeconds(4f);
		hit = false;
	}
}
