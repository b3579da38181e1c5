/*
 * On Start, finds the NavButtonManager among its parents and makes this button's click mark itself
 * as the active nav button, which disables it and enables its siblings.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetNavButtonProperties : MonoBehaviour
{
    private Button button;
    private NavButtonManager buttonManager;
    // Start is called before the first frame update
    void Start()
    {
        //Get the button manager
        buttonManager = GetComponentInParent<NavButtonManager>();
        button = GetComponent<Button>();
        //Add Listener to the nav button to mark it as the active button.
        button.onClick.AddListener(() => buttonManager.SetAsActiveButton(button));
    }

    // Update is called once per frame
    void Update()
    {
    }
}
