using UnityEngine;

namespace Control
{
    public class PlayerController : MonoBehaviour
    {
        Rigidbody2D rigidBody;
        Mover mover;

        // Start is called before the first frame update
        void Start()
        {
            rigidBody = gameObject.GetComponent<Rigidbody2D>();
            mover = gameObject.GetComponent<Mover>();
        }

        // Update is called once per frame
        void Update()
        {
            MovePlayer();
        }

        void MovePlayer()
        {
            // GetAxisRaw gives -1, 0 or 1 with no smoothing, so movement starts and stops
            // instantly.
            float moveHorz = Input.GetAxisRaw(ControlField.Horizontal.ToString());
            float moveVert = Input.GetAxisRaw(ControlField.Vertical.ToString());

            // Runs every frame in Update, so Mover.Move receives the current input on each frame.
            mover.Move(rigidBody, moveHorz, moveVert);
        }

    }
}
