/*
 * Moves a CharacterController each frame along the transform's forward axis, times a signed
 * direction and walkSpeed, and adds a vertical speed that builds under gravity up to a cap. Other
 * components steer it through Forward, walkSpeed, IgnoreGravity and MoveEnable. Enabling resets
 * the direction and turns movement on; disabling stops horizontal motion while gravity still
 * applies.
 */
using UnityEngine;

public class CharacterMovement : MonoBehaviour
{
	/// <summary>
	/// The values multiply the forward vector, so back reverses, none gives zero motion and forward
	/// advances.
	/// </summary>
	public enum E_Forwad
	{
		back = -1,
		none = 0,
		forward = 1,
	}

	public float walkSpeed = 2.0f;

	private Vector3 moveDirection = Vector3.zero;
	private float gravity = 9.81f;
	private Vector3 movement = Vector3.zero;

	private Transform myTransfoem;
	private CharacterController controller;

	private Vector3 vecVerticalSpeed = Vector3.zero;

	[SerializeField]
	[ReadOnlyAttribute("중력 가속도", "현재 적용되고있는 중력가속도")]
	private float verticalSpeed = 0.0f;

	[ReadOnlyAttribute]
	public bool MoveEnable = true;

	private bool ignoreGravity = false;

	private E_Forwad forward = E_Forwad.none;

	public bool IgnoreGravity { get { return ignoreGravity; }  set { ignoreGravity = value; } }

	public E_Forwad Forward { get { return forward; } set { forward = value; } }

	public void Awake()
	{
		this.myTransfoem = transform;

		this.controller = GetComponent<CharacterController>();

		vecVerticalSpeed = Vector3.zero;
	}

	private void OnEnable()
	{
		Init();
	}
		
	private void OnDisable()
	{
		MoveEnable = false;
	}

	public void Init()
	{
		if (!controller)
		{
			return;
		}
			
		moveDirection = Vector3.zero;
		MoveEnable = true;
	}

	private void ApplyGravity()
	{
		if (ignoreGravity)
		{
			verticalSpeed = 0.0f;
			return;
		}

		if (controller.isGrounded)
		{
			verticalSpeed = 0.0f;
		}
		else
		{
			verticalSpeed -= gravity * Time.deltaTime;

			// Caps the fall at -9.81 per second; from rest at 60 fps speed drops about 0.16 per
			// frame and reaches the cap after one second.
			if (verticalSpeed < -gravity)
			{
				verticalSpeed = -gravity;
			}
		}
	}

    private void Update()
    {
        movement = Vector3.zero;

        if (MoveEnable)
        {
            moveDirection = myTransfoem.forward * (int)forward;
            movement = moveDirection * walkSpeed;
        }

        ApplyGravity();

        vecVerticalSpeed.y = verticalSpeed;
        // Move the controller
        movement += vecVerticalSpeed;
        // Both parts are in units per second, so one deltaTime scale turns the whole sum into this
        // frame's step.
        movement *= Time.deltaTime;

        if (controller.enabled)
        {
            controller.Move(movement);
        }
    }
	
}
