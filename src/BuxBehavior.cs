/*
 * A bux pickup that pops upward and is collected by clicking its first child's collider. It pays
 * its value into three money keys and then fades out.
 */
using UnityEngine;

public class BuxBehavior : MonoBehaviour
{
    public int value;
    public Sprite[] sprites;
    bool collected;
    SpriteRenderer sR;
    public float time;
    void Start()
    {
        // Integer Random.Range(-2, 2) gives -2 to 1, so the sideways push is one of four whole
        // speeds.
        GetComponent<Rigidbody2D>().velocity = new Vector2(Random.Range(-2, 2), 7);
        sR = GetComponent<SpriteRenderer>();

        // Only values 1, 5, 10 and 50 pick a sprite; any other value keeps the prefab's sprite.
        switch (value)
        {
            case 1:
                sR.sprite = sprites[0];
                break;
            case 5:
                sR.sprite = sprites[1];
                break;
            case 10:
                sR.sprite = sprites[2];
                break;
            case 50:
                sR.sprite = sprites[3];
                break;
        }

    }

    // Update is called once per frame
    void Update()
    {
        time += Time.deltaTime;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        // The collected flag and the disabled collider keep a second click from paying twice.
        if (Physics.Raycast(ray, out RaycastHit hit) && !collected && Input.GetMouseButtonDown(0) && hit.collider.gameObject == transform.GetChild(0).gameObject)
        {
            collected = true;
            GetComponentInChildren<BoxCollider>().enabled = false;
            GameObject tempText = Instantiate(FindObjectOfType<StuffHolder>().readyText, transform.position, Quaternion.identity);
            tempText.GetComponent<TextBehavior>().SetupText("+" + value + " DUCK BUX", 200);
            PlayerPrefs.SetInt("Money", PlayerPrefs.GetInt("Money") + value);
            // "DB Gained" and "Money Gained" are the counters that daily challenges 2 and 3
            // compare against.
            PlayerPrefs.SetInt("DB Gained", PlayerPrefs.GetInt("DB Gained") + value);
            PlayerPrefs.SetInt("Money Gained", PlayerPrefs.GetInt("Money Gained") + value);
            StartCoroutine(FindObjectOfType<GameManager>().ShowMoneyPanel());
        }
        if (collected || time > 10)
        {
            // Alpha drops by 2 per second once collected or after 10 seconds, so a fully opaque
            // bux is destroyed about half a second later.
            sR.color = new Color(sR.color.r, sR.color.g, sR.color.b, sR.color.a - (Time.deltaTime * 2f));
        }
        if (sR.color.a <= 0)
        {
            Destroy(gameObject);
        }
    }
}
