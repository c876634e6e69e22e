using UnityEngine;

/// <summary>
/// Removes itself on the first release of the left mouse button.
/// </summary>
public class CombatLogPopup : MonoBehaviour{

    // Use this for initialization
    void Start(){
    }

    // Update is called once per frame
    void Update(){

        // if left mouse button up, then turn this off.
        if (Input.GetMouseButtonUp(0)) {
                       Destroy (gameObject);
                   }
    }
}
