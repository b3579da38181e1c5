/*
 * Holds the windowed screen size shared across components: Fullscreen stores it with
 * SetWindowedResolution before entering fullscreen and reads it back as a Vector2 when leaving.
 */
using UnityEngine;

public class GlobalProperties : MonoBehaviour
{
    public int windowWidth;
    public int windowHeight;
    // Start is called before the first frame update
    void Start()
    {    
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SetWindowedResolution(int width, int height)
    {
        windowWidth = width;
        windowHeight = height;
    }
    public Vector2 GetWindowedResolution()
    {
        return new Vector2(windowWidth, windowHeight);
    }
}
