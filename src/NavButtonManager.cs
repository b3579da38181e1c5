/*
 * Marks one navigation button as current: the list is rebuilt from all child Buttons on each call,
 * every button is made interactable, and then the given button is disabled so it stands out as
 * selected.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class NavButtonManager : MonoBehaviour
{
    public List<Button> buttons = new List<Button>();
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SetAsActiveButton(Button activeButton)
    {
        buttons.Clear();
        buttons = GetComponentsInChildren<Button>().ToList();
        foreach(Button button in buttons)
        {
            button.interactable = true;
        }
        activeButton.interactable = false;
    }
}
