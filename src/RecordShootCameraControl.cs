using System.Collections;
using UnityEngine;

/// <summary>
/// Камера снимка рекорда: включается на один кадр с места главной камеры
/// </summary>
public class RecordShootCameraControl : MonoBehaviour {

    private Camera cam;
    private Transform mainCamera;

    void Awake()
    {
        cam = GetComponent<Camera>();
        mainCamera = FindObjectOfType<CameraControl>().transform;
        cam.enabled = false;
    }

    public void PrepareCamera()
    {
        transform.position = mainCamera.position;
        transform.rotation = mainCamera.rotation;
        cam.enabled = true;
        StartCoroutine(DisableCamera());
    }

    // Снимок делается в конце кадра, потом камера снова не нужна
    IEnumerator DisableCamera()
    {
        yield return null;
        cam.enabled = false;
    }
}
