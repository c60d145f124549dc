/*
 * Drives the level camera. Start restores the saved zoom step and 2D or 3D mode from PlayerPrefs
 * and centres the camera on the player. Update then lags behind the player, takes zoom input and
 * runs any animated zoom. transition flies the camera between player and ball with iTween, and
 * transitionEnd flips levelManager.focusPlayer and hands following of the ball to CameraScrolling.
 * Zoom changes and mode changes are saved to PlayerPrefs as they happen.
 */
using System.Collections;
using UnityEngine;


public class cameraControl : MonoBehaviour
{
    /// <summary>
    /// Added to the target's height in transition, but that height is then replaced by yValOrigin.
    /// </summary>
    public int cameraHeight = 15;
    /// <summary>
    /// Zoom step from camZoomMin (1) to camZoomMax (2); a higher step means a smaller FOV and
    /// orthographic size.
    /// </summary>
    public int camZoom = 1;
    private int camZoomMax = 2;
    private int camZoomMin = 1;
    public int initialCamSize = 6;
    public bool cam3D = true;

    private float touchDistance;
    private float epsilonDistance;
    /// <summary>
    /// Sets both the dead zone and the follow speed in Update; their sizes at each zoom step are
    /// traced there.
    /// </summary>
    private float inertiaRadius = 4;
    private GameObject player;
    private GameObject ball;
    private levelManager lvlMng;
    private bool transitioning = false;
    private CameraScrolling cameraScroll;
    /// <summary>
    /// The camera's starting height, captured in init; transition always returns to this height.
    /// </summary>
    private float yValOrigin = 0;

    private bool isZooming = false;
    private float camStart = 0;
    private float cam2DStart = 0;
    private float camGoal = 0;
    private float cam2DGoal = 0;
    private float camTimer = 0;

    private Quaternion cam3Drotation;
    private Quaternion initialRotation;
    private bool hasGyro;

    void Start()
    {
        // Must run first: the player reference it finds is used at the end of Start.
        init();
        lvlMng = GameObject.FindGameObjectWithTag("levelManager").GetComponent("levelManager") as levelManager;
        touchDistance = 0;
        epsilonDistance = 0.001f;
        cam3Drotation = transform.rotation;
        camera.orthographicSize = initialCamSize;
        // Each immediate zoom step moves camZoom one step toward the saved value, ending when they
        // match. For example, a saved 2 gives one initZoomIn(true), taking size 6 to 2.
        int zoom = PlayerPrefs.GetInt("camZoom", 1);
        while (zoom < camZoom)
        {
            initZoomOut(true);
        }
        while (zoom > camZoom)
        {
            initZoomIn(true);
        }
        // The mode read here is passed to setCam3D, which stores it in the field and sets
        // projection and rotation.
        bool cam3D = PlayerPrefs.GetInt("cam3D", 1) == 1;
        setCam3D(cam3D);

        Vector3 newCamPos = this.transform.position;
        newCamPos.x = player.transform.position.x; newCamPos.z = player.transform.position.z;
        if (cam3D)
        {
            // In 3D the camera sits 6 units toward -z from the player; Update and transition use
            // the same offset.
            newCamPos.z -= 6;
        }
        this.transform.position = newCamPos;
    }

    void Update()
    {
        // While the ball has focus, or after a win, zoom input and following are both skipped.
        if (!lvlMng.focusPlayer || lvlMng.won)
        {
            return;
        }
        if (cInput.GetKey("Zoom +") || Input.GetKey(KeyCode.KeypadPlus))
        {
            initZoomIn(false);
        }
        if (cInput.GetKey("Zoom -") || Input.GetKey(KeyCode.KeypadMinus))
        {
            initZoomOut(false);
        }
        if (lvlMng.isPlaying && !transitioning)
        {
            Vector3 newCamPos = this.transform.position;
            if (lvlMng.focusPlayer)
            {
                newCamPos.x = player.transform.position.x; newCamPos.z = player.transform.position.z;
                if (cam3D)
                {
                    newCamPos.z -= 6;
                }
                Vector3 direction = newCamPos - this.transform.position;
                // Dead zone is inertiaRadius / (camZoom * 2): 2 units at zoom 1 and 1 at zoom 2.
                // Each frame the camera then covers camZoom / 20 of the gap, so zoomed-in views
                // follow faster.
                if (direction.magnitude > inertiaRadius / (camZoom * 2))
                    this.transform.position += direction * camZoom / (inertiaRadius * 5);
            }
        }
        // The scroll wheel can only start a zoom when none is running; the zoom keys can chain a
        // step onto a running zoom.
        if (!isZooming)
        {
            if (Input.GetAxis("Mouse ScrollWheel") < 0)
            {
                initZoomOut(false);
            }
            else if (Input.GetAxis("Mouse ScrollWheel") > 0)
            {
                initZoomIn(false);
            }
        }
        if (isZooming)
        {
            updateZoom();
        }
        // Keeps the camera from going past x = 162.
        if (this.transform.position.x > 162)
        {
            this.transform.position = new Vector3(162, this.transform.position.y, this.transform.position.z);
        }
    }
    
    private void init()
    {
        yValOrigin = this.transform.position.y;
        cameraScroll = this.GetComponent<CameraScrolling>();
        player = GameObject.FindGameObjectWithTag("Player");
        ball = GameObject.FindGameObjectWithTag("ball");
    }

