// The start: builds the two scenes the game names, as Unity would load them, with only what the
// game's code needs. Every other field is a blank placeholder filled by the engine stand-in.
using UnityEngine;

public static class Scenes
{
    /// <summary>
    /// Each builder is stored under the name of the scene it builds; Player.Start calls this before
    /// it loads LoginScene by that name.
    /// </summary>
    public static void Register()
    {
        PlayerLoop.AddScene("LoginScene", BuildLoginScene);
        PlayerLoop.AddScene("GameScene", BuildGameScene);
    }

    static void BuildLoginScene()
    {
        // The login scene has one root object, which carries LoginManager; its permission list is
        // filled before the layout is arranged.
        LoginManager login = new GameObject("LoginManager").AddComponent<LoginManager>();
        login._facebookPermissions.Add("public_profile");
        login._facebookPermissions.Add("user_friends");
        // Each entry names a LoginManager field and, after "in", the object it is placed under,
        // e.g. _myName under _loggedinUI.
        PlayerLoop.Arrange(login.gameObject, new[]
        {
            "_dbloadCatPosition in _dblaodUI", "_dbloadCat in _dblaodUI", "_dbloadGauge in _dblaodUI", "_dbloadText in _dblaodUI",
            "_btnLoginForFacebookText in _loginUI", "_btnLoginForGoogleText in _loginUI", "_btnLoginForGuestText in _loginUI",
            "_myPic in _loggedinUI", "_myName in _loggedinUI", "_myID in _loggedinUI"
        });
    }

    static void BuildGameScene()
    {
        // MissionPopup finds the game screen by this name.
        GameObject root = new GameObject("GameManager");
        // The manager and the canvas animator share one root object and are linked both ways, so
        // each reaches the other through its own field.
        GameManager manager = root.AddComponent<GameManager>();
        root.AddComponent<Animator>();
        Canvas_Game_Animator canvas = root.AddComponent<Canvas_Game_Animator>();
        canvas._manager = manager;
        manager._cavasAni = canvas;
        // Common items and pet shop items load the same prefab path, so both lists build their
        // rows from ScrollItem_Common.
        manager._commonItemObj = Prefab("Prefabs/UI/Item/ScrollItem_Common");
        manager._petshopItemObj = Prefab("Prefabs/UI/Item/ScrollItem_Common");
        manager._catLoveObj = Prefab("Prefabs/UI/Item/ScrollItem_LowLoveCat");

        GameObject roomObj = new GameObject("Room");
        // Parenting the room under GameManager puts it, its cat positions and its furniture inside
        // the tree that Player walks from the scene roots.
        roomObj.transform.SetParent(root.transform);
        Room room = roomObj.AddComponent<Room>();
        manager._roomObj = room;
        room._catObj = Prefab("Prefabs/Cat/CatModel");

        // Each loop is bounded by the length of an array Room already holds, so this code fills
        // slots and never sizes them.
        for (int i = 0; i < room._catPosition.Length; i++)
        {
            room._catPosition[i] = Child(roomObj, "CatPosition" + i);
        }
        for (int i = 0; i < room._furnitures.Length; i++)
        {
            // Furniture names and IDs count from 1, while cat positions and hidden furniture count
            // from 0: i = 0 gives Furniture1 with _furnitureID 1, but HideFurniture0 with ID 0.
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

        // The work menu shows the current job (or the cat cafe at home) until a job list replaces it.
        PlayerLoop.Arrange(root, new[]
        {
            "_profitText in _workMenuObj", "_profitTitleText in _workMenuObj", "_acceptProfitText in _workMenuObj",
            "_acceptProfitTitleText in _workMenuObj", "_btnAcceptProfitText in _workMenuObj",
            "_workObj in _workMenuObj", "_jobObj in _workMenuObj", "_ptjobObj in _workMenuObj",
            "_currentJobText in _workObj", "_jobListText in _workObj", "_jobImage in _workObj", "_jobText in _workObj", "_ptjobText in _workObj",
            "_bossName in _workObj", "_bossIcon in _workObj", "_bossSpeechObj in _workObj", "_userSpeechObj in _workObj", "_catCafeObj in _workObj",
            "_bossSpeechText in _bossSpeechObj", "_userSpeechText in _userSpeechObj",
            "_btnPlayCat in _catCafeObj", "_btnPlayCatCoolTime in _catCafeObj", "_btnPlayCatText in _catCafeObj", "_btnPlayCatCoolTimeText in _catCafeObj",
            "_jobTitleText in _jobObj", "_jobScroll in _jobObj", "_ptjobTitleText in _ptjobObj", "_ptjobScroll in _ptjobObj",
            "_petshopTitleText in _petshopMenuObj", "_petshopScroll in _petshopMenuObj",
            "_houseTitleText in _houseMenuObj", "_houseScroll in _houseMenuObj",
            "_mailCountText in _newMailObj"
        });
    }

    /// <summary>
    /// Returns the new child so that the caller can add components to it.
    /// </summary>
    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    /// <summary>
    /// Gives null when nothing is found at the path, or when the asset is not a GameObject, since
    /// the as cast then yields null.
    /// </summary>
    static GameObject Prefab(string path)
    {
        return Resources.Load(path) as GameObject;
    }
}
