using UnityEngine;

public class CameraMovement : MonoBehaviour {
    Vector2 lastPosition;
    Camera m_Camera;

    // Start is called before the first frame update
    void Start() {
        lastPosition = Input.mousePosition;
        m_Camera = this.GetComponent<Camera>();
    }

    // Update is called once per frame
    void Update() {
        if (Input.GetMouseButton(2)) {
            // Pan is scaled by orthographicSize, so a drag moves the view by a similar screen
            // distance at any zoom level.
            transform.position += new Vector3(-(Input.mousePosition.x - lastPosition.x) * (m_Camera.orthographicSize / 5), -(Input.mousePosition.y - lastPosition.y) * (m_Camera.orthographicSize / 5), 0) / 70F;
        }
        // Updated every frame, even without the middle button held, so a new drag starts from the
        // current pointer position.
        lastPosition = Input.mousePosition;
        m_Camera.orthographicSize -= Input.GetAxis("Mouse ScrollWheel") * (m_Camera.orthographicSize / 5) * 4;
    }
}