    /// <summary>
    /// Pauses ball, player and chrono, then moves over 1.8 s to whichever of the two is not
    /// focused, keeping the start height. iTween calls transitionEnd by name when the move
    /// finishes.
    /// </summary>
    public void transition()
    {
        ball.SendMessage("wait");
        player.SendMessage("wait");
        lvlMng.chronoPaused = true;
        transitioning = true;
        Hashtable ht = new Hashtable();
        ht.Add("time", 1.8f);
        ht.Add("easetype", iTween.EaseType.easeInOutQuad);
        if (lvlMng.focusPlayer)
        {
            Vector3 target = ball.transform.position + cameraHeight * Vector3.up;
            if (cam3D)
                target -= Vector3.forward * 6;
            target = new Vector3(target.x, yValOrigin, target.z);
            ht.Add("position", target);
        }
        else
        {
            Vector3 target = player.transform.position + cameraHeight * Vector3.up;
            if (cam3D)
                target -= Vector3.forward * 6;
            target = new Vector3(target.x, yValOrigin, target.z);
            ht.Add("position", target);
        }
        ht.Add("oncomplete", "transitionEnd");
        iTween.MoveTo(gameObject, ht);
    }
    /// <summary>
    /// Resumes ball and player and resets Time.timeScale to 1. When the ball becomes focused,
    /// CameraScrolling follows it; when the player does, its target is cleared and Update's follow
    /// takes over.
    /// </summary>
    private void transitionEnd()
    {
        ball.SendMessage("go");
        player.SendMessage("go");
        Time.timeScale = 1;
        lvlMng.focusPlayer = !lvlMng.focusPlayer;
        lvlMng.chronoPaused = false;
        transitioning = false;
        if (!lvlMng.focusPlayer)
            cameraScroll.SetTarget(ball.transform, false);
        else
            cameraScroll.SetTarget(null, false);
    }

    /// <summary>
    /// Returns without change at camZoomMax. With FOV 60 and size 6, a step targets 40 and 2,
    /// either set at once or animated by updateZoom.
    /// </summary>
    public void initZoomIn(bool _imediate)
    {
        if (camZoom == camZoomMax)
            return;
        camZoom++;
        PlayerPrefs.SetInt("camZoom", camZoom);
        // Each zoom step changes FOV by 20 and ortho size by 4, for both modes, so switching modes
        // keeps the same zoom level. A step taken during a zoom counts from that zoom's goal.
        camGoal = (isZooming ? camGoal : camera.fieldOfView) - 20;
        cam2DGoal = (isZooming ? cam2DGoal : camera.orthographicSize) - 4;
        if (_imediate)
        {
            camera.fieldOfView = camGoal;
            camera.orthographicSize = cam2DGoal;
        }
        else
        {
            camStart = camera.fieldOfView;
            cam2DStart = camera.orthographicSize;
            camTimer = Time.time;
            isZooming = true;
        }
    }

    /// <summary>
    /// Mirror of initZoomIn: at camZoomMin it does nothing, and otherwise it raises the targets by
    /// 20 FOV and 4 size.
    /// </summary>
    public void initZoomOut(bool _imediate)
    {
        if (camZoom == camZoomMin)
            return;
        camZoom--;
        PlayerPrefs.SetInt("camZoom", camZoom);
        camGoal = (isZooming ? camGoal : camera.fieldOfView) + 20;
        cam2DGoal = (isZooming ? cam2DGoal : camera.orthographicSize) + 4;
        if (_imediate)
        {
            camera.fieldOfView = camGoal;
            camera.orthographicSize = cam2DGoal;
        }
        else
        {
            camStart = camera.fieldOfView;
            cam2DStart = camera.orthographicSize;
            camTimer = Time.time;
            isZooming = true;
        }
    }

    public void updateZoom()
    {
        // Done once FOV reaches or passes the goal in the direction of travel. Since t is seconds
        // since start, a full step takes 1 s. A step back to where the zoom started is done at once.
        if ((camStart <= camGoal && camera.fieldOfView >= camGoal) || (camStart > camGoal && camera.fieldOfView <= camGoal))
        {
            camera.fieldOfView = camGoal;
            camera.orthographicSize = cam2DGoal;
            isZooming = false;
        }
        else
        {
            float t = Time.time - camTimer;
            camera.fieldOfView = camStart + (camGoal - camStart) * t;
            camera.orthographicSize = cam2DStart + (cam2DGoal - cam2DStart) * t;
        }
    }

    public void changeCam3D()
    {
        setCam3D(!cam3D);
    }

    /// <summary>
    /// 2D mode switches to orthographic projection and pitches 90 degrees about x from identity, so
    /// the camera looks straight down. 3D mode restores the rotation saved in Start.
    /// </summary>
    public void setCam3D(bool _is3D)
    {
        cam3D = _is3D;
        camera.orthographic = !_is3D;
        int cams3d;
        if (_is3D)
        {
            cams3d = 1;
            transform.rotation = cam3Drotation;
        }
        else
        {
            cams3d = 0;
            transform.rotation = Quaternion.identity;
			transform.Rotate(90,0,0);
        }
        PlayerPrefs.SetInt("cam3D", cams3d);
    }
}
