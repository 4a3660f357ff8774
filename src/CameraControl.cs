using UnityEngine;

/// <summary>
/// Sits on the camera and moves it along x or y by the amount given, times speed and the frame's
/// game time. ClickEvent calls both every frame of a drag.
/// </summary>
public class CameraControl : MonoBehaviour
{
    public float speed = 10f;

    public void MoveX(float amount)
    {
        transform.position += new Vector3(amount * speed * Time.deltaTime, 0);
    }

    public void MoveY(float amount)
    {
        transform.position += new Vector3(0, amount * speed * Time.deltaTime);
    }
}
