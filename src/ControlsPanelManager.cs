/*
 * Shows or hides the assigned controls panel by setting its GameObject active or inactive.
 */
using UnityEngine;

public class ControlsPanelManager : MonoBehaviour
{
    [SerializeField] private GameObject controlsPanel;

    public void ShowControlsPanel()
    {
        controlsPanel.SetActive(true);
    }
    public void HideControlsPanel()
    {
        controlsPanel.SetActive(false);
    }
}
