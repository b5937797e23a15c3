/*
 * SporeObject marks the object spored and shows the spored sprite; Update then counts time and
 * switches to the shroomed sprite after 5 s.
 */
using UnityEngine;

public class SporableTerrain : MonoBehaviour
{
    public Sprite spored;

    public Sprite shroomed;
    private SpriteRenderer sr;
    private float timer;
    public bool sporedUp;

    public float sporableTimer;

    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {

        if (sporedUp)
        {
            timer += Time.deltaTime;
        }

        if(timer > 5)
        {
            sr.sprite = shroomed;
        }
    }

    public void SporeObject()
    {
        sporedUp = true;
        
        sr.sprite = spored;
    }


}
