/*
 * Drives the player: each frame Update fades visited tiles, turns input into Rigidbody2D velocity,
 * drains and displays battery and picks direction sprites. Space is latched in Update and copied
 * by FixedUpdate so the next physics step's triggers act on it once. Triggers apply cat knockback,
 * spore SporableTerrain objects, eat plants and slow the player in grass. A MenuManager must sit
 * on the same GameObject, since its paused flag gates movement, drain and UI.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;



public class ShroombaController : MonoBehaviour
{
    //assets
    private Rigidbody2D rb;
    private SpriteRenderer sr;
    private Animator an;

    public TextMeshProUGUI batteryText;
    public Slider batterySlider;

    public Image slideColour;
    private Color fullColour;

    public DamageScript damage;

    public List<ParticleSystem> movementSporeParticles;
    public List<ParticleSystem> gunSporeParticles;
    public GameObject gunSporeContainer;

    public List<Sprite> shroombaIdle;
    public List<Sprite> shroombaMoving;

    // movement
    private ShroombaDirection direction = ShroombaDirection.Down;
    

    //variables
    public float battery = 100f;
    public float drainSpeed = 1f;

    //movement
    public float speed = 5f;
    private bool hit;
    private float hitTimer;

    private float defaultSpd;

    //tilemap the shroomba is walking on
    public Tilemap tileMap;

    /// <summary>
    /// Maps each tilemap cell the player has entered to an accumulated value; cells are never
    /// removed, so every visited cell keeps aging.
    /// </summary>
    public Dictionary<Vector3Int, float> infestedTiles = new Dictionary<Vector3Int, float>();
    public float infestationRate;   //tile alpha decrease per second
    public float infestationDelay;  //delay before infection
    public bool isMoving;
    public bool wasMoving;

    private MenuManager menu;

    //Space is read in Update and handed to the next physics step's triggers
    private bool spacePressed;
    private bool spaceDown;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        sr = GetComponent<SpriteRenderer>();
        an = GetComponent<Animator>();

        menu = GetComponent<MenuManager>();

        defaultSpd = speed;
        fullColour = slideColour.color;
    }
    void Awake()
    {
    }

    private void Update()
    {
        if(tileMap)
        {
            if(!infestedTiles.ContainsKey(tileMap.WorldToCell(transform.position)))
            {
                infestedTiles[tileMap.WorldToCell(transform.position)] = 0;
            }

            // Iterates a copied key list so values can be rewritten inside the loop.
            foreach(Vector3Int pos in infestedTiles.Keys.ToList())
            {
                infestedTiles[pos] += infestationRate * Time.deltaTime;
                // Clearing the flags removes the tile's colour lock, without which SetColor has no
                // visible effect.
                tileMap.SetTileFlags(pos, TileFlags.None);
                if(infestedTiles[pos] >= infestationDelay)
                {
                    // Alpha falls from 1 to 0 over one value unit past the delay; with rate 1 and
                    // delay 2 a cell stays opaque for 2 s, is half transparent at 2.5 s and
                    // invisible from 3 s.
                    tileMap.SetColor(pos, new Color(1f, 1f, 1f, 1f - Mathf.Min((infestedTiles[pos] - infestationDelay), 1f)));
                }
            }
        }

        if (Input.GetKeyDown("escape"))
        {
            menu.PauseGame();
        }

        if (Input.GetKeyDown(KeyCode.Space))
        {
            // Held until the next FixedUpdate; a press in a frame with no physics step waits for
            // the next one.
            spacePressed = true;
        }

        if(isMoving)
        {
            // Emission changes only when isMoving flips; Movement alone writes isMoving, so while
            // hit, paused or dead it keeps its last value.
            if(!wasMoving)
            {
                foreach (var particle in movementSporeParticles)
                {
                    ParticleSystem.EmissionModule em = particle.emission;
                    em.rateOverTimeMultiplier = 3.5f;
                }
            }
            wasMoving = true;
        }
        else
        {
            if(wasMoving)
            {
                foreach (var particle in movementSporeParticles)
                {
                    ParticleSystem.EmissionModule em = particle.emission;
                    em.rateOverTimeMultiplier = 0.5f;
                }
            }
            wasMoving = false;
        }

        // This runs before the pause check, so clicking emits 20 particles per system even when
        // paused.
        if(Input.GetMouseButtonDown(0))
        {
            foreach (var particle in gunSporeParticles)
            {
                particle.Emit(20);
            }
        }

        if (!menu.paused)
        {
            //movement
            if (battery > 0)
            {
                // Idle drain of 0.3 × drainSpeed per second runs even during knockback; with
                // Movement's extra drain and drainSpeed 1, a full 100 lasts about 77 s of constant
                // moving or 333 s idle.
                if (!hit)
                {
                    // Skipping Movement while hit keeps the knockback velocity from
                    // OnTriggerEnter2D instead of overwriting it with input.
                    Movement();
                }
                //Battery Lose
                battery -= (drainSpeed * 0.3f) * Time.deltaTime;
            }
            else
            {
                rb.velocity = Vector2.zero;
                DyingAnimation();
            }



            Animations();

            //debugger for death
            if (Input.GetKey("p"))
            {
                battery = 0f;
            }

            if (hit)
            {
                // Knockback lasts until hitTimer passes 0.2 s; resetting it with hit gives the
                // next cat contact a full window.
                hitTimer += Time.deltaTime;
            }
            if (hitTimer > 0.2f)
            {
                hit = false;
                hitTimer = 0;
            }

            if(battery <= 0)
            {
                // Clamps overshoot from drain or a cat hit to 0; there is no upper clamp, so
                // pickups can push battery past 100.
                battery = 0;
                slideColour.color = Color.clear;
            }
            else if (battery <= 20)
            {
                slideColour.color = Color.red;

            }
            else if (battery <= 50)
            {
                slideColour.color = Color.yellow;

            }
            else
            {
                slideColour.color = fullColour;
            }
            // The cast truncates, so 19.9 shows as 19% while red.
            batteryText.text = ((int)battery).ToString() + "%";
            batterySlider.value = battery;
        }
        else
        {
            // Paused: velocity is held at zero and drain, hit timing and UI updates are skipped.
            rb.velocity = Vector2.zero;
        }
    }

    void FixedUpdate()
    {
        // Copying then clearing makes spaceDown true for exactly one physics step; FixedUpdate
        // runs before that step's trigger callbacks, so OnTriggerStay2D sees the press, and later
        // steps in the same frame do not.
        spaceDown = spacePressed;
        spacePressed = false;
    }
    //movement script
    void Movement()
    {
        Vector2 moveVector = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));
        // Keyboard axes give -1, 0 or 1 and the vector is not normalised, so diagonals are about
        // 1.41 times faster; speed 300 with a 0.02 s fixed step gives 6 units per second on one
        // axis.
        rb.velocity = moveVector * speed * Time.fixedDeltaTime;

        // Vertical sign picks the base direction and horizontal sign refines it; zero input leaves
        // direction unchanged so the idle sprite faces the last way moved.
        if (moveVector.y < 0)
        {
            //down
            direction = ShroombaDirection.Down;
            if (moveVector.x < 0)
            {
                //downleft
                direction = ShroombaDirection.DownLeft;
            }
            else if (moveVector.x > 0)
            {
                direction = ShroombaDirection.DownRight;
            }
        }
        else if (moveVector.y > 0)
        {
            direction = ShroombaDirection.Up;
            if (moveVector.x < 0)
            {
                direction = ShroombaDirection.UpLeft;
            }
            else if (moveVector.x > 0)
            {
                direction = ShroombaDirection.UpRight;
            }
        }
        else if (moveVector.x < 0)
        {
            direction = ShroombaDirection.Left;
        }
        else if (moveVector.x > 0)
        {
            direction = ShroombaDirection.Right;
        }

        isMoving = false;

        if(moveVector.x != 0 || moveVector.y != 0)
        {
            isMoving = true;
            battery -= (drainSpeed * 1f) * Time.deltaTime;
        }
    }

    private void Animations()
    {
        // Chooses by velocity, not input, so knockback shows moving sprites; both lists need eight
        // sprites ordered Down, Up, Left, Right, DownLeft, DownRight, UpLeft, UpRight, unlike the
        // enum's order.
        if(rb.velocity.x != 0 || rb.velocity.y != 0)
        {
            switch(direction)
            {
                case ShroombaDirection.Down:
                    sr.sprite = shroombaMoving[0];
                    break;
                case ShroombaDirection.Up:
                    sr.sprite = shroombaMoving[1];
                    break;
                case ShroombaDirection.Left:
                    sr.sprite = shroombaMoving[2];
                    break;
                case ShroombaDirection.Right:
                    sr.sprite = shroombaMoving[3];
                    break;
                case ShroombaDirection.DownLeft:
                    sr.sprite = shroombaMoving[4];
                    break;
                case ShroombaDirection.DownRight:
                    sr.sprite = shroombaMoving[5];
                    break;
                case ShroombaDirection.UpLeft:
                    sr.sprite = shroombaMoving[6];
                    break;
                case ShroombaDirection.UpRight:
                    sr.sprite = shroombaMoving[7];
                    break;
                default:
                    break;

                
            }
            
        }
        else
        {
            switch (direction)
            {
                case ShroombaDirection.Down:
                    sr.sprite = shroombaIdle[0];
                    break;
                case ShroombaDirection.Up:
                    sr.sprite = shroombaIdle[1];
                    break;
                case ShroombaDirection.Left:
                    sr.sprite = shroombaIdle[2];
                    break;
                case ShroombaDirection.Right:
                    sr.sprite = shroombaIdle[3];
                    break;
                case ShroombaDirection.DownLeft:
                    sr.sprite = shroombaIdle[4];
                    break;
                case ShroombaDirection.DownRight:
                    sr.sprite = shroombaIdle[5];
                    break;
                case ShroombaDirection.UpLeft:
                    sr.sprite = shroombaIdle[6];
                    break;
                case ShroombaDirection.UpRight:
                    sr.sprite = shroombaIdle[7];
                    break;
                default:
                    break;
            }
        }
    }
    void DyingAnimation()
    {
        an.enabled = true;
        an.Play("dyingDown");
    }

    //collision
    private void OnTriggerEnter2D(Collider2D col)
    {
        Debug.Log("collision happened");
        // Only entering counts, so a cat costs 5 battery once per touch, and battery may dip below
        // 0 until Update clamps it.
        if (col.gameObject.tag == "Cat")
        {
            battery -= 5f;
            damage.Damage();
            Vector2 deflection = (transform.position - col.transform.position);
            hit = true;
            // Knockback points away from the cat and scales with the distance between centres, so
            // 0.4 units apart gives 2 units per second.
            rb.velocity = deflection * 5;
        }
        
    }

    //pickups
    private void OnTriggerStay2D(Collider2D collision)
    {
        // Sporable and Fence objects need a SporableTerrain component; they spore on a space press
        // or after over 1 s of summed contact, and sporedUp limits that to once, with battery only
        // from Sporable.
        if (collision.gameObject.tag == "Sporable")
        {
            // In physics callbacks Time.deltaTime is the fixed step, so this sums contact time
            // across visits and keeps growing after sporing.
            collision.GetComponent<SporableTerrain>().sporableTimer += Time.deltaTime;
            if (spaceDown || collision.GetComponent<SporableTerrain>().sporableTimer > 1)
            {
                if (!collision.GetComponent<SporableTerrain>().sporedUp)
                {
                    battery += 5f;
                    Debug.Log("Yummy Treat!");
                    collision.GetComponent<SporableTerrain>().SporeObject();
                }
            }
        }
        if (collision.gameObject.tag == "Fence")
        {
            collision.GetComponent<SporableTerrain>().sporableTimer += Time.deltaTime;
            if (spaceDown || collision.GetComponent<SporableTerrain>().sporableTimer > 1)
            {
                if (!collision.GetComponent<SporableTerrain>().sporedUp)
                {
                    collision.GetComponent<SporableTerrain>().SporeObject();
                }
            }
        }
        if (collision.gameObject.tag == "Plant")
        {
            
            if (spaceDown)
            {
                battery += 5f;
                Debug.Log("Yummy Treat!");

                Destroy(collision.gameObject);
            }
            
        }

        if(collision.gameObject.tag == "Grass")
        {
            // Reapplied every physics step in grass and undone on exit; a default speed of 300
            // becomes 260.
            speed = defaultSpd - 40;

        }

    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Grass")
        {
            speed = defaultSpd;
        }
    }

    float AngleBetweenTwoPoints(Vector3 a, Vector3 b)
    {
        // Angle in degrees of the direction from b to a, between -180 and 180; a at (0, 1) with b
        // at the origin gives 90.
        return Mathf.Atan2(a.y - b.y, a.x - b.x) * 180 / Mathf.PI;
    }


}
