/*
 * Moves an animated sprite around four corners of a square on a timer. Every catTotalTime seconds
 * of unpaused play, Update picks one of the two corners next to the tracked one and sets a
 * heading, an animation and a horizontal facing. Every unpaused frame, it moves the object along
 * that heading at a fixed speed. The menu's paused flag freezes both the timer and the movement.
 */
using UnityEngine;

public class CatAI : MonoBehaviour
{
    [SerializeField] private float speed = 5f;
    private Animator anim;
    /// <summary>
    /// The heading persists between picks, so the object keeps moving in the last chosen direction
    /// on every frame until the next pick.
    /// </summary>
    private ShroombaDirection direction = ShroombaDirection.Down;
    /// <summary>
    /// The target corner is tracked only through the transition table below and is never read back
    /// from the transform's actual position.
    /// </summary>
    private CatPosition catPos;
    /// <summary>
    /// Starts at 6, above the default catTotalTime of 3, so the first unpaused frame picks a move
    /// at once.
    /// </summary>
    private float catTimer = 6f;
    public float catTotalTime = 3f;
    public MenuManager menu;

    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        // While paused, the timer does not advance, so a pause extends the current leg instead of
        // skipping it.
        if (!menu.paused)
        {
            catTimer += Time.deltaTime;

            // Each leg lasts catTotalTime seconds; at speed 5 and a total of 3, a leg covers about
            // 15 units.
            if (catTimer > catTotalTime){
                catTimer = 0;
                // The int overload of Random.Range excludes its upper bound, so whereToGo is only
                // 1 or 2, each choosing one of the two adjacent corners.
                int whereToGo = Random.Range(1, 3);

                    if (catPos == CatPosition.TopLeft)
                    {
                        if (whereToGo == 1)
                        {
                            direction = ShroombaDirection.Down;
                            anim.Play("catForward");
                            catPos = CatPosition.BottomLeft;
                        }
                        else
                        {
                            direction = ShroombaDirection.Right;
                            anim.Play("catSideways");
                            // An x scale of 1 faces the sideways animation one way; the leftward
                            // branches set -1 to mirror it.
                            transform.localScale = new Vector3(1, 1, 1);
                            catPos = CatPosition.TopRight;
                        }
                    }

                    else if (catPos == CatPosition.BottomLeft)
                    {
                        if (whereToGo == 1)
                        {
                            direction = ShroombaDirection.Right;
                            anim.Play("catSideways");
                            transform.localScale = new Vector3(1, 1, 1);
                            catPos = CatPosition.BottomRight;
                        }
                        else
                        {
                            direction = ShroombaDirection.Up;
                            anim.Play("catBackwards");
                            catPos = CatPosition.TopLeft;
                        }
                    }

                    else if (catPos == CatPosition.BottomRight)
                    {
                        if (whereToGo == 1)
                        {
                            direction = ShroombaDirection.Up;
                            anim.Play("catBackwards");
                            catPos = CatPosition.TopRight;
                        }
                        else
                        {
                            direction = ShroombaDirection.Left;
                            anim.Play("catSideways");
                            transform.localScale = new Vector3(-1, 1, 1);
                            catPos = CatPosition.BottomLeft;
                        }
                    }

                    else if (catPos == CatPosition.TopRight)
                    {
                        if (whereToGo == 1)
                        {
                            direction = ShroombaDirection.Left;
                            anim.Play("catSideways");
                            transform.localScale = new Vector3(-1, 1, 1);
                            catPos = CatPosition.TopLeft;
                        }
                        else
                        {
                            direction = ShroombaDirection.Down;
                            anim.Play("catForward");
                            catPos = CatPosition.BottomRight;
                        }
                    }
                
            }

            // Scaling by Time.deltaTime keeps the distance per second the same at any frame rate.
            if (direction == ShroombaDirection.Up)
            {
                transform.Translate(Vector3.up * Time.deltaTime * speed);
            }
            else if (direction == ShroombaDirection.Down)
            {
                transform.Translate(Vector3.down * Time.deltaTime * speed);
            }
            else if (direction == ShroombaDirection.Left)
            {
                transform.Translate(Vector3.left * Time.deltaTime * speed);
            }
            else if (direction == ShroombaDirection.Right)
            {
                transform.Translate(Vector3.right * Time.deltaTime * speed);
            }
        }
        
        
    }


}
