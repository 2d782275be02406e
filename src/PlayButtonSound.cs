/*
 * Setup hooks a click sound onto the sibling Button, and PlayClick stays silent while no
 * AudioManager instance exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayButtonSound : MonoBehaviour
{

    public void Setup()
    {
        GetComponent<Button>().onClick.AddListener(PlayClick);
    }

    public void PlayClick()
    {
        if (AudioManager.instance != null)
        {
            AudioManager.instance.PlayButtonClick();
        }
    }
}
