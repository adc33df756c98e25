/*
 * Scene singleton that gives plain classes such as Item and ItemWorld access to the item prefabs
 * and the pickup prefab. Awake sets Instance and builds a name-to-prefab map whose keys match the
 * ItemType names, which is what makes itemType.ToString() lookups work. Until then Instance is
 * null.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemAssets : MonoBehaviour
{
    public static ItemAssets Instance { get; private set; }

    public GameObject CyclopsEye;
    public GameObject BasiliskHead;
    public GameObject MinotaurHoof;
    public GameObject MagmaBloom;
    public GameObject MoonGrass;
    public GameObject FrogLeg;
    public GameObject RedBerry;

    public Dictionary<string, GameObject> gameObjects;

    public Transform pfItemWorld;

    private void Awake()
    {
        Instance = this;

        gameObjects = new Dictionary<string, GameObject>() {
            {"CyclopsEye", CyclopsEye},{"BasiliskHead", BasiliskHead},{"MinotaurHoof", MinotaurHoof},{"MagmaBloom", MagmaBloom},{"MoonGrass", MoonGrass},{"FrogLeg", FrogLeg},{"RedBerry", RedBerry}
        };
    }

    void Update()
    {

    }
}
