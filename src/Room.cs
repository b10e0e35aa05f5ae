/*
 * Lays out a horizontally scrolling room. Furniture objects are switched on by ownership, and
 * owned cats are re-instantiated into randomly chosen free slots each time BuildRoom or UpdateRoom
 * runs. BuildRoom must come first, since it stores the GameManager that CreateCat hands to each
 * CatModel. UpdateRoom can then scroll the view to a furniture or cat just acquired, and PlayCat
 * and CenterToItem work on the slots already filled.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections.Generic;
using JsonFx.Json;

public class Room : MonoBehaviour
{
    private GameManager _manager;

    public ScrollRect   _scroll;
    public RectTransform _roomTransform;
    public Image        _roomImage;

    public GameObject   _catObj;

    /// <summary>
    /// Sizes must match the loops: CreateCat walks Defines.MAX_CAT_COUNT slots, and furniture IDs
    /// map to slot ID - 1.
    /// </summary>
    public GameObject[]     _catPosition = new GameObject[Defines.MAX_CAT_COUNT];
    public GameObject[]     _furnitures = new GameObject[Defines.MAX_FURNITURE_COUNT];
    public GameObject[]     _hidefurnitures = new GameObject[6];
    
    public void BuildRoom(GameManager manager)
    {
        _manager = manager;
        CreateFurniture();
        CreateCat();
    }
    
    /// <summary>
    /// An ID of 0 means nothing to focus. Furniture IDs are 1-based, so ID 3 opens _furnitures[2].
    /// </summary>
    public void UpdateRoom(int furnitureID = 0, int catID = 0)
    {
        CreateFurniture();
        CreateCat();
        
        if(furnitureID != 0)
        {
            CenterToItem(_furnitures[furnitureID - 1].GetComponent<RectTransform>());
            _furnitures[furnitureID - 1].GetComponent<Animator>().SetTrigger("Open");
        }
        
        if(catID != 0)
        {
            // A slot child counts as a cat only when it has children of its own, and the view
            // centres on the slot whose CatModel carries catID.
            foreach(GameObject catPos in _catPosition)
            {
                foreach(Transform child in catPos.transform)
                {
                    if(child.childCount > 0)
                    {
                        if(catID == child.GetComponent<CatModel>().GetCatID())
                        {
                            CenterToItem(catPos.GetComponent<RectTransform>());
                        }
                    }
                }
            }
        }
    }
    
    
    private void CreateFurniture()
    {
        for(int i = 0; i < _furnitures.Length; ++i)
        {
            // Slot i holds furniture ID i + 1, so the array order must follow the furniture IDs.
            _furnitures[i].SetActive(Service.ACCOUNT.IsHaveFurniture(i + 1));
        }
    }
    
    private void CreateCat()
    {
        for(int i = 0; i < Defines.MAX_CAT_COUNT; ++i)
        {
            foreach(Transform child in _catPosition[i].transform)
            {
                // Destroy takes effect at the end of the frame, so the old cats stay as children
                // until then.
                Destroy(child.gameObject);
            }
        }
        
        // Pool of free slot indices; each placed cat removes its slot, so no two cats share a
        // slot.
        List<int> catPosIndex = new List<int>();
        for(int i = 0; i < Defines.MAX_CAT_COUNT; i++)
        {
            catPosIndex.Add(i);
        }
        
        bool firstCat = true;
        foreach (ServiceData.CatInfo catInfo in Service.ACCOUNT.userInfoDetail.cats)
		{
	        if(catInfo.ishave == true)
	        {
	            GameObject cat = Instantiate(_catObj);
				// While the tutorial flag is set, the first owned cat in list order always takes
				// the first slot, and the rest are placed at random.
				if(Service.ACCOUNT.IsGetTutorial() == true)
				{
	                if(firstCat == true)
	                {
	                    firstCat = false;
	                    CatModel catmodel = cat.GetComponent<CatModel>();
	                    catmodel.SetCat(_manager, _catPosition[catPosIndex[0]].transform, catInfo.id);
	                    catPosIndex.RemoveAt(0);
	                    continue;
	                }
				}

	            // Int Range excludes the upper bound, so it picks an index into the slots still
	            // free.
	            int rand = UnityEngine.Random.Range(0, catPosIndex.Count);
	            CatModel model = cat.GetComponent<CatModel>();
	            model.SetCat(_manager, _catPosition[catPosIndex[rand]].transform, catInfo.id);
	            catPosIndex.RemoveAt(rand);
			}
		}
    }
    
    private void CreateHideFurniture()
    {
    }

	public void PlayCat()
	{
        foreach(GameObject catPos in _catPosition)
        {
            foreach(Transform child in catPos.transform)
            {
                if(child.childCount > 0)
                {
                    child.GetComponent<CatModel>().PlayAnimaition(ECatAction.HAPPY, false, true);
                }
            }
        }
	}

    public void CenterToItem(RectTransform obj)
    {
        // Converts the item's x position, measured from the room's centre, to a scroll fraction:
        // with width 2000 and x 500, (500 + 1000) / 2000 = 0.75, shifted by 0.05 to 0.70 and
        // clamped to 0..1.
        float x = (obj.anchoredPosition.x + _roomTransform.sizeDelta.x / 2) / _roomTransform.sizeDelta.x;
        x = Mathf.Clamp01(x - .05f);
        _scroll.horizontalNormalizedPosition = x;
        Debug.Log("CenterToItem " + x);
    }

}
