using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// This script has two notable functions. The first is to play the audio effects when the cursor moves
// to different buttons. The second is to handle the highlighting of the actively selected button within the
// panel the user is on. 

public class StandardMenuPanel : MonoBehaviour
{
    private void Update()
    {
        SelectHoverButton();
    }
    
    // Set the selected button to whatever the user is hovering over
    private void SelectHoverButton()
    {
        // Each frame the pointer is raycast against the UI so mouse hover drives the same
        // selection as gamepad navigation.
        List<RaycastResult> results = new();
        var data = new PointerEventData(EventSystem.current)
        {
            position = Input.mousePosition
        };
        EventSystem.current.RaycastAll(data, results);
        foreach (var result in results)
        {
            // Only the first interactable hit becomes selected; disabled buttons under the cursor
            // are skipped.
            if (result.gameObject && result.gameObject.TryGetComponent<Selectable>(out var selectable))
            {
                if (selectable.interactable)
                {
                    EventSystem.current.SetSelectedGameObject(result.gameObject);
                    break;
                }
            }
        }
    }
}
