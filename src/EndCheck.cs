using UnityEngine;
using UnityEngine.SceneManagement;

public class EndCheck : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    /// <summary>
    /// Any 2D trigger contact from an object tagged "Player" ends the level by loading the scene
    /// named "EndScreen".
    /// </summary>
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player"){
            Player.state = EndMenu.State.Victory;
            SceneManager.LoadScene("EndScreen");
        }
    }
}
