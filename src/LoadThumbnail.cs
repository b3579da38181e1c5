using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using UnityEngine.Networking;
using UnityEngine.UI;

public class LoadThumbnail : MonoBehaviour
{
    public string customTextureFilename = "Image2.png";
    private UnityWebRequest uwr;
    private void Awake()
    {
    }

        public static string GetFileLocation(string relativePath)
    {
        return "file://" + Path.Combine(Application.streamingAssetsPath, relativePath);
    }

    public void ChangeImage()
    {
        StartCoroutine(ChangeImageCo());
    }

    IEnumerator ChangeImageCo()
    {
        // A null or empty filename skips loading, so the tile keeps its current texture.
        if (customTextureFilename != null && customTextureFilename != "")
        {
            using (uwr = UnityWebRequestTexture.GetTexture(GetFileLocation(customTextureFilename)))
            {
                yield return uwr.SendWebRequest();
                if (uwr.result == UnityWebRequest.Result.ConnectionError || uwr.result == UnityWebRequest.Result.ProtocolError)
                {
                    Debug.Log(uwr.error);
                    yield break;
                }
                else
                {
                    gameObject.GetComponent<RawImage>().texture = DownloadHandlerTexture.GetContent(uwr);
                }
            }
        }
    }
}
