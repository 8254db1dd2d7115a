using UnityEngine;

public class Esc : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
        // Quits only while time runs; a zero timeScale blocks it.
        if(Input.GetKeyDown(KeyCode.Escape) && Time.timeScale > 0) {
            Application.Quit();
        }
    }
}
