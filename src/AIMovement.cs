/*
 * Runs a networked enemy that walks forward, chases the local player once it is close and in line
 * of sight, and strikes on a timer when near enough. Start is a coroutine that polls every 0.01 s
 * until a PlayerNetworkMover exists, caches its components, and sets hasPlayer last, so Update and
 * FixedUpdate do nothing before setup is done. Update sets the state flags and the animator Speed,
 * and FixedUpdate turns those flags into Rigidbody velocity. Damage arrives through the GetHit
 * RPC, and only the owning client marks the enemy dead and runs Reposition to respawn it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AIMovement : Photon.MonoBehaviour
{
	/// <summary>
	/// Taken from the static local player instance, so on each client the enemy tracks that
	/// client's own player.
	/// </summary>
	private Transform playerTransform;
	private Rigidbody rb;
	public float sensorDistance;
	public float attackDistance;
	public float movementSpeed;
	public float runSpeed;
	/// <summary>
	/// These three flags are written in Update and read in FixedUpdate to choose a speed.
	/// </summary>
	private bool playerSpotted;
	private bool playerInRange;
	private bool	playerInAttackRange;
	/// <summary>
	/// True while PerformAttack runs, so Update never starts a second attack coroutine on top of
	/// one in progress.
	/// </summary>
	private bool attacking;
	public AudioClip[] randomHits;
	public float attackInterval;
	private Animator	tpsAnimator;
	public string playerLayerName;
	public string terrainLayerName;
	/// <summary>
	/// These hold layer indices rather than bit masks, because they are compared directly with
	/// gameObject.layer.
	/// </summary>
	private int playerLayer;
	private int terrainLayer;

	public float damage;
	public float maxHealth;
	private float health;
	private bool dead;
	public float respawnTime;
	public Slider healthSlider;
	private bool hasPlayer;

	private PlayerAudioManager audioManager;
	public Transform eyesTransform;
	/// <summary>
	/// Shared by PlayerVisible and CheckForward, and each of them resets the origin and direction
	/// before casting.
	/// </summary>
	private Ray ray = new Ray();
	public float verticalDistance;
	private PlayerNetworkMover pnm;
	/// <summary>
	/// Makes the turn-around on player death happen once per death instead of on every frame.
	/// </summary>
	private bool playerDied;

	IEnumerator Start () {
		pnm = FindObjectOfType<PlayerNetworkMover>();
		while(pnm == null)
		{
			pnm = FindObjectOfType<PlayerNetworkMover>();
			yield return new WaitForSeconds(0.01f);
		}

		playerTransform = PlayerNetworkMover.localPlayerInstance.transform;
		rb = GetComponent<Rigidbody>();
		tpsAnimator = GetComponent<Animator>();
		health = maxHealth;
		playerLayer = LayerMask.NameToLayer(playerLayerName);
		terrainLayer = LayerMask.NameToLayer(terrainLayerName);

		audioManager = GetComponent<PlayerAudioManager>();

		healthSlider.minValue = 0;
		healthSlider.maxValue = maxHealth;
		healthSlider.value = maxHealth;

		hasPlayer = true;
	}
	
	/// <summary>
	/// Because the else binds to the inner if, a dead enemy is held at zero velocity, while before
	/// setup nothing is written. Alive, it walks at movementSpeed until it spots the player, runs
	/// at runSpeed while chasing, and stops once in attack range.
	/// </summary>
	void FixedUpdate () {
		if(hasPlayer)
		if(!dead)
		{
			if(!playerSpotted)
			rb.velocity = transform.forward * movementSpeed;
			else
			if(!playerInAttackRange)
			rb.velocity = transform.forward * runSpeed;	
			else
			rb.velocity = Vector3.zero;
		}
		
		else
		rb.velocity = Vector3.zero;
	}
	
	void Update()
	{
		if(hasPlayer)
		if(!dead)
		{
			// While the local player is dead, the enemy drops every flag, turns 180 degrees and
			// walks away, and then skips sensing until the player is alive again.
			if(pnm.GetDead())
			{
				if(!playerDied)
				{
					playerInRange = false;
					playerSpotted = false;
					playerInAttackRange = false;
					transform.Rotate(Vector3.up, 180, Space.Self);
					
					

					tpsAnimator.SetBool("Attack", false);
					tpsAnimator.SetFloat("Speed", 1);
					playerDied = true;
				}
				return;
			}

			playerDied = false;

			// Both limits must hold: for example, with sensorDistance 10 and verticalDistance 3, a
			// player 6 units away but 4 units higher is out of range.
			playerInRange = Vector3.Distance(transform.position, playerTransform.position) < sensorDistance && VerticalDistanceOk();
			if(playerInRange)
			{
				playerSpotted = PlayerVisible();
				if(playerSpotted)
				{
					tpsAnimator.SetFloat("Speed", 2);
					// The direction is flattened onto the ground plane, so the enemy turns only
					// around its vertical axis and never tilts toward a player above or below it.
					Vector3 dir = Vector3.ProjectOnPlane(playerTransform.position - transform.position, Vector3.up);
					transform.rotation = Quaternion.LookRotation(dir, Vector3.up);
					
					playerInAttackRange = Vector3.Distance(transform.position, playerTransform.position) < attackDistance;

					if(playerInAttackRange)
					{
						tpsAnimator.SetFloat("Speed", 0);
						if(!attacking)StartCoroutine("PerformAttack");
					}
				}
				else
				{
					tpsAnimator.SetFloat("Speed", 1);
					playerInAttackRange = false;
				}
			}
			else
			{
				tpsAnimator.SetFloat("Speed", 1);
				playerSpotted = false;
				playerInAttackRange = false;
			}
		}
		else
		tpsAnimator.SetFloat("Speed", 0);
	}

	/// <summary>
	/// Hitting anything except the player or terrain turns it by a random whole number of degrees
	/// from 90 to 179, because the int overload of Random.Range excludes its maximum.
	/// </summary>
	void OnCollisionEnter(Collision coll)
	{
		int layer = coll.collider.gameObject.layer;
		if(layer != playerLayer && layer != terrainLayer)
		transform.Rotate(Vector3.up, Random.Range(90, 180), Space.Self);
	}

	/// <summary>
	/// The ray starts one unit from the eyes toward the player, and the player counts as visible
	/// only if the first collider hit within sensorDistance is on the player layer, so any obstacle
	/// in between hides them.
	/// </summary>
	private bool PlayerVisible()
	{
		Vector3 dir = playerTransform.position - eyesTransform.position;
		ray.origin = eyesTransform.position + dir.normalized;
		ray.direction = dir;

		RaycastHit hit;
		if(Physics.Raycast(ray, out hit, sensorDistance) && hit.collider.gameObject.layer == playerLayer)
		{
			return true;
		}
		
	
		return false;
		
	}

	/// <summary>
	/// The hit is checked halfway through the swing and the second half works as a cooldown: with
	/// attackInterval 1, damage lands at 0.5 s and the next attack can start at 1 s.
	/// </summary>
	private IEnumerator PerformAttack()
	{
		attacking = true;
		tpsAnimator.SetBool("Attack", true);

		yield return new WaitForSeconds(attackInterval/2);

		tpsAnimator.SetBool("Attack", false);
		CheckForward();

		yield return new WaitForSeconds(attackInterval/2);

		attacking = false;
		
	}

	void CheckForward()
	{
		ray.origin = transform.position;
		ray.direction = transform.forward;

		RaycastHit hit;
		// This sphere cast has radius 0.3 and reaches 0.4 beyond attackDistance, measured from the
		// transform's position. Any hit plays a random clip, so randomHits needs at least one
		// entry, but only a player-layer hit sends damage.
		if(Physics.SphereCast(ray, 0.3f, out hit, attackDistance + 0.4f))
		{
			AudioSource.PlayClipAtPoint(randomHits[Random.Range(0, randomHits.Length)], hit.point, 2);
			if(hit.collider.gameObject.layer == playerLayer)
			{
				PhotonView hitted = hit.transform.GetComponent<PhotonView>();
				hitted.RPC("GetHit", PhotonTargets.All, damage);
			}
			
		}
	}

	/// <summary>
	/// Every client runs this, because the RPC targets All, and each one lowers its local health,
	/// plays a sound and updates the slider. Health is clamped at 0, and only the owner switches to
	/// dead and schedules the respawn.
	/// </summary>
	[PunRPC]
	public void GetHit(float damage)
	{
		if(!dead)
		{
			health -= damage;
			if(health <= 0)
			{
				health = 0;
				audioManager.PlayHit(false);
				if(photonView.isMine)
				{
					SwitchDead(true);
					StartCoroutine("Reposition", respawnTime);
				}
			}
			else
			{
				audioManager.PlayHit(true);
			}

			healthSlider.value = health;
		}
	}

	/// <summary>
	/// After the delay, the enemy moves to a spawn position from GameManager and refills its
	/// health, and only 0.1 s later does it clear dead so that it acts again.
	/// </summary>
	IEnumerator Reposition(float delay)
	{
		yield return new WaitForSeconds(delay);
		Vector3 pos = GameManager.Instance.FindPosition().position;
		transform.position = pos;
		health = maxHealth;
		healthSlider.value = maxHealth;
		yield return new WaitForSeconds(0.1f);
		SwitchDead(false);
		
	}

	/// <summary>
	/// Keeps the dead flag and the animator's Dead bool in step.
	/// </summary>
	void SwitchDead(bool to)
	{
		dead = to;
		tpsAnimator.SetBool("Dead", to);
	}

	bool VerticalDistanceOk() {
		float dist = Mathf.Abs(playerTransform.position.y - transform.position.y);
		return dist < verticalDistance;
	}
}
