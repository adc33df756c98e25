using UnityEngine;

/// <summary>
/// Door that slides up when opened and back down when closed. It is opened by a Switch or by a
/// spell of the matching element. Elemental doors never close again in the code shown.
/// </summary>
public class Door : MonoBehaviour
{
    #region Doorcomponents

    //these componentes are not named in words not convenient to write
    enum DoorMechanic {Switch,Elemetal}
    enum DoorType {Open}

    [ColoredHeader("Open Mechanic","Yellow",12)]
    [SerializeField] DoorType type;
    [SerializeField] DoorMechanic mechanic;

    //data if switch is selected
    [EnumHide("mechanic",(int) DoorMechanic.Switch,false)]
    [SerializeField] Switch m_Switch;

    //data if elemental is selected
    [EnumHide("mechanic", (int)DoorMechanic.Elemetal, false)]
    [SerializeField] DamageType element;

    [Seperator("grey", 1f, 5f)]
    [ColoredHeader("Door Data", "Yellow", 12)]
    [SerializeField] float timer = 0.75f;
    /// <summary>
    /// Counts down the remaining slide time. At 2 units per second and the default timer of 0.75,
    /// each slide moves about 1.5 units.
    /// </summary>
    float currentTimer;
    #endregion
    #region public Variables
    bool m_switchStateBefore;
    bool m_switchStateCurrent;

    /// <summary>
    /// open and closed are both false while the door is moving.
    /// </summary>
    [SerializeField] bool open;
    [SerializeField] bool closed = true;
    bool opening;
    bool closing;
    #endregion

    // Private Methodes
    #region open close Doors
    void OpenDoor()
    {
        if (currentTimer > 0)
        {
            transform.position += Vector3.up * 2 * Time.deltaTime;
            currentTimer -= Time.deltaTime;
        }
        else
        {
            open = true;
            opening = false;
            closed = false;
        }
    }

    void CloseDoor()
    {
        if (currentTimer > 0)
        {
            transform.position -= Vector3.up * 2 * Time.deltaTime;
            currentTimer -= Time.deltaTime;
        }
        else
        {
            closed = true;
            closing = false;
            open = false;
        }
    }
    #endregion

    private void FixedUpdate()
    {
        //check if switch is used and turned
        if(mechanic == DoorMechanic.Switch)
        {
            if(m_Switch.turned)
            {
                // A new opening can only start from fully closed, so toggling the switch mid-slide
                // does not restart the movement.
                if(!opening && !open) 
                    if (closed)
                {
                    opening = true;    
                    currentTimer = timer;              
                }
            }      
        }
        if(opening)
        {
            OpenDoor();
        }

        //check if switch is turned off again and the door is open and not close again
        if (mechanic == DoorMechanic.Switch)
        {           
            // Closing can only start from fully open. A switch turned off mid-opening takes effect
            // once the door reaches the top.
            if ( !m_Switch.turned)
            {
                if (open)
                {
                    if (!closing && !closed)
                    {
                        closing = true;
                        currentTimer = timer;
                    }
                }
            }        
        }

        // close the door
        if (closing)
        {
            CloseDoor();
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // if the spell are the right element the door is opening
        if (mechanic == DoorMechanic.Elemetal && !opening && !open)
        {
            // Trigger and solid collisions are both handled, so a spell opens the door whichever
            // kind of collider it uses.
            if (collision.gameObject.GetComponent<SpellComponent>() && collision.gameObject.GetComponent<SpellComponent>().GetDamageType() == element)
            {
                opening = true;
                currentTimer = timer;
            }
        }
    }
    private void OnCollisionEnter2D(Collision2D collision)
    {
        // if the spell are the right element the door is opening
        if (mechanic == DoorMechanic.Elemetal && !opening && !open)
        {
            if (collision.gameObject.GetComponent<SpellComponent>() && collision.gameObject.GetComponent<SpellComponent>().GetDamageType() == element)
            {
                opening = true;
                currentTimer = timer;
            }
        }
    }



}
