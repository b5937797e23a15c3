using UnityEngine;

public class DamageScript : MonoBehaviour
{

    public ShroombaController shroomba;
    private Animator anim;
    
    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
      // This is copied every frame, so shroomba must be assigned or Update throws.
      transform.position = shroomba.transform.position;
    }


    public void Damage()
    {
        anim.Play("damageAnimation");
    }
}
