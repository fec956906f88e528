/*
 * Controls a boss with three attacks, chosen at random whenever its TroopBehavior has a target and
 * no cooldown. Each attack is started by pulsing an Animator bool for 0.1 seconds. The other
 * methods spawn shell casings, knock back nearby troops, shake the camera, and throw or kick a
 * barrel.
 */
using UnityEngine;
using System.Collections;

public partial class CowboLargoBehavior : MonoBehaviour
{
	public Sprite shellImg;
	bool invoked;
	public Transform barrelSpot;
	public GameObject barrel, barrelPrefab;

	/// <summary>
	/// Both are looked up with GetComponent on every access.
	/// </summary>
	Animator a => GetComponent<Animator>();
	TroopBehavior tB => GetComponent<TroopBehavior>();

	void Start () {


	}

	/// <summary>
	/// After pulsing die, this disables the behaviour itself, which stops Update from starting it
	/// again.
	/// </summary>
	IEnumerator ToggleDeath () {
		a.SetBool("die", true);
		yield return new WaitForSeconds(.1f);
		a.SetBool("die", false);
		enabled = false;
		GetComponent<CircleCollider2D>().enabled = false;
	}

	void Update () {
		if (!tB.enabled && FindObjectOfType<GameManager>().gameIsPlaying)
			tB.enabled = true;

		if (tB.health <= 0)
			StartCoroutine(ToggleDeath());

		// invoked keeps SpawnShell to a single repeating schedule, firing every 0.1 seconds while
		// the Minigun state plays and the troop is attacking. CancelInvoke stops every invoke on
		// this behaviour.
		if (a.GetCurrentAnimatorStateInfo(0).IsName("Minigun") && tB.isAttacking) {
			if (!invoked) {
				InvokeRepeating("SpawnShell", 0, .1f);
				invoked = true;
			}
		} else if (invoked) {
			CancelInvoke();
			invoked = false;
		}

		if (tB.attCooldown <= 0 && tB.target) {
			// The integer Random.Range excludes 3, so each case has an equal chance.
			switch (Random.Range(0, 3)) {
				case 0: StartCoroutine(DoAnimBool("minigun")); break;
				case 1: StartCoroutine(DoAnimBool("hammer")); break;
				case 2: StartCoroutine(DoAnimBool("barrel")); break;
			}
		}
	}

	void SpawnShell () {
		GameObject shell = new GameObject ("Shell", typeof(SpriteRenderer));
		shell.transform.position = transform.position + new Vector3(2 + Random.Range(-.2f, .2f), Random.Range(-.2f, .2f), 0);
		shell.GetComponent<SpriteRenderer>().sprite = shellImg;
		shell.AddComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(200, 300), Random.Range(300, 500)));
		shell.GetComponent<Rigidbody2D>().AddTorque(Random.Range(50f, 100f));
		shell.GetComponent<Rigidbody2D>().gravityScale = 3;
	}

	IEnumerator DoAnimBool (string animBool) {
		a.SetBool(animBool, true);
		yield return new WaitForSeconds(.1f);
		a.SetBool(animBool, false);
	}

	void ShakeCamera () {
		StartCoroutine(FindObjectOfType<CameraShake>().Shake());
	}

	void KnockbackEnemies () {
		foreach (var troop in FindObjectsOfType<TroopBehavior>()) {
			if (troop == tB || troop.isBase || Mathf.Abs(troop.transform.position.x - transform.position.x) > 5)
				continue;

			troop.knockAmount--;
			StartCoroutine(troop.KnockBack());
		}
	}

	void SpawnBarrel () {
		// The barrel is thrown down and to the left immediately.
		barrel = Instantiate (barrelPrefab, barrelSpot.position, Quaternion.identity);
		barrel.GetComponent<Animator>().SetBool("doTheGo", true);
		barrel.GetComponent<Rigidbody2D>().AddForce(new Vector2(-1000, -600));
	}

	void KickBarrel () {
		// This acts on the barrel from the last SpawnBarrel call, or on one set in the Inspector.
		barrel.GetComponent<Animator>().SetBool("doTheGo", true);
		barrel.GetComponent<Rigidbody2D>().AddForce(new Vector2(-1000, 800));
	}
}
