using UnityEngine;

/// <summary>
/// Empty component; it holds no state or behaviour.
/// </summary>
public class ButtonDay : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
