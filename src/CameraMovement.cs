/*
 * Keeps the camera on the player while holding its view inside the rectangle marked by the
 * cameraZones objects. Each frame Update measures the visible area in world units; when half of it
 * would cross an edge, that axis is pinned so the view edge sits on the marker, with corners
 * tested before single edges so both axes can clamp. Once the player's battery is empty it stops
 * following, drifts toward the origin and lowers assetsPPU.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;

public class CameraMovement : MonoBehaviour
{
    public ShroombaController shroomba;

    public PixelPerfectCamera cam;
    private int zoomLevel = 1;
    public int zoomGuideline = 50;

    private Camera normCam;

    public Bounds worldBounds;

    //0 = Top of world
    //1 == Right of world
    //2 == Left of world
    //3 == Bottom of world
    public GameObject walkableZone;
    public List<GameObject> cameraZones;

    /// <summary>
    /// Grows by 20 per second on both axes once the battery is empty; only x is read, as the PPU
    /// offset.
    /// </summary>
    private Vector2 scaler = new Vector2(0, 0);

    void Start()
    {
        cam = GetComponent<PixelPerfectCamera>();
        normCam = Camera.main;
        transform.position = new Vector3(shroomba.transform.position.x, shroomba.transform.position.y, transform.position.z);
    }

    // Update is called once per frame
    void Update()
    {
        if(shroomba.battery <= 0)
        {
            scaler += new Vector2(20, 20) * Time.deltaTime;

            if(cam.assetsPPU > zoomGuideline)
            {
                // PPU is set from elapsed dying time, not decremented, so after 1 s it is 80
                // whatever it started at; updates stop once it is at or below zoomGuideline, about
                // 2.5 s in with the default 50.
                cam.assetsPPU = 100 - (int)scaler.x; 
            }
            // Moving a deltaTime fraction of the remaining distance each frame gives an approach
            // to (0, 0) that slows as it nears; the early return skips all clamping.
            transform.position = Vector3.Lerp(transform.position, new Vector3(0, 0, transform.position.z), 1f * Time.deltaTime);
            return;
        }


        // The view size comes from Camera.main rather than this object's PixelPerfectCamera, and
        // is recomputed every frame so PPU or resolution changes apply at once.
        Vector3 topright          = normCam.ScreenToWorldPoint( new Vector3(Screen.width, Screen.height, 0));
        Vector3 bottomleft        = normCam.ScreenToWorldPoint( new Vector3(0, 0, 0));//convert Screen point to world point
        float height = topright.y -  bottomleft.y ;
        float width =  topright.x - bottomleft.x;
       
        //up left
        if(shroomba.transform.position.x - (width/2)  < cameraZones[2].transform.position.x  && shroomba.transform.position.y + (height/2) > cameraZones[0].transform.position.y)
        {
            // For example, a view width of 20 and a left marker at x 0 put the camera at x 10, so
            // the left view edge lies on the marker; top-left is tested first, so a view wider
            // than the zone aligns left.
            transform.position = new Vector3(cameraZones[2].transform.position.x + width / 2, cameraZones[0].transform.position.y - height / 2, transform.position.z);
            return;
        }
        //up right
        if (shroomba.transform.position.x + (width / 2) > cameraZones[1].transform.position.x && shroomba.transform.position.y + (height / 2) > cameraZones[0].transform.position.y)
        {
            transform.position = new Vector3(cameraZones[1].transform.position.x - width / 2, cameraZones[0].transform.position.y - height / 2, transform.position.z);
            return;
        }
        //down left
        if (shroomba.transform.position.x - (width / 2) < cameraZones[2].transform.position.x && shroomba.transform.position.y - (height / 2) <  cameraZones[3].transform.position.y)
        {
            transform.position = new Vector3(cameraZones[2].transform.position.x + width / 2, cameraZones[3].transform.position.y + height / 2, transform.position.z);
            return;
        }
        //down right
        if (shroomba.transform.position.x + (width / 2) > cameraZones[1].transform.position.x && shroomba.transform.position.y - (height / 2) <  cameraZones[3].transform.position.y)
        {
            transform.position = new Vector3(cameraZones[1].transform.position.x - width / 2, cameraZones[3].transform.position.y + height / 2, transform.position.z);
            return;
        }

        //up 
        if (shroomba.transform.position.y + (height / 2) > cameraZones[0].transform.position.y)
        {
            // Reached only when no corner matched, so only the vertical axis overflows; up is
            // tested before down, so a view taller than the zone aligns to the top marker.
            transform.position = new Vector3(shroomba.transform.position.x, cameraZones[0].transform.position.y - height / 2, transform.position.z);
            return;
        }
        //right
        if (shroomba.transform.position.x + (width / 2) > cameraZones[1].transform.position.x)
        {
            transform.position = new Vector3(cameraZones[1].transform.position.x - width / 2, shroomba.transform.position.y, transform.position.z);
            return;
        }
        //left
        if (shroomba.transform.position.x - (width/2) < cameraZones[2].transform.position.x)
        {
            transform.position = new Vector3(cameraZones[2].transform.position.x + width / 2, shroomba.transform.position.y, transform.position.z);
            return;
        }
        //down
        if (shroomba.transform.position.y - (height / 2) < cameraZones[3].transform.position.y)
        {
            transform.position = new Vector3(shroomba.transform.position.x, cameraZones[3].transform.position.y + height / 2, transform.position.z);
            return;
        }
        // No edge is near: centre on the player, keeping the camera's own z.
        transform.position = new Vector3(shroomba.transform.position.x, shroomba.transform.position.y, transform.position.z);
    }
    
}
