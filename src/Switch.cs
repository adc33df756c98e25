using UnityEngine;


/// <summary>
/// Lever the player toggles with F while inside its trigger. Child 0 is the "Press F" prompt.
/// </summary>
public class Switch : MonoBehaviour
{
    public bool turned;

    [SerializeField] Sprite m_OnSwitch;
    [SerializeField] Sprite m_OffSwitch;

    SpriteRenderer m_Renderer;
    private Sprite[] m_OffOnSwitch = new Sprite[2];

    bool onSwitch;
    int i;
    // Start is called before the first frame update

    private void Start()
    {
        m_Renderer = GetComponent<SpriteRenderer>();
        turned = false;
        //set the "Press F" triger to false
        transform.GetChild(0).gameObject.SetActive(false);
        

        //bade the sprites in a array for easier animation
        m_OffOnSwitch[0] = m_OnSwitch;
        // Index 0 is shown on the first press and then alternates with each press. i keeps
        // counting up across presses, so the sprite follows the number of presses.
        m_OffOnSwitch[1] = m_OffSwitch;
    }
    void Update()
    {
        if (onSwitch)
        {
            if (Input.GetKeyDown(KeyCode.F))
            {
                // Doors read turned in FixedUpdate, so a toggle is seen on the next physics step.
                turned = !turned;
                m_Renderer.sprite = m_OffOnSwitch[(i++) % 2];
            }
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Only the object tagged "Player" enables pressing F. Other colliders entering the trigger
        // are ignored.
        if (collision.gameObject.tag == "Player")
        {
            onSwitch = true;
            //turn the "Press F" on
            transform.GetChild(0).gameObject.SetActive(true);
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            onSwitch = false;
            //turn the "Press F" off
            transform.GetChild(0).gameObject.SetActive(false);
        }
    }
}
