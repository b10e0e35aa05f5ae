/*
 * Caches the logged-in player's id, name and picture sprite, filled in two steps by
 * FacebookManager as its profile and picture requests complete.
 */
using UnityEngine;
using Facebook.Unity;

public class FacebookUserInfo
{
    // ID
    private string _id;

    // Name
    private string _name;
   
    // Picture
    private Sprite _picture = null;

    public FacebookUserInfo()
    {
    }

    public void Initialize(IResult result)
    {
        // Reads exactly the id and name keys that GetMyProfile requests and stores each one
        // through ToString.
        _id = result.ResultDictionary["id"].ToString();
        _name = result.ResultDictionary["name"].ToString();       
    }

    #region Call after profile setted

    public void SetPicture(Texture2D pic)
    {
        _picture = Sprite.Create(pic, new Rect(0.0f, 0.0f, 128f, 128f), new Vector2());
    }
    #endregion

    #region Properties
    public string ID
    {
        get { return _id; }
    }

    public string Name
    {
        get { return _name; }
    }
    
    public Sprite Picture
    {
        get { return _picture; }
    }
    #endregion
}
