/*
 * Holds one score entry: its id, name and score, all kept as strings as given, plus a picture
 * sprite that stays null until SetPicture is called after Initialize.
 */
using UnityEngine;
using Facebook.Unity;

public class FacebookScoreInfo
{
    // ID
    private string _id;

    // Score
    private string _score;

    // Name
    private string _name;

    // Picture
    private Sprite _picture = null;

    public FacebookScoreInfo()
    {
    }

    public void Initialize(string id, string score, string name)
    {
        _id = id;
        _score = score;
        _name = name;
    }

    #region Call after profile setted

    public void SetPicture(Texture2D pic)
    {
        // Cuts a fixed 128 by 128 rect from the texture's origin with a bottom-left pivot,
        // matching the picture size that FacebookManager requests.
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

    public string Score
    {
        get { return _score; }
    }

    public Sprite Picture
    {
        get { return _picture; }
    }
    #endregion
}
