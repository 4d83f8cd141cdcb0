/*
 * Lets the player pan the camera with the CamHorizontal and CamVertical axes, turning SmoothFollow
 * off while panning and back on after the input stops. Panning also asks MapGenerator to build the
 * next chunk once the camera nears it.
 */
using UnityEngine;
using UnityStandardAssets.Utility;

public class CameraMovement : MonoBehaviour
{
    private SmoothFollow smooth;
    [SerializeField] Transform player;// reference to player's transform, set on the inspector

    public bool follow = true;
    public float speed = 3;

    // Start is called before the first frame update
    void Start()
    {
        smooth = GetComponent<SmoothFollow>();
    }

    // Update is called once per frame
    void Update()
    {
        if (follow && smooth.enabled == false)
        {
            smooth.enabled = true;
        }
        if (!follow)
        {
            smooth.enabled = false;
        }

        float horizontalMovement = Input.GetAxis("CamHorizontal");
        float verticalMovement = Input.GetAxis("CamVertical");

        if (horizontalMovement != 0 || verticalMovement != 0)
        {
            // Any input cancels every pending ReturnFollow and SetTrue call, so following only
            // resumes after the axes rest.
            CancelInvoke();
            follow = false;
            transform.position = new Vector3(transform.position.x + horizontalMovement * Time.deltaTime * speed, transform.position.y + verticalMovement * Time.deltaTime * speed, -5);
            CheckDepth();
        }

        if (horizontalMovement == 0 && verticalMovement == 0  && !follow)
        {
            // Each idle frame without following queues another ReturnFollow one second later; each
            // one nudges the camera one Lerp step toward the player and sets follow a second after
            // that.
            Invoke("ReturnFollow", 1f);
        }
    }

    public void CheckDepth()
    {
        if (GameController.instance.mapGenerator != null && GameController.instance.mapGenerator.ready)
        {
            // Turns the camera position into a grid row, e.g. y −20.5 gives row 20, which
            // CheckChunk compares with the start of the next chunk.
            Vector2 arrayPos = GameController.instance.mapGenerator.getMineralPositionToArray(transform.position);
            GameController.instance.mapGenerator.CheckChunk((int)arrayPos.y);
        }
    }


    public void ReturnFollow()
    {
        transform.position = Vector3.Lerp(transform.position, new Vector3(player.position.x, player.position.y + 3, -5), 2 * Time.deltaTime);
        Invoke("SetTrue", 1f);
    }

    public void SetTrue()
    {
        follow = true;
    }
}
