/*
    This file is responsible for loading data from the JSON file located in Resources (name maps to scene name to better
    handle varying level data).
*/
namespace ScoringSystem
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.SceneManagement;
    using Newtonsoft.Json.Linq;
    using Newtonsoft.Json;
    using Omni;
    using System;

    [System.Serializable]
    public class LevelProperties
    {
        [SerializeField]
        public int LevelID;
        [SerializeField]
        public string LevelName;
        [SerializeField]
        public int LevelExperiencePoints;
        [SerializeField]
        public List<RoundProperties> RoundProperties;
    }

    [System.Serializable]
    // I named this to satisfy the unique name requirement for script files.
    public class Scoring_LevelData : MonoBehaviour
    {
        private string fileName = "DefaultLevelData";
        private JObject data;
        private TextAsset file;

        public List<LevelProperties> levelProperties;

        void DeserializeJSON()
        {
            if (data != null)
            {
                data.RemoveAll(); // Clear the JObject holding the JSON file.
            }

            data = JObject.Parse(file.text);

            // Only the first entry of "LevelProperties" is read, and it goes into the slot of the
            // active scene's build index. Other slots stay default.
            levelProperties[SceneManager.GetActiveScene().buildIndex] = JsonConvert.DeserializeObject<LevelProperties>(data["LevelProperties"][0].ToString());
        }

        void Load()
        {
            // The resource name comes from the scene name. Example: a scene "Park" loads
            // "Park_LevelData".
            fileName = SceneManager.GetActiveScene().name + "_LevelData";

            file = Resources.Load<TextAsset>(fileName);

            if (file == null)
            {
                SerializeToJSON();
                Debug.Log("Scoring file not found");
            }
            else
            {
                DeserializeJSON();
            }
        }

        public void Reload()
        {
            Load();
        }

        private static void SetDirty(string path)
        {
        }

        void Start()
        {
            // Fills the list so indexing by build index works. Capacity alone would leave it
            // empty.
            levelProperties = new List<LevelProperties>(SceneManager.sceneCountInBuildSettings);

            for (int i = 0; i < SceneManager.sceneCountInBuildSettings; ++i)
            {
                levelProperties.Add(new LevelProperties());
            }

            Load();
        }

        public void SerializeToJSON()
        {
        }
    }
}
