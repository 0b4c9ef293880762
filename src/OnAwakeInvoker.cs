using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Both methods are empty, so this component has no effect as it stands.
/// </summary>
public class OnAwakeInvoker : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
