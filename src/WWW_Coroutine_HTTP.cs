/*
 * Runs HTTP requests through Unity's WWW class as coroutines and keeps the last reply in one
 * static string shared by every request. A caller runs a request coroutine to completion, then
 * reads GetServerResponse. A later request overwrites that string, so the read must come before
 * the next request finishes. The object overload serializes its argument to UTF-8 JSON bytes for
 * the byte overload.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json;
using System.Text;
using System;

public class WWW_Coroutine_HTTP : MonoBehaviour {

    static string serverResponse;

    public static IEnumerator CoroutinePostRequest( string url, object postRequest )
    {

        try{

            String serializedData = JsonConvert.SerializeObject(postRequest);
            // UTF-8 keeps any non-ASCII character in the JSON.
            byte[] encodedSerializedData = Encoding.UTF8.GetBytes(serializedData.ToCharArray());
            return CoroutinePostRequest( url, encodedSerializedData);

        }
        catch(Exception e) {

            Debug.LogError(e.Message);
            // On a serialization error it logs and returns null rather than a coroutine, so there
            // is nothing to start.
            return null;

        }

    }

    public static IEnumerator CoroutinePostRequest( string url, byte[] postRequest )
    {

        WWW web = new WWW( url, postRequest );

        while (!web.isDone)
        {
            yield return null;
        }

        if (web.error != null)
        {

            // The prefix lets a reader tell a failure apart from a response body.
            serverResponse = "Server Error: " + web.error;

        }
        else
        {
            serverResponse = web.text;
        }
        web.Dispose();

    }

    public static IEnumerator CoroutineGetRequest<T>( string url, Func<T> callback ) {

        WWW web = new WWW( url);

        while (!web.isDone)
        {
            yield return null;
        }

        if (web.error != null)
        {

            serverResponse = "Server Error: " + web.error;

        }
        else
        {
            serverResponse = web.text;
        }
        web.Dispose();

    }

    public static String GetServerResponse()
    {
        return String.Copy(serverResponse);
    }


}
