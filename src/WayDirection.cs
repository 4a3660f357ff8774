using UnityEngine;

public class WayDirection : MonoBehaviour
{
    public enum DIRECTION
    {
        UP,
        LEFT,
        RIGHT,
        DOWN
    }
    public DIRECTION currentDirection;
    // Start is called before the first frame update
    void Start()
    {

    }
    // Update is called once per frame
    void Update()
    {

    }
}
