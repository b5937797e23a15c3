using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UISpritesAnimation : MonoBehaviour
{
    public float duration;
    [SerializeField] private List<Sprite> sprites;

    private Image image;
    private int index = 0;

    private float timer;
    // Start is called before the first frame update
    void Start()
    {
        image = GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;

        // Each sprite lasts duration / Count, so 2 s over 4 sprites gives 0.5 s each. An empty
        // list makes this infinite or NaN, so the branch never runs.
        if (timer >= duration / sprites.Count){
            timer = 0;
            image.sprite = sprites[index];
            index = (index + 1) % sprites.Count;
        }
    }
}
