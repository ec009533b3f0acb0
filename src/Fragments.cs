using UnityEngine;

// The pieces of a popped balloon: each child body is pushed away, then the whole object is destroyed.
public class Fragments : MonoBehaviour
{
    public float delayedDestruction = 1;
    public float randomForce = 2;
    public bool randomDirectionToForce;

    void Start()
    {
        foreach (Rigidbody2D piece in GetComponentsInChildren<Rigidbody2D>())
        {
            // Direction is random or away from the centre. After normalizing, only randomForce
            // sets strength. A piece exactly at the centre gets no push.
            Vector2 direction = randomDirectionToForce ? new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f)) : (Vector2)(piece.transform.position - transform.position);
            piece.AddForce(direction.normalized * Random.Range(0f, randomForce), ForceMode2D.Impulse);
        }

        // The object is destroyed after delayedDestruction seconds whether or not the pieces have
        // settled.
        Destroy(gameObject, delayedDestruction);
    }
}
