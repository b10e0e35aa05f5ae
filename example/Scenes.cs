// The start: builds the two scenes the game names, as Unity would load them, with only what the
// game's code needs. Every other field is a blank placeholder filled by the engine stand-in.
using UnityEngine;

public static class Scenes
{
    public static void Register()
    {
        PlayerLoop.AddScene("LoginScene", BuildLoginScene);
        PlayerLoop.AddScene("GameScene", BuildGameScene);
    }

    static void BuildLoginScene()
    {
        LoginManager login = new GameObject("LoginManager").AddComponent<LoginManager>();
        login._facebookPermissions.Add("public_profile");
        login._facebookPermissions.Add("user_friends");
    }

    static void BuildGameScene()
    {
        // MissionPopup finds the game screen by this name.
        GameObject root = new GameObject("GameManager");
        GameManager manager = root.AddComponent<GameManager>();
        root.AddComponent<Animator>();
        Canvas_Game_Animator canvas = root.AddComponent<Canvas_Game_Animator>();
        canvas._manager = manager;
        manager._cavasAni = canvas;
        manager._commonItemObj = Prefab("Prefabs/UI/Item/ScrollItem_Common");
        manager._petshopItemObj = Prefab("Prefabs/UI/Item/ScrollItem_Common");
        manager._catLoveObj = Prefab("Prefabs/UI/Item/ScrollItem_LowLoveCat");

        GameObject roomObj = new GameObject("Room");
        roomObj.transform.SetParent(root.transform);
        Room room = roomObj.AddComponent<Room>();
        manager._roomObj = room;
        room._catObj = Prefab("Prefabs/Cat/CatModel");

        for (int i = 0; i < room._catPosition.Length; i++)
        {
            room._catPosition[i] = Child(roomObj, "CatPosition" + i);
        }
        for (int i = 0; i < room._furnitures.Length; i++)
        {
            GameObject slot = Child(roomObj, "Furniture" + (i + 1));
            slot.AddComponent<Animator>();
            Furniture furniture = slot.AddComponent<Furniture>();
            furniture._furnitureID = i + 1;
            furniture._manager = manager;
            furniture._touchObj = Prefab("Prefabs/UI/Item/TouchTouch");
            room._furnitures[i] = slot;
        }
        for (int i = 0; i < room._hidefurnitures.Length; i++)
        {
            GameObject slot = Child(roomObj, "HideFurniture" + i);
            slot.AddComponent<Animator>();
            HideFurniture hide = slot.AddComponent<HideFurniture>();
            hide._furnitureID = i;
            hide._manager = manager;
            room._hidefurnitures[i] = slot;
        }
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    static GameObject Prefab(string path)
    {
        return Resources.Load(path) as GameObject;
    }
}
