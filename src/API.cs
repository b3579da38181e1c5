/*
 * Fetches a token from the URL in awsURL with a GET request that carries fixed signing headers,
 * then parses a successful JSON reply into the PatreonToken held in tokens. The request completes
 * asynchronously, so the token is only available after the reply arrives.
 */
using UnityEngine;
using UnityEngine.Networking;

public class API : MonoBehaviour
{
    public string awsURL;
    public PatreonToken tokens;
    // Start is called before the first frame update
    void Start()
    {
    }

    public void GetTokenFromAPI()
    {

        UnityWebRequest uwr = new UnityWebRequest(awsURL, "GET");
        uwr.SetRequestHeader("Authorization", "AWS4-HMAC-SHA256 Credential=YOUR_ACCESS_KEY_ID/20210601/us-east-2/execute-api/aws4_request, SignedHeaders=content-type;host;x-amz-content-sha256;x-amz-date, Signature=YOUR_REQUEST_SIGNATURE");
        uwr.SetRequestHeader("X-Amz-Content-Sha256", "beaead3198f7da1e70d03ab969765e0821b24fc913697e929e726aeaebf0eba3");
        uwr.SetRequestHeader("X-Amz-Date", "20210601T141722Z");
        uwr.downloadHandler = new DownloadHandlerBuffer();

        // tokens is assigned only inside this completion handler, so reading it right after
        // GetTokenFromAPI returns still gives the previous value. A failed request keeps it too.
        uwr.SendWebRequest().completed += (pOperation) =>
        {
            if (uwr.result == UnityWebRequest.Result.Success)
            {
                tokens = JsonUtility.FromJson<PatreonToken>(uwr.downloadHandler.text);
            }
            uwr.Dispose();
        };
    }

    // Update is called once per frame
    void Update()
    {
    }
}

[System.Serializable]
public class PatreonToken
{
    public string access_token;
    public string expires_in;
    public string token_type;
    public string scope;
    public string refresh_token;
    public string version;
}
