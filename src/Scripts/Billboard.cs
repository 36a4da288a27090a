/*
 * Each LateUpdate turns the object to face the main camera and rescales it by its depth, so it
 * keeps a roughly constant on-screen size.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
    private Camera cam;
    public float size = 1f;
    // Use this for initialization
    void Start()
    {
        cam = Camera.main;
    }

    // Update is called once per frame
    void LateUpdate()
    {
        if (cam == null)
        {
            cam = Camera.main;
        }
        transform.LookAt(cam.transform, cam.transform.up);
        transform.localScale = Vector3.one * CalculateGizmoScale(transform.position) * size;

        Vector3 euler = transform.localRotation.eulerAngles;
        transform.localRotation = Quaternion.Euler(euler);

    }

    private float CalculateGizmoScale(Vector3 pos)
    {
        // This is depth along the camera's view axis, not straight-line distance; for example,
        // depth 10 on a 1920x1080 screen at 60 degrees gives 10 / (2203 * 1.732) * 100, about
        // 0.26, and the floor keeps points behind the camera from going negative.
        float dist = Vector3.Dot(pos - cam.transform.position, cam.transform.forward);

        float width = cam.pixelWidth;
        float height = cam.pixelHeight;

        float diagonal = Mathf.Sqrt(width * width + height * height);

        float scale = diagonal * Mathf.Tan(cam.fieldOfView * Mathf.Deg2Rad);
        return Mathf.Max(0.0001f, dist / scale * 100.0f);
    }
}
