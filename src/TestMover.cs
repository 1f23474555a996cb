/*
 * Moves this object in the XY plane from the Horizontal and Vertical input axes, at speed units
 * per second. Both coordinates are clamped to ±worldSize, or to the bound later passed to
 * SetMaxCood.
 */
using UnityEngine;

public class TestMover : MonoBehaviour
{
    public float worldSize = 300f;
    public float speed = 100f;
    private float max;
    private float min;

    private Vector3 position;
    private Vector3 moveDir;

    void Start()
    {
        SetMaxCood(worldSize);
    }

	// Update is called once per frame
	void Update () {
        moveDir.x = Input.GetAxis("Horizontal");
        moveDir.y = Input.GetAxis("Vertical");

        // The position is kept in a field that starts at the origin and is not read back from the
        // transform, so the first Update moves the object there.
        position += moveDir * speed * Time.deltaTime;

        position.x = Mathf.Clamp(position.x, min, max);
        position.y = Mathf.Clamp(position.y, min, max);

        transform.position = position;
	}

    public void SetMaxCood(float max)
    {
        this.max = max;
        this.min = -max;
    }
}
