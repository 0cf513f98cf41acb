using UnityEngine;

namespace Control
{
    public class Mover : MonoBehaviour
    {
        [SerializeField] float speed = 5;

        public void Move(Rigidbody2D rigidBody, float horizontal, float vertical)
        {
            // The input sets the body's velocity, so it moves at speed units per second while held.
            rigidBody.velocity = new Vector2(horizontal, vertical) * speed;
        }
    }
}
