/*
 * Moves a projectile along its right axis. On touching a layer-9 object with TroopBehavior, it
 * damages that object, spawns particles, hides itself and is destroyed two seconds later.
 */
using UnityEngine;

public partial class FireballBehavior : MonoBehaviour {
    public float damage;
    public float speed;
    public Sprite[] fireballs;
    public AudioClip sound;
    public GameObject particles;

    void Start()
    {
        AudioSource sfx = gameObject.AddComponent<AudioSource>();
        sfx.clip = sound;
        sfx.pitch = Random.Range(2.1f, 1.6f);
        sfx.Play();
    }

    void Update()
    {
        transform.Translate(transform.right * speed * Time.deltaTime);
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.GetComponent<TroopBehavior>() && collision.gameObject.layer == 9)
        {
            // Disabling the renderer and collider at once prevents further hits while the object
            // lingers, letting the AudioSource added in Start keep playing.
            GetComponent<SpriteRenderer>().enabled = false;
            GetComponent<BoxCollider2D>().enabled = false;
            collision.GetComponent<TroopBehavior>().TakeDamage(damage, gameObject);
            Instantiate(particles, transform.position, Quaternion.identity);
            Destroy(gameObject, 2);
        }
    }
}
