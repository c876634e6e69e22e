using UnityEngine;

/// <summary>
/// Removes itself as soon as the victory toggle is turned off.
/// </summary>
public class VictoryIcon : MonoBehaviour
{

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (!GameMenu.VictoryToggle)
            Destroy(this.gameObject);
    }
}
