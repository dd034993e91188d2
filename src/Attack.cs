/*
 * Runs the player's melee attack from FPSCharacterInputManager input. While attack is set and no
 * swing is running, PerformAttack plays a swoosh and raises Attack on both the third-person and
 * first-person animators. At half the interval it clears the third-person flag and sphere-casts
 * forward, sending GetHit to any player-layer object it hits. It clears the first-person flag and
 * the attacking guard only after the full interval.
 */
using UnityEngine;

public class Attack : MonoBehaviour {
	/// <summary>
	/// With the default 0.3, the hit check happens at 0.15 s, and holding the attack input repeats
	/// the swing every 0.3 s.
	/// </summary>
	public float attackInterval = 0.3f;
	private FPSCharacterInputManager inputManager;
	public float damage;
	public float attackDistance;
	public string playerLayerName;
	public Animator	tpsAnimator;
	private AudioSource source;
	public AudioClip swooshClip;
	public AudioClip[] randomHits;

	private bool attacking;
	private Ray ray = new Ray();
	private int playerLayer;

	private Animator fpsAnimator;

	void Start()
	{
		inputManager = GetComponentInParent<FPSCharacterInputManager>();
		playerLayer = LayerMask.NameToLayer(playerLayerName);
		source = GetComponent<AudioSource>();
		fpsAnimator = GetComponent<Animator>();
	}

	void Update()
	{
		if(inputManager.attack && !attacking)
		{
			StartCoroutine("PerformAttack");
		}
	}

	System.Collections.IEnumerator PerformAttack()
	{
		attacking = true;
		PlaySound(swooshClip);
		
		tpsAnimator.SetBool("Attack", true);
		fpsAnimator.SetBool("Attack", true);
		
		yield return new WaitForSeconds(attackInterval/2);

		tpsAnimator.SetBool("Attack", false);
		CheckForward();

		yield return new WaitForSeconds(attackInterval/2);

		fpsAnimator.SetBool("Attack", false);
		attacking = false;
	}

	void CheckForward()
	{
		ray.origin = transform.position;
		ray.direction = transform.forward;

		RaycastHit hit;
		// The sphere has radius 0.3 and reaches exactly attackDistance from this transform along
		// its forward axis.
		if(Physics.SphereCast(ray, 0.3f, out hit, attackDistance))
		{
			// Any hit plays a random clip at the contact point, so randomHits must not be empty.
			AudioSource.PlayClipAtPoint(randomHits[Random.Range(0, randomHits.Length)], hit.point, 2);
			if(hit.collider.gameObject.layer == playerLayer)
			{
				PhotonView hitted = hit.transform.GetComponent<PhotonView>();
				hitted.RPC("GetHit", PhotonTargets.All, damage);
			}
			
		}
	}

	void PlaySound(AudioClip cl)
	{
		source.PlayOneShot(cl);
	}
}
