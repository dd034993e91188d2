/*
 * Moves a first-person character with a Rigidbody. Each frame it turns the body for horizontal
 * look input and pitches cameraContainer for vertical input. It then sets the velocity from
 * forward, backward and strafe input, keeping the current vertical speed. When not grounded it
 * adds gravity by hand, and when grounded it applies a jump impulse. The helpers below find an
 * object in front of the camera, then either pick it up or call its IInteractable.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody), typeof(FPSCharacterInputManager))]
public class FPSCharacterRigidbodyMovement : MonoBehaviour {
	
	private FPSCharacterInputManager inputManager;
	private Rigidbody rigidBody;
	public float movementSpeedForward;
	public float movementSpeedBackward;
	public float strafeSpeed;

	public float horizontalRotationSpeed;
	public float verticalRotationSpeed;
	public float jumpForceMagnitude;
	public float interactionDistance;
	public string groundLayerName;
	public string pickupLayerName;
	public string interactionLayerName;
	public Transform cameraContainer;
	/// <summary>
	/// Used only in Update to hold the speed chosen for the current frame.
	/// </summary>
	private float actualMovementSpeed;
	private float footDistance;
	private int groundLayer;
	private int pickupLayer;
	private int interactionLayer;
	private Ray ray;
	/// <summary>
	/// Set by ObjectInFront and cleared after Pickup or Interact, both of which need it to be
	/// non-null.
	/// </summary>
	private Transform interacted;
	
	void Start () {
		inputManager = GetComponent<FPSCharacterInputManager>();
		rigidBody = GetComponent<Rigidbody>();
		// Half the collider's height plus 0.1, so the downward ray from the center just reaches
		// past the feet: a 2-unit-tall collider gives 1.1.
		footDistance = GetComponent<Collider>().bounds.size.y/2 + 0.1f;
		// These are shifted into bit masks, because Physics.Raycast takes a layer mask here rather
		// than a layer index.
		groundLayer = 1 << LayerMask.NameToLayer(groundLayerName);
		pickupLayer = 1 << LayerMask.NameToLayer(pickupLayerName);
		interactionLayer = 1 << LayerMask.NameToLayer(interactionLayerName);
		ray = new Ray();
	}
	
	void Update () {
		transform.Rotate(Vector3.up, horizontalRotationSpeed * Time.deltaTime * inputManager.rotationHorizontal);
		cameraContainer.Rotate(-Vector3.right, verticalRotationSpeed * Time.deltaTime * inputManager.rotationVertical);
		// The speed is picked by the sign of the input and then multiplied by that input, so
		// pressing back still moves backward: an input of -0.5 with a backward speed of 3 gives
		// -1.5 along forward.
		actualMovementSpeed = inputManager.movementVertical == 0 ? 0 : inputManager.movementVertical > 0 ? movementSpeedForward : movementSpeedBackward;
		rigidBody.velocity = transform.forward * actualMovementSpeed * inputManager.movementVertical + transform.right * strafeSpeed * inputManager.movementHorizontal + Vector3.up * rigidBody.velocity.y;

		if(! IsGrounded())
		{
			// Adds gravity for this frame's duration to the velocity, which Update overwrote
			// except for its vertical part.
			rigidBody.velocity += Physics.gravity * Time.deltaTime;
		}
		else
		{
			if(inputManager.jump)
			{
				rigidBody.AddForce(Vector3.up * jumpForceMagnitude, ForceMode.Impulse);
			}
		}

	}

	bool IsGrounded()
	{
		ray.origin = transform.position;
		ray.direction = -transform.up;
		return Physics.Raycast(ray, footDistance, groundLayer);
	}

	/// <summary>
	/// Looks along the camera's forward axis up to interactionDistance. If that misses, it casts
	/// back from the far end toward the camera, which can find a collider the forward ray started
	/// inside of. A miss on both casts leaves interacted unchanged.
	/// </summary>
	void ObjectInFront(int layer)
	{
		ray.origin = cameraContainer.position;
		ray.direction = cameraContainer.forward;

		RaycastHit hit;
		if(Physics.Raycast(ray, out hit, interactionDistance, layer))
		{
			interacted = hit.transform;
		}
		else
		{
			ray.origin = ray.GetPoint(interactionDistance);
			ray.direction = - ray.direction;
			if(Physics.Raycast(ray, out hit, interactionDistance, layer))
			{
				interacted = hit.transform;
			}
		}
	}

	/// <summary>
	/// Removes gravity, freezes all motion and parents the object to the camera while keeping its
	/// world pose, so it follows the view. The object needs a Rigidbody.
	/// </summary>
	void Pickup()
	{
		Rigidbody r = interacted.GetComponent<Rigidbody>();
		r.useGravity = false;
		r.constraints = RigidbodyConstraints.FreezeAll;
		interacted.transform.SetParent(cameraContainer, true);
		interacted = null;
	}

	void Interact()
	{
		// Passes null as the argument to PlayerInteraction, then forgets the target.
		interacted.GetComponent<IInteractable>().PlayerInteraction(null);
		interacted = null;
	}
}
