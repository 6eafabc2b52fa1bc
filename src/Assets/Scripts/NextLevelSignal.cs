using UnityEngine;

public class NextLevelSignal : MonoBehaviour {

    // Use this for initialization
    void Start () {
        
    }
    
    // Update is called once per frame
    void Update () {
        // Input.anyKey also counts mouse buttons, and it is checked every frame.
        if (Input.anyKey)
        {
            Application.LoadLevel(1);
        }
    }
    public void nextLevel()
    {
        Application.LoadLevel(1);
    }
}
