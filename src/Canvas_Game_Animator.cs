/*
 * Relays UI button and animation events to GameManager and drives the canvas Animator. Each toggle
 * reads the manager's current closed state, fires the opposite trigger, then flips the state in
 * the manager, so the trigger must be chosen before the flip.
 */
using UnityEngine;

public class Canvas_Game_Animator : MonoBehaviour {

    public GameManager _manager;

    public void SetSpeech()
    {
        _manager.SetSpeech();
    }

    public void OnBtnMenuClose()
    {
        if (_manager.GetMenuClose() == true)
        {
            gameObject.GetComponent<Animator>().SetTrigger("MenuOpen");
        }
        else
        {
            gameObject.GetComponent<Animator>().SetTrigger("MenuClose");
        }

        _manager.SetMenuClose();
    }

    public void OnBtnSlideMenuClose()
    {
        if (_manager.GetSldeMenuClose() == true)
        {
            gameObject.GetComponent<Animator>().SetTrigger("SlideMenuOpen");
        }
        else
        {
            gameObject.GetComponent<Animator>().SetTrigger("SlideMenuClose");
        }

        _manager.SetSlideMenuClose();
    }
}
