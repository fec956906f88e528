/*
 * Each frame updates the score text and counts down three timers. Pipes spawn on a fixed cooldown
 * while isSpawning is set. Clouds and ground pieces keep spawning until the player is dead.
 */
using UnityEngine;

public partial class QuackyDuckManager : MonoBehaviour
{
    public float pipeSpawnCooldown;
    float pipeDelay;

    public Sprite[] cloudSprites;
    float cloudDelay;

    public float groundSpawnDelay;
    float groundDelay;

    public bool isSpawning;

    public int points;
    public TextMesh pointsText;
    public GameObject pipe, cloudPrefab, groundPrefab;

    void Start()
    {
        // Objects on layer 31 do not collide with each other.
        Physics2D.IgnoreLayerCollision(31, 31);

        // The ground timer starts full, so the first ground piece waits one delay. The pipe and
        // cloud timers start at zero.
        groundDelay = groundSpawnDelay;
    }

    void Update()
    {
        pointsText.text = points.ToString();

        pipeDelay-=Time.deltaTime;
        cloudDelay-=Time.deltaTime;
        groundDelay-=Time.deltaTime;

        // pipeDelay keeps falling while spawning is off, so the first pipe appears on the frame
        // isSpawning becomes true.
        if(pipeDelay <= 0 && isSpawning){
            Instantiate(pipe, new Vector2(12f, Random.Range(-1.5f, 1.8f)), Quaternion.identity);
            pipeDelay = pipeSpawnCooldown;
        }
        if(cloudDelay <= 0 && !FindObjectOfType<QuackyDuckPlayerController>().isDead){
            GameObject cloud = Instantiate(cloudPrefab, new Vector2(10, Random.Range(0f, 4f)), Quaternion.identity);
            // Gives each cloud a random leftward speed between 1 and 4 units.
            cloud.GetComponent<QuackyDuckMoveLeft>().speed = Random.Range(1f, 4f);
            cloud.GetComponent<SpriteRenderer>().sprite = cloudSprites[Random.Range(0, cloudSprites.Length)];

            // Clouds use a random gap of 1 to 5 seconds instead of a fixed cooldown.
            cloudDelay = Random.Range(1f, 5f);
        }
        if(groundDelay <= 0 && !FindObjectOfType<QuackyDuckPlayerController>().isDead){
            Instantiate(groundPrefab, new Vector2(18, -5.5f), Quaternion.identity);

            groundDelay = groundSpawnDelay;
        }
    }
}
