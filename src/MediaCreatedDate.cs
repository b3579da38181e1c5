/*
 * On Start, reads the first 64 bytes of the first video's file and logs them as text, one
 * character per byte, skipping zero bytes. It needs a VideoDatabase on the same GameObject that
 * holds at least one video, or the index access throws.
 */
using UnityEngine;
using System.Text;
using System.IO;
using System;

public class MediaCreatedDate : MonoBehaviour
{
    public VideoDatabase videoDatabase;
    // Start is called before the first frame update
    void Start()
    {
        //Load videos
        videoDatabase = GetComponent<VideoDatabase>();
        //Check the first result, just for sake of starting with something
        BinaryReader binReader = new BinaryReader(File.Open(videoDatabase.videos[0].videoPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
        binReader.BaseStream.Seek(0, SeekOrigin.Begin); // just my safty

        byte[] buffer = binReader.ReadBytes(64);
        binReader.Close();

        // The bytes pass through BitConverter's dash-separated hex form and are parsed back to
        // numbers in ConvertToString; for example, bytes 41 00 become "41-00", which is logged as
        // "A".
        ConvertToString(BitConverter.ToString(buffer));
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void ConvertToString(string hex)
    {
        var output = new StringBuilder();
        foreach (var hexByte in hex.Split('-'))
        {
            int num = Convert.ToInt32(hexByte, 16);
            if(num != 0)
            {
            output.Append(char.ConvertFromUtf32(num));
            }
        }
        Debug.Log(output);
    }
}
