/*
 * Moves and turns this object in world space from the Player action map. Awake creates the
 * controls and hooks each action so its handlers store the latest value, and FixedUpdate applies
 * the stored values every physics step. OnEnable runs after Awake, so the controls already exist
 * when the map is enabled.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerController : MonoBehaviour
{
    public PlayerControls controls;
    public float speed;

    private Rigidbody rb;
    private float movementX;
    private float movementY;
    Vector2 move;
    float rotate;
    float elevate;
    float expand;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();

    }

    void OnEnable()
    {
        controls.Player.Enable();
    }

    void OnDisable()
    {
        controls.Player.Disable();
    }

    private void Awake()
    {
        controls = new PlayerControls();
        // Each canceled handler zeroes its value, so releasing the input stops the motion.
        controls.Player.Move.performed += ctx => move = ctx.ReadValue<Vector2>();
        controls.Player.Move.canceled += ctx => move = Vector2.zero;

        controls.Player.Rotate.performed += ctx => rotate = ctx.ReadValue<float>();
        controls.Player.Rotate.canceled += ctx => rotate = 0.0f;

        controls.Player.Elevate.performed += ctx => elevate = ctx.ReadValue<float>();
        controls.Player.Elevate.canceled += ctx => elevate = 0.0f;

    }


    void OnMove(InputValue movementValue)
    {
        Vector2 movementVector = movementValue.Get<Vector2>();

        movementX = movementVector.x;
        movementY = movementVector.y;
    }

    private void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime is the fixed step: with speed 10 and a 0.02 s step, a
        // full stick moves 0.2 units per step.
        Vector3 m = new Vector3(move.x, 0.0f, move.y) * speed * Time.deltaTime;
        transform.Translate(m, Space.World);

        // Not scaled by time, so rotate = 1 turns 5 degrees every physics step.
        transform.Rotate( 0.0f, rotate*5.0f, 0.0f, Space.World);

        Vector3 e = new Vector3(0.0f, elevate, 0.0f) * speed * Time.deltaTime;
        transform.Translate(e, Space.World);


    }



}
