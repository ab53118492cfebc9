using UnityEngine;

// I named this to satisfy the unique name requirement for script files.
public class Scoring_ScoringMechanics : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
