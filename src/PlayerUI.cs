using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Takes a snapshot of the selected items when the scene starts; later changes are not seen here.
/// </summary>
public class PlayerUI : MonoBehaviour
{
    [SerializeField]
    private Image m_ProgressBar;

    private List<Item> m_Items;

    // Start is called before the first frame update
    void Start()
    {
        m_Items = Item_Selector.Instance.GetItems().ToList();

    }

    // Update is called once per frame
    void Update()
    {
    }
}
