/*
 * Shows popups: each is a child of the manager's object, named after the popup.
 */
using UnityEngine;

public class DialogueManager : MonoBehaviour
{
    public static void DisplayPopup(string name)
    {
        DialogueManager manager = FindObjectOfType(typeof(DialogueManager)) as DialogueManager;
        Transform popup = manager.transform.Find(name);
        if (popup != null)
        {
            popup.gameObject.SetActiveRecursively(true);
        }
    }
}
