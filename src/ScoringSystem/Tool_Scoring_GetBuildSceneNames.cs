/*
 * Holds an Inspector-editable array of scene name strings, with no behaviour.
 */
using System;
using UnityEngine;

namespace ScoringSystem
{
    public class Tool_Scoring_GetBuildSceneNames : MonoBehaviour
    {
        public String[] scenes;
    }
}
