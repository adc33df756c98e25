using UnityEngine;

public class EndofMapCheck : MonoBehaviour
{
    [SerializeField] private Transform m_respawnPoint = default;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    void OnCollisionEnter2D(Collision2D collision){
        if(collision.gameObject.tag == "Player"){
            Debug.Log("VLKjkla");
            // Moves the player's transform straight to the respawn point; the velocity is left
            // unchanged.
            collision.gameObject.transform.position = m_respawnPoint.position;

        }
    }
}
