/*
 * Runs one combat unit in a 2D side-on battle. The unit walks along its facing, gathers units
 * whose body or kill-zone colliders touch its triggers, and starts an attack animation whenever
 * its cooldown reaches zero. Damage lands either through ActuallyAttack or from OnTriggerStay2D
 * while isAttacking is set, and dmgCooldowns limits how often one attacker can hit. At half or
 * zero health the unit is knocked back; once dead, it pays out money, may drop bux and is
 * destroyed. Layer 8 and layer 9 act as the two sides, and PlayerPrefs upgrade levels scale a
 * unit's stats when it spawns.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine.Networking;
using UnityEngine;

public partial class TroopBehavior : MonoBehaviour
{
	/// <summary>
	/// One entry in a drop table, checked against a single roll from 0 to 99 at death; a roll
	/// within minRange..maxRange (inclusive) spawns one bux worth amount, and every overlapping
	/// entry spawns its own.
	/// </summary>
	[System.Serializable]
	public class BuxDrop
	{
		public int amount;
		public int minRange;
		public int maxRange;
	}
	/// <summary>
	/// This number is 1-based: it is read as troops[troopNum - 1], in the "DC" kill key as troopNum
	/// - 1, and directly in the "TM" key.
	/// </summary>
	public int troopNum;
	/// <summary>
	/// Holds the single enemy this unit fights. OnTriggerStay2D fills it only when it is empty, and
	/// OnTriggerExit2D clears it.
	/// </summary>
	public GameObject target;
	/// <summary>
	/// dmgCooldowns holds attackers that hit recently. dmgCooldownStarted marks those whose 0.2 s
	/// removal coroutine is already running, so Update starts only one per entry.
	/// </summary>
	public List<GameObject> dmgCooldowns = new List<GameObject>(), dmgCooldownStarted = new List<GameObject>();
	GameObject sand, blood, splash;

	Animator a;
	Rigidbody2D r;

	AudioSource aS;

	[Header("Troop Properties")]
	public float speed;
	public float attDelay;
	public int maxHealth;
	public float health;
	public float attack;
	public int pointsPerKill;
	/// <summary>
	/// Awake mirrors the sign for units not on layer 8, so the probe box in Update reaches toward
	/// −x for them. A value of zero turns off the probe, and the unit then stands still while it
	/// has a target.
	/// </summary>
	public float distanceToStop;
	public AudioClip attackSound;
	public float attackPointSize;
	public float colliderRadius;
	public float posX;
	public float posZ;
	[Space]
	public bool isBase;
	public bool noBlood;
	public bool noKnockback;
	public bool noResize;
	public bool dontSetSorting;
	public bool areaAttack;
	public bool attackAll;

	[Header("Debug Variables")]
	public float attCooldown;
	/// <summary>
	/// Counts knockbacks; the half-health knockback in Update fires only while this is 0.
	/// </summary>
	public int knockAmount;
	bool knockedBack;
	public List<TroopBehavior> targets = new List<TroopBehavior>();
	public bool isAttacking;
	LayerMask otherLM;

	bool killed;
	float splashDelay;
	public BuxDrop[] buxDrops;

	float whiteTime;
	Material oldMat;

	bool isMulti;

	void Awake()
	{
		// Becomes true whenever any NetworkManager exists in the scene, through Unity's implicit
		// object-to-bool conversion.
		isMulti = FindObjectOfType<NetworkManager>();

		// Gives each non-base unit a random depth between -8 and 8; Update pins the unit to this
		// depth every frame.
		if (!isBase)
			posZ = Random.Range(-8f, 8f);

		if (GetComponentInChildren<SpriteRenderer>())
			oldMat = GetComponentInChildren<SpriteRenderer>().material;

		// Example: an inspector value of 2 stays 2 on layer 8 and becomes -2 on any other layer.
		distanceToStop = gameObject.layer == 8 ? distanceToStop : -distanceToStop;

		// A layer 8 unit probes for colliders in the enemy mask, and a unit on any other layer
		// probes the friendly mask.
		otherLM = gameObject.layer == 8 ? FindObjectOfType<StuffHolder>().layerMaskEnemy : FindObjectOfType<StuffHolder>().layerMaskFriendly;

		// Resets health to the base value before SetTroopProperties applies upgrades to it.
		health = maxHealth;

		a = GetComponent<Animator>();

		// Reuses an existing Rigidbody2D or adds one. Bases are made kinematic so they cannot be
		// pushed, and the rotation freeze keeps physics from tipping the unit, since knockback
		// turns it through the transform instead.
		r = GetComponent<Rigidbody2D>() ? GetComponent<Rigidbody2D>() : gameObject.AddComponent<Rigidbody2D>();

		r.isKinematic = isBase ? true : r.isKinematic;
		r.sleepMode = RigidbodySleepMode2D.NeverSleep;
		r.constraints = RigidbodyConstraints2D.FreezeRotation;

		if (!isBase && gameObject.layer == 8)
			PlaySound(FindObjectOfType<StuffHolder>().duckQuack);

		sand = FindObjectOfType<StuffHolder>().sand;
		blood = FindObjectOfType<StuffHolder>().blood;
		splash = FindObjectOfType<StuffHolder>().splash;

		SetPhysicsLayers();
		SetTroopProperties();

		// Runs for each active server-side player controller: it sends the randomized attack-point
		// width, attack, sort order and body radius, then applies child sorting again.
		MultiplayerPlayerController[] players = FindObjectsOfType<MultiplayerPlayerController>();
		for (int i = 0; i < players.Length; i++)
		{
			if (players[i].isActiveAndEnabled && players[i].isServer && !isBase)
			{
				players[i].CmdSyncVariables(gameObject, transform.Find("Attack Point").GetComponent<BoxCollider2D>().size.x, attack, GetComponentInChildren<SpriteRenderer>().sortingOrder, GetComponent<CircleCollider2D>().radius);
				SetChildSpriteSortings();
			}
		}
	}

	void Update()
	{
		// Robot units show the white material while whiteTime lasts, which TakeDamage sets to 0.1
		// s. Every other frame restores the material captured in Awake on all child renderers.
		if (whiteTime > 0 && name.Contains("Robot"))
		{
			whiteTime -= Time.deltaTime;
            foreach (SpriteRenderer sR in GetComponentsInChildren<SpriteRenderer>())
				sR.material = FindObjectOfType<StuffHolder>().whiteMat;
		}
		else
		{
			foreach (SpriteRenderer sR in GetComponentsInChildren<SpriteRenderer>())
				sR.material = oldMat;
		}

		splashDelay -= Time.deltaTime;

		// Boats keep their own depth; all other units are held at posZ.
		if (!name.Contains("Boat"))
			transform.position = transform.position.z != posZ ? new Vector3(transform.position.x, transform.position.y, posZ) : transform.position;

		CheckIfEnemiesAtBase();
		
		// The cooldown pauses while the layer-0 animator state is tagged "attack", so attDelay
		// counts from the end of a swing.
		if (a && !a.GetCurrentAnimatorStateInfo(0).IsTag("attack"))
			CountdownAttack();

		if (health < 0)
			health = 0;

		foreach (GameObject g in dmgCooldowns)
			if (!dmgCooldownStarted.Contains(g))
				StartCoroutine(CountdownDmgCooldown(g));

		// The shown value is rounded to one decimal place. For example, health 47.26 with a
		// maximum of 100 gives 472.6, which rounds to 473 and shows "47.3/100".
		if (transform.Find("Health Text") && transform.Find("Health Text").GetComponent<TextMesh>().text != health + "")
			transform.Find("Health Text").GetComponent<TextMesh>().text = Mathf.Round(health * 10)/10 + "/" + maxHealth;

		// Because && binds tighter than ||, this reads as (health at or below half and no
		// knockback yet) or dead. maxHealth / 2 is integer division, so 101 gives 50.
		if (health <= maxHealth / 2 && knockAmount == 0 || health <= 0)
			if (!knockedBack && !isBase && !noKnockback)
				StartCoroutine(KnockBack());

		// While it has a target, the unit's horizontal velocity is zeroed. Move then runs again
		// only if no opposing collider lies in the box from (x, y+1) to (x+distanceToStop, y−1),
		// so the unit closes in until an enemy is within reach.
		if (target && !knockedBack)
		{
			r.velocity = new Vector2(0, r.velocity.y);

			if (attCooldown <= 0)
				StartCoroutine(Attack());

			if (distanceToStop != 0 && Physics2D.OverlapArea(new Vector2(transform.position.x, transform.position.y + 1), new Vector2(transform.position.x + distanceToStop, transform.position.y - 1), otherLM) == false)
				Move();
		}
		else if (!knockedBack && !isBase)
			Move();
	}

	void CheckIfEnemiesAtBase()
	{
		// A layer 8 single-target unit that is fighting a base switches to the first non-base unit
		// in targets, so units standing at the base are fought first.
		if (targets.Count > 1 && target && target.GetComponent<TroopBehavior>().isBase && !isBase && !areaAttack && gameObject.layer == 8)
		{
			for (int i = 0; i < targets.Count; i++)
			{
				TroopBehavior tB = targets[i];

				if (tB == null)
					targets.Remove(tB);
				else
				{
					if (tB.isBase)
						continue;

					target = tB.gameObject;
					break;
				}
			}
		}
	}

	public void Move()
	{
		// The sign of transform.right.x sets the direction, so a unit turned 180° about y walks
		// toward −x at the same speed.
		r.velocity = new Vector2(transform.right.x * speed, r.velocity.y);
	}

	void SetPhysicsLayers()
	{
		// These settings are global physics settings. Layers 8 and 9 pass through each other
		// instead of pushing. Layers 13–15 ignore one another and themselves; SetLayerMulti puts
		// attack points on 14 and 15.
		Physics2D.IgnoreLayerCollision(8, 9);

		Physics2D.IgnoreLayerCollision(13, 13);
		Physics2D.IgnoreLayerCollision(13, 14);
		Physics2D.IgnoreLayerCollision(14, 14);
		Physics2D.IgnoreLayerCollision(13, 15);
		Physics2D.IgnoreLayerCollision(15, 15);
		Physics2D.IgnoreLayerCollision(14, 15);

		Physics2D.IgnoreLayerCollision(8, 31);
		Physics2D.IgnoreLayerCollision(9, 31);
	}

	public void SetTroopProperties()
	{
		if (isBase)
		{
			if(gameObject.layer == 8 && !isMulti)
			{
				// Each "U1" level adds 50, and level 1 adds nothing. For example, 1000 base health
				// with U1 = 3 gives 1100. The multiplayer "UM1" level adds 50 per level, counting
				// from zero.
				health = maxHealth + PlayerPrefs.GetInt("U1") * 50 - 50;
				maxHealth = (int)health;
			}

			if (gameObject.layer == 8 && isMulti)
			{
				health = maxHealth + PlayerPrefs.GetInt("UM1") * 50;
				maxHealth = (int)health;
			}
		}
		else
		{
			// For non-base units, this randomizes size and sort order first, so
			// SetChildSpriteSortings reads the new Sprite order. Upgrades apply only on layer 8.
			if (!noResize)
				Resize();

			if (!dontSetSorting)
				SetChildSpriteSortings();

			if (gameObject.layer == 8)
				CalculateUpgradedValues();
		}
	}

	void CountdownAttack()
	{
		// A unit under a "Pirate Boss" root counts down only while it has a target; every other
		// unit always counts down.
		if (attCooldown >= 0)
			if (!transform.root.name.Contains("Pirate Boss") || (transform.root.name.Contains("Pirate Boss") && target))
				attCooldown -= Time.deltaTime;
	}

	/// <summary>
	/// Launches the unit up and against its facing, then flips it upside down. With y rotation 0,
	/// forward.z is 1 and the x velocity is −2 to −3; with y at 180, it is +2 to +3. After 2 s the
	/// unit is set upright again.
	/// </summary>
	public IEnumerator KnockBack()
	{
		knockedBack = true;
		knockAmount++;
		r.velocity = new Vector2(transform.forward.z * Random.Range(-2f, -3f), Random.Range(5f, 6f));
		transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, 180);

		if (a)
			a.SetBool("stop", true);

		yield return new WaitForSeconds(2f);
		
		if (a)
		{
			a.enabled = true;
			a.SetBool("stop", false);
		}

		// A knockback that ends at or below half health sets the count to 1, so the half-health
		// knockback does not fire again.
		if (health <= maxHealth / 2)
			knockAmount = 1;

		transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, 0);
		knockedBack = false;
		if (health <= 0)
		{
			// With no network and no GameManager, the unit is simply destroyed. The object is gone
			// before the coroutine would resume, so there is no payout.
			if (!isMulti && !FindObjectOfType<GameManager>())
			{
				Destroy(gameObject);
				yield return null;
			}

			if (this != null)
			{
				// Only deaths on layer 9 pay out. In multiplayer, every active layer 8 player
				// gains pointsPerKill. In single player, GameManager money and two kill counters
				// go up, then achievements are checked.
				switch (gameObject.layer)
				{
					case 8:
						break;
					case 9:
						if (isMulti)
						{
							MultiplayerPlayerController[] players = FindObjectsOfType<MultiplayerPlayerController>();

							for (int i = 0; i < players.Length; i++)
							{
								if (players[i].isActiveAndEnabled)
									if (players[i].gameObject.layer == 8)
										players[i].money += pointsPerKill;
							}
						}
						else
						{
							FindObjectOfType<GameManager>().money += pointsPerKill;
							PlayerPrefs.SetInt("Enemies Killed", PlayerPrefs.GetInt("Enemies Killed") + 1);
							PlayerPrefs.SetInt("DC Kills", PlayerPrefs.GetInt("DC Kills") + 1);
							FindObjectOfType<AchievementManager>().CheckAchievements();
						}
						break;
				}

				if (buxDrops.Length > 0)
				{
					// Integer Random.Range excludes its maximum, so the roll is 0–99. With entries
					// 0–9 and 10–99, a roll of 7 spawns only the first entry's bux.
					int rNum = Random.Range(0, 100);

					foreach (BuxDrop bD in buxDrops)
					{
						if (rNum >= bD.minRange && rNum <= bD.maxRange)
						{
							GameObject dB = Instantiate(FindObjectOfType<StuffHolder>().bux, new Vector2(transform.position.x, transform.position.y + 1), Quaternion.identity);
							dB.GetComponent<BuxBehavior>().value = bD.amount;
						}
					}
				}

				Destroy(gameObject);
			}
		}
	}

	void OnCollisionEnter2D(Collision2D coll)
	{
		// A knocked-back unit without "Air Coll" that lands on "Floor" spawns a splash when a
		// BoatSelectionController exists, at most once every 2 s through splashDelay, and sand
		// otherwise.
		if (coll.gameObject.name == "Floor" && knockedBack)
			if (!transform.Find("Air Coll"))
				if (FindObjectOfType<BoatSelectionController>())
				{
					if (splashDelay <= 0)
					{
						Instantiate(FindObjectOfType<StuffHolder>().splash, new Vector2(transform.position.x, transform.position.y - 0.5f), Quaternion.identity);

						splashDelay = 2f;
					}
				}
				else
					Instantiate(sand, new Vector2(transform.position.x, transform.position.y - 0.5f), Quaternion.identity);
	}

	void OnTriggerExit2D(Collider2D coll)
	{
		// Any unit leaving the trigger clears target on an animated unit, even if it was not the
		// target; OnTriggerStay2D picks a new one on a later physics step.
		TroopBehavior tB = coll.GetComponentInParent<TroopBehavior>();

		if (tB && a)
		{
			StopCoroutine(ToggleStop());
			target = null;
		}
		if (tB && targets.Contains(tB))
			targets.Remove(tB);
	}

	void OnTriggerStay2D(Collider2D coll)
	{
		// Only circle colliders, meaning unit bodies, and colliders tagged Killzone get past this
		// check; box colliders such as attack points are ignored.
		if (!coll.GetComponent<CircleCollider2D>() && coll.gameObject.tag != "Killzone")
			return;

		TroopBehavior tB = coll.GetComponentInParent<TroopBehavior>();

		if (tB)
			if(!attackAll && tB.gameObject.layer != this.gameObject.layer || attackAll)
				if (!targets.Contains(tB))
					targets.Add(tB);

		// A kill zone deals 10000 damage and passes its root object as the attacker.
		if (coll.gameObject.tag == "Killzone" && health > 0)
			TakeDamage(10000f, coll.transform.root.gameObject);

		if (coll.gameObject.GetComponent<TroopBehavior>() && coll.gameObject.layer != this.gameObject.layer && !target)
			target = coll.gameObject;

		// While the attack is active, the target is hit only if this unit is not in its
		// dmgCooldowns, which allows one hit per cooldown window instead of one per physics step.
		// Area attackers hit every listed unit under the same check.
		if (isAttacking)
			if (!areaAttack && target && !target.GetComponent<TroopBehavior>().dmgCooldowns.Contains(gameObject))
				target.GetComponent<TroopBehavior>().TakeDamage(attack, gameObject);
			else if (areaAttack)
				for (int i = 0; i < targets.Count; i++)
				{
					if (!targets[i])
						targets.Remove(targets[i]);
					
					else if (!targets[i].dmgCooldowns.Contains(gameObject))
						targets[i].TakeDamage(attack, gameObject);
				}
	}

	/// <summary>
	/// Unlike OnTriggerStay2D, this method ignores dmgCooldowns and deals damage at once to the
	/// target or to all listed targets.
	/// </summary>
	public void ActuallyAttack()
	{
		if (!areaAttack && target)
			target.GetComponent<TroopBehavior>().TakeDamage(attack, gameObject);
		else if (areaAttack)
			for (int i = 0; i < targets.Count; i++)
			{
				if (!targets[i])
					targets.Remove(targets[i]);
				
				else
					targets[i].TakeDamage(attack, gameObject);
			}
	}

	public void TakeDamage(float d, GameObject g)
	{
		// Every hit records the attacker for the 0.2 s cooldown, and Update starts its removal.
		health -= d;
		dmgCooldowns.Add(g);

		Vector3 offset = name.Contains("Balloon") ? new Vector3(0, 3, 0) : new Vector3(0, 0, 0);

		// Robots flash white instead of bleeding. Blood appears only when damage exceeds 0.001, at
		// the "Sprite" child, shifted down 3 for balloons.
		if (gameObject.name.Contains("Robot"))
			whiteTime = 0.1f;
		else if (!noBlood && d > 0.001f)
			Instantiate(blood, transform.Find("Sprite").position - offset, Quaternion.Euler(0, transform.eulerAngles.y, 0));

		// KnockBack increments knockAmount before its first yield, so this decrement cancels it;
		// Riot knockbacks therefore leave the half-health knockback unused.
		if (g.name.Contains("Riot") && !isBase)
		{
			StartCoroutine(KnockBack());
			--knockAmount;
		}

		// Credits the first kill by a unit; an attacker with troopNum 3 increments "DC2".
		if (health <= 0 && !killed && g.GetComponent<TroopBehavior>())
		{
			killed = true;
			PlayerPrefs.SetInt("DC" + (g.GetComponent<TroopBehavior>().troopNum - 1), PlayerPrefs.GetInt("DC" + (g.GetComponent<TroopBehavior>().troopNum - 1)) + 1);
		}

		PlaySound(FindObjectOfType<StuffHolder>().thwakHit, Random.Range(0.7f, 1.3f));
	}

	public IEnumerator Attack()
	{
		// A target that is knocked back cannot be attacked unless it is named "Shield". The attack
		// flag is held for 0.1 s, then the cooldown restarts at attDelay.
		if (a && target && (!target.GetComponent<TroopBehavior>().knockedBack || target.name == "Shield"))
		{
			a.SetBool("attack", true);
			yield return new WaitForSeconds(0.1f);
			a.SetBool("attack", false);
			attCooldown = attDelay;
		}
	}

	IEnumerator CountdownDmgCooldown(GameObject g)
	{
		dmgCooldownStarted.Add(g);
		yield return new WaitForSeconds(0.2f);
		dmgCooldowns.Remove(g);
		dmgCooldownStarted.Remove(g);
	}

	IEnumerator ToggleStop()
	{
		a.SetBool("stop", true);
		yield return new WaitForSeconds(0.1f);

		a.SetBool("stop", false);
    }

    /// <summary>
    /// Each call adds a new AudioSource. This overload leaves the source attached, while the
    /// pitched overload removes it 0.01 s after the clip ends.
    /// </summary>
    public void PlaySound(AudioClip aC)
    {
		aS = gameObject.AddComponent<AudioSource>();
		aS.Stop();
		aS.clip = aC;
		aS.Play();
    }

	public void PlaySound(AudioClip aC, float pitch)
	{
		aS = gameObject.AddComponent<AudioSource>();
		aS.Stop();
		aS.clip = aC;
		aS.pitch = pitch;
		aS.Play();

		Destroy(aS, aC.length + 0.01f);
	}

	/// <summary>
	/// In single player, an unlocked level group gives attack *= attack/15 + 1, so 15 becomes 30,
	/// and health 300 becomes 600. In multiplayer with "TM" level 3, attack 15 becomes 15 ×
	/// (2·15/15 + 1) = 45.
	/// </summary>
	void CalculateUpgradedValues()
	{
		if (!isMulti)
		{
			if (PlayerPrefs.GetInt("lG" + FindObjectOfType<TroopHolder>().troops[troopNum - 1].levelGroup.ToString()) == 1)
			{
				attack *= attack / 15f + 1f;
				health *= health / 300f + 1f;
				maxHealth = (int)health;
			}
		}
		else
		{
			if (PlayerPrefs.GetInt("TM" + troopNum) > 1)
			{
				attack *= ((PlayerPrefs.GetInt("TM" + troopNum) - 1) * attack) / 15f + 1f;
				health *= ((PlayerPrefs.GetInt("TM" + troopNum) - 1) * health) / 300f + 1f;
				maxHealth = (int)health;
			}
		}
	}

	/// <summary>
	/// Shifts every child sprite and particle renderer by the Sprite child's order, and copies its
	/// sorting layer to the particles, so attached parts draw with their unit.
	/// </summary>
	void SetChildSpriteSortings()
	{
		foreach (SpriteRenderer sr in GetComponentsInChildren<SpriteRenderer>())
		{
			sr.sortingOrder += transform.Find("Sprite").GetComponent<SpriteRenderer>().sortingOrder;
		}

		foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
		{
			ps.GetComponent<ParticleSystemRenderer>().sortingLayerName = transform.Find("Sprite").GetComponent<SpriteRenderer>().sortingLayerName;
			ps.GetComponent<ParticleSystemRenderer>().sortingOrder += transform.Find("Sprite").GetComponent<SpriteRenderer>().sortingOrder;
		}
	}

	/// <summary>
	/// Picks the side from the unit's position: x &lt; 0 gives layer 8 and attack-point layer 14;
	/// otherwise layer 9 and layer 15. Bases turn their text toward the camera.
	/// </summary>
	IEnumerator SetLayerMulti()
	{
		if (a)
			StartCoroutine(ToggleStop());

		yield return new WaitForSeconds(0.1f);

		target = null;

		if (transform.position.x < 0)
		{
			gameObject.layer = 8;
			if (transform.Find("Attack Point"))
				transform.Find("Attack Point").gameObject.layer = 14;
		}
		else
		{
			gameObject.layer = 9;
			if (transform.Find("Attack Point"))
				transform.Find("Attack Point").gameObject.layer = 15;
		}

		if (isBase)
		{
			TextMesh[] tM = transform.GetComponentsInChildren<TextMesh>();

			foreach (TextMesh t in tM)
				t.transform.rotation = Camera.main.transform.rotation;
		}
	}

	void Resize()
	{
		// Draws an order from 1 to 5, since the maximum is exclusive. Lower orders get larger
		// colliders: order 1 makes the circle radius 1.8× and the Air Coll height 1.1×, while
		// order 5 keeps both. The attack-point width gets a random 1–1.8× on top.
		int rNum = Random.Range(1, 6);
		transform.Find("Sprite").GetComponent<SpriteRenderer>().sortingOrder = rNum;

		if (transform.Find("Air Coll"))
		{
			BoxCollider2D bC = transform.Find("Air Coll").GetComponent<BoxCollider2D>();
			switch (GetComponentInChildren<SpriteRenderer>().sortingOrder)
			{
				case 1:
					bC.size = new Vector2(bC.size.x, bC.size.y * 1.1f);
					break;
				case 2:
					bC.size = new Vector2(bC.size.x, bC.size.y * 1.08f);
					break;
				case 3:
					bC.size = new Vector2(bC.size.x, bC.size.y * 1.06f);
					break;
				case 4:
					bC.size = new Vector2(bC.size.x, bC.size.y * 1.02f);
					break;
				case 5:
					bC.size = new Vector2(bC.size.x, bC.size.y * 1f);
					break;
			}

			BoxCollider2D aP = transform.Find("Attack Point").GetComponent<BoxCollider2D>();
			attackPointSize = aP.size.x;
			aP.size = new Vector2(aP.size.x * Random.Range(1f, 1.8f), aP.size.y);
			colliderRadius = bC.size.y;
		}
		else if (transform.Find("Attack Point"))
		{
			BoxCollider2D aP = transform.Find("Attack Point").GetComponent<BoxCollider2D>();
			aP.size = new Vector2(aP.size.x * Random.Range(1f, 1.8f), aP.size.y);
			attackPointSize = aP.size.x;

			switch (GetComponentInChildren<SpriteRenderer>().sortingOrder)
			{
				case 1:
					GetComponent<CircleCollider2D>().radius *= 1.8f;
					break;
				case 2:
					GetComponent<CircleCollider2D>().radius *= 1.6f;
					break;
				case 3:
					GetComponent<CircleCollider2D>().radius *= 1.4f;
					break;
				case 4:
					GetComponent<CircleCollider2D>().radius *= 1.2f;
					break;
				case 5:
					GetComponent<CircleCollider2D>().radius *= 1f;
					break;
			}
			colliderRadius = GetComponent<CircleCollider2D>().radius;
		}
	}

	void OnAttPointChange(float attackPointSize)
	{
		BoxCollider2D aP = transform.Find("Attack Point").GetComponent<BoxCollider2D>();
		// Sets only the attack-point width and keeps its height.
		aP.size = new Vector2(attackPointSize, aP.size.y);
	}

	/// <summary>
	/// Applies a size to whichever collider Resize scales for this unit: the Air Coll height when
	/// that child exists, otherwise the circle radius.
	/// </summary>
	void OnSizeChange(float size)
	{
		if (transform.Find("Air Coll"))
		{
			BoxCollider2D aC = transform.Find("Air Coll").GetComponent<BoxCollider2D>();
			aC.size = new Vector2(aC.size.x, size);
		}
		else
			GetComponent<CircleCollider2D>().radius = size;
	}

	void OnPosChange(float posX)
	{
		transform.position = new Vector3(posX, transform.position.y, transform.position.z);
	}

	void SpawnSmoke()
	{
		Instantiate(FindObjectOfType<StuffHolder>().smoke, transform.position, Quaternion.identity);
	}

	public void PlayAttackSound()
	{
		aS = gameObject.AddComponent<AudioSource>();
		aS.Stop();
		aS.clip = attackSound;
		aS.pitch = Random.Range(0.7f, 1.3f);
		aS.Play();

		// Clips whose name contains "Gun" play at half volume; the source is removed once the clip
		// ends.
		if (attackSound.name.Contains("Gun"))
			aS.volume = 0.5f;

		Destroy(aS, attackSound.length + 0.01f);
	}

	IEnumerator BlinkWhite()
	{
		Material oldMat = null;

		// Swaps every child renderer to white for 0.1 s, then gives them all the material read
		// from the last renderer in this loop.
		foreach (SpriteRenderer sR in GetComponentsInChildren<SpriteRenderer>())
		{
			oldMat = sR.material;
			sR.material = FindObjectOfType<StuffHolder>().whiteMat;
		}

		yield return new WaitForSeconds(0.1f);

		foreach (SpriteRenderer sR in GetComponentsInChildren<SpriteRenderer>())
			sR.material = oldMat;
	}

	void CannonSpawnSmoke()
	{
		// Smoke appears at the first grandchild of "Base", turned to match it, using the prefab
		// from the PirateBossController above this unit.
		Transform t = transform.Find("Base").GetChild(0).GetChild(0);
		Instantiate(GetComponentInParent<PirateBossController>().cannonSmoke, t.position, t.rotation);
	}

	void CannonSpawnExposion()
	{
		Transform t = transform.Find("Ball");
		Instantiate(GetComponentInParent<PirateBossController>().cannonExplosion, t.position, Quaternion.identity);
	}
}
