/*
 * Fades a group of lights in when the player enters this trigger. Awake records each active
 * realtime light's intensity under lightingParent's first child. It also records the emission
 * colour of each mesh under the second child whose name starts with Quad. Quads that share a
 * material name are then given one shared copy of that material. Start darkens everything unless
 * startLightsOn is set. After a trigger entry, Update lerps light intensities and emission from
 * black to the recorded values, each over its own fade time.
 */
using UnityEngine;
using System.Collections.Generic;


public class Optimization_FadeLighting : MonoBehaviour {
	
	[System.Serializable]
	public class EmissiveObject
	{
		public Renderer rend;
		public Color originalColor;
		public EmissiveObject(Renderer r, Color c)
		{
			rend = r;
			originalColor = c;
		}
	}
	
	[System.Serializable]
	public class LightData
	{
		public Light light;
		public float originalIntensity;
		
		public LightData(Light l, float intensity)
		{
			light = l;
			originalIntensity = intensity;
		}
	}
	
	public Transform lightingParent;
	private List<EmissiveObject> quads = new List<EmissiveObject>();
	private List<LightData> realtimeLights = new List<LightData>();
	
	private bool startLightsOn = false;
	private bool hasBeenActivated = false;
	private bool isActivatingRealtime = false;
	private bool isActivatingEmissive = false;
	/// <summary>
	/// -1 means no fade is in progress. ActivateLights changes it to 0 when a fade begins and back
	/// to -1 once both fades have ended.
	/// </summary>
	private float timeSpentFading = -1.0f;
	private bool activateOnlyOnce = true;
	public float realtimeLightFadeTime = 4.0f;
	public float emissiveLightFadeTime = 2.0f;
	
	void Awake()
	{
		// lightingParent must have at least two children: the first holds the realtime lights and
		// the second the emissive meshes.
		Transform lightParent = lightingParent.GetChild(0);
		Transform emissiveParent = lightingParent.GetChild(1);
		
		// Find Realtime lights and record their Intensity setting
		Light[] allRealTimeLights = lightParent.gameObject.GetComponentsInChildren<Light>();
		foreach(Light light in allRealTimeLights)
		{
			if(light.gameObject.activeSelf)
				realtimeLights.Add(new LightData(light, light.intensity));
		}
		
		Dictionary<string, List<GameObject>> materialToObject = new Dictionary<string, List<GameObject>>();
		
		// find quads that are emissive and record their original emissive color
		MeshFilter[] allObjects = emissiveParent.gameObject.GetComponentsInChildren<MeshFilter>();
		foreach(MeshFilter meshFilter in allObjects)
		{
			// Names shorter than four characters are skipped before the Substring call, which
			// would throw on them.
			if (meshFilter.name.Length < 4)
				continue;
			if (meshFilter.name.Substring(0, 4).Equals("Quad"))
			{
				string materialName = meshFilter.GetComponent<Renderer>().material.name;
				
				quads.Add(new EmissiveObject(meshFilter.GetComponent<Renderer>(), meshFilter.GetComponent<Renderer>().material.GetColor("_EmissionColor")));
				
				if (materialToObject.ContainsKey(materialName))
				{
					materialToObject[materialName].Add(meshFilter.gameObject);
				}
				else
				{
					List<GameObject> tempList = new List<GameObject>();
					tempList.Add(meshFilter.gameObject);
					materialToObject.Add(materialName, tempList);
				}
			}
		}
		
		// Set the materials on duplicate objects to be one single material (instantiate so we don't lose emissive data)
		List<string> keys = new List<string>(materialToObject.Keys);
		int sameMaterialNum = 0;
		foreach(string key in keys) 
		{
			// Copying the first object's material keeps its emission settings, and enabling
			// _EMISSION keeps emissive colour active on the shared copy.
			Material mat = new Material(materialToObject[key][0].GetComponent<Renderer>().material);
			mat.EnableKeyword("_EMISSION");
			foreach(GameObject temp in materialToObject[key])
			{
				temp.GetComponent<Renderer>().sharedMaterial = mat;

			}
			sameMaterialNum++;
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		// Remove all lights if lights are supposed to be off at start.
		if(!startLightsOn)
		{
			foreach (LightData ld in realtimeLights)
			{
				ld.light.intensity = 0.0f;
			}
			foreach (EmissiveObject q in quads)
			{
				// DynamicGI.SetEmissive changes the colour the renderer contributes to realtime
				// global illumination.
				DynamicGI.SetEmissive(q.rend, Color.black);
			}
		}
		else
		{
			foreach (EmissiveObject q in quads)
			{
				DynamicGI.SetEmissive(q.rend, q.originalColor);
			}
		}
	}
	
	void Update ()
	{
		if(isActivatingRealtime || isActivatingEmissive)
		{
			ActivateLights();
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(activateOnlyOnce && hasBeenActivated)
			return;
		
		if(other.tag.Equals("Player"))
		{
			hasBeenActivated = true;
			isActivatingEmissive = true;
			isActivatingRealtime = true;
		}
	}
	
	void ActivateLights ()
	{
		if(timeSpentFading == -1.0f)
		{
			timeSpentFading = 0.0f;
		}
		
		// The two fades end independently; with the default times, emissive values stop changing
		// after 2 seconds and realtime lights after 4.
		if(timeSpentFading > realtimeLightFadeTime)
		{
			isActivatingRealtime = false;
		}
		
		if(timeSpentFading > emissiveLightFadeTime)
		{
			isActivatingEmissive = false;
		}
		
		if(!isActivatingEmissive && !isActivatingRealtime)
		{
			timeSpentFading = -1.0f;
			return;
		}
		
		timeSpentFading += Time.deltaTime;
		
		foreach (LightData ld in realtimeLights)
		{
			// At 2 seconds into a 4-second fade, each light is at half its recorded intensity.
			// Lerp clamps the factor, so overshooting the end gives the full value.
			ld.light.intensity = Mathf.Lerp(0, ld.originalIntensity, timeSpentFading/realtimeLightFadeTime);
		}
		
		foreach (EmissiveObject q in quads)
		{
			DynamicGI.SetEmissive(q.rend, Color.Lerp(Color.black, q.originalColor,timeSpentFading/emissiveLightFadeTime));
		}
	}
}
