/*
 * On Start, asks a local HTTP service for its current game mode. Unless the reply is exactly
 * "ForwardBackStrafe" and does not mention "Keyboard", it posts "ForwardBackStrafe" back to the
 * same URL. The GET coroutine feeds CheckGetResponse, which may start the POST coroutine with the
 * body prepared in Start.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json;
using System;

public class Player_ForceCoupledMode : MonoBehaviour
{
	public GameObject switchFromKeyboardNotification;
	public GameObject[] gameobjectsToDisable;

	private OmniMovementComponent omniMovementComponent;
	private string coroutineUrl;
	private string serverGetResponse;
	private string serverPostResponse;
	private string postString;
	private string json;
	private byte[] pData;

	// Use this for initialization
	void Start ()
	{
		coroutineUrl = "http://localhost:8085/gamemode";
		postString = "ForwardBackStrafe";
		// Serializing a string yields a quoted JSON string literal, and that literal is what gets
		// sent as ASCII bytes.
		json = JsonConvert.SerializeObject(postString);
		pData = System.Text.Encoding.ASCII.GetBytes(json.ToCharArray());
		omniMovementComponent = GetComponent<OmniMovementComponent>();
		if(omniMovementComponent == null)
		{
			omniMovementComponent = GetComponentInParent<OmniMovementComponent>();
		}
		StartCoroutine(CoroutineGetRequest(coroutineUrl));
	}

	private IEnumerator CoroutinePostRequest(string url, byte[] postRequest) 
	{
		// Giving WWW a body makes it a POST. The loop yields once per frame until the request
		// finishes.
		WWW web = new WWW(url, postRequest);        
		while (!web.isDone){
			yield return null;
		}
		if (web.error != null)
		{
			serverPostResponse = "Server Error: " + web.error;
			Debug.Log(serverPostResponse);
		}
		else
		{
			serverPostResponse = web.text;
		}
		web.Dispose();
	}

	private IEnumerator CoroutineGetRequest(string url) 
	{
		WWW web = new WWW(url);        
		while (!web.isDone){
			yield return null;
		}
		if (web.error != null)
		{
			// On a GET error nothing is posted, so the mode is left as it is.
			serverGetResponse = "Server Error: " + web.error;
		}
		else
		{
			serverGetResponse = web.text;
			Debug.Log(serverGetResponse);
			CheckGetResponse(serverGetResponse);
		}
		web.Dispose();
	}

	private void CheckGetResponse(string getResponse)
	{
		// A reply containing "Keyboard" always triggers the post.
		if (getResponse.Contains("Keyboard"))
		{
			StartCoroutine(CoroutinePostRequest(coroutineUrl, pData));
		}
		else
		{
			// This is an exact, case-sensitive comparison against the raw reply text.
			if (getResponse != "ForwardBackStrafe")
			{
				StartCoroutine(CoroutinePostRequest(coroutineUrl, pData));
			}
		}
	}
}
