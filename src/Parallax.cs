using UnityEngine;

public class Parallax : MonoBehaviour
{
    private float length, startPos;
    public GameObject cam;
    public float parallaxEffect;

    private void Start()
    {
        startPos = transform.position.x;
        // The width comes from renderer bounds, so it includes scale.
        length = GetComponent<SpriteRenderer>().bounds.size.x;
    }

    public void Update()
    {
        // How far the camera has moved relative to this layer; it triggers repositioning the tile
        // by its width.
        float relativeDist = (cam.transform.position.x * (1 - parallaxEffect));
        // A parallaxEffect of 1 moves the layer with the camera; 0 keeps it fixed in the world.
        float dist = (cam.transform.position.x * parallaxEffect);

        transform.position = new Vector3(startPos + dist, transform.position.y, transform.position.z);

        // Shifting startPos by one sprite width keeps the layer tiling endlessly as the camera
        // moves.
        if (relativeDist > startPos + length) startPos += length;
        else if (relativeDist < startPos - length) startPos -= length;
    }
}
