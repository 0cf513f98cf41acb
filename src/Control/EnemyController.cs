/*
 * Checks whether a 2D trigger collider it enters carries the player tag.
 */
using UnityEngine;
using Control;

namespace Control
{
    public class EnemyController : MonoBehaviour
    {
        private void OnTriggerEnter2D(Collider2D other)
        {
            var thisEnt = other.tag == TagField.Player.ToString();
        }
    }
}
