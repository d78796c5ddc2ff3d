/*
 * Hides the cursor at start and loads the Title scene six seconds later through Invoke.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class Logo : MonoBehaviour
{
    void Start()
    {
        Cursor.visible = false;
        Invoke("ToTitle",6);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void ToTitle()
    {
        SceneManager.LoadScene("Title");
    }
}
