/*
 * Swaps this Image's sprite between image1 and image2, with isImage1 tracking the current choice.
 * ToggleImages flips to the other sprite. SetImage compares the float exactly, so 1 picks image1
 * and any other value, such as 2 or 0.5, picks image2.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwitchImages : MonoBehaviour
{
    public Sprite image1;
    public Sprite image2;
    public bool isImage1 = true;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void ToggleImages()
    {
        Image buttonImage = GetComponent<Image>();
        if(isImage1)
        {
            buttonImage.sprite = image2;
            isImage1 = !isImage1;
        }
        else
        {
            buttonImage.sprite = image1;
            isImage1 = !isImage1;
        }
    }

    public void SetImage(float imageNumber)
    {
        if(imageNumber == 1)
        {
            GetComponent<Image>().sprite = image1;
            isImage1 = true;
        }
        else
        {
            GetComponent<Image>().sprite = image2;
            isImage1 = false;
        }
    }
}
