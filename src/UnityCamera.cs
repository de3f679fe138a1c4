/*
 * Sets up the orthographic camera from the screen shape and moves it to a shake offset on each
 * update.
 */
using UnityEngine;
using Ralvelia;
using SleekRender;

public class UnityCamera : MonoBehaviour
{
    public Camera the_camera;
    public Transform cam_trans;
    public SleekRenderPostProcess srpp;
    public Vector3 cam_position;

    public const float DEFAULT_RATIO = 0.5625f;

    public static float HEIGHT = 600;
    public static float ui_ratio;
    public static float WIDTH;

    public static bool TALL;

    public void Init(float ratio             )
    {
        the_camera = GetComponent<Camera>();
        cam_trans = the_camera.transform;
        srpp = GetComponent<SleekRenderPostProcess>();

        ui_ratio = (float)Screen.width/(float)Screen.height;
        // Screens narrower than 0.55 width per height get 660 half-height units instead of 600;
        // 1080x2340 gives 0.46, so HEIGHT becomes 660.
        TALL = (ui_ratio<0.55f);
        if(TALL) HEIGHT=660f;
        the_camera.orthographicSize = HEIGHT;
        WIDTH = HEIGHT*ratio;
    }

    public void SetSRSettings(SleekRenderSettings srs)
    {
        if (srpp != null)
        {
            srpp.settings = srs;
        }
    }


    // Call at end of update, before Draw

    public void UpdateCamera(Vector2 shake)
    {
        cam_position = cam_trans.position;

        cam_position.x = shake.x;
        cam_position.y = shake.y;

        // z is kept, while x and y become the shake offset itself.
        cam_trans.position = cam_position;
    }

}
