/*
 * Samples Unity's input axes and buttons into public fields each frame for other scripts to read.
 * While dead is set, every other value is zeroed or false, but exit still reflects Cancel.
 */
using UnityEngine;

public class FPSCharacterInputManager : MonoBehaviour {

	public float movementVertical;
	public float movementHorizontal;
	public float rotationHorizontal;
	public float rotationVertical;
	public bool jump;
	public bool attack;
	public bool exit;
	public bool dead;

	void Update () {
		exit = Input.GetButtonDown("Cancel");
		if(dead)
		{
			movementVertical = movementHorizontal = rotationHorizontal = rotationVertical = 0;
			jump = attack = false;
			return;
		}

		movementVertical = Input.GetAxis("Vertical");
		movementHorizontal = Input.GetAxis("Horizontal");
		rotationHorizontal = Input.GetAxis("Mouse X");
		rotationVertical = Input.GetAxis("Mouse Y");
		jump = Input.GetButtonDown("Jump");
		attack = Input.GetButton("Fire1");
	}
}
